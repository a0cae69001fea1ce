/*
 * Part of the partial class theTable that turns combat modifiers and hex terrain into TextMeshPro
 * rich-text strings. Each string is a run of <sprite=N> tags that a TMP text field draws as icons
 * from its sprite asset. Small static helpers each map one value to zero or one tag and return an
 * empty string when the value has no icon, so callers can concatenate results freely. The flag
 * helpers wrap nationality flags in bracket sprites, and sGetTerrainString builds one hex's icon
 * sequence. Two static lookup tables also sit here: theIFT (16 rows by 40 columns) and theTHT (5
 * rows by 10 columns).
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public partial class theTable
{
    //==================================================================================
    //==================================================================================
    private static Types.tIFT[,] theIFT = new Types.tIFT[,]
    {
        /*0*/ { Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA6, Types.tIFT.KIA6, Types.tIFT.KIA6, Types.tIFT.KIA6, Types.tIFT.KIA6, Types.tIFT.KIA6, Types.tIFT.KIA7},
        /*1*/ { Types.tIFT.K1__, Types.tIFT.K1__, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA5, Types.tIFT.KIA6},
        /*2*/ { Types.tIFT.MC1_, Types.tIFT.K1__, Types.tIFT.K1__, Types.tIFT.K2__, Types.tIFT.K2__, Types.tIFT.K2__, Types.tIFT.K2__, Types.tIFT.K2__, Types.tIFT.K2__, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA4, Types.tIFT.KIA5},
        /*3*/ { Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.K2__, Types.tIFT.K2__, Types.tIFT.K2__, Types.tIFT.K3__, Types.tIFT.K3__, Types.tIFT.K3__, Types.tIFT.K3__, Types.tIFT.K3__, Types.tIFT.K3__, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA3, Types.tIFT.KIA4},
        /*4*/ { Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.K3__, Types.tIFT.K3__, Types.tIFT.K3__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA2, Types.tIFT.KIA3, Types.tIFT.KIA3},
        /*5*/ { Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA1, Types.tIFT.KIA2, Types.tIFT.KIA2},
        /*6*/ { Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.KIA1, Types.tIFT.KIA1},
        /*7*/ { Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.K4__, Types.tIFT.K4__, Types.tIFT.K4__},
        /*8*/ { Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_, Types.tIFT.MC4_},
        /*9*/ { Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_, Types.tIFT.MC3_},
        /*10*/{ Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_},
        /*11*/{ Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_, Types.tIFT.MC2_},
        /*12*/{ Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_},
        /*13*/{ Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC1_, Types.tIFT.MC1_, Types.tIFT.MC1_},
        /*14*/{ Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.PTC_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_, Types.tIFT.MC0_},
        /*15*/{ Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.NE__, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.CTC_, Types.tIFT.PTC_}
    };
    //==================================================================================
    //==================================================================================
    private static int[,] theTHT = new int[,]
    {
        {10,  9,  8,  7,  6,  6,  5,  4,  3,  2},
        {10,  8,  7,  6,  5,  4,  3,  2,  1,  0},
        { 8,  7,  6,  5,  4,  3,  2,  1,  0, -1},
        { 8,  6,  5,  4,  3,  2,  1,  0, -1, -2},
        { 7,  7,  8,  8,  7,  7,  6,  6,  5,  5},
    };
    //==================================================================================
    //==================================================================================
    private int FireSymbolFlagStart { get { return myFunctions.Functions.FireSymbolFlagStart; } }
    /// <summary>
    /// Evaluated once when the class is initialised. On Windows it is "\r\n" and elsewhere "\n", so
    /// joined label text follows the running platform.
    /// </summary>
    private static string sNewLine = System.Environment.NewLine;
    /// <summary>
    /// Static, so one debug string is shared by every theTable instance rather than kept per table.
    /// </summary>
    private static string m_sDebug = "";
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    private static string sLoadedDivider(int nLoadedDivider)
    {
        // Any divider other than 4 or 2, including 0 and 1, leaves the result empty, so nothing is
        // appended.
        string sRetVal = "";
        // The FireSymbolType value is cast to int to form the sprite index. The enum numbering
        // therefore has to line up with the sprite asset for the right icon to appear.
        if (nLoadedDivider == 4) sRetVal = "<sprite="+(int)Types.FireSymbolType.LoadedInTruck+">";
        else if (nLoadedDivider == 2) sRetVal = "<sprite="+(int)Types.FireSymbolType.LoadedInHalftrack+">";
        return sRetVal;
    }
    //==================================================================================
    //==================================================================================
    private static string sCloseRange(int nCloseRangeDRM)
    {
        // Starting from empty means any modifier other than -2 or -1, including 0 and positive
        // values, returns no icon.
        string sRetVal = "";
        // The two checks test different values, so at most one tag is ever added even though
        // neither uses else.
        if (nCloseRangeDRM == -2) sRetVal = sRetVal + "<sprite=290>";
        if (nCloseRangeDRM == -1) sRetVal = sRetVal + "<sprite=27>";
        return sRetVal;
    }
    //==================================================================================
    //==================================================================================
    private static string sCE()
    {
        // Returns the same tag on every call and takes no input; the caller decides whether the
        // condition applies before appending it.
        return "<sprite=336>";
    }
    //==================================================================================
    //==================================================================================
    private static string sConcealed()
    {
        // Fixed tag, like sCE; it does not inspect any counter, so the caller must check the
        // concealed state itself.
        return "<sprite=300>";
    }
    //==================================================================================
    //==================================================================================
    private static string sGetPassengerFlagSymbol(Counter cTarget)
    {
        // This check runs before the passenger check, so a concealed counter never shows passenger
        // flags, even when it carries passengers.
        if (cTarget.bConcealed) return "";
        // Returning here means pTank and its passenger list are read only for counters that report
        // loaded passengers.
        if (!cTarget.bHasLoadedPassengers) return "";
        string sLeftBracket = "";
        string sRightBracket = "";
        // Only Russian, German and American get bracket sprites. Any other nationality leaves both
        // brackets empty, and the passenger flags come back unframed.
        switch (cTarget.m_Nationality)
        {
            case Types.Nationality.Russian: sLeftBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_S_Left + ">"; sRightBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_S_Right + ">"; break;
            case Types.Nationality.German: sLeftBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_G_Left + ">"; sRightBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_G_Right + ">"; break;
            case Types.Nationality.American: sLeftBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_A_Left + ">"; sRightBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_A_Right + ">"; break;
        }
        string sRetVal = sLeftBracket;
        // Adds one flag per passenger counter, in list order, between the brackets. With two
        // passengers the result is left bracket, flag, flag, right bracket. An empty list yields
        // just the two brackets.
        foreach (Counter target in cTarget.pTank.aPassengersCounter)
        {
            sRetVal += myFunctions.Functions.sGetFlagSymbol(target);
        }
        sRetVal += sRightBracket;
        return sRetVal;
    }
    public static string sGetCrewFlagSymbol(Counter cTarget)
    {
        // Unlike the passenger variant, this method accepts a null counter and returns an empty
        // string; a concealed counter also yields nothing.
        if (cTarget == null) return "";
        if (cTarget.bConcealed) return "";
        string sLeftBracket = "";
        string sRightBracket = "";
        // Uses the same bracket choice as sGetPassengerFlagSymbol, so crew and passenger labels
        // for one nationality share bracket sprites.
        switch (cTarget.m_Nationality)
        {
            case Types.Nationality.Russian: sLeftBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_S_Left + ">"; sRightBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_S_Right + ">"; break;
            case Types.Nationality.German: sLeftBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_G_Left + ">"; sRightBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_G_Right + ">"; break;
            case Types.Nationality.American: sLeftBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_A_Left + ">"; sRightBracket = "<sprite=" + (int)Types.FireSymbolType.PRC_A_Right + ">"; break;
        }
        int nFlagOffset = 0;
        // The per-nationality offset is added to 481 to pick the flag sprite. Russian gives 114 +
        // 481 = 595, German gives 596 and American gives 597.
        switch (cTarget.m_Nationality)
        {
            case Types.Nationality.Russian: nFlagOffset = 114; break;
            case Types.Nationality.German: nFlagOffset = 115; break;
            case Types.Nationality.American: nFlagOffset = 116; break;
        }
        // Any other nationality keeps an offset of 0, so the flag becomes <sprite=481> with empty
        // brackets around it.
        nFlagOffset += 481;
        string sFlag = "<sprite=" + nFlagOffset + ">";
        // Always one flag regardless of crew size, so the string has at most three tags.
        string sRetVal = sLeftBracket + sFlag + sRightBracket;
        return sRetVal;
    }
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    //==================================================================================
    public static string sTargetSizeRed(int nTargetSize)
    {
        // Positive target-size modifiers map to these icons: 2 gives sprite 29 and 1 gives sprite
        // 30. Zero, negatives and values above 2 return empty.
        string sRetVal = "";
        if (nTargetSize == 2) sRetVal = sRetVal + "<sprite=29>";
        else if (nTargetSize == 1) sRetVal = sRetVal + "<sprite=30>";
        return sRetVal;
    }
    //==================================================================================
    //==================================================================================
    public static string sTargetSizeGreen(int nTargetSize)
    {
        // Mirrors sTargetSizeRed for negative values: -2 gives sprite 32 and -1 gives sprite 31.
        // Because the two value ranges do not overlap, one modifier passed to both methods
        // produces at most one icon in total.
        string sRetVal = "";
        if (nTargetSize == -2) sRetVal = sRetVal + "<sprite=32>";
        else if (nTargetSize == -1) sRetVal = sRetVal + "<sprite=31>";
        return sRetVal;
    }
    //==================================================================================
    //==================================================================================
    public static string sMovedThisTurn(int nMovedThisTurnDRM)
    {
        // Only modifiers 2, 4 and 5 have icons. Values 0, 1, 3 and anything else fall through to
        // the empty string below.
        switch (nMovedThisTurnDRM)
        {
            case 2: return "<sprite=287>";
            case 4: return "<sprite=288>";
            case 5: return "<sprite=289>";
        }
        return "";
    }
    //==================================================================================
    //==================================================================================
    public static string sOutSide_CA(int nOutSide_CA_DRM)
    {
        return "";
    }
    //==================================================================================
    //==================================================================================
    public static string sMovingTargetLeft()
    {
        // Constant tag with no inputs; the caller decides when the target counts as moving.
        return "<sprite=292>";
    }
    //==================================================================================
    //==================================================================================
    public static string sLongRange()
    {
        // Constant tag with no inputs; the range check is made by the caller.
        return "<sprite=298>";
    }
    //==================================================================================
    //==================================================================================
    public static string sSandBags()
    {
        // Constant tag with no inputs, appended only when the caller has already found the
        // condition.
        return "<sprite=291>";
    }
    //==================================================================================
    //==================================================================================
    private static string sGetWallBocageHullDownString(bool bWall, bool bBocage)
    {
        // Wall is checked before bocage, so when both are set only the wall icon appears. With
        // neither flag the result is empty and carries no leading spaces.
        string sRetVal = "";
        // Uses a single wall icon preceded by two spaces, whereas sGetTerrainString draws the same
        // sprite twice with no spacing.
        if (bWall) sRetVal = "  <sprite=16>";
        else if (bBocage) sRetVal = "  <sprite=37>";
        return sRetVal;
    }
    //==================================================================================
    //==================================================================================
    private static string sGetTerrainString(Hex h, bool bWall, bool bBocage, bool bHedge, Types.ActionType FireActionType, int nVehicleCoverDRM, int nCE_DRM)
    {
        // Terrain comes from the hex, while wall, bocage and hedge arrive as separate flags, so
        // the caller decides which hexside features apply.
        Types.TerrainType eTerrainType = h.terrainType;
        // A positive nCE_DRM clears the hedge before any terrain is looked at, so no later branch
        // can bring the hedge icon back.
        if (nCE_DRM > 0) bHedge = false;
        string sRetVal = "";
        // Wall outranks bocage, and both outrank the hex terrain. With a wall the switch never
        // runs, so a wall around a stone building shows only two wall icons. These two branches
        // leave bHedge as passed in.
        if (bWall)
            sRetVal = sRetVal + "<sprite=16>" + "<sprite=16>";

        else if (bBocage)
            sRetVal = sRetVal + "<sprite=37>" + "<sprite=37>";

        else switch (eTerrainType)
            {
                // Every terrain case below clears bHedge. The hedge icon can therefore appear only
                // with a wall, bocage, or a terrain type that has no case here.
                case Types.TerrainType.Rock:
                case Types.TerrainType.Sangar:
                    sRetVal = sRetVal + "<sprite=338>";
                    bHedge = false;
                    break;
                // Icon counts differ by terrain: stone building repeats three times, bunker four,
                // and wooden building and trench two. Every other listed terrain adds one icon.
                case Types.TerrainType.StoneBuilding:
                    sRetVal = sRetVal + "<sprite=12>" + "<sprite=12>" + "<sprite=12>";
                    bHedge = false;
                    break;
                case Types.TerrainType.Bunker:
                    sRetVal = sRetVal + "<sprite=75>" + "<sprite=75>" + "<sprite=75>" + "<sprite=75>";
                    bHedge = false;
                    break;
                case Types.TerrainType.WooddenBuilding:
                    sRetVal = sRetVal + "<sprite=13>" + "<sprite=13>";
                    bHedge = false;
                    break;
                case Types.TerrainType.Trench:
                    sRetVal = sRetVal + "<sprite=391>" + "<sprite=391>";
                    bHedge = false;
                    break;
                case Types.TerrainType.Woods:
                    // Woods shows a different icon when the firing action is Fire_MTR; every other
                    // action type gets sprite 21.
                    if (FireActionType == Types.ActionType.Fire_MTR)
                    {
                        sRetVal = sRetVal + "<sprite=314>";
                        bHedge = false;
                    }
                    else
                    {
                        sRetVal = sRetVal + "<sprite=21>";
                        bHedge = false;
                    }
                    break;
                // Birchs and Scrub produce the same sprite, 110, so the label does not tell them
                // apart.
                case Types.TerrainType.Birchs:
                    sRetVal = sRetVal + "<sprite=110>";
                    bHedge = false;
                    break;
                case Types.TerrainType.Scrub:
                    sRetVal = sRetVal + "<sprite=110>";
                    bHedge = false;
                    break;
                case Types.TerrainType.Debris:
                    sRetVal = sRetVal + "<sprite=339>";
                    bHedge = false;
                    break;
                case Types.TerrainType.GraveYard:
                    sRetVal = sRetVal + "<sprite=337>";
                    bHedge = false;
                    break;
            }
        // The hedge icon goes after the terrain or wall icons. For example, a wall with bHedge
        // true and nCE_DRM 0 gives <sprite=16><sprite=16><sprite=15>; with nCE_DRM 1 the last tag
        // is dropped.
        if (bHedge) sRetVal = sRetVal + "<sprite=15>";
        // Vehicle cover adds an icon only when the modifier is exactly 1; any other value skips
        // the whole block.
        if (nVehicleCoverDRM == 1)
        {
            Types.UnitType eUnitType = Types.UnitType.undefined;
            // A wreck takes priority: when the hex has a wreck hindrance, the first wreck's unit
            // type is used even if a vehicle is also present. aWrecks must hold at least one entry
            // whenever nHindranceWrecks is positive.
            if (h.nHindranceWrecks > 0) eUnitType = h.aWrecks[0].unitType;
            else if (h.TheVehicleInHex != null && h.TheVehicleInHex.bIsVehicleNotGun && h.TheVehicleInHex.bHasMovedToNewHex && !h.TheVehicleInHex.bIsEngineStarted) eUnitType = h.TheVehicleInHex.unitType;
            // Only five unit types have cover icons; undefined and any other unit type add
            // nothing.
            switch (eUnitType)
            {
                case Types.UnitType.undefined: break;
                case Types.UnitType.Tank: sRetVal = sRetVal + "<sprite=340>"; break;
                case Types.UnitType.AssaultGun: sRetVal = sRetVal + "<sprite=341>"; break;
                case Types.UnitType.Truck: sRetVal = sRetVal + "<sprite=342>"; break;
                case Types.UnitType.HalfTrack: sRetVal = sRetVal + "<sprite=343>"; break;
                case Types.UnitType.ArmoredCar: sRetVal = sRetVal + "<sprite=344>"; break;
            }
        }
        // The result is ordered as terrain or wall/bocage icons, then hedge, then vehicle cover.
        // For example, Woods with bHedge true, non-mortar fire, and cover 1 from a Tank wreck
        // gives <sprite=21><sprite=340>.
        return sRetVal;
    }
    //==================================================================================
}
