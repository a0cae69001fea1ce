/*
 * Shows the tutorial's closing text from ScenarioLoader. Every button hides the panel and leaves
 * the game through GameUI.ButtonQuitDuringGame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelTutorialEnd : MonoBehaviour
{
    private World world;

    public TMP_Text TMP_Titel;
    public TMP_Text TMP_Chapter;
    public TMP_Text TMP_Description;

    public void Init(World _World)
    {
        // Init activates the panel before filling in the chapter and end text.
        this.gameObject.SetActive(true);

        this.world = _World;
        this.TMP_Chapter.text = world.ScenarioLoader.sTutorialChapter;
        this.TMP_Description.text = world.ScenarioLoader.sTutorialEnd;
    }

    public void ExitToMainMenueClick()
    {
        world.GameUI.ButtonQuitDuringGame();
        this.gameObject.SetActive(false);
    }

    public void ButtonContinueClick()
    {
        this.gameObject.SetActive(false);

        world.GameUI.ButtonQuitDuringGame();

    }

    public void ButtonRepeatClick()
    {
        this.gameObject.SetActive(false);
        world.GameUI.ButtonQuitDuringGame();
    }

}
