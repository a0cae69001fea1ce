// Stand-in for UnityEngine.GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject: components, activation and the lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal Transform transformField;
        internal bool activeSelfField = true, dontDestroy, constructing;
        public Transform transform => transformField;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted and stored as the tag here, while Unity throws when a tag that is
        /// not defined in the project's tag list is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any integer is stored as the layer here, while Unity rejects values outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !isDestroyed && activeSelfField && (transformField.parentT == null || transformField.parentT.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool constructing)
        {
            this.name = name; this.constructing = constructing;
            AddComponentInternal(typeof(Transform));
            StubEngine.Register(this);
        }

        /// <summary>
        /// Only compares the strings, so a tag that is not defined simply gives false here, while
        /// Unity also logs an error for it.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores the call here, while Unity throws a
            // MissingReferenceException for any use of a destroyed GameObject.
            if (activeSelfField == value || isDestroyed) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (constructing) return;
            bool now = activeInHierarchy;
            if (!was && now) Activate(); else if (was && !now) Deactivate();
        }

        internal void Activate()
        {
            foreach (var c in components.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.isDestroyed) mb.Wake();
            }
            foreach (var ch in transformField.children.ToArray())
                if (ch.gameObject.activeSelfField && !ch.gameObject.constructing) ch.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Disable(true);
            foreach (var ch in transformField.children.ToArray())
                if (ch.gameObject.activeSelfField) ch.gameObject.Deactivate();
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// A type marked DisallowMultipleComponent can be added a second time here, while Unity
        /// refuses the second copy, logs an error and returns null.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = AddComponentInternal(type);
            if (c is MonoBehaviour mb && !constructing && activeInHierarchy) mb.Wake();
            return c;
        }

        internal Component AddComponentInternal(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                var old = transformField;
                if (old != null && old.GetType() == type) return old;
                var t = (Transform)StubEngine.NewInstance(type);
                t.go = this;
                if (old != null)
                {
                    t.localPositionField = old.localPositionField; t.localRotationField = old.localRotationField; t.localScaleField = old.localScaleField;
                    t.parentT = old.parentT; t.children.AddRange(old.children);
                    foreach (var ch in t.children) ch.parentT = t;
                    if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(old)] = t;
                    components[0] = t; old.isDestroyed = true;
                }
                else components.Add(t);
                transformField = t;
                return t;
            }
            var comp = (Component)StubEngine.NewInstance(type);
            comp.go = this;
            components.Add(comp);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponentInternal(rt);
            return comp;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transformField.children.ToArray())
                foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        // The object itself is always searched, active or not; its children only when active unless includeInactive.
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (GetComponent(type) is Component own) return own;
            foreach (var g in Tree(true).Skip(1)) if ((includeInactive || g.activeInHierarchy) && g.GetComponent(type) is Component c) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();

        IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (var t = transformField; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            foreach (var g in Ancestry(includeInactive)) { var c = g.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestry(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return StubEngine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            bool rooted = name.StartsWith("/");
            var path = name.Trim('/');
            foreach (var g in StubEngine.LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                var p = g.transform.Path();
                if (p == path || !rooted && p.EndsWith("/" + path)) return g;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (isDestroyed) return;
            if (activeInHierarchy) Deactivate();
            foreach (var ch in transformField.children.ToArray()) ch.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            transformField.SetParentRaw(null);
            isDestroyed = transformField.isDestroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transformField;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => go.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => go.GetComponentInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => go.GetComponentsInParent<T>(includeInactive);

        internal override void DestroyNow()
        {
            if (isDestroyed) return;
            if (this is Transform) { if (go != null && !go.isDestroyed) go.DestroyNow(); isDestroyed = true; return; }
            if (this is MonoBehaviour mb) mb.Disable(true);
            if (this is MonoBehaviour m2 && m2.awoken) StubEngine.Message(this, "OnDestroy");
            isDestroyed = true;
            go?.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && mb.awoken && !isDestroyed && go.activeInHierarchy) { if (value) mb.Enable(); else mb.Disable(false); }
            }
        }
        public bool isActiveAndEnabled => enabledField && !isDestroyed && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, running, started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                StubEngine.Track(this);
                StubEngine.Message(this, "Awake");
            }
            if (enabledField && !isDestroyed && go.activeInHierarchy) Enable();
        }
        internal void Enable()
        {
            if (running) return;
            running = true;
            StubEngine.Message(this, "OnEnable");
        }
        internal void Disable(bool stopCoroutines)
        {
            if (stopCoroutines) StubEngine.StopCoroutines(this, null);
            if (!running) return;
            running = false;
            StubEngine.Message(this, "OnDisable");
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => StubEngine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StubEngine.StartCoroutine(this, (IEnumerator)StubEngine.FindMethod(GetType(), methodName)?.Invoke(this, null));
        public void StopCoroutine(IEnumerator routine) => StubEngine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => StubEngine.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => StubEngine.StopCoroutines(this, null);

        public void Invoke(string methodName, float time) => StubEngine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StubEngine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => StubEngine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => StubEngine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => StubEngine.IsInvoking(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)StubEngine.NewInstance(type);
            so.Created();
            return so;
        }
        internal void Created()
        {
            StubEngine.Register(this);
            StubEngine.Message(this, "Awake");
            StubEngine.Message(this, "OnEnable");
        }
        internal override void DestroyNow()
        {
            if (isDestroyed) return;
            StubEngine.Message(this, "OnDisable");
            StubEngine.Message(this, "OnDestroy");
            isDestroyed = true;
        }
    }
}
