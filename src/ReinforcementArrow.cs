/*
 * Marks a hex where reinforcements enter the map and holds the queue of units waiting to arrive
 * there. In the scenario editor, SetOnHex places the arrow on a hex and works out which way it
 * points. AddCounter then turns the counters on that hex into SetupPosition records tagged with an
 * arrival turn, optionally removing the originals. During play, ReinForce reads the same
 * aSetupPosition list and rebuilds the due units as new counters: vehicles first, with any
 * passengers, then infantry on foot, each with its small weapons. Entries are removed as they are
 * placed, and the arrow hides itself once the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReinForcementArrow : MonoBehaviour
{
    private bool m_bIsWorldScenarioEdit = false;

	/// <summary>
	/// The hex the arrow stands on. AddCounter reads its counters and ReinForce spawns units onto
	/// it, so it must be set, normally by SetOnHex, before either is called.
	/// </summary>
	public Hex setupHex = null;

	/// <summary>
	/// At most one of these three nationality symbols is enabled, chosen by the Nationality setter;
	/// SetOnHex turns all three off.
	/// </summary>
	public Renderer SymbolAmerican;
    public Renderer SymbolGerman;
    public Renderer SymbolRussian;

    /// <summary>
    /// Normal and Active are shown one at a time by ShowActive and HideActive; the HighLight
    /// renderer is switched separately by the HighLight methods.
    /// </summary>
    public Renderer ReinforecementsArrowNormal;
    public Renderer ReinforecementsArrowActive;
    public Renderer ReinforecementsArrowHighLight;

    public MeshCollider MeshCollider;
    /// <summary>
    /// Yaw after LookAt in SetOnHex, rounded to whole degrees and used to choose
    /// m_vehicleDirection.
    /// </summary>
    private int nEulerYAngle = 0;

    /// <summary>
    /// Queue of pending arrivals, shared between both phases: AddCounter appends to it in the
    /// editor and ReinForce removes each entry once its unit has been placed.
    /// </summary>
    [HideInInspector]
    public List<SetupPosition> aSetupPosition = new List<SetupPosition>();
    /// <summary>
    /// Facing given to vehicles recorded by AddCounter; it stays undefined until SetOnHex meets one
    /// of its listed angles.
    /// </summary>
    private Types.VehicleDirection m_vehicleDirection = Types.VehicleDirection.undefined;
    public Types.VehicleDirection vehicleDirection
    {
        get
        {
            return m_vehicleDirection;
        }
    }

    /// <summary>
    /// Changed only through the Nationality setter. ReinForce uses it to ask whether the enemy can
    /// see the setup hex.
    /// </summary>
    private Types.Fraction m_Fraction = Types.Fraction.Neutral;
    public Types.Fraction Fraction
    {
        get
        {
            return m_Fraction;
        }
    }

    private Types.Nationality m_Nationality = Types.Nationality.Undefined;
    public Types.Nationality Nationality
    {
        get
        {
            return m_Nationality;
        }
        // Besides storing the value, the setter shows the matching symbol and derives the side:
        // American and Russian map to Allied, German to Axis, and Undefined to Neutral. Any other
        // value is stored but leaves the symbols and side unchanged.
        set
        {
            m_Nationality = value;
            switch (this.m_Nationality)
            {
                case Types.Nationality.Undefined:
                    this.SymbolAmerican.enabled = false;
                    this.SymbolGerman.enabled = false;
                    this.SymbolRussian.enabled = false;
                    this.m_Fraction = Types.Fraction.Neutral;
                    break;
                case Types.Nationality.American:
                    this.SymbolAmerican.enabled = true;
                    this.SymbolGerman.enabled = false;
                    this.SymbolRussian.enabled = false;
                    this.m_Fraction = Types.Fraction.Allied;
                    break;
                case Types.Nationality.German:
                    this.SymbolAmerican.enabled = false;
                    this.SymbolGerman.enabled = true;
                    this.SymbolRussian.enabled = false;
                    this.m_Fraction = Types.Fraction.Axis;
                    break;
                case Types.Nationality.Russian:
                    this.SymbolAmerican.enabled = false;
                    this.SymbolGerman.enabled = false;
                    this.SymbolRussian.enabled = true;
                    this.m_Fraction = Types.Fraction.Allied;
                    break;
            }
        }
    }

    /// <summary>
    /// Counters that AddCounter has recorded with deletion requested. They stay in the scene until
    /// DestroyTempCounter runs.
    /// </summary>
    private List<Counter> aTempToDestroyCounter = new List<Counter>();
    /// <summary>
    /// Destroys the game object of every counter gathered so far. The list itself is not emptied
    /// here.
    /// </summary>
    public void DestroyTempCounter()
    {
        foreach (Counter counter in this.aTempToDestroyCounter)
            Object.Destroy(counter.gameObject);
    }


    /// <summary>
    /// True between ShowActive and HideActive. Only those two methods change it.
    /// </summary>
    private bool m_bIsActive = false;
    public bool bIsActive
    {
        get
        {
            return this.m_bIsActive;
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }


    public void HighLight_On()
    {
        ReinforecementsArrowHighLight.enabled = true;
    }

    public void HighLight_Off()
    {
        ReinforecementsArrowHighLight.enabled = false;
    }

    public void HideActive()
    {
        this.m_bIsActive = false;
        ReinforecementsArrowActive.enabled = false;
        ReinforecementsArrowNormal.enabled = true;
    }

    public void ShowActive()
    {
        this.m_bIsActive = true;
        ReinforecementsArrowActive.enabled = true;
        ReinforecementsArrowNormal.enabled = false;
    }

    /// <summary>
    /// Places the arrow on the hex and points it toward the average centre of the neighbouring
    /// border hexes, so it faces in from the map edge. It then picks the vehicle facing from that
    /// direction and registers itself on the hex.
    /// </summary>
    public void SetOnHex(Hex _Hex, bool _bIsWorldScenarioEdit)
    {
        this.ReinforecementsArrowActive.enabled = false;
        this.ReinforecementsArrowNormal.enabled = true;

        setupHex = _Hex;
        this.m_bIsWorldScenarioEdit = _bIsWorldScenarioEdit;
        this.SymbolAmerican.enabled = false;
        this.SymbolGerman.enabled = false;
        this.SymbolRussian.enabled = false;
		// Sums the centres of the border neighbours among the six directions; f counts them and
		// becomes the divisor, so the call expects at least one border neighbour.
		Vector3 oVector3_Center = new Vector3();
		float f = 0;
		for (int i = 0; i < 6; i++)
		{
			Hex oHexDummy = _Hex.getHexByN(i);
			if (oHexDummy != null && oHexDummy.bIsBorder)
            {
				oVector3_Center += oHexDummy.getCenter();
				f++;
			}
		}        

		oVector3_Center = oVector3_Center / f;
		// Setting the target to the hex's own height keeps LookAt a pure turn about the vertical
		// axis, so only the Y Euler angle carries meaning.
		oVector3_Center.y = _Hex.getCenter().y;

		this.transform.position = _Hex.getCenter();
		this.transform.LookAt(oVector3_Center);

		// Adding 0.4 before truncating absorbs float error just below a whole angle: 59.7 becomes
		// 60.1 and then 60, which matches the case for 60.
		nEulerYAngle = (int)(this.transform.eulerAngles.y + 0.4f);

		// Only the listed yaw values set a direction. Any other angle keeps whatever
		// m_vehicleDirection held before.
		switch (nEulerYAngle)
		{
			case 0:
				m_vehicleDirection = global::Types.VehicleDirection.SO;
				break;
			case 60:
				m_vehicleDirection = global::Types.VehicleDirection.SO;
				break;
			case 90:
				m_vehicleDirection = global::Types.VehicleDirection.SW;
				break;
			case 150:
				m_vehicleDirection = global::Types.VehicleDirection.W;
				break;
			case 180:
				m_vehicleDirection = global::Types.VehicleDirection.W;
				break;
			case 240:
				m_vehicleDirection = global::Types.VehicleDirection.NW;
				break;
			case 270:
				m_vehicleDirection = global::Types.VehicleDirection.NO;
				break;
			case 330:
				m_vehicleDirection = global::Types.VehicleDirection.O;
				break;
		}

        // Links the hex back to this arrow.
        _Hex.ReinForcementArrow = this;  
    }

    /// <summary>
    /// Editor step that snapshots the counters on setupHex as SetupPositions arriving on turn
    /// _nTurnETA. Vehicles take the facing set by SetOnHex. With _bAndDelete, the originals are
    /// removed from the editor and queued for DestroyTempCounter. Nothing happens when the hex has
    /// no counters.
    /// </summary>
    public void AddCounter(WorldScenarioEdit WorldScenarioEdit, int _nTurnETA, bool _bAndDelete)
    {
        if (setupHex.bHasCounters)
        {
            List<SetupPosition> aTempSetupPost = new List<SetupPosition>();

            // Numbering continues after the infantry and vehicle entries already queued, so
            // loading IDs stay distinct across calls. With 2 queued units and a hex holding a tank
            // carrying one passenger plus a squad, the tank gets "2", the passenger "3" and the
            // squad "4".
            int headOfName = 0;
            foreach (SetupPosition setupPosition in aSetupPosition)
            {
                if (setupPosition.setupPositionType == Types.SetupPositionType.InfantryType
                || setupPosition.setupPositionType == Types.SetupPositionType.VehicleType)
                {
                    headOfName++;
                }
            }

            List<Counter> aTempCounter = new List<Counter>();
            // Each passenger is numbered and listed right after its vehicle, so the order of
            // aTempCounter follows the hex's counter order with passengers inserted.
            foreach (Counter counter in setupHex.aGetAllCounter())
            {
                aTempCounter.Add(counter);
                counter.sLoadingID = headOfName.ToString();
                headOfName++;

                if (counter.bIsVehicle)
                {
                    if (counter.bHasLoadedPassengers)
                    {
                        foreach (Counter passengerCounter in counter.pTank.aPassengersCounter)
                        {
                            aTempCounter.Add(passengerCounter);
                            passengerCounter.sLoadingID = headOfName.ToString();
                            headOfName++;
                        }
                    }
                }
            }

            // The arrow takes the nationality, and through it the side, of the first counter
            // found.
            if (aTempCounter.Count > 0)
            {
                Nationality = aTempCounter[0].m_Nationality;
            }
            else
            {
                Nationality = Types.Nationality.Undefined;
            }

            // Small-weapon entries are written in a separate first pass, so within one call they
            // come before every infantry and vehicle entry in aSetupPosition.
            foreach (Counter counter in aTempCounter)
            {
                if (counter.bIsInfantry)
                {
                    pInfantry inf = counter.pInfantry;
                    if (counter.bHasSmallWeapons)
                    {
                        List<pSmallWeapon> list = inf.GetSmallWeapons();
                        foreach (pSmallWeapon smallweapon in list)
                        {
                            SetupPosition oSetupPosition = new SetupPosition(Types.SetupPositionType.SmallWeaponType,
                                counter.actualCounterHex,
                                counter,
                                smallweapon,
                                Types.VehicleDirection.undefined,
                                null,
                                null,
                                _nTurnETA
                                );

                            aSetupPosition.Add(oSetupPosition);
                            aTempSetupPost.Add(oSetupPosition);
                        }
                    }
                }
            }

            foreach (Counter counter in aTempCounter)
            {
                if (counter.bIsInfantry)
                {
                    pInfantry inf = counter.pInfantry;
                    // A leader gets a new random name only when the originals are kept.
                    if (!_bAndDelete)
                    {
                        if (counter.bIsLeader)
                        {
                            inf.SetRandomLeaderName();
                        }
                    }

                    SetupPosition oSetupPosition = new SetupPosition(Types.SetupPositionType.InfantryType,
                                counter.actualCounterHex,
                                counter,
                                null,
                                Types.VehicleDirection.undefined,
                                null,
                                null,
                                _nTurnETA);

                    aSetupPosition.Add(oSetupPosition);
                    aTempSetupPost.Add(oSetupPosition);

                    if (_bAndDelete)
                    {
                        // Passengers still loaded in a vehicle skip RemoveInfantry, but they are
                        // still added to the destroy list.
                        if (!counter.bIsLoadedInVehicle)
                        {
                            WorldScenarioEdit.RemoveInfantry(setupHex, false);
                        }
                        aTempToDestroyCounter.Add(counter);
                    }
                }

                if (counter.bIsVehicle)
                {
                    SetupPosition oSetupPosition = new SetupPosition(Types.SetupPositionType.VehicleType,
                                counter.actualCounterHex,
                                 counter,
                                null,
                                m_vehicleDirection,
                                null,
                                null,
                                _nTurnETA
                                );

                    aSetupPosition.Add(oSetupPosition);
                    aTempSetupPost.Add(oSetupPosition);

                    if (_bAndDelete)
                    {
                        WorldScenarioEdit.RemoveVehicle(setupHex, false);
                        aTempToDestroyCounter.Add(counter);
                    }
                }
            }

            string strConsol = "";
            foreach (SetupPosition post in aTempSetupPost)
            {
                strConsol += post.sGetSetupPositionValues() + ">" + post.sPassengerVehicleID + "<" + System.Environment.NewLine;
            }
        }
    }

    /// <summary>
    /// Brings in every queued unit that is due this turn and belongs to the active player's side.
    /// Vehicles enter first, each with matching passengers loaded; then infantry on foot, each with
    /// the small weapons that share its hex and loading ID. Returns false only when no due infantry
    /// or vehicle entry exists. It still returns true if every due unit was blocked.
    /// </summary>
    public bool ReinForce(World _world)
    {
        ScenarioLoader Scenarioloader = _world.ScenarioLoader;

        int nAktuelTurn = _world.nAktuelTurn;

        List<Counter> ReinforcementCounter = new List<Counter>();
        List<pSmallWeapon> aBufferedSmallweapon = new List<pSmallWeapon>();

        List<SetupPosition> SPSmallweapon = new List<SetupPosition>();
        List<SetupPosition> SPVehicle = new List<SetupPosition>();
        List<SetupPosition> SPInfantry = new List<SetupPosition>();
        List<SetupPosition> SPInfInVehicle = new List<SetupPosition>();        

        // Evaluated once, before any unit is placed. Both the vehicle and the infantry on foot
        // gain concealment when the hex is unseen; passengers do not.
        bool bNotSeenByEnemy = !setupHex.bEnemy_CanSeeAt(m_Fraction);
        bool bWasInfReinforced = false;

        foreach (SetupPosition setpos in aSetupPosition)
        {
            if (setpos.nTurnETA <= nAktuelTurn)
                if(setpos.Fraction == _world.activePlayer.Fraction)
                {
                    switch (setpos.setupPositionType)
                    {
                        case Types.SetupPositionType.SmallWeaponType:
                            SPSmallweapon.Add(setpos);
                            break;
                        case Types.SetupPositionType.InfantryType:
                            if (setpos.bIsLoadedInVehicle)
                            {
                                SPInfInVehicle.Add(setpos);
                            }
                            else
                            {
                                SPInfantry.Add(setpos);
                            }
                            break;
                        case Types.SetupPositionType.VehicleType:
                            SPVehicle.Add(setpos);
                            break;
                    }
                }
        }
        
        // Due small weapons or loaded passengers alone do not count as a reinforcement, because
        // they can only arrive with a unit from these two lists.
        if((SPInfantry.Count + SPVehicle.Count)==0)
            return false;

        // Vehicles enter only onto a hex that has no vehicle and never during the Advance Phase.
        if (!setupHex.bHasVehicle)
        {
            if (_world.Phase != Types.Phase.AdvancePhase) // vehicles should not reinforce in advance phase
            {
                foreach (SetupPosition setupPost in SPVehicle)
                {
                    // Checked again on every pass, so a vehicle placed earlier in this loop can
                    // hold back the rest. Those entries stay queued for a later turn.
                    if (!setupHex.bHasVehicle)
                    {
                        pTank pTank = setupPost.FindTankPrefab(Scenarioloader);
                        if (pTank != null)
                        {
                            Counter oCounter = Instantiate(_world.CounterPrefab);
                            oCounter.sLoadingID = setupPost.sLoadingID;
                            oCounter.Init_Tank(_world, _world.HexFieldStra, pTank, setupPost.SetupHex);
                            oCounter.setCounterOnHex(setupPost.SetupHex, setupPost.vehicledirection, false, false, "ReinForce Vehicle");
                            setupPost.theCounter = oCounter;
                            oCounter.sLoadingID = setupPost.sLoadingID;
                            setupPost.pTank = pTank;

                            oCounter.SetUpCounter(setupPost);

                            ReinforcementCounter.Add(oCounter);

                            if (bNotSeenByEnemy)
                            {
                                oCounter.ConcealmentGain();
                            }

                            oCounter.RefitAtSetupByReinfArrow_HalfMovementPoints();

                            // Entries are removed from aSetupPosition, not from the SP lists being
                            // iterated, so the loops are not disturbed.
                            aSetupPosition.Remove(setupPost);

                            // A passenger belongs to this vehicle when its sPassengerVehicleID
                            // equals the vehicle's loading ID, which is the numbering AddCounter
                            // assigned.
                            foreach (SetupPosition setupPostInf in SPInfInVehicle)
                            {                                
                                if (oCounter.sLoadingID == setupPostInf.sPassengerVehicleID)
                                {
                                    pInfantry pInfantry = setupPostInf.FindInfantryPrefab(Scenarioloader);

                                    if (pInfantry != null)
                                    {
                                        bWasInfReinforced = true;

                                        // The weapon buffer is one list, cleared and refilled for
                                        // each infantry counter before it is passed to
                                        // init_Infantry.
                                        aBufferedSmallweapon.Clear();
                                        foreach (SetupPosition smallPost in SPSmallweapon)
                                        {
                                            if (setupPostInf.SetupHex == smallPost.SetupHex && setupPostInf.sLoadingID == smallPost.sLoadingID)
                                            {
                                                pSmallWeapon pSmallWeapon = Scenarioloader.GetSmallWeaponPrefab(smallPost.sSmallWeaponKey);
                                                if (pSmallWeapon != null)
                                                {                                                    
                                                    pSmallWeapon oSmallweaponInstance = Instantiate(pSmallWeapon);
                                                    oSmallweaponInstance.SetValue(smallPost, smallPost.sLoadingID, Scenarioloader.ScenarioYear, Scenarioloader.ScenarioMonth, Scenarioloader.GetAmmoLevelType(oSmallweaponInstance.Nationality));
                                                    // A weapon whose loading ID is empty is still
                                                    // instantiated and removed from the queue, but it is
                                                    // not handed to the infantry counter.
                                                    if (smallPost.sLoadingID != "")
                                                    {
                                                        aBufferedSmallweapon.Add(oSmallweaponInstance);
                                                    }
                                                    aSetupPosition.Remove(smallPost);
                                                }
                                            }
                                        }
                                        InfantryValuesInput infinput = Scenarioloader.GetInfantryValuesInput(pInfantry.Nationality, setupPostInf.sInfantryKey);
                                        Counter oCounterInf = Instantiate(_world.CounterPrefab);

                                        oCounterInf.sLoadingID = setupPostInf.sLoadingID;

                                        oCounterInf.init_Infantry(_world, _world.HexFieldStra, pInfantry, setupPostInf.SetupHex, infinput, aBufferedSmallweapon);
                                        oCounterInf.setCounterOnHex(setupPostInf.SetupHex, setupPostInf.vehicledirection, false, false, "ReinForce Infantry");
                                        setupPostInf.theCounter = oCounterInf;

                                        oCounterInf.SetUpCounter(setupPostInf);

                                        ReinforcementCounter.Add(oCounterInf);

                                        oCounterInf.RefitAtSetupByReinfArrow_HalfMovementPoints();

                                        oCounter.RefitAtSetupByReinfArrow_HalfMovementPoints();

                                        // Refit is run on both counters before and after the
                                        // passenger is loaded into the vehicle.
                                        oCounter.Load(setupPostInf.theCounter);

                                        oCounterInf.RefitAtSetupByReinfArrow_HalfMovementPoints();
                                        oCounter.RefitAtSetupByReinfArrow_HalfMovementPoints();

                                        aSetupPosition.Remove(setupPostInf);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        // Infantry on foot enters even in the Advance Phase and whether or not a vehicle arrived,
        // but only while the hex is not overstacked for its side.
        foreach (SetupPosition setupPost in SPInfantry)
        {
            pInfantry oInfantry = null;

            pInfantry pInfantry = setupPost.FindInfantryPrefab(Scenarioloader);

            // The newcomer counts as one unit of one of two kinds in the stacking test: (1, 0)
            // when bIsSMC is set, otherwise (0, 1).
            int val1 = 0;
            int val2 = 0;
            if (setupPost.bIsSMC)
                val1 = 1;
            else
                val2 = 1;

            // An entry that fails the stacking test stays in aSetupPosition and is tried again on
            // a later call.
            if (pInfantry != null && !setupPost.SetupHex.bOverstacked(setupPost.Fraction, val1, val2))
            {
                bWasInfReinforced = true;

                aBufferedSmallweapon.Clear();
                foreach (SetupPosition smallPost in SPSmallweapon)
                {
                    if (setupPost.SetupHex == smallPost.SetupHex && setupPost.sLoadingID == smallPost.sLoadingID)
                    {
                        pSmallWeapon pSmallWeapon = Scenarioloader.GetSmallWeaponPrefab(smallPost.sSmallWeaponKey);
                        if (pSmallWeapon != null)
                        {

                            pSmallWeapon oSmallweaponInstance = Instantiate(pSmallWeapon);
                            oSmallweaponInstance.SetValue(smallPost, smallPost.sLoadingID, Scenarioloader.ScenarioYear, Scenarioloader.ScenarioMonth, Scenarioloader.GetAmmoLevelType(oSmallweaponInstance.Nationality));
                            if (smallPost.sLoadingID != "")
                            {
                                aBufferedSmallweapon.Add(oSmallweaponInstance);
                            }
                            aSetupPosition.Remove(smallPost);
                        }
                    }
                }

                InfantryValuesInput infinput = Scenarioloader.GetInfantryValuesInput(pInfantry.Nationality, setupPost.sInfantryKey);
                Counter oCounterInf = Instantiate(_world.CounterPrefab);

                oCounterInf.sLoadingID = setupPost.sLoadingID;

                oCounterInf.init_Infantry(_world, _world.HexFieldStra, pInfantry, setupPost.SetupHex, infinput, aBufferedSmallweapon);
                oCounterInf.setCounterOnHex(setupPost.SetupHex, setupPost.vehicledirection, false, false, "ReinForce Infantry");
                setupPost.theCounter = oCounterInf;

                oCounterInf.SetUpCounter(setupPost);

                ReinforcementCounter.Add(oCounterInf);

                if (bNotSeenByEnemy)
                {
                    oCounterInf.ConcealmentGain();
                }

                oCounterInf.pInfantry.SetStatusInfantry("ReinForce Infantry");

                oCounterInf.ReorderWarpInHex();

                // In the Advance Phase, infantry takes the start-of-advance refit in place of the
                // half-movement refit used at other times.
                if (_world.Phase == Types.Phase.AdvancePhase)
                    oCounterInf.RefitAtStartOfAdvancePhase(true);
                else
                    oCounterInf.RefitAtSetupByReinfArrow_HalfMovementPoints();

                aSetupPosition.Remove(setupPost);
            }
        }

        // Every hex's area info is reset for each new counter, so the work grows as the number of
        // hexes times the number of arrivals.
        foreach (Hex hex in _world.HexFieldStra.getAllHex(true))
        {
            foreach (Counter oCounter in ReinforcementCounter)
            {
                hex.ResetAreaInfo(oCounter);
            }
        }

        foreach (Counter oCounter in ReinforcementCounter)
        {
            oCounter.actualCounterHex.AdjustCanFire(oCounter);
        }

        if (bWasInfReinforced)
            setupHex.ReorderInfantry();

        // When the computer controls the active player, its strategic service plans a front around
        // the entry hex.
        if (_world.activePlayer.bCPU)
            _world.MapStrategic.silentService.CreateFrontForReinforcements(setupHex);
        // Once every queued entry has arrived, the arrow switches off its highlight and active
        // look and deactivates its game object.
        if (aSetupPosition.Count == 0)
        {
            HighLight_Off();
            HideActive();
            this.gameObject.SetActive(false);
        }
        _world.CreatReinforcmentEffect(setupHex);
        // The arrival effect is created on every call that gets this far, even when no unit was
        // actually placed.
        return true;
    }

	/// <summary>
	/// True once every queued arrival has been placed or when nothing was ever queued.
	/// </summary>
	public bool bIsEmpty
	{
		get
		{
            return aSetupPosition.Count == 0;
		}
	}

    /// <summary>
    /// Writes the name of each queued position to the Unity console, one line each.
    /// </summary>
    public void DebugPositions()
    {
        foreach (SetupPosition setPos in aSetupPosition)
        {
            Debug.Log("> " + setPos.sName);
        }
    }
}
