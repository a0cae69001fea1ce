// Stand-in for the uMyGUI popup manager and popups used with the TorsaNex Steam package (namespace TorsaNex.uMyGUI).
// Popups are kept by name with what they would show (shown or not, texts, buttons, entries); nothing is drawn.
using System;
using System.Collections.Generic;
using TorsaNex.Steam.UI;

namespace TorsaNex.uMyGUI
{
    public class uMyGUI_PopupManager
    {
        static uMyGUI_PopupManager s_instance;
        readonly Dictionary<string, uMyGUI_PopupBase> m_popups = new Dictionary<string, uMyGUI_PopupBase>();

        public static uMyGUI_PopupManager Instance { get { return s_instance ?? (s_instance = new uMyGUI_PopupManager()); } }

        public uMyGUI_PopupBase ShowPopup(string p_name)
        {
            if (!m_popups.TryGetValue(p_name, out uMyGUI_PopupBase popup))
            {
                switch (p_name)
                {
                    case "text": popup = new uMyGUI_PopupText(); break;
                    case "dropdown": popup = new uMyGUI_PopupDropdown(); break;
                    case "steam_ugc_upload": popup = new SteamWorkshopPopupUpload(); break;
                    default: popup = new uMyGUI_PopupBase(); break;
                }
                m_popups[p_name] = popup;
            }
            popup.IsShown = true;
            return popup;
        }

        public void HidePopup(string p_name)
        {
            if (m_popups.TryGetValue(p_name, out uMyGUI_PopupBase popup)) popup.IsShown = false;
        }
    }

    public class uMyGUI_PopupBase
    {
        public bool IsShown { get; internal set; }
    }

    public class uMyGUI_PopupText : uMyGUI_PopupBase
    {
        public string Header { get; private set; } = "";
        public string Body { get; private set; } = "";
        public List<string> Buttons { get; } = new List<string>();

        public uMyGUI_PopupText SetText(string p_header, string p_body)
        {
            Header = p_header;
            Body = p_body;
            return this;
        }

        public uMyGUI_PopupText ShowButton(string p_name)
        {
            if (!Buttons.Contains(p_name)) Buttons.Add(p_name);
            return this;
        }
    }

    public class uMyGUI_PopupDropdown : uMyGUI_PopupText
    {
        public string[] Entries { get; private set; } = new string[0];
        public Action<int> OnSelected { get; private set; }

        public uMyGUI_PopupDropdown SetEntries(string[] p_entries)
        {
            Entries = p_entries;
            return this;
        }

        public uMyGUI_PopupDropdown SetOnSelected(Action<int> p_onSelected)
        {
            OnSelected = p_onSelected;
            return this;
        }
    }
}
