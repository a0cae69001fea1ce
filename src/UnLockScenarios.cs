/*
 * Keeps each scenario's unlock state in PlayerPrefs under the single key "Victory__Scenarios", as
 * a semicolon-separated string of "name,type" entries, and mirrors it in aScenariosDict. init has
 * to run first with the scene's scenario buttons. On a first run it seeds the dictionary from
 * those buttons and saves it. Otherwise it loads the stored string, keeps only entries that still
 * match an included button, adds new scenarios as Locked and copies the stored state back onto
 * each button. SetAsVictory and SetAsUnlock change one entry and rewrite the whole string, while
 * the two static checks read PlayerPrefs directly and need no instance.
 */
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////
/// PlayerPrefs.GetString("Victory__Scenarios") --> aScenariosDict 
/////////////////////////////////////////////////////////////////////////////
public class UnLockScenarios
{
    /// <summary>
    /// Buttons given to init, which Load uses to filter the stored names. It stays null until init
    /// runs, and in that case Load keeps every stored entry unfiltered.
    /// </summary>
    private List<ButtonPlayScenario> m_aButtonPlayScenarios;   // All from Scene

    /// <summary>
    /// Keyed by scenario name. The public methods reload it from PlayerPrefs whenever it is empty.
    /// </summary>
    public Dictionary<string, ScenarioToUnlock> aScenariosDict = new Dictionary<string, ScenarioToUnlock>();
    public void init(List<ButtonPlayScenario> _aButtonPlayScenarios)
    {
        m_aButtonPlayScenarios = _aButtonPlayScenarios;
        aScenariosDict.Clear();

        if (!PlayerPrefs.HasKey("Victory__Scenarios")) //It keys not exists init it with all scenarios in build
        {
            // First run: an entry is made only for a non-null button that has a name, is not
            // marked bNotIncluded and is not a tutorial. A second button with the same name is
            // skipped, so Add cannot throw on a duplicate.
            foreach (ButtonPlayScenario btn in m_aButtonPlayScenarios)
            {
                if (btn != null && btn.theScenario != "")
                {
                    if (!aScenariosDict.ContainsKey(btn.theScenario))
                    {
                        if (!btn.bNotIncluded)
                        {
                            if (!btn.bIsTutorial)
                            {
                                ScenarioToUnlock aStu = new ScenarioToUnlock(btn);
                                aScenariosDict.Add(aStu.sName, aStu);
                            }
                        }
                    }
                }
            }
            // Writes the seeded state at once, so later runs take the else branch.
            Save();
        }
        else
        {
            // Load replaces the dictionary with the stored entries whose names still belong to an
            // included button, so scenarios no longer in the build drop out.
            string sReadin = Load();

            //  foreach entry in scene
            //      if not in sScenarios add it to the sScenarios
            bool bChanged = false;
            foreach (ButtonPlayScenario btn in _aButtonPlayScenarios)
            {
                if (btn.theScenario != "")
                {
                    if (btn.bNotIncluded == false)
                    {
                        // A scenario added to the build after the string was saved starts Locked.
                        // Its button is set to Locked before the entry is built from it.
                        if (!aScenariosDict.ContainsKey(btn.theScenario))
                        {
                            btn.scenarioUnlockType = Types.ScenarioUnlockType.Locked;
                            ScenarioToUnlock aStu = new ScenarioToUnlock(btn);
                            aScenariosDict.Add(aStu.sName, aStu);
                            bChanged = true;

                        }
                        else // set the scene thing from the file
                        {
                            // For a known scenario the stored state wins and is copied onto the
                            // button.
                            ScenarioToUnlock aStu = aScenariosDict[btn.theScenario];
                            btn.scenarioUnlockType = aStu.scenarioUnlockType;
                        }
                    }
                }
            }
            // Rewrites PlayerPrefs only when an entry was added. The reload then rebuilds the
            // dictionary through the same filter.
            if (bChanged)
            {
                Save();
                Load();
            }
        }
    }
    private string Load()
    {
        string sReadin = "";
        // Clears first, so a missing key or an empty string leaves the dictionary empty and
        // triggers the error log below.
        aScenariosDict.Clear();
        if (PlayerPrefs.HasKey("Victory__Scenarios"))
        {

            sReadin = PlayerPrefs.GetString("Victory__Scenarios");
            // Example: "A,2;B,0;" splits into "A,2", "B,0" and a trailing empty entry, which the
            // empty-string checks skip.
            string[] entries = sReadin.Split(';');
            if (m_aButtonPlayScenarios != null) {

                foreach (string sEntrie in entries)
                {
                    if (sEntrie != "")
                    {
                        string[] sEntrieSplitComma = sEntrie.Split(',');//sName,UnlockType
                        string sName = sEntrieSplitComma[0];//10Miles

                        bool bIncluded = false;
                        // An entry is kept only if some button with a name and without
                        // bNotIncluded carries the same name. Tutorials are not excluded here.
                        foreach (ButtonPlayScenario btn in m_aButtonPlayScenarios)
                        {
                            if (btn.theScenario != "" && btn.bNotIncluded == false)
                            {
                                if (sName == btn.theScenario)
                                {
                                    bIncluded = true;
                                }
                            }
                        }
                        if (bIncluded)
                        {
                            ScenarioToUnlock aStu = new ScenarioToUnlock(sEntrieSplitComma[0], sEntrieSplitComma[1]);
                            aScenariosDict.Add(aStu.sName, aStu);
                        }
                    }
                }
            }
            else
            {
                foreach (string sEntrie in entries)
                {
                    if (sEntrie != "")
                    {
                        string[] sEntrieSplitComma = sEntrie.Split(',');//sName,UnlockType

                        ScenarioToUnlock aStu = new ScenarioToUnlock(sEntrieSplitComma[0], sEntrieSplitComma[1]);
                        aScenariosDict.Add(aStu.sName, aStu);
                    }
                }
            }
        }

        if (aScenariosDict.Count == 0)
        {
            Debug.LogError("VictoryScenarios not Loaded in Load >" + sReadin + "<");
        }
        return sReadin;
    }
    public string Save()
    {
        try {

            // An empty dictionary is never written, so a failed load cannot replace stored
            // progress with an empty string.
            if (aScenariosDict.Count == 0)
            {
                Debug.LogError("VictoryScenarios not Loaded");
                return "VictoryScenarios not Loaded";
            }
            string sSaveString = "";
            foreach (KeyValuePair<string, ScenarioToUnlock> entry in aScenariosDict)
            {
                // Each entry adds its own sPlayerPrefsEntry text, and the result is their plain
                // concatenation in dictionary order.
                sSaveString += entry.Value.sPlayerPrefsEntry;
            }
            PlayerPrefs.SetString("Victory__Scenarios", sSaveString);
            return sSaveString;
        }
        catch { return " Save Failed" ; }
    }
    /// <summary>
    /// Returns the saved string on success, " not found" for an unknown name, or the error text
    /// from Save.
    /// </summary>
    public string SetAsVictory(string sScenarioName)
    {
        if (aScenariosDict.Count == 0)
        {
            Load();
        }

        if (!aScenariosDict.ContainsKey(sScenarioName))
        {
            return " not found";
        }
        ScenarioToUnlock aStu = aScenariosDict[sScenarioName];
        if (aStu != null)
        {
            aStu.SetToWasVictory();
            return Save();
        }
        else
        {
            Debug.LogError(sScenarioName + " not found");
        }
        return "";
    }
    /// <summary>
    /// Same lookup as SetAsVictory but silent: an unknown name returns without saving.
    /// </summary>
    public void SetAsUnlock(string sScenarioName)
    {
        if (aScenariosDict.Count == 0)
        {
            Load();
        }
        if (!aScenariosDict.ContainsKey(sScenarioName))
        {
            return;
        }
        ScenarioToUnlock aStu = aScenariosDict[sScenarioName];
        if (aStu != null)
        {
            aStu.SetToUnlocked();
        }
        Save();
    }
    /// <summary>
    /// True only for names that passed the init and Load filter, so excluded, removed or never-seen
    /// scenarios return false.
    /// </summary>
    public bool bIsInBuildScenario(string sScenarioName)
    {
        if (aScenariosDict.Count == 0)
        {
            Load();
        }

        if (aScenariosDict.ContainsKey(sScenarioName))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Searches the raw stored string for the trimmed name followed by ",2;", without loading
    /// anything or touching instance state. bScenarioWasLost does the same with ",1;".
    /// </summary>
    public static bool bScenarioWasWon(string sName)
    {
        if (PlayerPrefs.HasKey("Victory__Scenarios")) // Function of button
        {
            string sLoad = PlayerPrefs.GetString("Victory__Scenarios");
            if (sLoad.Contains(sName.Trim() + ",2;"))
            {
                return true;
            }
        }
        return false;
    }
    public static bool bScenarioWasLost(string sName)
    {
        if (PlayerPrefs.HasKey("Victory__Scenarios")) // Function of button
        {
            string sLoad = PlayerPrefs.GetString("Victory__Scenarios");
            if (sLoad.Contains(sName.Trim() + ",1;"))
            {
                return true;
            }
        }
        return false;
    }
}
