/*
 * Lets the player rename one leader counter in the scenario editor and shows a live preview of the
 * counter while typing. Init binds the counter, opens the dialog and loads the current name into
 * the input field. CheckRequirements then writes each non-blank edit straight to the counter and
 * refreshes the preview. OK writes the name once more and refreshes the counter's hex. Both OK and
 * Cancel close the dialog and release the editor's dialog state.
 */
using myFunctions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelLeaderNameDialog : MonoBehaviour
{
    public System.Collections.Generic.List<TMP_Text> aText;

    public UnitScrollContentToggle UnitScrollContentToggle;

    public TMP_InputField TMP_LeaderNameInput;

    WorldScenarioEdit m_WorldScenarioEdit;
    PanelMainEditScenario m_PanelMainEditScenario;

    public Button ButtonOK;


    string m_sNewLeaderName;

    Counter theLeader;

    public void Gather(Localization Localization)
    {
        if (aText.Count > 0)
        {
            foreach (TMP_Text oOneText in aText)
            {
                Localization.Gather(oOneText.gameObject);
            }
        }
        else
        {
            Debug.Log("Not implemented or aText Empty " + name);
        }
    }
 


    /// <summary>
    /// The counter passed here is held in theLeader, and CheckRequirements and ButtonOKClick both
    /// rely on it.
    /// </summary>
    public void Init(PanelMainEditScenario _PanelMainEditScenario, Counter c)
    {
        theLeader = c;
        ButtonOK.interactable = false;
        m_sNewLeaderName = "";
        m_PanelMainEditScenario = _PanelMainEditScenario;
        m_WorldScenarioEdit = m_PanelMainEditScenario.worldScenarioEdit;

        m_PanelMainEditScenario.Localization.TranslateStandard(this.gameObject);
        gameObject.SetActive(true);
        m_WorldScenarioEdit.SetDialogOn();

        UnitScrollContentToggle.InitCounterInGame(theLeader);

        TMP_LeaderNameInput.text = "";

        // The field is activated once while empty and once after the old name is filled in, so
        // that the existing name is shown with the caret at its end.
        TextInput_SetActiv();
        TMP_LeaderNameInput.text = theLeader.pInfantry.sLeaderName;
        TextInput_SetActiv();

        CheckRequirements();
    }
    void TextInput_SetActiv()
    {
        TMP_LeaderNameInput.ActivateInputField();
        if (TMP_LeaderNameInput.text != "") // Hack to show the text if nessesary
        {
            TMP_LeaderNameInput.MoveToEndOfLine(false, false);
        }
    }

    public void CheckRequirements()
    {
        bool bt = true;

        // Semicolons are removed because the saved scenario lines read elsewhere in this program
        // are split on ';'.
        TMP_LeaderNameInput.text = TMP_LeaderNameInput.text.Replace(";", "");

        // A name that is empty or only whitespace keeps OK disabled and leaves the counter's
        // stored name unchanged.
        if (TMP_LeaderNameInput.text.Trim() == "")
        {
            bt = false;
        }
        else
        {
            theLeader.pInfantry.SetLeaderName(TMP_LeaderNameInput.text);
            UnitScrollContentToggle.InitCounterInGame(theLeader);
        }

        ButtonOK.interactable = bt;
    }

    public void ButtonOKClick()
    {
        // The name is written again here, so that the exact text in the field is what gets stored.
        theLeader.pInfantry.SetLeaderName(TMP_LeaderNameInput.text);
        m_WorldScenarioEdit.SetHexCountersForSW(theLeader.actualCounterHex);

        gameObject.SetActive(false);
        m_WorldScenarioEdit.SetDialogOff();
    }

    public void ButtonCancelClick()
    {
        m_WorldScenarioEdit.SetDialogOff();
        gameObject.SetActive(false);
    }
}
