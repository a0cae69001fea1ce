/*
 * Drives the main menu panel: init binds the shared World and GameUI on its first call, restores
 * the saved repair-shop nationality from PlayerPrefs, then sets each button's state from the last
 * scenario, the playtest flag and the player's access level. The click handlers below all go
 * through the World and GameUI captured there, so init must run before any button is pressed. Most
 * handlers either switch GameUI panels and start the loading-dialog music, or load a separate
 * loading scene asynchronously. The repair-shop nationality is written back to PlayerPrefs at the
 * end of every init, so it survives restarts.
 */
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static myFunctions.Functions;

public class PanelMainMenuUI : MonoBehaviour
{
    /// <summary>
    /// Container of the menu buttons; setMainMenuButtons shows and hides it together with the
    /// title.
    /// </summary>
    public GameObject panelPanelButtons;
    public GameObject GameTitelText;

    [Header("Text")]
    public Image Image_Playtest;                    
    public TMP_Text TMP_ButtonPlayPreview;

    [Header("Buttons")]
    public ButtonAnimate ButtonPlay;                // Play Campaign
    public ButtonAnimate ButtonPlayMyScenario;      // Play Campaign or Scenario from shared folder
    public ButtonAnimate ButtonContinueSavedGame;
    public ButtonAnimate ButtonContinue;
    public ButtonAnimate ButtonWorkshop;
    public ButtonAnimate ButtonEditMap;
    public ButtonAnimate ButtonEditScenario;
    public ButtonAnimate ButtonEditCampaign;
    public ButtonAnimate ButtonGarage;
    public ButtonAnimate ButtonOptions;
    public ButtonAnimate ButtonQuit;
    public ButtonAnimate ButtonRestScenarioProgress;
    public ButtonAnimate ButtonManual;
    public ButtonAnimate ButtonCredits;

    [Header("other")]
    public PanelShowArmyUI PanelShowArmyUI;
    public PanelCredits PanelCredits;

    /// <summary>
    /// Both stay null until the first init call and are assigned only there; every handler below
    /// dereferences them.
    /// </summary>
    private GameUI GameUI;
    private World world;

    /// <summary>
    /// Image whose sprite SetRepairShopNation swaps among the three sprites below.
    /// </summary>
    public Image ReparShop;
    public Sprite RepairShopGerman;
    public Sprite RepairShopRussian;
    public Sprite RepairShopAmerican;

    public Text VersionNumberText;

    /// <summary>
    /// Hides or shows the button container and the title together; the preview and workshop
    /// handlers call it with false so their panels have the screen.
    /// </summary>
    public void setMainMenuButtons(bool on)
    {
        panelPanelButtons.SetActive(on);
        GameTitelText.SetActive(on);
    }

    public void Gather(World world)
    {
        if (world.Localization != null) world.Localization.Gather(gameObject);
        else UnityEngine.Debug.Log("Localization == null");
    }

    /// <summary>
    /// Name of the scenario whose win opens the scenario editor in the playtest build; see
    /// bScenarioEditorAccessabel.
    /// </summary>
    const string TheScenarioToUnlockTheEditor = "The Farmhouse";

    public void init(World _world)
    {
     
        // Credits are hidden on every init, so returning to the menu starts without them.
        PanelCredits.gameObject.SetActive(false);
        setMainMenuButtons(true);
        string sl = "";
        // Only the first call binds the world and reads LastNation; later calls keep the stored
        // world and ignore _world.
        if (world == null)
        {
                world = _world;
                this.GameUI = world.GameUI;

            if (PlayerPrefs.HasKey("LastNation"))
            {
                sl = PlayerPrefs.GetString("LastNation");
                // Round-trips with NationalityToString at the end of init, which writes the same
                // key.
                world.SetRepairShopNationality(myFunctions.Functions.StringToNationality(sl));
            }         
        }

        bool bIsSpecial = false;
        // An empty name means there is nothing to continue; bIsSpecial is filled by reference but
        // not used here.
        string scen = world.GetLastScenarioToLoad(ref bIsSpecial);
        if (scen == "")
        {
            ButtonContinue.Disable();
        }
        else
        {
            ButtonContinue.Enable();
        }

        if (world.bIsSteamPlayTest)  Image_Playtest.enabled = true;
        else Image_Playtest.enabled = false;


        VersionNumberText.text =  world.sGetVersion();
        // The reset-progress button is hidden on every init.
        ButtonRestScenarioProgress.gameObject.SetActive(false);
       
        if (world.bIsSteamPlayTest && world.bIsMe)
        {                   
            UnityEngine.Debug.Log("Playtest Version");          
        }
        else
        {
            UnityEngine.Debug.Log("Full Version");         
        }

        ButtonPlay.gameObject.SetActive(true);
        ButtonPlayMyScenario.gameObject.SetActive(true);

        // Runs after the Continue check above, so NotallowedToPlay disables Continue even when a
        // last scenario exists.
        switch (world.PlayerGameAccessLevel)
        {
            case GameAccessLevel.NotallowedToPlay:
                ButtonPlay.Disable();
                ButtonPlayMyScenario.Disable();
                ButtonContinueSavedGame.Disable();
                ButtonContinue.Disable();

                ButtonEditMap.Disable();
                ButtonEditScenario.Disable();
                ButtonEditCampaign.Disable();
                ButtonGarage.Disable();
                ButtonOptions.Disable();
                ButtonWorkshop.Disable();

                break;
            // SteamVersion has no body and falls through to the isMe branch, so both enable the
            // workshop only when a connection is reported; any other level leaves the buttons as
            // they were.
            case GameAccessLevel.SteamVersion:
                
            case GameAccessLevel.isMe:
                if (world.bHasSteamConnection())
                {
                    ButtonWorkshop.Enable();
                }
                else
                {
                    ButtonWorkshop.Disable();
                }

                break;
        }

        // Applies the sprite, then saves the current nationality under LastNation;
        // PlayerPrefs.Save writes it to disk now rather than waiting for quit.
        SetRepairShopNation(world.RepairShopNationality);
        sl = myFunctions.Functions.NationalityToString(world.RepairShopNationality);
        PlayerPrefs.SetString("LastNation", sl);
        PlayerPrefs.Save();
    }

    private bool bScenarioEditorAccessabel()
    {
        // Outside the playtest build the editor is always open; in the playtest it opens only
        // after the scenario named above has been won.
        bool bAccessabel = false;
        if (world.bIsSteamPlayTest)
        {
              bAccessabel = UnLockScenarios.bScenarioWasWon(TheScenarioToUnlockTheEditor);       
        }
        else
        {
            bAccessabel = true;
        }
        return bAccessabel;
    }

    public void ButtonManualClick()
    {
        world.StartTheManual();       
    }

    public void ButtonEditScenarioClick()
    {
        // The prefab manager is deactivated before the scene switch starts; the scenario creator
        // is reached through its own loading scene.
        world.MapLoader.prefabManager.gameObject.SetActive(false);
        SceneManager.LoadSceneAsync("LoadingSceneScenarioCreator");
    }

    public void ButtonEditCampaignClick()
    {
        world.GameUI.PanelCampaign.Init(world);            
    }

    public void ButtonResetScenarioProgressClick()
    {
       // Each key is deleted only if present, so a log line appears only for a key that was
       // actually removed.
       if (PlayerPrefs.HasKey("Victory__Scenarios"))
        {
            UnityEngine.Debug.Log("Reset Scenario Progress Key: Victory__Scenarios");
            PlayerPrefs.DeleteKey("Victory__Scenarios");
        }
        if (PlayerPrefs.HasKey("NewUnlockedPlayScenario"))
        {
            UnityEngine.Debug.Log("Reset Scenario Progress Key: NewUnlockedPlayScenario");
            PlayerPrefs.DeleteKey("NewUnlockedPlayScenario");
        }       
    }

    public void ButtonPlayOwnScenarioClick()
    {
        world.MusicAndAmbient.Start_Music_LoadingDialog();
        // Opens the load dialog with false as the second argument; ButtonPlaySaveGameClick passes
        // true to the same Init.
        this.GameUI.changePanelTo(this.GameUI.PanelLoadScenario);
        this.GameUI.PanelLoadScenarioDialog.Init(world, false );
    }


    /// <summary>
    /// Russian, German and American pick matching sprites; any other nationality leaves the current
    /// sprite unchanged.
    /// </summary>
    public void SetRepairShopNation(Types.Nationality nat)
    {
        switch (nat)
        {
            case Types.Nationality.Russian:
                ReparShop.sprite = RepairShopRussian;
                break;
            case Types.Nationality.German:
                ReparShop.sprite = RepairShopGerman;
                break;
            case Types.Nationality.American:
                ReparShop.sprite = RepairShopAmerican;
                break;
        }
    }


    public void ButtonTranslateClick()
    {
        // Returns early while the translation panel is open, so a second click does not run its
        // Init again.
        if (this.GameUI.PanelTranslate.gameObject.activeSelf)
        {
            return;
        }

        // The translation panel opens only when the selected language is not English; with English
        // selected a hint tells the player to change it in options.
        if (world.Localization.SelectedLanguage != Types.Language.English)
        {
            this.GameUI.PanelTranslate.gameObject.SetActive(true);
            this.GameUI.PanelTranslate.Init(world.Localization, world.StrategyCam);
        }
        else
        {
            this.GameUI.PanelHint.Init(world, "Translation", " you need set the Languag in options to be not English ");
        }     
    }




    public void ButtonPlayPreviewClick()
    {
        world.MusicAndAmbient.Start_Music_LoadingDialog();
        // The preview panel is shown and the menu buttons hidden before PanelPlayGame initialises.
        this.GameUI.PanelPlayPreview.gameObject.SetActive(true);

        setMainMenuButtons(false);
        this.GameUI.PanelPlayGame.Init(world);
    }

    public void EditMap()
    {
        // Same steps as ButtonEditScenarioClick, but loads the map creator's loading scene.
        world.MapLoader.prefabManager.gameObject.SetActive(false);
        SceneManager.LoadSceneAsync("LoadingSceneMapCreator");
    }

    public void ButtonSurveyClick()
    {
    }

    public void ButtonPlaySoloClick()
    {

        // Players marked NotallowedToPlay get no dialog; the loading music below starts in both
        // cases.
        if (world.PlayerGameAccessLevel != GameAccessLevel.NotallowedToPlay)
        {
            this.GameUI.changePanelTo(this.GameUI.PanelLoadScenario);
            this.GameUI.PanelLoadScenarioDialog.Init(world, false );
        }

        world.MusicAndAmbient.Start_Music_LoadingDialog();
    }

    public void ButtonPlaySaveGameClick()
    {
        world.MusicAndAmbient.Start_Music_LoadingDialog();
        this.GameUI.changePanelTo(this.GameUI.PanelLoadScenario);
        // Second argument true, where the other load buttons pass false.
        this.GameUI.PanelLoadScenarioDialog.Init(world, true);

     }

 
    public void ButtonContinueClick()
    {
        bool bIsSpecial = false;
        // The last scenario is read again at click time; an empty name skips loading.
        string sConti = world.GetLastScenarioToLoad(ref bIsSpecial);
        bool b = myFunctions.Functions.bIsResourceScenario(sConti);

        if (sConti != "")
        {
            // Always loaded as a single scenario of dialog type Load_Scenario, with bIsSpecial
            // passed on as returned above.
            world.StartLoadingTheScenario(sConti, bIsSpecial, Types.LoadScenarioDialogType.Load_Scenario, Types.ScenarioTypeToLoad.SingleScenario, false, false);
        }  
    }

    public void ButtonGarageClick()
    {
        // Music stops before the garage loading scene starts loading.
        world.MusicAndAmbient.StopAllMusic();
        SceneManager.LoadSceneAsync("LoadingSceneGarage");
    }

    public void ButtonOptionsClick()
    {
        world.MapStrategic.HideReinfArrow();
        this.GameUI.AudioButtonClick();
        this.GameUI.PanelOptionsDialog.Init(world, true);
    }

    public void ButtonQuitClick()
    {
        // Order of shutdown: music stops, the manual is closed, GameUI runs its quit step, and
        // only then does the exit loading scene start.
        world.MusicAndAmbient.StopAllMusic();
        world.KillManual();
        this.GameUI.ButtonMainMenueQuit();
        SceneManager.LoadSceneAsync("LoadingSceneExitGame");
    }

    public void ButtonCreditsBackClick()
    {
        // Returns from credits by switching GameUI back to the main menu panel.
        this.GameUI.changePanelTo(this.GameUI.PanelMainMenu);
    }


    public void ButtonAmericanClick()
    {
        // The army panel is activated first and then filled for the chosen nation; the two
        // handlers below differ only in the nationality.
        this.PanelShowArmyUI.gameObject.SetActive(true);
        this.PanelShowArmyUI.ShowArmy(Types.Nationality.American, world);
    }

    public void ButtonRussianClick()
    {
        this.PanelShowArmyUI.gameObject.SetActive(true);
        this.PanelShowArmyUI.ShowArmy(Types.Nationality.Russian, world);
    }

    public void ButtonGermanClick()
    {
        this.PanelShowArmyUI.gameObject.SetActive(true);
        this.PanelShowArmyUI.ShowArmy(Types.Nationality.German, world);
    }

    public void ButtonworkshopClick()
    {
        // Hides the menu buttons and title before the workshop starts.
        world.MusicAndAmbient.Start_Music_LoadingDialog();
        setMainMenuButtons(false);
        this.GameUI.StartWorkshop();
    }

    public void ButtonCreditsClick()
    {
        this.PanelCredits.init(world);
    }
}
