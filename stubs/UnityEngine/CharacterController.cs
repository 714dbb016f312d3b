// Stand-in for UnityEngine.CharacterController: an upright capsule, hit by rays as its bounding box.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;

        internal override bool LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = new Vector3(radius * 2f, height > radius * 2f ? height : radius * 2f, radius * 2f);
            return true;
        }
    }
}
