// Stand-in for UnityEngine.Collider: a shape that rays can hit; no physics is simulated.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        // The shape as a box in the object's local space; a plain Collider has none.
        internal virtual bool LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
            return false;
        }

        // The world-space box around the shape (at the object's position when it has none).
        public Bounds bounds
        {
            get
            {
                Vector3 c, s;
                if (!LocalBox(out c, out s)) return new Bounds(transform.position, Vector3.zero);
                Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + new Vector3(((i & 1) - 0.5f) * s.x, ((i >> 1 & 1) - 0.5f) * s.y, ((i >> 2 & 1) - 0.5f) * s.z)));
                return b;
            }
        }

        // Distance along the ray to where it enters the box (tested in local space); a ray that
        // starts inside does not hit, as in Unity.
        internal bool Intersect(Ray ray, float maxDistance, out float distance)
        {
            distance = 0f;
            Vector3 center, size;
            if (!LocalBox(out center, out size)) return false;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
            float[] lo = { center.x - size.x * 0.5f, center.y - size.y * 0.5f, center.z - size.z * 0.5f };
            float[] hi = { center.x + size.x * 0.5f, center.y + size.y * 0.5f, center.z + size.z * 0.5f };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (ds[i] == 0f)
                {
                    if (os[i] < lo[i] || os[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > near) near = t1;
                if (t2 < far) far = t2;
            }
            if (near > far || near < 0f || near > maxDistance) return false;
            distance = near;
            return true;
        }
    }
}
