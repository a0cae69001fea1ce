/*
 * Edits the scenario's description and aftermath texts. Init shows the scenario name and the date
 * from the caller's text, fills both input fields from ScenarioLoader and switches the editor into
 * dialog mode. OK writes both texts back through ScenarioLoader.SetScenarioDescription, and Cancel
 * just hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelSetScenarioDescriptionDialog : MonoBehaviour
{
    public List<TMP_Text> aText;

    public TMP_Text Text_Scenario_Name;
    public TMP_Text Text_Scenario_Date;
    public TMP_InputField Text_ScenarioDescription;
    public TMP_InputField Text_ScenarioAftermath;

    WorldScenarioEdit WorldScenarioEdit;

    public Button ButtonOK;

    ScenarioLoader ScenarioLoader;

    bool bOnInit;

    public void Gather( Localization Localization )
    {
        // Only the listed texts are gathered; an empty list gives only a log line.
        if ( aText.Count > 0 )
        {
            foreach ( TMP_Text t in aText )
            {
                Localization.Gather( t.gameObject );
            }
        }
        else
        {
            Debug.Log( "Not implemented or aText Empty " + name );
        }
    }

    public void Init( WorldScenarioEdit _WorldScenarioEdit, TMP_Text _Text_Scenario_Date )
    {
        bOnInit = true;

        WorldScenarioEdit = _WorldScenarioEdit;
        WorldScenarioEdit.panelMainEditScenario.Localization.TranslateStandard( gameObject );
        WorldScenarioEdit.SetDialogOn();
        ScenarioLoader = WorldScenarioEdit.ScenarioLoader;

        Text_Scenario_Name.text = ScenarioLoader.sScenarioName;
        Text_Scenario_Date.text = _Text_Scenario_Date.text;

        Text_ScenarioAftermath.text = ScenarioLoader.sScenarioAftermath;
        // Each field is activated and, when it already holds text, its caret moves to the end of
        // the text without selecting, so typing continues after the stored text.
        Text_ScenarioAftermath.ActivateInputField();
        if ( Text_ScenarioAftermath.text != "" )
        {
            Text_ScenarioAftermath.MoveToEndOfLine( false, true );
        }

        Text_ScenarioDescription.text = ScenarioLoader.sScenarioDescription;
        Text_ScenarioDescription.ActivateInputField();
        if ( Text_ScenarioDescription.text != "" )
        {
            Text_ScenarioDescription.MoveToEndOfLine( false, true );
        }

        bOnInit = false;
    }

    public void ButtonOKClick()
    {
        // Cancel leaves ScenarioLoader untouched; only this path saves.
        ScenarioLoader.SetScenarioDescription( Text_ScenarioDescription.text, Text_ScenarioAftermath.text );
        gameObject.SetActive( false );
    }

    public void ButtonCancelClick()
    {
        gameObject.SetActive( false );
    }
}
