/*
 * Lets the map editor shift the current hex map in one direction and add hexes, previewing each
 * change and saving the result under a new map name. Init links the dialog to WorldMapEdit, marks
 * a dialog as open, sets the slider limits from the map size and proposes a follow-up file name.
 * Every slider, toggle or name edit ends in ValueOkButtonCheck. That method cleans the name,
 * enables Ok only when something would change and refreshes the preview. Ok passes the values to
 * StartShiftMap and Cancel turns the preview off; both then mark the dialog off and hide it.
 */
using myFunctions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel to change map data.
/// </summary>
public class PanelShiftMapDialog : MonoBehaviour
{
    private string sNewMapName;
    public TMP_InputField MapNameInput;
    public TMP_Text Text_Value_ShiftBy;
    public TMP_Text Text_Value_AddHex;

    /// <summary>
    /// Set in Init. Every other method calls through it, so Init must run before any slider, toggle
    /// or button handler.
    /// </summary>
    private WorldMapEdit WorldMapEdit;

    public Button ButtonOk;

    public Slider MapShiftBy_Slider;
    public Slider MapAddHex_Slider;

    public Toggle ToggleLeft;
    public Toggle ToggleRight;
    public Toggle ToggleUp;
    public Toggle ToggleDown;

    /// <summary>
    /// Shift amount actually sent to the preview and the shift; for Up and Down it is twice the
    /// slider value.
    /// </summary>
    private int m_nShiftBy;
    private int m_nAddHex;
    private Types.ShiftMapDirectionType m_ShiftMapDirectionType;

    private int m_nMaxS;
    private int m_nMaxZ;
    private string m_sShiftedFromMapFileName;

    /// <summary>
    /// Re-entry guard for ValueOkButtonCheck.
    /// </summary>
    private bool bOnEdit;

    /// <summary>
    /// Gather script access to script "Localization"
    /// </summary>
    /// <param name="localization"></param>
    public void Gather(Localization localization)
    {
        if (localization != null)
        {
            localization.Gather(this.gameObject);
        }
        else { Debug.Log("Localization == null"); }
    }

    /// <summary>
    /// Script initialization.
    /// </summary>
    /// <param name="_WorldMapEdit"></param>
    public void Init(WorldMapEdit _WorldMapEdit)
    {
        WorldMapEdit = _WorldMapEdit;

        // Localization refresh anyway
        WorldMapEdit.Localization.TranslateStandard(this.gameObject);
        WorldMapEdit.SetDialogOn();

        // Two is taken off the map size here and again in SetMaxValues. For example, maxS 20 gives
        // 18 here and a slider maximum of (18 - 2) / 2 = 8.
        this.m_nMaxS = WorldMapEdit.HexFieldMapEdit.maxS - 2;
        this.m_nMaxZ = WorldMapEdit.HexFieldMapEdit.maxZ - 2;

        // Direction Up is paired with the Down toggle, the same pairing that ToggleDownClick sets.
        this.m_ShiftMapDirectionType = Types.ShiftMapDirectionType.Up;
        this.ToggleDown.isOn = true;
        this.MapShiftBy_Slider_Change();


        // set map name values
        this.m_sShiftedFromMapFileName = WorldMapEdit.MapLoader.sMapName;
        this.sNewMapName = CreateFollowUpMapName();
        this.MapNameInput.text = this.sNewMapName;

        // Ok stays disabled until ValueOkButtonCheck sees a non-blank name and a non-zero shift or
        // add.
        this.ButtonOk.interactable = false;


        this.m_nShiftBy = 0;
        this.m_nAddHex = 0;
        MapAddHex_Slider.value = m_nAddHex;
        MapShiftBy_Slider.value = m_nShiftBy;

        

        this.SetMaxValues();
    }

    /// <summary>
    /// Builds the proposed name by raising the loaded map name's trailing number by one. For
    /// example, if the helper returns "3" for "Desert_3", the result is "Desert_4"; a name with no
    /// trailing number, such as "Desert", becomes "Desert_1".
    /// </summary>
    private string CreateFollowUpMapName()
    {
        string sMapName = WorldMapEdit.MapLoader.sMapName;


        //remove mapname ending, add 1  to e.g. names ending in Number_1 --> Number_2
        string m_EndingNumber = myFunctions.Functions.ParseEndingNumber(sMapName);
        if (m_EndingNumber != "")
        {
            sMapName = sMapName.Replace(m_EndingNumber, "");
            int NUmber = myFunctions.Functions.Parse(m_EndingNumber);
            NUmber++;
            sMapName = sMapName + NUmber.ToString().Trim();
        }
        else
        {
            sMapName = sMapName + "_1";
        }

        return sMapName;

    }

    /// <summary>
    /// switch on/off ok button if changes are available
    /// </summary>
    public void ValueOkButtonCheck()
    {
        // Writing MapNameInput.text below can raise the field's change event; the flag makes such
        // a nested call return at once.
        if (bOnEdit == true) { return; }
        bOnEdit = true;


        this.sNewMapName = MapNameInput.text;
        this.sNewMapName = myFunctions.Functions.RemoveIllegalChars(sNewMapName);
        this.MapNameInput.text = sNewMapName;

        // Ok needs a name that is not blank after trimming, plus a shift or an added hex count
        // other than zero.
        if ((MapNameInput.text.Trim() != "") && ((m_nShiftBy != 0) || (m_nAddHex != 0))) { this.ButtonOk.interactable = true; }
        else { this.ButtonOk.interactable = false; }


        // The preview is refreshed on every check, even when Ok stays disabled.
        WorldMapEdit.ShiftMapPreview(this.m_nShiftBy, this.m_nAddHex, this.m_ShiftMapDirectionType);
        this.bOnEdit = false;
    }

    /// <summary>
    /// Apply Button clicked.
    /// </summary>
    public void ButtonShiftMapClick()
    {
        this.sNewMapName = MapNameInput.text;

        // no action without a map name
        if (MapNameInput.text.Trim() == "")
        {
            return;
        }

        // The dialog closes before the shift starts. The new name gets the .map extension, and the
        // loaded map's name is passed along as the source.
        WorldMapEdit.SetDialogOff();
        this.gameObject.SetActive(false);

        string sFileName = sNewMapName + ".map";

        WorldMapEdit.StartShiftMap(m_nShiftBy, m_nAddHex, m_ShiftMapDirectionType, sFileName, m_sShiftedFromMapFileName);
    }

    /// <summary>
    /// Cancel Button clicked.
    /// </summary>
    public void ButtonCancelClick()
    {
        // The preview is switched off before the dialog state is cleared, so the map no longer
        // shows the unconfirmed shift.
        WorldMapEdit.PreviewShiftMapOff();
        WorldMapEdit.SetDialogOff();
        this.gameObject.SetActive(false);
    }


    /// <summary>
    /// Shift Slider revalue.
    /// </summary>
    public void MapShiftBy_Slider_Change()
    {
        switch (m_ShiftMapDirectionType)
        {
            case Types.ShiftMapDirectionType.Left:
            case Types.ShiftMapDirectionType.Right:
                // The cast drops any fraction of the slider value.
                this.m_nShiftBy = (int)this.MapShiftBy_Slider.value;
                Text_Value_ShiftBy.text = m_nShiftBy.ToString();
                break;
            case Types.ShiftMapDirectionType.Up:
            case Types.ShiftMapDirectionType.Down:
                // Vertical shifts use twice the slider value, so a slider at 3 gives a shift of 6.
                this.m_nShiftBy = (int)this.MapShiftBy_Slider.value * 2; //because every other hexagon must be added
                Text_Value_ShiftBy.text = m_nShiftBy.ToString();
                break;
        }

        ValueOkButtonCheck();
    }

    /// <summary>
    /// Add Slider revalue.
    /// </summary>
    public void MapAddHex_Slider_Change()
    {
        this.m_nAddHex = (int)this.MapAddHex_Slider.value;
        Text_Value_AddHex.text = m_nAddHex.ToString();
        ValueOkButtonCheck();
    }

    /// <summary>
    /// Reset sliders and set the shift maximum for the selected direction.
    /// </summary>
    private void SetMaxValues()
    {
        // Changing direction resets both sliders to zero, so each new direction starts with no
        // shift and no added hexes.
        this.MapAddHex_Slider.value = 0;
        this.MapShiftBy_Slider.value = 0;

        // Every direction gets the same maximum, (m_nMaxS - 2) / 2 with integer division; for
        // example, m_nMaxS 19 gives 8.
        switch (this.m_ShiftMapDirectionType)
        {
            case Types.ShiftMapDirectionType.Left:
                MapShiftBy_Slider.maxValue = (this.m_nMaxS - 2) / 2;
                break;
            case Types.ShiftMapDirectionType.Right:
                MapShiftBy_Slider.maxValue = (this.m_nMaxS - 2) / 2;
                break;
            case Types.ShiftMapDirectionType.Up:
                MapShiftBy_Slider.maxValue = (this.m_nMaxS - 2) / 2;
                break;
            case Types.ShiftMapDirectionType.Down:
                MapShiftBy_Slider.maxValue = (this.m_nMaxS - 2) / 2;
                break;
        }

        ValueOkButtonCheck();
    }

    /// <summary>
    /// Toggle on "Left" selected.
    /// </summary>
    public void ToggleLeftClick()
    {
        // Acts only when the toggle turns on, so a toggle switching off does not reset the sliders
        // a second time. The Left toggle selects direction Right.
        if (ToggleLeft.isOn == true)
        { this.m_ShiftMapDirectionType = Types.ShiftMapDirectionType.Right; SetMaxValues(); }
    }

    /// <summary>
    /// Toggle on "Right" selected.
    /// </summary>
    public void ToggleRightClick()
    {
        if (ToggleRight.isOn == true)
        { this.m_ShiftMapDirectionType = Types.ShiftMapDirectionType.Left; SetMaxValues(); }
    }

    /// <summary>
    /// Toggle on "Up" selected.
    /// </summary>
    public void ToggleUpClick()
    {
        if (ToggleUp.isOn == true)
        { this.m_ShiftMapDirectionType = Types.ShiftMapDirectionType.Down; SetMaxValues(); }
    }

    /// <summary>
    /// Toggle on "Down" selected.
    /// </summary>
    public void ToggleDownClick()
    {
        if (ToggleDown.isOn == true)
        { this.m_ShiftMapDirectionType = Types.ShiftMapDirectionType.Up; SetMaxValues(); }
    }
}
