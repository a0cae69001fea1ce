// Stand-in for UnityEngine.AI (navigation module) and Unity.AI.Navigation.NavMeshSurface. A plain stand-in: the walkable
// surface is what NavMeshSurface.BuildNavMesh baked from the Ground-layer colliders, else the plane y = 0 (no obstacles, no areas). NavMesh.SamplePosition succeeds with the point
// straight below/above when it lies within range. A NavMeshAgent (a MonoBehaviour here, so it gets Update/OnEnable) is
// placed on the plane when enabled or warped, and each Update walks straight toward its destination at its speed, stopping
// at stoppingDistance; the path is found at once (pathPending false, PathComplete). NavMeshSurface keeps a built flag.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // A baked surface: the nearest baked ground within reach straight below/above the point.
            if (bakedBy != null)
            {
                float best = float.MaxValue;
                hit = default;
                foreach (var t in baked)
                    if (HeightAt(t, sourcePosition.x, sourcePosition.z, out float y) && Mathf.Abs(y - sourcePosition.y) <= maxDistance && Mathf.Abs(y - sourcePosition.y) < best)
                    {
                        best = Mathf.Abs(y - sourcePosition.y);
                        hit = new NavMeshHit { position = new Vector3(sourcePosition.x, y, sourcePosition.z), distance = best };
                    }
                return best < float.MaxValue;
            }
            float d = Mathf.Abs(sourcePosition.y);
            hit = default;
            if (d > maxDistance) return false;
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z), distance = d };
            return true;
        }

        // The surface NavMeshSurface.BuildNavMesh baked: world triangles of the tops of the Ground-layer colliders then present
        // (mesh colliders' triangles, box colliders' top faces); it lasts while the surface that baked it does.
        static readonly System.Collections.Generic.List<Vector3[]> baked = new();
        static Object bakedBy;

        internal static void Bake(Object surface)
        {
            baked.Clear();
            bakedBy = surface;
            int ground = LayerMask.GetMask("Ground");
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (ground & (1 << c.gameObject.layer)) == 0) continue;
                var tr = c.transform;
                if (c is MeshCollider mc && mc.sharedMesh != null)
                {
                    var v = mc.sharedMesh.vertices; var tri = mc.sharedMesh.triangles;
                    for (int i = 0; i + 2 < tri.Length; i += 3)
                        baked.Add(new[] { tr.TransformPoint(v[tri[i]]), tr.TransformPoint(v[tri[i + 1]]), tr.TransformPoint(v[tri[i + 2]]) });
                }
                else if (c is BoxCollider b)
                {
                    Vector3 e = b.size * 0.5f, top = b.center + new Vector3(0f, e.y, 0f);
                    Vector3 p0 = tr.TransformPoint(top + new Vector3(-e.x, 0f, -e.z)), p1 = tr.TransformPoint(top + new Vector3(e.x, 0f, -e.z)),
                            p2 = tr.TransformPoint(top + new Vector3(e.x, 0f, e.z)), p3 = tr.TransformPoint(top + new Vector3(-e.x, 0f, e.z));
                    baked.Add(new[] { p0, p1, p2 }); baked.Add(new[] { p0, p2, p3 });
                }
            }
        }

        internal static void Clear(Object surface) { if (bakedBy == surface) { baked.Clear(); bakedBy = null; } }

        // The triangle's height over (x, z) when the point lies inside it seen from above.
        static bool HeightAt(Vector3[] t, float x, float z, out float y)
        {
            y = 0f;
            float d = (t[1].z - t[2].z) * (t[0].x - t[2].x) + (t[2].x - t[1].x) * (t[0].z - t[2].z);
            if (Mathf.Abs(d) < 1e-9f) return false;
            float a = ((t[1].z - t[2].z) * (x - t[2].x) + (t[2].x - t[1].x) * (z - t[2].z)) / d;
            float b = ((t[2].z - t[0].z) * (x - t[2].x) + (t[0].x - t[2].x) * (z - t[2].z)) / d;
            float c = 1f - a - b;
            if (a < -1e-5f || b < -1e-5f || c < -1e-5f) return false;
            y = a * t[0].y + b * t[1].y + c * t[2].y;
            return true;
        }
    }

    public class NavMeshData : Object { }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : MonoBehaviour
    {
        // How far from the surface an agent may be when enabled or warped and still be placed on it.
        const float PlaceRange = 2f;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool autoBraking = true;
        public bool autoRepath = true;
        public float radius = 0.5f;
        public int avoidancePriority = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        [System.NonSerialized] bool onMesh, stopped, path;
        [System.NonSerialized] Vector3 dest, vel;

        public bool isOnNavMesh => onMesh && isActiveAndEnabled;
        public bool isStopped { get => stopped; set { stopped = value; if (value) vel = Vector3.zero; } }
        public bool hasPath => path;
        public bool pathPending => false;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 velocity => vel;
        public float remainingDistance => path ? Vector3.Distance(transform.position, dest) : 0f;

        bool Place(Vector3 p)
        {
            onMesh = NavMesh.SamplePosition(p, out NavMeshHit h, PlaceRange, NavMesh.AllAreas);
            transform.position = onMesh ? h.position : p;
            return onMesh;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            if (!isActiveAndEnabled) { transform.position = newPosition; return false; }
            return Place(newPosition);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh || !NavMesh.SamplePosition(target, out NavMeshHit h, float.PositiveInfinity, NavMesh.AllAreas)) return false;
            dest = h.position;
            path = true;
            return true;
        }

        public void ResetPath() { path = false; vel = Vector3.zero; }

        void OnEnable() { Place(transform.position); }
        void OnDisable() { onMesh = false; ResetPath(); }

        void Update()
        {
            vel = Vector3.zero;
            if (!onMesh || !path || stopped || Time.deltaTime <= 0f) return;
            Vector3 pos = transform.position, to = dest - pos;
            float left = to.magnitude;
            if (left <= Mathf.Max(stoppingDistance, 1e-4f))
            {
                if (left <= 1e-4f) path = false;
                return;
            }
            // It stops a millimetre inside the stopping distance, so the distance read back says it has arrived.
            float step = Mathf.Min(speed * Time.deltaTime, stoppingDistance > 0f ? left - stoppingDistance + 1e-3f : left);
            Vector3 dir = to / left;
            transform.position = pos + dir * step;
            vel = dir * (step / Time.deltaTime);
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat, Vector3.up);
            if (stoppingDistance <= 0f && step >= left) path = false;
        }
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : UnityEngine.MonoBehaviour
    {
        public UnityEngine.AI.NavMeshData navMeshData;

        public void BuildNavMesh() { navMeshData = new UnityEngine.AI.NavMeshData(); UnityEngine.AI.NavMesh.Bake(this); }
        public void RemoveData() { navMeshData = null; UnityEngine.AI.NavMesh.Clear(this); }
    }
}
