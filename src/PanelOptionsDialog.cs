/*
 * Shows the options screen, which has four pages (audio, graphics, gameplay, UI) with one visible
 * at a time. Init opens it, fills the version label, rebuilds the page list, translates the panel,
 * sets up the audio and UI sub-panels, marks the world as in a dialog and reopens the last page
 * shown, or the audio page the first time. Continue, by button or Escape, saves all three option
 * groups, closes the panel and returns to the main menu or the running game, depending on the flag
 * given to Init. LoadOptions loads stored settings into the sub-panels without opening the screen.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PanelOptionsDialog : MonoBehaviour
{
    World world;
    public TMP_Text TMP_Version;
    public TMPro.TMP_Text TMP_Titel;
    public AudioOptions ParagraphAudioOptions;
    public GraphicsOptions ThemaGraphicOptions;
    public PanelUI_Options panelUI_Options;
    public GameObject ThemaAudio;
    public GameObject ThemaGraphics;
    public GameObject ThemaGamePlay;
    public GameObject ThemaUI;
    /// <summary>
    /// Is kept when the panel closes, so the next Init reopens the page the player last viewed.
    /// </summary>
    GameObject LastThema;
    /// <summary>
    /// Filled only by Init. Before the first Init, ChangeThema finds no pages and changes nothing.
    /// </summary>
    List<GameObject> aThemaList = new List<GameObject>();

    bool m_bOptionsFromMainMenu;

    void Update()
    {
        // Releasing Escape acts as Continue, but only while the panel is shown.
        if (gameObject.activeSelf == true)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ButtonContinueClick();
            }
        }
    }

    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// Must run before ButtonContinueClick, which relies on the world and the menu flag stored
    /// here.
    /// </summary>
    public void Init(World _world, bool _bOptionsFromMainMenu)
    {
        gameObject.SetActive(true);
        TMP_Version.text = _world.sGetVersion();
        // Clearing first keeps a repeated Init from adding the four pages a second time.
        aThemaList.Clear();
        aThemaList.Add(ThemaAudio);
        aThemaList.Add(ThemaGraphics);
        aThemaList.Add(ThemaGamePlay);
        aThemaList.Add(ThemaUI);
        m_bOptionsFromMainMenu = _bOptionsFromMainMenu; // true, if options menu is started from the main menu, false, if options menu is started from ingam menu
        world = _world;
        world.Localization.TranslateStandard(gameObject);

        // The graphics options get no Init here. They are only loaded and saved.
        ParagraphAudioOptions.Init(world);
        panelUI_Options.Init(world);
        world.SetDialogOn();
        if (LastThema != null)
        {
            ChangeThema(LastThema);
        }
        else
        {
            ChangeThema(ThemaAudio);
        }
    }
    public void SaveOptions()
    {
        ParagraphAudioOptions.SaveOptions();
        ThemaGraphicOptions.SaveOptions();
        panelUI_Options.SaveOptions();
    }
    public void LoadOptions(World _world)
    {
        world = _world;
        ParagraphAudioOptions.LoadOptions(world);
        ThemaGraphicOptions.LoadOptions(world);
        panelUI_Options.LoadOptions(world);
    }
    /// <summary>
    /// Activates the matching page and hides every other one. For example, ChangeThema(ThemaUI)
    /// while audio is shown leaves only ThemaUI active and sets LastThema to it. A page that is not
    /// in the list hides all pages and leaves LastThema unchanged.
    /// </summary>
    public void ChangeThema(GameObject Thema)
    {
        foreach (GameObject goThema in aThemaList)
        {
            if (goThema == Thema)
            {
                goThema.SetActive(true);
                LastThema = goThema;
            }
            else
            {
                goThema.SetActive(false);
            }

        }
    }
    public void ButtonContinueClick()
    {
        // Saving comes before closing, so leaving with Escape also keeps the changes.
        SaveOptions();
        world.SetDialogOff();
        gameObject.SetActive(false);
        if (m_bOptionsFromMainMenu == true)
        {
            world.GameUI.PanelMainMenu.gameObject.SetActive(true);
        }
        else
        {
            // When the screen was opened in-game, the world is set back to its started state
            // instead of a menu being shown.
            world.SetToStarted();
        }

    }
    /// <summary>
    /// Like Update, this reacts only to the release of Escape while the screen is active, so
    /// ButtonContinueClick runs at most once per release.
    /// </summary>
    private void LateUpdate()
    {
        if (gameObject.activeSelf == true && Input.GetKeyUp(KeyCode.Escape))
        {
            ButtonContinueClick();
        }
    }

    public void ButtonAudioClick()
    {
        ChangeThema(ThemaAudio);
    }

    public void ButtonGraphicsClick()
    {
        ChangeThema(ThemaGraphics);
    }

    public void ButtonGamePlayClick()
    {
        ChangeThema(ThemaGamePlay);
    }
    public void ButtonUIClick()
    {
        ChangeThema(ThemaUI);
    }

    public void ButtonResetClick()
    {
        // Only the UI size is reset. The new size is stored when Continue saves the options.
        panelUI_Options.ResetUISize();
    }

}
