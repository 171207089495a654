// Stand-in for UnityEngine.Physics / RaycastHit (Unity engine): ray and sphere queries against the active box and
// sphere colliders by geometry. A ray starting inside a collider does not hit it; layer masks work as Unity's
// (the default skips the "Ignore Raycast" layer).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        // Nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var hit in Hits(ray, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        // Every hit, in no particular order (as Unity).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Hits(ray, maxDistance, layerMask).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var result = new List<Collider>();
            foreach (var c in Collider.Active())
            {
                if (InMask(c, layerMask) && c.OverlapsSphere(position, radius)) result.Add(c);
            }
            return result.ToArray();
        }

        static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Collider.Active())
            {
                float d;
                if (!InMask(c, layerMask) || !c.IntersectRay(ray, out d) || d > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d });
            }
            return hits;
        }

        static bool InMask(Collider c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }
    }
}
