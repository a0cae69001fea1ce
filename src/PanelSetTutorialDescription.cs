/*
 * Edits a tutorial's description, chapter, advisor and end texts and the point the tutorial ends
 * after. Init loads them from ScenarioLoader and turns dialog mode on. OK saves all five through
 * SetTutorialText and Cancel discards them; both turn dialog mode off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelSetTutorialDescription : MonoBehaviour
{
    public TMP_Text Text_Scenario_Name;
    public TMP_InputField Text_Tutorial_Description;
    public TMP_InputField Text_Tutorial_Chapter;
    public TMP_InputField Text_Tutorial_Advisor;
    public TMP_InputField Text_Tutorial_End;
    public TMP_Dropdown TutorialEndsDropdown;

    WorldScenarioEdit WorldScenarioEdit;

    public Button ButtonOK;

    ScenarioLoader ScenarioLoader;
    Types.TutorialEndsAfter m_tutorialEndsAfter;

    bool bOnInit;

    public void Init( WorldScenarioEdit _WorldScenarioEdit )
    {
        bOnInit = true;

        WorldScenarioEdit = _WorldScenarioEdit;
        WorldScenarioEdit.SetDialogOn();
        ScenarioLoader = WorldScenarioEdit.ScenarioLoader;

        Text_Scenario_Name.text = ScenarioLoader.sScenarioName;

        Text_Tutorial_Description.text = ScenarioLoader.sTutorialDescription;
        Text_Tutorial_Chapter.text = ScenarioLoader.sTutorialChapter;
        Text_Tutorial_Advisor.text = ScenarioLoader.sTutorialAdvisor;
        Text_Tutorial_End.text = ScenarioLoader.sTutorialEnd;

        m_tutorialEndsAfter = ScenarioLoader.TutorialEndsAfter;
        // The dropdown index is the enum's integer value, so the option order must match
        // TutorialEndsAfter.
        TutorialEndsDropdown.value = (int)m_tutorialEndsAfter;

        bOnInit = false;
    }

    public void ButtonOKClick()
    {
        ScenarioLoader.SetTutorialText( Text_Tutorial_Description.text, Text_Tutorial_Chapter.text, Text_Tutorial_Advisor.text, Text_Tutorial_End.text, m_tutorialEndsAfter );
        WorldScenarioEdit.SetDialogOff();
        gameObject.SetActive( false );
    }

    public void ButtonCancelClick()
    {
        WorldScenarioEdit.SetDialogOff();
        gameObject.SetActive( false );
    }

    public void DropDownEndChanged()
    {
        // Only the chosen value is kept here; it reaches ScenarioLoader when OK is clicked.
        m_tutorialEndsAfter = (Types.TutorialEndsAfter)TutorialEndsDropdown.value;
    }
}
