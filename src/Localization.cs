using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using UnityEngine.UI;
using myFunctions;
using Steamworks;

public class Localization
{
    private WorldMapEdit m_worldMapEdit;
    public TMP_FontAsset ChineseFont;

    public const string sNewLIneReplace = "§$";

    bool m_bIsSteamPlayTest;

    public bool bIsSteamPlayTest
    {
        get
        {
            return m_bIsSteamPlayTest;
        }
    }

    Dictionary<string, ScenarioLocalization> m_ScenarioLocalization_Table;
    Dictionary<string, ScenarioLocalization> m_ScenarioLocalization_English_Table;
    Dictionary<string, LocalizationItem> m_LocalizationItem_Table;

    List<LocalizationItem> aGathered_LocalizationItem = new List<LocalizationItem>();
    List<TMP_Text> aTMP_Text_list = new List<TMP_Text>();
    List<Text> aText_list = new List<Text>();

    List<string> aString_list = new List<string>();
    string sNameOfObject = "";

    Types.LocalizationScene m_LocalizationScene;

    public Localization(Types.LocalizationScene _LocalizationScene, TMP_FontAsset chineseFont)
    {
        m_LocalizationScene = _LocalizationScene;

        m_LocalizationItem_Table = new Dictionary<string, LocalizationItem>();
        m_ScenarioLocalization_Table = new Dictionary<string, ScenarioLocalization>();
        m_ScenarioLocalization_English_Table = new Dictionary<string, ScenarioLocalization>();
        ChineseFont = chineseFont;
    }
    public Localization(Types.LocalizationScene _LocalizationScene, WorldMapEdit _worldMapEdit, TMP_FontAsset chineseFont)
    {
        m_LocalizationScene = _LocalizationScene;
        m_worldMapEdit = _worldMapEdit;
        m_LocalizationItem_Table = new Dictionary<string, LocalizationItem>();
        m_ScenarioLocalization_Table = new Dictionary<string, ScenarioLocalization>();
        m_ScenarioLocalization_English_Table = new Dictionary<string, ScenarioLocalization>();
        ChineseFont = chineseFont;
    }

    World world = null; 
    public Localization(Types.LocalizationScene _LocalizationScene, World _world, TMP_FontAsset chineseFont)
    {
        world = _world; 
        m_LocalizationScene = _LocalizationScene;

        m_LocalizationItem_Table = new Dictionary<string, LocalizationItem>();
        m_ScenarioLocalization_Table = new Dictionary<string, ScenarioLocalization>();
        m_ScenarioLocalization_English_Table = new Dictionary<string, ScenarioLocalization>();
        ChineseFont = chineseFont;
    }
    // ------------------------------------------------------
    public int Count
    {
        get
        {
            return aGathered_LocalizationItem.Count;
        }
    }
    // ------------------------------------------------------
    public int nTranslated
    {
        get
        {
            int nCount = 0;
            foreach (LocalizationItem li in aGathered_LocalizationItem)
            {
                if (li.bHasTranslation) nCount++;
            }
            return nCount;
        }
    }
    // ------------------------------------------------------
    public LocalizationItem GetLocalizationItem(int i)
    {
        if (i < 0) return null;
        if (i >= aGathered_LocalizationItem.Count) return null;
        return aGathered_LocalizationItem[i];
    }
    // ------------------------------------------------------
    private void Gather(ButtonAnimate b)
    {
        TMP_Text TMP_Text = b.GetComponentInChildren<TMP_Text>(true);
        if (TMP_Text != null)
        {
            if (!aTMP_Text_list.Contains(TMP_Text))
            {
                if (TMP_Text.text != "")
                {
                    if (TMP_Text.tag != "NotTranslate")
                    {
                        aTMP_Text_list.Add(TMP_Text);
                        string sText = TMP_Text.text;
                        aGathered_LocalizationItem.Add(new LocalizationItem(sNameOfObject, Types.Translation_Type.ButtonAnimate, sText, TMP_Text));
                    }
                }
            }

        }

    }
    // ------------------------------------------------------
    private void Gather(Button b)
    {
        TMP_Text TMP_Text = b.GetComponentInChildren<TMP_Text>(true);
        if (TMP_Text != null)
        {
            if (!aTMP_Text_list.Contains(TMP_Text))
            {
                if (TMP_Text.text != "")
                {
                    if (TMP_Text.tag != "NotTranslate")
                    {
                        aTMP_Text_list.Add(TMP_Text);
                        string sText = TMP_Text.text;
                        aGathered_LocalizationItem.Add(new LocalizationItem(sNameOfObject, Types.Translation_Type.Button, sText, TMP_Text));
                    }
                }
            }

        }

    }
    // ------------------------------------------------------
    private void Gather(TMP_Text TMP_Text)
    {
        if (TMP_Text != null)
        {
            if (!aTMP_Text_list.Contains(TMP_Text))
            {
                if (TMP_Text.text != "")
                {
                    if (TMP_Text.tag != "NotTranslate")
                    {
                        aTMP_Text_list.Add(TMP_Text);
                        string sText = TMP_Text.text;
                        aGathered_LocalizationItem.Add(new LocalizationItem(sNameOfObject, Types.Translation_Type.Label_TMP_Text, sText, TMP_Text));
                    }
                }
            }
        }
    }
    // ------------------------------------------------------
    private void Gather(Text tText)
    {
        if (tText != null)
        {
            if (!aText_list.Contains(tText))
            {
                if (tText.text != "")
                {
                    if (tText.tag != "NotTranslate")
                    {
                        aText_list.Add(tText);
                        string sText = tText.text;
                        aGathered_LocalizationItem.Add(new LocalizationItem(sNameOfObject, Types.Translation_Type.Label_Text, sText, tText));
                    }
                }
            }
        }
    }
    // ------------------------------------------------------
    public void Gather(GameObject g)
    {

        if (g.transform.tag != "NotTranslate")
        {
            sNameOfObject = g.name;
            ButtonAnimate[] aButtonAnimate = g.GetComponentsInChildren<ButtonAnimate>(true);
            foreach (ButtonAnimate b in aButtonAnimate)
            {
                Gather(b);
            }

            Button[] aButton = g.GetComponentsInChildren<Button>(true);
            foreach (Button b in aButton)
            {
                Gather(b);
            }


            TMP_Text[] aTMP_Text = g.GetComponentsInChildren<TMP_Text>(true);
            foreach (TMP_Text t in aTMP_Text)
            {
                Gather(t);
            }

            Text[] aText = g.GetComponentsInChildren<Text>(true);
            foreach (Text t in aText)
            {
                Gather(t);
            }
        }

    }
    // ------------------------------------------------------
    public void Gather(GameObject g, string s, Types.Translation_Type translation_Type)
    {
        if (s != "")
        {
            if (!aString_list.Contains(s))
            {
                sNameOfObject = g.name;
                aString_list.Add(s);
                aGathered_LocalizationItem.Add(new LocalizationItem(sNameOfObject, translation_Type, s));
            }
        }
    }
    // ------------------------------------------------------

    Types.Language m_selectedLanguage;

    public Types.Language SelectedLanguage
    {
        get
        {
            return m_selectedLanguage;
        }
    }

    Types.Language m_Old_selectedLanguage;


    public bool EndOFGather()
    {
        bool ok = true;
        foreach (LocalizationItem li in aGathered_LocalizationItem)
        {
            if (!m_LocalizationItem_Table.ContainsKey(li.sKey))
            {
                m_LocalizationItem_Table.Add(li.sKey, li);
            }
            else
            {
                ok = false;
            }
        }
        return ok;
    }
    // ------------------------------------------------------
    private string sGetLocalization_FileName()
    {
        string sResult = "";
        string sType = "";
        if (m_LocalizationScene == Types.LocalizationScene.Undefined) UnityEngine.Debug.LogError("m_LocalizationScene is undefined");
        switch (m_LocalizationScene)
        {
            case Types.LocalizationScene.Main:
                sType = " ";
                break;
            case Types.LocalizationScene.ScenarioEdit:
                sType = " ScenEdit ";
                break;
            case Types.LocalizationScene.Mapedit:
                sType = " MapEdit ";
                break;
            case Types.LocalizationScene.Garage:
                sType = " Garage ";
                break;
        }

        switch (m_selectedLanguage)
        {

            case Types.Language.English:
                UnityEngine.Debug.LogError("sGetLocalization_FileName english file name");
                break;
            case Types.Language.German:
                sResult = "Localization" + sType + "German.txt";
                break;
            case Types.Language.French:
                sResult = "Localization" + sType + "French.txt";
                break;
            case Types.Language.Russian:
                sResult = "Localization" + sType + "Russian.txt";
                break;
            case Types.Language.Polish:
                sResult = "Localization" + sType + "Polish.txt";
                break;
            case Types.Language.Spanish:
                sResult = "Localization" + sType + "Spanish.txt";
                break;
            case Types.Language.Simplified_Chinese:
                sResult = "Localization" + sType + "Simplified_Chinese.txt";
                break;
        }
        return sResult;

    }
    // ------------------------------------------------------
    public string sGet_Scenario_LocalizationFilename()
    {
        string sResult = "";

        string prefix = myFunctions.Functions.sGetLanguagePrefix(m_selectedLanguage);

        switch (m_selectedLanguage)
        {

            case Types.Language.English:
                UnityEngine.Debug.LogError("sGetLocalization_FileName english file name");
                break;
            case Types.Language.German:
                sResult = prefix + " All Description And Aftermath.txt";
                break;
            case Types.Language.French:
                sResult = "All_Description_And_Aftermath French.txt";
                break;
            case Types.Language.Russian:
                sResult = "All_Description_And_Aftermath Russian.txt";
                break;
            case Types.Language.Polish:
                sResult = "All_Description_And_Aftermath Polish.txt";
                break;
            case Types.Language.Spanish:
                sResult = "All_Description_And_Aftermath Spanish.txt";
                break;
            case Types.Language.Simplified_Chinese:
                sResult = prefix + " All Description And Aftermath.txt";
                break;
        }

        return sResult;

    }
    // ------------------------------------------------------
    public string sGet_BootCamp_LocalizationFilename(Types.Language language)
    {
        string sResult = "";

        string prefix = myFunctions.Functions.sGetLanguagePrefix(language);

        switch (language)
        {

            case Types.Language.English:
                sResult = "All Bootcamp Description Aftermath and Advisor English.txt"; ;
                break;
            case Types.Language.German:
                sResult = "All Bootcamp Description Aftermath and Advisor German.txt";
                break;
            case Types.Language.French:
                sResult = "All Bootcamp Description Aftermath and Advisor French.txt";
                break;
            case Types.Language.Russian:
                sResult = "All Bootcamp Description Aftermath and Advisor Russian.txt";
                break;
            case Types.Language.Polish:
                sResult = "All Bootcamp Description Aftermath and Advisor Poland.txt";
                break;
            case Types.Language.Spanish:
                sResult = "All Bootcamp Description Aftermath and Advisor Spanish.txt";
                break;
            case Types.Language.Simplified_Chinese:
                sResult = "All Bootcamp Description Aftermath and Advisor CS.txt";
                break;
        }

        return sResult;

    }
    // ------------------------------------------------------


    public void Process(Types.Language _newLanguage)
    {
        m_selectedLanguage = _newLanguage;
        if (world != null)
        {
            Read_Scenario_LocalizationFromResource();

            Read_Bootcamp_LocalizationFromResource(Types.Language.English);

            if (m_selectedLanguage != Types.Language.English)
            {
                world.Localization.Read_Bootcamp_LocalizationFromResource(m_selectedLanguage);
            }
        }

        if (m_Old_selectedLanguage == _newLanguage)
        {

            UnityEngine.Debug.Log("Localization no change " + m_selectedLanguage.ToString());
            return;
        }

        m_Old_selectedLanguage = _newLanguage;
        UnityEngine.Debug.Log("Change to " + m_selectedLanguage.ToString());
        UnityEngine.Debug.Log("Process: aGathered_LocalizationItem Count :" + aGathered_LocalizationItem.Count.ToString());
        foreach (LocalizationItem li in aGathered_LocalizationItem)
        {
            li.ResetToEnglish();
        }

        if (m_selectedLanguage != Types.Language.English)
        {
            if (m_selectedLanguage == Types.Language.Simplified_Chinese)
            {
                foreach (LocalizationItem li in aGathered_LocalizationItem)
                {
                    li.SetToAsianFont(ChineseFont);
                }
            }
            TranslateFromFile();
            SaveToFile();
        }

    }
    // ------------------------------------------------------
    public void CheckAsianFont(TMP_Text tMP_Text)
    {
        if (m_selectedLanguage == Types.Language.Simplified_Chinese)
        {
            if (tMP_Text != null)
            {
                if (tMP_Text.font != ChineseFont)
                {
                    tMP_Text.font = ChineseFont;
                }
            }
        }
    }
    // ------------------------------------------------------
    public void CheckAsianFont(TextMeshProUGUI tMP_Text)
    {
        if (m_selectedLanguage == Types.Language.Simplified_Chinese)
        {
            if (tMP_Text != null)
            {
                if (tMP_Text.font != ChineseFont)
                {
                    tMP_Text.font = ChineseFont;
                }
            }
        }
    }
    // ------------------------------------------------------
    public void CheckAsianFont(TMP_InputField tMP_Text)
    {
        if (m_selectedLanguage == Types.Language.Simplified_Chinese)
        {
            if (tMP_Text != null)
            {
                if (tMP_Text.fontAsset != ChineseFont)
                {
                    tMP_Text.fontAsset = ChineseFont;
                }
            }
        }
    }
    // ------------------------------------------------------
    private bool TranslateLine(string sLine)
    {
        string[] aValues = sLine.Split(";");

        string sKey = aValues[0] + ";" + aValues[1] + ";" + aValues[2] + ";";

        string sKeyOriginal = aValues[2];

        string sTensor = aValues[3];

        bool bResult = false;

        if (m_LocalizationItem_Table.ContainsKey(sKey))
        {
            LocalizationItem li;
            m_LocalizationItem_Table.TryGetValue(sKey, out li);
            if (li != null)
            {
                if (sTensor != "")
                {
                    li.translate(sKeyOriginal, sTensor);
                    bResult = true;
                }
            }
        }
        return bResult;
    }
    // ------------------------------------------------------
    public void DebugLoad()
    {
        int i = 0;
        foreach (LocalizationItem li in aGathered_LocalizationItem)
        {
            if (i == 103)
            {
                if (li.bHasTranslation)
                {
                    UnityEngine.Debug.Log("Load Has translation " + li.sText + " " + li.sTranslatedValue);
                }
                else
                {
                    UnityEngine.Debug.Log("Load NOT translation " + li.sText + " " + li.sTranslatedValue);
                }

            }
            i++;
        }
    }
    public void SaveToFile()
    {
        string sSep = myFunctions.Functions.sGetFolderSeperator();
        string sPath = myFunctions.Functions.MakePathToResourcesFile("Localization" + sSep + sGetLocalization_FileName());
        string sFile = "";
        foreach (LocalizationItem li in aGathered_LocalizationItem)
        {
            sFile = sFile + li.sCSVLine + Environment.NewLine;
        }
        File.WriteAllText(sPath, sFile);
    }
    // ------------------------------------------------------
    public void TranslateStandard(GameObject g)
    {
        TMP_Text[] aTMP_Text = g.GetComponentsInChildren<TMP_Text>(true);

        if (m_LocalizationScene == Types.LocalizationScene.Mapedit)
        {
            foreach (TMP_Text t in aTMP_Text)
            {
                if (t.text == "Cancel")
                {
                    CheckAsianFont(t);
                    t.text = Translate(m_worldMapEdit.gameObject, Types.Translation_Type.Label_Text, "Cancel");
                }
                else
                if (t.text == "Ok")
                {
                    CheckAsianFont(t);
                    t.text = Translate(m_worldMapEdit.gameObject, Types.Translation_Type.Label_Text, "Ok");
                }
                else
                if (t.text == "Continue")
                {
                    CheckAsianFont(t);
                    t.text = Translate(m_worldMapEdit.gameObject, Types.Translation_Type.Label_Text, "Continue");
                }
                else
                if (t.text == "Load")
                {
                    CheckAsianFont(t);
                    t.text = Translate(m_worldMapEdit.gameObject, Types.Translation_Type.Label_Text, "Load");
                }
            }
        }
        else
        {
            foreach (TMP_Text t in aTMP_Text)
            {
                if (t.text == "Cancel")
                {
                    CheckAsianFont(t);
                    t.text = Translate(world.gameObject, Types.Translation_Type.Label_Text, "Cancel");
                }
                else
                if (t.text == "Ok")
                {
                    CheckAsianFont(t);
                    t.text = Translate(world.gameObject, Types.Translation_Type.Label_Text, "Ok");
                }
                else
                if (t.text == "Continue")
                {
                    CheckAsianFont(t);
                    t.text = Translate(world.gameObject, Types.Translation_Type.Label_Text, "Continue");
                }
                else
                if (t.text == "Load")
                {
                    CheckAsianFont(t);
                    t.text = Translate(world.gameObject, Types.Translation_Type.Label_Text, "Load");
                }
            }
        }
    }
    // ------------------------------------------------------
    public void TranslateFromFile()
    {

        TranslateFromResource();
    }
    // ------------------------------------------------------
    public void TranslateFromResource()
    {
        string sLocalization_FileName = sGetLocalization_FileName();
        sLocalization_FileName = sLocalization_FileName.Replace(".txt", "");
        int nCount = 0;
        int nCount2 = 0;
        string sFile = myFunctions.Functions.LoadText_Resources("Localization", sLocalization_FileName);

        if (sFile != "")
        {
            string[] aLog_Translate = sFile.Split(Environment.NewLine);
            foreach (string line in aLog_Translate)
            {
                if (line != "")
                {
                    if (TranslateLine(line))
                    {
                        nCount2++;
                    }
                    nCount++;
                }
            }

        }
        else
        {
            UnityEngine.Debug.LogWarning("File not exists: " + sLocalization_FileName);
        }
        UnityEngine.Debug.Log(sGetLocalization_FileName() + " Load file " + nCount + " lines read, TranslateFromResource : " + nCount2 + "");
    }
    // ------------------------------------------------------
    public void ReadScenarioLocalization()
    {
    }

    public void Read_Scenario_LocalizationFromResource()
    {
        m_ScenarioLocalization_Table.Clear();

        string sLocalization_FileName = "";

        if (m_selectedLanguage == Types.Language.English)
        {
            return;
        }

        sLocalization_FileName = sGet_Scenario_LocalizationFilename();

        sLocalization_FileName = sLocalization_FileName.Replace(".txt", "");
        string sFile = myFunctions.Functions.LoadText_Resources("Descriptions", sLocalization_FileName);
        if (sFile == "")
        {
            UnityEngine.Debug.Log("File not found " + sLocalization_FileName);
            return;
        }

        string[] aLog_Translate = sFile.Split("#DO NOT EDIT THIS LINE");
        UnityEngine.Debug.Log("Length: " + aLog_Translate.Length);

        string sErrors = "";

        string sScenarioName = "";
        string sScenarioLocation = "";
        string sDescription = "";
        string sAftermath = "";
        string s;

        string sAdvisor = "";

        for (int i = 1; i < aLog_Translate.Length; i += 5)
        {
            sScenarioName = "";
            sScenarioLocation = "";
            sDescription = "";
            sAftermath = "";

            s = aLog_Translate[i];
            sAdvisor = "";

            if (s.Contains(" Scenario:"))
            {
                string[] aSplit = s.Split(" Scenario:");
                if (aSplit.Length >= 1)
                {
                    sScenarioName = aSplit[1].Trim();
                    sScenarioName = sScenarioName.Trim();
                }
                s = aLog_Translate[i + 1];
                aSplit = s.Split(" Location:");
                if (aSplit.Length >= 1)
                {
                    sScenarioLocation = aSplit[1].Trim();
                    sScenarioLocation = sScenarioLocation.Trim();
                }

                s = aLog_Translate[i + 2];
                aSplit = s.Split(" Description:");
                if (aSplit.Length >= 1)
                {
                    sDescription = aSplit[1].Trim();
                    sDescription = sDescription.Trim();
                }


                s = aLog_Translate[i + 3];
                aSplit = s.Split(" Aftermath:");
                if (aSplit.Length >= 1)
                {
                    sAftermath = aSplit[1].Trim();
                    sAftermath = sAftermath.Trim();
                }

                ScenarioLocalization newScenarioLocalization = new ScenarioLocalization(sScenarioName, sDescription, sAftermath, sScenarioLocation, sAdvisor);
                m_ScenarioLocalization_Table.Add(sScenarioName, newScenarioLocalization);

            }
            else
            {
                UnityEngine.Debug.LogWarning("Error in ReadModifiedDescriptions " + aLog_Translate[i]);
                sErrors = sErrors + "Error " + aLog_Translate[i] + Environment.NewLine;
            }

        }

        foreach (KeyValuePair<string, ScenarioLocalization> kvp in m_ScenarioLocalization_Table)
        {
            ScenarioLocalization ll = kvp.Value;
            if (!ll.bCheck())
            {
                UnityEngine.Debug.Log(ll.sName);
            }
        }

    }
    public void Read_Bootcamp_LocalizationFromResource(Types.Language language)
    {
        if (language == Types.Language.English)
        {
            m_ScenarioLocalization_English_Table.Clear();
        }


        string sLocalization_FileName = "";

        sLocalization_FileName = sGet_BootCamp_LocalizationFilename(language);

        sLocalization_FileName = sLocalization_FileName.Replace(".txt", "");
        string sFile = myFunctions.Functions.LoadText_Resources("Bootcamp", sLocalization_FileName);
        if (sFile.Trim() == "")
        {
            UnityEngine.Debug.Log("File not found " + sLocalization_FileName);
            return;
        }

        string[] aLog_Translate = sFile.Split("#DO NOT EDIT THIS LINE");

        string sErrors = "";

        string sScenarioName = "";
        string sScenarioLocation = "";
        string sDescription = "";
        string sAftermath = "";
        string s;

        string sAdvisorText = "";

        for (int i = 1; i < aLog_Translate.Length; i += 6)
        {
            sScenarioName = "";
            sScenarioLocation = "";
            sDescription = "";
            sAftermath = "";
            sAdvisorText = "";

            s = aLog_Translate[i];

            if (s.Contains(" Scenario:"))
            {
                string[] aSplit = s.Split(" Scenario:");
                if (aSplit.Length >= 1)
                {
                    sScenarioName = aSplit[1].Trim();
                    sScenarioName = sScenarioName.Trim();
                }
                s = aLog_Translate[i + 1];
                aSplit = s.Split(" Location:");
                if (aSplit.Length >= 1)
                {
                    sScenarioLocation = aSplit[1].Trim();
                    sScenarioLocation = sScenarioLocation.Trim();
                }

                s = aLog_Translate[i + 2];
                aSplit = s.Split(" Description:");
                if (aSplit.Length >= 1)
                {
                    sDescription = aSplit[1].Trim();
                    sDescription = sDescription.Trim();
                }

                s = aLog_Translate[i + 3];
                aSplit = s.Split(" Aftermath:");
                if (aSplit.Length >= 1)
                {
                    sAftermath = aSplit[1].Trim();
                    sAftermath = sAftermath.Trim();
                }

                s = aLog_Translate[i + 4];
                aSplit = s.Split(" AdvisorText:");
                if (aSplit.Length >= 1)
                {
                    sAdvisorText = aSplit[1].Trim();
                    sAdvisorText = sAdvisorText.Trim();
                }

                ScenarioLocalization newScenarioLocalization = new ScenarioLocalization(sScenarioName, sDescription, sAftermath, sScenarioLocation, sAdvisorText);
                if (language == Types.Language.English)
                {
                    m_ScenarioLocalization_English_Table.Add(sScenarioName, newScenarioLocalization);
                }
                else
                {
                    m_ScenarioLocalization_Table.Add(sScenarioName, newScenarioLocalization);
                }

            }
            else
            {
                UnityEngine.Debug.LogWarning("Error in Read_Bootcamp_LocalizationFromResource " + aLog_Translate[i]);
                sErrors = sErrors + "Error " + aLog_Translate[i] + Environment.NewLine;
            }

        }

        if (language == Types.Language.English)
        {
            foreach (KeyValuePair<string, ScenarioLocalization> kvp in m_ScenarioLocalization_English_Table)
            {
                ScenarioLocalization ll = kvp.Value;
                if (!ll.bCheck())
                {
                    UnityEngine.Debug.Log(ll.sName);
                }
            }
        }
        else
        {
            foreach (KeyValuePair<string, ScenarioLocalization> kvp in m_ScenarioLocalization_Table)
            {
                ScenarioLocalization ll = kvp.Value;
                if (!ll.bCheck())
                {
                    UnityEngine.Debug.Log(ll.sName);
                }
            }
        }
    }
    public bool bTranslateScenario(string sScenarioName, ref string _sDescription, ref string _sAftermath, ref string _sLocation)
    {
        if ((m_ScenarioLocalization_Table != null) || (m_ScenarioLocalization_Table.Count == 0))
        {
            ScenarioLocalization sl = null;
            if (m_ScenarioLocalization_Table.TryGetValue(sScenarioName, out sl))
            {
                if (sl.bCheck())
                {
                    _sDescription = sl.sDescription;
                    _sAftermath = sl.sAftermath;
                    _sLocation = sl.sLocation;

                    return true;
                }
            }
        }
        else
        {
            if (m_selectedLanguage != Types.Language.English)
            {
                if (world.bIsMe)
                {
                    UnityEngine.Debug.LogWarning("Error in bTranslateScenario m_ScenarioLocalization_Table Null");
                }
            }
        }
        return false;
    }

    public bool bTranslateAdvisorText(string sScenarioName, ref string _AdvisorText)
    {
        if (m_selectedLanguage == Types.Language.English)
        {
            if ((m_ScenarioLocalization_English_Table != null) || (m_ScenarioLocalization_English_Table.Count == 0))
            {
                ScenarioLocalization sl = null;
                if (m_ScenarioLocalization_English_Table.TryGetValue(sScenarioName, out sl))
                {
                    if (sl.bCheckAdvisor())
                    {
                        _AdvisorText = sl.sAdvisorText;

                        return true;
                    }
                    else
                    {
                        if (world.bIsMe)
                        {
                            UnityEngine.Debug.LogWarning("Error in bTranslateAdvisorText bCheckAdvisor " + sl.sAdvisorText);
                        }
                        return false;
                    }
                }
                else
                {
                    if (world.bIsMe)
                    {
                        UnityEngine.Debug.LogWarning(sScenarioName + " not found in bTranslateAdvisorText");
                    }
                    return false;
                }
            }
            else
            {
                if (world.bIsMe)
                {
                    UnityEngine.Debug.LogWarning("Error in bTranslateAdvisorText m_ScenarioLocalization_English_Table Null");
                }
            }
        }
        else
        {
            if ((m_ScenarioLocalization_Table != null) || (m_ScenarioLocalization_Table.Count == 0))
            {
                ScenarioLocalization sl = null;
                if (m_ScenarioLocalization_Table.TryGetValue(sScenarioName, out sl))
                {
                    if (sl.bCheckAdvisor())
                    {
                        _AdvisorText = sl.sAdvisorText;

                        return true;
                    }
                    else
                    {
                        if (world.bIsMe)
                        {
                            UnityEngine.Debug.LogWarning("Error in bTranslateAdvisorText bCheckAdvisor " + sl.sAdvisorText);
                        }
                        return false;
                    }
                }
                else
                {
                    ScenarioLocalization sle = null;
                    if (m_ScenarioLocalization_English_Table.TryGetValue(sScenarioName, out sle))
                    {
                        if (sle.bCheckAdvisor())
                        {
                            _AdvisorText = sle.sAdvisorText;

                            return true;
                        }
                        else
                        {
                            if (world.bIsMe)
                            {
                                UnityEngine.Debug.LogWarning("Error in bTranslateAdvisorText bCheckAdvisor " + sle.sAdvisorText);
                            }
                            return false;
                        }
                    }
                    if (world.bIsMe)
                    {
                        UnityEngine.Debug.LogWarning(sScenarioName + " not found in second try  bTranslateAdvisorText");
                    }
                }
            }
            else
            {
                if (world.bIsMe)
                {
                    UnityEngine.Debug.LogWarning("Error in bTranslateAdvisorText m_ScenarioLocalization_Table Null");
                }
            }
        }

        return false;


    }

    public string Translate(GameObject g, Types.Translation_Type _translation_Type, string _sText)
    {
        string sNameOfObject = g.name;
        string sText = "";
        string sTranslationType = _translation_Type.ToString();
        if (_sText.Trim().Length > 0)
        {
            sText = System.Text.RegularExpressions.Regex.Replace(_sText, @"\r\n?|\n", sNewLIneReplace); ;

            string sKey = sNameOfObject + ";" + sTranslationType + ";" + sText + ";";
            if (m_LocalizationItem_Table.ContainsKey(sKey))
            {
                LocalizationItem li;
                m_LocalizationItem_Table.TryGetValue(sKey, out li);
                return li.sTranslatedValue;
            }
            return _sText;
        }
        else

            return "";


    }


}
