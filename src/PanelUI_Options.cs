/*
 * Options panel that loads user settings from PlayerPrefs into its sliders and dropdown, applies
 * them to the canvas scale, the camera and World, and saves them back. LoadOptions restores each
 * value or a default and records the current screen size. SaveOptions stores that size with the
 * values, so a later load at another resolution resets the UI size to 100 percent. Each slider and
 * the language dropdown has its own change handler that applies the new value at once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Script coltains the GameObject "UI / MainMenue-Panel / UI_Panel_Options".
/// </summary>
public class PanelUI_Options : MonoBehaviour
{
    /// <summary>
    /// Current screen size as "width height", set in LoadOptions. SaveOptions writes it, so
    /// LoadOptions should run before a save.
    /// </summary>
    private string sScreenDimensions = "";
    private World world;

    public Slider SliderUI_Size;
    public Slider SliderAZERTY;
    public TMP_Text Slider_UI_Size_ValueText;
    public TMP_Text ScreenSize_Text;
    public Slider Slider_AimingDialog_Style;
    public CanvasScaler CanvasScaler;

    [Header("slider")]
    public Slider Slider_BottomLefthight;
    public Slider Slider_EdgeScroll;
    public RectTransform BottomLeft;

    [Header("Dropdown")]
    public TMP_Dropdown LanguageDropdown;


    /// <summary>
    /// set UI slider to 100% (value = 1).
    /// </summary>
    public void ResetUISize()
    {
        this.SliderUI_Size.value = 1;
    }

    /// <summary>
    ///  Script initialization.
    /// </summary>
    /// <param name="_world"></param>
    public void Init(World _world)
    {
        this.world = _world;

        this.LoadOptions(world);
        // The "P" format shows the scale as a percentage, so 1.25 shows as 125 percent.
        this.Slider_UI_Size_ValueText.text = SliderUI_Size.value.ToString("P"); ;
        this.ScreenSize_Text.text = Screen.width.ToString() + " x " + Screen.height.ToString();
    }

    /// <summary>
    /// save current settings to PlayerPrefs.
    /// </summary>
    public void SaveOptions()
    {
        //for resolution to prevent set wrong prefs of other device, this is read in load (note ordered to be found behind value names)
        PlayerPrefs.SetString("ScreenDimensions", this.sScreenDimensions);

        PlayerPrefs.SetFloat("UI_Size", SliderUI_Size.value);
        PlayerPrefs.SetInt("AIMIngDialogStyle", (int)Slider_AimingDialog_Style.value);


        PlayerPrefs.SetFloat("BottomLefthight", Slider_BottomLefthight.value);


        PlayerPrefs.SetFloat("EdgeScroll", Slider_EdgeScroll.value);

        PlayerPrefs.SetFloat("AZERTY", SliderAZERTY.value);


        PlayerPrefs.SetInt("Language", LanguageDropdown.value);
        
        PlayerPrefs.Save();
    }

    /// <summary>
    /// loads current settings. function calls as
    /// SliderUI_Size_Change,
    /// Slider_AimingDialog_Style_Change
    /// 
    /// not: "Slider_Volume_Master_Change,  
    /// Slider_Volume_SFX_Change,  
    /// Slider_Volume_Music_Change,   
    /// Checkbox_Backlight_Change,    
    /// Dropdown_Graphics_Change"  
    /// 
    /// automatically if the settings change
    /// </summary>
    public void LoadOptions(World _world)
    {
        world = _world;

        float fValue = 0;



        // reset setting after scree resolutionc change
        this.sScreenDimensions = Screen.width.ToString() + " " + Screen.height.ToString();
        string sSave = "";
        if (PlayerPrefs.HasKey("ScreenDimensions"))
        {
            sSave = PlayerPrefs.GetString("ScreenDimensions");
        }
        if (sSave != this.sScreenDimensions)
        {
            this.SliderUI_Size.value = 1;
        }



        // ---------------------------------
        // set Language  ------------
        LanguageDropdown.enabled = false;
        if (!PlayerPrefs.HasKey("Language"))
        {
            LanguageDropdown.value = 0;
        }
        else
        {
            if (world.bIsMe == true)
            {
                print("get Language");
            }

            int LngVal = PlayerPrefs.GetInt("Language");
            LanguageDropdown.value = LngVal;
        }
        LanguageDropdown.enabled = true;
        // ---------

        // ---------------------------------
        // set UI size slider ------------
        if (!PlayerPrefs.HasKey("UI_Size") || sSave != this.sScreenDimensions)
        {
            // set default value
            this.SliderUI_Size.value = 1;
        }
        else
        {
            fValue = PlayerPrefs.GetFloat("UI_Size");
            this.SliderUI_Size.value = fValue;

            // Only a restored value sets the canvas scale here; the default branch sets just the
            // slider.
            this.CanvasScaler.scaleFactor = fValue;
        }
        // ---------

        // ---------------------------------
        // set AimingDialogStyle ------------
        if (!PlayerPrefs.HasKey("AIMIngDialogStyle"))
        {
            Slider_AimingDialog_Style.value = 0;
            world.SetFormatResultLineType(Types.FormatResultLineType.Long);
        }
        else
        {
            int val = PlayerPrefs.GetInt("AIMIngDialogStyle");
            // The stored int is cast straight to the enum. Without a saved key, the slider is 0
            // and the style is Long.
            Types.FormatResultLineType Style = (Types.FormatResultLineType)val;
            Slider_AimingDialog_Style.value = val;

            world.SetFormatResultLineType(Style);
        }
        // ---------

        // ---------------------------------
        // set Bottom / Lefthight slider -----
        if (!PlayerPrefs.HasKey("BottomLefthight"))
        {
            // set default value
            Slider_BottomLefthight.value = 0;
        }
        else
        {
            fValue = PlayerPrefs.GetFloat("BottomLefthight");
            Slider_BottomLefthight.value = fValue;
        }
        // ---------------------------

        // ---------------------------------
        // set EdgeScroll -----
        if (!PlayerPrefs.HasKey("EdgeScroll"))
        {
            // set default value
            Slider_EdgeScroll.value = 1;
        }
        else
        {
            fValue = PlayerPrefs.GetFloat("EdgeScroll");
            Slider_EdgeScroll.value = fValue;
        }
        // ---------------------------


        // ---------------------------------
        // Slider_AZERTY Qwerty-Keyboard -----
        if (!PlayerPrefs.HasKey("AZERTY"))
        {
            // set default value: French keyboards in general are AZERTY keyboards
            if (Application.systemLanguage == SystemLanguage.French) { SliderAZERTY.value = 0; }
            else { SliderAZERTY.value = 1; }
        }
        else
        {
            fValue = PlayerPrefs.GetFloat("AZERTY");
            SliderAZERTY.value = fValue;
        }

        // ---------------------------
    }

    public void LanguageDropDownChanged()
    {
        if (LanguageDropdown.enabled == true)
        {
            Types.Language Lng = (Types.Language)LanguageDropdown.value;

            // Disabling during Process stops change events raised meanwhile from running the
            // language switch again.
            LanguageDropdown.enabled = false;
            world.Localization.Process(Lng);

            LanguageDropdown.enabled = true;

            // After a language switch, the victory goal panel saves its values.
            world.GameUI.PanelVictoryGoal.SaveValues();
        }


    }

    public void Slider_BottomLefthight_Change()
    {
        if (Slider_BottomLefthight != null)//start problems
        {
            float fValue = Slider_BottomLefthight.value;
            if (BottomLeft)
            {
                // Sets the world position, with x at 0 and the height taken from the slider.
                BottomLeft.position = new Vector2(0, fValue);
            }
        }
        else { print("Slider_BottomLefthight null"); }
    }

    public void Slider_EdgeScroll_Change()
    {
        if (Slider_EdgeScroll != null)//start problems
        {
            float fValue = Slider_EdgeScroll.value;
            // Edge scrolling is on only when the slider value is exactly 1.
            this.world.StrategyCam.SetEdgeScroll((fValue == 1));
        }
        else { print("Slider_EdgeScroll null"); }
    }

    public void SliderAZERTY_Change()
    {
        if (SliderAZERTY != null)//start problems
        {
            float fValue = SliderAZERTY.value;
            print(fValue.ToString());
            // A slider value of 1 selects QWERTY, and any other value turns AZERTY handling on.
            this.world.StrategyCam.SetAZERTY((fValue != 1));
        }
        else { print("SliderAZERTY null"); }
    }

    public void SliderUI_Size_Change()
    {
        // Applied at once, with no save, until SaveOptions runs.
        this.CanvasScaler.scaleFactor = this.SliderUI_Size.value;
        this.Slider_UI_Size_ValueText.text = SliderUI_Size.value.ToString("P");

    }

    public void Slider_AimingDialog_Style_Change()
    {
        // The slider value is truncated to int and cast to the enum, the same int that SaveOptions
        // stores.
        Types.FormatResultLineType Style = (Types.FormatResultLineType)(int)Slider_AimingDialog_Style.value;
        world.SetFormatResultLineType(Style);
    }





}
