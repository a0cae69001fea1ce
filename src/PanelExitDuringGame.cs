/*
 * Runs the in-game pause menu. Init shows the panel and pauses the world through SetToNotStarted
 * and SetDialogOn. Each button then leaves the menu in one of three ways: resuming play (Continue,
 * Escape, Manual), handing over to another panel (Options, Load, Show Scenario), or tearing the
 * match down and returning to the main menu (Quit).
 */
using System;
using UnityEngine;

using UnityEngine.UI;


using TMPro;

/// <summary>
/// Ingame Top Menupanel
/// 
/// </summary>
public class PanelExitDuringGame : MonoBehaviour
{
    public void Init(World _world) 
    {
        this.gameObject.SetActive(true);

        world = _world;

        world.Localization.TranslateStandard(this.gameObject);

        // ButtonContinueClick and ButtonManualClick undo this pause by calling SetToStarted and
        // SetDialogOff.
        world.SetToNotStarted();
        world.SetDialogOn();


        this.gameObject.SetActive(true);

        // The victory button is hidden again on every Init.
        ButtonSetAsVictory.gameObject.SetActive(false);
    }

    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(this.gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }


   

    private World world;

    private void Update()
    {
        // While the panel is active, Escape acts like Continue.
        if (this.gameObject.activeSelf)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ButtonContinueClick();
            }
        }
    }


    public Button ButtonSetAsVictory;


    public void ButtonSetAsVictoryClick()
    {
        // Records the current scenario as won, then leaves the match through the normal quit path.
        UnLockScenarios u = new UnLockScenarios();
        u.SetAsVictory(world.ScenarioLoader.sScenarioName);

        ButtonQuitClick();
    }


    public void ButtonContinueClick()
    {
        this.gameObject.SetActive(false);
        world.GameUI.AudioButtonClick();
        world.SetToStarted();
        world.SetDialogOff();
    }

    public void ButtonQuitClick()
    {
      

        // Audio and UI switch to the main menu before the map data, the nav mesh and the hex
        // cursor are cleared. A forced garbage collection afterwards reclaims the released map.
        world.SetDialogOff();
        world.GameUI.AudioButtonClick();
        world.GameUI.ResetBuildingState();
        world.SetToNotStarted();
        world.MusicAndAmbient.changeMusicTo_MainMenu();
     world.GameUI.changeToPanelMainMenu(true);
        world.cleanUpMap();

        world.MapLoader.cleanUpMap();

        world.NavMeshSurface.RemoveData();
        world.MapStraHexCursor.Hide();

        GC.Collect();

        this.gameObject.SetActive(false);
        
    }

    public void ButtonOptionsClick()
    {
        world.GameUI.AudioButtonClick();
        // Options, Load and Show Scenario hide this panel and open another without resuming, so
        // the world stays paused.
        this.gameObject.SetActive(false);
        world.GameUI.PanelOptionsDialog.Init(world,false);
    }


    public void ButtonLoadClick()
    {
        world.GameUI.AudioButtonClick();
        this.gameObject.SetActive(false);
        world.GameUI.PanelLoadPreviousTurnDialog.Init(world);
    }

    public void ButtonShowScenarioClick()
    {
        world.GameUI.AudioButtonClick();
        this.gameObject.SetActive(false);
        world.GameUI.changePanelTo(world.GameUI.PaneShowScenarioImage);
        world.GameUI.PaneShowScenarioDialog.InitFromExitDuringGame(world, world.ScenarioLoader.sScenarioFileName);
    }


    public void ButtonManualClick()
    {
        this.gameObject.SetActive(false);
        world.GameUI.AudioButtonClick();
        world.SetToStarted();
        world.SetDialogOff();
        world.StartTheManual();
    }


}
