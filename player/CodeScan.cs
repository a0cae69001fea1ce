// Reads the compiled game (IL) for what its scenes must hold: the prefab fields (values the code passes to
// Object.Instantiate; effects that destroy themselves), the components a script fetches from its own object
// (GetComponent<T>() on itself), the children it looks up (transform.Find("name"), GetComponentInChildren<T>()) and
// the classes a scene holds several of.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Player
{
    public static class CodeScan
    {
        static readonly OpCode[] one = new OpCode[256], two = new OpCode[256];
        static HashSet<string> fields;
        static HashSet<Type> transient, multi;
        static readonly Dictionary<Type, List<Type>> own = new();
        static readonly Dictionary<Type, List<(string name, Type type)>> children = new();

        /// <summary>"Declaring.Field" of every field passed to Instantiate (directly, or as the array/list it is taken from).</summary>
        public static HashSet<string> Fields { get { Scan(); return fields; } }
        /// <summary>Effects: game classes whose Awake/Start destroys their own object after a while, so a field of one holds a prefab.</summary>
        public static HashSet<Type> Transient { get { Scan(); return transient; } }
        /// <summary>Game component classes a scene holds several of: some class has two fields, or a list, of them.</summary>
        public static HashSet<Type> Multi { get { Scan(); return multi; } }
        public static bool IsPrefab(FieldInfo f) => Fields.Contains(Key(f));
        /// <summary>Engine/package components the script (or a base class) gets from its own GameObject.</summary>
        public static IEnumerable<Type> OwnComponents(Type script) { Scan(); return Along(own, script); }
        /// <summary>Children the script finds by name under its own transform, with the component it then gets (or null);
        /// a null name: a child that holds what the script takes with GetComponentInChildren.</summary>
        public static IEnumerable<(string name, Type type)> Children(Type script) { Scan(); return Along(children, script); }
        static IEnumerable<T> Along<T>(Dictionary<Type, List<T>> d, Type t)
        {
            for (; t != null; t = t.BaseType) if (d.TryGetValue(t, out var l)) foreach (var x in l) yield return x;
        }
        static void Note<T>(Dictionary<Type, List<T>> d, Type t, T x)
        {
            if (!d.TryGetValue(t, out var l)) d[t] = l = new List<T>();
            if (!l.Contains(x)) l.Add(x);
        }
        static string Key(FieldInfo f) => f.DeclaringType.FullName + "." + f.Name;

        static void Scan()
        {
            if (fields != null) return;
            fields = new HashSet<string>(); transient = new HashSet<Type>(); multi = new HashSet<Type>();
            foreach (var f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var op = (OpCode)f.GetValue(null);
                if (op.Size == 1) one[op.Value & 0xff] = op; else two[op.Value & 0xff] = op;
            }
            var game = Scenes.GameAssembly;
            if (game == null) return;
            Type[] all;
            try { all = game.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var t in all.Where(x => typeof(UnityEngine.Component).IsAssignableFrom(x)))
                foreach (var g in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                             .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField), true)))
                             .Select(f => f.FieldType.IsArray ? (f.FieldType.GetElementType(), 2) : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? (f.FieldType.GetGenericArguments()[0], 2) : (f.FieldType, 1))
                             .GroupBy(x => x.Item1))
                    if (g.Key.Assembly == game && g.Sum(x => x.Item2) > 1) multi.Add(g.Key);
            foreach (var t in all)
                foreach (var m in t.GetMethods(any).Cast<MethodBase>().Concat(t.GetConstructors(any)))
                    try { ScanMethod(m); } catch (Exception) { }
        }

        sealed class Ins { public OpCode op; public int token; public MemberInfo member; }

        static void ScanMethod(MethodBase m)
        {
            var il = m.GetMethodBody()?.GetILAsByteArray();
            if (il == null) return;
            var targs = m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
            var margs = m.IsGenericMethod ? m.GetGenericArguments() : null;
            var list = new List<Ins>();
            for (int i = 0; i < il.Length;)
            {
                var op = il[i] == 0xFE ? two[il[++i]] : one[il[i]];
                i++;
                var ins = new Ins { op = op };
                switch (op.OperandType)
                {
                    case OperandType.InlineNone: break;
                    case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: i += 1; break;
                    case OperandType.InlineVar: i += 2; break;
                    case OperandType.InlineI8: case OperandType.InlineR: i += 8; break;
                    case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
                    default: ins.token = BitConverter.ToInt32(il, i); i += 4; break;
                }
                if (op.OperandType == OperandType.InlineMethod)
                    try { ins.member = m.Module.ResolveMethod(ins.token, targs, margs); } catch (Exception) { }
                else if (op.OperandType == OperandType.InlineField)
                    try { ins.member = m.Module.ResolveField(ins.token, targs, margs); } catch (Exception) { }
                list.Add(ins);
            }
            bool script = !m.IsStatic && typeof(UnityEngine.Component).IsAssignableFrom(m.DeclaringType);
            for (int i = 0; i < list.Count; i++)
            {
                if (!(list[i].member is MethodInfo mi)) continue;
                if (script && (mi.Name == "GetComponent" || mi.Name == "GetComponentInChildren") && mi.IsGenericMethod && mi.GetParameters().Length <= 1)
                {
                    var t = mi.GetGenericArguments()[0];
                    if (!typeof(UnityEngine.Component).IsAssignableFrom(t)) continue;
                    int r = Producer(list, i, 1 + mi.GetParameters().Length);
                    // Game scripts only as parts in children (a toggle's value display): on the object itself they say what it is.
                    if (Self(list, r) && mi.Name == "GetComponent") { if (t.Assembly == typeof(UnityEngine.Object).Assembly) Note(own, m.DeclaringType, t); }
                    else if (Self(list, r)) Note(children, m.DeclaringType, ((string)null, t));
                    else if (r > 0 && list[r].member is MethodInfo fm && fm.Name == "Find" && fm.DeclaringType == typeof(UnityEngine.Transform) && list[r - 1].op == OpCodes.Ldstr && Self(list, Producer(list, r, 2)))
                        Note(children, m.DeclaringType, (m.Module.ResolveString(list[r - 1].token), t));
                }
                else if (script && mi.Name == "Find" && mi.DeclaringType == typeof(UnityEngine.Transform) && i > 0 && list[i - 1].op == OpCodes.Ldstr && Self(list, Producer(list, i, 2)))
                    Note(children, m.DeclaringType, (m.Module.ResolveString(list[i - 1].token), (Type)null));
                else if (script && mi.Name == "Destroy" && mi.GetParameters().Length == 2 && mi.DeclaringType == typeof(UnityEngine.Object) && (m.Name == "Start" || m.Name == "Awake")
                         && Self(list, Producer(list, i, mi.GetParameters().Length)))
                    transient.Add(m.DeclaringType);
                else if (mi.Name == "Instantiate" && mi.DeclaringType == typeof(UnityEngine.Object))
                {
                    var f = Source(list, Producer(list, i, mi.GetParameters().Length), 0);
                    if (f == null) continue;
                    fields.Add(Key(f));
                }
            }
        }

        // The value is the script itself, its gameObject or its transform.
        static bool Self(List<Ins> list, int j) => j >= 0 && (list[j].op == OpCodes.Ldarg_0
            || list[j].member is MethodInfo mi && (mi.Name == "get_gameObject" || mi.Name == "get_transform") && !mi.IsStatic && Self(list, Producer(list, j, 1)));

        // The instruction that pushed the deepest of the n values consumed by list[at].
        static int Producer(List<Ins> list, int at, int n)
        {
            int need = n;
            for (int j = at - 1; j >= 0; j--)
            {
                int push = Push(list[j]);
                if (push >= need && need > 0) return j;
                need += Pop(list[j]) - push;
            }
            return -1;
        }

        // Follows element reads, casts and component hops back to the field a value came from.
        static FieldInfo Source(List<Ins> list, int j, int depth)
        {
            if (j < 0 || depth > 4) return null;
            var ins = list[j];
            if (ins.member is FieldInfo f) return f;
            var name = ins.op.Name;
            if (name.StartsWith("ldelem")) return Source(list, Producer(list, j, 2), depth + 1);
            if (name == "castclass" || name == "isinst" || name == "unbox.any") return Source(list, Producer(list, j, 1), depth + 1);
            if (ins.member is MethodInfo mi && !mi.IsStatic && mi.GetParameters().Length <= 1 && (mi.Name == "get_Item" || mi.Name == "get_gameObject" || mi.Name == "get_transform"))
                return Source(list, Producer(list, j, 1 + mi.GetParameters().Length), depth + 1);
            return null;
        }

        static int Pop(Ins ins)
        {
            var sb = ins.op.StackBehaviourPop;
            if (sb == StackBehaviour.Varpop)
                return ins.member is MethodBase mb ? mb.GetParameters().Length + (!mb.IsStatic && ins.op != OpCodes.Newobj ? 1 : 0) : 0;
            var s = sb.ToString();
            return s == "Pop0" ? 0 : s.Split('_').Length;
        }

        static int Push(Ins ins)
        {
            var sb = ins.op.StackBehaviourPush;
            if (sb == StackBehaviour.Varpush)
                return ins.op == OpCodes.Newobj || ins.member is MethodInfo mi && mi.ReturnType != typeof(void) ? 1 : 0;
            var s = sb.ToString();
            return s == "Push0" ? 0 : s.Split('_').Length;
        }
    }
}
