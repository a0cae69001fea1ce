/*
 * Shows and hides the parts that make up one vehicle or gun counter: crew, drivers, passengers and
 * riders, gun crew, sandbags, side skirts, camouflage net, exhaust smoke and engine audio. It also
 * turns the unit into a wreck or burning wreck, tracks stun and shock results, and steps through
 * the path points of a move. Crew lists are rebuilt per nationality by Get_GunCrew and
 * Get_Passengers_Riders, and the show/hide and toggle methods then work on those lists. The m_b...
 * flags record the visible state so that toggles and later calls can tell what is showing. The
 * path handlers share the cursor nPathPointReached, so they must be called in the order of
 * aPathPointsList.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.VFX;

using Dreamteck.Splines;
using Influence;

public partial class pTank : MonoBehaviour
{
    #region functions for crew
    

    /// <summary>
    /// Turns off the crew figures and then the gun crew set that matches the current limber state.
    /// Crew_1 is only touched when Crew is not assigned.
    /// </summary>
    private void CrewOff()
    {
        if (Crew)
            Crew.gameObject.SetActive(false);
        else if (Crew_1)
            Crew_1.gameObject.SetActive(false);
        if (Crew_2)
            Crew_2.gameObject.SetActive(false);
        if (Crew_3)
            Crew_3.enabled = false;
        if (Crew_4)
            Crew_4.enabled = false;
        if (Crew_5)
            Crew_5.enabled = false;
        if (Crew_6)
            Crew_6.enabled = false;

        HideGunCrew();
    }
    #endregion


    #region functions for SandBags
    /// <summary>
    /// Set by ShowSandBags and cleared by HideSandBags, even when the sandbag renderer is not
    /// switched on. ShowTank reads it to decide whether the sandbag renderer comes back.
    /// </summary>
    public bool bEmplaced
    {
        get { return m_bEmplaced; }
    }
    public bool bHasSandBags
    {
        get { return SandBags != null; }
    }
    /// <summary>
    /// Clears the emplaced flag whenever sandbags exist. The camouflage net is only hidden when the
    /// sandbag renderer was actually on.
    /// </summary>
    public void HideSandBags()
    {
        if (SandBags)
        {
            m_bEmplaced = false;
            if (SandBags.enabled == true)
            {
                SandBags.enabled = false;
                HideCammoNet();
            }
        }
    }
    /// <summary>
    /// The unit counts as emplaced even when theCounter.bHIP keeps the sandbag renderer off, so
    /// bEmplaced can be true while no sandbags are drawn.
    /// </summary>
    public void ShowSandBags()
    {
        if (SandBags)
        {
            m_bEmplaced = true;
            if (SandBags.enabled == false && theCounter.bHIP == false)
            {
                SandBags.enabled = true;
            }
        }
    }

    #endregion

    #region functions for Schuerzen doors
    public bool bSchuerzenOn
    {
        get { return m_bSchuerzenOn; }
    }
    /// <summary>
    /// Flips between the two skirt states. On a vehicle without skirts nothing happens and
    /// bSchuerzenOn keeps its value.
    /// </summary>
    public void ToggleSchuerzen()
    {
        if (m_bHasSchuerzen) // <- just for vehicles with schurzen
        {
            if (m_bSchuerzenOn == true)
            {
                HideSchuerzen();
            }
            else
            {
                ShowSchuerzen();
            }
        }
    }

    /// <summary>
    /// Each skirt renderer is optional, so a vehicle can carry any subset of the five panels. The
    /// flag changes even if none of them is assigned.
    /// </summary>
    private void HideSchuerzen()
    {
        if (m_bHasSchuerzen) // <- just for vehicles with schurzen
        {
            m_bSchuerzenOn = false;
            if (Schurzen_Left)
                Schurzen_Left.enabled = false;
            if (Schurzen_Right)
                Schurzen_Right.enabled = false;
            if (Schurzen_Turret_Back)
                Schurzen_Turret_Back.enabled = false;
            if (Schurzen_Turret_Left)
                Schurzen_Turret_Left.enabled = false;
            if (Schurzen_Turret_Right)
                Schurzen_Turret_Right.enabled = false;
        }
    }
    /// <summary>
    /// Mirror of HideSchuerzen. Both methods guard on m_bHasSchuerzen themselves, so they are also
    /// safe to call directly, as Turn_Into_Wreck does.
    /// </summary>
    private void ShowSchuerzen()
    {
        if (m_bHasSchuerzen)  // <- just for vehicles with schurzen
        { 
            m_bSchuerzenOn = true;
            if (Schurzen_Left)
                Schurzen_Left.enabled = true;
            if (Schurzen_Right)
                Schurzen_Right.enabled = true;
            if (Schurzen_Turret_Back)
                Schurzen_Turret_Back.enabled = true;
            if (Schurzen_Turret_Left)
                Schurzen_Turret_Left.enabled = true;
            if (Schurzen_Turret_Right)
                Schurzen_Turret_Right.enabled = true;
        }
    }
    #endregion

    #region functions for Rider
    public bool bGarageRidersOn
    {
        get { return m_bGarageRidersOn; }
    }
    /// <summary>
    /// Only works after Get_Passengers_Riders has set m_bHasRiders. Riders here are the plain
    /// passengers in aPassengers.
    /// </summary>
    public void ToggleGarageRiders()
    {
        if (m_bHasRiders == true)
        {
            if (m_bGarageRidersOn)
            {
                HideRiders();
            }
            else
            {
                ShowRiders();
            }
        }
    }
    /// <summary>
    /// Public, unlike ShowRiders, so outside code can only force riders off, not on.
    /// </summary>
    public void HideRiders()
    {
        if (m_bHasRiders == true)
        {
            m_bGarageRidersOn = false;
            foreach (PassengerRider Passenger in aPassengers)
            {
                Passenger.Hide();
            }
        }
    }
    private void ShowRiders()

    {
        if (m_bHasRiders == true)
        {
            m_bGarageRidersOn = true;
            foreach (PassengerRider Passenger in aPassengers)
            {
                Passenger.Show();
            }
        }
    }
    #endregion

    #region functions CrewAndDrivers



    /// <summary>
    /// Drivers are optional renderers. The binocular crew is only switched when m_bCrew_Binoc says
    /// this unit uses it.
    /// </summary>
    public void HideCrewAndDrivers()
    {
        CrewOff();
        if (Driver_1)
            Driver_1.enabled = false;
        if (Driver_2)
            Driver_2.enabled = false;
        if (Driver_3)
            Driver_3.enabled = false;
        if (Driver_4)
            Driver_4.enabled = false;
        if (m_bCrew_Binoc == true)
            CrewBinocOff();
    }
    /// <summary>
    /// Calls CrewOn, which restores crew visibility before the drivers are shown.
    /// </summary>
    public void ShowCrewAndDrivers()
    {
        CrewOn();
        if (Driver_1)
            Driver_1.enabled = true;
        if (Driver_2)
            Driver_2.enabled = true;
        if (Driver_3)
            Driver_3.enabled = true;
        if (Driver_4)
            Driver_4.enabled = true;
        if (m_bCrew_Binoc == true)
            CrewBinocOn();

    }
    #endregion

    #region functions for binocular

    public void HideBinoc()  // <- hide crews binoc to see Wreck
    {
        if (m_bCrew_Binoc == true)
            CrewBinocOff();
    }
    #endregion

    #region functions for Passengers


    public bool bAimingPassengers
    {
        get { return m_bAimingPassengers; }
    }
    /// <summary>
    /// True for any plain passenger in aPassengers. Aiming passengers, which live in their own
    /// list, do not count.
    /// </summary>
    public bool bHasPassenger { 
        get { 
            if (aPassengers.Count > 0) 
                return true; 
            else 
                return false; 
        } 
    }
    public bool bHasRiders { get { return m_bHasRiders; } }
    /// <summary>
    /// Each of the two rebuild calls returns at once for the wrong kind of unit
    /// (Get_Passengers_Riders for guns, Get_GunCrew for non-guns), so one call covers vehicles and
    /// guns alike.
    /// </summary>
    public void ChangeNation(Types.Nationality capturedByNation)
    {
        Get_Passengers_Riders( capturedByNation );
        Get_GunCrew( capturedByNation );
    }
    #endregion

    #region functions for gun crew


    /// <summary>
    /// The limber state picks which of the two crew sets is visible. The other set is always
    /// hidden, so exactly one set shows after this call.
    /// </summary>
    private void ShowGunCrew()
    {
        if (bIsLimbered == true)
        {
            foreach (GunCrew Gunner in aGunCrewOnWheels)
            {
                Gunner.Show();
            }
            foreach (GunCrew Gunner in aGunCrew)
            {
                Gunner.Hide();
            }
        }
        else
        {
            foreach (GunCrew Gunner in aGunCrewOnWheels)
            {
                Gunner.Hide();
            }
            foreach (GunCrew Gunner in aGunCrew)
            {
                Gunner.Show();
            }
        }
    }
    /// <summary>
    /// Only the set that matches the current limber state is hidden. If bIsLimbered changed since
    /// the crew was shown, the other set stays as it was.
    /// </summary>
    private void HideGunCrew()
    {
        if (bIsLimbered == true)
        {
            foreach (GunCrew Gunner in aGunCrewOnWheels)
            {
                Gunner.Hide();
            }
        }
        else
        {
            foreach (GunCrew Gunner in aGunCrew)
            {
                Gunner.Hide();
            }
        }
    }
    /// <summary>
    /// Searches the whole hierarchy, inactive objects included, for crew figures, and sorts those
    /// of nation nat into the on-wheels and emplaced lists.
    /// </summary>
    private void Get_GunCrew(Types.Nationality nat)
    {
        if (m_bIsGun == false)
            return;


        // The lists are emptied first, so repeated calls (for example after a capture or from
        // ShowTank) never hold duplicates.
        aGunCrew.Clear();
        aGunCrewOnWheels.Clear();

        GunCrew[] children = gameObject.transform.GetComponentsInChildren<GunCrew>(true);

        // Each figure is handed the nation before filtering, so its Nationality is current when
        // the second loop compares it.
        foreach (GunCrew CrewMember in children)
        {
            CrewMember.GetNationality(nat);
        }

        // Figures of other nations are hidden. Matching figures are shown only if their on-wheels
        // flag agrees with bIsLimbered. For example, a limbered gun shows its on-wheels crew and
        // hides its emplaced crew.
        foreach (GunCrew CrewMember in children)
        {
            if (CrewMember.Nationality == nat)
            {
                if (CrewMember.bIsOnWheels == true)
                {
                    aGunCrewOnWheels.Add(CrewMember);
                    if (bIsLimbered == true)
                        CrewMember.Show();
                    else
                        CrewMember.Hide();
                }
                else
                {
                    aGunCrew.Add(CrewMember);
                    if (bIsLimbered == false)
                        CrewMember.Show();
                    else
                        CrewMember.Hide();
                }
            }
            else
            {
                CrewMember.Hide();
            }
        }

    }


    public void ToggleGunUnMandeInEditScenario()
    {
    }
    #endregion

    #region functions for Passengers

    /// <summary>
    /// Rebuilds the passenger lists for nation nat from every PassengerRider below this object,
    /// inactive ones included. Guns return at once because they use gun crew instead.
    /// </summary>
    private void Get_Passengers_Riders(Types.Nationality nat)
    {
        if (m_bIsGun)
            return;

        aAimingPassengers.Clear();
        aAimingPassengerMuzzle.Clear();
        aPassengers.Clear();

        // The aiming lists and aAimingPassengerMuzzle are filled in step, so an index in one
        // matches the same rider's muzzle in the other.
        PassengerRider[] children = gameObject.transform.GetComponentsInChildren<PassengerRider>(true);

        foreach (PassengerRider rider in children)
        {
            rider.GetNationality(nat);
        }

        foreach (PassengerRider rider in children)
        {
            if (rider.Nationality == nat)
            {
                // Plain passengers keep their current visibility. Aiming passengers start hidden.
                // A matching driver is shown at once. Riders of any other nation are hidden.
                switch (rider.PassengerRiderType)
                {
                    case Types.PassengerRiderType.Passenger:
                        aPassengers.Add(rider);
                        break;

                    case Types.PassengerRiderType.AimingPassenger:
                        aAimingPassengers.Add(rider);
                        aAimingPassengerMuzzle.Add(rider.Rifle_Muzzle);
                        rider.Hide();
                        break;

                    case Types.PassengerRiderType.Driver:
                        rider.Show();
                        break;
                }
            }
            else
            {
                rider.Hide();
            }
        }

        // Check if the Tank has a rider
        if(aAimingPassengers.Count == 0 && aPassengers.Count > 0 && vehicleValuesInput.UnitType != Types.UnitType.HalfTrack)
        {
            // A unit counts as having riders only when it has no aiming passengers, at least one
            // plain passenger and is not a half-track. Otherwise the flag keeps its earlier value.
            // For example, three plain passengers and no aimers on a tank set it true.
            m_bHasRiders = true;
        }

        // Amphibious vehicles don't need a rider 
        if(m_bIsAmphibious == true) 
            m_bHasRiders = false;

    }

    /// <summary>
    /// Switches between aiming passengers and sitting passengers. Only figures whose bLoaded is
    /// true are shown, so unloaded seats stay empty in both states.
    /// </summary>
    public void ToggleAimingPassengers()
    {
        m_bAimingPassengers = !m_bAimingPassengers;
        if (m_bAimingPassengers == true)
        {
            foreach (PassengerRider Aimer in aAimingPassengers)
            { 
                if(Aimer.bLoaded == true)
                    Aimer.Show();
            }
            foreach (PassengerRider Passenger in aPassengers)
            {
                Passenger.Hide();
            }
        }
        else
        {
            foreach (PassengerRider Aimer in aAimingPassengers)
            {
                Aimer.Hide();
            }
            foreach (PassengerRider Passenger in aPassengers)
            {
                if (Passenger.bLoaded == true)
                    Passenger.Show();
            }
        }
    }
    /// <summary>
    /// Same switch as ToggleAimingPassengers, but shows every figure without checking bLoaded, so
    /// the full layout is visible. It flips the same m_bAimingPassengers flag.
    /// </summary>
    public void TogglePassengersInGarage()
    {
        m_bAimingPassengers = !m_bAimingPassengers;
        if (m_bAimingPassengers == true)
        {
            foreach (PassengerRider Aimer in aAimingPassengers)
            {
                Aimer.Show();
            }
            foreach (PassengerRider Passenger in aPassengers)
            {
                Passenger.Hide();
            }
        }
        else
        {
            foreach (PassengerRider Aimer in aAimingPassengers)
            {
                Aimer.Hide();
            }
            foreach (PassengerRider Passenger in aPassengers)
            {
                Passenger.Show();
            }
        }
    }
    /// <summary>
    /// Hides both passenger groups without touching m_bAimingPassengers, so a later toggle still
    /// knows the last chosen mode.
    /// </summary>
    private void HidePassengers()
    {
        foreach (PassengerRider Aimer in aAimingPassengers)
        {
            Aimer.Hide();
        }
        foreach (PassengerRider Passenger in aPassengers)
        {
            Passenger.Hide();
        }
    }
    #endregion

    #region functions for Startengine



    public bool bIsEngineStarted
    {
        get { return m_bIsEngineStarted; }
    }
    /// <summary>
    /// Used while editing a scenario. It only changes smoke and the started flag and plays no
    /// audio.
    /// </summary>
    public void StopEngineScenarioEdit()
    {
        HideSmoke();
        m_bIsEngineStarted = false;
    }
    public void SartEngineScenarioEdit()
    {
        ShowSmoke();
        m_bIsEngineStarted = true;
    }
    /// <summary>
    /// A plain stop and every move-and-stop or move-stop-unload action shut down moving and idle
    /// audio, hide smoke and mark the engine off. A plain move only switches the audio back to idle
    /// and leaves the engine running.
    /// </summary>
    public void StopEngine(Types.ActionType _actionType)
    {
        switch (_actionType)
        {
            case Types.ActionType.StopVehicle:
                if (bDebugSound)
                    print("Stop Sound");
                m_tankAudio.AudioStop();
                m_tankAudio.AudioStopMoving();
                HideSmoke();
                m_bIsEngineStarted = false;
                break;

            case Types.ActionType.MoveVehicleAndStop:
            case Types.ActionType.MoveVehicleAndStop_OpenHatch:
            case Types.ActionType.MoveStopUnload:
            case Types.ActionType.MoveStopUnload_OpenHatch:
            case Types.ActionType.MoveVehicleAndStop_withRiders:
            case Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders:
            case Types.ActionType.MoveStopUnload_withRiders:
            case Types.ActionType.MoveStopUnload_OpenHatch_withRiders:
                m_bIsEngineStarted = false;
                HideSmoke();
                if (bDebugSound)
                    print("Stop Sound");
                m_tankAudio.AudioStopMoving();
                m_tankAudio.AudioStop();
                break;

            case Types.ActionType.MoveVehicle:
            case Types.ActionType.MoveVehicle_OpenHatch:
            case Types.ActionType.MoveVehicle_withRiders:
            case Types.ActionType.MoveVehicle_OpenHatch_withRiders:
                m_tankAudio.AudioChangeMovingIdel();
                break;
        }
        // The counter status is preferred. The vehicle values display is only refreshed when there
        // is no counter.
        if( theCounter != null )
            theCounter.SetStatus("StopEngine");
        else if (m_vehicleValuesDisplay != null)
            m_vehicleValuesDisplay.SetVehicleValues(this, Types.Target_VCAarmor.non, Types.Target_TCAarmor.non);
    }
    /// <summary>
    /// A plain start only plays the start-to-idle sound. Move actions choose their audio by whether
    /// the engine was already running. Every action, including ones not listed, ends with smoke on
    /// and the engine marked started.
    /// </summary>
    public void StartEngine(Types.ActionType _actionType)
    {
        switch (_actionType)
        {
            case Types.ActionType.StartVehicle:
                m_tankAudio.AudioStart_FromStopToIdle();
                break;

            case Types.ActionType.MoveVehicle:
            case Types.ActionType.MoveVehicleAndStop:
            case Types.ActionType.MoveVehicle_OpenHatch:
            case Types.ActionType.MoveVehicleAndStop_OpenHatch:
            case Types.ActionType.MoveStopUnload:
            case Types.ActionType.MoveStopUnload_OpenHatch:
            case Types.ActionType.MoveVehicle_withRiders:
            case Types.ActionType.MoveVehicle_OpenHatch_withRiders:
            case Types.ActionType.MoveVehicleAndStop_withRiders:
            case Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders:
            case Types.ActionType.MoveStopUnload_withRiders:
            case Types.ActionType.MoveStopUnload_OpenHatch_withRiders:
                // From a cold engine the idle-to-moving transition plays before the moving loop. A
                // running engine goes straight to moving plus the running sound.
                if (m_bIsEngineStarted == false)
                {
                    m_tankAudio.AudioStartMovingFromIdle();
                    m_tankAudio.AudioStartMoving();
                }
                else
                {
                    m_tankAudio.AudioStartMoving();
                    m_tankAudio.AudioStart();
                }
                break;
        }
        ShowSmoke();
        m_bIsEngineStarted = true;
        if (theCounter != null)
            theCounter.SetStatus("StartEngine");
        else if (m_vehicleValuesDisplay != null)
            m_vehicleValuesDisplay.SetVehicleValues(this, Types.Target_VCAarmor.non, Types.Target_TCAarmor.non);
    }

    /// <summary>
    /// Guns have no exhaust smoke, so both smoke methods do nothing for them. Each of the two smoke
    /// emitters is optional.
    /// </summary>
    private void ShowSmoke()
    {
        if (m_bIsGun == false)
        {
            if (bDebugSmoke == true)
                Debug.Log("Smoke On " + this.name);
            if (Motion_Smoke_1)
                Motion_Smoke_1.Show(false);
            if (Motion_Smoke_2)
                Motion_Smoke_2.Show(false);
        }
    }
    private void HideSmoke()
    {
        if (m_bIsGun == false)
        {
            if (bDebugSmoke == true)
                Debug.Log("Smoke Off " + this.name);
            if (Motion_Smoke_1)
                Motion_Smoke_1.Hide();
            else
            {
                if (bDebugSmoke == true)
                    Debug.Log("No Motion_Smoke_1 " + this.name);
                if (Exhaust == false && bDebugSmoke == true)
                    Debug.Log("No Exhaust " + this.name);
            }
            if (Motion_Smoke_2)
                Motion_Smoke_2.Hide();
        }
    }

    #endregion


    #region functions for Tank


    /// <summary>
    /// Passes when the roll from Dice2x6 is at or below crew morale. For example, with nCrewMoral 7
    /// a roll of 7 passes and a roll of 8 fails.
    /// </summary>
    public bool CrewTaskCheck()
    {
        int roll = myFunctions.Functions.Dice2x6();
        return (roll <= vehicleValuesInput.nCrewMoral);
    }


    /// <summary>
    /// Turns the live unit into a wreck. It hides people and fittings, recolours the hull parts,
    /// stops audio and spline movement, and then places the wreck according to turnIntoWreckSource.
    /// The saved position and rotation are only used for the bySmooth source.
    /// </summary>
    public void Turn_Into_Wreck( Vector3 _savedWreckPosition, Vector3 _savedWrecRotation, Types.TurnIntoWreckSource turnIntoWreckSource )
    {
        HidePassengers();

        m_bIsWreck = true;

        // The wreck stops carving the nav mesh as an obstacle.
        NavMeshObstacle.enabled = false;

        // Color
        Color c = new Color(158, 158, 158, 255);
        switch (theCounter.m_Nationality)
        {
            case Types.Nationality.American:
                c = myFunctions.Functions.HexToColor("586552");
                break;

            case Types.Nationality.Russian:
                c = myFunctions.Functions.HexToColor("4F3D32");
                break;

            case Types.Nationality.German:
                c = myFunctions.Functions.HexToColor("50556A");
                break;
        }
        c = myFunctions.Functions.HexToColor("9C8E8E");
        // The same base colour goes to each optional part renderer. The anti-aircraft gun renderer
        // is switched off instead.
        if (BaseRenderer)
            BaseRenderer.material.SetColor("_BaseColor", c);
        if (TurretRenderer)
            TurretRenderer.material.SetColor("_BaseColor", c);
        if (GunRenderer)
            GunRenderer.material.SetColor("_BaseColor", c);
        if (HatchOpen)
            HatchOpen.material.SetColor("_BaseColor", c);
        if (HatchClosed)
            HatchClosed.material.SetColor("_BaseColor", c);
        if (AAMGRenderer)
            AAMGRenderer.enabled = false;

        // Set Schurzen
        HideSchuerzen();

        // Target units swap their upright model for the flat one and keep their arrows. All other
        // units lose both armour arrows.
        if (!bIsTuTarget)
        {
            VCA_Arrow.transform.gameObject.SetActive(false);
            TCA_Arrow.transform.gameObject.SetActive(false);
        } else
        {
            TuTargetUp.SetActive(false);
            TuTargetFlat.SetActive(true);
            
        }

        HideSandBags();

        HideSmoke();
        // Hatch and door are opened and the driver hatch is set open, so the wreck looks
        // abandoned. CrewOff runs again after HideCrewAndDrivers, and the binocular group is
        // removed for good by clearing m_bCrew_Binoc.
        OpenHatchWithoutSound();
        OpenDoor();
        HideCrewAndDrivers();
        CrewOff();
        if (CrewBinocGroup)
            CrewBinocGroup.gameObject.SetActive(false);
        m_bCrew_Binoc = false;

        if (Driver_Hatch_Open)
            Driver_Hatch_Open.enabled = true;
        if (Driver_Hatch_Closed)
            Driver_Hatch_Closed.enabled = false;

        if (Tank_Helmet)
            Tank_Helmet.enabled = false;


        // Stop Engine
        m_tankAudio.AudioStopMoving();
        m_tankAudio.AudioStop();


        //Stop SplineFollower
        m_SplineFollower.enabled = false;
        // Both spline parts are turned off so the wreck can no longer be moved along a path.
        m_SplineComputer.enabled = false;

        // Smooth Wreck Position & Rotation
        if (!bIsTuTarget)
        {
            // Wrecks from fire or a failed recuperation are moved to a random flat point 3 to 4
            // units out on a ring in their hex, get a random rotation and are scaled to 0.8. Guns
            // are hidden by turning off the renderers in m_aRenderer instead.
            if (turnIntoWreckSource == Types.TurnIntoWreckSource.byFireOn || turnIntoWreckSource == Types.TurnIntoWreckSource.byRecuperation)
            {
                Vector3 pos = theCounter.actualCounterHex.getRandomFlatPointOnRing(3f, 4f);
                if (bIsGun == false)
                {
                    myFunctions.Functions.setRandomWreckRotation(transform);
                    transform.position = pos;
                    transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                } else
                {
                    foreach (Renderer r in m_aRenderer)
                    {
                        r.enabled = false;
                    }
                }

            } else if (turnIntoWreckSource == Types.TurnIntoWreckSource.bySmooth)
            {
                m_SplineFollower.enabled = false;
                m_SplineComputer.enabled = false;
                transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                // A zero saved offset means nothing was stored, so the wreck stays where it is.
                // Otherwise it is placed at hex centre plus the offset and turns toward the saved
                // rotation, with fRotationTime set to 2.
                if (_savedWreckPosition != Vector3.zero)
                {
                    transform.position = theCounter.actualCounterHex.getCenter() + _savedWreckPosition;
                    m_bRotating = true;
                    fRotationTime = 2f;
                    m_toRotation = Quaternion.Euler(_savedWrecRotation);
                    if (bIsGun == true)
                    {
                        foreach (Renderer r in m_aRenderer)
                        {
                            r.enabled = false;
                        }
                    }
                }
            }
        }
        // if Vehicle is in Water position is set by HandleUpDowAmphibious()
        HandleUpDowAmphibious(theCounter.actualCounterHex);

        // Logs only when the world debug flag is on.
        if (world.bDebugDisplayResult == true)
            Debug.Log("Turn into Wreck  " + theCounter.sDebugName);
    }
    /// <summary>
    /// Builds the normal wreck first and then moves the unit from the plain wreck state to the
    /// burning wreck state. Gun and hatch renderers are hidden on top of that.
    /// </summary>
    public void Turn_Into_BurningWreck(Vector3 savedWreckPosition, Vector3 savedWrecRotation, Types.TurnIntoWreckSource turnIntoWreckSource)
    {
        Turn_Into_Wreck(savedWreckPosition, savedWrecRotation, turnIntoWreckSource);

        m_bIsWreck = false;
        m_bIsBurningWreck = true;

        if (GunRenderer)
            GunRenderer.enabled = false;
        if (HatchOpen)
            HatchOpen.enabled = false;
        if (HatchClosed)
            HatchClosed.enabled = false;

        // Set Burning
        if (bIsTuTarget == false)
        {
            // Fire is only added on land. One FlameBlazeSmoke per hex is shared: the hex's
            // existing one is reused, or the world creates one at the hex centre.
            if(theCounter.actualCounterHex.bIsInWater == false)
            {
                FlameBlazeSmoke flamSmoke = null;

                if (theCounter.actualCounterHex.GetFlameBlazeSmoke() == null)
                {
                    flamSmoke = world.CreatFlameBlazeSmoke(theCounter.actualCounterHex.center);
                }
                else
                    flamSmoke = theCounter.actualCounterHex.GetFlameBlazeSmoke();
                    
                // The smoke origin is read from the turret before the turret renderer is hidden.
                // Units without a turret use their own position.
                Vector3 smokePos = transform.position;
                if (TurretRenderer)
                {
                    smokePos = TurretRenderer.gameObject.transform.position;
                    TurretRenderer.enabled = false;
                }


                if (flamSmoke != null)
                    flamSmoke.Init(theCounter.actualCounterHex, Types.FireSmokeType.BurningWreckSmoke, world.nScenarioEC_DRM,smokePos);


            }

        }

    }

    #endregion

    #region BrokenDatastruktures

    public bool bIsKIAed
    {
        get { return m_bIsKIAed; }
        set { m_bIsKIAed = value; }
    }
    /// <summary>
    /// An unconfirmed kill counts as shocked, so it also counts here.
    /// </summary>
    public bool bStunned_OR_Shocked { get { return (m_bStunned || m_bShocked || m_bUnKonfirmedKill); } }
    public int nStunResults { get { return m_nStunResults; } }
    public bool bIsStunned { get { return m_bStunned; } } 
    /// <summary>
    /// Returns whether the unit was stunned. The stun counter nStunResults is not lowered.
    /// </summary>
    public bool UnStun()
    {
        if (m_bStunned == true)
        {
            m_bStunned = false;
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Each stun raises the count by one up to 3, so a fourth stun leaves it at 3.
    /// </summary>
    public void Stun()
    {
        m_bStunned = true;
        if (m_nStunResults < 3)
        {
            m_nStunResults += 1;
        }
    }
    public bool bShocked { get { return (m_bShocked || m_bUnKonfirmedKill); } }
    /// <summary>
    /// Recovers one step. It returns true if there was a shock or unconfirmed kill to resolve, and
    /// false if the unit was fine. An unconfirmed kill is checked first and takes priority over
    /// shock.
    /// </summary>
    public bool Recuperation()
    {
        if (m_bUnKonfirmedKill == true)
        {

            m_bUnKonfirmedKill = false;
            m_bShocked = false;
            // A Dice6 roll of 4, 5 or 6 destroys the unit: it is marked KIA, its CVPs are shown,
            // it becomes a wreck and the counter is killed. A roll of 1 to 3 clears it.
            if (myFunctions.Functions.Dice6() > 3)
            {
                m_bIsKIAed = true;
                int i = theCounter.calc_CVP_Vehicle(false);
                theCounter.ShowCVPs(i, true);
                Turn_Into_Wreck(Vector3.zero, Vector3.zero, Types.TurnIntoWreckSource.byRecuperation);
                theCounter.KillCounter();

                world.CreateResultFlyer(transform.position).FlyToTarget(Types.OtherEventType.Destroyed, theCounter, transform.position,2);
            }
            else
            {
                world.CreateResultFlyer(transform.position).FlyToTarget(Types.OtherEventType.Ok, theCounter, transform.position, 2);
            }
            return true;
        }
        else if (m_bShocked == true)
        {
            m_bShocked = false;
            // A shocked unit rolling 3 to 6 becomes an unconfirmed kill, which a later
            // Recuperation call resolves. A roll of 1 or 2 clears it.
            if (myFunctions.Functions.Dice6() > 2)
            {
                m_bUnKonfirmedKill = true;
                world.CreateResultFlyer(transform.position).FlyToTarget(Types.OtherEventType.Unknown, theCounter, transform.position, 2);
            }
            else
            {
                m_bUnKonfirmedKill = false;
                world.CreateResultFlyer(transform.position).FlyToTarget(Types.OtherEventType.Ok, theCounter, transform.position, 2);
            }

            return true;
        }
        return false;
    }
    /// <summary>
    /// A new shock replaces any pending unconfirmed kill, so the unit starts again at the first
    /// recovery stage.
    /// </summary>
    public void Shock()
    {
        m_bUnKonfirmedKill = false;
        m_bShocked = true;
    }
    #endregion

    #region functions for Highlight
    public bool bIsHighLighted
    {
        get
        {
            return false;
        }
    }
    public void SetHighLightOn()
    {
    }
    public void SetHighLightOff()
    {
    }

    #endregion
    #region functions for board Board
    /// <summary>
    /// Drops the model root 100 units below its parent so it leaves the board without being
    /// disabled.
    /// </summary>
    public void SetTankOffBoard()
    {
        Vector3 pos = Root.localPosition;
        pos.y = -100f;
        Root.localPosition = pos;
    }

    /// <summary>
    /// Renderers are collected again each time, from active objects only, and kept in m_aRenderer
    /// so ShowTank can restore exactly those.
    /// </summary>
    public void HideTank()
    {
        m_aRenderer.Clear();
        Renderer[] children = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in children)
        {
            m_aRenderer.Add(rend);
        }
        foreach (Renderer rend in m_aRenderer)
        {
            rend.enabled = false;
        }
        VCA_Arrow.transform.gameObject.SetActive(false);
        TCA_Arrow.transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// Depends on the list filled by HideTank. The sandbag renderer only comes back when the unit
    /// is emplaced. Guns show only the TCA arrow and rebuild their crew when the counter is crewed.
    /// </summary>
    public void ShowTank()
    {
        foreach (Renderer rend in m_aRenderer)
        {
            if(rend != SandBags)
                rend.enabled = true;
            else
            {
                if(m_bEmplaced)
                    rend.enabled = true;
            }
        }

        if (m_bIsGun == true)
        {
            TCA_Arrow.transform.gameObject.SetActive(true);
            if (theCounter.bIsMannedByCrew)
            {
                Get_GunCrew(theCounter.m_Nationality);
                ShowGunCrew();
            }
        }
        else
        {
            VCA_Arrow.transform.gameObject.SetActive(true);
            TCA_Arrow.transform.gameObject.SetActive(true);
        }
        
    }

    /// <summary>
    /// Only guns get a net, and only when their hex is known and is not a building.
    /// </summary>
    public void ShowCammoNet()
    {
        if (m_bIsGun == true && theCounter.actualCounterHex != null && !theCounter.actualCounterHex.bIsBuilding)
        {
            if(Cammo_Net != null)
                Cammo_Net.SetActive(true);
        }
    }
    public void HideCammoNet()
    {
        if (Cammo_Net != null)
        {
            Cammo_Net.SetActive(false);
        }
    }
    #endregion
    #region functions for Camera
    /// <summary>
    /// Parents the unit camera 15 up and 20 back from its anchor, pitched down 25 degrees. Turreted
    /// units use the turret, so the view follows its rotation. A turreted unit without a Turret
    /// only logs an error and leaves the camera as it was.
    /// </summary>
    public void setCamera(Camera UnitCamera)
    {
        if (m_bTurreted == true)
        {
            if (Turret)
            {
                UnitCamera.transform.parent = Turret.transform;
                UnitCamera.transform.localScale = Vector3.one;
                UnitCamera.transform.localPosition = new Vector3(0.0f, 15f, -20f);
                UnitCamera.transform.localRotation = Quaternion.Euler(25f, 0f, 0f);

            }
            else
                Debug.LogError("No turret");
        }
        else
        {
            UnitCamera.transform.parent = transform;
            UnitCamera.transform.localScale = Vector3.one;
            UnitCamera.transform.localPosition = new Vector3(0.0f, 15f, -20f);
            UnitCamera.transform.localRotation = Quaternion.Euler(25f, 0f, 0f);
        }
    }


    #endregion

    /// <summary>
    /// The side effects (destroying unpossessed guns, adjacent broken units, amphibious height) run
    /// only on the first visit to a hex during this move, however many path points name it.
    /// </summary>
    private void HandleHexTraversed(Hex h)
    {

        if (aHexTraversed.Contains(h) == false)
        {
            aHexTraversed.Add(h);
            theCounter.DestroyUnposesstGuns(h);
            theCounter.DesperateAdjacentBrokens(h);

            HandleUpDowAmphibious(h);
        }
    }
    /// <summary>
    /// Lists path hexes that were never registered as traversed. It only logs and changes nothing.
    /// </summary>
    private void CheckHexTraversed()
    {
        foreach (Hex h in aHexPath)
        {
            if (aHexTraversed.Contains(h) == false)
            {
                Debug.Log("Not Traveresd " + h.sName);
            }

        }
    }
    /// <summary>
    /// Each On... path handler reads the point at the shared cursor, acts only if its type matches,
    /// and always advances the cursor, so the next handler reads the next point even after a
    /// mismatch.
    /// </summary>
    private void OnStartHex()
    {
        PathPoint StartHex = aPathPointsList[nPathPointReached];

        if (StartHex.PathPointType == PathPointType.StartHex)
        {
            if (bDebugPath) 
                Debug.Log("StartHex " + StartHex.h.sName);
            HandleHexTraversed(StartHex.h);

            // Adjusts the spurs between the first hex and the start hex when a first hex is known.
            if (m_firstHex != null)
                SwitchSpurs(m_firstHex, StartHex.h, false);
            else
                if (bDebugPath)
                Debug.Log("StartHex Null");

        }
        else
            if (bDebugPath)
                Debug.LogError("OnStartHex " + StartHex.PathPointType.ToString());
        nPathPointReached++;
    }
    private void OnEnterHex()
    {
        PathPoint EnterHex = aPathPointsList[nPathPointReached];

        if (EnterHex.PathPointType == PathPointType.EnterHex)
        {
            if (bDebugPath) 
                Debug.Log("EnterHex " + EnterHex.h.sName);

            HandleHexTraversed(EnterHex.h);

            // The fog is only updated for the active lead counter of a human player.
            if (m_theCounter.owningPlayer.bHuman == true)
            {
                if (m_theCounter.bIsActiv == true)
                {
                    if (m_theCounter.bIsLeadCounter == true)
                    {
                        // Unhide LOS Hex
                        m_lastHex.ShowFogLOSHex(world);
                        // Hide LOS Hex
                        EnterHex.h.HideFogLOSHex(world);
                    }
                }
            }

            // EnterNextHex and SwitchSpurs both need the previous hex, so m_lastHex is only moved
            // forward after them.
            EnterNextHex(m_lastHex, EnterHex.h);
            SwitchSpurs(m_lastHex, EnterHex.h, false);
            m_lastHex = EnterHex.h;
        }
        else
            Debug.LogError("EnterHex " + EnterHex.PathPointType.ToString());
        nPathPointReached++;
    }
    private void OnCenterHex()
    {
        PathPoint CenterHex = aPathPointsList[nPathPointReached];

        if (CenterHex.PathPointType == PathPointType.CenterHex)
        {
            if (bDebugPath) 
                Debug.Log("CenterHex " + CenterHex.h.sName);
            HandleHexTraversed(CenterHex.h);
            // Uses the hex of the path point two entries ahead as the other end for SwitchSpurs.
            PathPoint LastHex = aPathPointsList[nPathPointReached + 2];
            SwitchSpurs(LastHex.h, CenterHex.h, true);
        }
        else
            Debug.LogError("CenterHex " + CenterHex.PathPointType.ToString());
        nPathPointReached++;
    }
    /// <summary>
    /// Reorders the infantry in the hex being left, after making sure it counts as traversed.
    /// </summary>
    private void OnLeaveHex()
    {
        PathPoint LeaveHex = aPathPointsList[nPathPointReached];

        if (LeaveHex.PathPointType == PathPointType.LeaveHex)
        {
            if (bDebugPath) 
                Debug.Log("LeaveHex " + LeaveHex.h.sName);

            HandleHexTraversed(LeaveHex.h);
            LeaveHex.h.ReorderInfantry();
        }
        else
            Debug.LogError("LeaveHex " + LeaveHex.PathPointType.ToString());
        nPathPointReached++;
    }
    /// <summary>
    /// Does the work of entering a hex for a point where the unit turns: it registers the hex,
    /// reorders its infantry, updates fog, calls EnterNextHex and moves m_lastHex. Unlike
    /// OnEnterHex it does not switch spurs.
    /// </summary>
    private void OnPreRotation()
    {
        PathPoint PreRotation = aPathPointsList[nPathPointReached];

        if (PreRotation.PathPointType == PathPointType.PreRotation)
        {
            if (bDebugPath) 
                Debug.Log("PreRotation " + PreRotation.h.sName);
            HandleHexTraversed(PreRotation.h);
            PreRotation.h.ReorderInfantry();
            if (m_theCounter.owningPlayer.bHuman == true)
            {
                if (m_theCounter.bIsActiv == true)
                {
                    if (m_theCounter.bIsLeadCounter == true)
                    {
                        // Unhide LOS Hex
                        m_lastHex.ShowFogLOSHex(world);
                        // Hide LOS Hex
                        PreRotation.h.HideFogLOSHex(world);
                    }
                }
            }
            EnterNextHex(m_lastHex, PreRotation.h);
            m_lastHex = PreRotation.h;

        }
        else
            Debug.LogError("PreRotation " + PreRotation.PathPointType.ToString());
        nPathPointReached++;
    }


}
