// Helper for the start program (not part of Unity UI): reads a widget as one line, and sets it as a person typing or
// clicking would, so the widget's own change events fire.
using System;
using System.Globalization;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UIDescribe
    {
        public static string Describe(Component c)
        {
            if (c == null) return "(none)";
            string s = $"{c.GetType().Name} '{c.gameObject.name}' active={c.gameObject.activeInHierarchy}";
            if (c is Behaviour b && !b.enabled) s += " enabled=False";
            switch (c)
            {
                case TMP_Text t: s += $" text=\"{Show(t.text)}\""; break;
                case Text t: s += $" text=\"{Show(t.text)}\""; break;
                case TMP_InputField f: s += $" text=\"{Show(f.text)}\""; break;
                case Toggle t: s += $" isOn={t.isOn}"; break;
                case Slider sl: s += $" value={sl.value.ToString(CultureInfo.InvariantCulture)}"; break;
                case TMP_Dropdown d:
                    s += $" value={d.value}";
                    if (d.value >= 0 && d.value < d.options.Count) s += $" (\"{Show(d.options[d.value].text)}\")";
                    break;
                case Image i: s += $" sprite={(i.sprite != null ? i.sprite.name : "none")}"; break;
            }
            if (c is Selectable sel) s += $" interactable={sel.interactable}";
            return s;
        }

        static string Show(string text) { return (text ?? "").Replace("\n", "\\n"); }

        /// <summary>Types text, ticks a toggle ("true"/"false"), moves a slider (float), picks a dropdown entry
        /// (index or option text) or clicks a button (value ignored). Refuses a widget a person could not use.</summary>
        public static void Set(Component c, string value)
        {
            if (c is Selectable sel && !(sel.IsActive() && sel.IsInteractable()))
                throw new InvalidOperationException($"{c.gameObject.name} is not active or not interactable");
            switch (c)
            {
                case TMP_InputField f: f.text = value; f.onEndEdit.Invoke(f.text); break;
                case TMP_Text t: t.text = value; break;
                case Text t: t.text = value; break;
                case Toggle t: t.isOn = bool.Parse(value); break;
                case Slider sl: sl.value = float.Parse(value, CultureInfo.InvariantCulture); break;
                case TMP_Dropdown d:
                    if (int.TryParse(value, out int n)) { d.value = n; break; }
                    int k = d.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
                    if (k < 0) throw new ArgumentException($"{c.gameObject.name} has no option '{value}'");
                    d.value = k;
                    break;
                case Button btn: btn.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }); break;
                default: throw new ArgumentException($"{c.GetType().Name} cannot be set");
            }
        }
    }
}
