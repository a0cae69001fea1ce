/*
 * Runs a help browser with ten topic pages. Start registers the pages in aThemaList, and each
 * topic button calls ChangeThema to show one page, hide the rest and select that button. Init
 * reopens the panel on the last page viewed, or on the vehicles page the first time. The world
 * stays in dialog mode while the panel is open, and Continue or Escape leave it. Gather passes
 * localization gathering to every Paragraph child before the panel itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PanelHelpDialog : MonoBehaviour
{
    [HideInInspector]
    public World world;

    public TMP_Text TMP_Titel;

    public GameObject ThemaPhases;
    public GameObject ThemaActions;
    public GameObject ThemaVehicles;
    public GameObject ThemaInfantry;
    public GameObject ThemaArms;
    public GameObject ThemaResults;
    public GameObject ThemaTerrain;
    public GameObject ThemaFire;
    public GameObject ThemaGunFire;
    public GameObject ThemaKeyboard;

    /// <summary>
    /// Holds the page last shown by ChangeThema, so reopening returns to it.
    /// </summary>
    private GameObject LastThema;

    public Sprite Backround_A;
    public Sprite Backround_G;
    public Sprite Backround_R;
    public Sprite Backround_Neutral;


    [Header("Buttons")]
    public Button ButtonActions;
    public Button ButtonPhases;
    public Button ButtonVehicles;
    public Button ButtonInfantery;
    public Button ButtonArms;
    public Button ButtonResults;
    public Button ButtonTerrain;
    public Button ButtonFire;
    public Button ButtonGunFire;
    public Button ButtonKeyboard;

    public void Gather(World world)
    {
        // Inactive children are included (true), since every page except the visible one is
        // disabled.
        var Paragraphs = GetComponentsInChildren<Paragraph>(true);
        foreach (Paragraph p in Paragraphs)
        {
            p.Gather(world);
        }

        if (world.Localization != null)
        {
            world.Localization.Gather(this.gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// The list is filled in Start; until then it is empty and ChangeThema changes nothing.
    /// </summary>
    private List<GameObject> aThemaList = new List<GameObject>();


    public void Start()
    {
        // Clearing first keeps a repeated Start from adding duplicate entries.
        aThemaList.Clear();

        aThemaList.Add(ThemaPhases);
        aThemaList.Add(ThemaActions);

        aThemaList.Add(ThemaVehicles);
        aThemaList.Add(ThemaInfantry);
        aThemaList.Add(ThemaArms);
        aThemaList.Add(ThemaResults);
        aThemaList.Add(ThemaTerrain);
        aThemaList.Add(ThemaFire);
        aThemaList.Add(ThemaGunFire);
        aThemaList.Add(ThemaKeyboard);

    }

    /// <summary>
    /// A Thema that is not in aThemaList hides every page and leaves LastThema unchanged.
    /// </summary>
    public void ChangeThema(GameObject Thema)
    {
        foreach (GameObject g in aThemaList)
        {
            if (g == Thema)
            {
                g.SetActive(true);
                LastThema = g;
            }
            else
            {
                g.SetActive(false);
            }
        }

   }
    public void Init(World _World)
    {
        // On the first Init, Start has not yet run when ChangeThema is called below, because Unity
        // defers Start after activation. The list is therefore still empty, and this direct
        // activation is what shows the vehicles page.
        ThemaVehicles.SetActive(true);

        world = _World;

        world.Localization.TranslateStandard(this.gameObject);

        world.SetDialogOn();

        this.gameObject.SetActive(true);

        if (LastThema != null)
        {
            ChangeThema(LastThema);
        }
        else
        {
            ChangeThema(ThemaVehicles);
        }

    }

    private void Update()
    {
        if (this.gameObject.activeSelf)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ButtonContinueClick();
            }
        }
    }
    

    public void ButtonActionsClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaActions);
        // Selecting the clicked button in the EventSystem keeps it marked while its page is open;
        // the other topic handlers do the same.
        EventSystem.current.SetSelectedGameObject(ButtonActions.gameObject);
    }

    public void ButtonPhasesClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaPhases);
        EventSystem.current.SetSelectedGameObject(ButtonPhases.gameObject);
    }

    public void ButtonVehiclesClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaVehicles);
        EventSystem.current.SetSelectedGameObject(ButtonVehicles.gameObject);
    }

    public void ButtonInfanteryClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaInfantry);
        EventSystem.current.SetSelectedGameObject(ButtonInfantery.gameObject);
    }

    public void ButtonArmsClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaArms);
        EventSystem.current.SetSelectedGameObject(ButtonArms.gameObject);
    }

    public void ButtonResultsClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaResults);

        // Once the results page is active, each PlayerHelpResult child, including inactive ones,
        // is asked to resize against this dialog.
        PlayerHelpResult[] PlayerHelpResults = GetComponentsInChildren<PlayerHelpResult>(true);

        foreach (PlayerHelpResult p in PlayerHelpResults)
        {
              p.AdjustSize(this);
        }
        EventSystem.current.SetSelectedGameObject(ButtonResults.gameObject);
    }

    public void ButtonTerrainClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaTerrain);
        EventSystem.current.SetSelectedGameObject(ButtonTerrain.gameObject);
    }

    public void ButtonFireClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaFire);
        EventSystem.current.SetSelectedGameObject(ButtonFire.gameObject);
    }

    public void ButtonGunFireClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaGunFire);
        EventSystem.current.SetSelectedGameObject(ButtonGunFire.gameObject);
    }

    public void ButtonKeyboardClick()
    {
        world.GameUI.AudioPlayInGameButton();
        ChangeThema(ThemaKeyboard);
        EventSystem.current.SetSelectedGameObject(ButtonKeyboard.gameObject);
    }


    public void ButtonContinueClick()
    {
        // Closing only turns dialog mode off; unlike the pause menu's Continue, it does not call
        // SetToStarted.
        world.GameUI.AudioPlayInGameButton();
        world.SetDialogOff();
        this.gameObject.SetActive(false);
    }
}
