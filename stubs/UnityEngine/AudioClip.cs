// Stand-in for UnityEngine.AudioClip: a sound's length; no samples are kept. A clip whose file
// did not load is never ready.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        internal bool mReady = true;
        public bool isReadyToPlay { get { return mReady; } }
    }
}
