/*
 * Holds one outcome of fire against a single target, which is an infantry unit, a vehicle or a
 * hex, and plays that outcome back once. Each constructor fills the fields for one case. ir and vr
 * default to NotShow and undefined, so a hex result carries neither. AnimateDamage passes the
 * stored values and the index it receives to the target, then removes the target's camera flag for
 * units.
 */
using UnityEngine;


public class DisplayResult
{
    public pInfantry pInfantry;

    public Types.HeadOfBattleResult hr;


    public pTank pTank;
    public int nCVP;
    public bool bCrewSurvives;
    public bool bPassengerSurvives;
    public bool bRidersSurvives;
    public bool bMustCloseHatch;
    public bool bWreck;
    public bool bBurningWreck;
    public bool bGunMalfunction;
    public bool bGunDestroid;
    public bool bImmobilized;
    public bool bIsDC_thrown;
    public bool bTurretHit;
    public bool bCriticalHit;

    public Types.IFT_Source iFT_Source;
    public Types.VehicleSource vehicleSource;
    public Hex HexDamage;
    public bool bSmokeDamge;
    public bool bFireDamage;
    public bool bBuildingDamage;
    public bool bIsSmokeMiss;



    public Types.IFTResult ir = Types.IFTResult.NotShow;
    /// <summary>
    /// This per-result flag lets AnimateDamage play this result at most once, even if its container
    /// is re-armed.
    /// </summary>
    private bool m_bHasNotAnimated = true;
    public Types.VehicleStatusResult vr = Types.VehicleStatusResult.undefined;

    /// <summary>
    /// pInfantry and pTank stay null, so AnimateDamage reaches the hex branch.
    /// </summary>
    public DisplayResult(Hex h, bool _bSmokeDamge, bool _bFireDamage, bool _bBuildingDamage, bool _bIsSmokeMiss, bool _bIsDC_thrown)
    {
        this.HexDamage = h;
        this.bSmokeDamge = _bSmokeDamge;
        this.bIsSmokeMiss = _bIsSmokeMiss;
        this.bFireDamage = _bFireDamage;
        this.bBuildingDamage = _bBuildingDamage;
        this.bIsDC_thrown = _bIsDC_thrown;
    }

    public DisplayResult(pInfantry _pInfantry, Types.IFTResult _ir, Types.HeadOfBattleResult _hr, Types.IFT_Source _iFT_Source, bool _bCriticalHit, int _nCVP)
    {
        this.pInfantry = _pInfantry;
        // HexDamage is read from the counter's current hex, so the unit and its theCounter must
        // not be null.
        this.HexDamage = this.pInfantry.theCounter.actualCounterHex;
        this.ir = _ir;
        this.hr = _hr;
        this.iFT_Source = _iFT_Source;

        this.pTank = null;
        this.vr = Types.VehicleStatusResult.undefined;
        this.bCrewSurvives = false;
        this.bPassengerSurvives = false;
        this.bRidersSurvives = false;
        this.bWreck = false;
        this.bBurningWreck = false;
        this.bGunMalfunction = false;
        this.bGunDestroid = false;
        this.bImmobilized = false;
        this.bCriticalHit = _bCriticalHit;
        this.nCVP = _nCVP;
    }

    /// <summary>
    /// True only when both defaults hold. A vehicle result built with vr undefined also counts as
    /// not shown.
    /// </summary>
    public bool bNotShown { get { return ir == Types.IFTResult.NotShow && vr == Types.VehicleStatusResult.undefined; } }
    public DisplayResult(pTank _pTank, Types.VehicleStatusResult _vr, bool _bCrewSurvives, bool _bPassengerSurvives, bool _bRidersSurvives, bool _bMustCloseHatch, bool _Wreck, bool _BurningWreck, bool _GunMalfunction, bool _GunDestroid, bool _Immobilized, bool _bTurretHit, bool _bCriticalHit, Types.VehicleSource _vehicleSource, int _nCVP)
    {
        this.pTank = _pTank;
        // Also sets HexDamage, but AnimateDamage checks pTank before HexDamage, so the vehicle
        // branch runs.
        this.HexDamage = this.pTank.theCounter.actualCounterHex;
        this.vr = _vr;
        this.pInfantry = null;
        this.bCrewSurvives = _bCrewSurvives;
        this.bPassengerSurvives = _bPassengerSurvives;
        this.bRidersSurvives = _bRidersSurvives;
        this.bMustCloseHatch = _bMustCloseHatch;
        this.bWreck = _Wreck;
        this.bBurningWreck = _BurningWreck;
        this.bGunMalfunction = _GunMalfunction;
        this.bGunDestroid = _GunDestroid;
        this.bImmobilized = _Immobilized;
        this.bTurretHit = _bTurretHit;
        this.bCriticalHit = _bCriticalHit;
        this.vehicleSource = _vehicleSource;
        this.pInfantry = null;
        // Vehicle results fix the infantry fields at their neutral values. As a result, bIsPin,
        // bIsBroken and bIsKIA ignore them.
        this.ir = Types.IFTResult.NotShow;
        this.hr = Types.HeadOfBattleResult.NoEffect;
        this.iFT_Source = Types.IFT_Source.undefinde;
        this.nCVP = _nCVP;
    }



    public void AnimateDamage(int i)
    {
        // The branches are checked in the order infantry, vehicle, hex. Unit results also set
        // HexDamage, so the hex branch is reached only by results from the hex constructor.
        if (m_bHasNotAnimated)
        {
            if (this.pInfantry != null)
            { this.pInfantry.AnimateDamage(this.ir, this.hr, i, this.iFT_Source, this.bCriticalHit, this.nCVP); this.pInfantry.theCounter.world.AICam.RemoveTargetFlag(this.pInfantry.theCounter); }
            else if (this.pTank != null)
            {
                // Passes this result itself as the last argument.
                this.pTank.AnimateDamage(this.vr, this.bCrewSurvives, this.bPassengerSurvives, this.bRidersSurvives, this.bMustCloseHatch, this.bWreck, this.bBurningWreck, this.bGunMalfunction, this.bGunDestroid, this.bImmobilized, i, this.vehicleSource, this.bTurretHit, this.bCriticalHit, this.nCVP, this);
                this.pTank.theCounter.world.AICam.RemoveTargetFlag(this.pTank.theCounter);
            }
            else if (this.HexDamage != null)

            { this.HexDamage.Animate_Hex_Damage(this.bSmokeDamge, this.bFireDamage, this.bBuildingDamage, this.bIsSmokeMiss, this.bIsDC_thrown, i); }

            // Cleared even when no branch matched, so that result never animates later.
            m_bHasNotAnimated = false;
        }
    }


    /// <summary>
    /// The i is the result's position in its container's list, matching the index used for
    /// animation.
    /// </summary>
    public void DebugLog(int i)
    {
        if (this.pInfantry != null)
        { if (this.hr == Types.HeadOfBattleResult.NoEffect) Debug.Log(i.ToString() + " DR: " + this.pInfantry.sDebugName + " " + this.pInfantry.theCounter.actualCounterHex.sName + " " + this.ir.ToString() + " " + this.iFT_Source.ToString()); else Debug.Log(i.ToString() + " DR: " + this.pInfantry.sDebugName + " " + this.pInfantry.theCounter.actualCounterHex.sName + " " + this.ir.ToString() + " " + this.hr.ToString() + " " + this.iFT_Source.ToString()); }
        else if (this.pTank != null)
        { Debug.Log(i.ToString() + " DR: " + this.pTank.theCounter.sDebugName + " " + this.vr.ToString() + " "); }
        else if (this.HexDamage != null)
        {
            // Only the first set flag is logged, checked in the order smoke, fire, building, DC. A
            // smoke miss needs both bSmokeDamge and bIsSmokeMiss.
            if (this.bSmokeDamge)
            { if (this.bIsSmokeMiss) { Debug.Log(i.ToString() + " DR: " + this.HexDamage.sName + " Smoke Miss"); } else Debug.Log(i.ToString() + " DR: " + this.HexDamage.sName + " Smoke"); }
            else if (this.bFireDamage)
            { Debug.Log(i.ToString() + " DR: " + this.HexDamage.sName + " Fire "); }
            else if (this.bBuildingDamage)
            { Debug.Log(i.ToString() + " DR: " + this.HexDamage.sName + " Building Damage"); }
            else if (this.bIsDC_thrown)
            { Debug.Log(i.ToString() + " DR: " + this.HexDamage.sName + " thrown DC"); }
        }
    }

    /// <summary>
    /// Hex-only results log nothing in this overload.
    /// </summary>
    public void DebugLog(string sSource)
    {
        if (this.pInfantry != null)
        { if (this.hr == Types.HeadOfBattleResult.NoEffect) Debug.Log("DR: " + sSource + " " + this.pInfantry.sDebugName + " " + this.ir.ToString()); else Debug.Log("DR: " + sSource + " " + this.pInfantry.sDebugName + " " + this.ir.ToString() + " " + this.hr.ToString()); }
        else if (this.pTank != null)
        { Debug.Log("DR: " + sSource + " " + this.pTank.theCounter.sDebugName + " " + this.vr.ToString() + " "); }
    }
    /// <summary>
    /// For infantry, the fire source comes first and hr is appended only when it is not NoEffect.
    /// Hex-only results give an empty string.
    /// </summary>
    public string sName
    {
        get
        {
            string antwort = "";
            string ss = "";
            if (this.pInfantry != null)
            {
                ss = ss + " " + iFT_Source.ToString() + " ";
                if (this.hr == Types.HeadOfBattleResult.NoEffect) ss = ss + "DRes: " + antwort + " " + this.pInfantry.sDebugName + " " + this.ir.ToString(); else ss = ss + "DRes: " + antwort + " " + this.pInfantry.sDebugName + " " + this.ir.ToString() + " " + this.hr.ToString();
            }
            else if (this.pTank != null)
            { ss = ss + "DRes: " + this.vr.ToString() + " " + this.pTank.theCounter.sDebugName; }
            return ss;
        }
    }
}
