// Stand-in for UnityEngine physics: colliders keep their state; raycasts test rays against the colliders'
// axis-aligned world bounds (rotation ignored). There is no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public override Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(m_Center), new Vector3(Mathf.Abs(m_Size.x * s.x), Mathf.Abs(m_Size.y * s.y), Mathf.Abs(m_Size.z * s.z))); }
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.TransformPoint(m_Offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
            }
        }
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        internal override Vector2 LocalSize { get { return m_Size; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        // Slab test of the ray against an axis-aligned box; the entry distance, or false when missed.
        internal static bool IntersectBounds(Bounds b, Vector3 o, Vector3 d, out float enter)
        {
            // tmin starts at 0, so a ray whose origin is inside a box hits it at distance 0,
            // unlike Unity, whose raycasts do not detect colliders that contain the ray's origin.
            float tmin = 0f, tmax = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) { enter = 0f; return false; } continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) { enter = 0f; return false; }
            }
            enter = tmin;
            return true;
        }

        internal static bool InMask(GameObject go, int layerMask) { return (layerMask & (1 << go.layer)) != 0; }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float d;
                if (!c.enabled || !InMask(c.gameObject, layerMask) || !IntersectBounds(c.bounds, ray.origin, ray.direction, out d) || d > maxDistance) continue;
                // The normal is just the reversed ray direction, whereas Unity returns the normal
                // of the surface that was hit.
                hits.Add(new RaycastHit { m_Collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction });
            }
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Raycast(ray, out h, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        // 2D colliders whose rectangle holds the point where the ray crosses their z plane, nearest first.
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled || !Physics.InMask(c.gameObject, layerMask)) continue;
                float z = c.transform.position.z, t;
                if (Mathf.Abs(ray.direction.z) < 1e-8f) { if (Mathf.Abs(ray.origin.z - z) > 1e-4f) continue; t = 0f; }
                else t = (z - ray.origin.z) / ray.direction.z;
                if (t < 0f || t > distance) continue;
                Vector3 p = ray.GetPoint(t);
                if (!c.OverlapPoint(p)) continue;
                // As in the 3D raycast, the normal is the reversed ray direction in x and y, not
                // the collider's surface normal that Unity gives.
                hits.Add(new RaycastHit2D { m_Collider = c, point = p, normal = new Vector2(-ray.direction.x, -ray.direction.y), distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = GetRayIntersectionAll(ray, distance, layerMask);
            int n = Mathf.Min(all.Length, results.Length);
            System.Array.Copy(all, results, n);
            return n;
        }

    }
}
