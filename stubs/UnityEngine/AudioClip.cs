// Stand-in for UnityEngine.AudioClip: a sound's length; no samples are kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public bool isReadyToPlay { get { return true; } }
    }
}
