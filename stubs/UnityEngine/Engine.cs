// Stand-in for the Unity player loop: StubEngine (the hook the start program drives), Time, Debug, coroutines, inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StubEngine
    {
        static string root, dataDir;
        public static string ProjectRoot { get => root ??= FindRoot(); set => root = value; }
        public static string PersistentDataPath
        {
            // Unity uses a per-platform folder for persistent data. Here it is GAME_DATA_DIR when
            // that variable is set and not empty, and otherwise .gamedata under the project root.
            get => dataDir ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d.Length > 0 ? d : Path.Combine(ProjectRoot, ".gamedata");
            set => dataDir = value;
        }
        public static event Action FrameHook;
        public static Func<string, bool> SceneLoader;
        public static bool QuitRequested;

        static string FindRoot()
        {
            var env = Environment.GetEnvironmentVariable("GAME_ROOT");
            if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        // ---- object registry ----
        static readonly List<GameObject> objects = new();
        static readonly List<ScriptableObject> assets = new();
        static readonly List<MonoBehaviour> behaviours = new();
        static readonly List<Coroutine> coroutines = new();
        static readonly List<(Object obj, float time)> destroyQueue = new();
        static readonly List<Invocation> invokes = new();
        sealed class Invocation { public MonoBehaviour mb; public string method; public float time, repeat; }

        internal static object NewInstance(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
        internal static void Register(GameObject g) => objects.Add(g);
        internal static void Register(ScriptableObject s) => assets.Add(s);
        internal static void Track(MonoBehaviour mb) => behaviours.Add(mb);
        internal static IEnumerable<GameObject> LiveObjects()
        {
            var store = prefabRoot != null ? prefabRoot.transform : null;
            foreach (var g in objects.ToArray()) if (!g.isDestroyed && !g.constructing && (store == null || g.transform.root != store)) yield return g;
        }
        static GameObject prefabRoot;
        /// <summary>Inactive holder kept across scenes for prefab templates: objects under it never wake and are never found; Instantiate makes live copies.</summary>
        public static Transform PrefabRoot
        {
            get
            {
                if (prefabRoot == null) { prefabRoot = new GameObject("__Prefabs"); prefabRoot.SetActive(false); prefabRoot.dontDestroy = true; }
                return prefabRoot.transform;
            }
        }
        internal static int RootIndex(Transform t) => objects.Where(g => !g.isDestroyed && g.transform.parentT == null).Select(g => g.transform).ToList().IndexOf(t);
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { foreach (var s in assets.ToArray()) if (!s.isDestroyed && type.IsInstanceOfType(s)) yield return s; yield break; }
            foreach (var g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new();
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition);
            return methodCache[(t, name)] = m;
        }
        internal static void Message(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }
        /// <summary>Sends a message with no or one argument (e.g. OnApplicationQuit, OnApplicationFocus(bool)) to every enabled MonoBehaviour that has it.</summary>
        public static void Broadcast(string name, object arg = null)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.isDestroyed || !mb.running) continue;
                if (arg == null) { Message(mb, name); continue; }
                var m = mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { arg.GetType() }, null);
                try { m?.Invoke(mb, new[] { arg }); } catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!"); return null; }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner && (which == null || which(c))) c.done = true;
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y; c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.waitTime = Time.time + w.seconds;
                return;
            }
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame: return endOfFrame;
                case WaitForSeconds: return !endOfFrame && Time.frameCount > c.waitFrame && Time.time >= c.waitTime - 1E-05f;
                case Coroutine o: return !endOfFrame && (o.done || o.owner.isDestroyed);
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > c.waitFrame;
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                // Only a destroyed owner ends its coroutines here. Unity also stops them when the
                // owner's GameObject is deactivated, but this loop keeps stepping them.
                if (c.owner.isDestroyed) c.done = true;
                if (!c.done && Ready(c, endOfFrame)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) => invokes.Add(new Invocation { mb = mb, method = method, time = Time.time + delay, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == (object)mb && i.method == method);
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.mb.isDestroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time - 1E-05f) continue;
                if (i.repeat > 0f) i.time += i.repeat; else invokes.Remove(i);
                // Message skips a method name that does not exist without any output; Unity logs
                // an error when Invoke cannot find the method.
                Message(i.mb, i.method);
            }
        }

        // ---- destroy / scenes ----
        internal static void QueueDestroy(Object o, float time) => destroyQueue.Add((o, time));
        static string pendingScene;
        static readonly List<AsyncOperation> sceneOps = new();
        internal static void RequestScene(string name) => pendingScene = name;
        internal static void AddSceneOp(AsyncOperation op) => sceneOps.Add(op);
        internal static void LoadSceneNow(string name)
        {
            UnloadScene();
            SceneManager.activeName = name;
            if (SceneLoader == null) Debug.LogError("StubEngine.SceneLoader is not set; cannot load scene " + name);
            else if (!SceneLoader(name)) Debug.LogError("Scene '" + name + "' couldn't be loaded");
        }
        public static void UnloadScene()
        {
            foreach (var g in objects.ToArray())
                if (!g.isDestroyed && g.transform.parentT == null && !g.dontDestroy) g.DestroyNow();
            Compact();
        }
        static void Compact()
        {
            objects.RemoveAll(g => g.isDestroyed);
            behaviours.RemoveAll(b => b.isDestroyed);
            assets.RemoveAll(a => a.isDestroyed);
        }

        // ---- the frame ----
        static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static float RealTime => (float)clock.Elapsed.TotalSeconds;

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
        public static void RunFrame()
        {
            // Every frame advances both clocks by exactly 1/30 s, with scaled time multiplied by
            // timeScale, however long the frame really took. In Unity, deltaTime and
            // unscaledDeltaTime follow the real frame time. Only realtimeSinceStartup here follows
            // the wall clock.
            Time.frameCount++;
            Time.unscaledDeltaTime = Time.FrameStep;
            Time.unscaledClock += 1.0 / 30.0;
            Time.deltaTime = Time.FrameStep * Time.timeScale;
            Time.clock += Time.timeScale / 30.0;
            Input.BeginFrame();

            RunStarts();
            // The loop sends Update and LateUpdate but never FixedUpdate, unlike Unity's
            // fixed-step loop. A yielded WaitForFixedUpdate falls to the default case in Ready and
            // only waits one frame.
            foreach (var mb in behaviours.ToArray()) if (mb.running && mb.started && !mb.isDestroyed) Message(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            RunStarts();
            FrameHook?.Invoke();
            foreach (var mb in behaviours.ToArray()) if (mb.running && mb.started && !mb.isDestroyed) Message(mb, "LateUpdate");
            RunCoroutines(true);

            foreach (var d in destroyQueue.ToArray())
                if (d.time <= Time.time + 1E-05f) { destroyQueue.Remove(d); d.obj.DestroyNow(); }
            foreach (var op in sceneOps.ToArray())
            {
                // Loading takes a fixed number of frames rather than depending on the scene.
                // Progress rises by 0.45 per frame up to 0.9, and the scene loads on a later frame
                // once allowSceneActivation is true.
                if (op.progressField < 0.9f) op.progressField = Math.Min(0.9f, op.progressField + 0.45f);
                else if (op.allowSceneActivation) { sceneOps.Remove(op); LoadSceneNow(op.sceneName); op.Finish(); }
            }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            Compact();
            Input.EndFrame();
        }
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = behaviours.Where(b => b.running && !b.started && !b.isDestroyed).ToArray();
                if (todo.Length == 0) return;
                foreach (var mb in todo) if (mb.running && !mb.started && !mb.isDestroyed) { mb.started = true; Message(mb, "Start"); }
            }
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (!g.isDestroyed && g.transform.parentT == null) g.DestroyNow();
            foreach (var a in assets.ToArray()) a.DestroyNow();
            Compact();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); sceneOps.Clear();
            pendingScene = null; QuitRequested = false; SceneManager.activeName = "";
            Time.ResetClock(); clock.Restart();
            Input.ResetAll();
            PlayerPrefs.Reload();
        }

        // ---- input feed ----
        public static void KeyDown(KeyCode k) => Input.Feed(k, true);
        public static void KeyUp(KeyCode k) => Input.Feed(k, false);
        public static void MouseButtonDown(int b) => Input.Feed(KeyCode.Mouse0 + b, true);
        public static void MouseButtonUp(int b) => Input.Feed(KeyCode.Mouse0 + b, false);
        public static void SetMousePosition(Vector3 p) => Input.mousePosition = p;
        public static void ScrollMouse(float notches) => Input.Scroll(notches);
    }

    public static class Time
    {
        internal const float FrameStep = 1f / 30f;
        public static float deltaTime { get; internal set; } = FrameStep;
        public static float unscaledDeltaTime { get; internal set; } = FrameStep;
        internal static double clock, unscaledClock;
        public static float time => (float)clock;
        public static float unscaledTime => (float)unscaledClock;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => StubEngine.RealTime;
        internal static void ResetClock() { clock = unscaledClock = 0; frameCount = 0; timeScale = 1f; deltaTime = unscaledDeltaTime = FrameStep; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output as a single line, with newlines turned into " | ", and
        /// the context object is ignored. Unity keeps multi-line text and uses the context to link
        /// the entry to an object.
        /// </summary>
        static void Write(string prefix, object message) => Console.WriteLine(prefix + (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("WARNING: ", message);
        public static void LogWarning(object message, Object context) => Write("WARNING: ", message);
        public static void LogError(object message) => Write("ERROR: ", message);
        public static void LogError(object message, Object context) => Write("ERROR: ", message);
        public static void LogException(Exception e) => Write("ERROR: ", e);
        public static void LogException(Exception e, Object context) => Write("ERROR: ", e);
        public static void Assert(bool condition) { if (!condition) Write("ERROR: ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("ERROR: Assertion failed: ", message); }
        // Drawing in the scene view: placeholders.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }

    // ---- coroutines and yield instructions ----
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new();
        internal object wait;
        internal int waitFrame;
        internal float waitTime;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // This wait counts against unscaledTime, which advances 1/30 s per RunFrame, so it
                // is measured in stepped frames. Unity's WaitForSecondsRealtime uses real elapsed
                // time.
                if (until < 0f) until = Time.unscaledTime + waitTime;
                if (Time.unscaledTime < until) return true;
                until = -1f; return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> p; public WaitUntil(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => !p(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> p; public WaitWhile(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => p(); }

    // ---- inspector attributes (no effect outside the editor, except RequireComponent) ----
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }
    public sealed class ColorUsageAttribute : PropertyAttribute
    {
        public readonly bool showAlpha, hdr;
        public ColorUsageAttribute(bool showAlpha) { this.showAlpha = showAlpha; }
        public ColorUsageAttribute(bool showAlpha, bool hdr) { this.showAlpha = showAlpha; this.hdr = hdr; }
        public ColorUsageAttribute(bool showAlpha, bool hdr, float minBrightness, float maxBrightness, float minExposureValue, float maxExposureValue) : this(showAlpha, hdr) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
