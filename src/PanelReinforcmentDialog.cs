/*
 * Shows a reinforcement notice that closes with its Continue button or the Escape key. Gather
 * hands the panel to the world's Localization, or logs a message if there is none. Init stores the
 * world, translates the panel and shows it.
 */
using Cinemachine;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelReinforcmentDialog : MonoBehaviour
{
    public void Gather(World world)
    {
        if (world.Localization  != null)
        {
            world.Localization.Gather(gameObject);
            return;
        }
        Debug.Log("Localization == null");

    }
    World world;
    public void Init(World _World)
    {

        world = _World;
        world.Localization.TranslateStandard(gameObject);
        gameObject.SetActive(true);
    }
    public void ButtonContinueClick()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (gameObject.activeSelf == false) return;
        
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ButtonContinueClick();
        }
    }
}
