/*
 * Info panel for one vehicle, with two entry paths. Init with WorldScenarioEdit fills the info
 * row, the name and the armor labels, and stores the gun values for the damage table. Init with
 * PanelMainGarage is followed by SetText, which shows the date range, the description and the
 * checkmark state. The range slider picks one of nine ranges. From the stored gun values,
 * CalcDamagePercent then fills an eleven-step damage table with colored bars.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelUnitInfo : MonoBehaviour
{
    [Header("Button Image")]
    public Sprite Sprite_Button_Checked;
    public Sprite Sprite_Button_Un_Checked;
    public Image Button_Checked_Image;

    /// <summary>
    /// Each label's object is passed to localization by Gather.
    /// </summary>
    public List<TMP_Text> aText;

    public GameObject ButtonUpBack;
    public GameObject ButtonDownBack;

    [Header("Text Description")]
    public TMP_Text TextUnitDescription;
    public ScrollRect ScrollRect; //start Value = 1

    [Header("Up Down")]
    public float UpMove = 100;
    public RectTransform PanelText;

    [Header("Text")]
    public TMP_Text TextUnitName;
    public TMP_Text AF_DamagePercent;

    /// <summary>
    /// Eleven bars, one per penetration step in CalcDamagePercent. The nine range labels map to
    /// slider indexes 0 to 8.
    /// </summary>
    public Image[] aWhiteAF = new Image[11];
    public TMP_Text[] aRangeText = new TMP_Text[9];
    public TMP_Text[] aAmorValuesText = new TMP_Text[6];


    [Header("Scroll Bar")]
    public Slider SliderRange;

    [Header("UnitScrollContentToggle")]
    public UnitScrollContentToggle InfoUnitScrollContentToggle;

    /// <summary>
    /// m_nRange comes from the slider. The two gun values are set only by Init with
    /// WorldScenarioEdit and must be set before the table is computed.
    /// </summary>
    private int m_nRange;
    private int m_nBasicToKill;
    private int m_nGunCaliber;

    public TMP_Text TextDate;

    /// <summary>
    /// Set by SetText. ButtonCheckmarkClick reads it, so SetText must run first.
    /// </summary>
    pTank m_DisplayTank;

    public void Gather(Localization localization)
    {
        foreach (TMP_Text Text in aText)
            localization.Gather(Text.gameObject);
    }

    /// <summary>
    /// Callers pass the negation of bCheckmarkIsVisble, so a visible checkmark shows
    /// Sprite_Button_Un_Checked.
    /// </summary>
    public void setButtonToChecked(bool bChecked)
    {
        if (bChecked)
        {
            Button_Checked_Image.sprite = Sprite_Button_Checked;
        }
        else
        {
            Button_Checked_Image.sprite = Sprite_Button_Un_Checked;
        }
    }

    public void Init(WorldScenarioEdit WorldScenarioEdit, pTank pTank)
    {
        InfoUnitScrollContentToggle.InitShowOnly(pTank, WorldScenarioEdit);

        TextUnitName.text = pTank.vehicleValuesInput.sDisplayName;

        m_nBasicToKill = pTank.vehicleValuesInput.nAPBasicToKill;
        m_nGunCaliber = pTank.vehicleValuesInput.nGunCaliber;

        // Runs after the gun values are stored, because the damage table computed from it reads
        // them.
        SliderRangeChange();

        // Writes six fixed armor-location labels, turret first, then hull, each front, side, rear.
        SetUnitSpecialValues(pTank.vehicleValuesInput);
    }

    public void Init(PanelMainGarage _PanelMainGarage, pTank _DisplayTank)
    {
        InfoUnitScrollContentToggle.Init(_PanelMainGarage, _DisplayTank);

        _PanelMainGarage.Localization.CheckAsianFont(TextUnitDescription);
    }

    //from WorldGarage
    public void SetText(PanelMainGarage _PanelMainGarage, pTank DisplayTank)
    {
        m_DisplayTank = DisplayTank;

        TextDate.text = m_DisplayTank.vehicleValuesInput.sGetDateFromTo(_PanelMainGarage.aMonthNames);

        // Description
        if (TextUnitDescription)
        {
            _PanelMainGarage.Localization.CheckAsianFont(TextUnitDescription);
            // Scrolls to the top so a new description starts at its first line.
            ScrollRect.verticalNormalizedPosition = 1;
            TextUnitDescription.text = _PanelMainGarage.LoadTankText(m_DisplayTank);
        }

        InfoUnitScrollContentToggle.VehicleValuesDisplay.ToggleGreenCheckmark(m_DisplayTank.m_vehicleValuesDisplay.bCheckmarkIsVisble);
        setButtonToChecked(!m_DisplayTank.m_vehicleValuesDisplay.bCheckmarkIsVisble);
    }

    public void ButtonCheckmarkClick()
    {
        // Flips the tank's own checkmark first. The info row and the button sprite then copy the
        // new state.
        m_DisplayTank.m_vehicleValuesDisplay.ToggleGreenCheckmark(!m_DisplayTank.m_vehicleValuesDisplay.bCheckmarkIsVisble);
        InfoUnitScrollContentToggle.VehicleValuesDisplay.ToggleGreenCheckmark(m_DisplayTank.m_vehicleValuesDisplay.bCheckmarkIsVisble);
        setButtonToChecked(!m_DisplayTank.m_vehicleValuesDisplay.bCheckmarkIsVisble);
    }

    private void SetUnitSpecialValues(VehicleValuesInput v)
    {
        aAmorValuesText[0].text = "Turret Front";
        aAmorValuesText[1].text = "Turret Side";
        aAmorValuesText[2].text = "Turret Rear";
        aAmorValuesText[3].text = "Hull Front";
        aAmorValuesText[4].text = "Hull Side";
        aAmorValuesText[5].text = "Hull Rear";
    }

    public void ButtonUpClick()
    {
        Vector2 v = PanelText.anchoredPosition;
        v.y += UpMove;
        PanelText.anchoredPosition = v;

        // Up and down swap visibility, so only the opposite move is offered and the panel shifts
        // by UpMove one way at a time.
        ButtonUpBack.SetActive(false);
        ButtonDownBack.SetActive(true);

    }

    public void ButtonDownClick()
    {
        Vector2 v = PanelText.anchoredPosition;
        v.y -= UpMove;
        PanelText.anchoredPosition = v;

        ButtonUpBack.SetActive(true);
        ButtonDownBack.SetActive(false);
    }

    public void SliderRangeChange()
    {
        // The slider index picks both the range and the highlighted label. For example, index 5
        // gives range 30 and colors aRangeText[5].
        m_nRange = SliderToRange((int)SliderRange.value);

        for (int i = 0; i < 9; i++)
        {
            if (i == (int)SliderRange.value)
            {
                aRangeText[i].color = myFunctions.Functions.HexToColor("A82A27");
            }
            else
            {
                aRangeText[i].color = Color.white;
            }
        }

        CalcDamagePercent();
    }

    /// <summary>
    /// Indexes 0 to 3 give 1, 2, 6 and 18. Indexes 4 to 8 step by 6 from 24 to 48. Any other index
    /// gives 0.
    /// </summary>
    private int SliderToRange(int value)
    {
        switch (value)
        {
            case 0: return 1;
            case 1: return 2;
            case 2: return 6;
            case 3: return 18;

            case 4: return 24;
            case 5: return 30;
            case 6: return 36;
            case 7: return 42;
            case 8: return 48;

            default: return 0;
        }
    }

    private void CalcDamagePercent()
    {
        int nR = 0;

        // The field starts as one space, and each result is appended after a newline, so line i of
        // the text matches bar i.
        AF_DamagePercent.text = " ";

        string text = "";

        int m_nPenetration = 0;

        // The eleven penetration steps are 0, 1, 2, 3, 4, 6, 8, 11, 14, 18 and 26, each computed
        // at the current range.
        for (int i = 0; i < 11; i++)
        {
            switch (i)
            {
                case 0: { m_nPenetration = 0; } break;
                case 1: { m_nPenetration = 1; } break;
                case 2: { m_nPenetration = 2; } break;
                case 3: { m_nPenetration = 3; } break;
                case 4: { m_nPenetration = 4; } break;
                case 5: { m_nPenetration = 6; } break;
                case 6: { m_nPenetration = 8; } break;
                case 7: { m_nPenetration = 11; } break;
                case 8: { m_nPenetration = 14; } break;
                case 9: { m_nPenetration = 18; } break;
                case 10: { m_nPenetration = 26; } break;
            }

            float fResult = Calculations.fCalcAPArmorDestruction(m_nBasicToKill, m_nGunCaliber, m_nPenetration, m_nRange, 1, false, ref nR);

            // Formatted as a percentage with one decimal. For example, 0.1234 appears as "12.3%".
            text += System.Environment.NewLine + String.Format("{0:0.0%}", fResult);

            // Below 0.031 uses the same color as the highlighted range label. Below 0.5 uses a
            // second color, and anything higher a third. For example, 0.25 takes the middle color.
            if (fResult < 0.031f)
            {
                aWhiteAF[i].color = myFunctions.Functions.HexToColor("A82A27");
            }
            else if (fResult < 0.5f)
            {
                aWhiteAF[i].color = myFunctions.Functions.HexToColor("A85C27");
            }
            else
            {
                aWhiteAF[i].color = myFunctions.Functions.HexToColor("7AA927");
            }
        }

        AF_DamagePercent.text += text;
    }
}
