// Stand-in for UnityEngine.Physics: raycasts against the enabled colliders on active objects; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        static readonly bool[,] sIgnored = new bool[32, 32];

        /// <summary>
        /// Only records the pair, and with no simulation nothing here reads it; in Unity it stops
        /// collisions between the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            sIgnored[layer1, layer2] = ignore;
            sIgnored[layer2, layer1] = ignore;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in Hits(ray, distance, layerMask))
            {
                if (!found || h.distance < hitInfo.distance) hitInfo = h;
                found = true;
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return Hits(ray, distance, DefaultRaycastLayers).ToArray();
        }

        static List<RaycastHit> Hits(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject root in EngineLoop.RootObjects())
            {
                foreach (Collider c in root.GetComponentsInChildren<Collider>())
                {
                    float d;
                    if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                    if (!c.Intersect(ray, distance, out d)) continue;
                    RaycastHit h = new RaycastHit();
                    h.collider = c;
                    h.distance = d;
                    h.point = ray.origin + ray.direction * d;
                    hits.Add(h);
                }
            }
            return hits;
        }
    }
}
