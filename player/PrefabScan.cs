// Finds the prefab fields of the game: the fields whose value the game's code passes to Object.Instantiate, read from
// the compiled game (IL), so a scene gives them an inactive template instead of a live object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Player
{
    public static class PrefabScan
    {
        static readonly OpCode[] one = new OpCode[256], two = new OpCode[256];
        static HashSet<string> fields;
        static HashSet<Type> types;

        /// <summary>"Declaring.Field" of every field passed to Instantiate (directly, or as the array/list it is taken from).</summary>
        public static HashSet<string> Fields { get { Scan(); return fields; } }
        /// <summary>The game component classes those fields hold: objects the game makes at run time.</summary>
        public static HashSet<Type> Types { get { Scan(); return types; } }
        public static bool IsPrefab(FieldInfo f) => Fields.Contains(Key(f));
        static string Key(FieldInfo f) => f.DeclaringType.FullName + "." + f.Name;

        static void Scan()
        {
            if (fields != null) return;
            fields = new HashSet<string>(); types = new HashSet<Type>();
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
            for (int i = 0; i < list.Count; i++)
                if (list[i].member is MethodInfo mi && mi.Name == "Instantiate" && mi.DeclaringType == typeof(UnityEngine.Object))
                {
                    var f = Source(list, Producer(list, i, mi.GetParameters().Length), 0);
                    if (f == null) continue;
                    fields.Add(Key(f));
                    var ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                    if (ft.Assembly == Scenes.GameAssembly && typeof(UnityEngine.Component).IsAssignableFrom(ft)) types.Add(ft);
                }
        }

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
