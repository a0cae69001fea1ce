// The scenes: the player's one table of them (scene name -> root classes) and the builder that makes a scene from its
// roots, as a Unity scene file would hold it: every serialized field of a component or GameObject type gets an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Scenes
    {
        sealed class Root
        {
            public string Type;
            public bool UnderCanvas;
            public (string field, object value)[] Set = new (string, object)[0];
        }
        static Root R(string type, bool canvas = false) => new Root { Type = type, UnderCanvas = canvas };
        static Root Loading(string target) => new Root { Type = "PanelLoading", UnderCanvas = true, Set = new[] { ("m_SceneName", (object)target) } };

        // Scene names are the ones the game loads (the editors' and garage's from their loading scenes' names).
        static readonly Dictionary<string, Root[]> table = new(StringComparer.OrdinalIgnoreCase)
        {
            // Steam's object first: it has woken (Steam runs) when World.Awake asks for it (roots wake in this order).
            ["main"] = new[] { R("SteamManager"), R("World"), R("GameUI"), R("MapStrategic"), R("ScenarioLoader"), R("CampaignLoader"), R("MapLoader"),
                R("CameraManager"), R("MusicAndAmbient"), R("GetPicture") },
            // The editor's World has no prefab folder, game UI or strategic map (World.Start then leaves the game's own setup out).
            ["ScenarioCreator"] = new[] { new Root { Type = "World", Set = new[] { ("PrefabFolder", (object)null), ("GameUI", null), ("MapStrategic", null) } }, R("WorldScenarioEdit"), R("ScenarioEdit"), R("PanelMainEditScenario", true) },
            // WorldMapEdit's ground mask for trees is named GroundayerMask (the Ground layer).
            ["MapCreator"] = new[] { new Root { Type = "WorldMapEdit", Set = new[] { ("GroundayerMask", (object)(LayerMask)LayerMask.GetMask("Ground")) } }, R("MapEdit"), R("PanelMainEditMap", true) },
            ["Garage"] = new[] { R("PanelMainGarage", true) },
            ["LoadingScene"] = new[] { Loading("main") },
            ["LoadingSceneMapCreator"] = new[] { Loading("MapCreator") },
            ["LoadingSceneScenarioCreator"] = new[] { Loading("ScenarioCreator") },
            ["LoadingSceneGarage"] = new[] { Loading("Garage") },
            ["LoadingSceneExitGame"] = new[] { Loading("") },
        };

        // The few lists of scene objects the code indexes (one ball per hex side, one flag symbol per type ...): how many entries the scene holds.
        static readonly Dictionary<string, int> arrays = new()
        {
            ["MapStraHexCursor.aBalls"] = 6,
            ["MapBuildingHexCursor.aBalls"] = 6,
            ["FlagSymbols.aFlagSymbols"] = 11,                  // one per FlagSymbolType (undefined = 10)
            ["FlagSymbols.aNationalFlagSymbolsTexture"] = 139,  // Functions.getNationalFlagSymbolsNumber: 0..138
            ["FireResultDescription.aResultsList"] = 12,        // the pooled result lines of the fire result panel
            ["ButtonEndTurn.aNextPhaseAnimationSprites"] = 8,   // the end-turn button's short next-phase animation
        };
        // Panel images on their panel script's object that the names do not pair (see Builder.Partner).
        static readonly Dictionary<string, string> partners = new() { ["GameUI.PanelPlayPreview"] = "PanelPlayGame" };
        // Scripts the scene holds switched off: their code switches them on when shown (GameUI.StartWorkshop, PanelExitDuringGame.Init).
        static readonly string[] startOff = { "WorkshopScenarioStarter", "PanelExitDuringGame", "PanelTranslate" };
        // Art arrays (sprites, materials, clips ...) hold this many blank entries: more than any index the code uses.
        const int ArtEntries = 64;

        public static IEnumerable<string> Names => table.Keys;
        public static string Current { get; private set; }

        static Assembly game;
        /// <summary>The game's compiled scripts (assembly "Game"); every game class is looked up here by name.</summary>
        public static Assembly GameAssembly
        {
            get
            {
                if (game == null) try { game = Assembly.Load(new AssemblyName("Game")); } catch (Exception) { }
                return game;
            }
            set => game = value;
        }

        /// <summary>A game class (or a package script of the stand-ins) by name, or null when it is not in the build.</summary>
        public static Type FindType(string name)
        {
            var t = GameAssembly?.GetType(name);
            if (t != null) return t;
            foreach (var a in new[] { GameAssembly, typeof(UnityEngine.Object).Assembly })
                if (a != null)
                    try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); if (t != null) return t; }
                    catch (ReflectionTypeLoadException e) { t = e.Types.FirstOrDefault(x => x != null && x.Name == name); if (t != null) return t; }
            return null;
        }

        /// <summary>Loads a scene as SceneManager.LoadScene would (the current one goes, DontDestroyOnLoad objects stay),
        /// runs its Awake/OnEnable, then one frame for Start. False when the name is not in the table.</summary>
        public static bool Load(string name)
        {
            if (!table.ContainsKey(name)) return false;
            StubEngine.SceneLoader = Build;
            SceneManager.LoadScene(name);
            StubEngine.RunFrame();
            StubEngine.RunFrame();
            return true;
        }

        /// <summary>Hook for the data step: fills a component's unit-prefab lists (aTankPrefabs ...). Called for every game
        /// component of a scene after its fields are set and before Awake. Make the prefabs with NewPrefab.</summary>
        public static void FillPrefabLists(Component component) { UnitPrefabs.Fill(component); MapPieces.Fill(component); PlayScreen.Fill(component); Wire(component); }

        // References the scene sets between package parts: the AI camera's virtual camera follows its target group. A tracer
        // (MGBullet) flies along its facing, as its physics body does in the scene; no script of the game moves it.
        static void Wire(Component c)
        {
            if (c is AICam a && a.VirtualCamera != null && a.TargetGroup != null && a.VirtualCamera.m_Follow == null) a.VirtualCamera.m_Follow = a.TargetGroup.transform;
            if (c is MGBullet b && b.GetComponent<Flight>() == null) b.gameObject.AddComponent<Flight>();
        }

        sealed class Flight : MonoBehaviour
        {
            void Update() => transform.position += transform.forward * (120f * Time.deltaTime);
        }

        static readonly List<GameObject> prefabs = new();
        /// <summary>An empty template under the engine's inactive prefab holder; it goes when the scene goes.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(StubEngine.PrefabRoot, false);
            prefabs.Add(go);
            return go;
        }

        /// <summary>StubEngine.SceneLoader: unloads the current scene and builds the named one (Awake/OnEnable run here).</summary>
        public static bool Build(string name)
        {
            foreach (var p in prefabs) UnityEngine.Object.DestroyImmediate(p);
            prefabs.Clear();
            StubEngine.UnloadScene();
            if (!table.TryGetValue(name, out var roots)) return false;
            Current = name;
            var b = new Builder(table.Where(kv => kv.Value != table["main"]).SelectMany(kv => kv.Value).Select(r => r.Type).Except(roots.Select(r => r.Type)),
                                table.Values.SelectMany(v => v).Select(r => r.Type));
            b.Make(roots);
            return true;
        }

        sealed class Builder
        {
            readonly Dictionary<Type, Component> shared = new();
            readonly Dictionary<string, UnityEngine.Object> prefabMade = new();
            readonly HashSet<Type> absent, rootTypes, sceneRoots = new();
            readonly List<GameObject> tops = new();
            readonly List<Component> made = new();
            readonly HashSet<Type> filling = new();
            readonly HashSet<string> unset = new();   // "Class.field" a root's Set leaves empty (null value)

            public Builder(IEnumerable<string> absentNames, IEnumerable<string> rootNames)
            {
                absent = absentNames.Select(FindType).Where(t => t != null).ToHashSet();
                rootTypes = rootNames.Select(FindType).Where(t => t != null).ToHashSet();
            }

            public void Make(Root[] roots)
            {
                var rs = new List<(Root r, Component c)>();
                GameObject canvas = null;
                foreach (var r in roots)
                {
                    var t = FindType(r.Type);
                    if (t == null) { Debug.LogWarning("scene " + Current + ": class " + r.Type + " is not in the build"); continue; }
                    sceneRoots.Add(t);
                    if (r.UnderCanvas && canvas == null) { canvas = NewObject("Canvas", null, true); canvas.AddComponent<CanvasScaler>(); tops.Add(canvas); }
                    var c = Add(NewObject(t.Name, r.UnderCanvas ? canvas.transform : null, r.UnderCanvas), t);
                    if (!r.UnderCanvas) tops.Add(c.gameObject);
                    shared[t] = c;
                    rs.Add((r, c));
                }
                foreach (var (r, c) in rs)
                {
                    foreach (var (f, v) in r.Set)
                    {
                        var fi = c.GetType().GetField(f);
                        fi?.SetValue(c, v);
                        if (v != null || fi == null) continue;
                        // Left empty: the field, and a script class so named is not in this scene at all.
                        unset.Add(fi.DeclaringType.FullName + "." + f);
                        if (IsScript(fi.FieldType)) absent.Add(fi.FieldType);
                    }
                    Fill(c, 0);
                }
                foreach (var c in made.ToArray()) FillPrefabLists(c);
                foreach (var c in made.Where(c => startOff.Contains(c.GetType().Name) && !tops.Contains(c.gameObject))) c.gameObject.SetActive(false);
                // A scene with a map has its terrain: the ground the map lies on (top at y 0), which mouse rays hit.
                if (shared.Keys.Any(k => k.Name == "MapLoader"))
                {
                    var ground = NewObject("Terrain", null, false);
                    ground.layer = LayerMask.NameToLayer("Ground");
                    var box = ground.AddComponent<BoxCollider>();
                    box.center = new Vector3(0f, -0.5f, 0f);
                    box.size = new Vector3(100000f, 1f, 100000f);
                    tops.Add(ground);
                }
                // Everything is wired: wake the scene (Awake + OnEnable), roots in table order.
                foreach (var g in tops) g.SetActive(true);
            }

            static GameObject NewObject(string name, Transform parent, bool rect)
            {
                var g = new GameObject(name);
                if (parent == null) g.SetActive(false);
                else g.transform.SetParent(parent, false);
                if (rect || parent is RectTransform) g.AddComponent<RectTransform>();
                return g;
            }

            Component Add(GameObject g, Type t, int prefabLevel = 0)
            {
                var c = g.AddComponent(t);
                if (t.Assembly != GameAssembly) return c;
                made.Add(c);
                // What the script takes from its own object and its named children is there, as in the scene.
                foreach (var k in CodeScan.OwnComponents(t).Select(Concrete))
                    if (k != null && g.GetComponent(k) == null) g.AddComponent(k);
                if (g.GetComponent<Toggle>() != null && ToggleWiring.Handler(t) != null && g.GetComponent<ToggleWiring>() == null) g.AddComponent<ToggleWiring>();
                foreach (var (name, ct) in CodeScan.Children(t))
                {
                    if (name == null && g.GetComponentInChildren(ct, true) != null) continue;
                    var ch = g.transform.Find(name ?? "")?.gameObject ?? NewObject(name ?? Concrete(ct)?.Name ?? ct.Name, g.transform, false);
                    if (ct == null || !(Concrete(ct, ch.transform) is Type k) || ch.GetComponent(k) != null) continue;
                    if (k.Assembly != GameAssembly) ch.AddComponent(k);
                    else if (filling.Add(k)) { Fill(Add(ch, k, prefabLevel), prefabLevel); filling.Remove(k); }
                }
                return c;
            }

            static bool IsArt(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject);
            static bool IsScript(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("UnityEngine") && t.Namespace != "TMPro";

            static IEnumerable<FieldInfo> SerializedFields(Type t)
            {
                for (var x = t; x != null && x.Assembly != typeof(MonoBehaviour).Assembly; x = x.BaseType)
                    foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.Name.Contains('<') && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                            yield return f;
            }

            static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)
                || t.Assembly == typeof(Vector3).Assembly && (t.IsValueType || t == typeof(AnimationCurve) || t == typeof(Gradient)) || t.IsClass && t.Assembly == GameAssembly && t.IsDefined(typeof(SerializableAttribute), false);

            // Sets the fields of a game component as the scene holds them. In a prefab, other game scripts stay empty.
            void Fill(Component owner, int prefabLevel)
            {
                foreach (var f in SerializedFields(owner.GetType()))
                {
                    if (unset.Contains(f.DeclaringType.FullName + "." + f.Name)) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(owner);
                    if (arrays.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var n)) { var e = Entries(f, owner, n); f.SetValue(owner, f.Name == "aBalls" ? Balls(e) : e); continue; }
                    // An array the code sizes (new T[6]) is one the scene fills, entry by entry.
                    if (v is Array a && a.Length > 0 && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()) && a.Cast<object>().All(e => e == null))
                    { f.SetValue(owner, Entries(f, owner, a.Length)); continue; }
                    // An art list the code starts empty (new List<Sprite>()) is one the scene fills too.
                    if (v is IList l && l.Count == 0 && ft.IsGenericType && IsArt(ft.GetGenericArguments()[0]) && !f.IsDefined(typeof(HideInInspector), true))
                    { f.SetValue(owner, Entries(f, owner, ArtEntries)); continue; }
                    // A layer mask named after a layer (GroundLayerMask ...) holds that layer, as the scene sets it.
                    if (v is LayerMask lm && lm.value == 0 && f.Name.EndsWith("LayerMask")) { f.SetValue(owner, (LayerMask)LayerMask.GetMask(f.Name[..^9])); continue; }
                    if (v != null && !(v is UnityEngine.Object o && o == null)) continue;
                    if (ft == typeof(string)) { f.SetValue(owner, ""); continue; }
                    if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType()))
                    {
                        var et = ft.GetElementType();
                        f.SetValue(owner, IsArt(et) ? Entries(f, owner, ArtEntries) : Array.CreateInstance(et, 0));
                        continue;
                    }
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft.GetGenericArguments()[0]))
                    { f.SetValue(owner, IsArt(ft.GetGenericArguments()[0]) ? Entries(f, owner, ArtEntries) : Activator.CreateInstance(ft)); continue; }
                    if (ft.IsClass && !ft.IsAbstract && Serializable(ft) && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    { f.SetValue(owner, Activator.CreateInstance(ft)); continue; }
                    if (f.IsDefined(typeof(HideInInspector), true)) continue;
                    var placed = Place(f, owner, prefabLevel);
                    if (placed != null) f.SetValue(owner, placed);
                }
            }

            // A hex cursor's balls sit around its hex, ball i toward facing i (which the game turns to 90 + 60 i degrees),
            // small spheres on the Dragon layer that the mouse rays pick.
            static IList Balls(IList balls)
            {
                for (int i = 0; i < balls.Count; i++)
                    if (balls[i] is Component b)
                    {
                        b.transform.localPosition = Quaternion.Euler(0f, 90f + 60f * i, 0f) * new Vector3(0f, 0.2f, 1.1f);
                        b.gameObject.layer = LayerMask.NameToLayer("Dragon");
                        if (b.GetComponent<Collider>() is Collider c && !(c is SphereCollider)) UnityEngine.Object.DestroyImmediate(c);
                        if (b.GetComponent<SphereCollider>() == null) b.gameObject.AddComponent<SphereCollider>().radius = 0.35f;
                    }
                return balls;
            }

            // An array or list of the table's length, each entry its own child object (or blank asset).
            IList Entries(FieldInfo f, Component owner, int n)
            {
                var ft = f.FieldType;
                var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                var list = ft.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < n; i++)
                {
                    var name = f.Name + i;
                    var t = et == typeof(GameObject) ? et : Concrete(et);
                    object e = t == typeof(GameObject) ? NewObject(name, owner.transform, false)
                        : t == null ? null
                        : !typeof(Component).IsAssignableFrom(t) ? Asset(t, name)
                        : typeof(Transform).IsAssignableFrom(t) ? NewObject(name, owner.transform, t == typeof(RectTransform)).transform
                        : IsScript(t) ? Fresh(name, t, owner) ?? Add(NewObject(name, owner.transform, false), t) : Add(NewObject(name, owner.transform, false), t);
                    if (ft.IsArray) list[i] = e; else list.Add(e);
                }
                return list;
            }

            UnityEngine.Object Place(FieldInfo f, Component owner, int prefabLevel)
            {
                var ft = f.FieldType;
                bool prefab = CodeScan.IsPrefab(f) || f.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase) || CodeScan.Transient.Contains(ft);
                if (ft == typeof(GameObject))
                    return prefab ? MakePrefab(f, null, owner, prefabLevel + 1) : Partner(f, owner, prefabLevel)?.gameObject ?? NewObject(f.Name, owner.transform, false);
                var t = Concrete(ft);
                if (t != null && !typeof(Component).IsAssignableFrom(t)) return Asset(t, f.Name);
                if (t == null) return null;
                if (prefab) return MakePrefab(f, t, owner, prefabLevel + 1);
                // A list's content (ContentGermanSquads) is inside its panel, so hiding the panel hides the entries.
                if (typeof(Transform).IsAssignableFrom(t))
                    return NewObject(f.Name, (f.Name.StartsWith("Content") ? ListPanel(owner, f.Name[7..])?.transform : null) ?? owner.transform, t == typeof(RectTransform)).transform;
                if (!IsScript(t))
                {
                    // A panel's image is on the panel script's own object, so showing or hiding the one does the other.
                    if (typeof(Graphic).IsAssignableFrom(t) && Partner(f, owner, prefabLevel) is Component p && p.GetComponent<Graphic>() == null)
                        return p.gameObject.AddComponent(t);
                    if (t == typeof(Camera) && (f.Name.Contains("Main") || owner.GetType().Name == "StrategyCam")) return MainCam();
                    // A list's toggle group is on its panel (ToggleGroupGermanSquads on PanelGermanSquad), which the code asks for it;
                    // it lets its entry be switched off (the panel switches it off and on to re-run the entry's handler).
                    if (t == typeof(ToggleGroup) && f.Name.StartsWith("ToggleGroup") && ListPanel(owner, f.Name[11..]) is GameObject panel)
                    {
                        var g = panel.GetComponent<ToggleGroup>() ?? panel.AddComponent<ToggleGroup>();
                        g.allowSwitchOff = true;
                        return g;
                    }
                    return Add(NewObject(f.Name, owner.transform, false), t);
                }
                // A game script: one object per class in the scene (none of another scene's classes); a class the scene holds
                // several of gets one per field.
                if (prefabLevel > 0 || absent.Contains(t)) return null;
                if (shared.TryGetValue(t, out var c)) return c;
                if (CodeScan.Multi.Contains(t)) return Fresh(f.Name, t, owner);
                bool top = rootTypes.Contains(t);
                c = t.Name == "StrategyCam" ? Add(MainCam().gameObject, t) : Add(NewObject(t.Name, top ? null : owner.transform, t.Name.StartsWith("Panel")), t);
                if (top) tops.Add(c.gameObject);
                shared[t] = c;
                Fill(c, 0);
                return c;
            }

            // The panel of a unit list named by its suffix (GermanSquads: PanelGermanSquad; AIGuns: PanelAIGunsSelect), or null.
            GameObject ListPanel(Component owner, string suffix)
            {
                var pf = new[] { suffix, suffix.TrimEnd('s'), suffix + "Select", suffix + "_Select" }.Select(n => owner.GetType().GetField("Panel" + n))
                    .FirstOrDefault(x => x != null && x.FieldType == typeof(GameObject));
                if (pf == null) return null;
                if (!(pf.GetValue(owner) is GameObject panel) || panel == null) pf.SetValue(owner, panel = NewObject(pf.Name, owner.transform, false));
                return panel;
            }

            // The scene's main camera (tag MainCamera): one object, which also carries the strategy camera that moves it.
            Camera MainCam()
            {
                if (mainCam != null) return mainCam;
                var g = NewObject("Main Camera", null, false);
                g.tag = "MainCamera";
                tops.Add(g);
                return mainCam = g.AddComponent<Camera>();
            }
            Camera mainCam;

            // The panel script the owner holds beside a panel image or object of the same name (PanelOptionsDialogImage and
            // PanelOptionsDialog, Panel_Hint and PanelHint, PanelMainMenu and PanelMainMenuUI): the two are one scene object.
            Component Partner(FieldInfo f, Component owner, int prefabLevel)
            {
                static string Norm(string s) => s.Replace("_", "").ToLowerInvariant();
                var n = Norm(f.Name);
                if (n.EndsWith("image")) n = n[..^5];
                var named = partners.TryGetValue(owner.GetType().Name + "." + f.Name, out var p) ? p.ToLowerInvariant() : null;
                if (!n.StartsWith("pane") && named == null) return null;
                var bare = n.EndsWith("dialog") ? n[..^6] : n;
                var g = SerializedFields(owner.GetType()).Where(x => named == null || x.Name.ToLowerInvariant() == named)
                    .Where(x => x != f && IsScript(x.FieldType) && !x.FieldType.IsAbstract && !CodeScan.IsPrefab(x) && !x.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase))
                    .Select(x => (x, k: named != null || new[] { n, bare }.Contains(Norm(x.Name)) || new[] { n, bare }.Contains(Norm(x.FieldType.Name)) ? 1000 : Norm(x.Name).StartsWith(n) ? x.Name.Length : 0))
                    .Where(x => x.k > 0).OrderByDescending(x => x.k).Select(x => x.x).FirstOrDefault();
                if (g == null) return null;
                if (!(g.GetValue(owner) is Component c) || c == null) g.SetValue(owner, c = Place(g, owner, prefabLevel) as Component);
                return c;
            }

            // A script object of its own (not shared), under its owner; none inside another of its class.
            Component Fresh(string name, Type t, Component owner)
            {
                if (!filling.Add(t)) return null;
                var c = Add(NewObject(name, owner.transform, false), t);
                Fill(c, 0);
                filling.Remove(t);
                return c;
            }

            // An inactive template (under the engine's prefab holder) carrying the component the field's type names.
            UnityEngine.Object MakePrefab(FieldInfo f, Type t, Component owner, int level)
            {
                var key = f.DeclaringType.FullName + "." + f.Name;
                if (prefabMade.TryGetValue(key, out var done)) return done;
                var g = NewPrefab(f.Name);
                if (owner.transform is RectTransform) g.AddComponent<RectTransform>();
                if (t == null) return prefabMade[key] = g;
                var c = typeof(Transform).IsAssignableFrom(t) ? g.transform : Add(g, t, level);
                prefabMade[key] = c;
                if (t.Assembly == GameAssembly && level <= 2) Fill(c, level);
                return c;
            }

            // A blank asset (material, sprite, clip, mixer, font ...), one per field.
            static UnityEngine.Object Asset(Type t, string name)
            {
                // A sprite is always cut from a texture (a blank 1x1 one here).
                var a = t == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero)
                    : typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t)
                    : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(null) as UnityEngine.Object;
                if (a != null) a.name = name;
                return a;
            }

            // Text inside a world-object prefab (no RectTransform: a result flyer, a VP bubble) is the 3D TextMeshPro, which
            // carries its MeshRenderer.
            static Type Concrete(Type t, Transform at) => t == typeof(TMPro.TMP_Text) && !(at is RectTransform) && at.root == StubEngine.PrefabRoot ? typeof(TMPro.TextMeshPro) : Concrete(t);

            // The class itself, or for an abstract one the first concrete class derived from it.
            static readonly Dictionary<Type, Type> concrete = new();
            static Type Concrete(Type t)
            {
                if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || t.ContainsGenericParameters || t == typeof(UnityEngine.Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                if (!t.IsAbstract) return t;
                if (concrete.TryGetValue(t, out var c)) return c;
                foreach (var a in new[] { t.Assembly, GameAssembly })
                    try { c ??= a?.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters).OrderBy(x => x.Name.EndsWith("UGUI") ? 0 : 1).ThenBy(x => x.Name).FirstOrDefault(); }
                    catch (ReflectionTypeLoadException) { }
                return concrete[t] = c;
            }
        }
    }

    // The scene's wiring of a script's own Toggle to its public Toggle…Click handler (onValueChanged), as Unity keeps it in
    // the scene or prefab: a component, so each copy the game makes of a prefab wires its own toggle when it wakes.
    sealed class ToggleWiring : MonoBehaviour
    {
        public static MethodInfo Handler(Type t) => t.GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name.StartsWith("Toggle")
            && m.Name.EndsWith("Click") && m.ReturnType == typeof(void) && m.GetParameters().Length <= 1 && m.GetParameters().All(p => p.ParameterType == typeof(bool)));

        void Awake()
        {
            var toggle = GetComponent<Toggle>();
            foreach (var c in GetComponents<MonoBehaviour>())
                if (Handler(c.GetType()) is MethodInfo m)
                {
                    if (m.GetParameters().Length == 1) toggle.onValueChanged.AddListener((UnityEngine.Events.UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction<bool>), c, m));
                    else { var a = (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), c, m); toggle.onValueChanged.AddListener(_ => a()); }
                }
        }
    }
}
