/*
 * Save-as dialog for the scenario being edited. Init takes the current file name and shows it
 * without ".scen". It also collects the existing scenario names from three folders. Every edit of
 * the name field strips illegal characters and re-runs CheckRequirements, which enables OK only
 * for a non-empty name not already on disk. SaveScenario closes the dialog and passes the field
 * text plus ".scen" to WorldScenarioEdit.StartSaveAs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelSaveScenarioDialog : MonoBehaviour, IFileNameReceiver
{
    public TMP_InputField ScenarioNameInput;

    // Toogle Stuff
    public TextScrollContentToggle TextScrollContentTogglePrefab;
    public RectTransform Content;

    private List<TextScrollContentToggle> aTextScrollContentToggleList = new List<TextScrollContentToggle>();

    public UnityEngine.UI.ToggleGroup ToggleGroup;

    public Button ButtonOk;

    // File name for new/save-as scenario
    string m_sNewScenarioName;

    private WorldScenarioEdit m_WorldScenarioEdit;

    private List<string> m_sAllScenarioFile = new List<string>();

    private bool bOnEdit = false;

    /// <summary>
    /// Required by IFileNameReceiver. The body is empty, so a name passed in here changes nothing.
    /// </summary>
    public void SetFileName(string sScenarioFileName) { }

    // New Scenario Call with Mapname by Panel
    public void Init(WorldScenarioEdit _WorldScenarioEdit, string _sScenarioFileName)
    {
        // OK stays disabled until CheckRequirements runs from ScenarioNameInputValueChanged.
        ButtonOk.interactable = false;
        m_WorldScenarioEdit = _WorldScenarioEdit;
        // Paired with SetDialogOff in SaveScenario and ButtonCancle.
        m_WorldScenarioEdit.SetDialogOn();

        // Remove file extensions
        m_sNewScenarioName = _sScenarioFileName.Replace(".scen", "");

        // Filled before the field text is set, so a value-changed event raised by that assignment
        // checks against the current files.
        GetScenarioList();

        ScenarioNameInput.text = m_sNewScenarioName;

        m_WorldScenarioEdit.panelMainEditScenario.Localization.TranslateStandard(gameObject);
    }

    public void ScenarioNameInputValueChanged()
    {
        // Same guard as the new-scenario dialog: writing the cleaned text back can re-raise this
        // handler, and the flag stops the nested run.
        if (bOnEdit)
            return;

        bOnEdit = true;

        m_sNewScenarioName = ScenarioNameInput.text;
        m_sNewScenarioName = myFunctions.Functions.RemoveIllegalChars(m_sNewScenarioName);
        ScenarioNameInput.text = m_sNewScenarioName;

        bOnEdit = false;

        CheckRequirements();
    }

    /// <summary>
    /// Builds the saved name from the raw field text. For example, "Bridge" becomes
    /// StartSaveAs("Bridge.scen"). A blank field returns without closing the dialog.
    /// </summary>
    public void SaveScenario()
    {
        m_sNewScenarioName = m_sNewScenarioName.Trim();

        m_sNewScenarioName = ScenarioNameInput.text + ".scen";

        if (ScenarioNameInput.text.Trim() == "")
        {
            return;
        }

        m_WorldScenarioEdit.SetDialogOff();
        gameObject.SetActive(false);
        m_WorldScenarioEdit.StartSaveAs(m_sNewScenarioName);
    }

    public void ButtonCancle()
    {
        // Toggle rows are deactivated and destroyed, and the list is cleared, so a later open
        // starts with no leftover rows.
        foreach (TextScrollContentToggle TextScrollContentToggle in aTextScrollContentToggleList)
        {
            TextScrollContentToggle.gameObject.SetActive(false);
            Destroy(TextScrollContentToggle.gameObject);
        }

        aTextScrollContentToggleList.Clear();

        m_WorldScenarioEdit.SetDialogOff();
        gameObject.SetActive(false);
    }

    // Create and return a list of all files for the file list
    private List<string> ListScenarios()
    {
        // Returns full file names, extension included, of files in the streaming-assets folder
        // ending in "Scenario.txt".
        List<string> aMaps = new List<string>();

        DirectoryInfo info = new DirectoryInfo(myFunctions.Functions.getStreamingAssetsPath());
        FileInfo[] fileInfo = info.GetFiles("*Scenario.txt");

        foreach (FileInfo file in fileInfo)
        {
            aMaps.Add(file.Name);
        }

        return aMaps;
    }

    // Check if Button OK can be enablekl
    public void CheckRequirements()
    {
        // Unlike the new-scenario dialog, this shows no warning panel and does not test resource
        // scenarios. Only the OK button reflects the result.
        bool bCheck = true;

        if (bCheckName_Exists(m_sNewScenarioName))
        {
            bCheck = false;
        }

        if (m_sNewScenarioName.Trim() == "")
        {
            bCheck = false;
        }

        ButtonOk.interactable = bCheck;
    }


    //collects all scenario file names
    private void GetScenarioList()
    {
        m_sAllScenarioFile.Clear();

        var info = new DirectoryInfo(myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.SingleScenario));
        var fileInfo = info.GetFiles("*.scen");
        foreach (FileInfo file in fileInfo)
        {
            m_sAllScenarioFile.Add(file.Name.Replace(".scen", ""));
        }

        info = new DirectoryInfo(myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.TestScenario));
        fileInfo = info.GetFiles("*.scen");
        foreach (FileInfo file in fileInfo)
        {
            m_sAllScenarioFile.Add(file.Name.Replace(".scen", ""));
        }

        info = new DirectoryInfo(myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.CampaignScenario));
        fileInfo = info.GetFiles("*.scen");
        foreach (FileInfo file in fileInfo)
        {
            m_sAllScenarioFile.Add(file.Name.Replace(".scen", ""));
        }
    }

    // lokks if a files with the same name allready exists

    private bool bCheckName_Exists(string sName)
    {
        // A blank name counts as existing, so OK stays off for it.
        if (sName.Trim() == "")
        {
            return true;
        }

        foreach (String sFile in m_sAllScenarioFile)
        {
            // Compares the trimmed input with stored names that have no extension,
            // case-sensitively.
            if (sFile == sName.Trim())
            {
                return true;
            }
        }

        return false;
    }
}
