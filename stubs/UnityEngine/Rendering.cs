// Stand-in for UnityEngine renderers, Material, Shader, Mesh, MeshFilter, Light, RenderSettings, QualitySettings and Gizmos
// (Unity engine): nothing is drawn; every value set is kept and read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new Shader here, including names with no such shader, for which Unity
        /// returns null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = -1;
        struct Prop { public string n; public object v; }
        List<Prop> props = new();   // a list of structs, so a cloned material gets its own copy
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; name = source.name; props = new List<Prop>(source.props); }
        object Get(string n) { foreach (var p in props) if (p.n == n) return p.v; return null; }
        void Set(string n, object v) { int i = props.FindIndex(p => p.n == n); if (i >= 0) props[i] = new Prop { n = n, v = v }; else props.Add(new Prop { n = n, v = v }); }
        public bool HasProperty(string n) => props.Exists(p => p.n == n);
        public Color color { get => HasProperty("_Color") ? GetColor("_Color") : Color.white; set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string n, Color v) => Set(n, v);
        public Color GetColor(string n) => Get(n) is Color c ? c : default;
        public void SetFloat(string n, float v) => Set(n, v);
        public float GetFloat(string n) => Get(n) is float f ? f : 0f;
        public void SetInt(string n, int v) => Set(n, (float)v);
        public void SetVector(string n, Vector4 v) => Set(n, v);
        public Vector4 GetVector(string n) => Get(n) is Vector4 v ? v : default;
        public void SetTexture(string n, Texture v) => Set(n, v);
        public Texture GetTexture(string n) => Get(n) as Texture;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public Vector3[] vertices { get => verts; set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero); foreach (var v in verts) b.Encapsulate(v); bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;   // each clone makes its own instance on first .material access
        public Material sharedMaterial { get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null; set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; instanced = false; } }
        public Material material
        {
            get
            {
                if (!instanced || sharedMaterial == null)
                {
                    var src = sharedMaterial;
                    sharedMaterial = src != null ? new Material(src) { name = src.name + " (Instance)" } : new Material((Shader)null);
                    instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
        public Bounds bounds
        {
            get
            {
                var m = GetComponent<MeshFilter>()?.sharedMesh ?? (this as SkinnedMeshRenderer)?.sharedMesh;
                return m == null ? new Bounds(transform.position, Vector3.zero) : Collider.WorldBounds(transform, m.bounds);
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        /// <summary>
        /// Clear does nothing here, as no trail points are kept.
        /// </summary>
        public void Clear() { }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public LightShadows shadows;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
    }

    public static class QualitySettings
    {
        static int level;
        // The game's levels: World.bQualityLevel_Low takes index 2 to be the one named "Low"; 0 (the default) is best.
        public static string[] names = { "High", "Medium", "Low" };
        public static Rendering.RenderPipelineAsset renderPipeline;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        /// <summary>
        /// applyExpensiveChanges is ignored, since nothing here is rendered.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
