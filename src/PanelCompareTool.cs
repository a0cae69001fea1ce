/*
 * Shows a side-by-side comparison of two chosen tanks, an Allied one on the left and an Axis one
 * on the right, at a range picked on a slider. SetTankAllied, SetTankAxis and SliderRangeChange
 * store their input and then call calcValues. calcValues builds both text blocks only once both
 * tanks are set; otherwise it clears and hides the panel. Each block starts with an AP bar made of
 * repeated sprite tags, followed by six lines, one per turret and hull facing. Each line pairs an
 * armor sprite with the percent that Calculations.fCalcAPArmorDestruction returns for the opposite
 * tank firing at that facing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelCompareTool : MonoBehaviour
{
    public TMP_Text TextLeftTank;
    public TMP_Text TextRightTank;
    public GameObject PanelSliederRange;
    public Image CenterArrow;
    public Sprite Arrows_RussianGerman;
    public Sprite Arrows_AmericanGerman;
    public Image Bar_Left;
    public Image Bar_Right;
    public Sprite Bar_Left_RussianGerman;
    public Sprite Bar_Left_AmericanGerman;


    public Slider SliderRange;
    theTable thetable;
    private pTank Allied_pTank = null;
    private pTank Axis_pTank = null;

    /// <summary>
    /// Hides the arrow, both bars, both texts and the range panel so nothing shows until both tanks
    /// are chosen.
    /// </summary>
    private void Start()
    {
        thetable = new theTable(null);
        CenterArrow.enabled = false;
        Bar_Left.enabled = false;
        Bar_Right.enabled = false;
        TextRightTank.text = "";
        TextLeftTank.text = "";
        PanelSliederRange.SetActive(false);
    }

    /// <summary>
    /// Either setter may be called with null; calcValues then clears the panel instead of building
    /// text.
    /// </summary>
    public void SetTankAllied(pTank pTank)
    {
        Allied_pTank = pTank;
        calcValues();
    }

    public void SetTankAxis(pTank pTank)
    {
        Axis_pTank = pTank;
        calcValues();
    }

    /// <summary>
    /// Both tanks must be set before any text is built, because each side's lines read the other
    /// tank as firer. With one tank missing, every output is blanked and hidden.
    /// </summary>
    void calcValues()
    {
        if (Allied_pTank != null && Axis_pTank != null)
        {
            CalcTankAxis();
            CalcTankAllied();
            PanelSliederRange.SetActive(true);
            CenterArrow.enabled = true;
            Bar_Left.enabled = true;
            Bar_Right.enabled = true;


            // Only the Allied tank's nationality picks the arrow and left bar sprites: Russian
            // gets one pair, and any other nationality gets the other pair.
            if (Allied_pTank.vehicleValuesInput.Nationality == Types.Nationality.Russian)
            {
                CenterArrow.sprite = Arrows_RussianGerman;
                Bar_Left.sprite = Bar_Left_RussianGerman;
            }
            else
            {
                CenterArrow.sprite = Arrows_AmericanGerman;
                Bar_Left.sprite = Bar_Left_AmericanGerman;
            }
        }
        else
        {
            TextRightTank.text = "";
            TextLeftTank.text = "";
            PanelSliederRange.SetActive(false);
            CenterArrow.enabled = false;
            Bar_Left.enabled = false;
            Bar_Right.enabled = false;


        }

    }

    /// <summary>
    /// Single space placed between the percent column and the facing label.
    /// </summary>
    string sTab = " ";
    /// <summary>
    /// Builds the right-hand block for the Axis tank. Its six lines run front turret, front hull,
    /// side turret, side hull, rear turret, rear hull. Each line reads percent, facing label and
    /// armor sprite, with percents computed for the Allied tank firing.
    /// </summary>
    public void CalcTankAxis()
    {

        string sTankAxis = "";
        // The header is the AP bar followed by two line breaks, leaving an empty line before the
        // facing rows.
        sTankAxis += getAPRight(Axis_pTank) + Environment.NewLine + Environment.NewLine;
        sTankAxis += PercentToKill_Turret(Types.Target_TCAarmor.Front, Allied_pTank, Axis_pTank) + sTab + sTurretDisplay(Types.Target_TCAarmor.Front, Axis_pTank) + " " + sGetTurretArmorFactors(Types.Target_TCAarmor.Front, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Hull(Types.Target_VCAarmor.Front, Allied_pTank, Axis_pTank) + sTab + sHulltDisplay(Types.Target_VCAarmor.Front, Axis_pTank) + " " + sGetHullArmorFactors(Types.Target_VCAarmor.Front, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Turret(Types.Target_TCAarmor.Side, Allied_pTank, Axis_pTank) + sTab + sTurretDisplay(Types.Target_TCAarmor.Side, Axis_pTank) + " " + sGetTurretArmorFactors(Types.Target_TCAarmor.Side, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Hull(Types.Target_VCAarmor.Side, Allied_pTank, Axis_pTank) + sTab + sHulltDisplay(Types.Target_VCAarmor.Side, Axis_pTank) + " " + sGetHullArmorFactors(Types.Target_VCAarmor.Side, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Turret(Types.Target_TCAarmor.Rear, Allied_pTank, Axis_pTank) + sTab + sTurretDisplay(Types.Target_TCAarmor.Rear, Axis_pTank) + " " + sGetTurretArmorFactors(Types.Target_TCAarmor.Rear, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Hull(Types.Target_VCAarmor.Rear, Allied_pTank, Axis_pTank) + sTab + sHulltDisplay(Types.Target_VCAarmor.Rear, Axis_pTank) + " " + sGetHullArmorFactors(Types.Target_VCAarmor.Rear, Axis_pTank) + Environment.NewLine;
        TextRightTank.text = sTankAxis;
    }

    /// <summary>
    /// Mirror of CalcTankAxis for the left side. It uses the same six facings in the same order,
    /// but each line reads armor sprite, facing label and percent, with the Axis tank as firer.
    /// </summary>
    public void CalcTankAllied()
    {
        string sTankAllied = "";
        sTankAllied += getAPLeft(Allied_pTank) + Environment.NewLine + Environment.NewLine;
        sTankAllied += sGetTurretArmorFactors(Types.Target_TCAarmor.Front, Allied_pTank) + " " + sTurretDisplay(Types.Target_TCAarmor.Front, Allied_pTank) + sTab + PercentToKill_Turret(Types.Target_TCAarmor.Front, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetHullArmorFactors(Types.Target_VCAarmor.Front, Allied_pTank) + " " + sHulltDisplay(Types.Target_VCAarmor.Front, Allied_pTank) + sTab + PercentToKill_Hull(Types.Target_VCAarmor.Front, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetTurretArmorFactors(Types.Target_TCAarmor.Side, Allied_pTank) + " " + sTurretDisplay(Types.Target_TCAarmor.Side, Allied_pTank) + sTab + PercentToKill_Turret(Types.Target_TCAarmor.Side, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetHullArmorFactors(Types.Target_VCAarmor.Side, Allied_pTank) + " " + sHulltDisplay(Types.Target_VCAarmor.Side, Allied_pTank) + sTab + PercentToKill_Hull(Types.Target_VCAarmor.Side, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetTurretArmorFactors(Types.Target_TCAarmor.Rear, Allied_pTank) + " " + sTurretDisplay(Types.Target_TCAarmor.Rear, Allied_pTank) + sTab + PercentToKill_Turret(Types.Target_TCAarmor.Rear, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetHullArmorFactors(Types.Target_VCAarmor.Rear, Allied_pTank) + " " + sHulltDisplay(Types.Target_VCAarmor.Rear, Allied_pTank) + sTab + PercentToKill_Hull(Types.Target_VCAarmor.Rear, Axis_pTank, Allied_pTank) + Environment.NewLine;
        TextLeftTank.text = sTankAllied;
    }
    /// <summary>
    /// Same layout as CalcTankAllied, except that no space separates the armor sprite from the
    /// facing label.
    /// </summary>
    public void old_CalcTankAllied()
    {
        string sTankAllied = "";
        sTankAllied += getAPLeft(Allied_pTank) + Environment.NewLine + Environment.NewLine;
        sTankAllied += sGetTurretArmorFactors(Types.Target_TCAarmor.Front, Allied_pTank) + sTurretDisplay(Types.Target_TCAarmor.Front, Allied_pTank) + sTab + PercentToKill_Turret(Types.Target_TCAarmor.Front, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetHullArmorFactors(Types.Target_VCAarmor.Front, Allied_pTank) + sHulltDisplay(Types.Target_VCAarmor.Front, Allied_pTank) + sTab + PercentToKill_Hull(Types.Target_VCAarmor.Front, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetTurretArmorFactors(Types.Target_TCAarmor.Side, Allied_pTank) + sTurretDisplay(Types.Target_TCAarmor.Side, Allied_pTank) + sTab + PercentToKill_Turret(Types.Target_TCAarmor.Side, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetHullArmorFactors(Types.Target_VCAarmor.Side, Allied_pTank) + sHulltDisplay(Types.Target_VCAarmor.Side, Allied_pTank) + sTab + PercentToKill_Hull(Types.Target_VCAarmor.Side, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetTurretArmorFactors(Types.Target_TCAarmor.Rear, Allied_pTank) + sTurretDisplay(Types.Target_TCAarmor.Rear, Allied_pTank) + sTab + PercentToKill_Turret(Types.Target_TCAarmor.Rear, Axis_pTank, Allied_pTank) + Environment.NewLine;
        sTankAllied += sGetHullArmorFactors(Types.Target_VCAarmor.Rear, Allied_pTank) + sHulltDisplay(Types.Target_VCAarmor.Rear, Allied_pTank) + sTab + PercentToKill_Hull(Types.Target_VCAarmor.Rear, Axis_pTank, Allied_pTank) + Environment.NewLine;
        TextLeftTank.text = sTankAllied;
    }

    /// <summary>
    /// Same layout as CalcTankAxis, except that no space separates the facing label from the armor
    /// sprite.
    /// </summary>
    public void old_CalcTankAxis()
    {

        string sTankAxis = "";
        sTankAxis += getAPRight(Axis_pTank) + Environment.NewLine + Environment.NewLine;
        sTankAxis += PercentToKill_Turret(Types.Target_TCAarmor.Front, Allied_pTank, Axis_pTank) + sTab + sTurretDisplay(Types.Target_TCAarmor.Front, Axis_pTank) + sGetTurretArmorFactors(Types.Target_TCAarmor.Front, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Hull(Types.Target_VCAarmor.Front, Allied_pTank, Axis_pTank) + sTab + sHulltDisplay(Types.Target_VCAarmor.Front, Axis_pTank) + sGetHullArmorFactors(Types.Target_VCAarmor.Front, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Turret(Types.Target_TCAarmor.Side, Allied_pTank, Axis_pTank) + sTab + sTurretDisplay(Types.Target_TCAarmor.Side, Axis_pTank) + sGetTurretArmorFactors(Types.Target_TCAarmor.Side, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Hull(Types.Target_VCAarmor.Side, Allied_pTank, Axis_pTank) + sTab + sHulltDisplay(Types.Target_VCAarmor.Side, Axis_pTank) + sGetHullArmorFactors(Types.Target_VCAarmor.Side, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Turret(Types.Target_TCAarmor.Rear, Allied_pTank, Axis_pTank) + sTab + sTurretDisplay(Types.Target_TCAarmor.Rear, Axis_pTank) + sGetTurretArmorFactors(Types.Target_TCAarmor.Rear, Axis_pTank) + Environment.NewLine;
        sTankAxis += PercentToKill_Hull(Types.Target_VCAarmor.Rear, Allied_pTank, Axis_pTank) + sTab + sHulltDisplay(Types.Target_VCAarmor.Rear, Axis_pTank) + sGetHullArmorFactors(Types.Target_VCAarmor.Rear, Axis_pTank) + Environment.NewLine;
        TextRightTank.text = sTankAxis;
    }

    /// <summary>
    /// Gives the facing label for a turret facing. When the target's turret factor for that facing
    /// is 99, the front label is replaced by a fixed sprite tag and side or rear labels are
    /// blanked.
    /// </summary>
    string sTurretDisplay(Types.Target_TCAarmor target_TCAarmor, pTank pTarget)
    {
        string sTurretDisplay = "";

        sTurretDisplay = theTable.sTurretArmorDisplay(target_TCAarmor);

        if (nGetTurretArmorFactors(target_TCAarmor, pTarget) == 99)
        {
            if (target_TCAarmor == Types.Target_TCAarmor.Front)
            {
                sTurretDisplay = "<sprite=" + 76.ToString() + ">";
            }
            else
            {
                sTurretDisplay = "";
            }

        }
        return sTurretDisplay;
    }

    /// <summary>
    /// Gives the facing label for a hull facing; it is blanked for any facing whose hull factor is
    /// 99.
    /// </summary>
    string sHulltDisplay(Types.Target_VCAarmor target_TVAarmor, pTank pTarget)
    {
        string sHullDisplay = "";
        sHullDisplay = theTable.sHullArmorDisplay(target_TVAarmor);
        if (nGetHullArmorFactors(target_TVAarmor, pTarget) == 99)
        {
            sHullDisplay = "";
        }


        return sHullDisplay;
    }

    /// <summary>
    /// Returns two spaces when there is no target. Otherwise it passes the firer's basic AP to-kill
    /// value and gun caliber to Calculations.fCalcAPArmorDestruction, together with the target's
    /// turret factor and m_nRange. The shot roll modifier that call returns by ref is not used
    /// here.
    /// </summary>
    string PercentToKill_Turret(Types.Target_TCAarmor target_TCAarmor, pTank pFirer, pTank pTarget)
    {
        if (pTarget == null)
        {
            return "  ";
        }
        string sPercentToKill = "";
        int nShotRollModifier = 0;
        int nEffectiveArmor = nGetTurretArmorFactors(target_TCAarmor, pTarget);
        sPercentToKill = PercentToString(Calculations.fCalcAPArmorDestruction(pFirer.vehicleValuesInput.nAPBasicToKill, pFirer.vehicleValuesInput.nGunCaliber, nEffectiveArmor, m_nRange, 1, false, ref nShotRollModifier));

        // A 99 factor blanks the percent on side and rear only; the front keeps its computed
        // percent, matching sTurretDisplay and sGetTurretArmorFactors.
        if (target_TCAarmor != Types.Target_TCAarmor.Front)
        {
            if (nEffectiveArmor == 99)
            {
                sPercentToKill = "";
            }
        }

        return sPercentToKill;
    }
    /// <summary>
    /// Same as PercentToKill_Turret for hull facings, except that a 99 hull factor blanks the
    /// percent on every facing, front included.
    /// </summary>
    string PercentToKill_Hull(Types.Target_VCAarmor target_VCAarmor, pTank pFirer, pTank pTarget)
    {
        if (pTarget == null)
        {
            return "  ";
        }
        string sPercentToKill = "";
        int nShotRollModifier = 0;
        int nEffectiveArmor = nGetHullArmorFactors(target_VCAarmor, pTarget);
        sPercentToKill = PercentToString(Calculations.fCalcAPArmorDestruction(pFirer.vehicleValuesInput.nAPBasicToKill, pFirer.vehicleValuesInput.nGunCaliber, nEffectiveArmor, m_nRange, 1, false, ref nShotRollModifier));

        if (nEffectiveArmor == 99)
        {
            sPercentToKill = "";
        }

        return sPercentToKill;
    }

    /// <summary>
    /// Reads the tank's turret factor for the facing and turns it into a sprite through
    /// theTable.sGetArmorSprite. The non facing logs an error and leaves the factor at 0. A factor
    /// of 99 blanks side and rear but not front.
    /// </summary>
    string sGetTurretArmorFactors(Types.Target_TCAarmor m_Target_TCAarmor, pTank pTank)
    {

        string sArmor = "";
        int nArmor = 0;
        switch (m_Target_TCAarmor)
        {
            case Types.Target_TCAarmor.Front:
                nArmor = pTank.vehicleValuesInput.nAf_Front_Turret;
                break;
            case Types.Target_TCAarmor.Side:
                nArmor = pTank.vehicleValuesInput.nAf_Side_Turret;
                break;
            case Types.Target_TCAarmor.Rear:
                nArmor = pTank.vehicleValuesInput.nAf_Rear_Turret;
                break;
            case Types.Target_TCAarmor.non:
                Debug.LogError("non GetTargetTurretArmor ");
                break;
            default:
                break;
        }

        sArmor += theTable.sGetArmorSprite(nArmor);
        if (m_Target_TCAarmor != Types.Target_TCAarmor.Front)
        {
            if (nArmor == 99)
            {
                sArmor = "";
            }
        }

        return sArmor;
    }

    /// <summary>
    /// Hull counterpart of sGetTurretArmorFactors; here a 99 factor blanks all three facings.
    /// </summary>
    string sGetHullArmorFactors(Types.Target_VCAarmor m_Target_VCAarmor, pTank pTank)
    {

        string sArmor = "";
        int nArmor = 0;
        switch (m_Target_VCAarmor)
        {
            case Types.Target_VCAarmor.Front:
                nArmor = pTank.vehicleValuesInput.nAf_Front_Hull;
                break;
            case Types.Target_VCAarmor.Side:
                nArmor = pTank.vehicleValuesInput.nAf_Side_Hull;
                break;
            case Types.Target_VCAarmor.Rear:
                nArmor = pTank.vehicleValuesInput.nAf_Rear_Hull;
                break;
            case Types.Target_VCAarmor.non:
                Debug.LogError("non GetTargetTurretArmor ");
                break;
            default:
                break;
        }
        sArmor += theTable.sGetArmorSprite(nArmor);
        if (nArmor == 99)
        {
            sArmor = "";
        }
        return sArmor;
    }

    /// <summary>
    /// Returns the raw turret factor for a facing; non or any other value gives 0 with no log,
    /// unlike the string version. Callers compare this result with 99 to decide what to blank.
    /// </summary>
    int nGetTurretArmorFactors(Types.Target_TCAarmor m_Target_TCAarmor, pTank pTank)
    {

        int nArmor = 0;
        switch (m_Target_TCAarmor)
        {
            case Types.Target_TCAarmor.Front:

                nArmor = pTank.vehicleValuesInput.nAf_Front_Turret;

                break;
            case Types.Target_TCAarmor.Side:
                nArmor = pTank.vehicleValuesInput.nAf_Side_Turret;
                break;
            case Types.Target_TCAarmor.Rear:
                nArmor = pTank.vehicleValuesInput.nAf_Rear_Turret;
                break;
            case Types.Target_TCAarmor.non:

                break;
            default:
                break;
        }

        return nArmor;
    }


    /// <summary>
    /// Returns the raw hull factor for a facing, or 0 for non or any other value, with no log.
    /// </summary>
    int nGetHullArmorFactors(Types.Target_VCAarmor m_Target_VCAarmor, pTank pTank)
    {

        int nArmor = 0;
        switch (m_Target_VCAarmor)
        {
            case Types.Target_VCAarmor.Front:

                nArmor = pTank.vehicleValuesInput.nAf_Front_Hull;

                break;
            case Types.Target_VCAarmor.Side:
                nArmor = pTank.vehicleValuesInput.nAf_Side_Hull;
                break;
            case Types.Target_VCAarmor.Rear:
                nArmor = pTank.vehicleValuesInput.nAf_Rear_Hull;
                break;
            case Types.Target_VCAarmor.non:

                break;
            default:
                break;
        }

        return nArmor;
    }

    /// <summary>
    /// Builds the AP bar for the left side. Its length is the tank's basic AP to-kill value plus
    /// the gun size and range modifier from Calculations at m_nRange, and the modifier's own text
    /// from theTable comes first. For a total of 3, the bar is one opening tag, two middle tags and
    /// one closing tag. A total of 0 or less gives only the modifier text.
    /// </summary>
    string getAPLeft(pTank pTank)
    {

        int nAP = pTank.vehicleValuesInput.nAPBasicToKill;
        int nGunValue = Calculations.nGunSizeRangeToKillModifcator(pTank.vehicleValuesInput.nGunCaliber, m_nRange);
        nAP += nGunValue;
        string sAP = "";
        sAP = theTable.sGunSizeRange_ToKillDRM(nGunValue, 1);
        if (nAP > 0)
        {
            sAP += "<sprite=" + (82).ToString() + ">";
            if (nAP > 1)
            {
                // Runs nAP - 1 times, so a total of 1 gives just the opening and closing tags.
                for (int i = 1; i < nAP; i++)
                {
                    sAP += "<sprite=" + (83).ToString() + ">";
                }
            }
            sAP += "<sprite=" + (84).ToString() + ">";
        }


        return sAP;
    }

    /// <summary>
    /// Builds the HE bar for the left side: a leading tag, then, if the basic HE to-kill value is
    /// above 0, an opening tag, value minus 1 middle tags and a closing tag. No range modifier is
    /// applied.
    /// </summary>
    string getHELeft(pTank pTank)
    {

        string sHE = "<sprite=" + (598).ToString() + ">";
        int nHE = pTank.vehicleValuesInput.nHEBasicToKill;
        if (nHE > 0)
        {
            sHE += "<sprite=" + (79).ToString() + ">";
            if (nHE > 1)
            {
                for (int i = 1; i < nHE; i++)
                {
                    sHE += "<sprite=" + (80).ToString() + ">";
                }
            }
            sHE += "<sprite=" + (81).ToString() + ">";
        }


        return sHE;
    }
    //right side sprites are not same as left side
    string getAPRight(pTank pTank)
    {

        // Mirrors getAPLeft: the bar comes first and the modifier text from
        // theTable.sGunSizeRange_ToKillDRM_Right follows it, with the same count rule.
        int nAP = pTank.vehicleValuesInput.nAPBasicToKill;
        int nGunValue = Calculations.nGunSizeRangeToKillModifcator(pTank.vehicleValuesInput.nGunCaliber, m_nRange);
        nAP += nGunValue;
        string sAP = "";
        if (nAP > 0)
        {
            sAP += "<sprite=" + (122).ToString() + ">";
            if (nAP > 1)
            {
                for (int i = 1; i < nAP; i++)
                {
                    sAP += "<sprite=" + (121).ToString() + ">";
                }
            }
            sAP += "<sprite=" + (120).ToString() + ">";
        }
        sAP += theTable.sGunSizeRange_ToKillDRM_Right(nGunValue);

        return sAP;
    }

    /// <summary>
    /// Builds the right-side HE bar, also mirrored: the bar comes first and the leading tag from
    /// getHELeft is appended at the end.
    /// </summary>
    string getHERight(pTank pTank)
    {
        string sHE = "";

        int nHE = pTank.vehicleValuesInput.nHEBasicToKill;
        if (nHE > 0)
        {
            sHE += "<sprite=" + (119).ToString() + ">";
            if (nHE > 1)
            {
                for (int i = 1; i < nHE; i++)
                {
                    sHE += "<sprite=" + (118).ToString() + ">";
                }
            }
            sHE += "<sprite=" + (117).ToString() + ">";
        }
        sHE += "<sprite=" + (598).ToString() + ">";
        return sHE;
    }


    /// <summary>
    /// Range used by every calculation. It starts at 6, the value slider position 2 maps to, and
    /// only SliderRangeChange changes it.
    /// </summary>
    int m_nRange = 6;

    /// <summary>
    /// Converts a fraction to a whole percent by adding 0.005, scaling by 100 and truncating. For
    /// example, 0.127 becomes 0.132, then 13.2, then "13%", while 0.123 gives "12%".
    /// </summary>
    public static string PercentToString(float fPercent)
    {
        fPercent += 0.005f;//round m.x45 -> m.x5 
        fPercent *= 100;


        string sPercent = ((int)fPercent).ToString() + "%";
        // One-digit results such as "5%" get two trailing spaces as padding.
        if (sPercent.Length < 3)
        {
            sPercent += "  ";
        }
        return sPercent;
    }

    /// <summary>
    /// Reads the slider position, maps it to a range and rebuilds both blocks; with fewer than two
    /// tanks set, this just clears the panel again.
    /// </summary>
    public void SliderRangeChange()
    {
        m_nRange = SliderToRange((int)SliderRange.value);
        calcValues();
    }

    /// <summary>
    /// Maps slider positions 0 to 8 onto ranges 1, 2, 6 and then steps of 6 from 18 to 48; any
    /// other position gives 0.
    /// </summary>
    int SliderToRange(int value)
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
}
