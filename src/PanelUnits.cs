/*
 * Drives a panel that shows the counters of one map hex: one vehicle row (TankUnitElement) and up
 * to six infantry rows, plus a group flag and, in doctrine mode, per-row doctrine widgets and tank
 * buttons. Init must run first, because it stores the world, the enemy and doctrine flags and
 * initialises every row. SetHex, SetHexEnemyUnits and SetHexScenarioEditUnits each rebuild the
 * rows into the shared aCounter list. They place the vehicle first, then at most one gun-manning
 * infantry counter, then the other infantry. The button handlers act on the vehicle kept in
 * m_theTank by the last rebuild, and Recombine merges two matching half squads and then redraws
 * the hex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using myFunctions;


public class PanelUnits : MonoBehaviour
{
    [Header("Background sprites")]
    public Sprite SpriteConcealed;
	public Sprite SpriteNonConcealed;

    [Header("sprites")]
    public Image MannedGunArrow;
    public GameObject MannedGunArrowButton;
    /// <summary>
    /// Change-all button colours: green marks AllFire, yellow marks FFMO_Fire and red marks
    /// CeaseFire, in both ChangeAllDoctrine and Show_ChangeAllDoctrine.
    /// </summary>
    public Sprite GreenSprite;
    public Sprite RedSprite;
    public Sprite YellowSprite;
    public Image ButtonAllChangeImage;

    /// <summary>
    /// The hatch button shows the action a click will perform: the CloseHatch sprite while the
    /// hatch is open, and OpenHatch while it is closed.
    /// </summary>
    public Sprite OpenHatch;
    public Sprite CloseHatch;
    public Image ButtonOpenCloseHatch;
    public Image ButtonFireDispenser;
    public Image ButtonStartStopEngine;
    public Image ButtonRecombine;
    /// <summary>
    /// As with the hatch, a started engine shows EngineOff and a stopped engine shows EngineOn.
    /// </summary>
    public Sprite EngineOn;
    public Sprite EngineOff;
    public Image TankWall;
    public GroupFlag GroupFlag;
    /// <summary>
    /// Copied from world in Init. When set, the hatch and engine handlers redraw through
    /// SetHexScenarioEditUnits instead of going through the active counter.
    /// </summary>
    bool bIsScenarioEdit;



    public UnitElement TankUnitElement;
    /// <summary>
    /// Filled strictly by index from 0. A counter beyond the sixth is logged as an error and is not
    /// shown.
    /// </summary>
    public UnitElement[] aInfantryUnitElement = new UnitElement[6];

    /// <summary>
    /// Doctrine widget tied to the vehicle row. It is used only when the panel runs in doctrine
    /// mode.
    /// </summary>
    public Doctrine TankDoctrien;
    public Image TankDoctrienBackground;
    public Doctrine[] aDoctrine = new Doctrine[6];

    [HideInInspector]
    public World world;

    /// <summary>
    /// Chooses which player's nation tints the panel and is passed to every row's Init.
    /// </summary>
    private bool m_bEnemyUnits;
    /// <summary>
    /// Doctrine mode turns on the doctrine widgets, the tank buttons, the recombine check, the
    /// ground-manager updates and the fire-target count.
    /// </summary>
    private bool m_bDoctrineUnits;

    /// <summary>
    /// Nation tints applied to the row backgrounds, the tank doctrine background and the group
    /// flag.
    /// </summary>
    private Color RussianColor = Functions.HexToColor("BB803E");
    private Color GermanColor = Functions.HexToColor("517F84");
    private Color AmericanColor = Functions.HexToColor("7F792F");

    /// <summary>
    /// Non-gun vehicle found by the last rebuild in doctrine mode, or null otherwise. The hatch and
    /// engine handlers read it, so they depend on an earlier SetHex or SetHexScenarioEditUnits
    /// call.
    /// </summary>
    private Counter m_theTank = null;
    /// <summary>
    /// State of the change-all button. Clicks cycle it from AllFire to FFMO_Fire, then to
    /// CeaseFire, then back to AllFire.
    /// </summary>
    private Types.DoctrineType m_DoctrineType = Types.DoctrineType.AllFire;

    [HideInInspector]
    public List<Counter> aCounter = new List<Counter>();  //all counters in Hex

    public void ShowTankWall()
    {
        // Both wall helpers check TankWall, so the panel works even when no wall image is
        // assigned.
        if (TankWall)
        {
            TankWall.enabled = true;
        }
    }
    public void HideTankWall()
    {
        if (TankWall)
        {
            TankWall.enabled = false;
        }
    }

    public void SetPlayerNation(Types.Nationality _HumanPlayerNation, Types.Nationality _CPUPlayerNation)
    {
        Color col = Color.white;
        // An enemy panel takes the CPU nation and any other panel takes the human nation. A nation
        // outside the three cases leaves the colour white.
        if (m_bEnemyUnits)
        {
            switch (_CPUPlayerNation)
            {
                case Types.Nationality.Russian: col = RussianColor; break;
                case Types.Nationality.German: col = GermanColor; break;
                case Types.Nationality.American: col = AmericanColor; break;
            }
        }
        else
        {
            switch (_HumanPlayerNation)
            {
                case Types.Nationality.Russian: col = RussianColor; break;
                case Types.Nationality.German: col = GermanColor; break;
                case Types.Nationality.American: col = AmericanColor; break;
            }
        }

        foreach (UnitElement ue in aInfantryUnitElement)
        {
            ue.NationBackground.color = col;
        }
        TankUnitElement.NationBackground.color = col;
        // The tank doctrine background is tinted only in doctrine mode, the only mode in which
        // Init wires that widget.
        if (m_bDoctrineUnits)
        {
            TankDoctrienBackground.color = col;
        }
        GroupFlag.SetColor(col);
    }

    public void SetScenarioEditNation(Types.Nationality _ScenarioEditNation)
    {
        // Same tinting as SetPlayerNation, but from one given nation; the scenario-edit rebuild
        // passes the first counter's nation.
        Color col = Color.white;
        switch (_ScenarioEditNation)
        {
            case Types.Nationality.Russian: col = RussianColor; break;
            case Types.Nationality.German: col = GermanColor; break;
            case Types.Nationality.American: col = AmericanColor; break;
        }
        foreach (UnitElement ue in aInfantryUnitElement)
        {
            ue.NationBackground.color = col;
        }
        TankUnitElement.NationBackground.color = col;
        if (m_bDoctrineUnits)
        {
            TankDoctrienBackground.color = col;
        }
        GroupFlag.SetColor(col);
    }

    public void Init(World _world, bool _bEnemyUnits, bool _bDoctrineUnits, List<Sprite> _HexInfoSprtes)
    {
        m_bDoctrineUnits = _bDoctrineUnits;
        m_bEnemyUnits = _bEnemyUnits;
        world = _world;
        bIsScenarioEdit = world.bIsScenarioEdit;

        // Each row receives the panel, the enemy flag and this object's name, and every row starts
        // hidden until a rebuild fills it.
        TankUnitElement.Init(this, m_bEnemyUnits, name);
        TankUnitElement.Layout.gameObject.SetActive(false);
        foreach (UnitElement ue in aInfantryUnitElement)
        {
            ue.Init(this, m_bEnemyUnits, name);
            ue.Layout.gameObject.SetActive(false);
        }


        // Doctrine widgets are wired only on a friendly doctrine panel. Each widget gets its row
        // and each row gets its widget, and the change-all button starts hidden.
        if ((m_bDoctrineUnits) && (!_bEnemyUnits))
        {
            for (int i = 0; i < 5; i++)
            {
                aDoctrine[i].Init(aInfantryUnitElement[i],false,false);
                aInfantryUnitElement[i].SetDoctrine(aDoctrine[i]);
            }
            TankDoctrien.Init(TankUnitElement, true, false);
            TankUnitElement.SetDoctrine(TankDoctrien);
            Hide_ChangeAllDoctrine();
        }

        HideTankWall();
        GroupFlag.Init(_HexInfoSprtes, _world);
        // Doctrine panels hide the hatch, dispenser and engine controls until a hex with a vehicle
        // is shown, and the recombine button stays visible only in scenario edit. Non-doctrine
        // panels switch the group flag off instead.
        if (m_bDoctrineUnits)
        {
			ButtonOpenCloseHatch.gameObject.SetActive(false);
			ButtonFireDispenser.enabled = false;
			ButtonStartStopEngine.gameObject.SetActive(false);
            if (!bIsScenarioEdit)
                ButtonRecombine.gameObject.SetActive(false);
		}
        else
        {
            GroupFlag.setOff();
        }
    
    }

    public void SetHexEnemyUnits(Hex h, Types.Fraction fEnemyFraction)
    {
        // Shows the counters of fEnemyFraction as returned by aGetCounter_NotHIP. A null hex, or a
        // hex holding none of that fraction, clears every row and the flag.
        aCounter = null;
        HideTankWall();
        if ((h == null)||(!h.bHasFriendlyCounters(fEnemyFraction)))
        {
            TankUnitElement.setOff();
            TankUnitElement.Layout.gameObject.SetActive(false);
            MannedGunArrow.enabled = false;
            foreach (UnitElement ue in aInfantryUnitElement)
            {
                ue.setOff();
                ue.Layout.gameObject.SetActive(false);
            }
            GroupFlag.setOff();
            return;
        }
        TankUnitElement.Layout.gameObject.SetActive(false);
        foreach (UnitElement ue in aInfantryUnitElement)
        {
            ue.Layout.gameObject.SetActive(false);
        }

        int counter = 0;
        aCounter = h.aGetCounter_NotHIP(fEnemyFraction);
        
        // The group flag receives the whole list before the stack-size check, so it still
        // summarises a hex whose rows end up not drawn.
        GroupFlag.SetCounter(aCounter, true, m_bDoctrineUnits, null);

        int numInf = 0;
        int numSmallInf = 0;
        foreach (Counter c in aCounter)
        {
            if (c.bIsMMC)
                numInf++;
            else if (c.bIsSMC)
                numSmallInf++;
        }
        // A stack with more than three MMC or more than two SMC returns here, with every row left
        // hidden. Example: four MMC gives numInf 4, so no row is drawn.
        if ((numInf > 3) || (numSmallInf > 2))
            return;

        bool armGun = false;
        // When there are several vehicles, each one overwrites the vehicle row, so the last in the
        // list stays shown and decides armGun.
        foreach (Counter c in aCounter)
        {
            if (c.bIsVehicle)
            {
                TankUnitElement.Layout.gameObject.SetActive(true);
                TankUnitElement.SetCounter(c);
                armGun = c.bIsGun;
            }
        }
        MannedGunArrow.enabled = armGun;

        // When the vehicle is a gun, the first infantry counter manning it takes row 0, directly
        // under the arrow. The break stops the search after that one counter.
        if (armGun)
        {
            foreach (Counter c in aCounter)
            {
                if (c.bIsInfantry && c.bIsManningGun)
                {
                    // Called on every infantry counter just before it is drawn, the same as in
                    // every fill loop of the panel; its return value is not used.
                    c.getLeaderMovementBonusPPmalus();
                    if (counter < 6)
                    {
                        aInfantryUnitElement[counter].Layout.gameObject.SetActive(true);
                        aInfantryUnitElement[counter].SetCounter(c);
                    }
                    else
                        Debug.LogError("too many Counter in Hex " + aCounter.Count.ToString());
                    // counter keeps rising past six, so each extra counter logs an error instead
                    // of indexing outside the six-element array.
                    counter++;
                    break;
                }
            }
        }
        // The other infantry fill the next rows in list order. Example: a gun, its manning crew
        // and two squads fill rows 0, 1 and 2.
        foreach (Counter c in aCounter)
        {
            if (c.bIsInfantry && !c.bIsManningGun)
            {
                c.getLeaderMovementBonusPPmalus();
                if (counter < 6)
                {
                    aInfantryUnitElement[counter].Layout.gameObject.SetActive(true);
                    aInfantryUnitElement[counter].SetCounter(c);
                }
                else
                    Debug.LogError("too many Counter in Hex " + aCounter.Count.ToString());
                counter++;
            }
        }
    }


    public void SetHexScenarioEditUnits(Hex h, bool bHoldActive)
    {
        // Scenario-edit rebuild for whichever side occupies the hex. With bHoldActive the infantry
        // row that was selected stays selected.
        aCounter = null;
        HideTankWall();

        // Doctrine widgets are switched off on every row before the redraw.
        if (m_bDoctrineUnits)
        {
			TankUnitElement.DoctrineOff();
			foreach (UnitElement ue in aInfantryUnitElement)
			{
				ue.DoctrineOff();
			}
		}

		if ((h == null)||(!h.bHasCounters))
        {
            TankUnitElement.setOff();
            TankUnitElement.Layout.gameObject.SetActive(false);
            MannedGunArrow.enabled = false;
            foreach (UnitElement ue in aInfantryUnitElement)
            {
                ue.setOff();
                ue.Layout.gameObject.SetActive(false);
            }
            if (m_bDoctrineUnits)
            {
				GroupFlag.setOff();
                ButtonOpenCloseHatch.gameObject.SetActive(false);
                ButtonStartStopEngine.gameObject.SetActive(false);
            }
            return;
        }
        // Axis is checked before Allied, and a hex with neither keeps Neutral.
        Types.Fraction fraction = Types.Fraction.Neutral;
        if (h.bHasFriendlyCounters(Types.Fraction.Axis))
            fraction = Types.Fraction.Axis;
        else if (h.bHasFriendlyCounters(Types.Fraction.Allied))
            fraction = Types.Fraction.Allied;


        TankUnitElement.Layout.gameObject.SetActive(false);
        foreach (UnitElement ue in aInfantryUnitElement)
        {
            ue.Layout.gameObject.SetActive(false);
        }
        int counter = 0;
        aCounter = h.aGetCounter(fraction);
        // Tints the panel by the nation of the first returned counter.
        SetScenarioEditNation(aCounter[0].m_Nationality);

        int numInf = 0;
        int numSmallInf = 0;
        foreach (Counter c in aCounter)
        {
            if (c.bIsMMC)
                numInf++;
            else if (c.bIsSMC)
                numSmallInf++;
        }
        m_theTank = null;
        // Unlike the enemy view, an oversized stack only skips drawing the rows. The flag and
        // button code below still runs, and with m_theTank left null it hides the tank buttons.
        if ((numInf <= 3) && (numSmallInf <= 2))
        {
            bool armGun = false;
            foreach (Counter c in aCounter)
            {
                if (c.bIsVehicle)
                {
                    TankUnitElement.Layout.gameObject.SetActive(true);
                    TankUnitElement.SetCounter(c);
                    armGun = c.bIsGun;
                    // Only a vehicle that is not a gun becomes m_theTank, and only in doctrine
                    // mode.
                    if ((c.bIsVehicleNotGun) && (m_bDoctrineUnits))
                    {
                        m_theTank = c;
                    }
                }
            }
            MannedGunArrow.enabled = armGun;

            if (armGun)
            {
                foreach (Counter c in aCounter)
                {
                    if (c.bIsInfantry && c.bIsManningGun)
                    {
                        c.getLeaderMovementBonusPPmalus();
                        if (counter < 6)
                        {
                            aInfantryUnitElement[counter].Layout.gameObject.SetActive(true);
                            aInfantryUnitElement[counter].SetCounter(c);
                        }
                        else
                            Debug.LogError("too many Counter in Hex " + aCounter.Count.ToString());
                        counter++;
                        break;
                    }
                }
            }
            int numOn = 0;
            UnitElement OntillOn = null;
            // With bHoldActive, the last row found switched on before the redraw is remembered and
            // switched on again after the rows are refilled.
            if (bHoldActive)
            {
                foreach (UnitElement ue in aInfantryUnitElement)
                {
                    if (ue.bIsOn)
                        OntillOn = ue;
                }
            }
            foreach (Counter c in aCounter)
            {
                if (c.bIsInfantry && !c.bIsManningGun)
                {
                    c.getLeaderMovementBonusPPmalus();
                    if (counter < 6)
                    {
                        aInfantryUnitElement[counter].Layout.gameObject.SetActive(true);
                        aInfantryUnitElement[counter].SetCounter(c);
                        // In doctrine mode with no held row, only the first non-manning infantry
                        // row drawn is switched on, because numOn is zero only for that row.
                        if ((m_bDoctrineUnits) && (numOn == 0) && (OntillOn == null))
                        {
                            aInfantryUnitElement[counter].setOn();
                        }
                        numOn++;
                    }
                    else
                        Debug.LogError("too many Counter in Hex " + aCounter.Count.ToString());
                    counter++;
                }
            }
            if (OntillOn != null)
                OntillOn.setOn();
        }
        // The flag is cleared here and switched on again only when a doctrine panel has a non-gun
        // vehicle.
        GroupFlag.setOff();
		if (m_bDoctrineUnits)
        {
			if (m_theTank != null)
			{
				ButtonFireDispenser.enabled = false;
				GroupFlag.setOn();
				// An unarmored vehicle gets no hatch button. An armored one gets it only while its
				// hatch has not been handled this phase, and the sprite shows the opposite of the
				// current hatch state.
				if (m_theTank.bUnArmored)
				{
					ButtonOpenCloseHatch.gameObject.SetActive(false);
					ButtonFireDispenser.enabled = false;

				}
				else if (!m_theTank.bHandled_Hatch_This_Phase)
				{
					ButtonOpenCloseHatch.gameObject.SetActive(true);
					if (m_theTank.bHatchIsOpen)
					{
						ButtonOpenCloseHatch.sprite = CloseHatch;
					}
					else
					{
						ButtonOpenCloseHatch.sprite = OpenHatch;
					}
				}
				else
				{
					ButtonOpenCloseHatch.gameObject.SetActive(false);
				}
				// The engine button appears only while movement points remain; for example,
				// nMovementPointsLeft 0 hides it.
				if (m_theTank.nMovementPointsLeft > 0)
				{
					ButtonStartStopEngine.gameObject.SetActive(true);
					if (m_theTank.pTank.bIsEngineStarted)
					{
						ButtonStartStopEngine.sprite = EngineOff;
					}
					else
					{
						ButtonStartStopEngine.sprite = EngineOn;
					}
				}
				else
				{
					ButtonStartStopEngine.gameObject.SetActive(false);
				}
			}
			else
			{
				ButtonOpenCloseHatch.gameObject.SetActive(false);
				ButtonFireDispenser.enabled = false;
				ButtonStartStopEngine.gameObject.SetActive(false);
			}
		}
    }

    public void SetHex(Hex h, Counter _c)
    {
        // Main rebuild for a selected counter. It shows every counter of _c's fraction in h and,
        // in doctrine mode, updates the doctrine widgets, tank buttons, change-all and recombine
        // buttons and the fire-target count.
        aCounter = null;
        HideTankWall();
        GroupFlag.SetNumberOfCanFireAt(0);

        // In doctrine mode, a null hex also clears the ground manager.
        if (m_bDoctrineUnits && h == null)
        {
            world.GameUI.SWonGroundManager.setHex(null);
        }
        // Either case empties the panel completely, including the doctrine widgets and tank
        // buttons.
        if ((h == null && _c == null) || (_c != null && _c.owningPlayer.bIsEnemy))	//player clicked on MapHexCursor when no counter on hex
        {
            MannedGunArrow.enabled = false;
            if (m_bDoctrineUnits)
            {
                MannedGunArrowButton.SetActive(false);

            }
            GroupFlag.setOff();
            TankUnitElement.setOff();
            TankUnitElement.Layout.gameObject.SetActive(false);
            foreach (UnitElement ue in aInfantryUnitElement)
            {
                ue.setOff();
                ue.Layout.gameObject.SetActive(false);
            }

            if (m_bDoctrineUnits)
            {
                foreach (Doctrine doc in aDoctrine)
                {
                    doc.Hide();
                }
                TankDoctrien.Hide();
                ButtonOpenCloseHatch.gameObject.SetActive(false);
                ButtonFireDispenser.enabled = false;
                ButtonStartStopEngine.gameObject.SetActive(false);
            }
            if (m_bDoctrineUnits)
            {
                Hide_ChangeAllDoctrine();
                // aCounter is still null at this point, so CheckRecombine hides the recombine
                // button.
                CheckRecombine();
            }
            return;
        }

        // A hex without a counter cannot be shown, because the fraction to list comes from _c.
        if (_c == null)
        {
            Debug.Log("Counter null");
            return;
        }


        TankUnitElement.Layout.gameObject.SetActive(false);
        foreach (UnitElement ue in aInfantryUnitElement)
        {
            ue.Layout.gameObject.SetActive(false);
        }
        // Hiding every doctrine widget and the change-all button first keeps no widget in the
        // state of the previously shown hex.
        if (m_bDoctrineUnits)
        {
            foreach (Doctrine doc in aDoctrine)
            {
                doc.Hide();
            }
            TankDoctrien.Hide();
            Hide_ChangeAllDoctrine();
        }

        int counter = 0;
        // This view has no stack-size limit, so up to six infantry rows are drawn and any extra
        // counter is logged.
        aCounter = h.aGetCounter(_c.Fraction);

        m_theTank = null;
        bool armGun = false;
        foreach (Counter c in aCounter)
        {
            if ((c.bIsVehicle))
            {
                TankUnitElement.Layout.gameObject.SetActive(true);
                TankUnitElement.SetCounter(c);
                armGun = c.bIsGun;
                if ((c.bIsVehicleNotGun) && (m_bDoctrineUnits))
                {
                    m_theTank = c;
                }
            }
        }
        // The flag gets false and the tank here, whereas the enemy view passes true and null.
        GroupFlag.SetCounter(aCounter, false, m_bDoctrineUnits, m_theTank);

        MannedGunArrow.enabled = armGun;
        if (m_bDoctrineUnits)
        {
            MannedGunArrowButton.SetActive(armGun);
        }
        if (armGun)
        {
            foreach (Counter c in aCounter)
            {
                if (c.bIsInfantry && c.bIsManningGun)
                {
                    c.getLeaderMovementBonusPPmalus();
                    if (counter < 6)
                    {
                        aInfantryUnitElement[counter].Layout.gameObject.SetActive(true);
                        aInfantryUnitElement[counter].SetCounter(c);
                    }
                    else
                        Debug.LogError("too many Counter in Hex " + aCounter.Count.ToString());
                    counter++;
                    break;
                }
            }
        }
        foreach (Counter c in aCounter)
        {
            if (c.bIsInfantry && !c.bIsManningGun)
            {
                c.getLeaderMovementBonusPPmalus();
                if (counter < 6)
                {
                    aInfantryUnitElement[counter].Layout.gameObject.SetActive(true);
                    aInfantryUnitElement[counter].SetCounter(c);
                }
                else
                    Debug.LogError("too many Counter in Hex " + aCounter.Count.ToString());
                counter++;
            }
        }
        if (m_bDoctrineUnits)
        {
            world.GameUI.SWonGroundManager.setHex(h);

            // Sums the active doctrine counts over all widgets, and any non-zero total shows the
            // change-all button. Example: two infantry widgets returning 1 each and an inactive
            // tank widget give 2, so the button appears.
            int sumDoctrin = 0;
            int sumTankDoctrin = 0;
            foreach (Doctrine doc in aDoctrine)
            {
                sumDoctrin = sumDoctrin + doc.nGetActiveDoctrin();
            }
            if (TankDoctrien.bIsActive)
            {
                sumTankDoctrin = sumTankDoctrin + TankDoctrien.nGetActiveDoctrin();
                if (TankDoctrien.bHasPassengers)
                {
                    TankUnitElement.ShiftPassengers(true);
                }
            }
            // The tank buttons need a non-gun vehicle whose bIsActiv is set; otherwise all three
            // are hidden. The dispenser is evaluated only for armored vehicles.
            if (m_theTank != null && m_theTank.bIsActiv)
            {
                if (m_theTank.bUnArmored)
                {
                    ButtonOpenCloseHatch.gameObject.SetActive(false);
                    ButtonFireDispenser.enabled = false;
                }
                else
                {
                    if (!m_theTank.bHandled_Hatch_This_Phase)
                    {
                        ButtonOpenCloseHatch.gameObject.SetActive(true);
                        if (m_theTank.bHatchIsOpen)
                        {
                            ButtonOpenCloseHatch.sprite = CloseHatch;
                        }
                        else
                        {
                            ButtonOpenCloseHatch.sprite = OpenHatch;
                        }
                    }
                    else
                    {
                        ButtonOpenCloseHatch.gameObject.SetActive(false);
                    }
                    SetDispenserButton(m_theTank.pTank);
                }
                if (m_theTank.nMovementPointsLeft > 0)
                {
                    ButtonStartStopEngine.gameObject.SetActive(true);
                    if (m_theTank.pTank.bIsEngineStarted)
                    {
                        ButtonStartStopEngine.sprite = EngineOff;
                    }
                    else
                    {
                        ButtonStartStopEngine.sprite = EngineOn;
                    }
                }
                else
                {
                    ButtonStartStopEngine.gameObject.SetActive(false);
                }
            }
            else
            {
                ButtonOpenCloseHatch.gameObject.SetActive(false);
                ButtonFireDispenser.enabled = false;
                ButtonStartStopEngine.gameObject.SetActive(false);
            }
            sumTankDoctrin = sumDoctrin + sumTankDoctrin;
            if (sumTankDoctrin > 0)
            {
                Show_ChangeAllDoctrine();
            }
            else
            {
                Hide_ChangeAllDoctrine();
            }
            CheckRecombine();

            // With counters present, the world's active counter refreshes its targets, and its
            // nCanFireAt is shown on the flag; an empty list shows 0.
            if (aCounter.Count > 0)
            {
                world.activeCounter.ShowTargetsOfActiveByPanelUnits();
                GroupFlag.SetNumberOfCanFireAt(world.activeCounter.nCanFireAt);
            }
            else
            {
                GroupFlag.SetNumberOfCanFireAt(0);
            }
        }
        if (world.Phase == Types.Phase.RoutPhase)
            Debug.Log("SetHex in Routphase");
    }

    public void CheckCounter(Counter c)
    {
        // A row is refreshed only when it is on and already shows c. A counter that is not on
        // screen is ignored, so callers can pass any changed counter.
        if (c.bIsVehicle)
        {
            if ((TankUnitElement.theCounter != null) && (TankUnitElement.bIsOn) && (TankUnitElement.theCounter == c))
            {
                TankUnitElement.SetCounter(c);
            }
        }
        else
        {
            foreach (UnitElement ie in aInfantryUnitElement)
            {
                if ((ie.theCounter != null) && (ie.bIsOn) && (ie.theCounter == c))
                {
                    ie.SetCounter(c);
                }
            }
        }
    }


	//----------------------------------------------------------------------------
	// Doctrine
	//----------------------------------------------------------------------------

	public void ChangeAllDoctrine()
    {
        // Advances the cycle and recolours the button, then applies the new type to every active
        // widget; inactive widgets keep their own type. Outside doctrine mode the call does
        // nothing.
        if (m_bDoctrineUnits)
        {
            switch (m_DoctrineType)
            {
                case Types.DoctrineType.AllFire:
                    m_DoctrineType = Types.DoctrineType.FFMO_Fire;
                    ButtonAllChangeImage.sprite = YellowSprite;
                    break;
                case Types.DoctrineType.FFMO_Fire:
                    m_DoctrineType = Types.DoctrineType.CeaseFire;
                    ButtonAllChangeImage.sprite = RedSprite;
                    break;
                case Types.DoctrineType.CeaseFire:
                    m_DoctrineType = Types.DoctrineType.AllFire;
                    ButtonAllChangeImage.sprite = GreenSprite;
                    break;
            }
            foreach (Doctrine doc in aDoctrine)
            {
                if (doc.bIsActive)
                {
                    doc.SetDoctrineType(m_DoctrineType);
                }
            }
            if (TankDoctrien.bIsActive)
            {
                TankDoctrien.SetDoctrineType(m_DoctrineType);
            }
        }
    }

	private void Hide_ChangeAllDoctrine()
	{
		// Only hides the button; m_DoctrineType stays as it was until Show_ChangeAllDoctrine
		// recomputes it.
		ButtonAllChangeImage.gameObject.SetActive(false);
	}
	private void Show_ChangeAllDoctrine()
	{
		// Starts the cycle at the type shared by all active widgets, checking AllFire, then
		// CeaseFire, then FFMO_Fire, and falls back to AllFire when the types are mixed. With no
		// active widget, getSameDoctrin returns true for AllFire, so AllFire wins.
		if (getSameDoctrin(Types.DoctrineType.AllFire))
		{
			m_DoctrineType = Types.DoctrineType.AllFire;
		}
		else if (getSameDoctrin(Types.DoctrineType.CeaseFire))
		{
			m_DoctrineType = Types.DoctrineType.CeaseFire;
		}
		else if (getSameDoctrin(Types.DoctrineType.FFMO_Fire))
		{
			m_DoctrineType = Types.DoctrineType.FFMO_Fire;
		}
		else
		{
			m_DoctrineType = Types.DoctrineType.AllFire;
		}
		switch (m_DoctrineType)
		{
		   
			case Types.DoctrineType.FFMO_Fire:
				ButtonAllChangeImage.sprite = YellowSprite;
				break;
			case Types.DoctrineType.CeaseFire:
				ButtonAllChangeImage.sprite = RedSprite;
				break;
			case Types.DoctrineType.AllFire:
				ButtonAllChangeImage.sprite = GreenSprite;
				break;
		}
		ButtonAllChangeImage.gameObject.SetActive(true);
	}

    private bool getSameDoctrin(Types.DoctrineType dt)
    {
        // Returns true only when every active widget, including the tank widget, matches dt.
        // Inactive widgets are ignored, so with none active the result is true.
        bool result = true;
        foreach(Doctrine doc in aDoctrine)
        {
            if (doc.bIsActive)
            {
                if (!doc.IsSameDoctrineType(dt))
                    result = false;
            }
        }
        if (TankDoctrien.bIsActive)
        {
            if (!TankDoctrien.IsSameDoctrineType(dt))
                result = false;
        }
        return result;
    }

    private void SetDispenserButton(pTank pTank)
    {
        // The dispenser is enabled only if the tank has not used it yet. If SmokeDispenser is not
        // P_12, sN needs a closed hatch, OT needs an open hatch, and any other vehicle is enabled.
        // If SmokeDispenser is P_12, the button follows whether SmokeMortar is not P_12. Example:
        // sN with an open hatch gives disabled.
        VehicleValuesInput vV = pTank.vehicleValuesInput;
		if (!pTank.bHasUsedDispenser)
		{
            if (vV.SmokeDispenser != Types.ProbaType.P_12)
            {
                if (vV.sN)
                {
                    if (pTank.bHatchIsOpen)
                        ButtonFireDispenser.enabled = false;
                    else
                        ButtonFireDispenser.enabled = true;
                }
                else if (vV.OT)
                {
                    if (!pTank.bHatchIsOpen)
                        ButtonFireDispenser.enabled = false;
                    else
                        ButtonFireDispenser.enabled = true;
                }
                else
                    ButtonFireDispenser.enabled = true;
            }
            else
            {
                if (vV.SmokeMortar != Types.ProbaType.P_12)
                    ButtonFireDispenser.enabled = true;
                else
                    ButtonFireDispenser.enabled = false;
            }
		}
		else
		{
			ButtonFireDispenser.enabled = false;
		}
	}

	public void OpenCloseHatchClick()
	{
		// Acts on m_theTank from the last rebuild and does nothing when there is none. The sprite
		// flips to the next action before the hatch call, and scenario edit redraws the tank's hex
		// with the selected row held.
		if (m_theTank != null)
		{
			if (world.MapStraHexCursor)
			{
				world.MapStraHexCursor.Hide();
			}
			if (m_theTank.bHatchIsOpen)
			{
				ButtonOpenCloseHatch.sprite = OpenHatch;
				m_theTank.CloseHatch();
                if (bIsScenarioEdit)
                {
                    SetHexScenarioEditUnits(m_theTank.actualCounterHex, true);
                }
            }
			else
			{
				ButtonOpenCloseHatch.sprite = CloseHatch;		
				m_theTank.OpenHatch();
                if (bIsScenarioEdit)
                {
                    SetHexScenarioEditUnits(m_theTank.actualCounterHex, true);
                }
            }
		}
	}

	public void StartStopEngineClick()
	{
		if (m_theTank != null)
		{
			if (world.MapStraHexCursor)
			{
				world.MapStraHexCursor.Hide();
			}
            // In play, the vehicle is made the active counter first, so that the engine call and
            // the movement-point expense act on it. Scenario edit uses the edit-only engine calls
            // and redraws the hex instead.
            if (bIsScenarioEdit)
            {
                if (m_theTank.pTank.bIsEngineStarted)
                {
                    ButtonStartStopEngine.sprite = EngineOn;
                    m_theTank.pTank.StopEngineScenarioEdit();
                    SetHexScenarioEditUnits(m_theTank.actualCounterHex, true);
                }
                else
                {
                    ButtonStartStopEngine.sprite = EngineOff;
                    m_theTank.pTank.SartEngineScenarioEdit();
                    SetHexScenarioEditUnits(m_theTank.actualCounterHex, true);
                }
            }
            else
            {
                if (m_theTank.pTank.bIsEngineStarted)
                {
                    ButtonStartStopEngine.sprite = EngineOn;
                    world.activeCounter.Activate(m_theTank);
                    world.activeCounter.StopEngine();
                    world.activeCounter.ExpendOneStopMP();
                }
                else
                {
                    ButtonStartStopEngine.sprite = EngineOff;
                    world.activeCounter.Activate(m_theTank);
                    world.activeCounter.StartEngine();
                    world.activeCounter.ExpendOneStartMP();
                }
            }
		}
	}

	public void UseSmokeDispenserClick()
	{
        // Does nothing unless SetDispenserButton enabled the dispenser image; the map cursor is
        // hidden in either case.
        if (ButtonFireDispenser.enabled)
            world.activeCounter.UseDispenser();
        if (world.MapStraHexCursor)
		{
			world.MapStraHexCursor.Hide();
		}
	}

    public void DropGunClick()
    {
        if (world.MapStraHexCursor)
        {
            world.MapStraHexCursor.Hide();
        }
        // Acts on the world's active counter, not on any row of this panel.
        world.activeCounter.DropGun();
    }

	public void RecombineClick()
	{
		if (world.MapStraHexCursor)
		{
			world.MapStraHexCursor.Hide();
		}
		Recombine();
	}

	private void CheckRecombine()
	{
		// Shows the button only when counters exist and the vehicle row is off or empty. A leader
		// with bIsBroken_OR_Desperate_OR_StunShock false must be present, and that leader's hex
		// must not hold both Axis and Allied counters. Two shown half squads, neither a crew, must
		// also share the same pInfantry.sKey.
		bool canGo = false;
		if (aCounter == null || aCounter.Count == 0)
		{
			ButtonRecombine.gameObject.SetActive(canGo); 
			return;
		}

		if (TankUnitElement.theCounter != null && TankUnitElement.bIsOn)
		{
			ButtonRecombine.gameObject.SetActive(canGo); 
                                                         
			return;
		}
		bool leaderOnHex = false;
		Hex h = null;
		// When several leaders qualify, the last one in the list supplies the hex used for the
		// mixed-side check.
		foreach (Counter c in aCounter)
		{
			if (c.bIsInfantry && c.bIsLeader &!c.bIsBroken_OR_Desperate_OR_StunShock)
			{
				leaderOnHex = true;
                h = c.actualCounterHex;
			}
		}
		if (!leaderOnHex)
		{
			ButtonRecombine.gameObject.SetActive(canGo); 
			return;
		}
        if (h == null)
        {
            ButtonRecombine.gameObject.SetActive(canGo);
            return;
        }
        if ((h.bHasFriendlyCounters(Types.Fraction.Axis)) && (h.bHasFriendlyCounters(Types.Fraction.Allied)))
        {
			ButtonRecombine.gameObject.SetActive(canGo);
			return;
		}
	 	int sum = 0;
		// The outer loop stops at the first half squad that has a partner. Example: two shown half
		// squads with the same sKey set canGo to true.
		foreach (UnitElement ue in aInfantryUnitElement)
		{
			if (ue.bIsOn)
			{
				Counter c1 = ue.theCounter;
				if (c1.bIsHalfSquad && !c1.bIsCrew &!c1.bIsBroken_OR_Desperate_OR_StunShock)
				{
					foreach (UnitElement ue2 in aInfantryUnitElement)
					{
						if (ue2.bIsOn)
						{
							Counter c2 = ue2.theCounter;
							if (c2.bIsHalfSquad && !c2.bIsCrew &!c2.bIsBroken_OR_Desperate_OR_StunShock
                                && c2 != c1 && c2.pInfantry.sKey == c1.pInfantry.sKey)
							{
								canGo = true;
								sum++;
							}
						}
					}
				}
				if (canGo)
					break;
			}
		}
		if (canGo & leaderOnHex)
		{
			ButtonRecombine.gameObject.SetActive(true);
		}
		else
		{
			ButtonRecombine.gameObject.SetActive(false);
		}
	}
	public bool bCanRecombine()
	{
		// Reports the button's visibility, so it reflects the most recent CheckRecombine.
		return ButtonRecombine.IsActive();
	}
	public void Recombine()
	{
		// Exceptions are logged with their message and are not propagated to the caller.
		try
		{
            bool found = false;
            Counter c1 = null;
            Counter c2 = null;
            Hex h = null;
            // Takes the first shown half squad that is neither a crew nor broken, desperate or
            // stunned and that has a partner with the same sKey. When several partners match, the
            // last one in row order becomes c2.
            foreach (UnitElement ue in aInfantryUnitElement)
			{
				if (ue.bIsOn && ue.theCounter.bIsHalfSquad && !ue.theCounter.bIsCrew & !ue.theCounter.bIsBroken_OR_Desperate_OR_StunShock)
				{
					c1 = ue.theCounter;
                    h = c1.actualCounterHex;
					foreach (UnitElement ue2  in aInfantryUnitElement)
					{
						if (ue2.bIsOn && ue2.theCounter.bIsHalfSquad && !ue2.theCounter.bIsCrew &!ue2.theCounter.bIsBroken_OR_Desperate_OR_StunShock
                            && ue2.theCounter != c1  && ue2.theCounter.pInfantry.sKey == ue.theCounter.pInfantry.sKey)
						{
							c2 = ue2.theCounter;
							found = true;
                            
						}
					}
					if (found)
						break;
				}
			}
			if (found)
			{
                // The world's ScenarioLoader merges the pair, and the panel redraws around the
                // returned counter using the hex read from c1 before the merge.
                Counter _Counter = world.ScenarioLoader.Recombine(c1, c2);
                SetHex(h, _Counter);
			}
		}
		catch(Exception _e)
		{
			Debug.LogError(_e.Message + " Recombine");
		}
	}

}
