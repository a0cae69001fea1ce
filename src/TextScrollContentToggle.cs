/*
 * Builds one selectable row of a file list and reports its file name to the owning dialog through
 * IFileNameReceiver when the toggle is clicked. One Init overload takes a scenario description and
 * fills in the type icon and difficulty stars. The other takes a bare file name and blanks those
 * fields. Both join the row to a shared ToggleGroup and must run before ToggleClick, SetOn or
 * SetOff.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public interface IFileNameReceiver
{
    void SetFileName(string sFileNme);
}

public class TextScrollContentToggle : MonoBehaviour
{
    IFileNameReceiver FileNameReceiverDialog;
    PanelSaveMapDialog PanelSaveMapDialog;

    private Toggle theToggle;
    public string sFileName
    {
        get { return m_sFileName;}
    }
    string m_sFileName;
    public TMP_Text TMP_Type;
    public TMP_Text TMP_Text;
    public TMP_Text TMP_Stars;
    public TMP_Text TMP_Date;

    bool bInit = false;

    public void Init( 
        IFileNameReceiver _FileNameReceiverDialog,
        ToggleGroup tg, Types.ScenarioDescription scenarioDescription)
    {
        this.FileNameReceiverDialog = _FileNameReceiverDialog;

        theToggle = GetComponent<Toggle>();
        
        if (!theToggle)
        {
            Debug.LogError("theToggle not found");
        }

        theToggle.group = tg;
        // Allowing switch-off lets every row in the group be off at once, so no file has to stay
        // selected.
        tg.allowSwitchOff = true;

        m_sFileName = scenarioDescription.sFileName;

        // The shown text drops the extensions and "Auto Save", while m_sFileName keeps the full
        // name that is reported back.
        string sText = scenarioDescription.sFileName.Replace(".map", "");
        sText = sText.Replace("Auto Save", "");
        sText = sText.Replace(".scen", "");
        sText = sText.Replace(".camp", "");
        TMP_Text.text = sText;
        bInit = true;

        SetType(scenarioDescription);
        SetStars(scenarioDescription);
    }


    public void Init(
        IFileNameReceiver _FileNameReceiverDialog,
        ToggleGroup tg, string _sFileName)
    {
        this.FileNameReceiverDialog = _FileNameReceiverDialog;

        theToggle = GetComponent<Toggle>();

        if (!theToggle)
        {
            Debug.LogError("theToggle not found");
        }


        theToggle.group = tg;
        tg.allowSwitchOff = true;
        m_sFileName = _sFileName;

        // This overload strips ".final" as well, but keeps any "Auto Save" or ".camp" in the shown
        // text.
        string sText = _sFileName.Replace(".final", "");
        sText = sText.Replace(".map", "");
        sText = sText.Replace(".scen", "");
        TMP_Text.text = sText;
        bInit = true;

        TMP_Type.text = "";
        TMP_Stars.text = "";
        TMP_Date.text = "";
    }

    public void SetStars(Types.ScenarioDescription scenarioDescription)
    {
        string sText = "";

        // One star sprite tag is added per difficulty point: difficulty 3 gives three tags, and 0
        // or less gives an empty string.
        for(int i = 1; i<= scenarioDescription.nDifficulty; i++)
        {
            sText += "<sprite=" +((int)Types.AllUISprite.StarSilver).ToString()+">";
        }
        TMP_Stars.text = sText;
    }

    public void SetType(Types.ScenarioDescription scenarioDescription)
    {
        string sText = "";

        // A scenario type not listed here leaves the icon text empty.
        switch (scenarioDescription.ScenarioType)
        {
            case Types.ScenarioType.TutorialScenario:
                sText = "<sprite=" + ((int)Types.AllUISprite.TutorialLogo).ToString() + ">";
                break;
            case Types.ScenarioType.SingleScenario:
                sText = "<sprite=" + ((int)Types.AllUISprite.SingleLogo).ToString() + ">";
                break;
            case Types.ScenarioType.CampaignScenario:
                sText = "<sprite=" + ((int)Types.AllUISprite.CampaignLogo).ToString() + ">";
                break;
            case Types.ScenarioType.TestScenario:
                sText = "<sprite=" + ((int)Types.AllUISprite.TestLoago).ToString() + ">";
                break;
        }

        TMP_Type.text = sText;
    }

    public void ToggleClick(bool value)
    {
        // The bool is ignored, so switching a row off also sends its name.
        FileNameReceiverDialog.SetFileName(m_sFileName);
    }

    public void SetOff()
    {
        theToggle.isOn = false;
    }
    public void SetOn()
    {
        theToggle.isOn = true;
    }
}
