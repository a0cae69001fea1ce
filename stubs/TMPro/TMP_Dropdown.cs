// Stand-in for TextMeshPro's TMP_Dropdown (package com.unity.textmeshpro): options and the chosen index, with
// onValueChanged when it changes. The scenes' option lists are not in the repository: with no options the index
// is kept as set, otherwise it stays within the list.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();

        int m_Value;
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int input, bool sendCallback)
        {
            int v = options.Count > 0 ? Mathf.Clamp(input, 0, options.Count - 1) : input;
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        public void AddOptions(List<string> optionList) { foreach (string s in optionList) options.Add(new OptionData(s)); }
        public void ClearOptions() { options.Clear(); m_Value = 0; }
    }
}
