/*
 * Holds one area's combat and movement results: whether it can be seen or fired at, firepower and
 * modifiers, infantry and vehicle to-hit values, and the movement points a counter has left there.
 * Reset clears the fire and to-hit fields but not theCounter, nMPsLeft or fMoveCompare.
 * Set_MPsLeft fills those three and Reset_MP clears them, so the two groups are reset separately.
 */
using UnityEngine;
using TMPro;
using System.Xml.Serialization;
using UnityEngine.UI;

public class AreaInfo
{
    public Hex fromHex = null;
    public int nRange = 0;

    public bool bIsVehicle;

    public bool bIsFlameThrower;
    public bool bIsSniper;

    public Types.FireVehicle_Combination fireVehicle_Combination;

    public bool bCanFireAt;
    public bool bNormalRange;
    public bool bCanSeeAt;
    public bool bUnArmed;

    public float nFP;
    public int nFP_DRM;

    public int nTemHindranceDRM;

    public bool bNoTerrainDRM;
    public bool bFFMO;

    public bool bWallHedgeBocage;

    public bool bHighAdvantage;
    public bool bCanInterdict;


    public float fInfantryToHit_Percent;
    public int nInfantryToHit_FinalToHit;

    public bool bHIP;
    public bool bConcealed;

    public bool bWallVehicle;

    public float fVehicleToHit_Percent;
    public int nVehicleToHit_FinalToHit;

    public int nVehicle_FinalToKill;

    public Counter theCounter;
    /// <summary>
    /// -1 means no movement has been recorded; Reset_MP restores it, and while it holds bCanStop is
    /// false.
    /// </summary>
    public int nMPsLeft = -1;
    public float fMoveCompare;
    public int ID;
    public int nCase;
    public string sDebug = "";
    public AreaInfo()
    {

    }
    //--------
    public void Reset()
    {

        bIsVehicle = false;

        bCanFireAt = false;
        bCanSeeAt = false;

        nFP = 0;

        nFP_DRM = 0;
        bNoTerrainDRM = false;
        bFFMO = false;
        fireVehicle_Combination = Types.FireVehicle_Combination.Non;

        bHighAdvantage = false;
        bCanInterdict = false;
        bNormalRange = false;

        bIsFlameThrower = false;
        bIsSniper = false;
        bUnArmed = false;

        bHIP = false;
        bConcealed = false;
        fVehicleToHit_Percent = 0;
        nVehicleToHit_FinalToHit = 0;
        fInfantryToHit_Percent = 0;
        nInfantryToHit_FinalToHit = 0;

        nTemHindranceDRM = 0;

        nVehicle_FinalToKill = 0;

        fromHex = null;
        nRange = 0;

        ID = -1;
        nCase = 0;

        bWallHedgeBocage = false;
        sDebug = "";

        bWallVehicle = false;

    }
    // --------------
    public void SetTargetArmorValues(Counter c)
    {
    }


    /// <summary>
    /// True only with at least 2 movement points left; Set_MPsLeft computes fMoveCompare only in
    /// that case and otherwise leaves it at 0.
    /// </summary>
    public bool bCanStop
    {
        get
        {
            return nMPsLeft >= 2;
        }
    }
    // --------------
    public void Set_MPsLeft(Counter c, int _nMPs)
    {
        theCounter = c;
        nMPsLeft = _nMPs;
        fMoveCompare = 0f;
        if (bCanStop)
        {
            float fFirstHalf = 0f;
            float fRit = 0f;
            float fSecondHalf = 0f;

            // Example: with 8 points left on the counter and _nMPs of 4, fFirstHalf is 0.04 and
            // fSecondHalf is 2, so fRit goes 0.08, then 0.16, then 0.16 squared is 0.0256, and
            // fMoveCompare is 1/0.0256 = 39.0625.
            float mptot = c.nMovementPointsLeft;
            fFirstHalf = (mptot / 2f) / 100f;

            // The float cast keeps an odd _nMPs from being truncated by integer division.
            fSecondHalf = mptot / 2f - (float)_nMPs / 2;

            fRit = fSecondHalf * fFirstHalf;
            fRit *= fSecondHalf;
            fRit = Mathf.Pow(fRit, fSecondHalf);

            fRit = 1f / fRit;

            fMoveCompare = fRit;

        }

    }

    // --------------
    public void Reset_MP()
    {
        theCounter = null;
        nMPsLeft = -1;
        fMoveCompare = 0f;

    }

}
