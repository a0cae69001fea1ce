// Stand-in for TextMeshPro's TMP_Text, TextMeshProUGUI, TextMeshPro and TMP_FontAsset (package com.unity.textmeshpro):
// text, font and size are kept; the measured size (textBounds, GetRenderedValues) is worked out from the text with
// rich-text tags removed, half the font size per character and 1.2 font sizes per line. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public TMP_FontAsset font { get; set; }

        public void SetText(string sourceText) { text = sourceText; }
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
        public void UpdateVertexData() { }

        public Vector2 GetRenderedValues()
        {
            string shown = System.Text.RegularExpressions.Regex.Replace(text ?? "", "<br>", "\n");
            shown = System.Text.RegularExpressions.Regex.Replace(shown, "<sprite[^>]*>", "##");
            shown = System.Text.RegularExpressions.Regex.Replace(shown, "<[^>]*>", "");
            if (shown.Length == 0) return Vector2.zero;
            string[] lines = shown.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
            return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize * 1.2f);
        }

        public Bounds textBounds { get { Vector2 s = GetRenderedValues(); return new Bounds(Vector3.zero, new Vector3(s.x, s.y, 0)); } }
    }

    public class TextMeshProUGUI : TMP_Text { }
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text { }
}
