/*
 * Collects the DisplayResult entries for one fire action and plays them back later. The
 * constructor appends itself to a shared list and takes its position there as its ID. The
 * setBulletInfo methods add results, set TargetHex and re-arm the not-animated flag. AnimateDamage
 * plays each result once, passing its index, and the bIs properties report whether any held result
 * has a given outcome.
 */
using System.Collections.Generic;
using UnityEngine;



public class DisplayContainer
{
    [HideInInspector]
    public MGBullet MGBullet;
    [HideInInspector]
    public ShellFollowLine ShellFollowLine;
    /// <summary>
    /// Seconds that DebugBulletShell accumulates before it begins logging.
    /// </summary>
    private float fTimesNotFinished;
    private int m_nID;
    private List<DisplayContainer> aDisplayContainer;
    private World world;
    public Hex TargetHex;

    public void DebugBulletShell()
    {
        // For the first ten seconds of calls, this only adds frame time and returns. After that,
        // each call logs whichever carrier, bullet or shell line, is still set.
        if (fTimesNotFinished < 10) { fTimesNotFinished = fTimesNotFinished + Time.deltaTime; return; }
        if (MGBullet == null && ShellFollowLine == null)
        {
            if (TargetHex != null)
                Debug.Log("No carrrier " + TargetHex.sName + " " + sName);
            else Debug.Log("No carrrier Null " + sName);
        }
        else
        {
            if (TargetHex != null)
            {
                if (MGBullet != null) Debug.Log("MGBullet carrrier " + TargetHex.sName + " " + sName);
                if (ShellFollowLine != null) Debug.Log("ShellFollowLine carrrier " + TargetHex.sName + " " + sName);
            }
        }
    }

    /// <summary>
    /// True after AnimateDamage or SetToHasAnimated, and also when no results exist. Adding a
    /// result afterwards makes it false again.
    /// </summary>
    public bool bHasAnimated
    {
        get
        {
            return (!m_bHasNotAnimated || aDisplayResults.Count == 0);
        }
    }
    /// <summary>
    /// Results are kept in the order they were added, and that order supplies the index passed to
    /// each result's AnimateDamage.
    /// </summary>
    private List<DisplayResult> aDisplayResults = new List<DisplayResult>();
    private bool m_bHasNotAnimated = true;
    private string sDebug = "";

    /// <summary>
    /// True when any result has neither an infantry nor a vehicle outcome. Every hex-only result
    /// qualifies, because those results keep ir at NotShow and vr at undefined.
    /// </summary>
    public bool bIsNotShown()
    {
        foreach (DisplayResult dr in aDisplayResults)
        {

            if (dr.bNotShown)
            {
                return true;
            }
        }
        return false;
    }


    public int nID { get { return m_nID; } }

    public string sName
    {
        get
        {
            string s = "";
            if (TargetHex != null)
            {
                // Gives a header line followed by one line per result. Hex results add empty
                // lines, because their sName is empty.
                s = TargetHex.sName + " Dcont (ID:" + m_nID.ToString() + ") Count " + this.aDisplayResults.Count.ToString() + System.Environment.NewLine;
            }
            else
            {
                s = "Null Dcont (ID:" + m_nID.ToString() + ") Count " + this.aDisplayResults.Count.ToString() + System.Environment.NewLine;
            }

            foreach (DisplayResult dr in aDisplayResults)
            {
                s = s + dr.sName + System.Environment.NewLine;
            }
            return s;
        }
    }

    /// <summary>
    /// Needs a non-null list and world. For example, a list already holding two containers gives
    /// this one ID 2. sDebug keeps the phase and turn at the time of creation.
    /// </summary>
    public DisplayContainer(List<DisplayContainer> _aDisplayContainer, World _world)
    {
        world = _world;
        this.sDebug = world.sPhase + " " + world.nAktuelTurn.ToString();
        this.aDisplayContainer = _aDisplayContainer;
        this.m_nID = aDisplayContainer.Count;
        this.aDisplayContainer.Add(this);
    }



    /// <summary>
    /// is called at the right time in the BG Animation
    /// </summary>
    public void AnimateDamage()
    {
        // Runs once per arming. A second call does nothing until a setBulletInfo call adds a
        // result. Each result also keeps its own flag, so on re-arming only the newly added
        // results animate.
        if (this.m_bHasNotAnimated)
        {
            for (int i = 0; i < aDisplayResults.Count; i++)
            {
                aDisplayResults[i].AnimateDamage(i);
            }
            this.m_bHasNotAnimated = false;
        }
    }

    /// <summary>
    /// Marks the container as played without animating anything. A later AnimateDamage then does
    /// nothing unless a new result is added.
    /// </summary>
    public void SetToHasAnimated()
    {
        this.m_bHasNotAnimated = false;
    }

    public void DebugLog()
    {
        Debug.Log(this.sDebug + " ---------");
        for (int i = 0; i < aDisplayResults.Count; i++)
        {
            aDisplayResults[i].DebugLog(i);
        }
    }

    /// <summary>
    /// Like the other bIs properties, this is true as soon as any result matches. Infantry outcomes
    /// are read from ir and vehicle outcomes from vr.
    /// </summary>
    public bool bIsPin
    {
        get
        {
            foreach (DisplayResult dr in aDisplayResults)
            {
                if (dr.ir == Types.IFTResult.Pins) return true;
            }
            return false;
        }
    }
    public bool bIsBroken
    {
        get
        {
            foreach (DisplayResult dr in aDisplayResults)
            {
                // All four broken variants count, including the ELR ones.
                if (dr.ir == Types.IFTResult.Breaks
                    || dr.ir == Types.IFTResult.BreaksELR
                    || dr.ir == Types.IFTResult.KedBrokenELR
                    || dr.ir == Types.IFTResult.WoundsBrokenELR)
                    return true;
            }
            return false;
        }
    }
    public bool bIsKIA
    {
        get
        {
            foreach (DisplayResult dr in aDisplayResults)
            {
                if (dr.ir == Types.IFTResult.KIAed)
                    return true;
            }
            return false;
        }
    }

    public bool bIsWreck
    {
        get
        {
            foreach (DisplayResult dr in aDisplayResults)
            {
                if (dr.vr == Types.VehicleStatusResult.BurningWreck
                    || dr.vr == Types.VehicleStatusResult.Wreck)
                    return true;
            }
            return false;
        }
    }

    public bool bIsRicochet
    {
        get
        {
            foreach (DisplayResult dr in aDisplayResults)
            {
                if (dr.vr == Types.VehicleStatusResult.Ricochet)
                    return true;
            }
            return false;
        }
    }
    public bool bIsDud
    {
        get
        {
            foreach (DisplayResult dr in aDisplayResults)
            {
                if (dr.vr == Types.VehicleStatusResult.Dud)
                    return true;
            }
            return false;
        }
    }
    public bool bIsMiss
    {
        get
        {
            foreach (DisplayResult dr in aDisplayResults)
            {
                if (dr.vr == Types.VehicleStatusResult.Miss
                    || dr.vr == Types.VehicleStatusResult.MissWall
                    || dr.vr == Types.VehicleStatusResult.MissWater)
                    return true;
            }
            return false;
        }
    }

    public DisplayResult setBulletInfo_For_Infantry(pInfantry pInfantry, Types.IFTResult ir, Types.HeadOfBattleResult hr, Types.IFT_Source iFT_Source, bool bCriticalHit, int _nCVP)
    {
        DisplayResult dr = new DisplayResult(pInfantry, ir, hr, iFT_Source, bCriticalHit, _nCVP);
        // TargetHex becomes the counter's current hex and overwrites any earlier target. The
        // camera flag set here is removed when this result animates.
        this.TargetHex = pInfantry.theCounter.actualCounterHex;
        world.AICam.SetTargetFlag(pInfantry.theCounter);
        m_bHasNotAnimated = true;
        this.aDisplayResults.Add(dr);
        return dr;
    }

    public DisplayResult setBulletInfo_For_Tank(pTank pTank
        , Types.VehicleStatusResult _vr, bool _bCrewSurvives, bool _bPassengerSurvives, bool _bRidersSurvives,
            bool _bMustCloseHatch, bool _bWreck, bool _bBurningWreck, bool _bGunMalfunction, bool _bGunDestroid, bool _bImmobilized, bool bTurretHit, bool bCriticalHit,
            Types.VehicleSource vehicleSource, int _nCVP)
    {
        DisplayResult dr = new DisplayResult(pTank, _vr, _bCrewSurvives, _bPassengerSurvives, _bRidersSurvives, _bMustCloseHatch, _bWreck, _bBurningWreck, _bGunMalfunction, _bGunDestroid, _bImmobilized, bTurretHit, bCriticalHit, vehicleSource, _nCVP);
        this.TargetHex = pTank.theCounter.actualCounterHex;
        world.AICam.SetTargetFlag(pTank.theCounter);
        m_bHasNotAnimated = true;
        this.aDisplayResults.Add(dr);
        if(world.bDebugDisplayResult)Debug.Log("setBulletInfo_For_Tank " + dr.sName + " " + this.sName);
        return dr;
    }

    public DisplayResult setBulletInfo_For_Hex(Hex h, bool _bSmokeDamge, bool _bFireDamage, bool _bBuildingDamage, bool _bIsSmokeMiss, bool _bIsDC_thrown)
    {
        this.TargetHex = h;
        m_bHasNotAnimated = true;
        // Hex results set no camera flag.
        DisplayResult dr = new DisplayResult(h, _bSmokeDamge, _bFireDamage, _bBuildingDamage, _bIsSmokeMiss, _bIsDC_thrown);
        this.aDisplayResults.Add(dr);
        return dr;
    }
}
