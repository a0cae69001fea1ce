// Stand-in for UnityEngine.Physics, Collider kinds and Rigidbody (Unity physics module): ray and sphere tests against
// the live colliders' shapes (box, sphere, capsule; mesh colliders by their triangles when the mesh has any, else its bounds).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
        public static bool queriesHitTriggers = true;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            Collider.all.RemoveAll(c => c.isDestroyed);
            foreach (Collider c in Collider.all.ToArray())
                if (c.enabled && !c.gameObject.constructing && c.gameObject.activeInHierarchy && (triggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default; bool any = false;
            foreach (var c in Candidates(layerMask, q))
                if (c.Raycast(ray, out var h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            return any;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray, out _, maxDistance, layerMask, q);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            foreach (var c in Candidates(layerMask, q)) if (c.SphereDistance(position) <= radius) return true;
            return false;
        }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new();   // every collider made; destroyed ones are dropped on the next query
        public Collider() { all.Add(this); }
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        // Distance from p to the shape (0 inside).
        internal virtual float SphereDistance(Vector3 p) => Mathf.Sqrt(bounds.SqrDistance(p));
        internal virtual bool RayTest(Ray ray, out float distance, out Vector3 normal) => bounds.IntersectRay(ray, out distance, out normal);
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // As in Unity, a ray that starts inside a solid shape does not hit it (mesh triangles are one-sided instead).
            if (!(this is MeshCollider mc && mc.HasTriangles) && SphereDistance(ray.origin) <= 1E-4f) return false;
            if (!RayTest(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n.normalized, distance = d, collider = this };
            return true;
        }
        /// <summary>
        /// This uses the world-aligned bounds box for every collider kind, so on a rotated box, a
        /// sphere or a capsule the point can lie off the shape; Unity's ClosestPoint returns the
        /// nearest point on the collider itself, or p when p is inside.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);

        // Local-space box tests shared by BoxCollider and the mesh-bounds fallback.
        internal bool LocalBoxRay(Bounds local, Ray ray, out float distance, out Vector3 normal)
        {
            var t = transform; Vector3 o = t.InverseTransformPoint(ray.origin), e = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            distance = 0; normal = Vector3.zero;
            if (!local.IntersectRay(new Ray(o, e), out float ld, out Vector3 ln)) return false;
            distance = (t.TransformPoint(o + e.normalized * ld) - ray.origin).magnitude; normal = t.TransformDirection(ln);
            return true;
        }
        internal float LocalBoxDistance(Bounds local, Vector3 p) => (transform.TransformPoint(local.ClosestPoint(transform.InverseTransformPoint(p))) - p).magnitude;
        internal Bounds WorldBounds(Bounds local) => WorldBounds(transform, local);
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 mn = local.min, mx = local.max; var b = new Bounds(t.TransformPoint(mn), Vector3.zero);
            for (int i = 1; i < 8; i++) b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }
        internal float MaxScale { get { var s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        Bounds Local => new Bounds(center, size);
        public override Bounds bounds => WorldBounds(Local);
        internal override float SphereDistance(Vector3 p) => LocalBoxDistance(Local, p);
        internal override bool RayTest(Ray ray, out float distance, out Vector3 normal) => LocalBoxRay(Local, ray, out distance, out normal);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        Vector3 C => transform.TransformPoint(center);
        float R => radius * MaxScale;
        public override Bounds bounds => new Bounds(C, Vector3.one * (2f * R));
        internal override float SphereDistance(Vector3 p) => Mathf.Max(0f, (p - C).magnitude - R);
        internal override bool RayTest(Ray ray, out float distance, out Vector3 normal)
        {
            bool hit = SphereRay(C, R, ray, out distance); normal = hit ? ray.GetPoint(distance) - C : Vector3.zero; return hit;
        }
        internal static bool SphereRay(Vector3 c, float r, Ray ray, out float distance)
        {
            Vector3 m = ray.origin - c; float b = Vector3.Dot(m, ray.direction), cc = m.sqrMagnitude - r * r; distance = 0;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc; if (disc < 0f) return false;
            distance = Mathf.Max(0f, -b - Mathf.Sqrt(disc)); return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale; float axisScale = Mathf.Abs(s[direction]);
            r = radius * Mathf.Max(Mathf.Abs(s[(direction + 1) % 3]), Mathf.Abs(s[(direction + 2) % 3]));
            float half = Mathf.Max(0f, height * axisScale / 2f - r);
            Vector3 ax = Vector3.zero; ax[direction] = 1f;
            Vector3 c = transform.TransformPoint(center), d = transform.TransformDirection(ax) * half;
            a = c - d; b = c + d;
        }
        static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p) { var ab = b - a; float l = ab.sqrMagnitude; return l < 1E-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l); }
        public override Bounds bounds { get { Segment(out var a, out var b, out float r); var bb = new Bounds(a, Vector3.one * 2f * r); bb.Encapsulate(new Bounds(b, Vector3.one * 2f * r)); return bb; } }
        internal override float SphereDistance(Vector3 p) { Segment(out var a, out var b, out float r); return Mathf.Max(0f, (p - Closest(a, b, p)).magnitude - r); }
        internal override bool RayTest(Ray ray, out float distance, out Vector3 normal)
        {
            Segment(out var a, out var b, out float r); distance = float.MaxValue; normal = Vector3.zero;
            if (SphereCollider.SphereRay(a, r, ray, out float t1)) distance = t1;
            if (SphereCollider.SphereRay(b, r, ray, out float t2) && t2 < distance) distance = t2;
            // Cylinder body: solve |(o + t d - a) x axis|^2 = r^2 and keep hits between the caps.
            Vector3 ax = b - a; float len = ax.magnitude;
            if (len > 1E-6f)
            {
                ax /= len; Vector3 m = ray.origin - a, d = ray.direction;
                Vector3 dp = d - ax * Vector3.Dot(d, ax), mp = m - ax * Vector3.Dot(m, ax);
                float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(dp, mp), qc = mp.sqrMagnitude - r * r;
                if (qa > 1E-12f && qb * qb - 4f * qa * qc >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(qb * qb - 4f * qa * qc)) / (2f * qa);
                    if (qc <= 0f) t = 0f;
                    float h = Vector3.Dot(m + d * t, ax);
                    if (t >= 0f && h >= 0f && h <= len && t < distance) distance = t;
                }
            }
            if (distance == float.MaxValue) { distance = 0; return false; }
            var p = ray.GetPoint(distance); normal = p - Closest(a, b, p);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// convex is never read here: rays and distance tests use the triangles or bounds below,
        /// whereas Unity tests a convex MeshCollider against its convex hull.
        /// </summary>
        public bool convex;
        Mesh M => sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh;
        internal bool HasTriangles => M != null && M.triangles.Length >= 3 && M.vertices.Length > 0;
        public override Bounds bounds => M != null ? WorldBounds(M.bounds) : new Bounds(transform.position, Vector3.zero);
        /// <summary>
        /// In this stub, CheckSphere against a mesh measures to its oriented bounds box, while
        /// Unity measures to the mesh surface; a collider with no mesh is never within reach.
        /// </summary>
        internal override float SphereDistance(Vector3 p) => M != null ? LocalBoxDistance(M.bounds, p) : float.MaxValue;
        internal override bool RayTest(Ray ray, out float distance, out Vector3 normal)
        {
            var m = M; distance = 0; normal = Vector3.zero;
            if (m == null) return false;
            var tri = m.triangles; var v = m.vertices;
            if (tri.Length < 3 || v.Length == 0) return LocalBoxRay(m.bounds, ray, out distance, out normal);
            bool hit = false; distance = float.MaxValue;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 p0 = transform.TransformPoint(v[tri[i]]), p1 = transform.TransformPoint(v[tri[i + 1]]), p2 = transform.TransformPoint(v[tri[i + 2]]);
                Vector3 e1 = p1 - p0, e2 = p2 - p0, pv = Vector3.Cross(ray.direction, e2); float det = Vector3.Dot(e1, pv);
                if (det < 1E-9f) continue;   // back face (Unity's front faces wind clockwise)
                Vector3 tv = ray.origin - p0; float u = Vector3.Dot(tv, pv) / det; if (u < 0f || u > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1); float w = Vector3.Dot(ray.direction, qv) / det; if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, qv) / det;
                if (t >= 0f && t < distance) { distance = t; hit = true; normal = Vector3.Cross(e1, e2); }
            }
            if (!hit) distance = 0;
            return hit;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Nothing in this stub moves a Rigidbody: velocity, isKinematic and useGravity are plain
        /// fields with no effect, whereas Unity integrates velocity and gravity each physics step
        /// for a non-kinematic body.
        /// </summary>
        public bool isKinematic, useGravity = true;
    }
}
