// Stand-in for UnityEngine Input/KeyCode, PlayerPrefs, Resources/TextAsset, Application, Screen, AsyncOperation and SceneManagement.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public struct Touch { public Vector2 position { get; set; } public Vector2 deltaPosition { get; set; } }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new(), down = new(), up = new();
        static readonly List<(KeyCode key, bool press)> queue = new();
        static Vector3 lastMouse, mouseDelta;
        static float scrollQueued;
        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        /// <summary>
        /// Touch input never occurs here: touchCount is always 0 and GetTouch returns a default
        /// Touch for any index, whereas Unity reports real touches and throws for an index out of
        /// range.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Only the three mouse axes are known here; any other name gives 0, whereas Unity reads
        /// the configured axis and throws for a name that isn't set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Mouse X" => mouseDelta.x * 0.1f,
            "Mouse Y" => mouseDelta.y * 0.1f,
            "Mouse ScrollWheel" => mouseScrollDelta.y * 0.1f,
            _ => 0f
        };
        public static void ResetInputAxes() { held.Clear(); down.Clear(); up.Clear(); mouseDelta = Vector3.zero; mouseScrollDelta = Vector2.zero; }

        internal static void Feed(KeyCode k, bool press) => queue.Add((k, press));
        internal static void Scroll(float dy) => scrollQueued += dy;
        internal static void BeginFrame()
        {
            var deferred = new List<(KeyCode, bool)>();
            var touched = new HashSet<KeyCode>();
            foreach (var e in queue)
            {
                // Events come from a queue fed by the host rather than from devices; a key's
                // second change within one frame, and every later event for that key, waits for
                // the next frame, so a press and release fed together give GetKeyDown on one frame
                // and GetKeyUp on the next.
                if (touched.Contains(e.key) && (!e.press || deferred.Any(d => d.Item1 == e.key))) { deferred.Add(e); continue; }
                if (e.press) { if (held.Add(e.key)) { down.Add(e.key); touched.Add(e.key); } }
                else if (held.Remove(e.key)) { up.Add(e.key); touched.Add(e.key); }
            }
            queue.Clear(); queue.AddRange(deferred);
            mouseDelta = mousePosition - lastMouse; lastMouse = mousePosition;
            mouseScrollDelta = new Vector2(0f, scrollQueued); scrollQueued = 0f;
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void ResetAll() { ResetInputAxes(); queue.Clear(); scrollQueued = 0f; mousePosition = lastMouse = Vector3.zero; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> prefs;
        static string FilePath => Path.Combine(StubEngine.PersistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, (char type, string value)> Prefs { get { if (prefs == null) Reload(); return prefs; } }
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        internal static void Reload()
        {
            prefs = new();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var p = line.Split('\t');
                if (p.Length == 3 && p[0].Length == 1) prefs[Unesc(p[1])] = (p[0][0], Unesc(p[2]));
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(StubEngine.PersistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(kv => kv.Value.type + "\t" + Esc(kv.Key) + "\t" + Esc(kv.Value.value)));
        }
        /// <summary>
        /// Every set writes the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { Prefs[key] = (type, value); Save(); }
        static bool Get(string key, char type, out string value) { value = null; return Prefs.TryGetValue(key, out var v) && v.type == type && (value = v.value) != null; }
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's', out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
        public string text => Encoding.UTF8.GetString(data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? data[3..] : data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] textExt = { ".txt", ".bytes", ".json", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        /// <summary>Optional loader other stand-ins may set for non-text assets: (file path, wanted type) → asset or null.</summary>
        public static Func<string, Type, Object> AssetLoader;
        static string Folder => Path.Combine(StubEngine.ProjectRoot, "Assets", "Resources");
        static string Clean(string path) => string.Join("/", path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries));

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            var rel = Clean(path);
            var dir = Path.Combine(Folder, Path.GetDirectoryName(rel) ?? "");
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(rel);
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).ToArray();
            foreach (var f in files) { var a = FromFile(f, type); if (a != null) return a; }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Folder, Clean(path));
            if (!Directory.Exists(dir)) return Array.Empty<Object>();
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => FromFile(f, type)).Where(a => a != null).ToArray();
        }
        static Object FromFile(string file, Type type)
        {
            bool isText = textExt.Contains(Path.GetExtension(file).ToLowerInvariant());
            var name = Path.GetFileNameWithoutExtension(file);
            if (type.IsAssignableFrom(typeof(TextAsset)) && (isText || type == typeof(TextAsset)))
                return isText ? new TextAsset(File.ReadAllBytes(file), name) : null;
            if (isText || type == typeof(Object) || type == typeof(GameObject) || type.IsAbstract) return null;
            var a = AssetLoader?.Invoke(file, type);
            // Without a loader result, any matching file still yields a blank instance, built with
            // (2, 2) when the type has a public (int, int) constructor and no parameterless one,
            // whereas Unity would load the asset's real content.
            if (a == null)
            {
                var sized = type.GetConstructor(new[] { typeof(int), typeof(int) });
                bool plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                a = (Object)(!plain && sized != null ? sized.Invoke(new object[] { 2, 2 }) : StubEngine.NewInstance(type));
                if (a is ScriptableObject so) so.Created();
            }
            a.name = name;
            return a;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Polish = 27, Russian = 30, Spanish = 34, Unknown = 42 }

    public static class Application
    {
        public static string dataPath => Path.Combine(StubEngine.ProjectRoot, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath { get { Directory.CreateDirectory(StubEngine.PersistentDataPath); return StubEngine.PersistentDataPath; } }
        /// <summary>
        /// These are fixed values here: not in the editor, English as the system language and
        /// version 1.0, where Unity reports the real ones.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static void Quit() => StubEngine.QuitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressField;
        internal string sceneName;
        bool done;
        public bool isDone => done;
        public float progress => done ? 1f : progressField;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Finish() { done = true; progressField = 1f; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name => sceneName;
    }


    public static class SceneManager
    {
        internal static string activeName = "";
        public static Scene GetActiveScene() => new Scene(activeName);
        public static void LoadScene(string sceneName) => StubEngine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            StubEngine.AddSceneOp(op);
            return op;
        }
    }
}
