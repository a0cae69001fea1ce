// Stand-in for TextMeshPro's TMP_InputField (package com.unity.textmeshpro): text with onValueChanged when it
// changes and onEndEdit when typing ends (the player raises it), focus and caret kept as plain state.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        string m_Text = "";
        public string text
        {
            get => m_Text;
            set { string v = value ?? ""; if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); }
        }
        public TMP_FontAsset fontAsset { get; set; }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }

        public void ActivateInputField() { isFocused = true; Select(); }
        public void DeactivateInputField() { isFocused = false; }
        public void MoveToEndOfLine(bool shift, bool ctrl) { caretPosition = m_Text.Length; }
    }
}
