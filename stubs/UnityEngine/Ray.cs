// Stand-in for UnityEngine.Ray and RaycastHit: a half-line, and what a raycast met.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 mOrigin;
        Vector3 mDirection;

        public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where origin and direction can be set.
        /// </summary>
        public Vector3 origin { get { return mOrigin; } }
        public Vector3 direction { get { return mDirection; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
