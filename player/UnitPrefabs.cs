// Unit prefabs from data: reads Assets/Units.txt and fills a scene component's unit lists (ScenarioLoader's aTankPrefabs,
// aInfantryPrefabs, the per-nation infantry prefabs and *ValuesInputPrefab lists ...) with placeholder templates kept under
// the engine's inactive prefab holder, carrying the game's own unit classes with the listed values. Art is blank parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Parsed blocks and built templates live in static fields, so the data file is read once per
    /// domain, and templates are rebuilt only when one of them has been destroyed.
    /// </summary>
    public static class UnitPrefabs
    {
        /// <summary>
        /// One group of non-blank lines from the data file. A block with a model key is a reusable
        /// set of parts for "use". A block with columns turns each row into its own prefab.
        /// </summary>
        sealed class Block
        {
            public string Model;
            public readonly List<(string key, string value)> Lines = new();
            public string[] Columns;
            public readonly List<string[]> Rows = new();
        }

        /// <summary>
        /// DeclaredOnly keeps each lookup to one class, because Field walks the base types itself.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Keys with these names steer building; every other key in a block's lines is treated as a
        /// field assignment in Make.
        /// </summary>
        static readonly string[] special = { "name", "lists", "components", "use", "part", "columns", "model" };
        static List<Block> blocks;
        static HashSet<string> listNames;
        /// <summary>
        /// Each built template, paired with the names of the scene fields it should be put into.
        /// </summary>
        static List<(GameObject go, string[] lists)> made;
        /// <summary>
        /// Holds only resolved types, because a failed lookup throws before anything is stored.
        /// </summary>
        static readonly Dictionary<string, Type> types = new();

        public static string DataFile => Path.Combine(StubEngine.ProjectRoot, "Assets", "Units.txt");

        /// <summary>Puts the data file's prefabs into the fields of root that the file names (lists get exactly the file's
        /// prefabs; a single field gets the prefab). Components without such fields are left alone.</summary>
        public static void Fill(Component root)
        {
            if (root == null) return;
            if (blocks == null)
            {
                blocks = Parse(File.ReadAllLines(DataFile));
                listNames = blocks.Where(b => b.Model == null).SelectMany(b => Get(b.Lines, "lists").Split(',')).Select(s => s.Trim()).ToHashSet();
            }
            // Components that have none of the file's list fields return here, before any template
            // is built.
            if (!listNames.Any(n => Field(root.GetType(), n) != null)) return;
            // Unity's overloaded null check is true for destroyed objects, so clearing the prefab
            // holder causes a full rebuild.
            if (made == null || made.Any(m => m.go == null)) Build(root.GetType().Assembly);
            // HashSet.Add returns true only the first time a field is seen in this call. For
            // example, if prefabs A and B both name aTankPrefabs, A replaces the old contents and
            // B is appended, giving [A, B].
            var touched = new HashSet<FieldInfo>();
            foreach (var (go, lists) in made)
                foreach (var l in lists)
                {
                    var f = Field(root.GetType(), l);
                    if (f != null) Put(root, f, go, touched.Add(f));
                }
        }

        static void Put(Component root, FieldInfo f, GameObject go, bool first)
        {
            var ft = f.FieldType;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A list field that is still null gets a fresh list of the field's own type.
                var list = (IList)f.GetValue(root) ?? (IList)Activator.CreateInstance(ft);
                if (first) list.Clear();
                list.Add(Item(go, ft.GetGenericArguments()[0], f));
                f.SetValue(root, list);
            }
            else if (ft.IsArray)
            {
                // Arrays are rebuilt one slot longer for each prefab, so three prefabs naming the
                // same array leave it with length 3.
                var old = first ? Array.CreateInstance(ft.GetElementType(), 0) : (Array)f.GetValue(root);
                var arr = Array.CreateInstance(ft.GetElementType(), old.Length + 1);
                old.CopyTo(arr, 0);
                arr.SetValue(Item(go, ft.GetElementType(), f), old.Length);
                f.SetValue(root, arr);
            }
            else
            {
                // A live object the scene builder put under root for this field goes: the field now holds a template.
                if (f.GetValue(root) is Component old && old != null && old.transform.parent == root.transform)
                    UnityEngine.Object.DestroyImmediate(old.gameObject);
                // A single field takes whichever prefab naming it comes last in build order.
                f.SetValue(root, Item(go, ft, f));
            }
        }

        static object Item(GameObject go, Type t, FieldInfo f)
        {
            // A GameObject field receives the template itself, and a component field receives the
            // template's component of that type. Any other field type gets null, which causes a
            // throw.
            object item = t == typeof(GameObject) ? go : typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
            if (item == null || item is Component c && c == null)
                throw new InvalidDataException(DataFile + ": " + go.name + " has no " + t.Name + " for " + f.Name);
            return item;
        }

        /// <summary>
        /// The first '=' splits key from value, so values may contain '='. Lines without '=' are
        /// table rows split on ';'. A '#' line is skipped without ending the current block.
        /// </summary>
        static List<Block> Parse(string[] lines)
        {
            var result = new List<Block>();
            Block b = null;
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.StartsWith("#")) continue;
                if (line.Length == 0) { b = null; continue; }
                // The first line after a blank line, or at the start of the file, opens a new
                // block.
                if (b == null) result.Add(b = new Block());
                int eq = line.IndexOf('=');
                if (eq < 0) { b.Rows.Add(line.Split(';').Select(s => s.Trim()).ToArray()); continue; }
                string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                if (key == "model") b.Model = value;
                else if (key == "columns") b.Columns = value.Split(';').Select(s => s.Trim()).ToArray();
                else b.Lines.Add((key, value));
            }
            return result;
        }

        /// <summary>
        /// A missing key yields "", which Split turns into a single empty entry rather than no
        /// entries.
        /// </summary>
        static string Get(List<(string key, string value)> lines, string key) => lines.FirstOrDefault(l => l.key == key).value ?? "";

        /// <summary>
        /// Model blocks never become prefabs themselves; they are only pulled in by "use".
        /// </summary>
        static void Build(Assembly game)
        {
            made = new();
            foreach (var b in blocks.Where(b => b.Model == null))
            {
                if (b.Columns == null) { made.Add(Make(b.Lines, game)); continue; }
                foreach (var row in b.Rows)
                {
                    if (row.Length != b.Columns.Length) throw new InvalidDataException(DataFile + ": row " + string.Join(";", row) + " does not match its columns");
                    // Row cells are appended as key/value pairs after the block's own lines. With
                    // columns=name;armor and row "T34;5", the pairs ("name","T34") and
                    // ("armor","5") are added. Get still returns a block-level name first, while a
                    // field key in a column is applied after the block's value and so wins.
                    made.Add(Make(b.Lines.Concat(b.Columns.Zip(row)).ToList(), game));
                }
            }
        }

        static (GameObject, string[]) Make(List<(string key, string value)> lines, Assembly game)
        {
            var go = NewNode(StubEngine.PrefabRoot, Get(lines, "name"));
            // The listed components are added in order and become the default targets for plain
            // field keys.
            var comps = Get(lines, "components").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(n => go.AddComponent(TypeOf(n, game))).ToList();
            // Parts are created before any field is set, so object-reference values can find their
            // child paths.
            foreach (var (key, value) in lines)
                if (key == "use") Use(go.transform, value, game);
                else if (key == "part") Part(go.transform, value, game);
            foreach (var (key, value) in lines.Where(l => !special.Contains(l.key)))
            {
                int dot = key.IndexOf('.');
                // "Class.field" targets only that class's component on the root node. If there is
                // none, GetComponent gives null, which is skipped, and the key then throws as
                // unset.
                var targets = dot < 0 ? comps : new List<Component> { go.GetComponent(TypeOf(key.Substring(0, dot), game)) };
                string fname = key.Substring(dot + 1);
                bool set = false;
                foreach (var c in targets.Where(c => c != null))
                {
                    var f = Field(c.GetType(), fname);
                    if (f == null) continue;
                    // Values are resolved against the template's root transform, so object
                    // references name paths beneath it.
                    f.SetValue(c, Value(value, f.FieldType, go.transform));
                    set = true;
                }
                if (!set) throw new InvalidDataException(DataFile + ": " + go.name + " has no field " + key);
            }
            // These names are the scene fields Fill later puts this template into.
            return (go, Get(lines, "lists").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }

        // "model[@path]": the model block's parts (and its own "use"s) under path.
        static void Use(Transform at, string spec, Assembly game)
        {
            var p = spec.Split('@');
            var model = blocks.FirstOrDefault(b => b.Model == p[0].Trim()) ?? throw new InvalidDataException(DataFile + ": no model " + p[0]);
            // The optional "@path" places the model's parts under that path, creating nodes as
            // needed.
            var target = p.Length > 1 ? At(at, p[1].Trim()) : at;
            foreach (var (key, value) in model.Lines)
                if (key == "use") Use(target, value, game);
                else if (key == "part") Part(target, value, game);
        }

        // "path[:Class,Class]": a child object (path "" = the object itself) with those components.
        static void Part(Transform at, string spec, Assembly game)
        {
            int colon = spec.IndexOf(':');
            var node = At(at, colon < 0 ? spec : spec.Substring(0, colon)).gameObject;
            // Without ':' the spec only makes sure the path exists.
            if (colon < 0) return;
            foreach (var n in spec.Substring(colon + 1).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var t = TypeOf(n, game);
                // A class is added to a node only if the node lacks it, so two parts or models
                // naming the same node and class do not duplicate it.
                if (node.GetComponent(t) == null) node.AddComponent(t);
            }
        }

        static Transform At(Transform at, string path)
        {
            foreach (var seg in path.Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                at = at.Find(seg) ?? NewNode(at, seg).transform;
            return at;
        }

        // Parented before any component is added, so nothing wakes under the inactive holder.
        static GameObject NewNode(Transform parent, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent, false);
            return g;
        }

        static object Value(string v, Type t, Transform at)
        {
            // Accepts enum member names, which must match case, as well as numeric strings.
            if (t.IsEnum) return Enum.Parse(t, v);
            // Only "1" or "true" in any case gives true; every other string gives false.
            if (t == typeof(bool)) return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t == typeof(string)) return v;
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                // Items are comma-separated and converted recursively with the element type. An
                // empty value produces an empty array or list.
                var items = v.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(s => Value(s, e, at)).ToArray();
                var arr = Array.CreateInstance(e, items.Length);
                Array.Copy(items, arr, items.Length);
                // Lists are built through the List<T> constructor from the typed array.
                return t.IsArray ? arr : Activator.CreateInstance(t, arr);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                // Transform.Find accepts '/' paths, so a value such as "Turret/Gun" reaches a
                // nested part.
                var node = at.Find(v) ?? throw new InvalidDataException(DataFile + ": " + at.name + " has no part " + v);
                return t == typeof(GameObject) ? node.gameObject : node.GetComponent(t) ?? throw new InvalidDataException(DataFile + ": part " + v + " has no " + t.Name);
            }
            // The invariant culture makes "0.5" parse the same on every system locale.
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        static FieldInfo Field(Type t, string name)
        {
            // The search starts at the concrete class and stops before MonoBehaviour, so Unity's
            // own base fields never match and the nearest declaration wins.
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        static Type TypeOf(string name, Assembly game)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var a in new[] { game, typeof(GameObject).Assembly })
            {
                // Assembly.GetType needs the namespace-qualified name; on a miss, Component types
                // are matched by simple name instead.
                t = a.GetType(name);
                if (t != null) break;
                Type[] all;
                // If some types fail to load, the ones that did load are still searched.
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            return types[name] = t ?? throw new InvalidDataException(DataFile + ": no class " + name);
        }
    }
}
