/*
 * Shows a yes/no confirmation for removing a reinforcement arrow or an exit arrow in the scenario
 * editor. Init opens the panel, stores the kind of request and the editor, and marks the editor as
 * showing a dialog. It also puts a translated question into Text_Question. The OK button carries
 * out the matching removal on the stored editor, and Cancel removes nothing. Where an editor is
 * stored, both buttons switch its dialog state off, and CleanUp then resets the stored state and
 * hides the panel, so Init must run before either button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Types;

public class PanelOkCancel : MonoBehaviour
{
    public TMP_Text TMPText_Ok;
    public TMP_Text TMPText_Cancel;
    public List<TMP_Text> aText;
    public TMP_Text Text_Titel;
    public TMP_Text Text_Question;
    /// <summary>
    /// Names the removal the open dialog asks about. Init sets it and CleanUp resets it to
    /// Undefined, so a click after CleanUp matches no case.
    /// </summary>
    OKCancelType okCancelType;
    WorldScenarioEdit worldScenarioEdit;

    /// <summary>
    /// Hands each listed text object to the localization gatherer. An empty list only writes a log
    /// line.
    /// </summary>
    public void Gather(Localization Localization)
    {
        if (aText.Count > 0)
        {
            foreach (TMP_Text TMPText in aText)
            {
                Localization.Gather(TMPText.gameObject);
            }
        }
        else
        {
            Debug.Log("Not implemented or aText Empty " + transform.name);
        }
    }


    /// <summary>
    /// Runs after either button. Clearing the stored editor keeps a later click from acting on an
    /// editor from an earlier dialog.
    /// </summary>
    void CleanUp()
    {
        okCancelType = OKCancelType.Undefined;
        worldScenarioEdit = null;
        Text_Question.text = "";
        gameObject.SetActive(false);
    }


    public void Init(OKCancelType _okCancelType, WorldScenarioEdit _worldScenarioEdit)
    {
        gameObject.SetActive(true);
        okCancelType = _okCancelType;
        if (_worldScenarioEdit != null)
        {
            worldScenarioEdit = _worldScenarioEdit;
            worldScenarioEdit.panelMainEditScenario.Localization.TranslateStandard(gameObject);
            worldScenarioEdit.SetDialogOn();
        }
        else
        {
            Debug.LogError("worldScenarioEdit Null");
        }
        string sText = "";
        // Only these three kinds produce a question. The newlines split the sentence across the
        // label's lines.
        switch (okCancelType)
        {
            case OKCancelType.RemoveReinfArrow:
                sText = "Do you want to remove" + System.Environment.NewLine + "the reinforcement arrow?";
                break;
            case OKCancelType.RemoveReinfArrowWithUnits:
                sText = "Do you want to remove" + System.Environment.NewLine + "the reinforcement arrow " + System.Environment.NewLine + "and all its units?";
                break;
            case OKCancelType.RemoveExitArrow:
                sText = "Do you want to remove" + System.Environment.NewLine + "the exit arrow?";
                break;

        }

        // The English sentence serves as the lookup text, translated as a Label_Text under the
        // world object.
        sText = _worldScenarioEdit.panelMainEditScenario.Localization.Translate(_worldScenarioEdit.World.gameObject, Translation_Type.Label_Text, sText);

        Text_Question.text = sText;
    }

    public void ButtonOkYesClick()
    {
        switch (okCancelType)
        {
            case OKCancelType.RemoveReinfArrow:
            // Both reinforcement kinds call the same removal and differ only in the question
            // wording.
            case OKCancelType.RemoveReinfArrowWithUnits:
                if (worldScenarioEdit != null)
                {
                    worldScenarioEdit.RemoveReinForcementArrow();
                    worldScenarioEdit.SetDialogOff();
                }
                else
                {
                    Debug.LogError("worldScenarioEdit Null");
                }
                break;
            case OKCancelType.RemoveExitArrow:
                if (worldScenarioEdit != null)
                {
                    worldScenarioEdit.RemoveExitArrow();
                    worldScenarioEdit.SetDialogOff();
                }
                else
                {
                    Debug.LogError("worldScenarioEdit Null");
                }
                break;
        }
        CleanUp();
    }

    public void ButtonCancelClick()
    {
        // Cancel only releases the editor's dialog state before the panel hides.
        if (worldScenarioEdit != null)
        {
            worldScenarioEdit.SetDialogOff();
        }
        CleanUp();
    }
}
