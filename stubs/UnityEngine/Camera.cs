// Stand-in for UnityEngine.Camera (Unity engine): keeps its settings and projects points with a plain
// perspective/orthographic model built from its transform; Render() draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        float aspectSet = -1f;

        public static Camera main
        {
            get
            {
                var all = allCameras;
                // With no camera tagged MainCamera, this falls back to the enabled camera with the
                // lowest depth; Unity's Camera.main returns null in that case.
                return all.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        static readonly List<Camera> made = new();
        public Camera() { made.Add(this); }
        public static Camera[] allCameras
        {
            get { made.RemoveAll(c => c.isDestroyed); return made.Where(c => c.enabled && !c.gameObject.constructing && c.gameObject.activeInHierarchy).OrderBy(c => c.depth).ToArray(); }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect { get => aspectSet > 0f ? aspectSet : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; set => aspectSet = value; }
        public void Render() { }

        // Half extents of the view at depth z (perspective) or of the orthographic box.
        Vector2 Half(float z) { float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; return new Vector2(h * aspect, h); }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var h = Half(l.z);
            if (h.x == 0f || h.y == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / h.x * 0.5f + 0.5f, l.y / h.y * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var h = Half(v.z);
            return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Mathf.Max(1, pixelWidth), s.y / Mathf.Max(1, pixelHeight), s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }
}
