// Stand-in for UnityEngine.AnimationClip: a clip's length and wrap mode; no curves are kept.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }
}
