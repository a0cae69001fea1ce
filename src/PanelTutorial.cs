/*
 * Shows the tutorial chapter and description from ScenarioLoader and offers Continue, OK or a
 * return to the main menu. Init opens it at the start with Continue visible. ReShowTutorialStart
 * reopens it with OK instead, after calling world.activeCounter.DeActivateAll. Continue and OK
 * only hide the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelTutorial : MonoBehaviour
{
    private World world;

    public Button ButtonMainMenue;
    public Button ButtonContinue;
    public Button ButtonOK;
    public TMP_Text TMP_Titel;
    public TMP_Text TMP_Chapter;
    public TMP_Text TMP_Description;

    public void Init(World _World)
    {
        this.gameObject.SetActive(true);

        this.world = _World;
        this.TMP_Chapter.text = world.ScenarioLoader.sTutorialChapter;
        this.TMP_Description.text = world.ScenarioLoader.sTutorialDescription;

        this.ButtonOK.gameObject.SetActive(false);
        this.ButtonContinue.gameObject.SetActive(true);
    }

    public void ReShowTutorialStart()
    {
        world.activeCounter.DeActivateAll();
        this.gameObject.SetActive(true);
        this.ButtonOK.gameObject.SetActive(true);
        this.ButtonContinue.gameObject.SetActive(false);
    }

    public void ExitToMainMenueClick()
    {
        // Leaves through GameUI before hiding the panel.
        world.GameUI.ButtonQuitDuringGame();
        this.gameObject.SetActive(false);
    }

    public void ButtonContinueClick()
    {
        this.gameObject.SetActive(false);
    }

    public void ButtonOkClick()
    {
        this.gameObject.SetActive(false);
    }

}
