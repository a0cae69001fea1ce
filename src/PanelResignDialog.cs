/*
 * Asks the player to confirm resigning. Init stores the world, translates the panel, puts the
 * world into dialog mode and shows it. Both buttons play the in-game button sound and leave dialog
 * mode before hiding the panel. Resign also starts the strategic map's scenario end sequence with
 * both arguments false.
 */
using Cinemachine;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelResignDialog : MonoBehaviour
{


    private World world;
    public TMP_Text TMP_Titel, TMP_Resign;
    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(gameObject);
            return;
        }
        Debug.Log("Localization == null");

    }
    public void Init(World _World)
    {

        world = _World;
        world.Localization.TranslateStandard(gameObject);
        world.SetDialogOn();
        gameObject.SetActive(true);
    }
    public void ButtonContinueClick()
    {
        world.GameUI.AudioPlayInGameButton();
        world.SetDialogOff();
        gameObject.SetActive(false);
    }
    public void ButtonResignClick()
    {

        world.GameUI.AudioPlayInGameButton();
        world.SetDialogOff();
        world.MapStrategic.StartSecnarioEndSequence(false, false);
        gameObject.SetActive(false);
    }
}
