/*
 * Drives the visible side of a vehicle's fire and damage. StartGunShell spawns muzzle flashes,
 * cartridges and shell or tracer objects for the current fire action, with the count set by
 * nGetNumberofShots. PassengerCrewSurvival and PassengerBrokenDesperateUnload decide which
 * passengers and crew leave the vehicle, unload them and kill the rest, keeping survivors in
 * aPassengerRiderSurvive and cCrewSurvives. AnimateDamage later sends result flyers for those
 * survivors, clears them, then applies wreck, malfunction, flag, CVP and engine effects. The
 * remaining members toggle track spurs on hex changes, turn entered hexes into ruins and delegate
 * to helpers.
 */
using myFunctions;
using System.Collections.Generic;
using Types;
using UnityEngine;
using Influence;

public partial class pTank : MonoBehaviour
{
    int m_nFlameThrowerMaxRange = 2;
    float m_fBinocTime = 5f;





    List<Hex> aHexPath = new List<Hex>();
    List<Renderer> m_aRenderer = new List<Renderer>();

    List<PathPoint> aPathPointsList = new List<PathPoint>();



    float m_toRotationSpeed = 120.2f;
    float m_MoveSpeed = 20f;


    /// <summary>
    /// Fires once per arming: nothing happens without a Muzzle, and m_bStartGunShell is cleared on
    /// entry, so a second call does nothing until the flag is set again. The target is read from
    /// m_FireAtTargetHex at call time.
    /// </summary>
    void StartGunShell()
    {
        Hex fireAtTarget = m_FireAtTargetHex;
        Vector3 Point2Go;

        if (Muzzle && m_bStartGunShell)
        {
            m_bStartGunShell = false;
            // Every gun type except Gun_20L_x4 ejects a cartridge, including action types the
            // switch below does not handle.
            if (vehicleValuesInput.GunType != GunType.Gun_20L_x4)
            {
                world.CreateTankShellCartridge(this);
            }

            // The quad 20L gun fires one MGFire from each of four muzzles, staggered by delays 0,
            // 0.12, 0.21 and 0.32, all with the same 1.5 argument. All four muzzle transforms must
            // be set.
            if (vehicleValuesInput.GunType == GunType.Gun_20L_x4)
            {
                MGFire mgfire = Instantiate(world.MGFire3_Prefab, Muzzle.position, Muzzle.rotation);

                mgfire.targetHex = fireAtTarget;
                mgfire.Fire20L_x4_At(world, fireAtTarget, 0f, 1.5f, m_DisplayContainer);

                MGFire mgfire_2 = Instantiate(world.MGFire3_Prefab, Muzzle_2.position, Muzzle_2.rotation);

                mgfire_2.targetHex = fireAtTarget;
                mgfire_2.Fire20L_x4_At(world, fireAtTarget, 0.12f, 1.5f, m_DisplayContainer);

                MGFire mgfire_3 = Instantiate(world.MGFire3_Prefab, Muzzle_3.position, Muzzle_3.rotation);

                mgfire_3.targetHex = fireAtTarget;
                mgfire_3.Fire20L_x4_At(world, fireAtTarget, 0.21f, 1.5f, m_DisplayContainer);

                MGFire mgfire_4 = Instantiate(world.MGFire3_Prefab, Muzzle_4.position, Muzzle_4.rotation);

                mgfire_4.targetHex = fireAtTarget;
                mgfire_4.Fire20L_x4_At(world, fireAtTarget, 0.32f, 1.5f, m_DisplayContainer);
            }
            else
            {
                // The shot count feeds the muzzle flash every time, but sets the number of shells
                // only in the AP, HEAT, HE infantry, IFE and area cases.
                int ShootCount = nGetNumberofShots();

                switch (m_FireActionType)
                {

                    case ActionType.Fire_AP:
                    case ActionType.Fire_HEAT:
                        world.CreateGunMuzzleFlash(this, Muzzle, m_FireActionType, ShootCount);

                        // AP and HEAT shells all head for one point, computed once from the muzzle
                        // and target centre with distance 2. They leave 0.22 apart, so three shots
                        // get delays 0, 0.22 and 0.44.
                        Point2Go = myFunctions.Functions.PointInDistanceToTarget(Muzzle.position, fireAtTarget.center, 2f);

                        for (int i = 0; i < ShootCount; i++)
                        {
                            ShellFollowLine gs = Instantiate(world.TankShell, Muzzle.position, Muzzle.rotation);
                            float fDelay = 0.22f * i;
                            if (world.bDebugDisplayResult)
                            {
                                Debug.Log("Start Gun Shell " + m_DisplayContainer.sName);
                            }
                            gs.FlyToTarget(fDelay, world, AnimateDamageType.MainGun, fireAtTarget, Muzzle.position, Point2Go, 0f,
                                                              world.GetExplosionPrefab(this, m_FireActionType, m_DisplayContainer, fireAtTarget), vehicleValuesInput.nGunCaliber, m_FireActionType, m_DisplayContainer);

                        }
                        break;

                    case ActionType.Fire_HE_Infantry:
                    case ActionType.Fire_IFE:
                        world.CreateGunMuzzleFlash(this, Muzzle, m_FireActionType, ShootCount);

                        for (int i = 0; i < ShootCount; i++)
                        {

                            // Each shell lands on its own random spot within 4 units of the hex
                            // centre in x and z. endPoint.y already holds the centre height and
                            // gets it added again, so a centre at y 1 gives 2.1.
                            Vector3 endPoint = fireAtTarget.center;

                            // Offset the target position within hex
                            Vector2 circle = Random.insideUnitCircle * 4f;

                            endPoint.x += circle.x;
                            endPoint.z += circle.y;
                            endPoint.y += (fireAtTarget.center.y + 0.1f);
                            // On building hexes the random spot is replaced by a point computed
                            // from the muzzle toward the centre with distance 4.
                            if (fireAtTarget.bIsBuilding)
                            {
                                endPoint = myFunctions.Functions.PointInDistanceToTarget(Muzzle.position, fireAtTarget.center, 4f);
                            }

                            ShellFollowLine gs = Instantiate(world.TankShell, Muzzle.position, Muzzle.rotation);
                            // These rounds are spaced 0.11 apart, half the AP and HEAT spacing.
                            float fDelay = 0.11f * i;
                            gs.FlyToTarget(fDelay, world, AnimateDamageType.MainGun, fireAtTarget, Muzzle.position, endPoint, 0.1f,
                                                              world.GetExplosionPrefab(this, m_FireActionType, m_DisplayContainer, fireAtTarget), vehicleValuesInput.nGunCaliber, m_FireActionType, m_DisplayContainer);

                        }
                        break;
                    case ActionType.Fire_Area:
                        world.CreateGunMuzzleFlash(this, Muzzle, m_FireActionType, ShootCount);

                        for (int i = 0; i < ShootCount; i++)
                        {

                            // Area fire uses the same scatter and building rule as the HE infantry
                            // case, but over a radius of 6.
                            Vector3 endPoint = fireAtTarget.center;

                            // Offset the target position within hex
                            Vector2 circle = Random.insideUnitCircle * 6f;

                            endPoint.x += circle.x;
                            endPoint.z += circle.y;
                            endPoint.y += (fireAtTarget.center.y + 0.1f);

                            if (fireAtTarget.bIsBuilding)
                            {
                                endPoint = myFunctions.Functions.PointInDistanceToTarget(Muzzle.position, fireAtTarget.center, 4f);
                            }

                            ShellFollowLine gs = Instantiate(world.TankShell, Muzzle.position, Muzzle.rotation);
                            float fDelay = 0.11f * i;
                            gs.FlyToTarget(fDelay, world, AnimateDamageType.MainGun, fireAtTarget, Muzzle.position, endPoint, 0.1f, world.GetExplosionPrefab(this, m_FireActionType, m_DisplayContainer, fireAtTarget), vehicleValuesInput.nGunCaliber, m_FireActionType, m_DisplayContainer);

                        }
                        break;
                    case ActionType.Fire_HE_Vehicle:
                    case ActionType.Fire_Smoke:
                        // HE against vehicles and smoke fire exactly one shell whatever ShootCount
                        // is; the count only reaches the muzzle flash. Mortar vehicles lob it with
                        // MortarFlyToTarget; others fly it straight to the hex centre.
                        if (bIsVehicleMortar)
                        {

                            ShellFollowLine gs = Instantiate(world.TankShell, Muzzle.position, Muzzle.rotation);
                            world.CreateGunMuzzleFlash(this, Muzzle, m_FireActionType, ShootCount);

                            gs.MortarFlyToTarget(world, fireAtTarget, Muzzle.position, fireAtTarget.center, world.GetExplosionPrefab(this, m_FireActionType, m_DisplayContainer, fireAtTarget), vehicleValuesInput.nGunCaliber, m_DisplayContainer);
                        }
                        else
                        {
                            ShellFollowLine gs = Instantiate(world.TankShell, Muzzle.position, Muzzle.rotation);
                            world.CreateGunMuzzleFlash(this, Muzzle, m_FireActionType, ShootCount);
                            gs.FlyToTarget(0f, world, AnimateDamageType.MainGun, fireAtTarget, Muzzle.position, fireAtTarget.center, 0f, world.GetExplosionPrefab(this, m_FireActionType, m_DisplayContainer, fireAtTarget), vehicleValuesInput.nGunCaliber, m_FireActionType, m_DisplayContainer);
                        }
                        break;
                    // MTR always takes the mortar path with a single shell.
                    case ActionType.Fire_MTR:

                        world.CreateGunMuzzleFlash(this, Muzzle, m_FireActionType, ShootCount);
                        ShellFollowLine gs0 = Instantiate(world.TankShell, Muzzle.position, Muzzle.rotation);

                        PlayDirt Prefab = world.GetExplosionPrefab(this, m_FireActionType, m_DisplayContainer, fireAtTarget);
                        gs0.MortarFlyToTarget(world, fireAtTarget, Muzzle.position, fireAtTarget.center, Prefab, vehicleValuesInput.nGunCaliber, m_DisplayContainer);

                        break;
                }
            }
        }

    }

    /// <summary>
    /// Caliber up to 25 draws from getRandomRange(3, 7), up to 37 from getRandomRange(2, 7), and
    /// anything larger fires once. Calibers 20 and 37 take the random branches; 40 gives 1.
    /// </summary>
    int nGetNumberofShots()
    {
        int Count = 1;
        int Caliber = vehicleValuesInput.nGunCaliber;

        if (Caliber <= 25)
        {
            Count = myFunctions.Functions.getRandomRange(3, 7);
        }
        else if (Caliber <= 37)
        {
            Count = myFunctions.Functions.getRandomRange(2, 7);
        }
        else
        {
            Count = 1;
        }

        return Count;
    }



    #region Damage Handling

    /// <summary>
    /// Passengers and riders that left the vehicle alive. PassengerCrewSurvival and
    /// PassengerBrokenDesperateUnload fill it and AnimateDamage empties it after sending their
    /// flyers, so the survival calls must come first.
    /// </summary>
    List<Counter> aPassengerRiderSurvive = new List<Counter>();
    /// <summary>
    /// Plays out a damage result that is already resolved. cCrewSurvives and aPassengerRiderSurvive
    /// must already hold the survivors.
    /// </summary>
    public void AnimateDamage(VehicleStatusResult _vr, bool _bCrewSurvived, bool _bPassengerSurvives, bool _bRidersSurvives, bool _bMustCloseHatch, bool _bWreck, bool _bBurningWreck, bool _bGunMalfunction, bool _GunDestroid, bool _bImmobilized, int i, VehicleSource _vehicleSource, bool bTurretHit, bool bCriticalHit, int _nCVP, DisplayResult dr)
    {
        if (world.bDebugDisplayResult)
        {
            Debug.Log(" AnimateDamage  " + dr.sName + " " + theCounter.sDebugName);
        }


        if (_bCrewSurvived)
        {
            int nStartDelay = 0;
            // The crew counter stored by PassengerCrewSurvival is flown out, then dropped so it is
            // not shown again.
            world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nStartDelay).FlyToTarget(Types.OtherEventType.CrewSurvival, cCrewSurvives, transform.position, nStartDelay);
            cCrewSurvives = null;
        }

        if (_bPassengerSurvives)
        {// passenger ready to be sent out es wurden einem Passagier mindestens das Überleben bestätigt
            foreach (Counter c in aPassengerRiderSurvive)
            {
                int nStartDelay = 0;
                world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nStartDelay).FlyToTarget(Types.OtherEventType.PassengerSurvival, c, transform.position, nStartDelay);

            }
            aPassengerRiderSurvive.Clear();
        }

        // Riders share the passenger list; if the passenger branch has run, the list is already
        // empty here.
        if (_bRidersSurvives)
        {
            foreach (Counter c in aPassengerRiderSurvive)
            {
                int nStartDelay = 0;
                world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nStartDelay).FlyToTarget(Types.OtherEventType.RiderSurvival, c, transform.position, nStartDelay);
            }
            aPassengerRiderSurvive.Clear();
        }

        if (_bMustCloseHatch)
        {
            CloseHatch();
        }

        // A burning wreck takes precedence; the plain wreck path runs only without it.
        if (_bBurningWreck)
        {
            Turn_Into_BurningWreck(new Vector3(), new Vector3(), TurnIntoWreckSource.byFireOn);
        }
        else
        if (_bWreck)
        {
            Turn_Into_Wreck(new Vector3(), new Vector3(), TurnIntoWreckSource.byFireOn);
            _bWreck = false;
            // If passengers are still loaded and m_bIsWreck is not set after Turn_Into_Wreck, they
            // are rearranged and shown again. The log appears only when world.bIsMe.
            if (bHasLoadedPassengers && !m_bIsWreck)
            {
                if (world.bIsMe)
                {
                    Debug.Log("Still Passengers in the Wreck");
                }
                RearangePassengers();
                ShowLoadedPassengers();
            }
        }



        // The vehicle result flyer appears only without a gun malfunction; a malfunction goes to
        // bMalfunction_GUN instead.
        if (!_bGunMalfunction)
        {
            int nDelay = 0;
            ResultFlyer rf = world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nDelay);
            rf.bIsFireEffect = true;
            rf.FlyToTargetVehicleResult(_vr, _vehicleSource, bTurretHit, bCriticalHit, this, transform.position, nDelay);
        }

        if (_bGunMalfunction)
        { 
            bMalfunction_GUN(6, 6, false, false, ActionType.undefinded);
        }

     

        if (!bIsTuTarget)
        {
            m_FlagTank.SetStatus("DR AnimateDamage Tank");
        }

        // The plain wreck branch set _bWreck to false above, so in that branch it does not trigger
        // the reorder. The | operator evaluates all four operands.
        if (_bCrewSurvived | _bPassengerSurvives | _bRidersSurvives | _bWreck)
        {
            m_theCounter.actualCounterHex.ReorderInfantry();
        }
        if (_nCVP > 0)
        {
            theCounter.ShowCVPs(_nCVP, true);
        }
        // Immobilisation stops the engine, whether it comes from the flag or from a Stun, BigStun,
        // Immobilized or Shocked result.
        if (_bImmobilized || _vr == VehicleStatusResult.Stun || _vr == VehicleStatusResult.BigStun || _vr == VehicleStatusResult.Immobilized || _vr == VehicleStatusResult.Shocked)
        {
            StopEngine(ActionType.StopVehicle);
        }

    }
    /// <summary>
    /// Decides who leaves the vehicle and returns the number of passengers killed. The out flags
    /// are reset first, and each is set only when at least one counter gets out.
    /// </summary>
    public int PassengerCrewSurvival(ref bool bCrewSurvives, ref bool bPassengerSurvives, ref bool bRidersSurvives, bool bStunShockImmob)
    {// this is the start for both: Wrecks by damage and by Fire
        int nKIAPassenger = 0;
        bCrewSurvives = false;
        bPassengerSurvives = false;
        bRidersSurvives = false;

        Hex hOldPosition = m_theCounter.actualCounterHex;

        // Vehicles with bIsGun skip the passenger step entirely.
        if (bHasLoadedPassengers && !bIsGun)
        {
            foreach (Counter p in aPassengersCounter)
            {
                // With bStunShockImmob set, every non-KIA passenger survives. Because | does not
                // short-circuit, CheckForCrewSurvival still rolls for each passenger either way.
                if (CheckForCrewSurvival(p) | bStunShockImmob)
                {
                    if (!p.bIsKIAed)
                    {
                        // MMC and other counters pass different argument pairs to bOverstacked. A
                        // passenger leaves only if the hex has room; one that does not fit stays
                        // inside.
                        if (p.bIsMMC)
                        {
                            if (!hOldPosition.bOverstacked(p.Fraction, 0, 1))
                            {
                                UnLoad(p);
                                aPassengerRiderSurvive.Add(p);
                                // Whether survivors count as riders or passengers depends on
                                // m_bHasRiders, not on the counter.
                                if (m_bHasRiders)
                                {
                                    bRidersSurvives = true;
                                }
                                else
                                {
                                    bPassengerSurvives = true;
                                }
                            }
                        }
                        else
                        {
                            if (!hOldPosition.bOverstacked(p.Fraction, 1, 0))
                            {
                                UnLoad(p);
                                aPassengerRiderSurvive.Add(p);
                                if (m_bHasRiders)
                                {
                                    bRidersSurvives = true;
                                }
                                else
                                {
                                    bPassengerSurvives = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Crew survival is skipped for unarmed, unarmoured vehicles and on stun, shock or
        // immobilisation. Otherwise it needs room in the hex and a passed roll, and ScenarioLoader
        // creates the crew counter that AnimateDamage later flies out.
        if (!bUnArmedAndUnarmored && !bStunShockImmob)
        {
            Fraction f = m_theCounter.Fraction;
            Nationality n = m_theCounter.m_Nationality;

            if (!hOldPosition.bOverstacked(f, 0, 1))
            {
                if (CheckForCrewSurvival(theCounter))
                {
                    cCrewSurvives = world.ScenarioLoader.CrewSurvival(hOldPosition, n);
                    bCrewSurvives = true;
                }
            }
        }

        // Every passenger not in the survivor list is killed, including those that had no room in
        // the hex. KillOnePassengers results are summed into the return value.
        if (!bStunShockImmob)
        {// no crew KIA when stunned etc.
            foreach (Counter p in aPassengersCounter)
            {
                if (!aPassengerRiderSurvive.Contains(p))
                {
                    nKIAPassenger += KillOnePassengers(p);
                }
            }
        }

        // These calls run on every path, so the remaining load is rearranged and shown and
        // OpenDoor is called even when nobody left.
        RearangePassengers();
        OpenDoor();
        ShowLoadedPassengers();

        return nKIAPassenger;
    }

    /// <summary>
    /// Returns the number of passengers killed: 0 for guns or when no passenger is broken or
    /// desperate. It starts from an empty survivor list, unloads broken or desperate non-KIA
    /// passengers that fit in the hex, then passes every other passenger, broken or not, to
    /// KillOnePassengers.
    /// </summary>
    public int PassengerBrokenDesperateUnload()
    {
        int nKIAPassenger = 0;
        if (!bIsGun)
        {
            if (bHasLoadedBrokenDesperatePassengers)
            {
                aPassengerRiderSurvive.Clear();

                Hex hOldPos = m_theCounter.actualCounterHex;
                foreach (Counter p in aPassengersCounter)
                {
                    if (p.bIsBrokenDesperate)
                    {
                        if (!p.bIsKIAed)
                        {
                            if (p.bIsMMC)
                            {
                                if (!hOldPos.bOverstacked(p.Fraction, 0, 1))
                                {
                                    UnLoad(p);
                                    aPassengerRiderSurvive.Add(p);
                                }
                            }
                            else
                            {
                                if (!hOldPos.bOverstacked(p.Fraction, 1, 0))
                                {
                                    UnLoad(p);
                                    aPassengerRiderSurvive.Add(p);

                                }
                            }
                        }
                    }
                }

                foreach (Counter p in aPassengersCounter)
                {
                    if (!aPassengerRiderSurvive.Contains(p))
                    {
                        nKIAPassenger += KillOnePassengers(p);
                    }
                }

                RearangePassengers();

                OpenDoor();
                ShowLoadedPassengers();
            }
        }

        return nKIAPassenger;
    }

    /// <summary>
    /// Turns each broken passenger desperate through its infantry component.
    /// </summary>
    public void DesperatePassengers()
    {
        foreach (Counter p in aPassengersCounter)
        {
            if (p.bIsBroken)
            {
                p.pInfantry.setDesperate();
            }
        }
    }

    /// <summary>
    /// Passes when a Dice2x6 roll is at or below the vehicle's nCrewSurvival, lowered by one for a
    /// broken, desperate, stunned or shocked counter. With 7 and a broken counter, a 6 passes and a
    /// 7 fails. If the vehicle itself is in deep water, every check fails.
    /// </summary>
    bool CheckForCrewSurvival(Counter c)
    {
        int diceModifier = vehicleValuesInput.nCrewSurvival;

        if (c.bIsBroken_OR_Desperate_OR_StunShock)
        {
            diceModifier--;
        }

        if (theCounter.bIsInDeepWater)
        {
            return false;
        }

        if (myFunctions.Functions.Dice2x6() <= diceModifier)
        {
            return true;
        }

        return false;
    }

    #endregion

    /// <summary>
    /// Updates the flag status with a source label unless bIsTuTarget is set, the same guard
    /// AnimateDamage uses.
    /// </summary>
    public void SetStatusTank(string sSource)
    {
        if (!bIsTuTarget)
        {
            m_FlagTank.SetStatus(sSource);
        }
    }

    public void AudioStopAllSounds()
    {
        m_tankAudio.AudioStopAllSounds();
    }
    // ---------------------------------------------------------------
    #region Counter features were moved to vvi

    List<UnityEngine.Transform> aAimingPassengerMuzzle = new List<Transform>();

    AmmoLevelType m_AmmoLevel = AmmoLevelType.Normal;

    List<PassengerRider> aPassengers = new List<PassengerRider>();

    List<PassengerRider> aAimingPassengers = new List<PassengerRider>();


    /// <summary>
    /// Delegates the CVP value to vehicleValuesInput.
    /// </summary>
    public int calc_CVP_Vehicle()
    {
        return vehicleValuesInput.calc_CVP_Vehicle();
    }
    #endregion



    // --------------------- Tank Spurs implementation -------ts ------------------------------------
    #region Tank Spurs  


    List<Hex> aHexTraversed = new List<Hex>();

    List<GunCrew> aGunCrew = new List<GunCrew>();
    List<GunCrew> aGunCrewOnWheels = new List<GunCrew>();

    /// <summary>
    /// m_bSpursOn keeps the spurs from starting twice, and nothing happens without a TankSpurs
    /// object. Track size is passed on start.
    /// </summary>
    public void StartSpurs()
    {
        if (TankSpurs && !m_bSpursOn)
        {
            m_bSpursOn = true;
            TankSpurs.StartSpurs(vehicleValuesInput.nTrack_Size);
        }
    }

    public void StopSpurs()
    {
        if (TankSpurs && m_bSpursOn)
        {
            m_bSpursOn = false;
            TankSpurs.StopSpurs();
        }
    }

    /// <summary>
    /// Acts only on a change between two different, non-null hexes. Crossing a non-road hexside
    /// into terrain other than water, marsh or shallow water starts the spurs unless bCenterHex is
    /// set. A road hexside or wet terrain stops them; with bCenterHex on dry off-road ground, the
    /// current state is kept.
    /// </summary>
    void SwitchSpurs(Hex _lastHex, Hex _ph, bool bCenterHex)
    {
        if ((_lastHex != null) && (_ph != null) && _ph != _lastHex)
        {
            if (_ph.getHexSideToHex(_lastHex) != HexSideType.Road && _ph.terrainType != TerrainType.Water && _ph.terrainType != TerrainType.Marsh && _ph.terrainType != TerrainType.ShallowWater)
            {
                if (!bCenterHex)
                {
                    StartSpurs();
                }
            }
            else
            {
                StopSpurs();
            }
        }
    }

    /// <summary>
    /// Entering a hex across a non-road hexside switches that hex to its ruined decoration; road
    /// crossings leave it unchanged.
    /// </summary>
    void EnterNextHex(Hex _lastHex, Hex h)
    {
        if ((_lastHex != null) && (h != null))
        {
            if (bDebugPath)
            {
                Debug.Log("EnterNextHex " + _lastHex.sName + " p.hex " + h.sName);
            }
            if (h.getHexSideToHex(_lastHex) != HexSideType.Road)
            {
                h.SwitchToDecoRuin();
            }
        }
    }
    #endregion

    #region  Repair
    bool m_bHas_TriedRepair_MA = true;
    bool m_bHas_TriedRepair_FT = true;
    bool m_bHas_TriedRepair_BMG = true;
    bool m_bHas_TriedRepair_TMG = true;
    bool m_bHas_TriedRepair_AAMG = true;
    bool m_bHas_TriedRepair_RMG = true;
    #endregion
}
