/*
 * Edits a scenario's settings, such as author, location, type, difficulty, environmental
 * conditions, fatigue and ammo per side, north and wind direction, wind strength, snow and roads.
 * Init copies each value from the ScenarioLoader into its control while bInit is true. If the
 * change handlers fire during that time, most of them refresh only their icons and labels and skip
 * writing back. After Init clears bInit, each handler stores its control's value on the
 * ScenarioLoader, and some push it to the world or map loader at once. The type held when Init ran
 * is kept so ButtonOKClick can move an existing scenario file if the type changes.
 */
using Cinemachine;
using System;
using System.Collections.Generic;

using TMPro;
using UnityEngine;
using UnityEngine.UI;



public class PanelPropertiesDialog : MonoBehaviour
{
    public TMP_InputField InputAuthorName;

    public TMP_InputField InputFieldLocation;

    public TMP_Text TMP_ScenarioName;

    [Header("Type Panels")]
    public GameObject PanelTutorialScenario;
    public GameObject PanelSingleScenario;
    public GameObject PanelTypeSelect;

    [Header("Stars Scenario Text")]
    public TMP_Text TMP_Stars;

    [Header("Buttons")]
    public Button ButtonTutorialContent;
    public Button ButtonTutorialDescription;
    public Button ButtonDescription;

    [Header("Scenario Date")]
    public TMP_Text TMP_Scenario_Date;

    [Header("Scenario MapName")]
    public TMP_Text TMP_Scenario_MapName;

    [Header("Scenario Type and Difficulty")]
    public Slider SliderScenarioType;
    public Slider SliderScenarioDifficulty;

    [Header("other Panels")]
    public GameObject PanelAmmoAxis;
    public GameObject PanelAmmoAllied;
    public GameObject PanelFatigueAxis;
    public GameObject PanelFatigueAllied;

    WorldScenarioEdit m_WorldScenarioEdit;
    Types.ScenarioType m_ScenarioType;
    /// <summary>
    /// Type when the dialog opened; ButtonOKClick compares it with m_ScenarioType to decide whether
    /// the file must move.
    /// </summary>
    Types.ScenarioType m_old_ScenarioType;
    ScenarioLoader ScenarioLoader;
    PanelMainEditScenario m_PanelMainEditScenario;
    PanelSetDateDialog m_PanelSetDateDialog;
    PanelSetTutorialDescription m_PanelSetTutorialDescription;
    PanelSetScenarioDescriptionDialog m_PanelSetScenarioDescriptionDialog;
    /// <summary>
    /// True while Init is filling the controls; the handlers that check it skip storing values and
    /// side effects until it is false.
    /// </summary>
    bool bInit = true;
   
    /// <summary>
    /// Whether a file existed under the name and the original type when Init ran; no file means
    /// there is nothing to move on OK.
    /// </summary>
    bool bFileExists;

    [Header("EC States")]
    public Image imageEC;
    public Sprite Sprite_EC_VeryCold;
    public Sprite Sprite_EC_Cold;
    public Sprite Sprite_EC_Moderate;
    public Sprite Sprite_EC_Hot;
    public Sprite Sprite_EC_VeryHot;
    public Slider Slider_EC;
    public TMP_Text TMP_TemperaturText;
    public TMP_Text TMP_EC_VeryCold;
    public TMP_Text TMP_EC_Cold;
    public TMP_Text TMP_EC_Moderate;
    public TMP_Text TMP_EC_Hot;
    public TMP_Text TMP_EC_VeryHot;

    public Image Allied_ELR_Symbol;
    public Slider Slider_Allied_Fatigue;
    public Image ImageFatigue_Allied;
    [Header("Fatigue")]
    public List<Sprite> aFatigueSprites = new List<Sprite>();

    public Image Axis_ELR_Symbol;
    public Slider Slider_Axis_Fatigue;
    public Image ImageFatigue_Axis;
    public Image Allied_Ammo_Symbol;
    public Slider Slider_Allied_AmmoLevel;
    public Image ImageAmmoLevel_Allied;
    [Header("AmmoLevel")]
    public List<Sprite> aAmmoLevelSprites = new List<Sprite>();

    public Image Axis_Ammo_Symbol;
    public Slider Slider_Axis_AmmoLevel;
    public Image ImageAmmoLevel_Axis;
    public Image NorthDirection_Symbol;
    public Slider Slider_NorthDirection;
    [Header("North Direction")]
    public List<Sprite> aNorthDirectionSprites = new List<Sprite>();
    public Image WindDirection_Symbol;
    public Slider Slider_WindDirection;
    [Header("Wind Direction")]
    public List<Sprite> aWindDirectionSprites = new List<Sprite>();
    public Image WindStrength_Symbol;
    public Slider Slider_WindStrength;
    [Header("Wind Strength")]
    public List<Sprite> aWindStrengthSprites = new List<Sprite>();
    public TMP_Text TMP_WindStrength_NoWind;
    public TMP_Text TMP_WindStrength_LightBreeze;
    public TMP_Text TMP_WindStrength_HighWinds;
    public Image Snow_Symbol;
    public Slider Slider_Snow;
    [Header("Snow")]
    public List<Sprite> aSnowSprites = new List<Sprite>();
    public TMP_Text TMP_No_Snow;
    public TMP_Text TMP_Ground_Snow;
    public Image PavedRoads_Symbol;
    public Slider Slider_PavedRoads;
    [Header("PavedRoads")]
    public List<Sprite> aPavedRoadsSprites = new List<Sprite>();
    public TMP_Text TMP_Roads;
    public TMP_Text TMP_Dirt_Roads;
    public TMP_Text TMP_Paved_Roads;

    /// <summary>
    /// Hands the two ammo panels, the two fatigue panels and the dialog's own object to
    /// Localization.Gather.
    /// </summary>
    public void Gather(Localization Localization)
    {
        Localization.Gather(PanelAmmoAxis);
        Localization.Gather(PanelAmmoAllied);

        Localization.Gather(PanelFatigueAxis);
        Localization.Gather(PanelFatigueAllied);

        Localization.Gather(gameObject);
    }
    public void Init(PanelMainEditScenario _PanelMainEditScenario)
    {
        // Set first so that slider assignments below do not write back to the loader or trigger
        // world changes through the guarded handlers.
        bInit = true;

        PanelTypeSelect.SetActive(false);

        m_PanelMainEditScenario = _PanelMainEditScenario;

        m_PanelMainEditScenario.Localization.TranslateStandard(gameObject);
        m_WorldScenarioEdit = m_PanelMainEditScenario.worldScenarioEdit;
        ScenarioLoader = m_WorldScenarioEdit.ScenarioLoader;
        m_ScenarioType = ScenarioLoader.nScenarioType;
        // Both start equal; only SliderScenarioTypeChanged moves m_ScenarioType away from the
        // saved original.
        m_old_ScenarioType = ScenarioLoader.nScenarioType;

        // Checked against the type held before any edit, because a type change moves the file on
        // OK.
        bFileExists = myFunctions.Functions.ScenarioFileExists(m_old_ScenarioType, ScenarioLoader.sScenarioName);
        TMP_ScenarioName.text = ScenarioLoader.sScenarioName;
        InputFieldLocation.text = ScenarioLoader.sLocation;

        TMP_Scenario_MapName.text = "Map: " + ScenarioLoader.sMapName;

        // Load Scenario Autor
        if (InputAuthorName.gameObject.activeSelf)
        {
            InputAuthorName.text = ScenarioLoader.sGetAuthor();
        }
        // The author text is copied only if the field was already active; the field is then always
        // activated.
        InputAuthorName.gameObject.SetActive(true);
        SwitchTypePanels();
         m_PanelSetTutorialDescription = m_PanelMainEditScenario.PanelSetTutorialDescription;
        m_PanelSetScenarioDescriptionDialog = m_PanelMainEditScenario.PanelSetScenarioDescriptionDialog;
        m_PanelSetDateDialog = m_PanelMainEditScenario.PanelSetDateDialog;

        Slider_EC.value = ScenarioLoader.m_nScenariotEC;

        Slider_Allied_Fatigue.value = ScenarioLoader.nScenario_Allied_Fatigue;
        Slider_Axis_Fatigue.value = ScenarioLoader.nScenario_Axis_Fatigue;

        Slider_Allied_AmmoLevel.value = ScenarioLoader.nScenario_Allied_AmmoLevel;
        Slider_Axis_AmmoLevel.value = ScenarioLoader.nScenario_Axis_AmmoLevel;
        // Puts the world into dialog mode; ButtonOKClick is the only place here that turns it off
        // again.
        m_WorldScenarioEdit.SetDialogOn();

        // Assigned while bInit is true, so SliderScenarioTypeChanged returns early and
        // m_ScenarioType keeps the loaded type.
        SliderScenarioType.value = (int)m_WorldScenarioEdit.ScenarioLoader.nScenarioType;
        SliderScenarioDifficulty.value = m_WorldScenarioEdit.ScenarioLoader.nScenarioDifficulty;

        TMP_Scenario_Date.text = ScenarioLoader.sGetDate();
        // The axis side always uses the German symbol, while the allied side depends on the
        // nation.
        Axis_ELR_Symbol.sprite = m_PanelMainEditScenario.GermanSymbol;
        Axis_Ammo_Symbol.sprite = m_PanelMainEditScenario.GermanSymbol;

        // Only Russian and American have cases, so any other allied nation keeps whatever sprites
        // the images already had.
        switch (ScenarioLoader.AlliedNation)
        {
            case Types.Nationality.Russian:
                {
                    Allied_ELR_Symbol.sprite = m_PanelMainEditScenario.RussianSymbol;
                    Allied_Ammo_Symbol.sprite = m_PanelMainEditScenario.RussianSymbol;
                    break;
                }
            case Types.Nationality.American:
                {
                    Allied_ELR_Symbol.sprite = m_PanelMainEditScenario.AmericanSymbol;
                    Allied_Ammo_Symbol.sprite = m_PanelMainEditScenario.AmericanSymbol;
                    break;
                }
        }
        Slider_NorthDirection.value = ScenarioLoader.nNorthDirection;

        Slider_WindDirection.value = ScenarioLoader.nWindDirection;
        Slider_WindStrength.value = ScenarioLoader.nWindStrength;

       

        Slider_Snow.value = ScenarioLoader.nSnow;

        Slider_PavedRoads.value = ScenarioLoader.nPavedRoads;
        // Cleared last, after every control holds the loaded value, so later user edits are
        // stored.
        bInit = false;
    }
    /// <summary>
    /// Shows the tutorial panel only for tutorial scenarios; single, campaign and test scenarios
    /// all show the single-scenario panel, and any other value leaves both panels unchanged.
    /// </summary>
    void SwitchTypePanels()
    {

        switch (m_ScenarioType)
        {
            case Types.ScenarioType.TutorialScenario:
                {

                    PanelTutorialScenario.SetActive(true);
                    PanelSingleScenario.SetActive(false);
                    break;
                }
            case Types.ScenarioType.SingleScenario:
                {


                    PanelTutorialScenario.SetActive(false);
                    PanelSingleScenario.SetActive(true);
                    break;
                }
            case Types.ScenarioType.CampaignScenario:
                {
                    
                    PanelTutorialScenario.SetActive(false);
                    PanelSingleScenario.SetActive(true);
                    break;
                }
            case Types.ScenarioType.TestScenario:
                {


                    PanelTutorialScenario.SetActive(false);
                    PanelSingleScenario.SetActive(true);
                    break;
                }

        }
    }
    /// <summary>
    /// This handler has no bInit guard, so it writes the difficulty even during Init.
    /// </summary>
    public void SliderScenarioDifficultyChanged()
    {
        int nStars = (int)SliderScenarioDifficulty.value;
        m_WorldScenarioEdit.ScenarioLoader.nScenarioDifficulty = nStars;
        string s = "";
        // Appends one sprite tag per star, so 3 gives three repeated tags and 0 leaves the text
        // empty.
        for (int i = 1; i <= nStars; i++)
        {
             s = s + "<sprite=" + 326.ToString() + ">";
        }
        TMP_Stars.text = s;

    }
    public void SliderScenarioTypeChanged()
    {
        if(bInit == true)
            return;
        // The slider value is cast straight to the enum, so slider positions must match the enum's
        // numeric values.
        m_ScenarioType = (Types.ScenarioType)(int)SliderScenarioType.value;
        SwitchTypePanels();
        m_WorldScenarioEdit.ScenarioLoader.nScenarioType = m_ScenarioType;
    }

    public void OnAuthorNameChange()
    {
        string s = InputAuthorName.text;
        ScenarioLoader.SetAuthor(s);
    }
    public void OnScenarioLocationChange()
    {
        // Removes every semicolon and writes the result back to the field before storing it as the
        // location.
        InputFieldLocation.text = InputFieldLocation.text.Replace(";", "");
        ScenarioLoader.sLocation = InputFieldLocation.text;
    }

    public void ButtonOKClick()
    {
        m_WorldScenarioEdit.panelMainEditScenario.SetGUItoScenarioLoaded();

        // A file is moved only if it existed under the original type and the type has since
        // changed; a new scenario just keeps the new type on the loader.
        if ((bFileExists == true) && (m_old_ScenarioType != m_ScenarioType))
        {
            myFunctions.Functions.MoveScenarioFile(ScenarioLoader.sScenarioName, m_old_ScenarioType, m_ScenarioType);
        }
        // Leaves the world's dialog mode entered in Init before hiding the panel.
        m_WorldScenarioEdit.SetDialogOff();
        gameObject.SetActive(false);
    }

    public void ButtonSetDescriptionClick()
    {

        m_PanelSetScenarioDescriptionDialog.gameObject.SetActive(true);
        m_PanelSetScenarioDescriptionDialog.Init(m_WorldScenarioEdit, TMP_Scenario_Date);
    }
    public void ButtonSetTutorialDescriptionClick()
    {

        m_PanelSetScenarioDescriptionDialog.gameObject.SetActive(true);
        m_PanelSetScenarioDescriptionDialog.Init(m_WorldScenarioEdit, TMP_Scenario_Date);
    }
    public void ButtonSetTutorialContent()
    {
        // Does nothing unless the loaded scenario is flagged as a tutorial.
        if (m_WorldScenarioEdit.ScenarioLoader.bIsTutorial == true)
        {
            m_PanelSetTutorialDescription.gameObject.SetActive(true);
            m_PanelSetTutorialDescription.Init(m_WorldScenarioEdit);
        }
    }
    public void SliderECChange()
    {

        int i = (int)Slider_EC.value;
        // Slider values 1 to 5 map in order from VeryCold to VeryHot; any other value changes no
        // display but is still stored once Init has finished.
        switch (i)
        {
            case 1:
                {
                    SetScenarioEC(Types.ScenarioEC.VeryCold);
                    break;
                }
            case 2:
                {
                    SetScenarioEC(Types.ScenarioEC.Cold);
                    break;
                }
            case 3:
                {
                    SetScenarioEC(Types.ScenarioEC.Moderate);
                    break;
                }
            case 4:
                {
                    SetScenarioEC(Types.ScenarioEC.Hot);
                    break;
                }
            case 5:
                {
                    SetScenarioEC(Types.ScenarioEC.VeryHot);
                    break;
                }
        }
        // The icon and label above update even during Init; only storing the value is suppressed.
        if (bInit == true) return;

        ScenarioLoader.m_nScenariotEC = i;

    }
    /// <summary>
    /// Sets the matching icon and enables exactly one of the five labels, disabling the other four.
    /// </summary>
    public void SetScenarioEC(Types.ScenarioEC scenarioEC)
    {
        switch (scenarioEC)
        {
            case Types.ScenarioEC.VeryCold:
                {
                    imageEC.sprite = Sprite_EC_VeryCold;
                    TMP_EC_Cold.enabled = false;
                    TMP_EC_Moderate.enabled = false;
                    TMP_EC_Hot.enabled = false;
                    TMP_EC_VeryHot.enabled = false;
                    TMP_EC_VeryCold.enabled = true;
                    break;
                }
            case Types.ScenarioEC.Cold:
                {
                    imageEC.sprite = Sprite_EC_Cold;
                    TMP_EC_VeryCold.enabled = false;
                    TMP_EC_Moderate.enabled = false;
                    TMP_EC_Hot.enabled = false;
                    TMP_EC_VeryHot.enabled = false;
                    TMP_EC_Cold.enabled = true;
                    break;
                }
            case Types.ScenarioEC.Moderate:
                {
                    imageEC.sprite = Sprite_EC_Moderate;
                    TMP_EC_VeryCold.enabled = false;
                    TMP_EC_Cold.enabled = false;
                    TMP_EC_Hot.enabled = false;
                    TMP_EC_VeryHot.enabled = false;
                    TMP_EC_Moderate.enabled = true;
                    break;
                }
            case Types.ScenarioEC.Hot:
                {
                    imageEC.sprite = Sprite_EC_Hot;
                    TMP_EC_VeryCold.enabled = false;
                    TMP_EC_Cold.enabled = false;
                    TMP_EC_Moderate.enabled = false;
                    TMP_EC_VeryHot.enabled = false;
                    TMP_EC_Hot.enabled = true;
                    break;
                }
            case Types.ScenarioEC.VeryHot:
                {
                    imageEC.sprite = Sprite_EC_VeryHot;
                    TMP_EC_VeryCold.enabled = false;
                    TMP_EC_Cold.enabled = false;
                    TMP_EC_Moderate.enabled = false;
                    TMP_EC_Hot.enabled = false;
                    TMP_EC_VeryHot.enabled = true;
                    break;
                }

        }
    }
    public void Slider_Allied_Fatigue_Change()
    {

        int i = (int)Slider_Allied_Fatigue.value;
        // A slider value of 0 would index -1 and throw.
        ImageFatigue_Allied.sprite = aFatigueSprites[i - 1];
        if (bInit == true) return;

        ScenarioLoader.nScenario_Allied_Fatigue = i;

    }
    public void Slider_Axis_Fatigue_Change()
    {

        int i = (int)Slider_Axis_Fatigue.value;
        ImageFatigue_Axis.sprite = aFatigueSprites[i - 1];
        if (bInit == true) return;

        ScenarioLoader.nScenario_Axis_Fatigue = i;

    }
    public void Slider_Allied_AmmoLevel_Change()
    {

        int i = (int)Slider_Allied_AmmoLevel.value;
        ImageAmmoLevel_Allied.sprite = aAmmoLevelSprites[i - 1];
        if (bInit == true) return;

        ScenarioLoader.nScenario_Allied_AmmoLevel = i;
        // Refreshes the main edit panel, which the fatigue handlers do not do.
        m_PanelMainEditScenario.SetAmmoLevel_AndDate();

    }
    public void Slider_Axis_AmmoLevel_Change()
    {

        int i = (int)Slider_Axis_AmmoLevel.value;
        ImageAmmoLevel_Axis.sprite = aAmmoLevelSprites[i - 1];
        if (bInit == true) return;

        ScenarioLoader.nScenario_Axis_AmmoLevel = i;
        m_PanelMainEditScenario.SetAmmoLevel_AndDate();  
    }

    public void Slider_NorthDirection_Change()
    {
       
        int i = (int)Slider_NorthDirection.value;
        // North uses a zero-based sprite index, unlike fatigue and ammo.
        NorthDirection_Symbol.sprite = aNorthDirectionSprites[i];
        if (bInit == true) return;

        ScenarioLoader.nNorthDirection = i;
        // Applies the new north value to the world straight away.
        m_PanelMainEditScenario.worldScenarioEdit.World.ChangeNorth(ScenarioLoader.nNorthDirection);
    }
    public void Slider_WindDirection_Change()
    {
        int i = (int)Slider_WindDirection.value;  

        // Uses the stored wind strength to pick the sprite band, for example strength 1 and
        // direction 2 give sprite 2 + 6 = 8; a strength outside 0 to 2 leaves the sprite
        // unchanged.
        switch (ScenarioLoader.nWindStrength)
        {
            case 0:
                {
                    WindDirection_Symbol.sprite = aWindDirectionSprites[i];
                    break;
                }
            case 1:
                {
                    WindDirection_Symbol.sprite = aWindDirectionSprites[i + 6];
                    break;
                }
            case 2:
                {
                    WindDirection_Symbol.sprite = aWindDirectionSprites[i + 12];
                    break;
                }
        }

        // There is no bInit guard here, so the direction is stored and the world wind is updated
        // even while Init sets the slider.
        ScenarioLoader.nWindDirection = i;
        m_PanelMainEditScenario.worldScenarioEdit.World.ChangeWind(ScenarioLoader.nWindDirection, ScenarioLoader.nWindStrength);
    }
    public void Slider_WindStrength_Change()
    {

        int i = (int)Slider_WindStrength.value;
        WindStrength_Symbol.sprite = aWindStrengthSprites[i];
        // Enables only the label that matches strength 0, 1 or 2.
        switch (i)
        {
            case 0:
                {
            
                    TMP_WindStrength_NoWind.enabled = true;
                    TMP_WindStrength_LightBreeze.enabled = false;
                    TMP_WindStrength_HighWinds.enabled = false;
                    break;

                }
            case 1:
                {

                    TMP_WindStrength_NoWind.enabled = false;
                    TMP_WindStrength_LightBreeze.enabled = true;
                    TMP_WindStrength_HighWinds.enabled = false;
                    break;
                }
            case 2:
                {
 
                    TMP_WindStrength_NoWind.enabled = false;
                    TMP_WindStrength_LightBreeze.enabled = false;
                    TMP_WindStrength_HighWinds.enabled = true;
                    break;
                }
        }

        // Stored before the call below so that the direction handler picks its sprite from the new
        // strength band.
        ScenarioLoader.nWindStrength = i;

        // Reruns the direction handler so the direction icon and the world wind follow the new
        // strength.
        Slider_WindDirection_Change();
    }
    public void Slider_Snow_Change()
    {
        // On desert maps, a snow value of 1 is pushed back to 0 before the value is read, so snow
        // cannot be chosen there.
        if ((ScenarioLoader.bIsDesert == true) && (Slider_Snow.value == 1)) Slider_Snow.value = 0;
        int i = (int)Slider_Snow.value;
        Snow_Symbol.sprite = aSnowSprites[i];
        switch (i)
        {
            case 0:
                {
                    TMP_No_Snow.enabled = true;
                    TMP_Ground_Snow.enabled = false;
                    break;
                }
            case 1:
                {
                    TMP_No_Snow.enabled = false;
                    TMP_Ground_Snow.enabled = true;
                    break;
                }

        }
        if (bInit == true) return;
        ScenarioLoader.nSnow = i;

        // The lighting is refreshed first, and then the map loader switches its snow display to
        // match nSnow.
        m_PanelMainEditScenario.worldScenarioEdit.World.SetDayNightSnowLight("");
        ScenarioLoader.ScenarioLoaderMapLoader.SetSnowOn(ScenarioLoader.nSnow == 1);
    }

    public void Slider_PavedRoads_Change()
    {
        int i = (int)Slider_PavedRoads.value;


        switch (i)
        {
            case 0:
                {
                    TMP_Dirt_Roads.enabled = true;
                    TMP_Paved_Roads.enabled = false;
                    // Dirt roads use sprite 1 on snowy maps and sprite 0 otherwise, while paved
                    // roads always use sprite 2.
                    if (ScenarioLoader.bIsSnow == true)
                    {
                        PavedRoads_Symbol.sprite = aPavedRoadsSprites[1];
                    }
                    else
                        PavedRoads_Symbol.sprite = aPavedRoadsSprites[0];
                    break;
                }
            case 1:
                {
                    TMP_Dirt_Roads.enabled = false;
                    TMP_Paved_Roads.enabled = true;
                    PavedRoads_Symbol.sprite = aPavedRoadsSprites[2];
                    break;
                }

        }
        if (bInit == true) return;
        ScenarioLoader.nPavedRoads = i;
        // Passes true only for value 1 (paved), so the map loader switches paved roads on or off.
        ScenarioLoader.ScenarioLoaderMapLoader.SetPavedRoadsOn(ScenarioLoader.nPavedRoads == 1);
    }

}
