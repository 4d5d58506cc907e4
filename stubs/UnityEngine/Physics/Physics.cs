// Stand-in for the Unity engine: physics queries (raycasts, overlaps) against the colliders' world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;

        public Transform transform
        {
            get
            {
                var body = rigidbody;
                if (body != null) return body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            if (direction.sqrMagnitude == 0f) return false;
            var ray = new Ray(origin, direction);
            bool found = false;
            foreach (var c in Queried(layerMask, queryTriggerInteraction))
            {
                var b = c.bounds;
                // Hits are found on each collider's axis-aligned world box, so rotated boxes and
                // spheres are hit at their box corners. Unity tests the true shapes.
                if (b.Contains(origin)) continue;
                if (!b.IntersectRay(ray, out float d) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                var p = origin + ray.direction * d;
                // The normal comes from a face of the bounding box, so a sphere reports an axis
                // direction where Unity gives the surface normal.
                hitInfo = new RaycastHit { m_Collider = c, point = p, distance = d, normal = FaceNormal(b, p) };
                found = true;
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var result = new List<Collider>();
            foreach (var c in Queried(layerMask, queryTriggerInteraction))
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) result.Add(c);
            return result.ToArray();
        }

        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var c in Engine.Components<Collider>())
                if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy) list.Add(c);
            return list;
        }

        static IEnumerable<Collider> Queried(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in LiveColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)) yield return c;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            var d = p - b.center;
            var e = b.extents;
            float x = e.x > 0f ? Mathf.Abs(d.x) / e.x : 0f;
            float y = e.y > 0f ? Mathf.Abs(d.y) / e.y : 0f;
            float z = e.z > 0f ? Mathf.Abs(d.z) / e.z : 0f;
            if (x >= y && x >= z) return new Vector3(Mathf.Sign(d.x), 0f, 0f);
            if (y >= z) return new Vector3(0f, Mathf.Sign(d.y), 0f);
            return new Vector3(0f, 0f, Mathf.Sign(d.z));
        }
    }
}
