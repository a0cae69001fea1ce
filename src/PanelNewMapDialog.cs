/*
 * Collects the settings for a new map from sliders and a name field, then passes them to
 * WorldMapEdit when OK is pressed. Init must run first: it stores the WorldMapEdit reference that
 * the OK and Cancel handlers use and marks a dialog as open, which both buttons close again. Each
 * slider handler copies its slider value into a field, and the theater handler also rewrites other
 * sliders and caps the size sliders. OK is enabled only while the cleaned name is not blank.
 */
using UnityEngine;
using TMPro;
using myFunctions;
using UnityEngine.UI;

public class PanelNewMapDialog : MonoBehaviour
{
    string sNewMapName;

    public GameObject PanelRandomWoods;
    public GameObject PanelWater;
    public GameObject PanelTheater;

    public TMP_InputField MapNameInput;
    public TMP_Text Text_Value_S;
    public TMP_Text Text_Value_Z;
    public TMP_Text Text_Value_Border;

    WorldMapEdit WorldMapEdit;

    public Button ButtonOk;

    public Slider MapSizeSslider;
    public Slider MapSizeZslider;
    public Slider MapSizeBorderslider;
    public Slider SliderRandomOnOff;
    public Slider SliderWaterOnOff;
    public Slider SliderTheater;

    bool RandomMapOn;
    bool bWaterMapOn;
    bool bOceanMapOn;
    bool bSnowOn;
    bool bPavedRoadsOn;
    int m_nBorder;
    Types.ScenarioTheater m_scenarioTheater;

    public void Gather(Localization localization)
    {
        if (localization != null)
        {
            localization.Gather(PanelRandomWoods);
            localization.Gather(PanelWater);
            localization.Gather(this.gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    public void Init(WorldMapEdit _WorldMapEdit)
    {
        WorldMapEdit = _WorldMapEdit;
        WorldMapEdit.Localization.TranslateStandard(this.gameObject);
        
        WorldMapEdit.SetDialogOn();
        sNewMapName = MapNameInput.text;
        // OK starts disabled, and MapNameCheck enables it only when the cleaned name is not blank.
        ButtonOk.interactable = false;
        MapNameCheck();
        bool bCoderPanel = Functions.bIsDeveloper();
        // The theater panel is shown only when Functions.bIsDeveloper returns true.
        PanelTheater.SetActive(bCoderPanel);

    }

    /// <summary>
    /// Re-entry guard: writing MapNameInput.text can raise the field's change event, and if that
    /// event calls MapNameCheck, the nested call returns at once.
    /// </summary>
    bool bOnEdit = false;

    public void MapNameCheck()
    {
        if (bOnEdit) { return; }
        bOnEdit = true;
        sNewMapName = MapNameInput.text;
        sNewMapName = Functions.RemoveIllegalChars(sNewMapName);
        MapNameInput.text = sNewMapName;
        // A name made only of spaces counts as empty, so "  " leaves OK disabled.
        ButtonOk.interactable = !(MapNameInput.text.Trim()=="");
        bOnEdit = false;
    }

    public void SliderRandomOnOffChange()
    {
        // The slider value is truncated to an int, and only 1 turns random woods on.
        int nOnOff = (int)(SliderRandomOnOff.value);
        if (nOnOff ==1)
        {
            RandomMapOn = true;
            // Turning random on also moves the theater slider back to 0, the European position in
            // SliderTheaterChange.
            SliderTheater.value = 0;
        }
        else
        {
            RandomMapOn = false;
        }
    }

    public void SliderWaterOnOffChange()
    {
        // water select
        int nOption = (int)(SliderWaterOnOff.value);
        // 0 means no water, 1 water, and 2 water plus ocean. Options 1 and 2 also reset the
        // theater slider to 0, and any other value leaves both flags unchanged.
        switch (nOption)
        {
            case 0:
                bWaterMapOn = false;
                bOceanMapOn = false;
                break;
            case 1:
                bWaterMapOn = true;
                bOceanMapOn = false;
                SliderTheater.value = 0;
                break;
            case 2:
                bWaterMapOn = true;
                bOceanMapOn = true;
                SliderTheater.value = 0;
                break;
        }
    }

    public void SliderTheaterChange()
    {
        int nTheater = (int)(SliderTheater.value);
        switch (nTheater)
        {
            case 0:
                m_scenarioTheater = Types.ScenarioTheater.European;

                break;
            case 1:
                m_scenarioTheater = Types.ScenarioTheater.Africa;
                
                
                break;
            case 2: // Asia
                // Position 2 is stored as European, and the slider is moved back to 0.
                m_scenarioTheater = Types.ScenarioTheater.European;

                SliderTheater.value = 0;
                break;
        }

        // Africa clears the water and random sliders and caps both size sliders at 32, while
        // European raises the caps to 50.
        switch (m_scenarioTheater)
        {
            case Types.ScenarioTheater.European:
                MapSizeSslider.maxValue = 50;
                MapSizeZslider.maxValue = 50;

                break;
            case Types.ScenarioTheater.Africa:
                SliderWaterOnOff.value = 0;
                SliderRandomOnOff.value = 0;
                MapSizeSslider.maxValue = 32;
                MapSizeZslider.maxValue = 32;
                break;
            case Types.ScenarioTheater.Asia:
                break;
        }

    }

    public void ButtonNewMapClick()
    {
        WorldMapEdit.SetDialogOff();

        sNewMapName = MapNameInput.text;
        if (MapNameInput.text.Trim()=="")
        {
            return;
        }

        this.gameObject.SetActive(false);
        // Each side is the slider size plus 2 plus the border. With the defaults 12, 12 and border
        // 0, the call is createNewMap(14, 14, 0, ...), and a border of 3 gives 17 by 17.
        WorldMapEdit.createNewMap(m_S+2 + m_nBorder, m_Z + 2 + m_nBorder, m_nBorder, sNewMapName, 
            RandomMapOn, bWaterMapOn, bOceanMapOn, m_scenarioTheater);
    }

    public void ButtonCancelClick()
    {
        WorldMapEdit.SetDialogOff();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sizes stay at 12 until a size slider changes, and m_nBorder starts at 0.
    /// </summary>
    int m_S = 12;
    int m_Z = 12;

    public void MapSizeSsliderChange()
    {
        m_S = (int)(MapSizeSslider.value);
        Text_Value_S.text = m_S.ToString();
    }

    public void MapSizeZsliderChange()
    {
        m_Z = (int)(MapSizeZslider.value);
        Text_Value_Z.text = m_Z.ToString();

    }

    public void MapSizeBordersliderChange()
    {
        m_nBorder = (int)(MapSizeBorderslider.value);
        Text_Value_Border.text = m_nBorder.ToString();

    }
}
