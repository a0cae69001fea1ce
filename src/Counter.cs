/*
 * Represents one game piece: either infantry backed by a pInfantry component or a vehicle or gun
 * backed by a pTank component. Most questions are forwarded to whichever component init_Infantry
 * or Init_Tank created, by branching on m_bIsInfantry and m_bIsVehicle. It holds the per-turn
 * state for movement points, fire steps, concealment, HIP, gun manning, loading, acquisition and
 * armor facing, and the Refit methods reset that state at phase and turn starts. Movement runs
 * SpreadMovementPoints, then getPath, then MoveTo, all through the Ring built at init. Side
 * membership lives in the owner's aCounters, the world's side lists and the hex lists, which
 * Capture, MannedByCrew and KillCounter keep in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Implements IComparable on nCompare so that lists of counters can be sorted by that score with
/// List.Sort.
/// </summary>
public class Counter : MonoBehaviour, System.IComparable<Counter>
{
   /// <summary>
   /// Gates the extra "PRE" and "POST" movement logs in MoveTo. The log for a negative MP cost is
   /// written whatever this flag holds.
   /// </summary>
   private bool bDebugMove = false;

    [HideInInspector]
    public int nCompare;

    public int CompareTo(Counter that)
    {
      // Compares that against this rather than this against that, so sorting puts the highest
      // nCompare first; values 3, 7 and 5 sort as 7, 5, 3.
      return that.nCompare.CompareTo(this.nCompare);
    }



    #region Vehicle Audio

    /// <summary>
    /// Only vehicles react. For an infantry counter the call does nothing.
    /// </summary>
    public void AudioStopAllsounds()
    {
        if (m_bIsVehicle)
        {
            pTank.AudioStopAllSounds();
        }
    }

    /// <summary>
    /// Vehicles activate the tank audio object. Any other counter is treated as infantry and goes
    /// to pInfantry.
    /// </summary>
    public void ActivateAudio()
    {
        if (m_bIsVehicle)
        {
            pTank.tankAudio.Activate();
        }
        else
        {
            pInfantry.ActivateAudio();
        }

    }
    #endregion


    /// <summary>
    /// Set once in init_Infantry, mapped from InfantrySize, or in Init_Tank, taken from the vehicle
    /// input values. bIsMMC, bIsLeader, bIsSMC, bIsHero and bIsSniper all compare against it.
    /// </summary>
    private Types.UnitType m_unitType;

    public Types.UnitType unitType
    {
        get
        {
            return m_unitType;
        }
    }

    #region FireInstructions

    /// <summary>
    /// Infantry doctrine starts at AllFire. Change_Infantry_Doctrin steps it through a three-value
    /// cycle.
    /// </summary>
    private Types.DoctrineType m_Infantry_DoctrineType = Types.DoctrineType.AllFire;
  
    /// <summary>
    /// Plain stored flag. The class only exposes it through bFireDoctrineAllowsFire and never
    /// derives it from the doctrine fields.
    /// </summary>
    private bool m_bFireDoctrineAllowsFire;
    public bool bFireDoctrineAllowsFire
    {
        get
        {
            return m_bFireDoctrineAllowsFire;
        }
        set
        {
            m_bFireDoctrineAllowsFire = value;
        }
    }
    //infantry garded
    public Types.DoctrineType Infantry_DoctrineType
    {
        set
        {
            m_Infantry_DoctrineType = value;
        }
        get
        {
            return m_Infantry_DoctrineType;
        }
    }
    /// <summary>
    /// Cycles AllFire to FFMO_Fire to CeaseFire and back to AllFire. Any other enum value matches
    /// no case and stays as it is.
    /// </summary>
    public void Change_Infantry_Doctrin()
    {
        switch (m_Infantry_DoctrineType)
        {
            case Types.DoctrineType.AllFire:
                m_Infantry_DoctrineType = Types.DoctrineType.FFMO_Fire;
                break;

            case Types.DoctrineType.FFMO_Fire:
                m_Infantry_DoctrineType = Types.DoctrineType.CeaseFire;
                break;

            case Types.DoctrineType.CeaseFire:
                m_Infantry_DoctrineType = Types.DoctrineType.AllFire;
                break;
        }
    }

   // vehicle guns
   private Types.DoctrineType m_Weapon_0_DoctrineType = Types.DoctrineType.AllFire;
    /// <summary>
    /// Each of the five vehicle weapon slots, 0 to 4, keeps its own doctrine, starting at AllFire,
    /// with the same three-step cycle as infantry.
    /// </summary>
    public Types.DoctrineType Weapon_0_DoctrineType
    {
        set
        {
            m_Weapon_0_DoctrineType = value;
        }
        get
        {
            return m_Weapon_0_DoctrineType;
        }

    }
    /// <summary>
    /// Same AllFire, FFMO_Fire, CeaseFire cycle, applied to slot 0.
    /// </summary>
    public void Change_Weapon_0_Doctrin()
    {
        switch (m_Weapon_0_DoctrineType)
        {
            case Types.DoctrineType.AllFire:
                m_Weapon_0_DoctrineType = Types.DoctrineType.FFMO_Fire;
                break;

            case Types.DoctrineType.FFMO_Fire:
                m_Weapon_0_DoctrineType = Types.DoctrineType.CeaseFire;
                break;

            case Types.DoctrineType.CeaseFire:
                m_Weapon_0_DoctrineType = Types.DoctrineType.AllFire;
                break;
        }
    }
   
    private Types.DoctrineType m_Weapon_1_DoctrineType = Types.DoctrineType.AllFire;
    public Types.DoctrineType Weapon_1_DoctrineType
    {
        set
        {
            m_Weapon_1_DoctrineType = value;
        }
        get
        {
            return m_Weapon_1_DoctrineType;
        }
    }
    /// <summary>
    /// Same three-step cycle, applied to slot 1.
    /// </summary>
    public void Change_Weapon_1_Doctrin()
    {
        switch (m_Weapon_1_DoctrineType)
        {
            case Types.DoctrineType.AllFire:
                m_Weapon_1_DoctrineType = Types.DoctrineType.FFMO_Fire;
                break;

            case Types.DoctrineType.FFMO_Fire:
                m_Weapon_1_DoctrineType = Types.DoctrineType.CeaseFire;
                break;

            case Types.DoctrineType.CeaseFire:
                m_Weapon_1_DoctrineType = Types.DoctrineType.AllFire;
                break;
        }
    }

   
    private Types.DoctrineType m_Weapon_2_DoctrineType = Types.DoctrineType.AllFire;
    public Types.DoctrineType Weapon_2_DoctrineType
    {
        set
        {
            m_Weapon_2_DoctrineType = value;
        }
        get
        {
            return m_Weapon_2_DoctrineType;
        }
    }
    /// <summary>
    /// Same three-step cycle, applied to slot 2.
    /// </summary>
    public void Change_Weapon_2_Doctrin()
    {
        switch (m_Weapon_2_DoctrineType)
        {
            case Types.DoctrineType.AllFire:
                m_Weapon_2_DoctrineType = Types.DoctrineType.FFMO_Fire;
                break;

            case Types.DoctrineType.FFMO_Fire:
                m_Weapon_2_DoctrineType = Types.DoctrineType.CeaseFire;
                break;

            case Types.DoctrineType.CeaseFire:
                m_Weapon_2_DoctrineType = Types.DoctrineType.AllFire;
                break;
        }
    }

    
    private Types.DoctrineType m_Weapon_3_DoctrineType = Types.DoctrineType.AllFire;
    public Types.DoctrineType Weapon_3_DoctrineType
    {
        set
        {
            m_Weapon_3_DoctrineType = value;
        }
        get
        {
            return m_Weapon_3_DoctrineType;
        }
    }
    /// <summary>
    /// Same three-step cycle, applied to slot 3.
    /// </summary>
    public void Change_Weapon_3_Doctrin()
    {
        switch (m_Weapon_3_DoctrineType)
        {
            case Types.DoctrineType.AllFire:
                m_Weapon_3_DoctrineType = Types.DoctrineType.FFMO_Fire;
                break;

            case Types.DoctrineType.FFMO_Fire:
                m_Weapon_3_DoctrineType = Types.DoctrineType.CeaseFire;
                break;

            case Types.DoctrineType.CeaseFire:
                m_Weapon_3_DoctrineType = Types.DoctrineType.AllFire;
                break;
        }
    }

    private Types.DoctrineType m_Weapon_4_DoctrineType = Types.DoctrineType.AllFire;
    public Types.DoctrineType Weapon_4_DoctrineType
    {
        set
        {
            m_Weapon_4_DoctrineType = value;
        }
        get
        {
            return m_Weapon_4_DoctrineType;
        }
    }
    /// <summary>
    /// Same three-step cycle, applied to slot 4.
    /// </summary>
    public void Change_Weapon_4_Doctrin()
    {
        switch (m_Weapon_4_DoctrineType)
        {
            case Types.DoctrineType.AllFire:
                m_Weapon_4_DoctrineType = Types.DoctrineType.FFMO_Fire;
                break;

            case Types.DoctrineType.FFMO_Fire:
                m_Weapon_4_DoctrineType = Types.DoctrineType.CeaseFire;
                break;

            case Types.DoctrineType.CeaseFire:
                m_Weapon_4_DoctrineType = Types.DoctrineType.AllFire;
                break;
        }
    }
    /// <summary>
    /// Calls pTank without the m_bIsVehicle check used elsewhere, so it may only be called on
    /// vehicle counters. The same holds for the three forwarding methods below.
    /// </summary>
    public int nNumberOfTankWeapons()
    {
        return pTank.nNumberOfTankWeapons();
    }
    public string GetWeaponNameForDoctrine(int nWeaponNumber)
    {
        return pTank.GetWeaponNameForDoctrine(nWeaponNumber);
    }
    public Types.WeaponType getWeaponType(int nWeaponNumber)
    {
        return pTank.getWeaponType(nWeaponNumber);
    }
    public bool bCanRepair(Types.WeaponType t)
    {
        return pTank.bCanRepair(t);
    }

    public bool bMalfunctionNotDestroid(Types.WeaponType t)
    {
        return pTank.bMalfunctionNotDestroid(t);
    }
    /// <summary>
    /// pTank makes the repair attempt and reports through actionType which outcome to show. A
    /// result flyer is then created at the counter's hex to display that outcome, and pTank's
    /// success flag is returned.
    /// </summary>
    public bool bTryRepair ( Types.WeaponType t)
    {
        Types.WeaponActionType actionType = Types.WeaponActionType.Undefinde;
        bool bIsOk = pTank.bTryRepair(t, ref actionType);
        // Filled by CreateResultFlyer and handed on to FlyToTarget.
        int nFlyerCountCounter = 0;
        ResultFlyer rf = world.CreateResultFlyer(actualCounterHex, ref nFlyerCountCounter);
        rf.FlyToTarget(actionType, t, this, actualCounterHex.center, nFlyerCountCounter);
        // Status is refreshed after the flyer is spawned, whether the repair worked or not.
        SetStatus("Try Repair");
        return bIsOk;
    }
    /// <summary>
    /// Each repairable weapon type is tried in a fixed order: MA, AAMG, TMG, BMG, RMG. Every
    /// attempt gets its own flyer, and the results are discarded.
    /// </summary>
    public void bTryRepairAll()
    {
        if (m_bIsVehicle)
        {
            if (pTank.bCanRepair(Types.WeaponType.MA))
            {
                bTryRepair(Types.WeaponType.MA);
            }
            if (pTank.bCanRepair(Types.WeaponType.AAMG))
            {
                bTryRepair(Types.WeaponType.AAMG);
            }
            if (pTank.bCanRepair(Types.WeaponType.TMG))
            {
                bTryRepair(Types.WeaponType.TMG);
            }
            if (pTank.bCanRepair(Types.WeaponType.BMG))
            {
                bTryRepair(Types.WeaponType.BMG);
            }
            if (pTank.bCanRepair(Types.WeaponType.RMG))
            {
                bTryRepair(Types.WeaponType.RMG);
            }
        }
        else
        {
          // Infantry repair only runs when pInfantry says a repair is possible. Counters that are
          // neither vehicle nor infantry do nothing here.
          if (m_bIsInfantry&&pInfantry.bCanRepair)
            { 
                pInfantry.TryRepair();
            }
        }

    }

    #endregion


    #region Counter Info

    [Space]
    [Header("Other")]
    public Transform HullTransform;
    /// <summary>
    /// Parent transform under which init_Infantry places the instantiated pInfantry.
    /// </summary>
    public Transform HullInfantry;

    /// <summary>
    /// For vehicles this is the tank's own transform. For infantry it is the first soldier's
    /// transform, so it moves with the lead figure rather than the counter object.
    /// </summary>
    public Transform PositionTransform
    {
        get
        {
            if (m_bIsVehicle)
            {
                return pTank.transform;
            }
            else
            {
                return  pInfantry.FirstSoldierPositionTransform;
            }
        }
    } 
    
    
    private int m_nFlagPoint;
    public int nFlagPoint
    {
        get
        {
            return m_nFlagPoint;
        }
        set
        {
            m_nFlagPoint = value;
        }
    }

    /// <summary>
    /// Builds a readable label for logs. Vehicles show their name, plus the crew's label when the
    /// gun is manned and " Wreck" when KIAed. Infantry show display name, key, status and ID, plus
    /// the leader name and the vehicle they are loaded in. The hex name, or "x.x.x" without a hex,
    /// is always appended.
    /// </summary>
    public string sDebugName
    {
        get
        {
            string s = "";
            if (m_bIsVehicle)
            {
                s = sName + " ";
                if (bIsGun)
                {
                    if (bIsMannedByCrew)
                        s += m_cMannedByCrew.sDebugName;
                }

                if (pTank.bIsKIAed)
                    s += " Wreck";
            }
            else
            {
                s = sDisplayName + " " + pInfantry.sKey + " " + pInfantry.InfantryStatus.ToString() + " (" + nID.ToString() + ")";
                if (bIsLeader)
                {
                    s += pInfantry.sLeaderName;
                }

                if (bIsLoadedInVehicle)
                {
                    // Recurses into the carrying vehicle's label, so the vehicle's hex name also
                    // appears.
                    s += "Loaded " + TheVehicleLoadedIn.sDebugName;
                }
            }
            // Uses the property, so a loaded counter reports the hex of its vehicle.
            if (actualCounterHex != null)
                s += " " + actualCounterHex.sName;
            else
                s += "x.x.x";

            return s;
        }
    }

    public string sNameSprite
    {
        get
        {
            // The symbol string comes entirely from sGetFlagSymbol for this counter.
            return myFunctions.Functions.sGetFlagSymbol(this);
        }
    }

    [HideInInspector]
    public string sName;
    [HideInInspector]
    public string sDisplayName;
    [HideInInspector]
    public World world;
    
    /// <summary>
    /// Assigned by getFreeID right after the counter is added to its side list, so the numbering
    /// per side starts at 1.
    /// </summary>
    private int nID;
    public int ID
    {
        get
        {
            return nID;
        }
    }

    /// <summary>
    /// init_Infantry matches this against each setup small weapon's sLoadingID to decide which
    /// weapons the unit picks up.
    /// </summary>
    private string m_sLoadingID;

    public string sLoadingID
    {
        get
        {
            return m_sLoadingID;
        }
        set
        {
            m_sLoadingID = value;
        }

    }

    [HideInInspector]
    public Hunter Hunter;

    // fraction

    private Types.Fraction m_Fraction;
    /// <summary>
    /// Fraction at init time. Capture, manning and KillCounter never change it, and ShowCVPs uses
    /// it so that victory points go to the side that first owned the counter.
    /// </summary>
    private Types.Fraction m_Original_Fraction;
    [HideInInspector]
    public Types.Nationality m_Nationality;

    /// <summary>
    /// Only flips the fraction field and drops the counter from its owner's list. m_owningPlayer
    /// stays set, and the world side lists and the hex lists are left as they are.
    /// </summary>
    public void SetFractionNeutral()
    {
        m_Fraction = Types.Fraction.Neutral;
        if (owningPlayer.aCounters.Contains(this))
        {
            owningPlayer.aCounters.Remove(this);
        }
    }

   
    public Types.Fraction Fraction 
    {
        get
        {
            return m_Fraction;
        }
    }

    /// <summary>
    /// True at init when the owner is CPU (infantry also when the owner is networked). Capture
    /// inverts it, MannedByCrew copies it from the new owner, and scenario edit clears it for
    /// infantry.
    /// </summary>
    private bool m_bIsEnemy = false;
    public bool bIsEnemy
    {
        get
        {
            return m_bIsEnemy;
        }
    }
    public bool bIsTuTarget
    {

        get
        {
            // Only vehicles can be a TU target; infantry short-circuits before pTank is read.
            return m_bIsVehicle && pTank.bIsTuTarget;
        }
    }

    /// <summary>
    /// Running total of MPs spent, increased in MoveTo. RefitAtStartOfTurn resets it only for
    /// infantry, and bCanUnLoad feeds it into the quarters calculation.
    /// </summary>
    private int m_nUsedMPs;
    public int nUsedMPs
    {
        get
        {
            return m_nUsedMPs;
        }
    }

    // capture
    public void Capture(Types.Fraction AttackerFraction)
    {
        // The counter leaves the hex first and is added back at the end, so the hex files it under
        // the new fraction's list rather than the old one.
        actualCounterHex.RemoveCounter(this);

        // Switches owners list to list, then takes fraction and nationality from the new owner. It
        // reads pTank without a check, so only vehicles can be captured.
        m_owningPlayer.aCounters.Remove(this);
        m_owningPlayer = world.getPlayer(AttackerFraction);
        m_owningPlayer.aCounters.Add(this);
        m_Fraction = AttackerFraction;
        m_Nationality = m_owningPlayer.m_Nationality;

        // A captured counter only gets a Hunter when the new owner is CPU. A Hunter built for a
        // former CPU owner is kept.
        if (m_owningPlayer.bCPU)
          this.Hunter = new Hunter(this);
         
        theRing.SetCounter(this);

        // Inverted rather than read from the new owner, so each capture flips the flag once.
        m_bIsEnemy = !m_bIsEnemy;

        pTank.bWasCaptured = true;
        pTank.ChangeNation(m_Nationality);

        actualCounterHex.AddCounter(this);
        SetStatus("Capture");
    }

    public bool bCanBeCaptured()
    {

        // Capture is possible only when no friendly infantry of the current fraction shares the
        // hex and the tank itself allows it.
        return !actualCounterHex.bHasFriendlyInfantry(m_Fraction) && pTank.bCanBeCaptured;
    }

    // owningPlayer

    public bool bInexperienced
    {
        get
        {
            return pInfantry.bInexperienced;
        }
    }


    /// <summary>
    /// Set in the init methods from the fraction and changed only by Capture and MannedByCrew.
    /// </summary>
    private gamePlayer m_owningPlayer;
    public gamePlayer owningPlayer
    {
        get
        {
            return m_owningPlayer;
        }
    }
    public bool bCPU
    {
        get
        {
            // No null guard, so this needs an init method to have run.
            return m_owningPlayer.bCPU;
        }
    }

    // leader

    public bool bIsMMC
    {
        get
        {
            return m_unitType == Types.UnitType.MMC;
        }
    }


    public bool bIsLeader
    {

        get
        {
            return m_unitType == Types.UnitType.Leader;
        }
    }

    /// <summary>
    /// Infantry take the leader DRM from pInfantry; every other counter reports 0.
    /// </summary>
    public int nLeaderDRM
    {
        get
        {

            if (m_bIsInfantry)
            {

                return pInfantry.nLeaderDRM;
            }
            else
            {
                return 0;
            }
        }
    }

    public bool bIsSMC
    {
        get
        {
            // Single-man counters are heroes, leaders and snipers; squads, half squads and crews
            // are MMC.
            return m_unitType == Types.UnitType.Hero || m_unitType == Types.UnitType.Leader || m_unitType == Types.UnitType.Sniper;
        }
    }

    public bool bIsHero
    {
        get
        {
            return m_unitType == Types.UnitType.Hero;
        }
    }

    
    // sniper

    public bool bIsSniper
    {
        get
        {
            return m_unitType == Types.UnitType.Sniper;
        }
    }
    /// <summary>
    /// Same pattern as nLeaderDRM: 0 for anything that is not infantry.
    /// </summary>
    public int nSniperDRM
    {
        get
        {

            if (m_bIsInfantry)
            {

                return pInfantry.nSniperDRM;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// +1 only for a wounded infantry counter that is not MMC, so only wounded leaders, heroes and
    /// snipers get it.
    /// </summary>
    public int nWoundedDRM
    {
        get
        {

            if (m_bIsInfantry && !bIsMMC && pInfantry.bIsWounded)
            {

                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    // infantry

    public bool bIsSquad
    {
        get
        {
            // Each infantry subtype check short-circuits on m_bIsInfantry, so vehicles answer
            // false without touching pInfantry.
            return m_bIsInfantry && pInfantry.bIsSquad;
        }
    }

    public bool bIsHalfSquad
    {
        get
        {
            // Reads pInfantry.bIsHalfSquadCrew.
            return m_bIsInfantry && pInfantry.bIsHalfSquadCrew;
        }
    }
    public bool bIsCrew
    {
        get
        {
            return m_bIsInfantry && pInfantry.bIsCrew;
        }
    }
    public bool bIsInfantry
    {
        get
        {
            return m_bIsInfantry;
        }
    }

    // vehicle
    public bool bIsVehicle
    {
        get
        {
            return m_bIsVehicle;
        }
    }
    /// <summary>
    /// True for vehicles that are not guns; trucks and tanks pass, guns do not.
    /// </summary>
    public bool bIsVehicleNotGun
    {
        get
        {
            return m_bIsVehicle && !pTank.bIsGun;
        }
    }

    public bool bIsLC
    {
        get
        {
            return m_bIsVehicle && pTank.bIsLC;
        }
    }
    public bool bIsVehicleMortar
    {
        get
        {
            // Uses bIsGun, which already includes the vehicle test, before asking pTank about the
            // mortar.
            return m_bIsVehicle && !bIsGun && pTank.bIsVehicleMortar;
        }
    }

    /// <summary>
    /// True for a vehicle that carries passengers or has its hatch open. Infantry always get false.
    /// </summary>
    public bool bHasPRC
    {
        get
        {
            if (m_bIsVehicle )
            {
                if (pTank.bHasLoadedPassengers || bHatchIsOpen)
                {
                    return true;
                }
            }
            return false;

        }
    }
    

    public bool bHasLoadedPassengers
    {
        get
        {
            if (m_bIsVehicle && pTank.bHasLoadedPassengers)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// 0 unless a vehicle reports loaded passengers; only then is pTank asked for the count.
    /// </summary>
    public int nLoadedPassengers
    {
        get
        {
            if (m_bIsVehicle && pTank.bHasLoadedPassengers)
            {
                return pTank.nLoadedPassengers;
            }
            return 0;
        }
    }

    // weapons 
    public bool bHasSmallWeapons
    {
        get
        {
            if (m_bIsInfantry && pInfantry.bHasSmallWeapons)
            {
                return true;
            }
            return false;
        }
    }
    public bool bHasLATW
    {
        get
        {
            if (m_bIsInfantry && pInfantry.bHasLATW)
            {
                return true;
            }
            return false;
        }
    }
    public bool bCanFirerLATW
    {
        get
        {
            // Needs all three: infantry, carrying a LATW, and able to fire it.
            if (m_bIsInfantry && pInfantry.bHasLATW && pInfantry.bCanFireLATW)
            {
                return true;
            }
            return false;
        }

    }
    public bool bCanFirerLATW_ATR_only
    {
        get
        {
            // Adds a fourth condition to bCanFirerLATW: the LATW may only fire in ATR mode.
            if (m_bIsInfantry && pInfantry.bHasLATW && pInfantry.bCanFireLATW && pInfantry.bCanFirerLATW_ATR_only)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Reads pInfantry without an infantry check, so it is for infantry only. It returns null when
    /// the unit carries no LATW, otherwise pInfantry's pick for the range.
    /// </summary>
    public pSmallWeapon getBestLATW(int nRange)
    {
        if (!pInfantry.bHasLATW)
        {
            return null;
        }
        return pInfantry.getBestLATW(nRange);
    }

    public bool bHasFT
    {
        get
        {
            if (m_bIsInfantry)
            {
                return pInfantry.bHasFT;
            }
            else
            {
                // Anything that is not infantry is sent to pTank, so a vehicle flamethrower counts
                // as well.
                return pTank.bHasFT;
            }
           
        }
    }
    /// <summary>
    /// Infantry may use a flamethrower only when not pinned, carrying one, and allowed to fire it.
    /// Vehicles may use it while it has not yet fired this turn.
    /// </summary>
    public bool bCanFire_FT
    {
        get
        {
            if (m_bIsInfantry)
            {
                if (!bIsPinned && pInfantry.bHasFT && pInfantry.bCanFireFT)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (pTank.bHasFT && !pTank.bHas_Fired_FT)
                {
                    return true;
                }
                return false;
            }
        }

    }
    /// <summary>
    /// Same precondition as getBestLATW: infantry only, null when no FT is carried.
    /// </summary>
    public pSmallWeapon getBestFT(int nRange)
    {
        if (!pInfantry.bHasFT)
        {
            return null;
        }
        return pInfantry.getBestFT(nRange);
    }

    public bool bHasDC
    {
        get
        {
           
            return m_bIsInfantry && pInfantry.bHasDC;
            
        }
    }
    /// <summary>
    /// Demolition charges are infantry only, and a pinned unit cannot use one.
    /// </summary>
    public bool bCanFire_DC
    {
        get
        {
            if (m_bIsInfantry)
            {
                if (!bIsPinned && pInfantry.bHasDC && pInfantry.bCanFireDC)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

    }
    /// <summary>
    /// Infantry only; null when no DC is carried.
    /// </summary>
    public pSmallWeapon getBestDC(int nRange)
    {
        if (!pInfantry.bHasDC)
        {
            return null;
        }
        return pInfantry.getBestDC(nRange);
    }

    /// <summary>
    /// Infantry carrying a mortar that pInfantry allows to fire smoke at this range.
    /// </summary>
    public bool bCanFirerMTR_Smoke(int nRange)
    {
        if (m_bIsInfantry && pInfantry.bHasMTR && pInfantry.bCanFireMTR_Smoke(nRange))
        {
            return true;
        }
        return false;
    }


    public bool bHasMTR
    {
        get
        {
            if (m_bIsInfantry && pInfantry.bHasMTR)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Same test as the smoke variant, for normal mortar fire.
    /// </summary>
    public bool bCanFirerMTR(int nRange)
    {
        if (m_bIsInfantry && pInfantry.bHasMTR && pInfantry.bCanFireMTR(nRange))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike getBestLATW, this checks first for infantry and then that a mortar can fire at this
    /// range, returning null at either stop.
    /// </summary>
    public pSmallWeapon getBestMTR(int nRange)
    {
        if (!bIsInfantry)
        {
            return null;
        }
        if (!pInfantry.bCanFireMTR(nRange))
        {
            return null;
        }

        return pInfantry.getBestMTR(nRange);
    }

    /// <summary>
    /// Returns pInfantry's pick-up result. On success, if this is not a recombine and the unit
    /// already entered a new hex this turn, all MPs and the leader bonus are zeroed, so picking up
    /// after moving ends movement.
    /// </summary>
    public bool PickUpFromGround(pSmallWeapon sw, Hex h, bool bReCombine)
    {
        if (pInfantry.PickUpFromGround(sw, h))
        {
            if (!bReCombine)
            {
                if (m_bHasMovedToNewHex)
                {
                    m_MovementPointsLeft = 0;
                    m_LeaderBonusMovementPointsLeft = 0;
                }
            }
            return true;
        }
        return false;
    }

    // Armor
    public bool bUnArmored
    {
        get
        {
            // Only vehicles can be unarmored by this test; infantry return false.
            if (m_bIsVehicle && pTank.bUnArmored)
            {

                return true;
            }

            return false;
        }
    }

    // otherProperties
    private bool m_bIsInfantry;
    /// <summary>
    /// Exactly one of these two flags is set by an init method. Many properties branch on one of
    /// them and treat the else branch as the other kind without checking.
    /// </summary>
    private bool m_bIsVehicle;

    [HideInInspector]
    public pInfantry pInfantry;
    [HideInInspector]
    public pTank pTank;

    #endregion

    #region MovementValues

    /// <summary>
    /// Set by MoveTo after a move ending in a stop action. SpreadMovementPoints then subtracts the
    /// 2-point start cost from the next reachable area.
    /// </summary>
    private bool m_bWasMoveToStop;
    /// <summary>
    /// Set together with m_bWasMoveToStop for unload-stop actions. SpreadMovementPoints then also
    /// takes one quarter off and clears the flag.
    /// </summary>
    private bool m_bWasMoveToStopUnload;
   
    // Leader
    bool m_bLeaderMovementBonus;
    /// <summary>
    /// Granted by getLeaderMovementBonusPPmalus when a qualifying leader shares the hex. Firing,
    /// breaking and the refits clear it.
    /// </summary>
    public bool bLeaderMovementBonus
    {
        get
        {
            return m_bLeaderMovementBonus;
        }
    }
    // Running
    bool m_bIsRunning;
    /// <summary>
    /// Set by MoveTo for a first RunInfantry move, or by SetToIsRunning. RefitAtStartOfTurn moves
    /// it into m_bWasRunningLastTurn.
    /// </summary>
    public bool bIsRunning
    {
        get
        {
            return m_bIsRunning;
        }
    }
    /// <summary>
    /// Running and walking exclude each other, so setting one clears the other.
    /// </summary>
    public void SetToIsRunning()
    {
        m_bIsRunning = true;
        m_bIsWalking = false;
    }

    /// <summary>
    /// Set by MoveTo for a first MoveInfantry move; cleared at the start of each turn.
    /// </summary>
    bool m_bIsWalking;
    public bool bIsWalking
    {
        get
        {
            return m_bIsWalking;
        }
    }

    /// <summary>
    /// Set for the active player in RefitAtStartOfTurn from the previous turn's running flag. It
    /// blocks bCanRun for this turn.
    /// </summary>
    bool m_bWasRunningLastTurn;
    public bool bWasRunningLastTurn
    {
        get
        {
            return m_bWasRunningLastTurn;
        }
    }


    /// <summary>
    /// A unit cannot run when it ran last turn, has already walked, is loaded, or has unloaded this
    /// turn.
    /// </summary>
    public bool bCanRun
    {
        get
        {
           
            if (m_bWasRunningLastTurn)
            {
                return false;
            }
            if (m_bIsWalking || m_bIsLoaded || m_bHasUnLoaded)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Walking is only blocked once the unit is running.
    /// </summary>
    public bool bCanWalk
    {
        get
        {
            return !m_bIsRunning;
        }

    }
    //bpv
    private int m_nBaseValue;
    /// <summary>
    /// BPV from the infantry or vehicle input values. calc_BVP_Vehicle and calc_BVP_Infantry adjust
    /// it further.
    /// </summary>
    public int nBaseValue
    {
        get
        {
            return m_nBaseValue;
        }
    }

    public bool bAssaultFire
    {
        get
        {
            // Assault fire is an infantry property from pInfantry; vehicles get false.
            return m_bIsInfantry && pInfantry.bAssaultFire;
        }
    }

    public bool bIsGun
    {
        get
        {
            return m_bIsVehicle && pTank.bIsGun;
        }
    }

    public bool bIsAFV
    {
        get
        {
            return m_bIsVehicle && pTank.bIsAFV;
        }
    }

    public bool bQSU
    {
        get
        {
            // Only guns can be QSU; every other counter is false before pTank is read.
            if (!bIsGun)
            {
                return false;
            }
            return pTank.bQSU;
        }
    }
    public bool bIsLimbered
    {
        get
        {
            if (!bIsGun)
            {
                return false;
            }
            return pTank.bIsLimbered;
        }
    }

    /// <summary>
    /// A QSU gun can always be pushed. Any other gun must be limbered and its crew must have MPs
    /// left. This reads theCrewMannedBy, so a limbered gun without a crew cannot be tested.
    /// </summary>
    public bool bCanBePushed
    {
        get
        {
            if (!bIsGun)
            {
                return false;
            }
            if (bQSU)
            {
                return true;
            }
            if (bIsLimbered && theCrewMannedBy.m_MovementPointsLeft > 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Checked in order: QSU never blocks, then having fired this turn, being unlimbered, or a crew
    /// with 0 MPs each block. This reads the crew without a null check.
    /// </summary>
    public bool bIsGunCanNotBePushed
    {
        get
        {
            if (!bIsGun)
            {
                return false;
            }

            if (bQSU)
            {
                return false;
            }
            if (m_bFiredThisTurn)
            {
                return true;
            }
            if (!bIsLimbered)
            {
                return true;
            }
            if (theCrewMannedBy.m_MovementPointsLeft == 0)
            {
                return true;
            }
            return false;
        }
    }

    public bool bEmplaced
    {
        get
        {
            return m_bIsVehicle && pTank.bEmplaced;
        }
    }
    #endregion

    /// <summary>
    /// Kept as a two-way link: the crew's m_cMannedGun points to the gun and the gun's
    /// m_cMannedByCrew points back. Crew_ManGun and Crew_UnManGun set and clear both sides.
    /// </summary>
    private Counter m_cMannedGun;
    private Counter m_cMannedByCrew;

    public bool bIsUnMannedGun
    {
        get
        {
            // A gun with no crew link is unmanned; every other counter answers false.
            if (bIsGun)
            {
                if (m_cMannedByCrew == null)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool bIsManningGun
    {
        get
        {
            return m_cMannedGun != null;
        }
    }

    public Counter theGunManned
    {
        get
        {
            return m_cMannedGun;
        }
    }

    public bool bIsMannedByCrew
    {
        get
        {
            return m_cMannedByCrew != null;
        }
    }
    public Counter theCrewMannedBy
    {
        get
        {
            return m_cMannedByCrew;
        }
    }
    /// <summary>
    /// Restores a counter from a saved SetupPosition. Infantry get status, running, concealment,
    /// HIP, labor and Ti back, and are killed again if KIAed. Vehicles get HIP, door,
    /// immobilization, concealment, wreck state, captured nationality, acquisition, ammo, limber
    /// state and sandbags back.
    /// </summary>
    public void SetUpCounter(SetupPosition sp)
    {
        if (bIsInfantry)
        {
            pInfantry.SetUpInfantry(sp);
            m_bIsRunning = sp.bWasRunning;
            m_bConcealed = sp.bConcealed;
            // HIP also sets m_bConcealed, so a HIP setup ends concealed whatever sp.bConcealed
            // held.
            if (sp.bIsHIP)
            {
                HIP();
            }
            m_nLaborStatus = sp.nLaborStatus;
            m_bIsTi = sp.bIsTi;
            
            // bIsKIAed reads pInfantry, which SetUpInfantry has already updated, so a dead unit is
            // removed through the normal kill path.
            if (bIsKIAed)
            {
                KillCounter();
            }
        }
        else if (bIsVehicle)
        {
            // Vehicles get the HIP flag directly, without the hiding visuals that HIP() would
            // apply.
            m_bHIP = sp.bIsHIP;
            pTank.SetUpTank(sp);
            if (sp.bDoorRampOpen)
            {
                pTank.OpenCloseDoor();
            }
            if (sp.bIsImmobilized)
            {
                // Immobilization is stored as 0 MPs, which makes bIsImmobilized true for a
                // non-gun.
                m_MovementPoints = 0;
            }
            m_bConcealed = sp.bConcealed;
            // A wreck is killed and never reaches the capture test in the else branch.
            if (sp.bIsWreck || sp.bIsBurningWreck)
            {
                KillCounter();
            }
            else if (sp.Nationality != pTank.vehicleValuesInput.Nationality)
            {
                Capture(myFunctions.Functions.getFraction(sp.Nationality));
                if (world.bIsMe)
                {
                    Debug.Log("capture on SetupCounter " + sName);
                }
            }
           
           


            // Restores acquisition. When the save says the hex was acquired twice, both memory
            // slots point at it, so nGetAquiredDRM returns -2 for that hex.
            hLastTarget = sp.hAquiredHex;

            if (sp.bHasAquiredTwice)
            {
                hLastLastTarget = sp.hAquiredHex;
            }
            pTank.SetAmmoStatus(sp);
            if (sp.bIslimbered)
            {
                pTank.LimberUnlimber();
            }
            // Sandbags are shown only for emplaced vehicles that are not wrecks. Every other case
            // hides them.
            if (!sp.bIsWreck)
            {

                if (sp.bIsEmplaced)
                {
                    pTank.ShowSandBags();
                }
                else
                {
                    pTank.HideSandBags();
                }
            }else
            {
                pTank.HideSandBags();
            }


        }
    }

    // gun manning

    public void Crew_ManGun(Counter cGun)
    {

        // Needs a gun and an infantry crew; any other pairing only logs an error. The crew's
        // soldiers are hidden, since the gun model now shows the crew.
        if (cGun.bIsGun && bIsInfantry)
        {
            m_cMannedGun = cGun;
            // Sets the gun's side of the link, which also moves the gun into the crew's fraction
            // and player.
            cGun.MannedByCrew(this);
            HideTankOrSoldiers();
        }
        else
        {
            Debug.LogError("ManGun " + cGun.sName + " " + sName);
        }
    }
    public void Crew_UnManGun()
    {
        // Before the gun is released it loses concealment and Ti. unMannedByCrew then makes it
        // neutral, and the crew's own soldiers are shown again unless HIP.
        if (bIsInfantry && m_cMannedGun != null && m_cMannedGun.bIsGun)
        {
            m_cMannedGun.m_bConcealed = false;
            m_cMannedGun.Un_Ti();

            m_cMannedGun.unMannedByCrew();
            m_cMannedGun = null;
            ShowTankOrSoldiers();
        }
        else
        {
            Debug.LogError("unManGun " + sName);
        }
    }

    public void MannedByCrew(Counter cCrew)
    {
        // Moves an existing gun to the crew's side. It is taken off its hex first so that
        // AddCounter at the end files it under the new fraction.
        if (bIsGun && cCrew.bIsInfantry)
        {
            m_cMannedByCrew = cCrew;
            if (actualCounterHex != null)
            {
                actualCounterHex.RemoveCounter(this);
            }
            else
            {
                Debug.LogError("no actualCounterHex in KillCounter " + sDebugName);
            }

            m_Fraction = cCrew.m_Fraction;
            m_Nationality = cCrew.m_Nationality;

            // Owner change: the gun moves between the two players' lists, the Ring gets the new
            // owner, and the enemy flag is copied from that owner.
            if (m_owningPlayer != cCrew.owningPlayer)
            {
                m_owningPlayer.aCounters.Remove(this);
                m_owningPlayer = cCrew.owningPlayer;
                m_owningPlayer.aCounters.Add(this);
                theRing.SetCounter(this);

                m_bIsEnemy = m_owningPlayer.bIsEnemy;
            }
            // Covers a gun re-manned by its previous owner. unMannedByCrew removed it from
            // aCounters but kept m_owningPlayer, so the branch above is skipped and the gun must
            // be re-added here.
            if (!m_owningPlayer.aCounters.Contains(this))
            {
                m_owningPlayer.aCounters.Add(this);
            }
            // The gun leaves the world's neutral list that unMannedByCrew or unMannedBySetup
            // placed it in.
            world.aNeutralCounters.Remove(this);

            // Fire ability is refreshed before the gun is added back to the hex under its new
            // side.
            actualCounterHex.AdjustCanFire(this);
            pTank.ShowTank();
            pTank.ShowCrewAndDrivers();
            actualCounterHex.AddCounter(this);
            pTank.FlagTank.SetStatus("MannedBy ");
        }
        else
        {
            Debug.LogError("MannedBy " + cCrew.sName + " " + sName);
        }
    }

    public void unMannedByCrew()
    {
        // Needs a gun currently linked to an infantry crew. The gun leaves the hex while it still
        // has its old fraction, and every hex forgets its area data for this gun.
        if (bIsGun && m_cMannedByCrew != null && m_cMannedByCrew.bIsInfantry)
        {
            m_cMannedByCrew = null;

            if (actualCounterHex != null)
            {
                actualCounterHex.RemoveCounter(this);
            }
            else
            {
                Debug.LogError("no actualCounterHex in KillCounter " + sDebugName);
            }


            foreach (Hex testHex in world.HexFieldStra.getAllHex(true))
            {
                testHex.ResetAreaInfo(this);
            }

            // Runs after the gun is detached, so a manned gun that has just lost its crew no
            // longer counts for its side.
            world.checkForLastCounter();

            // m_owningPlayer is left pointing at the old owner. Only the list membership and the
            // fraction change.
            m_owningPlayer.aCounters.Remove(this);
            m_Fraction = Types.Fraction.Neutral;
            world.aNeutralCounters.Add(this);
            // Added back to the hex after the fraction became Neutral, so the hex files it as
            // neutral.
            actualCounterHex.AddCounter(this);

            pTank.FlagTank.SetStatus("UnmannedBy ");
            pTank.HideCrewAndDrivers();
        }
        else
        {
            Debug.LogError("unMannedBy " + sName);
        }
    }

    
    public void unMannedBySetup()
    {
        // Setup counterpart of unMannedByCrew, used for a gun that is already unmanned. It makes
        // the gun neutral the same way but does not call checkForLastCounter.
        if (bIsUnMannedGun)
        {

            m_cMannedByCrew = null;

            if (actualCounterHex != null)
            {
                actualCounterHex.RemoveCounter(this);
            }
            else
            {
                Debug.LogError("no actualCounterHex in unMannedBySetup " + sDebugName);
            }


            foreach (Hex testHex in world.HexFieldStra.getAllHex(true))
            {
                testHex.ResetAreaInfo(this);
            }

            m_owningPlayer.aCounters.Remove(this);
            m_Fraction = Types.Fraction.Neutral;
            world.aNeutralCounters.Add(this);

            actualCounterHex.AddCounter(this);


            pTank.FlagTank.SetStatus("UnmannedBy");
            pTank.HideCrewAndDrivers();

        }
        else
        {
            Debug.LogError("unMannedBy " + sName);
        }
    }

    /// <summary>
    /// Starts at 3 until SetELR runs, which init_Infantry does right after the fraction is known.
    /// </summary>
    private int m_nELR = 3;

    public int nELR
    {
        get
        {
            return m_nELR;
        }
    }

    /// <summary>
    /// ELR is 6 minus the scenario fatigue of the counter's side, for fatigue 1 to 5: fatigue 2
    /// gives ELR 4. A neutral counter only logs, and any fatigue outside 1 to 5 leaves the current
    /// ELR.
    /// </summary>
    public void SetELR()
    {
        int _Fatigue = 0;
        if (m_Fraction == Types.Fraction.Axis)
        {
            _Fatigue = world.ScenarioLoader.nScenario_Axis_Fatigue;

        }else if (m_Fraction == Types.Fraction.Allied)
        {
            _Fatigue = world.ScenarioLoader.nScenario_Allied_Fatigue;
        }else
        {
            Debug.LogError("Neutral in Set ELR");
        }

        switch(_Fatigue)
        {
            case 1:
                m_nELR = 5;
                break;
            case 2:
                m_nELR = 4;
                break;
            case 3:
                m_nELR = 3;
                break;
            case 4:
                m_nELR = 2;
                break;
            case 5:
                m_nELR = 1;
                break;
        }
    }


    /// <summary>
    /// Range 0 to 2. Set_Ti raises it for MMC that cannot enter, and TakeInfantryDamage resets it
    /// to 0.
    /// </summary>
    private int m_nLaborStatus = 0;

    public int nLaborStatus
    {
        get
        {

            return m_nLaborStatus;

        }
        set
        {
            m_nLaborStatus = value;

        }
    }

    private bool m_bIsTi;
    public bool bIsTi
    {
        get
        {
            return m_bIsTi;

        }
        set
        {
            m_bIsTi = value;

        }
    }
    /// <summary>
    /// KIAed counters are ignored. Otherwise Ti counts as having moved, and all fire steps are used
    /// up for this turn.
    /// </summary>
    public void Set_Ti(bool bStopped, bool bCanNotEnter)
    {
        if(bIsKIAed)
        {
            return;
        }
        m_bIsTi = true;
        m_bMovedThisTurn = true;

        if (bCanNotEnter)
        {
            // Only MMC build labor: 0 becomes 1 becomes 2, and it stays at 2 after that.
            if (bIsMMC)
            {
                m_nLaborStatus += 1;
                if (m_nLaborStatus > 2)
                {
                    m_nLaborStatus = 2;
                }
            }
        }

       
        if (m_bIsVehicle)
        {
            m_bFiredThisTurn = true;
            pTank.SetGunTi();
        }
        else
        {
            // Both fire steps are marked used, so bHas_Final_Fired and the fire checks treat the
            // infantry as done for the turn.
            m_bHas_FirstFired = true;
            m_bHas_SubS_FirstFired = true;
            m_bFiredThisTurn = true;
        }

        SetStatus("Set_Ti");
    }

    /// <summary>
    /// Zeros regular and leader bonus MPs. It does not touch the Ti flag.
    /// </summary>
    public void SetTiStopped()
    {
        
        m_MovementPointsLeft = 0;
        m_LeaderBonusMovementPointsLeft = 0;

    }
    

    /// <summary>
    /// A crew leaving Ti also clears Ti on the gun it mans. The gun mans nothing, so the call goes
    /// only one level deep. The flag is cleared whether or not it was set.
    /// </summary>
    public void Un_Ti()
    {
        if (m_bIsTi)
        {
            if (bIsManningGun)
            {
                theGunManned.Un_Ti();
                SetStatus("Un_Ti");
            }
        }
       
        m_bIsTi = false;
    }

    private bool m_bHIP;
    public bool bHIP
    {
        get
        {
            return m_bHIP;
        }
    }

    /// <summary>
    /// HIP always conceals as well. Infantry also hide the hex's infantry position marker when the
    /// hex has one.
    /// </summary>
    public void HIP()
    {
        m_bHIP = true;
        m_bConcealed = true;
        if (m_bIsVehicle)
        {
            pTank.HideTank();
        }
        else
        {
            if (actualCounterHex.InfantryPositionHex != null)
            {
                actualCounterHex.InfantryPositionHex.Hide();
            }
            pInfantry.HideSoldiers();
        }
        SetStatus("HIP");
    }
    /// <summary>
    /// The crew and its gun unHIP each other, but each clears its own flag before calling across,
    /// so the bHIP test on the other side stops the loop after one step.
    /// </summary>
    public void unHIP()
    {
        m_bHIP = false;
        m_bConcealed = false;

        if (m_bIsVehicle)
        {
            pTank.ShowTank();
        
            if (bIsGun)
            {
                pTank.ShowCammoNet();
            }
            if(bIsMannedByCrew)
            {
                if(m_cMannedByCrew.bHIP)
                {
                    m_cMannedByCrew.unHIP();
                }
            }
        }
        else
        {
            // A crew manning a gun reveals the gun rather than its own soldiers, since the crew is
            // drawn with the gun.
            if (bIsManningGun)
            {
                m_cMannedGun.unHIP();
            }
            else
            {
                pInfantry.ShowSoldiers();

            }
        }

        // In woods or building hexes the infantry position marker comes back once any Allied or
        // Axis counter is in the hex.
        if (m_actualCounterHex.bWoodsOrBuildingForPositionHex)
        {
            if ((m_actualCounterHex.aAlliedCounter.Count + m_actualCounterHex.aAxisCounter.Count) > 0)
            {
                m_actualCounterHex.InfantryPositionHex.Show();
            }
        }
        SetStatus("HIP");
    }

    // concealed

    private  bool m_bConcealed = false;
    /// <summary>
    /// Cleared by firing, by being seen during moves, by unHIP and ConcealmentLoss; gained through
    /// ConcealmentGain or HIP.
    /// </summary>
    public bool bConcealed
    {
        get
        {
            return m_bConcealed;
        }
    }

    /// <summary>
    /// A gun and its crew share concealment. This counter's flag is cleared before calling across,
    /// so the partner's bConcealed test stops the recursion after one hop.
    /// </summary>
    public void ConcealmentLoss()
    {
        m_bConcealed = false;
        if (bIsMannedByCrew)
        {
            if (theCrewMannedBy.bConcealed)
            {
                theCrewMannedBy.ConcealmentLoss();
            }
        }
        if (bIsManningGun)
        {
            if (theGunManned.bConcealed)
            {
                theGunManned.ConcealmentLoss();
            }
        }
    }

    /// <summary>
    /// Broken, desperate, stunned or shocked units never gain concealment. A unit in a hex no enemy
    /// can see gains it. In the Rally phase, being seen also clears it.
    /// </summary>
    public void ConcealmentGain()
    {
        if (!bIsBroken_OR_Desperate_OR_StunShock)
        {
            if (!actualCounterHex.bEnemy_CanSeeAt(m_Fraction))
            {
                m_bConcealed = true;
                SetStatus("ConcealmentGain");
            }
            else if (world.Phase == Types.Phase.RallyPhase)
            {
                m_bConcealed = false;
            }
        }
    }

    /// <summary>
    /// Does nothing unless concealed. Non-snipers always lose concealment on fire. Snipers lose it
    /// in the open terrains listed, otherwise on a coin flip from getRandomBool.
    /// </summary>
    private void DeConcealInfantryOnFire()
    {
        if (!m_bConcealed)
        {
            return;
        }
        if (bIsSniper)
        {
            switch (actualCounterHex.terrainType)
            {

                case Types.TerrainType.Clear:
                case Types.TerrainType.PlowedField:
                case Types.TerrainType.Sangar:
                case Types.TerrainType.Beach:
                case Types.TerrainType.Hamada:
                    m_bConcealed = false;
                    break;
            }
            if (m_bConcealed)
            {
                if (myFunctions.Functions.getRandomBool())
                {
                    m_bConcealed = false;
                }
            }
        }
        else
        {
            m_bConcealed = false;
        }
    }

    #region MovementAndFiringAbility
    // vehicle

    // movement

    Types.RoutDirectionType m_routDirectionType;
    /// <summary>
    /// Set by Rout to the way the target was found: Rout, Faraway, Anywhere or LowCrawll. It stays
    /// undefined when no target was picked.
    /// </summary>
    public Types.RoutDirectionType routDirectionType
    {
        get
        {
            return m_routDirectionType;
        }
    }


    /// <summary>
    /// The movement type the Ring uses when spreading the reachable area. The refits switch it to
    /// AdvanceType, Rout switches it to its own types, and MoveTo reads it.
    /// </summary>
    private Types.MovementType m_MovementType = Types.MovementType.InfantryType;

    public int nMovementPointsLeft
    {
        get
        {
            return m_MovementPointsLeft;
        }
    }

    private bool m_bCanAdvance;
    public bool bCanAdvance
    {
        get
        {
            // Advancing also needs MPs left; RefitAtStartOfAdvancePhase sets the flag.
            return m_bCanAdvance&&m_MovementPointsLeft>0;
        }
    }
    
    /// <summary>
    /// One quarter of the doubled vehicle MPs, rounded up: 13 MPs give 26 and ceil(6.5) = 7. Only
    /// Init_Tank sets it, so it is 0 for infantry.
    /// </summary>
    private int m_OneQuarterMovementPoints;
    /// <summary>
    /// The largest infantry load or unload spend already charged to this vehicle. A larger spend is
    /// charged again in full, a smaller one costs nothing.
    /// </summary>
    private int m_nMaxMpsInfantrySpendOnLoadUnLoad = 0;
    /// <summary>
    /// Full allowance, kept at twice the nominal value: Init_Tank doubles vehicle MPs, infantry get
    /// 8 or 12, and one MP costs 2 in ExpendOneMP.
    /// </summary>
    private int m_MovementPoints = 0;
    /// <summary>
    /// What is left of the allowance this turn. MoveTo, the Expend methods and the refits change
    /// it.
    /// </summary>
    private int m_MovementPointsLeft;
    /// <summary>
    /// Extra MPs from a leader, set to 4 and used up 2 at a time by MoveTo when regular MPs go
    /// negative.
    /// </summary>
    private int m_LeaderBonusMovementPointsLeft = 0;
    /// <summary>
    /// MP cost of carrying too much, worked out by the PP malus methods and cleared after each
    /// MoveTo.
    /// </summary>
    private int m_PP_MovementPointsMalus = 0;
    /// <summary>
    /// MPs the last getPath would leave at its target. It starts at -1, meaning no path, and MoveTo
    /// and SetToGrounded read it.
    /// </summary>
    private int m_lastMPsLeft = -1;

    private bool m_bMovedThisTurn;

    /// <summary>
    /// Cleared by the refits and by SetToHasNotFirstFired; set by any movement, load, Ti or
    /// passenger MP spend.
    /// </summary>
    public bool bMovedThisTurn
    {
        get
        {
            return m_bMovedThisTurn;
        }
    }

    private bool m_bHandled_Hatch_This_Phase;
    public bool bHandled_Hatch_This_Phase
    {
        get
        {
            return m_bHandled_Hatch_This_Phase;
        }
    }
    /// <summary>
    /// Outside the Advance phase, a vehicle whose hatch differs from its state at the start of the
    /// phase is marked as having used its hatch action.
    /// </summary>
    public void HandleLastVehicleHatch()
    {
        if (world.Phase == Types.Phase.AdvancePhase)
        {
            return;
        }
        if (bIsVehicle && bHasHatch)
        {
            if (m_bHatch_open_at_start_of_Phase != bHatchIsOpen)
            {
                m_bHandled_Hatch_This_Phase = true;
            }
        }
    }
    /// <summary>
    /// Captured by the start-of-turn and advance refits so HandleLastVehicleHatch can see a change.
    /// </summary>
    private bool m_bHatch_open_at_start_of_Phase;

    private bool m_bHasMovedToNewHex;
    public bool bHasMovedToNewHex
    {
        get
        {
            return m_bHasMovedToNewHex;
        }
    }
    public void SetToHasMoved()
    {
        m_bMovedThisTurn = true;
    }
    /// <summary>
    /// Entering a new hex carries over to the vehicle's passengers and their small weapons, and to
    /// the unit's own small weapons. Acquisition is dropped, since it belongs to the old position.
    /// </summary>
    public void SetToHasMovedToNewHex()
    {
        m_bHasMovedToNewHex = true;
        if (bHasLoadedPassengers)
        {
            foreach(Counter c in pTank.aPassengersCounter)
            {
                c.SetToHasMovedToNewHex();
                c.pInfantry.Set_SmallWeapons_ToHasMovedToNewHex();
            }
        }

        if (m_bIsInfantry)
        {
            if (pInfantry.bHasSmallWeapons)
            {

                pInfantry.Set_SmallWeapons_ToHasMovedToNewHex();
            }
        }
        DeAquireTartget();
    }


    public bool bIsImmobilized
    {
        get
        {
           
            // Reads pTank, so vehicles only. A non-gun with 0 MPs counts as immobilized; guns
            // never do.
            return !pTank.bIsGun && m_MovementPoints == 0;
        }
    }

    /// <summary>
    /// Restores the doubled MPs from the vehicle input values when immobilized; otherwise sets 0.
    /// </summary>
    public void ToggleImmobilized()
    {
        
        if (bIsImmobilized)
        {
            m_MovementPoints = pTank.vehicleValuesInput.MPs * 2;
        }
        else
        {
            m_MovementPoints = 0;
        }
    }

    private bool m_bGrounded;
    public bool bIsGrounded
    {
        get
        {
            return m_bGrounded;
        }
    }

    /// <summary>
    /// Grounds the vehicle and zeroes its MPs either way. The return value depends on whether the
    /// MPs left from the last path reach a quarter: with 26 MPs the threshold is (int)6.5 = 6, so 8
    /// left gives MoveStopUnload and 5 gives MoveVehicleAndStop.
    /// </summary>
    public Types.ActionType SetToGrounded()
    {
        if (m_lastMPsLeft >= (int)(m_MovementPoints / 4.0f))
        {
            m_bGrounded = true;
            m_MovementPoints = 0;
            m_lastMPsLeft = 0;
            return Types.ActionType.MoveStopUnload;
        }
        m_bGrounded = true;
        m_MovementPoints = 0;
        m_lastMPsLeft = 0;
        return Types.ActionType.MoveVehicleAndStop;

    }
    //firing
    public bool bHasFired_All_Not_MA_Weapons
    {
        // Vehicles only; the answer comes from pTank.
        get
        {
            return m_bIsVehicle && pTank.bHasFired_All_Not_MA_Weapons;
        }
    }
    public bool bMustIntensive_Fire_MA
    {
        get
        {
            // Vehicles only; true when pTank requires the MA to use intensive fire.
            return m_bIsVehicle && pTank.bMustIntensive_Fire_MA;
        }
    }

    // fire
    private bool m_bFiredThisTurn;
    /// <summary>
    /// Whether any fire happened this turn. It is separate from the two fire-step flags below.
    /// </summary>
    public bool bFiredThisTurn
    {
        get
        {
            return m_bFiredThisTurn;
        }
    }

    /// <summary>
    /// The up to two small weapons that fired this phase. Infantry_SetToHasFiredThisTurn fills them
    /// and then marks all other small weapons as fired.
    /// </summary>
    private pSmallWeapon m_pSW_Fired_1;
    private pSmallWeapon m_pSW_Fired_2;

    private bool m_bHas_FirstFired;
    /// <summary>
    /// Two-step fire tracking: the first fire sets this flag and the next sets
    /// m_bHas_SubS_FirstFired. With both set, infantry cannot use inherent firepower any more.
    /// </summary>
    public bool bHas_FirstFired
    {
        get
        {
            return m_bHas_FirstFired;
        }
    }

    private bool m_bHas_SubS_FirstFired;
    public bool bHas_SubS_FirstFired
    {
        get
        {
            return m_bHas_SubS_FirstFired;
        }
    }
    /// <summary>
    /// For infantry, any small weapon still able to fire (FT, MG, LATW, or MTR probed at range 4)
    /// keeps the unit from being done. Otherwise leaders are done; snipers are done once they
    /// fired, are pinned or moved to a new hex; other units need both fire steps used. Vehicles use
    /// pTank's all-weapons test.
    /// </summary>
    public bool bHas_Final_Fired
    {
        get
        {
            if (m_bIsVehicle)
            {

                return pTank.bHasFired_All_Weapons;
            }
            else
            {

                if (pInfantry.bHasSmallWeapons)
                {
                    if (pInfantry.bCanFireFT || pInfantry.bCanFireMG || pInfantry.bCanFireLATW || pInfantry.bCanFireMTR(4))
                    {
                        return false;
                    }
                }
                


                if (bIsLeader)
                {
                    return true;
                }
                if (bIsSniper)
                {
                    if (m_bHas_FirstFired || bIsPinned)
                    {
                        return true;
                    }
                }

                if (bIsSniper && m_bHasMovedToNewHex)
                {
                    return true;
                }
                
                return m_bHas_FirstFired && m_bHas_SubS_FirstFired;
            }
        }
    }

    /// <summary>
    /// Same as bHas_Final_Fired without the FT and sniper rules; a leader counts as done as soon as
    /// no MG, LATW or MTR can fire.
    /// </summary>
    public bool bHasFired_All_Weapons_NotIntensive
    {
        get
        {
            if (m_bIsVehicle)
            {
                return pTank.bHasFired_All_Weapons_NotIntensive;
            }
            else
            {

                if (pInfantry.bHasSmallWeapons)
                {
                    if (pInfantry.bCanFireMG || pInfantry.bCanFireLATW || pInfantry.bCanFireMTR(4))
                    {
                        return false;
                    }
                }

                return m_bHas_FirstFired && m_bHas_SubS_FirstFired || bIsLeader;
            }
        }
    }
    /// <summary>
    /// IFT-only test: only an MG or FT that can still fire keeps the unit from being done.
    /// </summary>
    public bool bHas_Final_Fired_IFT
    {
        get
        {
            if (m_bIsVehicle)
            {

                return pTank.bHasFired_All_Weapons;
            }
            else
            {

                if (pInfantry.bHasSmallWeapons)
                {
                    if (pInfantry.bCanFireMG || pInfantry.bCanFireFT)
                    {
                        return false;
                    }
                }
                
                return m_bHas_FirstFired && m_bHas_SubS_FirstFired || bIsLeader;
            }
        }
    }

    //Ti
    public bool bCanFireForColor
    {
        get
        {
            // First fire used and not broken, and either the second step is still open or the unit
            // fired this turn.
            return m_bHas_FirstFired && !bIsBroken_OR_Desperate_OR_StunShock && (!m_bHas_SubS_FirstFired || m_bFiredThisTurn);
        }
    }


    public bool bHas_FirstFired_Can_SubS_Fired
    {
        get
        {


            // True exactly when the first step is used and the subsequent first fire step is still
            // open for an unbroken unit.
            if (m_bHas_FirstFired && !bIsBroken_OR_Desperate_OR_StunShock && !m_bHas_SubS_FirstFired)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Clears both fire steps, the fired small weapon slots and the moved flag. m_bFiredThisTurn is
    /// kept.
    /// </summary>
    public void SetToHasNotFirstFired()
    {
         m_bHas_FirstFired =false;
         m_bHas_SubS_FirstFired = false;
         m_pSW_Fired_1 = null;
         m_pSW_Fired_2 = null;
         m_bMovedThisTurn = false;
    }

    /// <summary>
    /// Vehicles only: marks moved, fired and first fire together.
    /// </summary>
    public void Vehicle_SetToHas_FirstFired_ThisTurn()
    {
        if (m_bIsVehicle)
        {
            m_bMovedThisTurn = true;
            m_bFiredThisTurn = true;
            m_bHas_FirstFired = true;
        }
    }
    /// <summary>
    /// Concealment is lost on any fire outside the Advance phase. Both branches then mark all fire
    /// steps and end all movement, leader bonus and advance for the turn.
    /// </summary>
    public void SetToHasFiredThisTurn_AndStopMovment()
    {
        if (world.Phase != Types.Phase.AdvancePhase)
        {
            m_bConcealed = false;
        }
        if (m_bIsVehicle)
        {
            m_bFiredThisTurn = true;
            m_bHas_FirstFired = true;
            m_bHas_SubS_FirstFired = true;

            m_MovementPointsLeft = 0;
            m_bLeaderMovementBonus = false;
            m_LeaderBonusMovementPointsLeft = 0;
            m_bCanAdvance = false;
        }
        else
        {
            m_bHas_FirstFired = true;
            m_bHas_SubS_FirstFired = true;
            m_bFiredThisTurn = true;
            m_MovementPointsLeft = 0;
            m_bLeaderMovementBonus = false;
            m_LeaderBonusMovementPointsLeft = 0;
            m_bCanAdvance = false;
        }

    }

    /// <summary>
    /// Loses concealment in any phase. Vehicles only record the first fire step. For infantry,
    /// inherent firepower moves one step forward: the first call sets first fire, a later call sets
    /// subsequent fire. The action type then decides whether the weapon use consumes more.
    /// </summary>
    public void SetToHas_First_FiredThisTurn(int _nSWsUsed, Types.ActionType actionType, bool bFireInherentFP)
    {
        DeConcealInfantryOnFire();
        if (m_bIsVehicle)
        {
            m_bHas_FirstFired = true;

        }
        else
        {


            m_bFiredThisTurn = true;
            // Snapshot taken before inherent fire changes the flags, so the default case can tell
            // whether the unit had fired before this call.
            bool bHadFirstFired = m_bHas_FirstFired;
            if (bFireInherentFP)
            {
                if (m_bHas_FirstFired)
                {
                    m_bHas_SubS_FirstFired = true;
                }
                m_bHas_FirstFired = true;
            }

            switch (actionType)
            {

                case Types.ActionType.Fire_MG:
                    // A squad is only fully spent when it used two small weapons. Smaller units
                    // use the first step when the weapon fires and record the closest known enemy
                    // range.
                    if (bIsSquad)
                    {
                        if (_nSWsUsed == 2)
                        {
                            m_bHas_FirstFired = true;
                            m_bHas_SubS_FirstFired = true;
                            m_bFiredThisTurn = true;
                        }
                    }
                    else
                    {
                        if (!m_bHas_FirstFired)
                        {
                            m_bHas_FirstFired = true;
                            getClosestKnownEnemyRange();
                        }
                    }
                    break;
                case Types.ActionType.Fire_LATW:
                case Types.ActionType.Fire_LATW_OutDoor:
                case Types.ActionType.Fire_MTR:
                case Types.ActionType.Fire_FT_Infantry:
                    if (bIsSquad)
                    {
                        if (_nSWsUsed == 2)
                        {
                            m_bHas_FirstFired = true;
                            m_bHas_SubS_FirstFired = true;
                            m_bFiredThisTurn = true;
                        }
                    }
                    else
                    {
                        if (!m_bHas_FirstFired)
                        {
                            m_bHas_FirstFired = true;
                            getClosestKnownEnemyRange();
                        }
                    }
                    break;
                // Sniper fire does not change the fire steps here; Infantry_SetToHasFiredThisTurn
                // handles snipers.
                case Types.ActionType.Fire_Sniper:
                    break;
                default:
                    // First inherent fire with a default action: first step set and the enemy
                    // range recorded. The next call sets the second step, because bHadFirstFired
                    // is then true.
                    if (!bHadFirstFired)
                    {
                        m_bHas_FirstFired = true;
                        getClosestKnownEnemyRange();
                    }
                    else
                    {
                        m_bHas_SubS_FirstFired = true;
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// A firing leader loses all movement, leader bonus and advance, and is marked as fired. The
    /// fire steps are left alone.
    /// </summary>
    public void Leader_SetToHasFiredThisTurn()
    {
        m_MovementPointsLeft = 0;
        m_bLeaderMovementBonus = false;
        m_LeaderBonusMovementPointsLeft = 0;
        m_bCanAdvance = false;
        m_bFiredThisTurn = true;

    }

    /// <summary>
    /// Central bookkeeping after infantry fire. It ends movement, advances the fire steps, records
    /// which small weapons fired, and locks the rest once the unit has used its weapon allowance.
    /// Vehicles return right after deconcealment.
    /// </summary>
    public void Infantry_SetToHasFiredThisTurn(int nSWsUsed, Types.ActionType actionType, bool bFireInherentFP, pSmallWeapon pSW, List<pSmallWeapon> _aMGs, bool bISFirstFire)
    {

        if (world.Phase != Types.Phase.AdvancePhase)
        {
            DeConcealInfantryOnFire();
        }
        if (m_bIsVehicle)
        {
            return;
        }

        // Any fire, inherent or with a weapon, ends movement, leader bonus and advance for this
        // turn.
        if (bFireInherentFP || nSWsUsed > 0)
        {
            m_MovementPointsLeft = 0;
            m_bLeaderMovementBonus = false;
            m_LeaderBonusMovementPointsLeft = 0;
            m_bCanAdvance = false;
            m_bFiredThisTurn = true;
        }

        // A sniper's fire uses both steps at once, and the small weapon bookkeeping below is
        // skipped.
        if (actionType == Types.ActionType.Fire_Sniper && bIsSniper)
        {
            m_bFiredThisTurn = true;
            m_bHas_FirstFired = true;
            m_bHas_SubS_FirstFired = true;
            return;
        }

        if (bFireInherentFP)
        {
            // During first fire, inherent firepower moves one step forward and stores the closest
            // known enemy range. Outside first fire it uses both steps at once.
            if (bISFirstFire)
            {
                if (m_bHas_FirstFired)
                {
                    m_bHas_SubS_FirstFired = true;
                }

                m_bHas_FirstFired = true;
                getClosestKnownEnemyRange();
            }
            else
            {

                m_bHas_FirstFired = true;
                m_bHas_SubS_FirstFired = true;
            }
        }

        if (nSWsUsed > 0)
        {
            if (_aMGs != null && _aMGs.Count > 0)
            {
                // Fills the two slots from the MGs that just fired: two take both slots; one goes
                // to slot 1, or to slot 2 when a different weapon already holds slot 1.
                List<pSmallWeapon> aJustFired = pInfantry.getMGs_JustFired();
                if (aJustFired.Count == 2)
                {

                    m_pSW_Fired_1 = aJustFired[0];
                    m_pSW_Fired_2 = aJustFired[1];
                }
                else if (aJustFired.Count == 1)
                {
                    if (m_pSW_Fired_1 != null)
                    {
                        if (m_pSW_Fired_1 != aJustFired[0])
                        {
                            m_pSW_Fired_2 = aJustFired[0];
                        }

                    }
                    else
                    {
                        m_pSW_Fired_1 = aJustFired[0];
                    }
                }
            }
            else if (pSW != null)
            {
                // Same slot filling for a single named weapon: slot 1 if empty, otherwise slot 2
                // unless it is the same weapon.
                if (m_pSW_Fired_1 != null)
                {
                    if (m_pSW_Fired_1 != pSW)
                    {
                        m_pSW_Fired_2 = pSW;
                    }
                }
                else
                {
                    m_pSW_Fired_1 = pSW;
                }
            }


            // A squad locks its other small weapons only once two slots are filled; any other unit
            // locks them right away. Example: a squad with MGs A and B and a LATW C fires A, and
            // nothing is locked; it then fires B and C is locked.
            if ((bIsSquad && m_pSW_Fired_2 != null) || !bIsSquad)
            {
                if (_aMGs != null)
                {
                    // all other not fired

                    foreach (pSmallWeapon sw in pInfantry.GetSmallWeapons())
                    {
                        // Every weapon not in a fired slot is marked as fired, so it cannot fire
                        // later this phase.
                        if (sw != m_pSW_Fired_1 && sw != m_pSW_Fired_2)
                        {
                            sw.setWeaponsTo_Has_Fired();
                        }
                    }
                }

                if (pSW != null)
                {
                    foreach (pSmallWeapon sw in pInfantry.GetSmallWeapons())
                    {
                        if (sw != pSW && sw != m_pSW_Fired_1 && sw != m_pSW_Fired_2)
                        {
                            sw.setWeaponsTo_Has_Fired();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Filled by getClosestKnownEnemyRange at first fire. Get_Infantry_FirePowerAtRange uses it to
    /// limit subsequent first fire, and the FT, DC and MG calls receive it too.
    /// </summary>
    private int m_nClosestKnownEnemyRange;
    /// <summary>
    /// The smaller of the stored closest enemy range and the normal range: closest 5 with normal
    /// range 3 returns 3.
    /// </summary>
    public int nSubsquentFirstFireRange()
    {
        if (m_nClosestKnownEnemyRange > nNormalRange)
        {
            return nNormalRange;
        }
        return m_nClosestKnownEnemyRange;
    }
    /// <summary>
    /// Stores the hex's closest known enemy range for this fraction. It always returns true.
    /// </summary>
    public bool getClosestKnownEnemyRange()
    {
        m_nClosestKnownEnemyRange = actualCounterHex.getClosestKnownEnemyRange(m_Fraction);
        return true;
    }

    public bool bIsActivPassenger
    {
        get
        {
            // All three forward to world.activeCounter, the set of counters currently selected to
            // act.
            return world.activeCounter.bHasPassenger(this);
        }
    }

    public bool bIsActiv
    {
        get
        {
            return world.activeCounter.bHas(this);
        }
    }
    public bool bIsLeadCounter
    {
        get
        {
            return world.activeCounter.bIsLeadCounter(this);
        }
    }

    #endregion


    #region HexLocationInfos


    /// <summary>
    /// Null before first placement and while loaded; the actualCounterHex getter then falls back to
    /// the vehicle's hex.
    /// </summary>
    private Hex m_actualCounterHex = null;

    public Hex startGameHex;
    private float m_rotationDirection;
    /// <summary>
    /// Owns the reachable area and the current path. It is created in the init methods: range 9 for
    /// infantry, twice the doubled MPs for vehicles, capped by the hex field.
    /// </summary>
    private Ring theRing;

    public bool bIsLoadedInVehicle
    {
        get
        {
            return TheVehicleLoadedIn != null;
        }
    }

    public bool bIsRider
    {
        get
        {
            if (TheVehicleLoadedIn == null) return false;

            // Only loaded counters can be riders, and only when their vehicle reports loaded
            // riders.
            return TheVehicleLoadedIn.pTank.bHasLoadedRiders;
        }
    }

    /// <summary>
    /// 1-based position in the vehicle's passenger list, or 0 when absent. It dereferences
    /// TheVehicleLoadedIn, so the unit must be loaded.
    /// </summary>
    public int nNumberOfPassenger
    {
        get
        {
            int counter = 1;
            foreach (Counter c in TheVehicleLoadedIn.pTank.aPassengersCounter)
            {
                if (c == this)
                {
                    return counter;
                }

                counter++;
            }

            return 0;
        }
    }
    [HideInInspector]
    public Counter TheVehicleLoadedIn;

    public Hex actualCounterHex
    {
        get
        {
            // A loaded unit with no hex of its own reports its vehicle's hex. The setter only
            // writes the field.
            if (m_actualCounterHex == null)
            {
                if (TheVehicleLoadedIn != null)
                {
                    return TheVehicleLoadedIn.actualCounterHex;
                }
            }

            return m_actualCounterHex;
        }
        set
        {
            m_actualCounterHex = value;
        }
    }

    public bool bIsInWater
    {
        get
        {
            // Null-safe, unlike bIsInDeepWater below, which needs a hex.
            if (actualCounterHex != null)
            {
                return actualCounterHex.bIsInWater;
            }
            else return false;
        }
    }
    

    public bool bIsInDeepWater
    {
        get
        {
            return actualCounterHex.bIsInDeepWater;
        }
    }


    /// <summary>
    /// Set to 1 by both init methods; other code may overwrite it through the property.
    /// </summary>
    private int m_nTurnOfArrival;
    public int nTurnOfArrival
    {
        get
        {
            return m_nTurnOfArrival;
        }

        set
        {
            m_nTurnOfArrival = value;
        }
    }


    private bool m_bIsInMelee;


    /// <summary>
    /// Set by setCounterOnHex when enemies share the hex and cleared there when none do. Many refit
    /// and movement checks read it.
    /// </summary>
    public bool bIsInMelee
    {
        get
        {
            return m_bIsInMelee;
        }

        set
        {
            m_bIsInMelee = value;
        }
    }


    /// <summary>
    /// Infantry ask pInfantry. A gun reports broken-desperate when its crew is, and any other
    /// vehicle is false.
    /// </summary>
    public bool bIsBrokenDesperate
    {
        get
        {
            if (m_bIsInfantry)
            {

                return pInfantry.bIsBrokenDesperate;
            }

            if (bIsGun && bIsMannedByCrew && m_cMannedByCrew.bIsBrokenDesperate)
            {

                return true;
            }

            return false;
        }
    }

    public bool bIsBroken
    {
        get
        {
            if (m_bIsInfantry)
            {

                return pInfantry.bIsBroken;
            }

            if (bIsGun && bIsMannedByCrew && m_cMannedByCrew.bIsBroken)
            {

                return true;
            }

            return false;
        }
    }

    public bool bIsFanatic
    {

        get
        {

            return m_bIsInfantry && pInfantry.bisFanatic;

        }

    }

    /// <summary>
    /// Infantry ignore stun here, since pInfantry only reports broken or desperate. A gun also
    /// takes on its crew's state, and any vehicle counts stun or shock from pTank.
    /// </summary>
    public bool bIsBroken_OR_Desperate_OR_StunShock
    {
        get
        {
            if (m_bIsInfantry)
            {

                return pInfantry.bIsBroken_OR_Desperate;
            }

            if (bIsGun)
            {
                if (bIsMannedByCrew && m_cMannedByCrew.bIsBroken_OR_Desperate_OR_StunShock)
                {

                    return true;
                }
            }

            if (pTank.bStunned_OR_Shocked)
            {
                return true;
            }
            return false;
        }
    }



    /// <summary>
    /// Same pattern: infantry from pInfantry, guns from their crew, other vehicles false.
    /// </summary>
    public bool bIsPinned
    {

        get
        {
            if (m_bIsInfantry)
            {

                return pInfantry.bIsPinned;
            }

            if (bIsGun && bIsMannedByCrew && m_cMannedByCrew.bIsPinned)
            {

                return true;
            }

            return false;
        }
    }


    // position

    public bool bFlagMoving
    {
        // Tracks the flag marker's movement rather than the models'; bMoving below follows the
        // units themselves.
        get
        {
            if (m_bIsVehicle)
            {

                return pTank.bMoving;
            }
            else
            {
                return pInfantry.Flag.bMoving;

            }
        }
    }


    public bool bMoving
    {
        get
        {

            if (m_bIsVehicle)
            {

                return pTank.bMoving;
            }
            else
            {
                return pInfantry.bMoving;

            }
        }
    }

    public bool bIsKIAed
    {
        get
        {
            // KIA lives on the backing component, so a wrecked vehicle and a dead infantry unit
            // are both found here.
            if (m_bIsInfantry)
            {

                return pInfantry.bIsKIAed;
            }
            else
            {
                return pTank.bIsKIAed;
            }

        }
    }

    public bool bCanUseDispenser
    {
        get
        {
            // Vehicles only; UseDispenser itself has no vehicle check.
            return m_bIsVehicle && pTank.bCanUseDispenser();
        }
    }

    public bool UseDispenser()
    {
        return pTank.UseDispenser();
    }


    public bool bHatchIsOpen
    {
        get
        {
            return m_bIsVehicle && pTank.bHatchIsOpen;
        }
    }

    public bool bOneManTurret
    {
        get
        {
            // Read from the vehicle input values; infantry are false.
            return m_bIsVehicle && pTank.vehicleValuesInput.bOneManTurret;
        }
    }
    
    public bool bOpenTopped
    {
        get
        {
            return m_bIsVehicle && pTank.bOpenTopped;
        }
    }

    public bool bHasHatch
    {
        get
        {
            return m_bIsVehicle && pTank.bHasHatch;
        }
    }
    /// <summary>
    /// Changing the hatch refills the reachable area, since spreadBig takes the hatch state. No
    /// squads or leaders move along.
    /// </summary>
    public void OpenHatch()
    {
        if (m_bIsVehicle)
        {
            pTank.OpenHatch();
            SpreadMovementPoints(0, 0, "OpenHatch");
            SetStatus("OpenHatch");
        }
    }

    public void CloseHatch()
    {
        if (m_bIsVehicle )
        {
            pTank.CloseHatch();
            SpreadMovementPoints(0, 0, "CloseHatch");
            SetStatus("CloseHatch");
        }
    }

    /// <summary>
    /// Vehicle engine state. SpreadMovementPoints, the loading checks and the vehicle firepower
    /// halving all read it.
    /// </summary>
    public bool bIsEngineStarted
    {
        get
        {
            return m_bIsVehicle && pTank.bIsEngineStarted;
        }
    }

    public void StopEngine(Types.ActionType _actionType)
    {
        if (m_bIsVehicle)
        {
            pTank.StopEngine(_actionType);
        }
    }

    public void StartEngine(Types.ActionType _actionType)
    {
        if (m_bIsVehicle)
        {
            pTank.StartEngine(_actionType);
        }
    }
    /// <summary>
    /// Needs the flag object to exist; FlagTransform below returns null instead when it does not.
    /// </summary>
    public Vector3 FlagPosition
    {
        get
        {
            if (m_bIsVehicle)
            {

                return pTank.FlagTank.transform.position;
            }
            else
            {
                return pInfantry.Flag.transform.position;
            }


        }
    }

    public Transform FlagTransform
    {
        get
        {
            if (m_bIsVehicle)
            {

                if (pTank.FlagTank != null)
                    return pTank.FlagTank.transform;
                else
                    return null;
            }
            else
            {

                if (pInfantry.Flag != null)
                    return pInfantry.Flag.transform;
                else
                    return null;
            }


        }
    }

    #endregion
    //gun Malfunction
    public Types.ProbaType GunMalfunction
    {
        // Read straight from the vehicle input values, so vehicles only.
        get
        {
            return pTank.vehicleValuesInput.GunMalfunction;
        }
    }
    // interdiction
    public bool bInfantryCanInterdict(int nRange, bool bFFMO)
    {
        // Interdiction needs FFMO. The firer must be infantry that is not broken, desperate,
        // running, pinned or in melee, and the range must be at most its normal range: with normal
        // range 4, range 4 qualifies and range 5 does not.
        if (!bFFMO)
        {
            return false;
        }

        if (m_bIsInfantry)
        {

            if (!bIsBroken_OR_Desperate_OR_StunShock)
            {

                if (!bIsRunning)
                {

                    if (!bIsPinned)
                    {
                        if (!bIsInMelee)
                        {

                            
                                if (nRange <= pInfantry.nNormalRange)
                                {
                                    return true;
                                }
                            
                        }
                    }
                }
            }
        }

        return false;

    }

    #region Ring

    public bool bAnchored
    {
        get
        {
            // Anchored state is kept by the Ring, not by the counter.
            return theRing.bAnchored;
        }
    }

    /// <summary>
    /// True when the Ring currently holds a path. MoveTo returns early for an empty one.
    /// </summary>
    public bool bHasHexNodePath()
    {
        return theRing.aHexNodePath.Count > 0;
    }

    public void DebugHexNodePath()
    {
        theRing.DebugHexNodePath();
    }

    /// <summary>
    /// Guns cannot move on their own: both lists are cleared and false is returned. Other vehicles
    /// fill RoLocs and hexes and return true. Infantry return the Ring's result, and the RoLoc list
    /// is never touched, which is why Rout can pass null for it.
    /// </summary>
    public bool gatherReachable(List<Hex> _aReachable, List<RoLoc> _aReachableRoLocs)
    {
        if (m_bIsVehicle)
        {
            if (bIsGun)
            {
                _aReachable.Clear();
                _aReachableRoLocs.Clear();
                return false;
            }
            else
            {
                theRing.getReachableRoLoc(_aReachableRoLocs, _aReachable);
                return true;
            }
        }
        else
        {
            return theRing.getReachableHex(_aReachable);
        }
    }

    /// <summary>
    /// Same split as the two-list overload, with separate walk and creep lists filled for infantry.
    /// </summary>
    public void gatherReachable(List<Hex> _aReachable, List<Hex> _aReachableWalk, List<Hex> _aReachableCreep, List<RoLoc> _aReachableRoLocs)
    {
        if (m_bIsVehicle)
        {
            if (bIsGun)
            {
                _aReachable.Clear();
                _aReachableRoLocs.Clear();
            }
            else
            {
                theRing.getReachableRoLoc(_aReachableRoLocs, _aReachable);

            }
        }
        else
        {
            theRing.getReachableHex(_aReachable,  _aReachableWalk,  _aReachableCreep);
        }

    }

    public void SetPathPossibleRoLoc(RoLoc r)
    {
        theRing.SetPathPossibleRoLoc(r);
    }
    /// <summary>
    /// Clears range lines and the Ring's path line for the end of the turn.
    /// </summary>
    public void EndTurnCleanUp()
    {
        world.DestroyRangeLines();
        theRing.DestroyPathline();
    }


    #endregion


    // HexPosition Counter

    private string sAngleToDir(float angle)
    {
        // Maps an angle to one of six 60-degree sectors: 30 to 90 is NW, 90 to 150 SW, 150 to 210
        // S, 210 to 270 SE, 270 to 330 NE. The remainder, 330 and over or under 30, is N, so 100
        // gives SW, and 400 and -10 both give N.
        string s = "";

		if (angle >= 30 && angle < 90)
		{
			s = "NW";
		} else if (angle >= 90 && angle < 150)
		{
			s = "SW";
		}else if (angle >= 150 && angle < 210)
		{
			s = "S";
		}else if (angle >= 210 && angle < 270)
		{
			s = "SE";
		}else if (angle >= 270 && angle < 330)
		{
			s = "NE";
		}else if (angle >= 330 || angle < 30)
		{
			s = "N";
		}

		return s;
	}

    /// <summary>
    /// Same sector mapping as sAngleToDir, applied to a random angle.
    /// </summary>
    public string sRandomAngleToDir()
    {
        float fAngle = myFunctions.Functions.getRandomAngel();
        string s = "";
        if (fAngle >= 30 && fAngle < 90)
        {
            s = "NW";
        }
        else if (fAngle >= 90 && fAngle < 150)
        {
            s = "SW";
        }
        else if (fAngle >= 150 && fAngle < 210)
        {
            s = "S";
        }
        else if (fAngle >= 210 && fAngle < 270)
        {
            s = "SE";
        }
        else if (fAngle >= 270 && fAngle < 330)
        {
            s = "NE";
        }
        else if (fAngle >= 330 || fAngle < 30)
        {
            s = "N";
        }

        return s;
    }

    #region Turning
    bool[] aDir = new bool[7];
   
    public void turnLeft()
    {
    }


    public void turnRight()
    {
    }

    private int TryRotateTo(List<Counter> a, out int nFocus, out string sDegree)
    {
        sDegree = "x Degree";
        nFocus = 0;
        return 0;
    }

    #endregion

    #region setUp

    /// <summary>
    /// Returns the Ring's sector and range for the hex. On failure the out values are set to sector
    /// 0 and range 99.
    /// </summary>
    public bool getSector(Hex h, out int nSector, out int nRange)
    {
        if (theRing.getSector(h, out nSector, out nRange))
        {
            return true;
        }
        nSector = 0;
        nRange = 99;
        return false;
    }

    /// <summary>
    /// Sets up an infantry counter: placement, visuals, side, unit type, MPs, ID, name, Ring and
    /// starting small weapons. iv must not be null: the null check only logs, and iv is
    /// dereferenced below.
    /// </summary>
    public void init_Infantry(World _world, HexField _hexfield, pInfantry pInfantryPrefab, Hex _startGameHex, InfantryValuesInput iv, List<pSmallWeapon> aOwnedSetup_SmallWeapons)
    {
        if (iv == null)
        {
            Debug.LogError("InfantryValuesInput null ");
        }

        m_bIsInfantry = true;

        world = _world;

        Vector3 renderingOffest = new Vector3(0, 0, 0);

        this.startGameHex = _startGameHex;

        // A missing or null start hex stops init early. The counter then has no infantry
        // component, side, ID or Ring.
        if (_startGameHex == null || _startGameHex.bIsNullHex)
        {
            Debug.LogWarning("_startGameHex null ");
            startGameHex = null;
            return;
        }

        // With a vehicle already in the start hex, the unit is put on the nearest NavMesh point
        // within 40 units of the centre (area mask -1, all areas). Failing that it uses the hex's
        // first draw point.
        if (startGameHex.bVehicleInHex)
        {


            NavMeshHit myNavHit;
            if (NavMesh.SamplePosition(startGameHex.center, out myNavHit, 40, -1))
            {

                this.transform.position = myNavHit.position;
            }
            else
            {
                this.transform.position = startGameHex.drawPoints[0];
            }
        }
        else
        {
            transform.position = startGameHex.center + renderingOffest;
        }
        // The visible infantry is created at the counter's position and parented under
        // HullInfantry.
        pInfantry = Instantiate(pInfantryPrefab, transform.position, transform.rotation);
        pInfantry.SetInfantryValuesInput(iv);
        m_nBaseValue = iv.BPV;
        pInfantry.transform.parent = HullInfantry;

        transform.parent = world.CounterFolder.transform;


        // Hex stays null until setCounterOnHex places the counter.
        actualCounterHex = null;

        nTurnOfArrival = 1;

        m_Nationality = pInfantry.Nationality;

        // Fraction follows from the prefab's nationality. The original fraction is stored, and ELR
        // is set from that side's fatigue.
        m_Fraction = myFunctions.Functions.getFraction(m_Nationality);
        m_Original_Fraction = m_Fraction;
        m_owningPlayer = world.getPlayer(m_Fraction);
        SetELR();
        // Units of CPU or networked players count as enemy; scenario edit clears this again at the
        // end.
        if (m_owningPlayer.bCPU || m_owningPlayer.bNetwork)
        {
            m_bIsEnemy = true;
        }

        if (m_owningPlayer.bCPU)
        {
            this.Hunter = new Hunter(this);
        }
        //unitType
        switch (pInfantry.InfantrySize)
        {
            case Types.InfantrySize.Leader:
                m_unitType = Types.UnitType.Leader;
                break;
            case Types.InfantrySize.Hero:
                m_unitType = Types.UnitType.Hero;
                break;
            case Types.InfantrySize.Sniper:
                m_unitType = Types.UnitType.Sniper;
                break;
            case Types.InfantrySize.Squad:
                m_unitType = Types.UnitType.MMC;
                break;

            case Types.InfantrySize.HalfSquad:
                m_unitType = Types.UnitType.MMC;
                break;

            case Types.InfantrySize.Crew:
                m_unitType = Types.UnitType.MMC;
                break;
        }


        pInfantry.Init(this, world, m_Fraction, _startGameHex);
        //movement Typ
        m_MovementType = Types.MovementType.InfantryType;
        // Doubled MPs: 8 for MMC and 12 for SMC. RefitAtStartOfTurn adds 4 on top for units that
        // did not run.
        switch (unitType)
        {
            case Types.UnitType.MMC:
                m_MovementPoints = 8;
                break;
            case Types.UnitType.Leader:
            case Types.UnitType.Hero:
            case Types.UnitType.Sniper:
                m_MovementPoints = 12;
                break;
        }

        // Neutral counters join no side list. getFreeID then logs and returns 0.
        switch (m_Fraction)
        {
            case Types.Fraction.Allied:
                world.aAlliedCounters.Add(this);

                break;
            case Types.Fraction.Axis:
                world.aAxisCounters.Add(this);

                break;
            case Types.Fraction.Neutral:
                Debug.Log("Fraction.Neutral");
                break;
        }

        // The ID comes after the side list add, so it is the list count including this counter:
        // the third Axis counter gets 3.
        nID = getFreeID(m_Fraction);
        world.aCounterList.Add(this);

        // Prefab name without "(Clone)", between fraction and ID: an Allied instance named
        // "Foo(Clone)" with ID 2 becomes "Allied Foo(2)".
        sName = m_Fraction.ToString() + " " + pInfantry.name.Replace("(Clone)", "") + "(" + nID.ToString() + ")";
        name = sName;




        if (m_bIsInfantry)
        {
            theRing = new Ring(world, _hexfield, 9, this);
        }

        // Every setup weapon with this counter's loading ID is offered for pick-up. Whether or not
        // its SetupHex equals the start hex, the same bCanPickUp and PickUp calls run.
        if (aOwnedSetup_SmallWeapons != null)
        {
            foreach (pSmallWeapon sw in aOwnedSetup_SmallWeapons)
            {
                if (sLoadingID == sw.sLoadingID)
                {
                    if (sw.SetupHex == startGameHex)
                    {
                        if (pInfantry.bCanPickUp(sw))
                        {
                            pInfantry.PickUp(sw);
                        }
                    }
                    else
                    {
                        if (pInfantry.bCanPickUp(sw))
                        {
                            pInfantry.PickUp(sw);
                        }
                    }
                }
            }

        }

        if (world.bIsScenarioEdit)
        {
            m_bIsEnemy = false;
        }
    }
    #endregion
    /// <summary>
    /// Vehicle counterpart of init_Infantry. It returns the instantiated pTank so the caller can
    /// keep configuring it.
    /// </summary>
    public pTank Init_Tank(World _world, HexField _hexfield, pTank pTankPrefab, Hex _startGameHex)
    {
        m_bIsVehicle = true;

        world = _world;

        Vector3 renderingOffest = new Vector3(0, 1, 0);

        // Tank model spawned one unit above HullTransform and parented to it.
        pTank = Instantiate(pTankPrefab, HullTransform.position + renderingOffest, HullTransform.rotation);
        pTank.transform.parent = HullTransform;
        transform.parent = world.CounterFolder.transform;


        startGameHex = _startGameHex;
        actualCounterHex = null;

        nTurnOfArrival = 1;


        m_nBaseValue = pTank.vehicleValuesInput.BPV;

        m_Nationality = pTank.vehicleValuesInput.Nationality;

        m_Fraction = myFunctions.Functions.getFraction(m_Nationality);
        m_Original_Fraction = m_Fraction;


        m_unitType = pTank.vehicleValuesInput.UnitType;

        m_owningPlayer = world.getPlayer(m_Fraction);
        // Unlike infantry, only a CPU owner makes a vehicle an enemy; a networked owner does not.
        if (m_owningPlayer.bCPU)
        {
            m_bIsEnemy = true;
        }

        if (m_owningPlayer.bCPU)
        {
            this.Hunter = new Hunter(this);
        }
        pTank.Init(this, world, m_Fraction);


        m_MovementType = pTank.vehicleValuesInput.MovementType;
        // Doubled MPs and their rounded-up quarter are worked out here: 13 MPs give 26 and a
        // quarter of 7.
        m_MovementPoints = pTank.vehicleValuesInput.MPs * 2;
        m_OneQuarterMovementPoints = Mathf.CeilToInt(m_MovementPoints / 4.0f);

        switch (m_Fraction)
        {
            case Types.Fraction.Allied:
                world.aAlliedCounters.Add(this);

                break;
            case Types.Fraction.Axis:
                world.aAxisCounters.Add(this);

                break;

        }

        nID = getFreeID(m_Fraction);
        world.aCounterList.Add(this);

        sName = m_Fraction.ToString() + " " + pTank.name.Replace("(Clone)", "") + "(" + nID.ToString() + ")";
        name = sName;





        if (m_bIsVehicle)
        {
            // Ring size is twice the doubled MPs, capped by the hex field's maximum: 26 MPs ask
            // for 52 and get the field's cap when that is smaller.
            int MaxRingRange = m_MovementPoints * 2;
            int compareTo = _hexfield.nRingMax_S_or_Z();
            if(MaxRingRange>compareTo)
            {
                MaxRingRange = compareTo;
            }
            theRing = new Ring(world, _hexfield, MaxRingRange, this);
        }
        else if (m_bIsInfantry)
        {
            theRing = new Ring(world, _hexfield, 9, this);
        }

        return pTank;
    }

    /// <summary>
    /// Stores the given MPs doubled, like Init_Tank. m_OneQuarterMovementPoints is left unchanged.
    /// </summary>
    public void SetTypeValues(Types.MovementType _MovementType, int _MovementPoints)
    {

        m_MovementType = _MovementType;
        m_MovementPoints = _MovementPoints * 2;
    }

    /// <summary>
    /// Returns the side list count; callers add the counter first, so numbering per side starts at
    /// 1. Neutral logs an error and returns 0.
    /// </summary>
    private int getFreeID(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:

                return world.aAlliedCounters.Count;

            case Types.Fraction.Axis:

                return world.aAxisCounters.Count;

            case Types.Fraction.Neutral:

                Debug.LogError(" try to get Neutral ID");
                break;
        }

        return 0;

    }
    // hide/Show Tank or Soldiers

    public void HideTankOrSoldiers()
    {
        // Hides the model without changing HIP or concealment.
        if (m_bIsVehicle)
        {
            pTank.HideTank();
        }
        else
        {
            if (m_bIsInfantry)
            {
                pInfantry.HideSoldiers();
            }
        }

    }

    public void ShowTankOrSoldiers()
    {
        // HIP units stay hidden; only unHIP clears the flag that allows showing them again.
        if (m_bHIP)
        {

            return;
        }

        if (m_bIsVehicle)
        {
            pTank.ShowTank();
        }
        else
        {
            if (m_bIsInfantry)
            {
                pInfantry.ShowSoldiers();
            }
        }
    }

    /// <summary>
    /// The five hex position methods below act on infantry only and hand the current hex to
    /// pInfantry.
    /// </summary>
    public void ReorderWarpInHex()
    {
        if (m_bIsInfantry)
        {
            pInfantry.ReorderWarpInHex(actualCounterHex);
        }
    }

    public void RallyPosWarpInHex()
    {
        if (m_bIsInfantry)
        {
            pInfantry.RallyPosWarpInHex(actualCounterHex);
        }
    }

    public void ReorderInHex()
    {


        if (m_bIsInfantry)
        {
            pInfantry.ReorderInHex(actualCounterHex);
        }
    }

    public void RallyPosInHex()
    {


        if (m_bIsInfantry)
        {
            pInfantry.RallyPosInHex(actualCounterHex);
        }
    }

    public void UnsetPosInHex()
    {

        if (m_bIsInfantry)
        {
            pInfantry.UnsetPosInHex(actualCounterHex);
        }
    }

    public bool CanBeActivateSwitched()
    {
        // Only the active human player's idle counters may be switched in or out of the active
        // group.
        return m_owningPlayer.bActive && m_owningPlayer.bHuman && !bMoving;
    }

    public void DestroyPathline()
    {
        theRing.DestroyPathline();
    }
    public bool VehiclePathPossible(Hex target, Types.VehicleDirection nDirection, ref RingNode DirNode)
    {
        return theRing.VehiclePathPossible(target, nDirection, ref DirNode);
    }
    public bool VehiclePathToHexPossible(Hex target, ref RingNode DirNode)
    {
        return theRing.VehiclePathToHexPossible(target, ref DirNode);
    }

    /// <summary>
    /// Before any move this turn, works out the MP malus for carried PP. The carry limit is 3 for
    /// MMC and 1 for SMC, +1 with a leader bonus and -1 while the unit can still run; each PP over
    /// the limit costs 2. A runnable unit also stores how much of that would come back if it walks.
    /// </summary>
    public void Get_PP_MovementRunningMalus()
    {
        // running
        if (!m_bMovedThisTurn)
        {
            m_PP_MovementPointsMalus = 0;
            m_PP_MovementPointsWalkingRegain = 0;
            int nCarry = pInfantry.nPickedUpPP;

            int nLargestCarry = 3;
            if (pInfantry.bIsSMC)
            {
                nLargestCarry = 1;
            }

            int calcbaseNumber = 0;
            if (m_bLeaderMovementBonus)
            {
                nLargestCarry += 1;
            }

            // Example: a squad carrying 5 PP that can run has a limit of 3 - 1 = 2, so 3 over
            // gives a malus of 6.
            if (bCanRun)
                nLargestCarry -= 1;

            if (nLargestCarry < nCarry)
            {
                calcbaseNumber = (nCarry - nLargestCarry);
            }

            m_PP_MovementPointsMalus = calcbaseNumber * 2;

            // Same squad at the walking limit of 3: 2 over costs 4, so the walking regain is 6 - 4
            // = 2. MoveTo adds that back when the unit walks.
            if (bCanRun)
            {
                nLargestCarry += 1;
                calcbaseNumber = 0;

                if (nLargestCarry < nCarry)
                {
                    calcbaseNumber = (nCarry - nLargestCarry);
                }
                m_PP_MovementPointsWalkingRegain = calcbaseNumber * 2;
                m_PP_MovementPointsWalkingRegain = m_PP_MovementPointsMalus - m_PP_MovementPointsWalkingRegain;
            }



        }
        else
        {
            // Once the unit has moved, neither the malus nor the regain applies.
            m_PP_MovementPointsWalkingRegain = 0;
            m_PP_MovementPointsMalus = 0;
        }
    }

    /// <summary>
    /// Walking malus without the running reduction: a squad carrying 5 PP with a leader has a limit
    /// of 4, so 1 over returns 2.
    /// </summary>
    public int Get_PP_MovementWalkingMalus()
    {
        int nCarry = pInfantry.nPickedUpPP;



        int nLargestCarry = 3;
        if (pInfantry.bIsSMC)
        {
            nLargestCarry = 1;
        }

        int calcbaseNumber = 0;
        if (m_bLeaderMovementBonus)
        {
            nLargestCarry += 1;
        }

        if (nLargestCarry < nCarry)
        {
            calcbaseNumber = (nCarry - nLargestCarry);
        }

        return calcbaseNumber * 2;
    }

    /// <summary>
    /// Decides the leader movement bonus and refreshes the PP malus. There is no bonus in Defensive
    /// Fire, for non-infantry, for SMC (which still get their malus), for inactive units, or after
    /// firing.
    /// </summary>
    public void getLeaderMovementBonusPPmalus()
    {
        if (world.Phase == Types.Phase.DefensiveFirePhase)
        {
            m_bLeaderMovementBonus = false;
            return;
        }
        if (!bIsInfantry)
        {
            m_bLeaderMovementBonus = false;
            return;
        }

        if (bIsSMC)
        {
            m_bLeaderMovementBonus = false;
            Get_PP_MovementRunningMalus();
            return;
        }
       

        if (!bIsActiv)
        {
            m_bLeaderMovementBonus = false;
            return;
        }


        if (m_bFiredThisTurn)
        {
            m_bLeaderMovementBonus = false;
            return;
        }

        List<Counter> aCounter = actualCounterHex.aGetCounter(m_Fraction);

       

        // Before moving, each qualifying leader in the hex (active, not moved, not fired, not
        // pinned, broken or in melee) grants the bonus of 4. The first two are kept as LeaderA and
        // LeaderB, and a third overwrites LeaderB.
        if (m_bMovedThisTurn == false)
        {
            LeaderA = null;
            LeaderB = null;
            foreach (Counter c in aCounter)
            {
                if (c.bIsLeader && !c.m_bMovedThisTurn && !c.m_bHas_FirstFired && c.bIsActiv && !c.bIsPinned && !c.bIsBroken_OR_Desperate_OR_StunShock && !c.bIsInMelee)
                {
                    m_bLeaderMovementBonus = true;
                    m_LeaderBonusMovementPointsLeft = 4;
                    if (LeaderA == null)
                    {
                        LeaderA = c;
                    }
                    else
                    {
                        LeaderB = c;
                    }
                }
            }
        }
        bool bLeaderFixed0 = false;
        bool bLeaderFixed1 = false;
        // The bonus holds only while LeaderA or LeaderB is still in the hex and active, so it
        // drops once both leaders have left.
        foreach (Counter c in aCounter)
        {
            if (c.bIsLeader && c.bIsActiv)
            {
                if (LeaderA == c)
                {
                    bLeaderFixed0 = true;
                }
                if (LeaderB == c)
                {
                    bLeaderFixed1 = true;
                }
            }
        }

        if (!(bLeaderFixed0 || bLeaderFixed1))
        {
            m_bLeaderMovementBonus = false;
        }
        else
        {
            m_bLeaderMovementBonus = true;
        }

        bLeaderFixed0 = false;
        bLeaderFixed1 = false;
        // Leaders no longer in the hex are forgotten, so a leader who walks back later does not
        // restore the bonus.
        foreach (Counter c in aCounter)
        {
            if (c.bIsLeader)
            {
                if (LeaderA == c)
                {
                    bLeaderFixed0 = true;
                }
                if (LeaderB == c)
                {
                    bLeaderFixed1 = true;
                }
            }
        }
        if (!bLeaderFixed0)
        {
            LeaderA = null;
        }
        if (!bLeaderFixed1)
        {
            LeaderB = null;
        }

        if (bIsInfantry && bIsActiv)
        {
            Get_PP_MovementRunningMalus();
        }
    }

    /// <summary>
    /// The leaders whose presence grants the bonus, chosen before the unit moves and cleared at
    /// turn start.
    /// </summary>
    private Counter LeaderA = null;
    private Counter LeaderB = null;

    /// <summary>
    /// Walking budget is MPs left minus the 4 held back for running, minus the walking PP malus,
    /// plus any leader bonus. A path using more must be run: with 12 left, no malus and no leader,
    /// 8 can be walked, so a cost of 10 needs running.
    /// </summary>
    public bool InfantryMustRun(int nUsedMPs)
    {

        int nMps = m_MovementPointsLeft - (4);
        nMps -= Get_PP_MovementWalkingMalus();

        if (m_bLeaderMovementBonus)
        {
            nMps += m_LeaderBonusMovementPointsLeft;

        }

        return nUsedMPs > nMps;
    }
    /// <summary>
    /// Fills the Ring's reachable area with the MPs available now. Scenario edit skips it. Guns
    /// never spread, and range lines are drawn only for the active lead counter of a human player
    /// outside the Rout phase.
    /// </summary>
    public void SpreadMovementPoints(int nMovingSquads, int nMovingLeader, string sSource)
    {
        if (world.bIsScenarioEdit)
        {
            return;
        }

        int nPP = 0;

        if (m_bIsVehicle)
        {
            // A vehicle with its engine off or just stopped pays the 2-point start first: 9 left
            // spreads 7. A remainder of 1 cannot buy a move and becomes 0.
            if (!pTank.bIsEngineStarted || m_bWasMoveToStop)
            {
                nPP = (m_MovementPointsLeft - 2);
                if (nPP == 1)
                {
                    nPP = 0;
                }

                // After an unload stop, one quarter is also taken off, once; the flag is then
                // cleared.
                if (m_bWasMoveToStopUnload)
                {
                    nPP -= m_OneQuarterMovementPoints;  
                    m_bWasMoveToStopUnload = false;
                }
            }
            else
            {
                nPP = getMps();
            }
        }
        else
        {
            // Infantry refresh leader bonus and PP malus first, because getMps depends on both.
            getLeaderMovementBonusPPmalus();
            nPP = getMps();
        }
        if (!bIsGun)
        {

            theRing.spreadBig(actualCounterHex, nPP, m_MovementType, bHatchIsOpen, m_bMovedThisTurn, nMovingSquads, nMovingLeader);
            if(!m_owningPlayer.bCPU && bIsActiv && bIsLeadCounter && world.Phase != Types.Phase.RoutPhase)
            {
                theRing.getRangeLines();
            }
        }


    }


    /// <summary>
    /// The Ring returns the MPs left on reaching h, or -1 when unreachable. Used MPs are today's
    /// budget minus that: a budget of 12 leaving 5 gives 7. The result is kept in m_lastMPsLeft for
    /// MoveTo.
    /// </summary>
    public bool getPath(Hex h, Types.VehicleDirection nDirection, ref int usedMPs, ref int leftMPs)
    {

        if (m_bIsInfantry)
        {
            m_lastMPsLeft = theRing.getPathInfantry(h, actualCounterHex);
            usedMPs = getMps() - m_lastMPsLeft;


        }
        else if (m_bIsVehicle)
        {
            m_lastMPsLeft = theRing.getPathVehicle(h, nDirection);
            usedMPs = getMps() - m_lastMPsLeft;
        }



        leftMPs = m_lastMPsLeft;


        return m_lastMPsLeft > -1;

    }

    /// <summary>
    /// Copies this Ring's path into another counter's Ring, rebuilding the point list from hex
    /// centres raised 1.5 units. An empty source is only logged, and the target is cleared anyway.
    /// </summary>
    public void CopyPathInTo(Counter c)
    {
        if (theRing.aHexNodePath.Count == 0)
        {
            Debug.LogError("CopyPathInTo theRing.aHexNodePath.Count==0 " + sDebugName);
        }

        c.theRing.aHexNodePath.Clear();
        c.theRing.aRingPathPointsList.Clear();
        foreach (RingNode _hexNode in theRing.aHexNodePath)
        {
            Vector3 v3 = new Vector3(_hexNode.AnchorHex.center.x, _hexNode.AnchorHex.center.y + 1.5f, _hexNode.AnchorHex.center.z);
            c.theRing.aRingPathPointsList.Add(v3);
            c.theRing.aHexNodePath.Add(_hexNode);
        }
    }

    /// <summary>
    /// Same copy as CopyPathInTo, node for node.
    /// </summary>
    public void CopyRingPathPointsList(Counter c)
    {
        if (theRing.aHexNodePath.Count == 0)
        {
            Debug.LogError("CopyPathInTo theRing.aHexNodePath.Count==0 " + sDebugName);
        }

        c.theRing.aHexNodePath.Clear();
        c.theRing.aRingPathPointsList.Clear();

        foreach (RingNode _hexNode in theRing.aHexNodePath)
        {
            Vector3 v3 = new Vector3(_hexNode.AnchorHex.center.x, _hexNode.AnchorHex.center.y + 1.5f, _hexNode.AnchorHex.center.z);
            c.theRing.aRingPathPointsList.Add(v3);
            c.theRing.aHexNodePath.Add(_hexNode);

        }
    }

    /// <summary>
    /// Infantry budget is MPs left, plus the leader bonus when active, minus the PP malus, floored
    /// at 0: 12 + 4 - 2 gives 14. Vehicles use MPs left as they are; anything else gets 0.
    /// </summary>
    public int getMps()
    {



        if (m_bIsInfantry)
        {
            int nMps = 0;
            if (m_bLeaderMovementBonus)
            {
                nMps = m_MovementPointsLeft + m_LeaderBonusMovementPointsLeft - m_PP_MovementPointsMalus;
            }
            else
            {
                nMps = m_MovementPointsLeft - m_PP_MovementPointsMalus;
            }

            if (nMps < 0)
            {
                nMps = 0;
            }

            return nMps;
        }
        else if (m_bIsVehicle)
        {

            return m_MovementPointsLeft;
        }


        return 0;
    }

    /// <summary>
    /// Carries out a move already planned by getPath. It validates the target, places the counter
    /// on the target hex, hands the Ring path to the visual component, deducts MPs, updates walk
    /// and run state, checks loss of concealment and terrain pins, and returns the value from the
    /// visual SetPath.
    /// </summary>
    public int MoveTo(Hex TargetHex, Types.VehicleDirection _nDirection, Types.ActionType MoveActionType, int nCounter, Counter _LeadCounter, Types.VehicleDirection _turretDirection)
    {
        if (TargetHex == null)
        {
            if (world.bIsNotMe)
            {
                Debug.Log(" " + sName + " TargetHex is null in moveTo ");
            }
            else
            {
                Debug.LogError(" " + sName + " TargetHex is null in moveTo ");

            }
            // CPU counters that cannot move are zeroed and marked as having moved, so the Hunter
            // does not try again.
            if (owningPlayer.bCPU)
            {

                Hunter.bDidMove = true;
                m_MovementPointsLeft = 0;
            }
            return 0;
        }


        // Infantry never move into their own hex. A vehicle may target its own hex and continues.
        if (TargetHex == actualCounterHex)
        {
            if (bIsInfantry)
            {
                string s = " " + sName + " TargetHex is actualCounterHex in moveTo " + MoveActionType.ToString();
                if (owningPlayer.bCPU)
                {
                    m_MovementPointsLeft = 0;
                    Hunter.bDidMove = true;
                    s += System.Environment.NewLine + Hunter.sLastAction;
                }
                if (world.bIsMe)
                {
                    Debug.LogWarning(s);
                }
                return 0;
            }
        }

        // The target must lie on the Ring's current path; otherwise nothing moves.
        if (!theRing.bCheckHexInPath(TargetHex, bIsVehicle))
        {
            string s = " " + sName + " TargetHex not in Path in moveTo " + MoveActionType.ToString();
            if (owningPlayer.bCPU)
            {
                m_MovementPointsLeft = 0;
                Hunter.bDidMove = true;
                s += System.Environment.NewLine + Hunter.sLastAction;
            }
            if (!world.bIsNotMe)
            {
               
                Debug.LogWarning(s + " " + theRing.sGetHexNodePath(TargetHex));
            }
            return 0;
        }

        Hex startHex = actualCounterHex;

        if (actualCounterHex == null)
        {
            Debug.LogError(" " + sName + " actualCounterHex==null in moveTo ");
            return 0;
        }
        Hex tempHex = actualCounterHex;

        // Entering a new hex resets the load/unload spend record and marks the move, which also
        // drops acquisition. Vehicles leave any melee in the old hex.
        if (TargetHex != actualCounterHex)
        {
            m_nMaxMpsInfantrySpendOnLoadUnLoad = 0;

            SetToHasMovedToNewHex();
            if (bIsVehicle)
            {
                actualCounterHex.VehicleLeaveMelee(this);

            }
        }
        if (TargetHex == actualCounterHex && !bIsVehicle)
        {
            if (world.bIsMe)
            {
                Debug.Log(" " + sName + " actualCounterHex==TargetHex in moveTo ");
            }
            return 0;
        }




        int nFireCounter = 0;

        m_VCA_Direction = _nDirection;

        // The turret end direction is stored for TellReachTarget. A non-turreted vehicle uses its
        // hull direction instead.
        if (_turretDirection != Types.VehicleDirection.undefined)
        {
            m_EndRotateTo_turretDirection = _turretDirection;

            if (!bIsTurreted)
            {
                m_EndRotateTo_turretDirection = m_VCA_Direction;
            }

        }

        if (m_bIsInfantry)
        {
            if (theRing.aHexNodePath.Count == 0)
            {
                Debug.Log("TargetHex " + TargetHex.sName + " StartHex " + startHex.sName + " " + sDebugName + " theRing.aHexNodePath.Count == 0 " + MoveActionType.ToString() + System.Environment.NewLine + world.activeCounter.sDebugLeadCounter);
                return 0;
            }
            // The counter's hex changes before the visual path starts, so game state is already at
            // the target while the models are still walking.
            setCounterOnHex(TargetHex, m_VCA_Direction, false, false, "moveTo");

            if (m_bHIP)
            {
                unHIP();
            }
            nFireCounter = pInfantry.SetPath(theRing.aHexNodePath, MoveActionType, nCounter, _LeadCounter);

        }
        else if (m_bIsVehicle)
        {
            if (_nDirection == Types.VehicleDirection.undefined)
            {
                Debug.LogError(" VehicleDirection.undefined");
                return 0;
            }
            if (theRing.aHexNodePath.Count == 0)
            {
                Debug.Log("TargetHex " + TargetHex.sName + " StartHex " + startHex.sName + " " + sDebugName + " theRing.aHexNodePath.Count == 0 " + MoveActionType.ToString() + System.Environment.NewLine + world.activeCounter.sDebugLeadCounter);
                return 0;
            }
                setCounterOnHex(TargetHex, m_VCA_Direction, false, false, "moveTo");

            if (m_bHIP)
            {
                unHIP();
            }
            nFireCounter = pTank.SetPath(theRing.aHexNodePath, _nDirection, MoveActionType, _LeadCounter);

            

            // After the hull turns, the turret's absolute facing is recomputed from its relative
            // direction.
            m_Turret_CA_Direction = myFunctions.Functions.TranslateTurretDirection(m_Tdirection, m_VCA_Direction);
        }

        // The malus added back cancels the one getMps took off, so nMps is MPs left plus any
        // leader bonus minus the path's remainder. With 12 left, bonus 4 and 2 remaining, nMps is
        // 14.
        int nMps = getMps() - m_lastMPsLeft + m_PP_MovementPointsMalus;

        m_nUsedMPs += nMps;
        if (nMps < 0)
        {
            if(m_bLeaderMovementBonus)
            {
                Debug.Log("with Leader nMps =" + nMps + " MPLeft "+ m_MovementPointsLeft+"- lastMP "+ m_lastMPsLeft+" m_LeaderBonus "+ m_LeaderBonusMovementPointsLeft+" m_PP_Malus "+ m_PP_MovementPointsMalus+" " + sDebugName);
            }
            else
            {
                Debug.Log("nMps =" + nMps + " MPLeft " + m_MovementPointsLeft + "- lastMP " + m_lastMPsLeft + " m_LeaderBonus " + m_LeaderBonusMovementPointsLeft + " m_PP_Malus " + m_PP_MovementPointsMalus + " " + sDebugName);

            }
        }else if (bDebugMove)
        {
            if (m_bLeaderMovementBonus)
            {
                Debug.Log("PRE with Leader nMps =" + nMps + " MPLeft " + m_MovementPointsLeft + "- lastMP " + m_lastMPsLeft + " m_LeaderBonus " + m_LeaderBonusMovementPointsLeft + " m_PP_Malus " + m_PP_MovementPointsMalus + " " + sDebugName);
            }
            else
            {
                Debug.Log("PRE nMps =" + nMps + " MPLeft " + m_MovementPointsLeft + "- lastMP " + m_lastMPsLeft + " m_PP_Malus " + m_PP_MovementPointsMalus + " " + sDebugName);

            }
        }

        if (m_bIsInfantry)
        {
            if (world.Phase == Types.Phase.AdvancePhase)
            {
                m_bCanAdvance = false;
            }
            // Leader bonus moves cover a shortfall 2 MPs at a time, up to twice. In the example,
            // MPs left 12 - 14 = -2 become 0 and the bonus drops to 2.
            if (m_bLeaderMovementBonus)
            {
                m_MovementPointsLeft -= nMps;
                m_PP_MovementPointsMalus = 0;

                if (bDebugMove)
                {
                    Debug.Log("POST Used " + nMps + " MpsLeft " + m_MovementPointsLeft + " lastMPsLeft " + m_lastMPsLeft + " m_PP_Malus " + m_PP_MovementPointsMalus);
                }

                if (m_LeaderBonusMovementPointsLeft > 0)
                {
                    if (m_MovementPointsLeft < 0)
                    {
                        m_LeaderBonusMovementPointsLeft -= 2;
                        m_MovementPointsLeft += 2;
                    }
                }

                if (m_LeaderBonusMovementPointsLeft > 0)
                {
                    if (m_MovementPointsLeft < 0)
                    {
                        m_LeaderBonusMovementPointsLeft -= 2;
                        m_MovementPointsLeft += 2;
                    }
                }
            }
            else
            {
                m_MovementPointsLeft -= nMps;
                m_PP_MovementPointsMalus = 0;

                if (bDebugMove)
                {
                    Debug.Log("POST Used " + nMps + " MpsLeft " + m_MovementPointsLeft + " lastMPsLeft " + m_lastMPsLeft + " m_PP_Malus " + m_PP_MovementPointsMalus);
                }
            }
            if (world.Phase != Types.Phase.AdvancePhase)
            {
                // A first plain walk gives up the 4 held for running, but gets the PP regain back.
                // Example: 12 left after a 4-point walk leaves 8, then 4, plus regain.
                if (MoveActionType == Types.ActionType.MoveInfantry && !m_bMovedThisTurn)
                {
                    if (bCanRun)
                    {
                        if(m_MovementPointsLeft > 0)
                        {
                            m_MovementPointsLeft -= 4;
                            m_MovementPointsLeft += m_PP_MovementPointsWalkingRegain;
                            m_PP_MovementPointsWalkingRegain = 0;
                        }
                       
                    }
                    m_bIsWalking = true;
                }
                else if (MoveActionType == Types.ActionType.RunInfantry && !m_bMovedThisTurn)
                {
                    
                    if (!bIsBroken_OR_Desperate_OR_StunShock)
                    {
                        m_bIsRunning = true;
                    }
                }
                else if (MoveActionType == Types.ActionType.AssaultMoveInfantry || MoveActionType == Types.ActionType.PushGun || MoveActionType == Types.ActionType.PushGunRunning)
                {
                    // Assault moves and gun pushes as a first move use up all MPs, so only one
                    // such step is possible.
                    if (!m_bMovedThisTurn)
                    {
                        m_MovementPointsLeft = 0;
                        m_LeaderBonusMovementPointsLeft = 0;
                    }
                }
            }

        }
        else if (m_bIsVehicle)
        {
            // Vehicles simply take the path's remainder as their new MPs left.
            m_MovementPointsLeft = m_lastMPsLeft;

            m_bWasMoveToStop = false;
            m_bWasMoveToStopUnload = false;
            // Any stop variant costs the extra 2-point stop and records the stop for the next
            // SpreadMovementPoints; the unload variants also record the unload.
            if (MoveActionType == Types.ActionType.MoveVehicleAndStop
                || MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch
                || MoveActionType == Types.ActionType.MoveStopUnload
                || MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch
                || MoveActionType == Types.ActionType.MoveVehicleAndStop_withRiders
                || MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders
                || MoveActionType == Types.ActionType.MoveStopUnload_withRiders
                || MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch_withRiders)
            {

                ExpendOneStopMP();

                m_bWasMoveToStop = true;

                if (MoveActionType == Types.ActionType.MoveStopUnload
                    || MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch
                    || MoveActionType == Types.ActionType.MoveStopUnload_withRiders
                    || MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch_withRiders)
                {
                    m_bWasMoveToStopUnload = true;
                }

            }

            // Passengers and riders pay for the quarters of vehicle movement used so far.
            if (bHasLoadedPassengers || bHasLoadedRiders)
            {
                ExpendPassengerMPs(nGetQuartersOfMovmentUsed(0));
            }
        }

        DestroyPathline();

        // count enemy see
        foreach (RingNode hexNode in theRing.aHexNodePath)
        {
            // Every hex on the path is checked against enemy sight for a unit that is concealed
            // and not broken-desperate.
            Hex h = hexNode.AnchorHex;

            if (!bIsBrokenDesperate)
            {
                if (bConcealed)
                {


                    // Assault Move only
                    if (MoveActionType == Types.ActionType.AssaultMoveInfantry || world.Phase == Types.Phase.AdvancePhase)
                    {
                       
                        // Assault moves and Advance phase moves only lose concealment in the
                        // target hex. That needs the hex to be seen, no high ground advantage over
                        // all enemies, open terrain from the list, and no terrain DRM for the
                        // enemy.
                        if (h == TargetHex && h.bEnemy_CanSeeAt(m_Fraction))
                        {
                            if (!h.bHighAdvantage_vs_AllEnemy(m_Fraction))
                            {
                                switch (h.terrainType)
                                {

                                    case Types.TerrainType.Clear:
                                    case Types.TerrainType.ShallowWater:
                                    case Types.TerrainType.ShellHole:
                                    case Types.TerrainType.PlowedField:
                                    case Types.TerrainType.Sangar:
                                    case Types.TerrainType.Beach:
                                    case Types.TerrainType.Hamada:
                                        if (h.bEnemyNoTerrainDRM(m_Fraction))
                                        {
                                            m_bConcealed = false;
                                        }
                                        break;

                                }
                            }
                        }
                    }
                    else
                    {
                        // Other moves lose concealment as soon as any path hex other than the
                        // start is seen.
                        if (h.bEnemy_CanSeeAt(m_Fraction) && h != tempHex)
                        {
                            m_bConcealed = false;
                        }
                    }
                }
            }
        }

        if (bIsInfantry && !bIsBrokenDesperate)
        {
            // Wire pins unless both the previous and the current hex are trenches. Cactus pins
            // unless it is entered over a road or path hexside.
            Hex secondToLastHex = theRing.GetLastHex(actualCounterHex);
            if (actualCounterHex.bIsWire)
            {
                if (!secondToLastHex.bIsTrench || !actualCounterHex.bIsTrench)
                {
                    pInfantry.setPinned();
                }
            }else if(actualCounterHex.terrainType== Types.TerrainType.Cactus)
            {
                switch (actualCounterHex.getHexSideToHex(secondToLastHex))
                {

                    case Types.HexSideType.Road:
                    case Types.HexSideType.Path:
                        break;
                    default:
                        pInfantry.setPinned();
                        break;
                }
            }
        }

        m_bMovedThisTurn = true;
        // A CPU unit moving in the PrepMovement phase re-checks where it could advance-fire from
        // its new hex.
        if (m_owningPlayer.bCPU)
        {
            if (world.Phase == Types.Phase.PrepMovementPhase)
            {
                Hunter.GatherCanAdvanceFireAt("AdvanceFire Move To");

            }
        }
        SetStatus("Counter end of  MoveTo");
        return nFireCounter;
    }

    /// <summary>
    /// Returns the movable hexes next to h. Unless the mover is KIAed infantry or an unarmed,
    /// unarmored, empty vehicle, every broken enemy infantry there becomes desperate, and h's
    /// victory point control is converted.
    /// </summary>
    public List<Hex> DesperateAdjacentBrokens(Hex h)
    {
        List<Hex> aAdjacentNormal = h.getAdjacentMovableHex();
        if (m_bIsInfantry && pInfantry.InfantryStatus == Types.InfantryStatus.KIA)
        {
            return aAdjacentNormal;
        }

        if (bIsVehicle && pTank.bUnArmedAndUnarmored && !bHasLoadedPassengers)
        {

            return aAdjacentNormal;
        }

        if (aAdjacentNormal.Count > 0)
        {



            foreach (Hex h2 in aAdjacentNormal)
            {

                List<Counter> ae = h2.aEnemyCounter(m_Fraction);
                int counterNumber = 0;
                if (ae != null)
                {
                    foreach (Counter c in ae)
                    {
                        if (c.m_bIsInfantry)
                        {
                            if (c.bIsBroken && !c.bIsBrokenDesperate)
                            {

                                c.pInfantry.setDesperate();
                                // Flyers are staggered by 0.21 seconds per unit. The counter
                                // restarts at 0 for each adjacent hex.
                                world.CreateResultFlyer(c.FlagPosition).FlyToTargetDM(c, counterNumber, c.FlagPosition, ((float)counterNumber) * 0.21f); counterNumber++;
                            }
                        }

                    }
                }
            }
        }

        if (h.bHasVictoryPointLocation)
        {
            h.ConvertVictoryPointControll_byMoveTrhoughHex( m_Fraction, m_Nationality);
           
        }

        return aAdjacentNormal;

    }

    /// <summary>
    /// A vehicle entering h wrecks any unmanned gun there and removes it from the hex's wreck and
    /// neutral lists. Reads pTank, so vehicles only.
    /// </summary>
    public void DestroyUnposesstGuns(Hex h)
    {
       Counter c = h.GetUnmannedGun();
        if (c != null)
        {
            world.activeCounter.CreateDisplayContainer();

            c.TakeVehicleDamage(Types.ActionType.undefinded, Types.VehicleStatusResult.Wreck, false, false, Types.VehicleSource.UnpossestGun);
            world.activeCounter.DisplayContainer_AnimateDamage();



            h.aWrecks.Remove(c);
            h.aNeutralCounter.Remove(c);


        }

        // Only tank, halftrack or amphibious movers destroy one random unpossessed small weapon in
        // the hex.
        if (h.bHasUnpossessedSmallWeapons)
        {
            if (!pTank.bIsGun)
            {
                if (pTank.MovementType == Types.MovementType.TankType || pTank.MovementType == Types.MovementType.HalfTrackType || pTank.MovementType == Types.MovementType.AmphibiousMovement)
                {

                    h.DestroyRandomUnpossesedWeapon(world);

                }
            }
        }
    }

    /// <summary>
    /// Costs one MP (2 points) and may go below 0, unlike ExpendOneMP.
    /// </summary>
    public void ExpendOneStartMP()
    {
        m_MovementPointsLeft -= 2;
        m_bMovedThisTurn = true;
    }

    public void ExpendOneStopMP()
    {
        m_MovementPointsLeft -= 2;
        m_bMovedThisTurn = true;
    }

    /// <summary>
    /// Does nothing before the game starts, and clamps at 0 so MPs left never go negative here.
    /// </summary>
    public void ExpendOneMP()
    {
        if (!world.bStarted)
        {
            return;
        }

        m_MovementPointsLeft -= 2;
        if (m_MovementPointsLeft < 0)
        {
            m_MovementPointsLeft = 0;
        }
    }

    public void SetCounterPosition(Hex h)
    {
    }


    /// <summary>
    /// Places the counter on h: it leaves its old hex, updates position for a first placement, sets
    /// facing for vehicles and flags for infantry, joins the hex lists and sets melee. It returns
    /// false only for a missing or null hex.
    /// </summary>
    public bool setCounterOnHex(Hex h, Types.VehicleDirection nDirection, bool _bIsScenarioEdit, bool _bFromAutoSave, string sOrigin)
    {
        bool bIsInitialSetup = false;

        if (h == null || h.bIsNullHex)
        {
            Debug.LogWarning(sOrigin + " " + sName + " h==null in setCounterOnHex ");
            return false;
        }
        // An outside scenario edit move leaves the old hex cleanly. Any other call, including
        // every scenario edit call, counts as first placement and moves the model directly.
        if (actualCounterHex != null && !_bIsScenarioEdit)
        {
            if (m_bIsInfantry)
                actualCounterHex.UnSetFlag(pInfantry.Flag);
            actualCounterHex.RemoveCounter(this);
        }
        else
        {
            bIsInitialSetup = true;
            if (m_bIsInfantry)
            {
                pInfantry.transform.position = h.center;
            }
            else
            {
                // A vehicle placed on a building hex of water type is moved to its ground hex,
                // which also becomes actualCounterHex below.
                if (h.bIsBuilding) 
                {
                    if(h.terrainType == Types.TerrainType.Water)
                    {
                        h = h.GroundHex();
                    }
                }
                // Trenches lower the tank by 0.94 units, and water uses the flat centre.
                if(h.bIsTrench)
                {
                    Vector3 offset = new Vector3(0, -0.94f, 0);
                    pTank.transform.position = h.center+offset;
                }
                else if(h.terrainType == Types.TerrainType.Water || h.terrainType == Types.TerrainType.ShallowWater)
                {
                    pTank.transform.position = h.centerFlat;
                }
                else
                {
                    pTank.transform.position = h.center;
                }
               
            }
        }

        actualCounterHex = h;
       

       

        if (m_bIsVehicle)
        {

            // A reinforcement arrow sets the vehicle's facing, overriding the direction passed in.
            if(actualCounterHex.bHasReinForcementArrow)
            {
                nDirection = actualCounterHex.ReinForcementArrow.vehicleDirection;
            }

            m_VCA_Direction = nDirection;
            m_Turret_CA_Direction = myFunctions.Functions.TranslateTurretDirection(m_Tdirection, m_VCA_Direction);
            pTank.setOnHexDirection(m_VCA_Direction, sOrigin);
            if (!_bIsScenarioEdit)
            {
                if (!bIsInitialSetup)
                {
                    actualCounterHex.AddCounter(this);
                }
                else
                {
                    actualCounterHex.AddCounter(this);

                }
            }
            else if (_bIsScenarioEdit)
            {
                actualCounterHex.AddCounterInScenarioEdit(this);
            }
        }
        else if (m_bIsInfantry)
        {
            actualCounterHex.SetFlag(pInfantry.Flag);
            if (!_bIsScenarioEdit)
            {
                if (!bIsInitialSetup)
                {
                    actualCounterHex.AddCounter(this);
                }
                else
                {
                    actualCounterHex.AddCounter(this);
                }
            }
            else if (_bIsScenarioEdit)
            {
                actualCounterHex.AddCounterInScenarioEdit(this);
            }
            // Only a CPU unit's first real placement sets the Hunter's scenario start hex.
            if (!_bIsScenarioEdit && bIsInitialSetup)
            {
                if (m_owningPlayer.bCPU)
                {
                    Hunter.SetStartScenarioHex(actualCounterHex);
                }
            }
        }



        // Any enemy in h puts this counter and every enemy there into melee. An empty hex only
        // clears this counter's flag.
        if (h.bHasEnemyCounters(m_Fraction))
        {
            bIsInMelee = true;

            List<Counter> aa = h.aEnemyCounter(m_Fraction);
            if (aa != null)
            {
                foreach (Counter c in aa)
                {
                    c.bIsInMelee = true;
                }
            }
        }
        else
        {

            bIsInMelee = false;
        }


        return true;
    }
    #region withdrawl
    /// <summary>
    /// Copies turn state from another counter, including the Hunter flags when the owner is CPU.
    /// The source must then have a Hunter too.
    /// </summary>
    public void CopyValues(Counter fromInfantry)
    {
        // to keep Vehicle bounch Values
        m_bConcealed = fromInfantry.m_bConcealed;

        m_bFiredThisTurn = fromInfantry.m_bFiredThisTurn;
        m_bHas_FirstFired = fromInfantry.m_bHas_FirstFired;
        m_bHas_SubS_FirstFired = fromInfantry.m_bHas_SubS_FirstFired;
        m_bMovedThisTurn = fromInfantry.m_bMovedThisTurn;
        m_bIsRunning = fromInfantry.bIsRunning;
        m_bWasRunningLastTurn = fromInfantry.m_bWasRunningLastTurn;
        m_bIsWalking = fromInfantry.m_bIsWalking;

        m_MovementPointsLeft = fromInfantry.m_MovementPointsLeft;
        bIsInMelee = fromInfantry.bIsInMelee;
        if (owningPlayer.bCPU)
        {
            Hunter.bCanPrepFire = fromInfantry.Hunter.bCanPrepFire;
            Hunter.bCanAdvanceFire = fromInfantry.Hunter.bCanAdvanceFire;
            Hunter.bDidAdvanceFire = fromInfantry.Hunter.bDidAdvanceFire;
            Hunter.bPrepared = fromInfantry.Hunter.bPrepared;
            Hunter.bDidPreFire = fromInfantry.Hunter.bDidPreFire;
            Hunter.bDidMove = fromInfantry.Hunter.bDidMove;
            Hunter.bSecondMove = fromInfantry.Hunter.bSecondMove;
        }
    }
    #endregion

    #region checkfor first fire

    [HideInInspector]
    public int nMovingVehiclesOrSoldiers;

    /// <summary>
    /// Remembered by PushGunCheckEnd and CheckForFirstFire so TellReachTarget can pass it to
    /// FirstFireAt.
    /// </summary>
    private Types.ActionType m_LeadCounterMoveActionType;

    /// <summary>
    /// The Ring computes where the gun push ends and fills the stop and description outputs. The
    /// move action type is kept for TellReachTarget.
    /// </summary>
    public Hex PushGunCheckEnd( Types.ActionType MoveActionType, List<Counter> aActiveCounter, Counter thenGun, ref RingNode rn, ref bool bStopped, ref bool bCanNotEnter, ref string sDescription, bool bDescriptionOnly)
    {
        Hex PushGunEndHex = theRing.GetPushGunEndHexInPath(aActiveCounter, thenGun, ref rn, ref bStopped, ref bCanNotEnter, ref sDescription, bDescriptionOnly);

        m_LeadCounterMoveActionType = MoveActionType;

        return PushGunEndHex;
    }

    /// <summary>
    /// True when CheckForFirstFire found a first fire hex. TellReachTarget then triggers fire
    /// instead of the arrival camera.
    /// </summary>
    private bool m_bLeadCounterFirstFire = false;

    private bool m_bFirstFireAt;
    public bool bIsFirstFireAt
    {
        get
        {
            return m_bFirstFireAt;
        }

        set
        {
            m_bFirstFireAt = value;
        }
    }


    /// <summary>
    /// The Ring finds the first hex on the path where first fire applies, or null. The result
    /// decides what the last arriving unit triggers.
    /// </summary>
    public Hex CheckForFirstFire(ref List<FirstFireGroup> aFFG, Types.ActionType MoveActionType, List<Counter> aActiveCounter, ref RingNode rn)
    {
        Hex ffHex = theRing.GetFirstFireHexInPath(ref aFFG, MoveActionType, aActiveCounter, ref rn, true);

        m_LeadCounterMoveActionType = MoveActionType;

        m_bLeadCounterFirstFire = ffHex != null;
        return ffHex;
    }

    public bool CheckForLC_Grounded(ref RingNode rn, Hex movetarget, ref Hex LCGroundedHex)
    {
        return theRing.GetLC_GroundedHexInPath(ref rn, movetarget, ref LCGroundedHex);
    }

    /// <summary>
    /// Called when a unit's animation reaches its target. In PrepMovement the last arrival either
    /// starts first fire at this hex or tells the camera. CPU vehicles then turn to the pending
    /// turret direction and handle the hatch, exit arrows exit the hex, and grounding shows a
    /// flyer.
    /// </summary>
    public void TellReachTarget()
    {

        if (world.Phase == Types.Phase.PrepMovementPhase)
        {
            nMovingVehiclesOrSoldiers--;


            if (nMovingVehiclesOrSoldiers == 0)
            {
                if (m_bLeadCounterFirstFire)
                {
                    world.activeCounter.FirstFireAt(actualCounterHex, m_LeadCounterMoveActionType);
                }
                else
                {
                    world.CameraManager.InfantryReachedTarget();
                }
            }
        }
        if (owningPlayer.bHuman)
        {
            world.MapStrategic.ResetLasthex();
        }
        if (owningPlayer.bCPU)
        {
            //turret rotatation to first actual KeepInArea
            if (m_EndRotateTo_turretDirection != Types.VehicleDirection.undefined)
            {


                // The pending turret direction is applied once and then cleared.
                RotateTurretTo_CPU(m_EndRotateTo_turretDirection);
                m_EndRotateTo_turretDirection = Types.VehicleDirection.undefined;
            }

            //CPU hatch reactions
            Hunter.HandleHatch();

        }


        if (actualCounterHex.bHasExitArrow)
        {
            world.ExitAllInHex(actualCounterHex, m_Fraction, this);
        }

        if (m_bGrounded)
        {
            int nFlyerCountCounter = 0;
            world.CreateResultFlyer(actualCounterHex, ref nFlyerCountCounter).FlyToTarget(Types.OtherEventType.Grounded, this, FlagPosition, nFlyerCountCounter);
        }
    }



    public void makePathFollowLine(Types.VehicleDirection nDirection)
    {

        theRing.makePathFollowLine(m_bIsVehicle, nDirection, m_owningPlayer.bHuman);
    }

    #endregion

    #region Rout

    /// <summary>
    /// In the Rout phase, the first result stored for lastHex that has not fired yet is applied,
    /// and bFiredOn keeps it from firing twice. At the last hex, interdiction is turned off, the
    /// rout end is shown unless the unit died, and its front flag is removed.
    /// </summary>
    public void TellReachNextHex(Hex lastHex, bool bLastHex)
    {
        if (world.Phase == Types.Phase.RoutPhase)
        {


            foreach (InterdictionHex id in aInterdictionHex)
            {
                if (id.fireOnHex == lastHex)
                {
                    if (!id.bFiredOn)
                    {
                        id.bFiredOn = true;
                        world.activeCounter.FireInterdiction(lastHex, id.IFTResult, id.HeadOfBattleResult, bLastHex);
                        break;
                    }
                }
            }
            

            if (bLastHex)
            {

                world.activeCounter.SetInterdictionOff();
                if (!bIsKIAed)
                {
                    world.activeCounter.ShowEndOfRout(lastHex, RoutType);
                    actualCounterHex.AdjustCanFire(this);
                }
                world.AICam.RemoveFrontFlag(this);

            }

        }
    }

    /// <summary>
    /// Results computed ahead by CheckForInterdiction, one per interdicted path hex in order,
    /// replayed by TellReachNextHex.
    /// </summary>
    private List<InterdictionHex> aInterdictionHex = new List<InterdictionHex>();

    /// <summary>
    /// Rolls every interdiction the rout path will meet and returns the hex where the rout ends.
    /// That is the first hex giving KIA, the target when none does, or null when nothing
    /// interdicts.
    /// </summary>
    public Hex CheckForInterdiction(Hex moveTargetHex)
    {
        aInterdictionHex.Clear();
        
        List<Hex> aImpactOnHexes = theRing.GetInterdictionHexInPath(actualCounterHex);

        if (aImpactOnHexes.Count <= 0)
        {
            return null;
        }



        Types.HeadOfBattleResult theHeadOfBattleResult = Types.HeadOfBattleResult.NoEffect;
        Types.IFTResult theIFTresult = Types.IFTResult.NoEffect;

        bool bBroke = false;

        foreach (Hex h in aImpactOnHexes)
        {
            theIFTresult = world.THETable.CalcStatusResult_For_Infantry(Types.tIFT.MC0_, this, 0, ref theHeadOfBattleResult);

            // Unbreaks and Pins have no effect during interdiction.
            if (theIFTresult == Types.IFTResult.UnBreaks)
            {
                theIFTresult = Types.IFTResult.NoEffect;
            }
            if (theIFTresult == Types.IFTResult.Pins)
            {
                theIFTresult = Types.IFTResult.NoEffect;
            }

            // bBroke is tested before this hex can set it, so a squad's first K result stays K and
            // only a later one becomes KIA.
            if (bBroke)
            {
                switch (theIFTresult)
                {
                    case Types.IFTResult.Ked:
                    case Types.IFTResult.KedBrokenELR:
                    case Types.IFTResult.KedBroken:
                        theIFTresult = Types.IFTResult.KIAed;
                        break;

                }
            }
            if (bIsSquad)
            {
                switch (theIFTresult)
                {
                    case Types.IFTResult.Ked:
                    case Types.IFTResult.KedBrokenELR:
                    case Types.IFTResult.KedBroken:

                        bBroke = true;
                        break;

                }
            }
            // Half squads die on their first K result.
            if (bIsHalfSquad)
            {
                switch (theIFTresult)
                {
                    
                    case Types.IFTResult.Ked:
                    case Types.IFTResult.KedBrokenELR:
                    case Types.IFTResult.KedBroken:
                        theIFTresult = Types.IFTResult.KIAed;
                        break;

                }
            }


            // Every stored entry gets HeadOfBattleResult NoEffect. Example: squad path A, B: A
            // gives Ked (stored), B gives Ked, which turns into KIAed, so B is returned.
            theHeadOfBattleResult = Types.HeadOfBattleResult.NoEffect;

            if (theIFTresult == Types.IFTResult.KIAed)
            {
                Hex ht= h;
                InterdictionHex id2 = new InterdictionHex();
                id2.IFTResult = theIFTresult;
                id2.fireOnHex = h;
                id2.HeadOfBattleResult = theHeadOfBattleResult;
                aInterdictionHex.Add(id2);

                return ht;
            }
            else
            {
                InterdictionHex id2 = new InterdictionHex();
                id2.IFTResult = theIFTresult;
                id2.fireOnHex = h;
                id2.HeadOfBattleResult = theHeadOfBattleResult;
                aInterdictionHex.Add(id2);

            }
        }


        return moveTargetHex;
    }

    #endregion


    #region tanks

    #region turret traverse

    /// <summary>
    /// Hull facing; undefined until the counter is placed.
    /// </summary>
    private Types.VehicleDirection m_VCA_Direction = Types.VehicleDirection.undefined;

    /// <summary>
    /// Absolute turret facing, kept in step with m_Tdirection and the hull facing.
    /// </summary>
    private Types.VehicleDirection m_Turret_CA_Direction = Types.VehicleDirection.NW;

    /// <summary>
    /// Turret direction relative to the hull. TranslateTurretDirection turns it into
    /// m_Turret_CA_Direction.
    /// </summary>
    private Types.TurretDirection m_Tdirection;

    /// <summary>
    /// Turret facing a CPU vehicle should end with once its move animation finishes.
    /// </summary>
    private Types.VehicleDirection m_EndRotateTo_turretDirection = Types.VehicleDirection.undefined;

    public bool bIsTurreted
    {
        get
        {
            return m_bIsVehicle && pTank.bIsTurreted;
        }
    }

    public Types.VehicleDirection VCA_Direction
    {
        get { return m_VCA_Direction; }
    }

    public Types.VehicleDirection Turret_CA_Direction
    {
        get
        {
            return m_Turret_CA_Direction;
        }
    }

    public bool isHexInTCA(Hex h)
    {
        if (h == null)
        {
            Debug.Log("isHexInTCA hTarget null");
            return false;
        }
        // Null targets are rejected with a log; other hexes are tested against the turret facing,
        // and isHexInVCA does the same for the hull.
        return myFunctions.Functions.bHexIsInFacing(actualCounterHex, h, Turret_CA_Direction, this);
    }

    public bool isHexInVCA(Hex h)
    {
        if (h == null)
        {
            Debug.Log("isHexInVCA hTarget null");
            return false;
        }
        return myFunctions.Functions.bHexIsInFacing(actualCounterHex, h, m_VCA_Direction, this);
    }

    public bool isHexIn_Rear_TCA(Hex h)
    {
        if (h == null)
        {
            Debug.Log("isHexInVCA hTarget null");
            return false;
        }

        // The rear arc is derived from the current turret facing before the same facing test.
        Types.VehicleDirection Rear_Turret_CA_Direction = myFunctions.Functions.Translate_TCA_To_Rear_TCA(m_Turret_CA_Direction);

        return myFunctions.Functions.bHexIsInFacing(actualCounterHex, h, Rear_Turret_CA_Direction, this);
    }

    /// <summary>
    /// With riders loaded, each passenger is flagged to bail out, then an NE result is applied to
    /// riders inside a display container so the damage animates.
    /// </summary>
    public void RidersMustBailOut()
    {
        if (pTank.bHasLoadedRiders)
        {
            // riders must bail out
            foreach (Counter c in pTank.aPassengersCounter)
            {
                c.pInfantry.bMustBailOut = true;
            }

            world.THETable.sDebug = "";
            world.activeCounter.CreateDisplayContainer();
            world.THETable.ApplyyIFTResult_On_CE_or_Riders_Vehicle(this, Types.tIFT.NE__, Types.tIFT.NE__, false);
            world.activeCounter.DisplayContainer_AnimateDamage();
        }
    }
    /// <summary>
    /// The target's direction relative to the hull becomes the turret direction. Any rotation by a
    /// non-gun makes riders bail out, and fire ability is refreshed.
    /// </summary>
    public void RotateTurretTo_ActionButton(Hex h)
    {
        if (h == null)
        {
            Debug.Log("RotateTurretTo hTarget null");
            return;
        }


        m_Tdirection = myFunctions.Functions.HexIsInDirection(actualCounterHex, h, m_VCA_Direction);

        m_Turret_CA_Direction = myFunctions.Functions.TranslateTurretDirection(m_Tdirection, m_VCA_Direction);

        pTank.RotateTurretTo(m_Tdirection);

        if (!bIsGun)
        {
            RidersMustBailOut();
        }

        actualCounterHex.AdjustCanFire(this);


    }

    /// <summary>
    /// Takes an absolute direction and converts it to relative. Riders only bail out when the
    /// turret ends up off the hull facing.
    /// </summary>
    public void RotateTurretTo_CPU(Types.VehicleDirection _newTurretDirection)
    {
        if (_newTurretDirection == Types.VehicleDirection.undefined)
        {
            Debug.Log("RotateTurretTo undefined");
            return;
        }



        Types.TurretDirection t = myFunctions.Functions.Direction_TurretDirection(_newTurretDirection, m_VCA_Direction);

        pTank.RotateTurretTo(t);
        m_Turret_CA_Direction = _newTurretDirection;

        if (!(bIsGun) && m_VCA_Direction != m_Turret_CA_Direction)
        {
            RidersMustBailOut();
        }
        m_Tdirection = t;

        actualCounterHex.AdjustCanFire(this);
    }

    /// <summary>
    /// Turreted vehicles whose turret is off the hull facing are turned back to the front.
    /// </summary>
    public void RotateTurretToZero()
    {
        if (m_Turret_CA_Direction != m_VCA_Direction)
        {
            if (bIsTurreted)
            {
                m_Tdirection = Types.TurretDirection.Zero;
                m_Turret_CA_Direction = m_VCA_Direction;


                pTank.RotateTurretTo(m_Tdirection);

                actualCounterHex.AdjustCanFire(this);
            }
        }
    }
    #endregion

    #region Refit Counter
    /// <summary>
    /// Resets fire and movement for the new Defensive Fire phase. CPU counters not on their turn
    /// reset the Hunter's last action.
    /// </summary>
    public void RefitAtStartOfDefensiveFirePhase()
    {

        if (owningPlayer.bCPU)
        {
            if (world.activeTurnPlayer != owningPlayer)
            {
                Hunter.ResetLastAction();
            }
        }
        if (m_bIsInfantry)
        {
            // Units that can act clear fired-this-turn. A used first fire turns into used
            // subsequent fire, so one more step cannot be taken. Units that are broken, in melee
            // or Ti are marked fully spent.
            if (!(bIsBroken_OR_Desperate_OR_StunShock || bIsInMelee||m_bIsTi))
            {


                // reset each initiative player Phase
                m_bFiredThisTurn = false;
                if (m_bHas_FirstFired)
                {
                    m_bHas_SubS_FirstFired = true;
                }



                m_bMovedThisTurn = false;

                m_MovementPointsLeft = 0;

                m_LeaderBonusMovementPointsLeft = 0;
                m_bLeaderMovementBonus = false;
                m_PP_MovementPointsWalkingRegain = 0;


                SetStatus("RefitAtStartOfDefensiveFirePhase");

            }
            else
            {
                m_bMovedThisTurn = true;
                m_bFiredThisTurn = true;
                m_bHas_FirstFired = true;
                m_bHas_SubS_FirstFired = true;
                m_bMovedThisTurn = true;


                m_MovementPointsLeft = 0;
                m_LeaderBonusMovementPointsLeft = 0;
                m_bLeaderMovementBonus = false;
                m_PP_MovementPointsWalkingRegain = 0;
            }
        }
        else if (m_bIsVehicle)
        {
            // Vehicles able to act get the same fire reset, and the dispenser is marked used.
            // Stunned, shocked, melee or Ti vehicles keep their state.
            if (!(bIsBroken_OR_Desperate_OR_StunShock || bIsInMelee||m_bIsTi))
            {

                m_bMovedThisTurn = false;



                m_bFiredThisTurn = false;
                if (m_bHas_FirstFired)
                {
                    m_bHas_SubS_FirstFired = true;
                }


                pTank.bHasUsedDispenser = true;


                m_MovementPointsLeft = 0;
                m_LeaderBonusMovementPointsLeft = 0;

                SetStatus("RefitAtStartOfDefensiveFirePhase");
            }
        }
    }

    /// <summary>
    /// True only when neither fire step is used and the hex can fire at an enemy.
    /// </summary>
    public bool bCheckDefensiveFire()
    {
        int nTemp = 0;

        if (!m_bHas_FirstFired)
        {
            if (!m_bHas_SubS_FirstFired)
            {
                if (actualCounterHex.bCanFireAtEnemy(this, ref nTemp))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Active side: infantry able to advance get a full reset with all MPs and the advance movement
    /// type, and return true. Everything else on the active side, vehicles included, is blocked and
    /// returns false. Inactive side: able units get their fire reset and stay put.
    /// </summary>
    public bool RefitAtStartOfAdvancePhase(bool bActivePlayer)
    {

        if (bActivePlayer)
        {
            if (bIsVehicle)
            {
                // Hatch tracking and dispenser are reset for active vehicles before the general
                // handling below.
                m_bHandled_Hatch_This_Phase = false;
                m_bHatch_open_at_start_of_Phase = bHatchIsOpen;
                pTank.bHasUsedDispenser = true;
            }


            if (m_bIsInfantry && !bIsPinned && !bIsBroken_OR_Desperate_OR_StunShock && !bIsInMelee && m_cMannedGun == null && !m_bIsTi&&!bIsLoadedInVehicle)
            {
                m_bCanAdvance = true;
                m_bHas_FirstFired = false;
                m_bHas_SubS_FirstFired = false;
                m_bFiredThisTurn = false;
                m_pSW_Fired_1 = null;
                m_pSW_Fired_2 = null;
                m_bMovedThisTurn = false;
                m_MovementPointsLeft = m_MovementPoints;
                m_MovementType = Types.MovementType.AdvanceType;
                m_bHasMovedToNewHex = false;
                m_LeaderBonusMovementPointsLeft = 0;
                // Leader bonus and PP malus are worked out after MPs are restored, since getMps
                // depends on them.
                getLeaderMovementBonusPPmalus();
                return true;
            }
            m_bCanAdvance = false;
            m_bHas_FirstFired = false;
            m_bHas_SubS_FirstFired = false;
            m_bFiredThisTurn = false;
            m_bMovedThisTurn = true;
            m_MovementPointsLeft = 0;
            m_LeaderBonusMovementPointsLeft = 0;
            m_bLeaderMovementBonus = false;
            m_PP_MovementPointsWalkingRegain = 0;
            return false;

        }
        else
        {
            if (m_bIsInfantry)
            {
                // Inactive infantry that can act may fire but cannot move; their small weapons are
                // reset to not moved.
                if (!bIsBroken_OR_Desperate_OR_StunShock && !bIsInMelee && m_cMannedGun == null && !m_bIsTi)
                {
                    m_bCanAdvance = false;
                    m_bHas_FirstFired = false;
                    m_bHas_SubS_FirstFired = false;
                    m_bFiredThisTurn = false;
                    m_pSW_Fired_1 = null;
                    m_pSW_Fired_2 = null;
                    m_bMovedThisTurn = true;
                    m_MovementPointsLeft = 0;
                    if (m_bIsInfantry)
                    {
                        m_MovementType = Types.MovementType.AdvanceType;
                    }
                    if (pInfantry.bHasSmallWeapons)
                    {
                        pInfantry.Set_SmallWeapons_ToHas_NotMoved();
                    }

                    actualCounterHex.AdjustCanFire(this);
                }
                else
                {
                    m_bCanAdvance = false;
                    //Attacker can't advance
                    m_bHas_FirstFired = true;
                    m_bFiredThisTurn = true;
                    m_bMovedThisTurn = true;
                    m_MovementPointsLeft = 0;
                    m_LeaderBonusMovementPointsLeft = 0;
                    m_bLeaderMovementBonus = false;
                }
            }
            else if (bIsVehicle)
            {
                // Inactive vehicles able to act get their fire state and weapons reset.
                if (!bIsBroken_OR_Desperate_OR_StunShock && !bIsInMelee)
                {

                    m_bHas_FirstFired = false;
                    m_bHas_SubS_FirstFired = false;
                    m_bFiredThisTurn = false;

                    pTank.setWeaponsTo_Not_Fired();
                    m_bMovedThisTurn = false;
                    m_bHasMovedToNewHex = false;
                    actualCounterHex.AdjustCanFire(this);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Start-of-turn refit for units entering by reinforcement arrow. Unloaded infantry lose 4 MPs,
    /// floored at 0. Vehicles with MPs get half their allowance plus 1: 26 becomes 14 and 25
    /// becomes 13.
    /// </summary>
    public void RefitAtSetupByReinfArrow_HalfMovementPoints()
    {
        RefitAtStartOfTurn(true);
        if (m_bIsInfantry)
        {
            if (!bIsLoaded)
            {
                m_MovementPointsLeft -= 4;
                if (m_MovementPointsLeft < 0)
                {
                    m_MovementPointsLeft = 0;
                }
            }
        }
        else if (m_bIsVehicle)
        {
            if (m_MovementPointsLeft > 0 && m_MovementPoints>0)
            {
                m_MovementPointsLeft = (int)(m_MovementPoints / 2.0f);
                m_MovementPointsLeft += 1;
            }
        }
    }
    /// <summary>
    /// Start-of-turn reset of fire, movement, leader bonus and load state. Only active player units
    /// leave Ti and get the running and walking allowance updated.
    /// </summary>
    public void RefitAtStartOfTurn(bool bActivePlayer)
    {


        if (m_bIsInfantry)
        {
            m_bCanAdvance = false;
            m_MovementType = Types.MovementType.InfantryType;

            m_bHas_FirstFired = false;
            m_bHas_SubS_FirstFired = false;
            m_pSW_Fired_1 = null;
            m_pSW_Fired_2 = null;
            m_bFiredThisTurn = false;
            if (bActivePlayer)
            {
                Un_Ti();
            }
            // Broken, melee or Ti infantry start the turn already moved with 0 MPs.
            if (!(bIsBroken_OR_Desperate_OR_StunShock || bIsInMelee || m_bIsTi))
            {
                m_bMovedThisTurn = false;
                m_bHasMovedToNewHex = false;
                m_MovementPointsLeft = m_MovementPoints;
            }
            else
            {
                m_bMovedThisTurn = true;
                m_MovementPointsLeft = 0;
            }

            if (pInfantry.bHasSmallWeapons)
            {
                pInfantry.Set_SmallWeapons_ToHas_NotMoved();
            }

            LeaderA = null;
            LeaderB = null;

            m_LeaderBonusMovementPointsLeft = 0;
            m_bLeaderMovementBonus = false;
            m_nUsedMPs = 0;
            m_bHasUnLoaded = false;

            m_nPassengerQuartersUsed = 0;

            if (!bIsBroken_OR_Desperate_OR_StunShock)
            {
                // The leader check runs before the running flags below are updated, so bCanRun
                // inside it still sees last turn's flags.
                getLeaderMovementBonusPPmalus();
                if (bActivePlayer)
                {


                    // A unit that did not run and is not loaded gets 4 more, so an MMC starts at 8
                    // + 4 = 12. A unit that ran starts at 8 and cannot run again.
                    if (m_bIsRunning)
                    {

                        m_bWasRunningLastTurn = true;
                    }
                    else
                    {
                        m_bWasRunningLastTurn = false;
                        if (!m_bIsLoaded)
                        {
                            m_MovementPointsLeft += 4;
                        }
                    }

                    // Loaded infantry always start with exactly 8.
                    if (m_bIsLoaded)
                    {
                        m_MovementPointsLeft = 8;
                    }


                    m_bIsRunning = false;





                }

            }
            m_bIsWalking = false;
        }
        else if (m_bIsVehicle)
        {
            // Forgets last turn's unload hex, so the first unload this turn pays its quarter
            // again.
            unloadHex = null;
            if (bActivePlayer)
            {
                Un_Ti();


                pTank.bHasUsedDispenser = false;
            }
            // Ti vehicles keep last turn's fire and move state; all others get full MPs and fresh
            // weapons.
            if (!(m_bIsTi))
            {
                m_bHas_FirstFired = false;
                m_bHas_SubS_FirstFired = false;
                m_bFiredThisTurn = false;
                pTank.setWeaponsTo_Not_Fired();
                pTank.setWeaponsTo_Not_TriedRepair();
                m_bMovedThisTurn = false;
                m_bHasMovedToNewHex = false;
                m_MovementPointsLeft = m_MovementPoints;
                m_nMaxMpsInfantrySpendOnLoadUnLoad = 0;

                m_bHandled_Hatch_This_Phase = false;
                m_bHatch_open_at_start_of_Phase = bHatchIsOpen;
            }
        }

        SetStatus("RefitAtStartOfTurn");
    }

    public void UnPin_UnStun()
    {
        // after rally are all non broken counter that where
        // stunned or pinned at the start of the phase
        // unpin/unStun
        if (m_bIsInfantry)
        {
            // Status is only refreshed when pInfantry or pTank reports that something changed.
            if (pInfantry.UnPin())
            {
                SetStatus("start of rally phase UnPin");
            }
        }
        else
        {
            if (pTank.UnStun())
            {
                SetStatus("start of rally phase UnStun");
            }

        }
    }
    public void Recuperation()
    {


        // Only vehicles recuperate; infantry skip this call.
        if (m_bIsVehicle)
        {
            if (pTank.Recuperation())
            {
                SetStatus("start of rally phase Recuperation");
            }
        }
    }

    public int nStunResults
    {
        get
        {
            // Vehicles only; read from pTank.
            return pTank.nStunResults;
        }
    }

    #endregion

    #endregion

    public bool bIsTestCounter;

    /// <summary>
    /// Edit mode removal: small weapons are destroyed silently and the counter goes straight out of
    /// the hex's side list rather than through Hex.RemoveCounter. The position marker is hidden
    /// once the hex is empty, then the counter leaves the world lists.
    /// </summary>
    public void RemoveEditCounter()
    {
        if (bIsInfantry)
        {
            pInfantry.DropAllSmallWeaponSilentDestroy();
        }

        if (m_actualCounterHex != null)
        {
            switch (Fraction)
            {
                case Types.Fraction.Allied:
                    m_actualCounterHex.aAlliedCounter.Remove(this);
                    break;
                case Types.Fraction.Axis:
                    m_actualCounterHex.aAxisCounter.Remove(this);
                    break;
                case Types.Fraction.Neutral:
                    break;
            }
            if (m_actualCounterHex.bWoodsOrBuildingForPositionHex)
            {
                if ((m_actualCounterHex.aAlliedCounter.Count + m_actualCounterHex.aAxisCounter.Count) == 0)
                {
                    m_actualCounterHex.InfantryPositionHex.Hide();
                }
            }
        }
        switch (m_Fraction)
        {
            case Types.Fraction.Allied:
                world.aAlliedCounters.Remove(this);
                break;
            case Types.Fraction.Axis:
                world.aAxisCounters.Remove(this);
                break;
            case Types.Fraction.Neutral:
                break;
        }
        world.aCounterList.Remove(this);
    }
    /// <summary>
    /// Infantry return pInfantry's star count; vehicles return 0.
    /// </summary>
    public int TestSoldiers()
    {
        int nStars = 0;
        if (m_bIsInfantry)
        {
            nStars += pInfantry.TestSoldiers();

        }
        return nStars;
    }

    /// <summary>
    /// Consistency checks that only log: duplicate passengers in a vehicle, unloaded live infantry
    /// with no hex or a negative position number, and KIA infantry that still hold a position above
    /// 0.
    /// </summary>
    public void TestCounter()
    {
        if (bIsVehicle)
        {
            if(bHasLoadedPassengers)
            {
                List<Counter> aPassengerC = new List<Counter>();
                foreach (Counter c in pTank.aPassengersCounter)
                {

                    if (!aPassengerC.Contains(c))
                    {
                        aPassengerC.Add(c);
                    }
                    else
                    {
                        Debug.Log("Error Unit is twice in vehicle: "+ c.sDebugName);
                    }
                }

            }
        }
        else
        {
            if(!bIsLoaded && !bIsKIAed)
            {

                if(actualCounterHex == null)
                {
                    Debug.Log(" actualCounterHex == null "+ sDebugName);
                }
                if (pInfantry.Flag.nPositionNumber<0)
                {
                    Debug.Log(pInfantry.Flag.nPositionNumber.ToString()+ "pInfantry.Flag.nPositionNumber == -1 " + sDebugName);
                }

            }
            if (bIsKIAed)
            {
                if (pInfantry.Flag.nPositionNumber > 0)
                {
                    Debug.Log(pInfantry.Flag.nPositionNumber.ToString() + " KIAed and pInfantry.Flag.nPositionNumber>-1 " + sDebugName);
                }
            }
        }
    }

    /// <summary>
    /// Removes a dead counter from play and keeps it as a wreck. Infantry first lose their small
    /// weapons (silently when loaded) and release any gun they man, which turns neutral.
    /// </summary>
    public void KillCounter()
    {
        if (m_bIsInfantry)
        {
            if (bIsLoaded)
            {


                pInfantry.DropAllSmallWeaponSilentDestroy();

            }
            else
            {

                pInfantry.DropOrDestroyRandomAllSmallWeapons();

            }
            if (bIsManningGun)
            {
                Crew_UnManGun();
            }
        }

        if (m_actualCounterHex != null)
        {
            actualCounterHex.RemoveCounter(this);
            if (bIsInfantry)
            {
                actualCounterHex.UnSetFlag(pInfantry.Flag);
            }

        }

        // Side list removal uses the current fraction, so it happens before the fraction is set to
        // Neutral.
        switch (m_Fraction)
        {
            case Types.Fraction.Allied:
                world.aAlliedCounters.Remove(this);
                break;
            case Types.Fraction.Axis:
                world.aAxisCounters.Remove(this);
                break;
            case Types.Fraction.Neutral:
                break;
        }

        m_Fraction = Types.Fraction.Neutral;

        world.checkForLastCounter();

        // Kept in the world and hex wreck lists and in the destroyed list. Ring path, range lines
        // and area data for this counter are cleared.
        world.aWrecks.Add(this);
        actualCounterHex.AddWreck(this);

        theRing.DestroyPathline();
        world.DestroyRangeLines();

        world.aDestroyedCounterList.Add(this);
        world.aCounterList.Remove(this);

        world.HexFieldStra.CleanUpAreasForCounter(this);
    }

    /// <summary>
    /// Takes a unit off board through an exit. KIAed units are skipped. A vehicle takes its
    /// passengers with it. The list handling matches KillCounter, but no wreck is kept.
    /// </summary>
    public void ExitCounter()
    {
        if (bIsKIAed)
        {
            return;
        }
        HideTankOrSoldiers();
        if (m_bIsInfantry)
        {
            pInfantry.StopSoldiers();
            pInfantry.DeActivateAudio();
            pInfantry.SetToIsKIAed();

        }
        else if (m_bIsVehicle)
        {

            pTank.tankAudio.DeActivate();
            pTank.bIsKIAed = true;
            pTank.SetTankOffBoard();
            if (bHasLoadedPassengers)
            {
                foreach (Counter c in pTank.aPassengersCounter)
                {
                    c.ExitCounter();
                }
            }

            pTank.DisableBinoc();

        }

        if (m_actualCounterHex != null)
        {
            actualCounterHex.RemoveCounter(this);
            if (bIsInfantry)
            {
                actualCounterHex.UnSetFlag(pInfantry.Flag);
            }
        }

        switch (m_Fraction)
        {
            case Types.Fraction.Allied:
                world.aAlliedCounters.Remove(this);
                break;
            case Types.Fraction.Axis:
                world.aAxisCounters.Remove(this);
                break;
            case Types.Fraction.Neutral:
                break;
        }

        m_Fraction = Types.Fraction.Neutral;

        world.checkForLastCounter();

        world.aDestroyedCounterList.Add(this);
        world.aCounterList.Remove(this);

        world.HexFieldStra.CleanUpAreasForCounter(this);
    }

    /// <summary>
    /// Edit mode removal: it goes through the hex's scenario edit list and is not added to any
    /// wreck or destroyed list.
    /// </summary>
    public void KillCounterInScenarioEditMode()
    {
        if (m_actualCounterHex != null)
        {
            actualCounterHex.RemoveScenarioEditCounter(this);
        }



        switch (m_Fraction)
        {
            case Types.Fraction.Allied:
                world.aAlliedCounters.Remove(this);
                break;
            case Types.Fraction.Axis:
                world.aAxisCounters.Remove(this);
                break;
            case Types.Fraction.Neutral:
                break;
        }

        m_Fraction = Types.Fraction.Neutral;

        world.aCounterList.Remove(this);
    }

    #region Infantry Fire

    /// <summary>
    /// With both fire steps used, pInfantry is told that only items can still fire. The rest of the
    /// choice is pInfantry's.
    /// </summary>
    public Types.FireInfantry_Combination Infantry_GetFireCombination(Hex h, int nRange, Types.TargetType targetType, bool bActiveSWsOnly)
    {
        bool bActualAndItemsCanFire = true;

        if (m_bHas_FirstFired && m_bHas_SubS_FirstFired)
        {
            bActualAndItemsCanFire = false;
        }

        return pInfantry.CanFireAt(nRange, targetType, bActualAndItemsCanFire, bActiveSWsOnly, h.bIsInWater);
    }
    #endregion

    #region Vehicle Fire


    /// <summary>
    /// Vehicles that have used all their fire get Non, and so do DD tanks sitting in water.
    /// Otherwise pTank combines lone-tank and lone-unarmored target flags with the arcs the target
    /// lies in.
    /// </summary>
    public Types.FireVehicle_Combination Vehicle_GetFireCombination(Hex hTarget, int nRange, Types.TargetType targetType, ref bool bNormalRange, bool bIsFirstFire)
    {
        if (bHas_Final_Fired)
        {
            return Types.FireVehicle_Combination.Non;
        }

        bool bHasIFT = false;
        if (hTarget.bHasEnemyTankAlone(m_Fraction))
        {
            bHasIFT = true;
        }
        bool bHasAdjUnarmored = false;
        if (hTarget.bHasEnemyUnarmoredAlone(m_Fraction))
        {
            bHasAdjUnarmored = true;
        }
        if(pTank.bIsDD_Tank)
        {
            if(actualCounterHex.terrainType == Types.TerrainType.Water)
            {
                return Types.FireVehicle_Combination.Non;
            }
        }


        return pTank.GetFireCombination(bHasIFT,
                                        bHasAdjUnarmored,
                                        nRange,
                                        isHexInTCA(hTarget),
                                        isHexInVCA(hTarget),
                                        isHexIn_Rear_TCA(hTarget),
                                        hTarget.bIsInWater,
                                        targetType,
                                        ref bNormalRange,
                                        bIsFirstFire);
    }

    #endregion
    #region InfantryShootingStuff

    /// <summary>
    /// Picks the infantry fire action by range. Snipers always use sniper fire. Range 1 is adjacent
    /// fire. Below normal range is normal fire, unless long range is already chosen. Up to long
    /// range is long fire, and beyond that an MG that reaches gives Fire_MG. With normal range 4
    /// and long 8: 3 is normal, 4 is long, 9 with an MG is MG.
    /// </summary>
    public void GetFire_IFT_ActionType(ref Types.ActionType FireActionType, int nRange)
    {
        if (bIsSniper)
        {
            FireActionType = Types.ActionType.Fire_Sniper;
            return;
        }


        if (nRange == 1)
        {
            FireActionType = Types.ActionType.FireInfantryAdjacent;
            return;
        }

        if (nRange < pInfantry.nNormalRange)
        {
            if (FireActionType != Types.ActionType.FireInfantryLonglRange)
            {
                FireActionType = Types.ActionType.FireInfantryNormalRange;
                return;
            }

        }
        else
        {

            if (nRange <= pInfantry.nLongRange)
            {
                FireActionType = Types.ActionType.FireInfantryLonglRange;
                return;
            }
            else if (pInfantry.bCanFireMG_at_Range(nRange))
            {
                if (FireActionType != Types.ActionType.FireInfantryLonglRange && FireActionType != Types.ActionType.FireInfantryNormalRange)
                {
                    FireActionType = Types.ActionType.Fire_MG;
                }
            }
        }
    }

    /// <summary>
    /// Only infantry that carry an FT and were asked for FT fire get firepower. It comes from
    /// pInfantry, with half against concealed targets, and the pinned output comes from pInfantry.
    /// </summary>
    public float Get_Infantry_FlameThrower_FirePowerAtRange(ref pSmallWeapon pFT, Types.ActionType FireActionType, int nRange, ref float FirePowerVsConcealed, bool _bIsFirstFire, ref bool bIsPinned, ref bool bIsLongRange, string sSource, ref string sFirerFireDescription, bool bWithFireDescription)
    {
        float _FirePower = 0;

        FirePowerVsConcealed = 0;





        if (pInfantry.bHasFT)
        {
            if (FireActionType == Types.ActionType.Fire_FT_Infantry)
            {
                float nMax = 0;

                bIsPinned = pInfantry.bIsPinned;

                nMax = pInfantry.Get_FT_FirePower(ref pFT, FireActionType, nRange, m_nClosestKnownEnemyRange, m_bHasMovedToNewHex, bIsPinned, m_bIsLoaded_in_Truck, m_bIsLoaded, _bIsFirstFire, ref sFirerFireDescription, bWithFireDescription);
                if (nMax > 0)
                {
                    FirePowerVsConcealed = nMax / 2.0f;
                    _FirePower = nMax;

                }
            }
        }

        return _FirePower;

    }

    /// <summary>
    /// Same as the FT method for demolition charges, except that a pinned unit gets 0.
    /// </summary>
    public float Get_Infantry_DC_FirePowerAtRange(ref pSmallWeapon pDC, Types.ActionType FireActionType, int nRange, ref float FirePowerVsConcealed, bool _bIsFirstFire,  string sSource, ref string sFirerFireDescription, bool bWithFireDescription)
    {
        float _FirePower = 0;

        FirePowerVsConcealed = 0;



        if (pInfantry.bHasDC )
        {
            if (FireActionType == Types.ActionType.Fire_DC)
            {
                if (!pInfantry.bIsPinned)
                {


                    float nMax = 0;

                    nMax = pInfantry.Get_DC_FirePower(ref pDC, FireActionType, nRange, m_nClosestKnownEnemyRange, m_bHasMovedToNewHex, bIsPinned, m_bIsLoaded_in_Truck, m_bIsLoaded, _bIsFirstFire, ref sFirerFireDescription, bWithFireDescription);
                    if (nMax > 0)
                    {
                        FirePowerVsConcealed = nMax / 2.0f;
                        _FirePower = nMax;
                    }
                }
            }
        }

        return _FirePower;

    }
    /// <summary>
    /// Pinned is ignored in the Advance phase. A sniper within normal range that has not finished
    /// firing gets its full firepower, unless pinned, moved to a new hex or loaded. Calling it for
    /// anything else logs an error and returns 0.
    /// </summary>
    public float Get_Sniper_FirePower(Types.ActionType _FireActionType, int _nRange, ref string sFirerFireDescription, bool bWithFireDescription)
    {
        float _FirePower = 0;

        bool bIsPinned = this.bIsPinned;
        if(world.Phase == Types.Phase.AdvancePhase)
        {
            bIsPinned = false;
        }
        if (_FireActionType == Types.ActionType.Fire_Sniper && bIsSniper)
        {
            if (_nRange <= pInfantry.nNormalRange)
            {

                if (!bHas_Final_Fired)
                {
                    
                    _FirePower = pInfantry.nFirePower;

                   
                    

                    if (bIsPinned || m_bHasMovedToNewHex || m_bIsLoaded)
                    {
                        _FirePower = 0;
                    }
                }
                else
                {
                    _FirePower = 0;
                }
            }
            else
            {
                _FirePower = 0;
            }
        }
        else
        {
            Debug.LogError("Not SniperFirePower " + sDebugName + " " + _FireActionType.ToString() + " " + m_unitType.ToString());
        }

        if (bWithFireDescription)
        {
            sFirerFireDescription = sFirerFireDescription + myFunctions.Functions.sGetFlagSymbol(this);
        }

        return _FirePower;
    }
    /// <summary>
    /// Inherent infantry firepower plus MG firepower at a range. Leaders and units whose squad may
    /// not fire add only MG firepower. A separate value against concealed targets is returned
    /// through FirePowerVsConcealed.
    /// </summary>
    public float Get_Infantry_FirePowerAtRange(Types.ActionType FireActionType, int nRange, ref float FirePowerVsConcealed, bool _bIsFirstFire, ref bool bIsAssaultFire, ref bool _bIsPinned, ref bool bIsLongRange, bool bSquadCanFire,  string sSource, ref string sFirerFireDescription, bool bWithFireDescription, List<pSmallWeapon> _aMGs)
    {


        bool bDebug = false;


        if (pInfantry == null)
        {
            Debug.LogError("pInfantry==null in GetFirePowerAtRange");
            return 0;
        }

        if (FireActionType == Types.ActionType.Fire_Sniper || bIsSniper)
        {
            Debug.LogError("SniperFirePower");
            return 0;
        }
       

        float _FirePower = 0;
        FirePowerVsConcealed = 0;


        bIsLongRange = false;

        // Pinned has no effect in the Advance phase.
        _bIsPinned = pInfantry.bIsPinned;
        if(world.Phase == Types.Phase.AdvancePhase)
        {
            _bIsPinned = false;
        }
        if (!bIsLeader)
        {


            if (bSquadCanFire)
            {



                if (FireActionType != Types.ActionType.Fire_MG)
                {




                    if (nRange <= pInfantry.nLongRange)
                    {
                        _FirePower = pInfantry.nFirePower;

                        if (_FirePower > 0)
                        {
                            // Doubled when adjacent, halved beyond normal range (and marked long),
                            // halved again when pinned, and halved again when loaded, twice in a
                            // truck: firepower 4 at range 1 gives 8, and 4 when pinned.
                            if (nRange == 1)
                            {
                                _FirePower *= 2;
                            }
                            else if (nRange > pInfantry.nNormalRange)
                            {
                                bIsLongRange = true;
                                _FirePower /= 2;
                            }
                            if (_bIsPinned)
                            {
                                _FirePower /= 2;
                            }

                            if (m_bIsLoaded)
                            {
                                _FirePower /= 2;
                                if (m_bIsLoaded_in_Truck)
                                {
                                    _FirePower /= 2;
                                }
                            }

                            FirePowerVsConcealed = _FirePower / 2;
                            // Subsequent first fire, with the first step used and the second open,
                            // is never allowed at long range. It is halved within the closest
                            // known enemy range and 0 beyond it.
                            if (_bIsFirstFire)
                            {
                                if (m_bHas_FirstFired && !m_bHas_SubS_FirstFired)
                                {
                                    if (!bIsLongRange)
                                    {
                                        if (nRange <= m_nClosestKnownEnemyRange)
                                        {
                                            _FirePower /= 2;
                                            FirePowerVsConcealed = _FirePower / 2;
                                        }
                                        else
                                        {

                                            _FirePower = 0;
                                            FirePowerVsConcealed = 0;
                                        }
                                    }
                                    else
                                    {
                                        _FirePower = 0;
                                        FirePowerVsConcealed = 0;
                                    }
                                }
                            }
                            else
                            {
                                // Active units, or any unit in Defensive Fire, that moved to a new
                                // hex are halved. Assault fire within normal range rounds up and
                                // adds 1: 4 halves to 2 and becomes 3, 7 halves to 3.5 and becomes
                                // 5.
                                if (bIsActiv || bIsActivPassenger || world.Phase == Types.Phase.DefensiveFirePhase)
                                {
                                    if (m_bHasMovedToNewHex)
                                    {
                                        _FirePower /= 2;
                                        FirePowerVsConcealed = _FirePower / 2;
                                        if (!bIsLongRange)
                                        {
                                            if (bAssaultFire)
                                            {
                                                bIsAssaultFire = true;
                                                _FirePower = Mathf.Ceil(_FirePower) + 1;

                                                FirePowerVsConcealed = _FirePower / 2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }





                }
            }
        }

        float _MGFirePower = 0;
        float __FirePower = _FirePower;
        if (pInfantry.bHasSmallWeapons)
        {

            // MG firepower is added on top, with half against concealed, for leaders too.
            _MGFirePower = pInfantry.Get_MG_FirePower(FireActionType, nRange, m_nClosestKnownEnemyRange, m_bHasMovedToNewHex, _bIsPinned, m_bIsLoaded_in_Truck, m_bIsLoaded, _bIsFirstFire, ref sFirerFireDescription, bWithFireDescription, _aMGs);
            if (_MGFirePower > 0)
            {
                FirePowerVsConcealed += _MGFirePower / 2.0f;
                _FirePower += _MGFirePower;
            }
        }

        if (bWithFireDescription)
        {
            // The flag symbol is added only when inherent squad firepower took part in a non-MG
            // shot.
            if (FireActionType != Types.ActionType.Fire_MG && _FirePower > 0 && __FirePower > 0)
            {
                sFirerFireDescription = sFirerFireDescription + myFunctions.Functions.sGetFlagSymbol(this);
            }
        }

        if (bDebug && world.bStarted)
        {
            if (sSource != "SetCanFire")
            {
                if (_bIsFirstFire)
                {
                    Debug.Log(_FirePower.ToString() + " First FP " + _MGFirePower.ToString() + " Sq " + __FirePower.ToString() + " " + sSource + " " + pInfantry.sKey + " " + ID.ToString());

                }
                else
                {
                    Debug.Log(_FirePower.ToString() + " NOT   FP " + _MGFirePower.ToString() + " Sq " + __FirePower.ToString() + " " + sSource + " " + pInfantry.sKey + " " + ID.ToString());

                }
            }
        }


        return _FirePower;
    }

    /// <summary>
    /// Estimates one infantry unit's firepower and DRM against hTarget for the can-fire display,
    /// treating the shot as first fire. Broken or worse units return 0. The larger of normal and FT
    /// firepower wins.
    /// </summary>
    public float Calc_oneInfantry_FirePower_ForSetCanFire( Hex hTarget, int _nRange, ref int _nFinalDRM, ref int _nTemHindranceDRM, ref bool _bNoTerrainDRM, ref bool _bFFMO, ref bool _bWallHedgeBocage, ref bool _bIsFlameThrower, ref bool _bIsSniper)
    {
        if(bIsBroken_OR_Desperate_OR_StunShock)
        {
            _nFinalDRM = 0;
            return 0;
        }
        float _FirePower = 0;
        float _FirePowerFT = 0;
        float _FirePowerVsConcealed = 0;
        bool bIsAssaultFire = false;
        string sFirerFireDescription = "";
        int nRunningDRM = 0;
        int nThresholder = 0;
        int nLeaderDRM = 0;
        int nHeroDRM = 0;
        int nSniperDRM = 0;
        Hex aReferenceHex = null;
        bool bIsPinned = false;
        bool bIsLongRange = false;
        bool bTerrain_Vegetations_TKO = false;
        bool _bIsFirstFire;

        aReferenceHex = actualCounterHex;

        bool bSquadCanFire = !m_bHas_FirstFired || !m_bHas_SubS_FirstFired;
        _bIsFirstFire = true;
        if (world.Phase == Types.Phase.AdvancePhase)
        {
            bIsPinned = false;
        }
        List<pSmallWeapon> _aMGs = null;
        if (!bHas_Final_Fired_IFT)
        {
            if (!bIsSniper)
            {
                _FirePower = Get_Infantry_FirePowerAtRange(Types.ActionType.FireInfantryNormalRange, _nRange, ref _FirePowerVsConcealed, _bIsFirstFire, ref bIsAssaultFire, ref bIsPinned, ref bIsLongRange, bSquadCanFire, "SetCanFire", ref sFirerFireDescription, false, _aMGs);

                nLeaderDRM = aReferenceHex.GetLeaderDRM(m_Fraction);
                nHeroDRM = aReferenceHex.GetHeroDRM(m_Fraction);

            }
            else
            {
                _bIsSniper = true;
                _FirePower = Get_Sniper_FirePower(Types.ActionType.Fire_Sniper, _nRange, ref sFirerFireDescription, false);
                nSniperDRM = this.nSniperDRM - nWoundedDRM;
            }

            // FT is only considered when the unit is not pinned and pInfantry has an FT for this
            // range.
            if (bHasFT)
            {
                if (!bIsPinned)
                {
                    if ((pInfantry.getBestFT(_nRange) != null))
                    {

                        pSmallWeapon pFT = null;
                        _FirePowerFT = Get_Infantry_FlameThrower_FirePowerAtRange(ref pFT, Types.ActionType.Fire_FT_Infantry, _nRange, ref _FirePowerVsConcealed, _bIsFirstFire, ref bIsPinned, ref bIsPinned, "SetCanFire", ref sFirerFireDescription, false);
                    }
                }

            }

        }

        if (bIsRunning && _FirePower > 0)
        {
            nRunningDRM = 1;
        }


        bTerrain_Vegetations_TKO = false;

        int nTerrainDRM = hTarget.getTerrainDRM(ref bTerrain_Vegetations_TKO, Types.ActionType.undefinded);

       

       
        int nSmokeDRM = 0;
        int nCloudDRM = 0;
        theTable.GetSmokeDRM(aReferenceHex, hTarget, ref nSmokeDRM, ref nCloudDRM);

        

        bool bHindranceAngle = false;
        bool bSameHindrance = false;
        bool bTerrainInHindrance = false;
        string sNote = "";
        bool bFoundTerrainInHindrance = false;

        int nHindranceTemp = aReferenceHex.GetHindranceTo(hTarget, ref bHindranceAngle, ref bSameHindrance, ref bTerrainInHindrance, ref sNote, ref bFoundTerrainInHindrance, Types.ActionType.undefinded);

        if (bFoundTerrainInHindrance)
        {
            nThresholder = 1;
        }

        nTerrainDRM = theTable.getWallHedgeTerrain(hTarget, nTerrainDRM, bHindranceAngle, bSameHindrance, bTerrainInHindrance, ref _bWallHedgeBocage);

        // Terrain, hindrance, threshold, smoke and cloud make up the TEM-plus-hindrance sum. FFMO
        // needs that sum to be 0 and no vegetation marker, and no-terrain-DRM only needs the sum
        // to be 0.
        _nTemHindranceDRM = nTerrainDRM + nHindranceTemp+ nThresholder+nSmokeDRM+nCloudDRM;

        _bFFMO = ((nTerrainDRM + nHindranceTemp + nThresholder + nSmokeDRM + nCloudDRM) == 0 && !bTerrain_Vegetations_TKO);

        _bNoTerrainDRM = ((nTerrainDRM + nHindranceTemp + nThresholder + nSmokeDRM + nCloudDRM) == 0 );


        // Final DRM adds leader, hero, sniper and running DRMs to that sum, takes 1 off for FFMO
        // and always takes off 1 more. Open ground with no modifiers gives -2; terrain 1 with
        // leader -1 gives -1.
        _nFinalDRM =  nLeaderDRM + nHeroDRM+ nSniperDRM + nTerrainDRM + nHindranceTemp + nRunningDRM + nThresholder + nSmokeDRM + nCloudDRM;
                   
                  

        if (_bFFMO)
        {
            _nFinalDRM -= 1;
        }

        _nFinalDRM -= 1;

        // When the FT is stronger, the DRM leaves out leader, hero, sniper and terrain, and the -1
        // adjustments are not applied.
        if (_FirePowerFT > _FirePower)
        {
            _bIsFlameThrower = true;
            _nFinalDRM = nHindranceTemp + nRunningDRM + nThresholder + nSmokeDRM + nCloudDRM;
            return _FirePowerFT;
        }
        else
        {
            return _FirePower;
        }

    }

    /// <summary>
    /// Vehicle version of the DRM estimate, built the same way but without leader, hero or running
    /// terms. With no modifiers FFMO applies and the result is -2.
    /// </summary>
    public void Calc_oneVehicle_FirePowerDRM_forSetCanFire(Hex hTarget, ref int nFinalDRM,  ref bool _bFFMO, ref bool _bWallHedgeBocage)
    {
        int nThresholder = 0;
        int nLeaderDRM = 0;

        Hex aReferenceHex = actualCounterHex;

        int nTerrainDRM = 0;
        bool bTerrain_Vegetations_TKO = false;

       nTerrainDRM = hTarget.getTerrainDRM(ref bTerrain_Vegetations_TKO, Types.ActionType.undefinded);

        

        _bFFMO = false;

        int nSmokeDRM = 0;
        int nCloudDRM = 0;
        theTable.GetSmokeDRM(aReferenceHex, hTarget, ref nSmokeDRM, ref nCloudDRM);

        bool bHindranceAngle = false;
        bool bSameHindrance = false;
        bool bTerrainInHindrance = false;
        string sNote = "";
        bool bFoundTerrainInHindrance = false;

        int n = aReferenceHex.GetHindranceTo((hTarget), ref bHindranceAngle, ref bSameHindrance, ref bTerrainInHindrance, ref sNote, ref bFoundTerrainInHindrance, Types.ActionType.undefinded);
        if(bFoundTerrainInHindrance)
        {
            nThresholder = 1;
        }
        nTerrainDRM = theTable.getWallHedgeTerrain(hTarget, nTerrainDRM, bHindranceAngle, bSameHindrance, bTerrainInHindrance, ref _bWallHedgeBocage);




        if ((nTerrainDRM + n  + nThresholder + nSmokeDRM + nCloudDRM) == 0 && !bTerrain_Vegetations_TKO)
        {
            _bFFMO = true;
        }

        nFinalDRM = nLeaderDRM + nTerrainDRM + n + nThresholder + nSmokeDRM + nCloudDRM;
        if (_bFFMO)
        {
            nFinalDRM -= 1;
        }

        nFinalDRM -= 1;
    }


    /// <summary>
    /// Vehicles report 999 for both ranges, so range checks written for infantry never limit them.
    /// </summary>
    public int nLongRange
    {
        get
        {
            if (m_bIsInfantry)
            {

                return pInfantry.nLongRange;
            }
            return 999;
        }
    }

    public int nNormalRange
    {
        get
        {
            if (m_bIsInfantry)
            {

                return pInfantry.nNormalRange;
            }

            return 999;
        }
    }
   
    /// <summary>
    /// Firing reveals HIP. A CPU shot shows its target hex. An SMC that rolled a positive first die
    /// shows its stars. The shot itself is resolved by pInfantry.
    /// </summary>
    public int InfantryFireAt(Hex h, int nDiceA, int nDiceB, int nRange, Types.ActionType actionType, pSmallWeapon pSmallWeapon, bool bIsFirstFire, ref bool bFireInherentFP, List<pSmallWeapon> _aMGs)
    {
        if (m_bHIP)
        {
            unHIP();
        }

        if (owningPlayer.bCPU)
        {
            world.ActiveCPUTargetHex.Show(h, "FireAt");
        }
        if(bIsSniper||bIsHero)
        {
            if (nDiceA > 0)
            {
                ShowFlyingStars();
            }
        }
        
        return pInfantry.FireAt(h, nDiceA, nDiceB, nRange, actionType, pSmallWeapon, bIsFirstFire, ref bFireInherentFP, _aMGs);
    }

    /// <summary>
    /// Star count follows the fire DRM: the leader or sniper DRM, -1 for heroes, +1 when wounded. A
    /// DRM of -1 or higher shows one star, -2 shows two, -3 shows three, each delayed by 0.15
    /// seconds per star; below -3 shows none.
    /// </summary>
    public void ShowFlyingStars()
    {
        if (bIsSMC)
        {
            Vector3 vStar = new Vector3(0, 3, 0);
            float time = 0.15f;
            int nFireDRM = nLeaderDRM;
            if (bIsSniper)
            {
                nFireDRM = nSniperDRM;
            }
            else if (bIsHero)
            {
                nFireDRM = -1;
            }
            if (pInfantry.bIsWounded)
            {
                nFireDRM += 1;
            }
            if (bIsLeader)
            {
                vStar.y += 1.5f;
            }
            vStar += actualCounterHex.center;
            string s = myFunctions.Functions.sSMC_FireSymbol(this, nFireDRM);
            if (nFireDRM >= -1)
            {
                world.CreateResultFlyer(vStar).FlyToTargetStars(s,  vStar, time, 1);
            }
            else if (nFireDRM == -2)
            {
                world.CreateResultFlyer(vStar).FlyToTargetStars(s, vStar, time, 1);
                world.CreateResultFlyer(vStar).FlyToTargetStars(s,  vStar, time*2.0f, 2);
            }
            if (nFireDRM == -3)
            {
                world.CreateResultFlyer(vStar).FlyToTargetStars(s, vStar, time, 1);
                world.CreateResultFlyer(vStar).FlyToTargetStars(s,  vStar, time*2.0f, 2);
                world.CreateResultFlyer(vStar).FlyToTargetStars(s,  vStar, time*3.0f, 3);
            }
        }
    }
    #endregion


    #region Aquisition
    #region Last Fire Hex Memory
    public Hex hAquiredHex
    {
        get
        {
            return hLastTarget;
        }
    }

    public bool bHasAquisition
    {
        get
        {
            return hLastTarget != null;
        }
    }

    public bool bHasAquiredTwice
    {
        get
        {
            return hLastLastTarget != null;
        }
    }

    /// <summary>
    /// Last hex fired at with an acquiring weapon; hLastLastTarget is set as well when the same hex
    /// was fired at twice in a row.
    /// </summary>
    Hex hLastTarget = null;
   
    Hex hLastLastTarget = null;
    /// <summary>
    /// -1 for each memory slot that holds hTarget, so a hex acquired twice gives -2 and any other
    /// hex 0.
    /// </summary>
    public int nGetAquiredDRM(Hex hTarget)
    {
        if (hTarget == null)
        {
            return 0;
        }


        int nDRM = 0;

        if (hLastTarget != null)
        {
            if (hTarget == hLastTarget)
            {
                nDRM -= 1;
            }
        }

        if (hLastLastTarget != null)
        {
            if (hTarget == hLastLastTarget)
            {
                nDRM -= 1;
            }
        }

        return nDRM;
    }
    /// <summary>
    /// Drops both acquisition slots. The marker is hidden only when world exists and it is not
    /// scenario edit, so this works before init.
    /// </summary>
    public void DeAquireTartget()
    {

        hLastTarget = null;
        hLastLastTarget = null;

        if (world != null)
        {
            if (!world.bIsScenarioEdit)
            {
                world.AquiredtHex.Hide("DeAquireTartget");

            }
        }


    }

    /// <summary>
    /// Only AP, HE, smoke, area, HEAT and mortar fire acquire. Firing at A gives -1, firing at A
    /// again gives -2, then firing at B resets to B alone. Human owners get the marker refreshed
    /// after any fire.
    /// </summary>
    public void AquireTarget(Types.ActionType actionTyp, Hex h)
    {
        Hex hCurrentTarget = null;

        bool bIsAquiredAbleWeapon = false;

        switch (actionTyp)
        {
            case Types.ActionType.Fire_AP:
            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_HE_Vehicle:
            case Types.ActionType.Fire_Smoke:
            case Types.ActionType.Fire_Area:
            case Types.ActionType.Fire_HEAT:
            case Types.ActionType.Fire_MTR:
                bIsAquiredAbleWeapon = true;
                hCurrentTarget = h;
                break;
            default:
                break;
        }

        if (bIsAquiredAbleWeapon)
        {
            
            if (hCurrentTarget != null)
            {
                if (hLastTarget == hCurrentTarget)
                {
                    hLastLastTarget = hCurrentTarget;
                }
                else
                {
                    hLastLastTarget = null;
                }
                hLastTarget = hCurrentTarget;

            }
        }

        if (owningPlayer.bHuman)
        {
            world.activeCounter.ShowAquiredHex(this);
        }
        
        
    }
    #endregion
    #endregion


    #region MachineGun
    /// <summary>
    /// FT firepower is taken only when a fire combination exists, and is halved with the engine
    /// running. bNormalRange is then set true only at range 1, overriding whatever the combination
    /// set.
    /// </summary>
    public float VehicleGetFT_FirePower(Hex hTarget, int _nRange, ref float _FirePowerVsConcealed, ref bool bNormalRange, Types.ActionType FireActionType, bool bIsFirstFire, ref string sFirerFireDescription, bool bWithFireDescription = false, List<pSmallWeapon> _aMGs = null)
    {
        float _FirePower = 0;
        _FirePowerVsConcealed = 0;


        if (Vehicle_GetFireCombination(hTarget, _nRange, Types.TargetType.InfantryAndTank, ref bNormalRange, bIsFirstFire) != Types.FireVehicle_Combination.Non)
        {

            _FirePower += VehicleGet_FT_FirePower(_nRange, Types.ActionType.Fire_FT_Infantry, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
        }

        bNormalRange = _nRange == 1;


        if (_FirePower > 0)
        {
            if (bIsEngineStarted)
            {
                _FirePower /= 2;
            }
            _FirePowerVsConcealed = _FirePower / 2;
        }
        return _FirePower;
    }
    /// <summary>
    /// Fire_MG adds every MG the combination allows (BMG, TMG, AAMG, RMG) plus PRC. Single weapon
    /// actions add just that weapon. Passenger leader and hero DRMs come with any valid
    /// combination.
    /// </summary>
    public float VehicleGetMG_IFE_FirePower(Hex hTarget, int _nRange, ref float _FirePowerVsConcealed, ref bool bNormalRange, ref int nPassengerLeaderDRM, ref int nPassengerHeroDRM, Types.ActionType FireActionType, bool bIsFirstFire, ref int nLoadedDivider, ref string sFirerFireDescription, bool bWithFireDescription, List<pSmallWeapon> _aMGs, ref Counter cFiringLeader)
    {


        float _FirePower = 0;
        float _IFE_FirePower = 0;
        _FirePowerVsConcealed = 0;

        Types.FireVehicle_Combination fvc = Types.FireVehicle_Combination.Non;

        fvc = Vehicle_GetFireCombination(hTarget, _nRange, Types.TargetType.InfantryAndTank, ref bNormalRange, bIsFirstFire);
        if (fvc != Types.FireVehicle_Combination.Non)
        {

            switch (FireActionType)
            {
                case Types.ActionType.Fire_MG:
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.BMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_BMG, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.TMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_TMG, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.AAMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_AAMG, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.RMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_RMG, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.PRC))
                    {
                        _IFE_FirePower = VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_PRC,  bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                        _FirePower += _IFE_FirePower;
                    }
                    break;
                case Types.ActionType.Fire_IFE:
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.IFE))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_IFE, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    break;
                case Types.ActionType.Fire_AAMG:
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.AAMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_AAMG, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    break;
                case Types.ActionType.Fire_TMG:
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.TMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_TMG, bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    break;
                case Types.ActionType.Fire_BMG:
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.BMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_BMG,bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    break;
                case Types.ActionType.Fire_RMG:
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.RMG))
                    {
                        _FirePower += VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_RMG,  bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                    }
                    break;
                case Types.ActionType.Fire_PRC:
                    if (myFunctions.Functions.HasFireVehicle_Combination(fvc, Types.FireVehicle_Combination.PRC))
                    {
                        _IFE_FirePower = VehicleGet_One_MG_IFE_FirePower(_nRange, Types.ActionType.Fire_PRC,  bIsFirstFire, ref sFirerFireDescription,  bWithFireDescription, _aMGs);
                        _FirePower += _IFE_FirePower;
                    }
                    break;
            }

            cFiringLeader = Get_nPassengerLeader_Hero_DRM(ref nPassengerLeaderDRM, ref nPassengerHeroDRM);
        }



        // Halved when the vehicle moved this turn and again with the engine running: 8 becomes 4
        // becomes 2.
        if (_FirePower > 0)
        {
            if (m_bMovedThisTurn)
            {
                _FirePower /= 2;
            }
            if (bIsEngineStarted)
            {
                _FirePower /= 2;
            }
            _FirePowerVsConcealed = _FirePower / 2;
        }

        // Only the PRC branches fill _IFE_FirePower; when they do, the divider is 4 for unarmored
        // vehicles and 2 for armored ones, otherwise 0.
        if (_IFE_FirePower > 0)
        {
            if (bUnArmored)
            {
                nLoadedDivider = 4;
            }
            else
            {
                nLoadedDivider = 2;
            }
        }
        else
        {
            nLoadedDivider = 0;
        }




        return _FirePower;
    }

    /// <summary>
    /// Both wrappers pass straight to pTank.Get_FirePower.
    /// </summary>
    public float VehicleGet_One_MG_IFE_FirePower(int nRange, Types.ActionType actionType, bool bIsFirstFire,  ref string sFirerFireDescription, bool bWithFireDescription = false, List<pSmallWeapon> _aMGs = null)
    {
        return pTank.Get_FirePower(nRange, actionType, bIsFirstFire, ref sFirerFireDescription, bWithFireDescription, _aMGs);
    }

    public float VehicleGet_FT_FirePower(int nRange, Types.ActionType actionType, bool bIsFirstFire,  ref string sFirerFireDescription, bool bWithFireDescription, List<pSmallWeapon> _aMGs)
    {
        return pTank.Get_FirePower(  nRange, actionType, bIsFirstFire,  ref sFirerFireDescription, bWithFireDescription, _aMGs);
    }
            #endregion

    #region hitchance

    /// <summary>
    /// Vehicles whose MA cannot fire return 0. Infantry HE and mortar use the infantry to-hit
    /// table; HEAT, AP, vehicle HE and LATW use the vehicle table with no target vehicle and
    /// undefined facing. Other actions return 0 and leave fad unchanged.
    /// </summary>
    public float MainGunToHit( Hex hTarget, int nRange, Types.ActionType actionType, ref bool bFFMO, ref bool bWallHedgeBocage, ref int nGunDRM, ref Types.FireAttackDescription fad)
    {
        string sDRMDescription = "";
        int nLeaderDRM = 0;
        Types.ActionType targetVehicleAction = Types.ActionType.undefinded;

        if (bIsVehicle && !pTank.bCanFire_MA)
        {
            return 0;
        }
        Counter cFiringLeader = null;

        switch (actionType)
        {
            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_MTR:

                fad = world.THETable.Desc_MainGun_InfantryToHit(hTarget, nRange, this, actionType, targetVehicleAction, ref bFFMO, ref bWallHedgeBocage, ref nGunDRM, ref sDRMDescription, false, false, ref cFiringLeader);
                return fad.fPercent;
               
            case Types.ActionType.Fire_HEAT:

                fad = world.THETable.Desc_MainGun_VehicleAPHEToHit(  hTarget,null, Types.VehicleDirection.undefined, nRange, this, actualCounterHex, Types.ActionType.Fire_HEAT,  ref nGunDRM, ref sDRMDescription, false, ref cFiringLeader,  false);
                return fad.fPercent;
                
            case Types.ActionType.Fire_AP:

                fad = world.THETable.Desc_MainGun_VehicleAPHEToHit(hTarget, null, Types.VehicleDirection.undefined, nRange, this, actualCounterHex, Types.ActionType.Fire_AP, ref nGunDRM, ref sDRMDescription, false, ref cFiringLeader, false);
                return fad.fPercent;
                
            case Types.ActionType.Fire_HE_Vehicle:

                fad = world.THETable.Desc_MainGun_VehicleAPHEToHit(hTarget, null, Types.VehicleDirection.undefined, nRange, this, actualCounterHex, Types.ActionType.Fire_HE_Vehicle, ref nGunDRM, ref sDRMDescription, false, ref cFiringLeader, false);
                return fad.fPercent;
                
            case Types.ActionType.Fire_LATW:

                fad = world.THETable.Desc_MainGun_VehicleAPHEToHit(hTarget, null, Types.VehicleDirection.undefined, nRange, this, actualCounterHex, Types.ActionType.Fire_LATW, ref nGunDRM, ref sDRMDescription, false, ref cFiringLeader, false);
                return fad.fPercent;
                
            case Types.ActionType.Fire_LATW_OutDoor:

                fad = world.THETable.Desc_MainGun_VehicleAPHEToHit(hTarget, null, Types.VehicleDirection.undefined, nRange, this, actualCounterHex, Types.ActionType.Fire_LATW_OutDoor, ref nGunDRM, ref sDRMDescription, false, ref cFiringLeader, false);
                return fad.fPercent;
                
            default:
                return 0;
        }
    }
    #endregion
    #region fire


    public bool bIsFireRotating
    {
        get
        {
            if (bIsInfantry)
            {
                return false;
            }
            else
            {
                return pTank.bIsFireRotating;
            }
        }
    }

    /// <summary>
    /// HIP is only lost when the first die is above 4; a smaller positive die costs concealment but
    /// keeps HIP. Any roll counts as this phase's hatch action.
    /// </summary>
    public int VehicleFireAt(Hex h, int nRange, Types.ActionType actionType, int nDiceA, int nDiceB, bool bIsFirstFire, List<pSmallWeapon> _aMGs)
    {
        if (owningPlayer.bCPU)
        {
            world.ActiveCPUTargetHex.Show(h, "VehicleFireAt");
        }

        if (m_bHIP && nDiceA > 4)
        {
            unHIP();
        }
        else if (nDiceA > 0)
        {
            ConcealmentLoss();
        }

        if (nDiceA + nDiceB > 0)
        {
            m_bHandled_Hatch_This_Phase = true;
        }
        return pTank.Animate_FireAt(h, nRange, actionType, nDiceA, nDiceB, m_bHIP, bIsFirstFire, _aMGs);
    }
    #endregion

    #region SetStatus
    /// <summary>
    /// Forwards the status update to the backing component and refreshes the unit panel when a game
    /// UI exists.
    /// </summary>
    public void SetStatus(string sSource)
    {
        if (m_bIsInfantry)
        {
            pInfantry.SetStatusInfantry(sSource);
        }
        else
        {
            pTank.SetStatusTank(sSource);

        }
        if (world.GameUI)
        {
            world.GameUI.CheckCounterInPanelUnits(this);
        }
    }
    #endregion

    #region Armor

    /// <summary>
    /// Hull armor face hit by the last TargetArmor call; non until then or after ResetTargetArmor.
    /// </summary>
    private Types.Target_VCAarmor m_Target_VCAarmor = Types.Target_VCAarmor.non;
    public Types.Target_VCAarmor Target_VCAarmor
    {
        get
        {
            return m_Target_VCAarmor;
        }
    }

    private Types.Target_TCAarmor m_Target_TCAarmor = Types.Target_TCAarmor.non;
    public Types.Target_TCAarmor Target_TCAarmor
    {
        get
        {
            return m_Target_TCAarmor;
        }
    }

    /// <summary>
    /// Turret armor factor for the face chosen by TargetArmor; non logs an error and returns 0.
    /// </summary>
    public int GetTargetTurretArmor()
    {
        int nAF = 0;

        switch (m_Target_TCAarmor)
        {
            case Types.Target_TCAarmor.Front:
                nAF = pTank.vehicleValuesInput.nAf_Front_Turret;

                break;
            case Types.Target_TCAarmor.Side:

                nAF = pTank.vehicleValuesInput.nAf_Side_Turret;
                break;

            case Types.Target_TCAarmor.Rear:

                nAF = pTank.vehicleValuesInput.nAf_Rear_Turret;


                break;
            case Types.Target_TCAarmor.non:
                Debug.LogError("non GetTargetTurretArmor " + sName);
                break;
        }

        return nAF;
    }
    /// <summary>
    /// Hull armor factor for the chosen face; non logs and returns 0.
    /// </summary>
    public int GetTargetHullArmor()
    {
        int nAF = 0;

        switch (m_Target_VCAarmor)
        {
            case Types.Target_VCAarmor.Front:
                nAF = pTank.vehicleValuesInput.nAf_Front_Hull;
                break;
            case Types.Target_VCAarmor.Side:

                nAF = pTank.vehicleValuesInput.nAf_Side_Hull;

                break;
            case Types.Target_VCAarmor.Rear:
                nAF = pTank.vehicleValuesInput.nAf_Rear_Hull;


                break;
            case Types.Target_VCAarmor.non:
                Debug.LogError("non GetTargetTurretArmor");
                break;
        }

        return nAF;
    }

    public void ResetTargetArmor()
    {
        m_Target_VCAarmor = Types.Target_VCAarmor.non;
        m_Target_TCAarmor = Types.Target_TCAarmor.non;
    }

    /// <summary>
    /// Works out which faces a shot from FirerHex hits. Case 0 only logs. Rear is checked first,
    /// then front, and anything else is side, for hull and turret separately.
    /// </summary>
    public void TargetArmor(Hex FirerHex)
    {
        int nCase = myFunctions.Functions.getCase(actualCounterHex, FirerHex);

        if (nCase == 0)
        {
            if (actualCounterHex != null && FirerHex != null)
            {
                Debug.LogWarning(actualCounterHex.sName + " from " + FirerHex.sName);
            }
            else
            {
                if (actualCounterHex == null)
                {
                    Debug.LogWarning("actualCounterHex == null");
                }
                if (FirerHex == null)
                {
                    Debug.LogWarning("FirerHex == null");
                }
            }
        }
        ResetTargetArmor();

        // VCA
        if (myFunctions.Functions.bCaseIsInRearFacing(m_VCA_Direction, nCase))
        {
            // Hull face from the current hull facing.
            m_Target_VCAarmor = Types.Target_VCAarmor.Rear;
        }
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(m_VCA_Direction, nCase))
        {
            m_Target_VCAarmor = Types.Target_VCAarmor.Front;
        }
        else
        {
            m_Target_VCAarmor = Types.Target_VCAarmor.Side;
        }


        // Turret face from the current turret facing.
        if (myFunctions.Functions.bCaseIsInRearFacing(m_Turret_CA_Direction, nCase))
        {
            m_Target_TCAarmor = Types.Target_TCAarmor.Rear;
        }
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(m_Turret_CA_Direction, nCase))
        {
            m_Target_TCAarmor = Types.Target_TCAarmor.Front;
        }
        else
        {
            m_Target_TCAarmor = Types.Target_TCAarmor.Side;
        }
    }

    /// <summary>
    /// Same as TargetArmor, but the hull face uses the facing the vehicle will have after its move,
    /// while the turret keeps its current facing.
    /// </summary>
    public void TargetArmor(Hex FirerHex, Types.VehicleDirection moveto_VCA_Direction)
    {
        int nCase = myFunctions.Functions.getCase(actualCounterHex, FirerHex);

        if (nCase == 0)
        {
            if (actualCounterHex != null && FirerHex != null)
            {
                Debug.LogWarning(actualCounterHex.sName + " from " + FirerHex.sName);
            }
            else
            {
                if (actualCounterHex == null)
                {
                    Debug.LogWarning("actualCounterHex == null");
                }
                if (FirerHex == null)
                {
                    Debug.LogWarning("FirerHex == null");
                }
            }
        }
        ResetTargetArmor();

        // VCA
        if (myFunctions.Functions.bCaseIsInRearFacing(moveto_VCA_Direction, nCase))
        {
            m_Target_VCAarmor = Types.Target_VCAarmor.Rear;
        }
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(moveto_VCA_Direction, nCase))
        {
            m_Target_VCAarmor = Types.Target_VCAarmor.Front;
        }
        else
        {
            m_Target_VCAarmor = Types.Target_VCAarmor.Side;
        }


        if (myFunctions.Functions.bCaseIsInRearFacing(m_Turret_CA_Direction, nCase))
        {
            m_Target_TCAarmor = Types.Target_TCAarmor.Rear;
        }
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(m_Turret_CA_Direction, nCase))
        {
            m_Target_TCAarmor = Types.Target_TCAarmor.Front;
        }
        else
        {
            m_Target_TCAarmor = Types.Target_TCAarmor.Side;
        }
    }

    /// <summary>
    /// Same face logic as TargetArmor for a precomputed case number. The armor factors are returned
    /// through the refs and no state is stored.
    /// </summary>
    public void GetTargetArmorForSetCanFire(int nReverseCase, ref int nVCA_AF, ref int nTCA_AF)
    {
        Types.VehicleDirection _VCA_Direction = VCA_Direction;
        Types.VehicleDirection _Turret_CA_Direction = Turret_CA_Direction;
        Types.Target_VCAarmor _Target_VCAarmor = Types.Target_VCAarmor.non;
        Types.Target_TCAarmor _Target_TCAarmor = Types.Target_TCAarmor.non;
        // VCA
        if (myFunctions.Functions.bCaseIsInRearFacing(_VCA_Direction, nReverseCase))
        {
            _Target_VCAarmor = Types.Target_VCAarmor.Rear;
        }
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(_VCA_Direction, nReverseCase))
        {
            _Target_VCAarmor = Types.Target_VCAarmor.Front;
        }
        else
        {
            _Target_VCAarmor = Types.Target_VCAarmor.Side;
        }


        if (myFunctions.Functions.bCaseIsInRearFacing(_Turret_CA_Direction, nReverseCase))
        {
            _Target_TCAarmor = Types.Target_TCAarmor.Rear;
        }
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(_Turret_CA_Direction, nReverseCase))
        {
            _Target_TCAarmor = Types.Target_TCAarmor.Front;
        }
        else
        {
            _Target_TCAarmor = Types.Target_TCAarmor.Side;
        }

        switch (_Target_TCAarmor)
        {
            case Types.Target_TCAarmor.Front:
                nTCA_AF = pTank.vehicleValuesInput.nAf_Front_Turret;

                break;
            case Types.Target_TCAarmor.Side:

                nTCA_AF = pTank.vehicleValuesInput.nAf_Side_Turret;
                break;

            case Types.Target_TCAarmor.Rear:

                nTCA_AF = pTank.vehicleValuesInput.nAf_Rear_Turret;


                break;
            case Types.Target_TCAarmor.non:
                Debug.LogError("non GetTargetTurretArmor " + sName);
                break;
        }
        switch (_Target_VCAarmor)
        {
            case Types.Target_VCAarmor.Front:
                nVCA_AF = pTank.vehicleValuesInput.nAf_Front_Hull;
                break;
            case Types.Target_VCAarmor.Side:

                nVCA_AF = pTank.vehicleValuesInput.nAf_Side_Hull;

                break;
            case Types.Target_VCAarmor.Rear:
                nVCA_AF = pTank.vehicleValuesInput.nAf_Rear_Hull;


                break;
            case Types.Target_VCAarmor.non:
                Debug.LogError("non GetTargetTurretArmor");
                break;
        }

    }
    #endregion




    #region crewtaskedComandDeck
    // Vehicle
    public bool CrewTaskCheck()
    {
        // Forwards to pTank, so vehicles only.
        return pTank.CrewTaskCheck();
    }

    /// <summary>
    /// Victory points for exiting. Passengers count unless only vehicles count. A vehicle that is
    /// not wrecked or KIAed counts as if its crew had died, and live infantry count unless only
    /// vehicles count.
    /// </summary>
    public int nCalc_nCVPs_ForVictory( Types.ExitVictoryPointType exitVictoryPointType)
    {
        int victoryCounterPoint = 0;

        if (bIsVehicle && bHasLoadedPassengers && exitVictoryPointType != Types.ExitVictoryPointType.VehiclesOnly)
        {
            List<Counter> aPassenger = new List<Counter>();
            pTank.GetPassengersCounter(aPassenger);
            foreach (Counter c in aPassenger)
            {
                victoryCounterPoint += c.calc_CVP_Infantry();
            }
        }


        if (bIsVehicle && exitVictoryPointType != Types.ExitVictoryPointType.InfantryOnly)
        {
           
                if (!pTank.bIsWreck && !pTank.bIsBurningWreck && !bIsKIAed)
                {
                    victoryCounterPoint += calc_CVP_Vehicle(false);
                }
            
            
        }
        else if (this.bIsInfantry && exitVictoryPointType != Types.ExitVictoryPointType.VehiclesOnly)
        {
            if (!bIsKIAed)
            {
                victoryCounterPoint += calc_CVP_Infantry();
            }
        }


        return victoryCounterPoint;
    }

    // Infantry
    public int calc_CVP_Infantry()
    {
        // Squads and crews are worth 2, half squads 1, heroes 0, snipers 1, and leaders 1 plus the
        // size of a negative DRM (a -2 leader is worth 3). Anything else is worth 0.
        if (bIsSquad)
        {
            return 2;
        }else if (bIsCrew)
        {
            return 2;
        }
        else if (bIsHalfSquad)
        {
            return 1;
        }

        int victoryCounterPoint = 0;
        if (bIsHero)
        {
            victoryCounterPoint = 0;
        }else if(bIsSniper)
        {
            victoryCounterPoint = 1;
        }else if (bIsLeader)
        {
            victoryCounterPoint = 1;
            if (nLeaderDRM < 0)
            {
                victoryCounterPoint += nLeaderDRM * -1;
            }
        }

        return victoryCounterPoint;
    }
    /// <summary>
    /// Points from the state before a loss: a squad KIA 2, reduced 1; a crew always 2; a half squad
    /// 1 either way; hero 0, sniper 2, leader 1 plus the size of a negative DRM.
    /// </summary>
    public int calc_CVP_Infantry(bool _bWasSquad, bool _bWasHalfsQuad, bool _bIsKIAed, bool _bKed)
    {
        int victoryCounterPoint = 0;
        if (_bWasSquad)
        {
            if (_bIsKIAed)
            {
                victoryCounterPoint = 2;
            }
            else if (_bKed)
            {
                victoryCounterPoint = 1;
            }
        }

        if (bIsCrew)
        {
            return 2;
        }
        else if (_bWasHalfsQuad)
        {
            if (_bIsKIAed)
            {
                victoryCounterPoint = 1;
            }
            else if (_bKed)
            {
                victoryCounterPoint = 1;
            }
        }
        else if (bIsHero)
        {
            victoryCounterPoint = 0;
        }
        else if (bIsSniper)
        {
            victoryCounterPoint = 2;
        }
        else if (bIsLeader)
        {
            victoryCounterPoint = 1;
            if (nLeaderDRM < 0)
            {
                victoryCounterPoint += (nLeaderDRM * -1);
            }

        }

        return victoryCounterPoint;
    }

    /// <summary>
    /// Base 1, plus the armor points from the vehicle data, +1 with an MA, +2 when the crew did not
    /// survive and the vehicle is armed or armored. Armor points 1, an MA and a lost crew give 5.
    /// </summary>
    public int calc_CVP_Vehicle(bool bCrewSurvives)
    {
        int iVP = 1;



        iVP += pTank.vehicleValuesInput.nAF_CVPs();

        if (pTank.bHasMA)
        {
            iVP++;
        }
        if (!bCrewSurvives)
        {
            if (!pTank.bUnArmedAndUnarmored)
            {
                iVP += 2;
            }
        }

        return iVP;
    }

    /// <summary>
    /// A malfunctioned MA drops the BPV to 1. An unarmed, unarmored vehicle is worth 0.
    /// </summary>
    public int calc_BVP_Vehicle()
    {
        int BPV = m_nBaseValue;
        if (pTank.bHasMA)
        {
            if (pTank.bis_malfunction_MA)
            {
                BPV = 1;
            }
        }
        if (pTank.bUnArmedAndUnarmored)
        {
            BPV = 0;
        }

        return BPV;
    }
    /// <summary>
    /// Infantry BPV adds the BPV of carried small weapons.
    /// </summary>
    public int calc_BVP_Infantry()
    {
        int bpv = m_nBaseValue;
        if (pInfantry.bHasSmallWeapons)
        {

            bpv += pInfantry.getSmallWeaponsBPV();
        }

        return bpv;
    }

    public void ShowCVPs(int _nCVP, bool bIsVehicle)
    {
        // Counted for the current owner, but scored for the original fraction.
        owningPlayer.CountCVPs(_nCVP, bIsVehicle);

        world.CountVictoryPoints(actualCounterHex, m_Original_Fraction, _nCVP, false);
    }
    #endregion

    #region TakeDamage
    /// <summary>
    /// Infantry only. pInfantry applies the result first; the result class then decides which side
    /// effects follow. In the Rout phase only the advance block from Pins and the Unbreaks status
    /// change take effect.
    /// </summary>
    public void TakeInfantryDamage(Types.IFTResult ir, Types.HeadOfBattleResult hr, Types.IFT_Source iFT_Source, bool bCriticalHit)
    {
        if (!m_bIsVehicle)
        {
            bool bRandomWeopons = false;
            pInfantry.TakeDamage(ir, hr, ref bRandomWeopons, iFT_Source, bCriticalHit);

            bool bBroken = false;
            bool bHidden = false;
            bool bMaybelost_ti = false;
            bool bMaybeAway = false;
            bool bCanMarion = false;

            switch (ir)
            {
                case Types.IFTResult.UnBreaks:
                    bHidden = true;
                    SetStatus("Unbreaks");
                    break;
                case Types.IFTResult.Wounds:
                    bHidden = true;
                    bCanMarion = true;
                    break;
                case Types.IFTResult.Ked:
                    bHidden = true;
                    bCanMarion = true;
                    break;
                case Types.IFTResult.Pins:
                    m_bCanAdvance = false;
                    bHidden = true;
                    bMaybelost_ti = true;
                    bCanMarion = true;
                    break;

                case Types.IFTResult.Breaks:
                case Types.IFTResult.WoundsBroken:
                case Types.IFTResult.WoundsBrokenELR:
                    bHidden = true;
                    bBroken = true;
                    bMaybelost_ti = true;
                    bMaybeAway = true;
                    bCanMarion = true;
                    break;
                case Types.IFTResult.BreaksELR:
                    bHidden = true;
                    bBroken = true;
                    bMaybelost_ti = true;
                    bMaybeAway = true;
                    bCanMarion = true;
                    break;
                case Types.IFTResult.KedBroken:
                case Types.IFTResult.KedBrokenELR:
                    bHidden = true;
                    bBroken = true;
                    bMaybelost_ti = true;
                    bMaybeAway = true;
                    bCanMarion = true;
                    break;
                case Types.IFTResult.KIAed:
                    bHidden = true;
                    bBroken = true;
                    bMaybelost_ti = true;
                    bMaybeAway = true;
                    break;
                    
                case Types.IFTResult.NoEffect:
                    break;
                case Types.IFTResult.Miss:
                    break;
                case Types.IFTResult.NotShow:
                    break;
            }



            if (world.Phase != Types.Phase.RoutPhase)
            {
                if (bHidden)
                {
                    actualCounterHex.AdjustCanFire(this);
                }

                // Any result that can end Ti also ends all movement for the turn.
                if (bMaybelost_ti)
                {
                    m_MovementPointsLeft = 0;
                    m_LeaderBonusMovementPointsLeft = 0;
                    m_bLeaderMovementBonus = false;
                    m_lastMPsLeft = 0;



                }

                // A broken unit stops running, forgets last turn's running and leaves the active
                // group.
                if (bBroken)
                {
                    m_bIsRunning = false;
                    m_bWasRunningLastTurn = false;
                    if (bIsActiv)
                    {
                        world.activeCounter.DeActivate(this);
                    }
                }

                // Results that break or kill end labor and Ti.
                if (bMaybeAway)
                {
                    m_nLaborStatus = 0;
                    m_bIsTi = false;
                }

                // A rider hit by a result that allows it must bail out.
                if (bCanMarion)
                {
                    if (m_bIsLoaded)
                    {
                        if (TheVehicleLoadedIn.bHasLoadedRiders)
                        {
                            this.pInfantry.bMustBailOut = true;
                        }
                    }

                }
            }
        }
    }
    /// <summary>
    /// Applies a vehicle hit result. Passengers of a non-gun vehicle turn desperate first, whatever
    /// the result, even a miss. The result is then mapped to fire, movement, destruction, stun and
    /// shock effects, and every outcome is reported to the active counter display.
    /// </summary>
    public void TakeVehicleDamage(Types.ActionType actionType, Types.VehicleStatusResult vehicleStatusResult, bool bTurretHit, bool bCriticalHit, Types.VehicleSource vehicleSource)
    {
        if (bIsVehicleNotGun)
        {
            if (pTank.bHasLoadedPassengers)
            {
                pTank.DesperatePassengers();
            }
        }
        int nPassengerCrewSurvivalCVP = 0;
        bool bCrewSurvives = false;
        bool bVehicleCrewCanMarion = false;
        bool bKillCrew = false;
        bool bDestroyed = false;
        bool bGunHasFired = false;
        bool bGunCanNotMove = false;
        bool bStun = false;
        bool bShock = false;
        bool bAPCR_Hit = false;
        bool bBurningWreck = false;
        bool bGunFireMalfunction = false;
        bool bGunFireDestroyed = false;
        bool bImmobilized = false;

        switch (vehicleStatusResult)
        {

            case Types.VehicleStatusResult.GunDestroid:
                bGunFireDestroyed = true;
                bGunHasFired = true;
                break;
            case Types.VehicleStatusResult.GunMalfunction:
                bGunFireMalfunction = true;
                bGunHasFired = true;
                break;
            case Types.VehicleStatusResult.Stun:
                bGunHasFired = true;
                bGunCanNotMove = true;
                bStun = true;
                bAPCR_Hit = true;
                break;
            case Types.VehicleStatusResult.BigStun:
                bGunHasFired = true;
                bGunCanNotMove = true;
                bStun = true;
                bAPCR_Hit = true;
                break;
            case Types.VehicleStatusResult.Shocked:
                bGunHasFired = true;
                bGunCanNotMove = true;
                bShock = true;
                bAPCR_Hit = true;
                break;
            case Types.VehicleStatusResult.Immobilized:
                m_MovementPoints = 0;
                bImmobilized = true;
                bGunCanNotMove = true;
                break;
            case Types.VehicleStatusResult.Wreck:
                // The survival roll is skipped when no action type is given, as with a gun wrecked
                // by DestroyUnposesstGuns.
                if (actionType != Types.ActionType.undefinded)
                {
                    nPassengerCrewSurvivalCVP += pTank.PassengerCrewSurvival(ref bCrewSurvives, ref bVehicleCrewCanMarion, ref bKillCrew, false);
                }

                bDestroyed = true;
                bGunHasFired = true;
                bGunCanNotMove = true;
                break;
            case Types.VehicleStatusResult.BurningWreck:
                bDestroyed = true;
                bGunHasFired = true;
                bGunCanNotMove = true;
                bBurningWreck = true;
                if (bHasLoadedPassengers)
                {
                    nPassengerCrewSurvivalCVP += pTank.KillAllPassengers();

                }
                break;
            case Types.VehicleStatusResult.Miss:
                break;
            case Types.VehicleStatusResult.Ricochet:
                
                break;
        }

        // Weapons count as fired, and the hex stops listing this vehicle as able to fire.
        if (bGunHasFired)
        {
            pTank.setWeaponsTo_Has_Fired();
            actualCounterHex.SetCanNotFire(this);
        }
        if (bGunCanNotMove)
        {
            
            m_MovementPointsLeft = 0;
            m_lastMPsLeft = 0;
        }

        if (bDestroyed)
        {
            pTank.bIsKIAed = true;

            if (bIsActiv)
            {
                world.activeCounter.DeActivate(this);
            }

            // Only armed or armored non-gun wrecks add hindrance to the hex.
            if (!bIsGun)
            {
                if (!pTank.bUnArmedAndUnarmored)
                {
                    actualCounterHex.nHindranceWrecks++;
                }
            }

            // The vehicle's own points are added, and a crew that did not survive adds 2 more
            // through calc_CVP_Vehicle.
            nPassengerCrewSurvivalCVP += calc_CVP_Vehicle(bCrewSurvives);
            
        }
        if (bStun)
        {
            pTank.Stun();

        }
        if (bShock)
        {
            pTank.Shock();

        }

        world.activeCounter.setBulletInfo_For_Tank(pTank, vehicleStatusResult, bCrewSurvives, bVehicleCrewCanMarion, bKillCrew, bAPCR_Hit, bDestroyed, bBurningWreck, bGunFireMalfunction, bGunFireDestroyed, bImmobilized, bTurretHit, bCriticalHit, vehicleSource, nPassengerCrewSurvivalCVP);
    }


    #endregion


    public void DebugCounter(string sSource, bool _bError)
    {
        if (_bError)
        {
            Debug.LogError(sSource + sName + " nCounter:" + actualCounterHex.nCounters());
        }
        else
        {
            Debug.Log(sSource + sName + " nCounter:" + actualCounterHex.nCounters());
        }
        print(m_Fraction.ToString());
    }

    #region Uncommand

    /// <summary>
    /// Both movement type switches only act in the PrepMovement phase.
    /// </summary>
    public void SetGunPushingMovment()
    {
        if (world.Phase == Types.Phase.PrepMovementPhase)
        {
            m_MovementType = Types.MovementType.GunPushing;
        }
    }
    public void SetInfantryMovment()
    {
        if (world.Phase == Types.Phase.PrepMovementPhase)
        {
            m_MovementType = Types.MovementType.InfantryType;
        }
    }
    #endregion
    #region riders/Outrider
    public bool bHasLoadedRiders
    {
        get
        {
            return m_bIsVehicle && pTank.bHasLoadedRiders;
        }
    }

    /// <summary>
    /// True for an unarmed non-gun vehicle carrying neither passengers nor riders.
    /// </summary>
    public bool bUnArmed_notTransporting
    {
        get
        {
            if (bIsVehicleNotGun)
            {
                if (pTank.bUnArmed)
                {


                    if (!pTank.bHasLoadedPassengers)
                    {
                        if (!pTank.bHasLoadedRiders)
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }
    }

    #endregion
    #region loading
    public Counter Get_nPassengerLeader_Hero_DRM(ref int nLeaderDRM, ref int nHeroDRM)
    {
        return pTank.Get_nPassengerLeaderDRM(ref nLeaderDRM, ref nHeroDRM);
    }

    /// <summary>
    /// Set by Get_PP_MovementRunningMalus; MoveTo adds it back once when the unit walks.
    /// </summary>
    private int m_PP_MovementPointsWalkingRegain = 0;

    /// <summary>
    /// Quarters of the carrier's movement already charged to this passenger; reset at turn start.
    /// </summary>
    private int m_nPassengerQuartersUsed;

    private bool m_bDebugLoad = true;

    /// <summary>
    /// Does nothing before the game starts. Infantry pay only for newly used quarters, 2 points
    /// each: going from 1 to 3 quarters costs 4 and ends the leader bonus. Vehicles pass the call
    /// on to pTank.
    /// </summary>
    public void ExpendPassengerMPs(int nQuarters)
    {


        if (!world.bStarted)
        {
            return;
        }

        if (m_bIsInfantry)
        {


            if (nQuarters > m_nPassengerQuartersUsed)
            {
                int nTmp = nQuarters - m_nPassengerQuartersUsed;
                m_MovementPointsLeft -= (nTmp * 2);
                m_nPassengerQuartersUsed = nQuarters;
                m_bMovedThisTurn = true;
                m_LeaderBonusMovementPointsLeft = 0;
                m_bLeaderMovementBonus = false;
            }
        }
        else
        {
            pTank.ExpendPassengerMPs(nQuarters);
        }
    }

    #region Load/Not Load
    /// <summary>
    /// A spend above the recorded maximum costs half the spend, rounded down, times one quarter:
    /// spend 4 with a quarter of 7 needs 14 MPs left. A smaller spend always fits, and before the
    /// game starts everything fits.
    /// </summary>
    public bool bCanExpendLoadMPs(int InfantryMpsSpend)
    {
        if (!world.bStarted)
        {
            return true;
        }

        if (InfantryMpsSpend > m_nMaxMpsInfantrySpendOnLoadUnLoad)
        {

            int nMPs = ((InfantryMpsSpend / 2) * m_OneQuarterMovementPoints);
            return (m_MovementPointsLeft - nMPs) >= 0;
        }

        return true;
    }
    /// <summary>
    /// Vehicles record and pay a new larger spend in full; a second load at the same or lower spend
    /// is free. Infantry lose the 4-point running allowance if they could still run, end the leader
    /// bonus and pay one passenger quarter. The result is floored at 0.
    /// </summary>
    public void Expend_LoadMPs(int InfantryMpsSpend)
    {
        if (m_bIsVehicle)
        {

            if (InfantryMpsSpend > m_nMaxMpsInfantrySpendOnLoadUnLoad)
            {


                m_nMaxMpsInfantrySpendOnLoadUnLoad = InfantryMpsSpend;
                int nMPs = ((InfantryMpsSpend / 2) * m_OneQuarterMovementPoints);
                m_MovementPointsLeft -= nMPs;



            }
        }
        else
        {
            if (bCanRun)
            {
                m_MovementPointsLeft -= (4);
            }
            m_LeaderBonusMovementPointsLeft = 0;
            m_bLeaderMovementBonus = false;
            ExpendPassengerMPs(1);
        }
        if (m_MovementPointsLeft < 0)
        {
            m_MovementPointsLeft = 0;
            Debug.Log("ExpendLoadUnloadMPs < 0 " + m_MovementPointsLeft.ToString() + " " + sName);
        }
    }

    /// <summary>
    /// Needs a friendly non-gun vehicle in the hex and no melee; the vehicle then decides whether
    /// it can take this unit.
    /// </summary>
    public bool bCanBeLoaded()
    {
        if (actualCounterHex.bHasFriendly_VehicleNotGun(m_Fraction))
        {
            if (!bIsInMelee)
            {


                Counter vehicleToLoad = actualCounterHex.TheVehicleInHex;
                List<Counter> pc = new List<Counter>();
                pc.Add(this);
                return vehicleToLoad.bCanLoad( pc);
           
        
            }
        }

        return false;

    }
    /// <summary>
    /// Loading needs a non-gun vehicle with the engine off, not in melee, during PrepMovement.
    /// pTank decides the rest.
    /// </summary>
    public bool bCanLoad( List<Counter> a)
    {
        if (!bIsVehicleNotGun)
        {
            return false;
        }

        if (bIsEngineStarted)
        {
            return false;
        }

        if (bIsInMelee)
        {
            return false;
        }

        


        if (world.Phase != Types.Phase.PrepMovementPhase)
        {
            return false;
        }

        return pTank.bCanLoad( a);
    }

    /// <summary>
    /// Unloading one unit needs a non-gun vehicle with the engine off, not in melee and not in deep
    /// water, with a quarter of MPs still available. pTank then checks the unit with this turn's
    /// used quarters.
    /// </summary>
    public bool bCanUnLoad(Counter c)
    {
        if (!bIsVehicleNotGun)
        {



            return false;
        }

        if (bIsEngineStarted)
        {
            return false;
        }

        if (bIsInMelee)
        {
            return false;
        }

        if (bIsInDeepWater)
        {
            return false;
        }


        int _nUsedMPs = m_nUsedMPs;

        int leftMPs = m_MovementPointsLeft;
        Hex h = actualCounterHex;

        if (!bCanExpend_Vehicle_UnLoadMPs(0, ref leftMPs))
        {
            return false;
        }

        int nQuarters = nGetQuartersOfMovmentUsed(_nUsedMPs);

        return pTank.bCanUnLoad( h, _nUsedMPs, leftMPs, nQuarters, c);
    }

    /// <summary>
    /// Hex-based variant of bCanUnLoad that also returns the MPs left after paying the quarter.
    /// Unlike the single-unit variant, it does not check melee.
    /// </summary>
    public bool bCanUnLoad(Hex h, int _nUsedMPs, ref int _leftMPs)
    {
        if (!bIsVehicleNotGun)
        {



            return false;
        }

        if (bIsEngineStarted)
        {
            return false;
        }

        if (bIsInDeepWater)
        {
            return false;
        }
        if (!bCanExpend_Vehicle_UnLoadMPs(0, ref _leftMPs))
        {
            return false;
        }

        int nQuarters = nGetQuartersOfMovmentUsed(_nUsedMPs);

        return pTank.bCanUnLoad(h, _nUsedMPs, _leftMPs, nQuarters);
    }

    /// <summary>
    /// For a planned stop-and-unload: deep water blocks it, and the quarter must still be payable
    /// after the planned path cost.
    /// </summary>
    public bool bCanMoveStopAndUnload(Hex h, int _nUsedMPs, ref int leftMPs)
    {
        if (h.bIsInDeepWater)
        {
            return false;
        }

        if (!bCanExpend_Vehicle_UnLoadMPs(_nUsedMPs, ref leftMPs))
        {
            return false;
        }

        int nQuarters = nGetQuartersOfMovmentUsed(_nUsedMPs);

        return pTank.bCanUnLoad(h, _nUsedMPs, leftMPs, nQuarters);
    }
    #endregion

    #endregion
    #region unLoading
    /// <summary>
    /// Before the game starts, or for 0 quarters, always true. Otherwise only quarters not yet
    /// charged cost 2 points each against MPs left.
    /// </summary>
    public bool bCanExpend_Infantry_UnLoadMPs(int nQuarters)
    {
        if (!world.bStarted)
        {
            return true;
        }

        int LeftMpTemp = m_MovementPointsLeft;




        if (nQuarters == 0)
        {
            return true;
        }
        if (nQuarters > m_nPassengerQuartersUsed)
        {
            int nExtraQuarters = nQuarters - m_nPassengerQuartersUsed;
            LeftMpTemp -= (nExtraQuarters * 2);
        }


        return LeftMpTemp >= 0;
    }

    /// <summary>
    /// How many quarters of the allowance will be used after spending _nUsedMPs more, rounded up
    /// into 1 to 4. Immobilized vehicles report 0. With 26 MPs, a quarter of 7 and 20 left: 6 used
    /// gives 1; with 10 left, 16 used gives 3.
    /// </summary>
    public int nGetQuartersOfMovmentUsed(int _nUsedMPs)
    {
        if(bIsImmobilized)
        {
            return 0;
        }
        int QuartersProvided = 0;
        int QuarterUsed = (m_MovementPointsLeft - _nUsedMPs);
        int QuartersUsed = m_MovementPoints - QuarterUsed;

        if (QuartersUsed > (m_OneQuarterMovementPoints * 3))
        {
            QuartersProvided = 4;
        }
        else if (QuartersUsed > (m_OneQuarterMovementPoints * 2))
        {
            QuartersProvided = 3;
        }
        else if (QuartersUsed > m_OneQuarterMovementPoints)
        {
            QuartersProvided = 2;
        }
        else if (QuartersUsed > 0)
        {
            QuartersProvided = 1;
        }else if(QuartersUsed==0)
        {
            QuartersProvided = 0;
        }




        return QuartersProvided;
    }

    /// <summary>
    /// Immobilized vehicles always pass and leave leftMPs unchanged. More than 3 quarters used
    /// blocks it. Otherwise leftMPs becomes the remainder minus a quarter: 20 left, 5 used and a
    /// quarter of 7 give 8.
    /// </summary>
    public bool bCanExpend_Vehicle_UnLoadMPs(int _nUsedMPs, ref int leftMPs)

    {
        if (bIsImmobilized)
        {
            return true;
        }

        if (nGetQuartersOfMovmentUsed(_nUsedMPs) > 3)
        {
            return false;
        }

        leftMPs = (m_MovementPointsLeft - _nUsedMPs) - m_OneQuarterMovementPoints;

        return (m_MovementPointsLeft - _nUsedMPs) - m_OneQuarterMovementPoints >= 0;
    }
    /// <summary>
    /// Hex of the last paid unload this turn; reset at turn start.
    /// </summary>
    private Hex unloadHex = null;
    /// <summary>
    /// Charges a quarter for the first unload of the turn, or for unloading in a different hex once
    /// the game has started. A repeat unload in the same hex is free.
    /// </summary>
    public void Expend_Vehicle_UnLoadMPs()
    {
        if (unloadHex == null || (actualCounterHex != unloadHex && world.bStarted))
        {
            m_MovementPointsLeft -= m_OneQuarterMovementPoints;
        }
        unloadHex = actualCounterHex;
    }

    private bool m_bIsLoaded = false;
    public bool bIsLoaded
    {
        get
        {
            return m_bIsLoaded;
        }
    }

    private bool m_bIsLoaded_in_Truck = false;
    public bool bIsLoaded_in_Truck
    {
        get
        {
            return m_bIsLoaded_in_Truck;
        }
    }
    /// <summary>
    /// The truck flag halves infantry firepower once more in Get_Infantry_FirePowerAtRange.
    /// </summary>
    public void SetLoaded(bool _bUnArmored)
    {
        m_bIsLoaded_in_Truck = _bUnArmored;
        m_bIsLoaded = true;
    }

    /// <summary>
    /// Set by SetUnLoaded; blocks running for the rest of the turn and is cleared in
    /// RefitAtStartOfTurn.
    /// </summary>
    private bool m_bHasUnLoaded = false;

    public void SetUnLoaded()
    {

        m_bIsLoaded_in_Truck = false;
        m_bHasUnLoaded = true; m_bIsLoaded = false;
    }
    #endregion
    #region passengers
    /// <summary>
    /// Fills the list only for vehicles that carry passengers; otherwise it is left untouched.
    /// </summary>
    public void GetPassengersCounter(List<Counter> aPassengers)
    {
        if (!bIsVehicle)
        {
            return;
        }

        if (!pTank.bHasPassenger)
        {
            return;
        }
        pTank.GetPassengersCounter(aPassengers);
    }

    /// <summary>
    /// Only loaded infantry can be active passengers; vehicles are always false.
    /// </summary>
    public bool bIsLoadedAndActive()
    {
        if (bIsVehicle)
        {
            return false;
        }

        if (!m_bIsLoaded)
        {
            return false;
        }

        return bIsActivPassenger;
    }
    #endregion

    /// <summary>
    /// Portage capacity: half squads 5, squads 10, SMC 0, and int.MaxValue for crews and vehicles.
    /// </summary>
    public int nPP
    {
        get
        {
            if (m_bIsInfantry)
            {


                if (bIsHalfSquad)
                {
                    return 5;
                }
                else if (bIsSquad)
                {
                    return 10;
                }
                else if (bIsSMC)
                {
                    return 0;
                }
                else
                {
                    return int.MaxValue;
                }


               
            }

            return int.MaxValue;
        }
    }

    /// <summary>
    /// Loading first turns the turret back to the front; only non-gun vehicles then load.
    /// </summary>
    public void Load(List<Counter> a)
    {
        RotateTurretToZero();


        if (bIsVehicleNotGun)
        {
            pTank.Load(a);
        }
    }

    public void Load(Counter c)
    {
        RotateTurretToZero();

        if (bIsVehicleNotGun)
        {
            List<Counter> a = new List<Counter>();
            a.Add(c);
            pTank.Load(a);
        }
    }

    /// <summary>
    /// Unload, single unload and bail out all do nothing for guns and non-vehicles.
    /// </summary>
    public void UnLoad()
    {
        if (bIsVehicleNotGun)
        {
            pTank.UnLoad();
        }
    }

    public void UnLoad(Counter c)
    {
        if (bIsVehicleNotGun)
        {
            pTank.UnLoad(c);
        }
    }

    public void BailOut(Counter c)
    {
        if (bIsVehicleNotGun)
        {
            pTank.BailOut(c);
        }
    }
    




    #region Rout

    /// <summary>
    /// Chosen during Rout (Rout, LowCrall, Surrender or FailureToRout) and passed to ShowEndOfRout
    /// and the flyer.
    /// </summary>
    private Types.RoutType RoutType = Types.RoutType.Rout;

    [HideInInspector]
    public bool bDebugRout = true;

    /// <summary>
    /// Cached line break used when building the rout debug strings.
    /// </summary>
    private string sNewLine = System.Environment.NewLine;

    /// <summary>
    /// Debug helper that runs the far-away target search and logs the hex it found.
    /// </summary>
    public void TestFarAway()
    {
        List<Hex> tempTargetHexList = new List<Hex>();
        string s = "";
        Hex h = GetFarAwayRoutTarget(tempTargetHexList, ref s);

        if (h != null)
        {
            Debug.Log("Tested " + h.sName);
        }
        else
        {
            Debug.Log("Tested null");
        }
    }

    /// <summary>
    /// Before routing, small weapons beyond three are dropped.
    /// </summary>
    private void DropSWsForRout()
    {
        if (pInfantry.bHasSmallWeapons)
        {
            pInfantry.DropSWsAboveThree();
        }
    }
    /// <summary>
    /// Runs one unit's rout. Movement state is reset to a 12-point rout allowance, the unit is made
    /// the only active counter, and the Ring computes reachable hexes. A target is looked for:
    /// cover first, then far away, then anywhere, then a low crawl. The rout is carried out, or the
    /// unit is eliminated when interdicted with nowhere to go. Movement type is always reset at the
    /// end.
    /// </summary>
    public void Rout()
    {
        world.activeCounter.DestroyPathline();
        world.activeCounter.DestroyRangeLines();

        m_bMovedThisTurn = false;



        m_bLeaderMovementBonus = false;

        m_PP_MovementPointsWalkingRegain = 0;
        m_PP_MovementPointsMalus = 0;


        List<Hex> tempReachableList = new List<Hex>();



        List<Hex> tempTargetHexList = new List<Hex>();
        m_routDirectionType = Types.RoutDirectionType.undefined;
        m_MovementType = Types.MovementType.RoutType;


        m_MovementPointsLeft = 12;

        world.activeCounter.DeActivateAll();
        world.activeCounter.Activate(this);

        gatherReachable(tempReachableList, null);





        string debugString = "";
        Hex bestTarget = null;
        int x = 0;
        int y = 0;
        int nUrban = 0;
        int z = 0;


        // Passed to bOverstacked as stacking weights: an SMC counts as 1 in the first slot, any
        // other unit as 1 in the second.
        if (bIsSMC)
        {
            nUrban = 1;
        }
        else
        {
            z = 1;
        }

        RoutType = Types.RoutType.Rout;




        bool bNotNow = false;
        bool bInterdicted = false;
        bool b3 = false;
        bool bNoWhereToGo = false;

        bool bCanGather = gatherReachable(tempReachableList, null);


        bool bCanRoutSomeWhere = bCanRoutSomewhere(tempReachableList);


        // A usable route to cover needs at least one reachable woods, building, trench or scrub
        // hex that would not be overstacked.
        if (bCanGather)
        {

            bool bIsAnythingGood = false;
            foreach (Hex _tempHex in tempReachableList)
            {
                if (_tempHex.bWoodsOrBuildingOrTrenchOrScrub)
                {
                    if (!_tempHex.bOverstacked(m_Fraction, nUrban, z))
                    {
                        bIsAnythingGood = true;
                    }
                }
            }

            bCanGather = bIsAnythingGood;
        }


        bDebugRout = false;
        if (bDebugRout)
        {


            world.HideDebugCross();


            foreach (Hex _tempHex in tempReachableList)
            {

                _tempHex.debugCross.ShowGreen();


            }
        }





        // Standing in open terrain under enemy interdiction forces a rout. An adjacent enemy
        // always does, and also allows surrender below.
        if (actualCounterHex.terrainType == Types.TerrainType.Clear ||
            actualCounterHex.terrainType == Types.TerrainType.PlowedField ||
            actualCounterHex.terrainType == Types.TerrainType.Hamada)
        {
            if (actualCounterHex.bInterdictedByEnemy(m_Fraction))
            {
                bInterdicted = true;
            }
        }

        if (actualCounterHex.bAdjacentEnemys(m_Fraction))
        {
            b3 = true;
            bInterdicted = true;
        }

        // Enemy fire on a hex that is not interdicted still makes the unit want to leave.
        if (actualCounterHex.bEnemyCanFireAt(m_Fraction))
        {
            if (!bInterdicted)
            {
                bNoWhereToGo = true;
            }
        }

        // First tries a Ring that avoids interdiction. If that finds nothing while good cover
        // exists, it falls back to the plain rout Ring before choosing cover.
        if (bCanRoutSomeWhere)
        {
            bNotNow = true;
            m_MovementType = Types.MovementType.AvoidInterdictionType;
            theRing.Inject(Types.MovementType.AvoidInterdictionType);


            bNotNow = gatherReachable(tempReachableList, null);

            if (bCanGather)
            {
                if (!bNotNow)
                {
                    m_MovementType = Types.MovementType.RoutType;
                    theRing.Inject(Types.MovementType.RoutType);
                    gatherReachable(tempReachableList, null);
                }
                bestTarget = GetRoutTarget(tempReachableList, ref debugString, bInterdicted, ref bNoWhereToGo);
                m_routDirectionType = Types.RoutDirectionType.Rout;
            }
            // With no cover target, the plain rout Ring is restored, then a far-away target is
            // tried, then any reachable hex.
            if (bestTarget == null)
            {
                if (m_MovementType == Types.MovementType.AvoidInterdictionType)
                {
                    m_MovementType = Types.MovementType.RoutType;
                    theRing.Inject(Types.MovementType.RoutType);
                    gatherReachable(tempReachableList, null);

                }
                bNotNow = false;
                bestTarget = GetFarAwayRoutTarget(tempTargetHexList, ref debugString);


                if (bestTarget != null)
                {
                    m_routDirectionType = Types.RoutDirectionType.Faraway;
                }
                else
                {
                    bestTarget = GetAnyWhereRoutTarget(tempReachableList, ref bNoWhereToGo, ref debugString);
                    m_routDirectionType = Types.RoutDirectionType.Anywhere;
                }

            }
            // Still nothing, but the unit must move: it low crawls to the best scored reachable
            // hex.
            if (bestTarget == null && (bInterdicted || bNoWhereToGo))
            {
                m_routDirectionType = Types.RoutDirectionType.LowCrawll;
                RoutType = Types.RoutType.LowCrall;
                m_MovementType = Types.MovementType.LowCrallType;
                theRing.Inject(Types.MovementType.LowCrallType);
                bCanGather = gatherReachable(tempReachableList, null);

                bestTarget = GetLowCrallTarget(tempReachableList);

            }
        }

        if (bestTarget != null)
        {
            // A friendly leader at the target makes the rout worth taking.
            if (bestTarget.bHasFriendlyLeaderNotMelee(m_Fraction,this))
            {
                bNoWhereToGo = true;
            }
        }

        // The unit only routs when it must or wants to. Otherwise it stays where it is, even when
        // a target was found.
        if (bestTarget != null && (bInterdicted || bNoWhereToGo))
        {

            if (world.activeCounter.getPath(bestTarget, Types.VehicleDirection.undefined, ref x, ref y))
            {
                Types.ActionType routActionType = Types.ActionType.undefinded;
                switch (RoutType)
                {
                    case Types.RoutType.Rout:
                        routActionType = Types.ActionType.RunInfantry;
                        break;
                    case Types.RoutType.LowCrall:
                        routActionType = Types.ActionType.AssaultMoveInfantry;
                        break;
                }

                DropSWsForRout();
                world.AICam.SetTargetRoutFlag(this);
                world.activeCounter.routTo(bestTarget, routActionType);
            }
            else
            {

                Debug.Log(m_routDirectionType.ToString() + " No routpath found " + sDebugName + sNewLine + " Target " + bestTarget.sName + " " + m_MovementType.ToString() + sNewLine + debugString);
            }
        }
        else if (bInterdicted)
        {
            if (b3)
            {
                RoutType = Types.RoutType.Surrender;
            }
            else
            {
                RoutType = Types.RoutType.FailureToRout;
            }
            int nFlyerCountCounter = 0;
            world.CreateResultFlyer(actualCounterHex, ref nFlyerCountCounter).FlyToTarget(RoutType, actualCounterHex.getCenter(), nFlyerCountCounter, 0f);
            world.activeCounter.CreateDisplayContainer();
            TakeInfantryDamage(Types.IFTResult.KIAed, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.Rout, false);
            world.activeCounter.DisplayContainer_AnimateDamage();


            if (actualCounterHex.RemoveKIA() == true)
            {
                world.activeCounter.HideAllFog();
            }

        }

        m_MovementType = Types.MovementType.InfantryType;
    }

    /// <summary>
    /// Delegates to the world's rout target search. Debug crosses show all candidates in red and
    /// the best ones in yellow.
    /// </summary>
    private Hex GetFarAwayRoutTarget(List<Hex> aFarAwayMovemtPath, ref string sDebug)
    {
        Hex h = null;

        List<Hex> tempTargetHexList = new List<Hex>();

        List<Hex> tempBestTargetHexList = new List<Hex>();

        h = world.RoutTarget.GetFarAway_RoutTargets( this, aFarAwayMovemtPath, tempTargetHexList, tempBestTargetHexList);


        if (bDebugRout)
        {

            if (tempTargetHexList.Count > 0)
            {
                foreach (Hex th in tempTargetHexList)
                {
                    th.debugCross.ShowRed();
                }
            }

            if (tempBestTargetHexList.Count > 0)
            {
                foreach (Hex th in tempBestTargetHexList)
                {
                    th.debugCross.ShowYellow();
                }
            }
        }

        return h;
    }
    /// <summary>
    /// Candidates are all reachable hexes except the own hex, overstacked hexes and hexes next to
    /// the unit. A random hex among the highest scores is picked once any score is above 0, and a
    /// score above 1 makes the unit want to rout.
    /// </summary>
    private Hex GetAnyWhereRoutTarget(List<Hex> aReachable, ref bool bWantRout, ref string sDebug)
    {
        Hex h = null;

        List<Hex> tempTargetHexList = new List<Hex>();
        tempTargetHexList.AddRange(aReachable);
        removeOverstakedAndOwnHex(tempTargetHexList);
        RemoveAdjacent(tempTargetHexList);
        float fMax = 0;
        if (tempTargetHexList.Count > 0)
        {


            foreach (Hex _tmp in tempTargetHexList)
            {
                fMax += fGetNCompareRoutTarget(_tmp);
            }

            if (fMax > 0)
            {
                h = myFunctions.Functions.getRandomHighHex(tempTargetHexList);

                if (h != null)
                {
                    if (h.nCompare > 1)
                    {
                        bWantRout = true;
                    }
                }


                if (h != null)
                {
                    sDebug += tempTargetHexList.Count.ToString() + " Rout Any Target " + h.sName+" "+h.nCompare.ToString() + sNewLine;
                }
                else
                {
                    sDebug += "Rout Target = null" + sNewLine;
                }
                if (bDebugRout)
                {
                    if (h != null)
                    {
                        Debug.Log(sDebug);
                        h.debugCross.ShowRed();
                    }
                }
            }
        }
        return h;
    }
    /// <summary>
    /// Starts from the closest cover, grows it up to seven times through adjacent reachable cover,
    /// and removes doubles. After dropping the own hex and overstacked hexes, a random hex among
    /// the highest scores is picked.
    /// </summary>
    private Hex GetRoutTarget(List<Hex> aReachable, ref string sDebug, bool bMustRout, ref bool bWantRout)
    {
        List<Hex> tempClosestBuildingWoodsList = GetClosestBuildingWoods();
        List<Hex> tempListTo = new List<Hex>();
        for (int i = 0; i < 7; i++)
        {
            if (!GetAdditionalAdjacentHex(aReachable, ref tempClosestBuildingWoodsList, tempListTo))
            {
                break;
            }
        }

        myFunctions.Functions.RemoveDoubles(tempClosestBuildingWoodsList);

        float fMax = 0;



        foreach (Hex h in tempClosestBuildingWoodsList)
        {
            h.nCompare = 0;

        }
        // After RemoveDoubles each hex only matches itself, so the count is 1 and the log below
        // stays quiet.
        foreach (Hex h1 in tempClosestBuildingWoodsList)
        {
            foreach (Hex h2 in tempClosestBuildingWoodsList)
            {
                if (h1 == h2)
                {
                    h1.nCompare += 1;
                }
            }
        }

        foreach (Hex h in tempClosestBuildingWoodsList)
        {
            if (h.nCompare > 1)
            {
                Debug.Log(h.sName + "N: " + h.nCompare.ToString());
            }
        }

        if (bDebugRout)
        {
            if (tempClosestBuildingWoodsList.Count > 0)
            {
                foreach (Hex th in tempClosestBuildingWoodsList)
                {
                    th.debugCross.ShowYellow();
                }
            }

        }
        foreach (Hex h in tempClosestBuildingWoodsList)
        {
            h.nCompare = 0;

        }
        removeOverstakedAndOwnHex(tempClosestBuildingWoodsList);
        if (tempClosestBuildingWoodsList.Count > 0)
        {
            foreach (Hex _tmp in tempClosestBuildingWoodsList)
            {
                fMax += fGetNCompareRoutTarget(_tmp);


            }

            Hex h2 = null;

            if (fMax > 0)
            {
                h2 = myFunctions.Functions.getRandomHighHex(tempClosestBuildingWoodsList);

                if (h2.nCompare > 1)
                {
                    bWantRout = true;
                }

                if (h2 != null)
                {
                    sDebug += tempClosestBuildingWoodsList.Count.ToString() + " Rout Target " + h2.sName + " " + h2.nCompare.ToString() + sNewLine;
                }
                else
                {
                    sDebug += "Rout Target = null" + sNewLine;
                }
                if (h2 != null)
                {
                    if (bDebugRout)
                    {
                        Debug.Log(sDebug);
                    }
                }

                if (bDebugRout)
                {
                    if (h2 != null)
                    {
                        h2.debugCross.ShowRed();


                    }


                }
            }

            return h2;
        }


        return null;
    }

    /// <summary>
    /// Scores a rout target. Cover adds 1,000,000; out of enemy fire 20,000; out of sight 30,000;
    /// 1000 minus 10 per nCanSeeAt_nEnemy_InfantryCanMoveTo; upper stories take off 30,000. An
    /// unbroken leader adds 200,000, any leader 100,000, otherwise 1/range to the nearest leader.
    /// Adjacency to an enemy zeroes it. Unseen woods, 2 enemies and a leader at range 4 score
    /// 1,050,980.25.
    /// </summary>
    private float fGetNCompareRoutTarget(Hex h)
    {
        h.nCompare = 0;
        if (h.bWoodsOrBuildingOrTrenchOrScrub)
        {
            h.nCompare += 1000000;
        }
        if (!h.bEnemyCanFireAt(m_Fraction))
        {
            h.nCompare += 20000;
        }
        if (!h.bEnemy_CanSeeAt(m_Fraction))
        {
            h.nCompare += 30000;
        }

        h.nCompare += (1000 - (h.nCanSeeAt_nEnemy_InfantryCanMoveTo * 10));

        if (h.StoryLevel > 0)
        {
            h.nCompare -= 30000;
        }

        if(h.bHasFriendlyUnBrokenLeaderNotMelee(m_Fraction, this))
        {
            h.nCompare += 200000;
        }else
        if (h.bHasFriendlyLeaderNotMelee(m_Fraction, this))
        {
            h.nCompare += 100000;
        }
        else
        {
            float fRange = h.getRangeToClosestFriendlyLeader(m_owningPlayer);
            if (fRange > 0)
            {
                h.nCompare += 1.0f / fRange;
            }
        }


        if (h.bisAdjacentToEnemy(m_Fraction))
        {
            h.nCompare = 0;
        }

        return h.nCompare;
    }
    /// <summary>
    /// One growth step: adds reachable adjacent cover hexes not yet listed. Returns false when
    /// nothing new was found, which ends the loop in GetRoutTarget.
    /// </summary>
    private bool GetAdditionalAdjacentHex(List<Hex> aReachable, ref List<Hex> aClosestWoodsBuilding, List<Hex> aTemp)
    {
        aTemp.Clear();
        bool bReturn = false;

        foreach (Hex h in aClosestWoodsBuilding)
        {
            foreach (Hex _a in h.getAdjacentMovableHex())
            {
                if (_a.bWoodsOrBuildingOrTrenchOrScrub)
                {
                    if (aReachable.Contains(_a))
                    {
                        if (!aClosestWoodsBuilding.Contains(_a))
                        {
                            aTemp.Add(_a);
                            bReturn = true;
                        }
                    }
                }
            }
        }
        if (bReturn)
        {
            aClosestWoodsBuilding.AddRange(aTemp);
        }

        return bReturn;
    }

    /// <summary>
    /// Drops the own hex and hexes the unit would overstack. Removal happens after the loop so the
    /// list is not changed while being iterated.
    /// </summary>
    private void removeOverstakedAndOwnHex(List<Hex> a)
    {
        List<Hex> tempListRemove = new List<Hex>();

        int nUrban = 0;
        int z = 0;
        if (bIsSMC)
        {
            nUrban = 1;
        }
        else
        {
            z = 1;
        }
        foreach (Hex h in a)
        {
            if (h == actualCounterHex)
            {

                tempListRemove.Add(h);
            }
            else if (h.bOverstacked(m_Fraction, nUrban, z))
            {
                tempListRemove.Add(h);
            }
        }

        foreach (Hex hr in tempListRemove)
        {
            a.Remove(hr);
        }


    }

    /// <summary>
    /// Drops hexes next to the unit's current hex, again removing after the loop.
    /// </summary>
    private void RemoveAdjacent(List<Hex> a)
    {
        List<Hex> tempListRemove = new List<Hex>();

        List<Hex> tempListAdjacent = actualCounterHex.getAdjacentMovableHex();
        foreach (Hex h in a)
        {
            if (tempListAdjacent.Contains(h))
            {

                tempListRemove.Add(h);
            }
        }

        foreach (Hex hr in tempListRemove)
        {
            a.Remove(hr);
        }


    }
    /// <summary>
    /// Collects cover candidates from the reachable nodes: the closest cover of any kind, the
    /// closest cover farther from seeing enemies than the current hex, and (from a building) the
    /// closest other-building, woods, scrub or trench hexes farther away. The union is returned
    /// without doubles.
    /// </summary>
    private List<Hex> GetClosestBuildingWoods()
    {

        int nBuildingID = -1;
        bool bIsBuilding = false;
        if (actualCounterHex.bIsBuilding)
        {
            nBuildingID = actualCounterHex.Building.ID;
            bIsBuilding = true;
        }

        List<RingNode> nodes = theRing.getReachableNode();
        List<RingNode> tempNodes = new List<RingNode>();
        List<Hex> rAdvConcealWoods = new List<Hex>();
        List<Hex> aTemp = new List<Hex>();
        // r is the current hex's range to enemies that can see it; a candidate counts as farther
        // away when its closest range to those enemies exceeds r.
        int r = actualCounterHex.nRangeToEnemyCanSee(m_Fraction, aTemp);
        if (bIsBuilding)
        {
            foreach (RingNode n in nodes)
            {
                if (n.AnchorHex.bWoodsOrBuildingOrTrenchOrScrub)



                {
                    if (n.AnchorHex != actualCounterHex)
                    {
                        if (n.AnchorHex.bIsBuilding && n.AnchorHex.Building.ID != nBuildingID && n.AnchorHex.nClosestRangeToHex(aTemp) > r)
                        {
                            tempNodes.Add(n);
                        }
                        else if (n.AnchorHex.bWoodsBirchsScrub || n.AnchorHex.bIsTrench)
                        {
                            if (n.AnchorHex.nClosestRangeToHex(aTemp) > r)
                            {
                                tempNodes.Add(n);
                            }
                        }
                    }
                }
            }



            if (tempNodes.Count > 0)
            {
                foreach (RingNode n in myFunctions.Functions.GetClosestRingNodes(tempNodes))
                {
                    rAdvConcealWoods.Add(n.AnchorHex);
                }
            }
        }




        List<Hex> rClosestWoodsBuilding = new List<Hex>();
        tempNodes.Clear();
        foreach (RingNode n in nodes)
        {
            if (n.AnchorHex.bWoodsOrBuildingOrTrenchOrScrub)
            {
                if (n.AnchorHex != actualCounterHex)
                {
                    if (n.AnchorHex.nClosestRangeToHex(aTemp) > r)
                    {
                        tempNodes.Add(n);
                    }
                }
            }
        }

        if (tempNodes.Count > 0)
        {
            foreach (RingNode n in myFunctions.Functions.GetClosestRingNodes(tempNodes))
            {
                rClosestWoodsBuilding.Add(n.AnchorHex);
            }
        }



        List<Hex> rClosestWoodsBuilding2 = new List<Hex>();
        tempNodes.Clear();
        foreach (RingNode n in nodes)
        {
            if (n.AnchorHex.bWoodsOrBuildingOrTrenchOrScrub)
            {
                if (n.AnchorHex != actualCounterHex)
                {
                    tempNodes.Add(n);
                }
            }
        }

        if (tempNodes.Count > 0)
        {
            foreach (RingNode n in myFunctions.Functions.GetClosestRingNodes(tempNodes))
            {
                rClosestWoodsBuilding2.Add(n.AnchorHex);
            }
        }

        foreach (Hex h in rClosestWoodsBuilding)
        {
            if (!rClosestWoodsBuilding2.Contains(h))
            {
                rClosestWoodsBuilding2.Add(h);
            }
        }

        if (bIsBuilding)
        {
            foreach (Hex h in rAdvConcealWoods)
            {
                if (!rClosestWoodsBuilding2.Contains(h))
                {
                    rClosestWoodsBuilding2.Add(h);
                }
            }
        }



        return rClosestWoodsBuilding2;
    }

    /// <summary>
    /// Low crawl scoring over every reachable hex except the own hex: 20 when out of enemy fire,
    /// replaced by 30 when out of sight, +5 for an unbroken friendly leader or +3 for any, +1 for
    /// other broken friendly MMC. A random hex among the highest is picked.
    /// </summary>
    public Hex GetLowCrallTarget(List<Hex> aReachable)
    {

        if (aReachable.Count > 0)
        {
            List<Hex> tempTargetHexList = new List<Hex>();
            foreach (Hex h in aReachable)
            {
                if (h != actualCounterHex)
                {
                    tempTargetHexList.Add(h);
                }
            }
            if (tempTargetHexList.Count == 0)
            {
                return null;
            }

            foreach (Hex _tmpHex in tempTargetHexList)
            {
                _tmpHex.nCompare = 0;

                if (!_tmpHex.bEnemyCanFireAt(m_Fraction))
                {
                    _tmpHex.nCompare = 20;
                }
                if (!_tmpHex.bEnemy_CanSeeAt(m_Fraction))
                {
                    _tmpHex.nCompare = 30;
                }
                if (_tmpHex.bHasFriendlyUnBrokenLeaderNotMelee(m_Fraction, this))
                {
                    _tmpHex.nCompare+=5;
                }
                else if(_tmpHex.bHasFriendlyLeaderNotMelee(m_Fraction, this))
                {
                    _tmpHex.nCompare += 3;
                }

                if (_tmpHex.bHasFriendlyBrokenMMCs_notThisNotMelee(m_Fraction, this))
                {
                    _tmpHex.nCompare += 1;
                }
            }

            return myFunctions.Functions.getRandomHighHex(tempTargetHexList);
        }

        return null;
    }
    /// <summary>
    /// Routing needs at least two reachable hexes; zero or one means no rout move.
    /// </summary>
    private bool bCanRoutSomewhere(List<Hex> aReachable)
    {
        
        if(aReachable.Count == 0)
        {
            return false;
        }
        if (aReachable.Count == 1)
        {
            return false;
        }
        return true;
    }

    #endregion



}
