/*
 * Shows, near the mouse, the orders the active counter can give for the hovered hex, and a hover
 * preview of their costs and fire odds. MoveToMouse caches the hex and movement values and, only
 * when one of them changes, sends the work to ShowVehicle, ShowInfantry or ShowInfantryAndGun
 * according to the counter combination. Each of these empties the action list, refills it through
 * AddAction from the counter's state and the fire-combination flags, and then
 * ActivateActionButtons turns on the AButton objects whose action is in that list. The button
 * callbacks OnButtonEnter, OnButtonExit and GetButtonClick update the MP text, the path
 * indicators, the fire description and the target-facing images, and pass the work on to
 * world.MapStraHexCursor. When Init sets info mode, the popup records can-move, can-fire and
 * can-rotate flags and skips all cursor interaction.
 */
using System.Collections.Generic;
using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using myFunctions;

public class OrderPopUp : MonoBehaviour
{
    public ToolTip ToolTip;

    /// <summary>
    /// Starts true. MoveToMouse and ShowHex set it to false, and only Hide sets it back; Hide does
    /// its reset work only while this is false, so calling Hide twice in a row does nothing the
    /// second time.
    /// </summary>
    bool m_bHidden = true;
    /// <summary>
    /// Every button the popup can show. Init initialises each one and turns it off, and
    /// ActivateActionButtons switches each on or off depending on whether its actionType is in
    /// aActions.
    /// </summary>
    public List<AButton> aAbuttons = new List<AButton>();
    /// <summary>
    /// The actions allowed for the current hex. ClearAction empties it and AddAction appends to it.
    /// The same action can be added twice in one pass, for example Fire_MTR from both combinations
    /// in ShowInfantryAndGun; only membership is checked, so this is harmless.
    /// </summary>
    private List<ActionType> aActions = new List<ActionType>();
    private World world;

    /// <summary>
    /// IndicatorFFMO follows world.PathFollowLine.bFFMO. IndicatorCanFireAt shows one of the
    /// CanFire_ sprites, picked by ShowPathIndicator from the lead counter's kind and swapped by
    /// SetPathIndicator while a move button is hovered.
    /// </summary>
    public Image IndicatorFFMO;
    public Image IndicatorCanFireAt;
    public Sprite CanFire_Walk;
    public Sprite CanFire_Creep;
    public Sprite CanFire_Tank;
    public Sprite CanFire_AssaultGun;
    public Sprite CanFire_Halftrack;
    public Sprite CanFire_ArmoredCar;
    public Sprite CanFire_Truck;
    /// <summary>
    /// Variant pairs: when Fire_HE_Vehicle, MoveInfantry or Fire_MG is in the list,
    /// ActivateActionButtons turns on exactly one button of the matching pair instead of the looped
    /// button itself.
    /// </summary>
    public AButton Fire_HE_Vehicle_Tank;
    public AButton Fire_HE_Vehicle_Truck;
    public AButton MoveInfantry_White;
    public AButton MoveInfantry_Blue;
    public AButton FireInfantry_MG;
    public AButton FireVehicle_MG;

    /// <summary>
    /// ShowInfantry and ShowInfantryAndGun set this to true and ShowVehicle sets it to false. It
    /// decides whether the Fire_MG action shows the infantry button or the vehicle button.
    /// </summary>
    private bool m_bIsInfantry;

    /// <summary>
    /// The three info flags are set by AddAction in every mode, but ClearAction clears them only
    /// when bIsInfo is true. Outside info mode they stay true once set.
    /// </summary>
    private bool m_bCanMoveInfo = false;
    public  bool bCanMoveInfo { get { return m_bCanMoveInfo; } }

    private bool m_bCanFireInfo = false;
    public bool bCanFireInfo { get { return m_bCanFireInfo; } }

    private bool m_bCanRotateInfo = false;
    public bool bCanRotateInfo { get { return m_bCanRotateInfo; } }
    
    /// <summary>
    /// Set from outside this class and read by ShowTargetFacing: in the LATW branches, and in
    /// ShowVehicle for info mode when the attack can fire.
    /// </summary>
    [HideInInspector] public FireAttackDescription fad;


    /// <summary>
    /// Shows the remaining movement as leftMPs divided by 2, worked out in SetUsedMPs.
    /// </summary>
    public TMP_Text TMP_MPsPercent;
    public TMP_Text TMP_FireDescription;
    public Image TargetHullFacingImage;
    public Image TargetTurretFacingImage;
    /// <summary>
    /// Hull sprites use index 0 for a wall vehicle and 1 to 3 for front, rear and side, so they
    /// need at least four entries. Turret sprites use 0 to 2 for front, rear and side.
    /// </summary>
    public Sprite[] TargetHullFacingSprites;
    public Sprite[] TargetTurretFacingSprites;    

    
    /// <summary>
    /// The text shown in the description box; an empty string hides the box. Besides the setter,
    /// GetButtonFireDescription and getCloseCombatDescription write it by ref, and ShowHex writes
    /// it directly.
    /// </summary>
    private string m_sFiredescription = "";
    public string sFiredescription
    {
        get { return m_sFiredescription; }
        set { m_sFiredescription = value; }
    }

    /// <summary>
    /// The background box of the description. setFireDescription enables it only while the text is
    /// non-empty, and bIsShowingFireDescription reads its enabled state.
    /// </summary>
    public Image ImageBackround;


    public bool bHidden { get { return m_bHidden; } }

    /// <summary>
    /// For each button whose action is in aActions, turns it on, or turns on one of a variant pair
    /// instead. Buttons whose action is absent are turned off. The hex h is only used to pick the
    /// HE variant.
    /// </summary>
    private void ActivateActionButtons(Hex h)
    {
        foreach( AButton b in aAbuttons)
        {
            if ( aActions.Contains( b.actionType ))
            {
                // Example: with Fire_HE_Vehicle listed and h.bHasUnarmored true, the truck button
                // is on and the tank button is off; on a hex with no unarmored counters, the
                // reverse.
                if ( b.actionType == ActionType.Fire_HE_Vehicle)
                {
                    if ( h.bHasUnarmored)
                    {
                        this.Fire_HE_Vehicle_Truck.gameObject.SetActive(true);
                        this.Fire_HE_Vehicle_Tank.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.Fire_HE_Vehicle_Truck.gameObject.SetActive(false);
                        this.Fire_HE_Vehicle_Tank.gameObject.SetActive(true);
                    }
                }
                else if (b.actionType == ActionType.MoveInfantry)
                {
                    // The blue move button appears only in the advance phase, when ShowInfantry
                    // adds MoveInfantry only if bCanAdvance holds; in every other phase the white
                    // button is shown.
                    if ( world.Phase == Phase.AdvancePhase)
                    {
                        this.MoveInfantry_White.gameObject.SetActive(false);
                        this.MoveInfantry_Blue.gameObject.SetActive(true);
                    }
                    else
                    {
                        this.MoveInfantry_White.gameObject.SetActive(true);
                        this.MoveInfantry_Blue.gameObject.SetActive(false);
                    }
                }
                else if (b.actionType == ActionType.Fire_MG)
                {
                    // Set by the last Show call: infantry and infantry-with-gun get the infantry
                    // MG button, vehicles get the vehicle MG button.
                    if (m_bIsInfantry)
                    {
                        this.FireInfantry_MG.gameObject.SetActive(true);
                        this.FireVehicle_MG.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.FireInfantry_MG.gameObject.SetActive(false);
                        this.FireVehicle_MG.gameObject.SetActive(true);
                    }
                }
                else
                    b.gameObject.SetActive(true);
            }
            else
                b.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Info mode, fixed by Init. In this mode, button clicks and hover effects do not reach the hex
    /// cursor, and ClearAction resets the info flags.
    /// </summary>
    private bool bIsInfo = false;
    /// <summary>
    /// The cache compared by MoveToMouse to skip rebuilding. OnButtonEnter and OnButtonExit use
    /// localUsedMPs and localLeftMPs; localUsedUnloadMPs is filled by ref from
    /// bCanMoveStopAndUnload or CanUnLoad.
    /// </summary>
    private Hex localHex;
    private int localUsedUnloadMPs;
    private int localUsedMPs;
    private int localLeftMPs;
    private Counter_Combination localCounter_Combination;
    private bool localbCanMove;

    /// <summary>
    /// Must run before any other call, since every path reaches world. It passes this popup and the
    /// mode to each button, turns every button off, empties both texts and hides the background,
    /// facing images and path indicators.
    /// </summary>
    public void Init(World _world, bool _bIsInfo)
    {
        bIsInfo = _bIsInfo;

        world = _world;

        foreach (AButton b in aAbuttons)
        {
            b.Init( this, world, _bIsInfo);
            b.gameObject.SetActive(false);
        }

        TMP_MPsPercent.text = "";
        TMP_FireDescription.text = "";
        ImageBackround.enabled = false;

        ShowTargetFacing(null);
        HidePathIndicator();
    }

    /// <summary>
    /// Hides the path indicators and empties the action list. Every Show method calls this first,
    /// so no actions carry over from one hex to the next.
    /// </summary>
    public void ClearAction( string s)
    {
        HidePathIndicator();

        if (bIsInfo)
        {
            m_bCanMoveInfo = false;
            m_bCanFireInfo = false;
            m_bCanRotateInfo = false;
        }

        aActions.Clear();
    }

    /// <summary>
    /// Appends the action, then marks its category in the info flags: move types set
    /// m_bCanMoveInfo, RotateTurret sets m_bCanRotateInfo, fire types set m_bCanFireInfo. Actions
    /// not listed in the switch, such as Grab, HatchOpen, Fire_Area or Fire_FT_Infantry, are only
    /// appended.
    /// </summary>
    public void AddAction(ActionType actionType)
    {
        aActions.Add(actionType);

        switch (actionType)
        {
            case ActionType.MoveInfantry:
            case ActionType.RunInfantry:
            case ActionType.AssaultMoveInfantry:
            case ActionType.PushGun:
            case ActionType.PushGunRunning:

            m_bCanMoveInfo = true;
            break;

            case ActionType.MoveVehicle:
            case ActionType.MoveVehicleAndStop:
            case ActionType.MoveVehicle_OpenHatch:
            case ActionType.MoveVehicleAndStop_OpenHatch:
            case ActionType.MoveStopUnload:
            case ActionType.MoveStopUnload_OpenHatch:
            case ActionType.MoveVehicle_withRiders:
            case ActionType.MoveVehicle_OpenHatch_withRiders:
            case ActionType.MoveVehicleAndStop_withRiders:
            case ActionType.MoveVehicleAndStop_OpenHatch_withRiders:
            case ActionType.MoveStopUnload_withRiders:
            case ActionType.MoveStopUnload_OpenHatch_withRiders:

            m_bCanMoveInfo = true;
            break;

            case ActionType.RotateTurret:

            m_bCanRotateInfo = true;
            break;

            case ActionType.Fire_MG:
            case ActionType.FireInfantryAdjacent:
            case ActionType.Fire_AP:
            case ActionType.Fire_HE_Infantry:
            case ActionType.Fire_HE_Vehicle:
            case ActionType.Fire_BMG:
            case ActionType.Fire_TMG:
            case ActionType.Fire_AAMG:
            case ActionType.FireInfantryNormalRange:
            case ActionType.FireInfantryLonglRange:
            case ActionType.Fire_RMG:
            case ActionType.Fire_PRC:
            case ActionType.Fire_Smoke:
            case ActionType.Fire_LATW:
            case ActionType.Fire_HEAT:
            case ActionType.Fire_LATW_OutDoor:
            case ActionType.Fire_MTR:
            case ActionType.Fire_Sniper:
            case ActionType.Fire_IFE:
            case ActionType.Fire_DC:

            m_bCanFireInfo = true;
            break;
        }
    }

    /// <summary>
    /// True only while the description box is visible and the popup is not in info mode.
    /// </summary>
    public bool bIsShowingFireDescription
    {
        get { return ImageBackround.enabled && !bIsInfo; }
    }
    /// <summary>
    /// An empty description hides the box and clears the text. Otherwise the font is checked, the
    /// text is set, and ForceMeshUpdate makes textBounds reflect the new text before sizing. The
    /// background is the text size plus 26 by 20; for example, text of 200 by 40 gives a box of 226
    /// by 60. Only the order popup also resizes the text rect to the exact bounds.
    /// </summary>
    private void setFireDescription()
    {
        if (m_sFiredescription == "")
        {
            ImageBackround.enabled = false;
            TMP_FireDescription.text = "";
            return;
        }
        world.Localization.CheckAsianFont(TMP_FireDescription);

        TMP_FireDescription.text = m_sFiredescription;
        TMP_FireDescription.ForceMeshUpdate();
        ImageBackround.enabled = true;
        Bounds textbounds = TMP_FireDescription.textBounds;

        if (bIsInfo)
        {            
            ImageBackround.rectTransform.sizeDelta = new Vector2(textbounds.size.x + 26f, textbounds.size.y+20f);
        }
        else
        {
            TMP_FireDescription.rectTransform.sizeDelta = new Vector2(textbounds.size.x, textbounds.size.y);
            ImageBackround.rectTransform.sizeDelta = new Vector2(textbounds.size.x + 26f, textbounds.size.y + 20f);
        }
    }

    /// <summary>
    /// Builds the infantry order list. When moving, it offers advance, run, walk or assault moves
    /// toward h. When firing, it offers the fire actions from the combination flags. On the
    /// counter's own hex it adds the grab, drop, load and recombine actions.
    /// </summary>
    public void ShowInfantry(Hex h, int usedMPs, int leftMPs, bool bCanMove, FireInfantry_Combination fireInfantry_Combination)
    {
        ClearAction("ShowInfantry");

        bool bHasMove = false;
        bool bHasRun= false;
        // True when the hovered hex is the one the active counter stands on; on that hex no move
        // is offered and the path indicators stay hidden.
        bool bIsOnTargetHex = (h == world.activeCounter.actualCounterHex);

        // Shows whatever description is currently stored, before any action is added.
        setFireDescription();
        ShowTargetFacing(null);
        m_bIsInfantry = true;
        
        if ( bCanMove)
        {
            if (bIsOnTargetHex == false)
            {
                ShowPathIndicator();
                
                // In the advance phase the only move is MoveInfantry, offered only when the
                // counter can advance; no MP text is set on this branch.
                if ( world.Phase == Phase.AdvancePhase)
                {
                    if (world.activeCounter.bCanAdvance())
                        AddAction(ActionType.MoveInfantry);
                }
                else
                {                    
                    // The MP text is refreshed here, before run and walk are chosen.
                    SetUsedMPs(usedMPs, leftMPs, bCanMove, "ShowInfantry");
                    
                    // must or can run
                    if (world.activeCounter.bInfantryCanRun())
                    {
                        AddAction(ActionType.RunInfantry);
                        bHasRun = true;
                    }

                    // must or can walk
                    if (world.activeCounter.bInfantryCanWalk())
                    {
                        // is walking -> can only walk
                        if ( world.activeCounter.bIsWalking())
                        {
                            AddAction(ActionType.MoveInfantry);
                            bHasMove = true;
                        }
                        // is not walking -> can only walk if not must run (8.5)
                        else if ( world.activeCounter.bInfantryMustRun( usedMPs) == false)
                        {
                            AddAction(ActionType.MoveInfantry);
                            bHasMove = true;
                        }
                    }

                    // if is walking and not can walk
                    if ((bHasMove == false) && (bHasRun == false) && (usedMPs > 0))
                        AddAction(ActionType.MoveInfantry);

                    // Assault move is judged on the remaining MPs for h, separately from run and
                    // walk.
                    if (world.activeCounter.bCanAssaultMove(h, leftMPs))
                        AddAction(ActionType.AssaultMoveInfantry);
                }
            }
        }
        else
        {
            HidePathIndicator();            

            // The range actions are exclusive: only the first of Adjacent, LongRange and
            // NormalRange is added. For example, flags LongRange and NormalRange give only
            // FireInfantryLonglRange.
            if (fireInfantry_Combination != FireInfantry_Combination.None)
            {
                setFireDescription();
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.Sniper))
                {  
                    AddAction(ActionType.Fire_Sniper);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.DC_Infantry))
                {
                    AddAction(ActionType.Fire_DC);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.Adjacent))
                {
                    AddAction(ActionType.FireInfantryAdjacent);
                }
                else if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.LongRange))
                {
                    AddAction(ActionType.FireInfantryLonglRange);
                }
                else if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.NormalRange))
                {
                    AddAction(ActionType.FireInfantryNormalRange);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.LATW))
                {                    
                    // If outdoor firing is required, only Fire_LATW_OutDoor is offered. Otherwise
                    // Fire_LATW is offered, plus the outdoor variant when it is allowed.
                    if (myFunctions.Functions.bMustFireLATW_OutDoor(world.activeCounter.actualCounterHex, world.activeCounter.TheLATWFirer))
                    {
                        AddAction(ActionType.Fire_LATW_OutDoor);
                    }
                    else
                    {
                        AddAction(ActionType.Fire_LATW);
                        if (myFunctions.Functions.bCanFireLATW_OutDoor(world.activeCounter.actualCounterHex, world.activeCounter.TheLATWFirer))
                        {
                            AddAction(ActionType.Fire_LATW_OutDoor);
                        }
                    }

                    // Uses the fad field set from outside, not a value computed here.
                    ShowTargetFacing(fad);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.MTR))
                {
                    AddAction(ActionType.Fire_MTR);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.FT_Infantry))
                {
                    AddAction(ActionType.Fire_FT_Infantry);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.MG))
                {
                    AddAction(ActionType.Fire_MG);
                }
            }
            else
            {
                // With no fire combination, the stored description is cleared so the box hides.
                m_sFiredescription = "";
                setFireDescription();
            }            
            // In info mode, passing zeros hides the MP text, because SetUsedMPs disables it when
            // both values are 0.
            if ( bIsInfo)
                SetUsedMPs(0, 0, false, "ShowInfantry");
        }

        // On the counter's own hex, the path indicators are hidden even if the move branch showed
        // them, and the in-place actions are offered. Drop is excluded whenever bIsTi is true.
        if (bIsOnTargetHex)
        {
            // behave different if Hex is active Counter (no path description)
            HidePathIndicator();

            if (world.activeCounter.bCanGrab())
                AddAction(ActionType.Grab);

            if ( !world.activeCounter.bIsTi() && world.activeCounter.bCanDrop())
                AddAction(ActionType.Drop);

            if (world.activeCounter.CanLoad())
                AddAction(ActionType.Load);

            if (world.activeCounter.CanRecombine())
                AddAction(ActionType.Recombine);
        }
        else
        {
            // Smoke is offered only on another hex, and is checked whether or not the counter can
            // move.
            if ( fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.Smoke))
            {
                AddAction(ActionType.Fire_Smoke);
            }
        }

        // Outside info mode, an empty list hides the hex cursor instead of toggling the buttons.
        if (bIsInfo == false && aActions.Count == 0)
        {
            world.MapStraHexCursor.Hide();
        }
        else
            ActivateActionButtons(h);

        // Refreshes the hex description panel for h on every rebuild.
        world.GameUI.PanelHexDescription.SetMouseDescription(h);
    }

    /// <summary>
    /// Builds the vehicle or gun order list. The moves depend on riders, the hatch and whether the
    /// engine is started. On its own hex it offers start or stop, dispenser, unload or limbering.
    /// On other hexes it offers fire and turret actions. It ends by refreshing the description,
    /// facing and MP text.
    /// </summary>
    public void ShowVehicle( Hex h, int usedMPs, int leftMPs, bool bCanMove, FireVehicle_Combination _fireVehicle_Combination )
    {
        bool isActiveTankhex = (h == world.activeCounter.actualCounterHex);
        bool bDeepWater = h.bIsInDeepWater;
        bool bHatchOpen = world.activeCounter.bHatchIsOpen;
        // A range read from the counter, used below as the threshold for Fire_Area.
        int _RangeTmp = world.activeCounter.nTempRangeForButton;
        bool bisGun = world.activeCounter.bIsGun;
        // Guns never count as carrying riders, so they always take the rider-free move variants.
        bool bHasRidersLoaded = !bisGun && world.activeCounter.LeadCounter.bHasLoadedRiders;

        // Hidden before the rebuild; setFireDescription near the end shows it again if a
        // description remains.
        ImageBackround.enabled = false;
        ClearAction("ShowVehicle");
        
        m_bIsInfantry = false;

        if (bCanMove)
        {
            ShowPathIndicator();

            // With riders, each move has a _withRiders variant. Unlike the rider-free branch, the
            // stop-and-move options here are not blocked in deep water.
            if (bHasRidersLoaded )
            {
                if (bHatchOpen)
                {
                    if ( usedMPs > 0 ) // can move at least one step without add costs
                        AddAction(ActionType.MoveVehicle_OpenHatch_withRiders);

                    if (leftMPs >= 2) // stop and move forward costs 2 MPs
                        AddAction(ActionType.MoveVehicleAndStop_OpenHatch_withRiders);
                }
                else
                {
                    if (usedMPs > 0) // can move at least one step without add costs
                        AddAction(ActionType.MoveVehicle_withRiders);

                    if (leftMPs >= 2) // stop and move forward costs 2 MPs
                        AddAction(ActionType.MoveVehicleAndStop_withRiders);
                }

                // A started engine checks move-stop-unload with usedMPs; otherwise usedMPs plus 2
                // is checked, so 4 used MPs are tested as 6. The call also stores
                // localUsedUnloadMPs, which OnButtonEnter later shows for the unload actions.
                if (world.activeCounter.bIsEngineStarted)
                {
                    if ((isActiveTankhex == false) && (bDeepWater == false) && world.activeCounter.bCanMoveStopAndUnload(h, usedMPs, ref localUsedUnloadMPs))
                    {
                        if (bHatchOpen)
                            AddAction(ActionType.MoveStopUnload_OpenHatch_withRiders);
                        else
                            AddAction(ActionType.MoveStopUnload_withRiders);
                    }
                }
                else
                {
                    if ((isActiveTankhex == false) && (bDeepWater == false) && world.activeCounter.bCanMoveStopAndUnload(h, usedMPs + 2, ref localUsedUnloadMPs))
                    {
                        if (bHatchOpen)
                            AddAction(ActionType.MoveStopUnload_OpenHatch_withRiders);
                        else
                            AddAction(ActionType.MoveStopUnload_withRiders);
                    }
                }
           }
            else
            {
                if (bHatchOpen)
                {
                    if (usedMPs > 0) // can move at least one step without add costs
                        AddAction(ActionType.MoveVehicle_OpenHatch);

                    if (leftMPs >= 2 && bDeepWater == false) // stop and move forward costs 2 MPs
                        AddAction(ActionType.MoveVehicleAndStop_OpenHatch);
                }
                else
                {
                    if (usedMPs > 0) // can move at least one step without add costs
                        AddAction(ActionType.MoveVehicle);

                    if (leftMPs >= 2 && bDeepWater == false) // stop and move forward costs 2 MPs
                        AddAction(ActionType.MoveVehicleAndStop);
                }

                if (world.activeCounter.bIsEngineStarted)
                {
                    if ((isActiveTankhex == false) && (bDeepWater == false) && world.activeCounter.bCanMoveStopAndUnload(h, usedMPs, ref localUsedUnloadMPs))
                    {
                        if (bHatchOpen)
                            AddAction(ActionType.MoveStopUnload_OpenHatch);
                        else
                            AddAction(ActionType.MoveStopUnload);
                    }
                }
                else
                {
                    if ((isActiveTankhex == false) && (bDeepWater == false) && world.activeCounter.bCanMoveStopAndUnload(h, usedMPs+2, ref localUsedUnloadMPs))
                    {
                        if (bHatchOpen)
                            AddAction(ActionType.MoveStopUnload_OpenHatch);
                        else
                            AddAction(ActionType.MoveStopUnload);
                    }
                }
            }
        }

        // The hatch can be toggled once per phase, only on armored non-gun counters that have a
        // hatch: an open hatch offers HatchClose, a closed one offers HatchOpen.
        if (world.activeCounter.bHasHatch && world.activeCounter.bHandled_Hatch_This_Phase == false && world.activeCounter.bUnArmored == false && !bisGun)
        {
            if (world.activeCounter.bHatchIsOpen)
                AddAction(ActionType.HatchClose);
            else
                AddAction(ActionType.HatchOpen);
        }

        bool bIsStartOrStop = false;

        if (isActiveTankhex)
        {
            if (bisGun == false)
            {
                // Start or stop is offered only when the vehicle is not moving and has at least 2
                // MPs. The MP text then shows getMps minus 2; for example, 6 gives 4, shown as 2.
                // bIsStartOrStop keeps the final SetUsedMPs from overwriting this.
                if (bCanMove == false && world.activeCounter.getMps >= 2)
                {
                    bIsStartOrStop = true;
                    SetUsedMPs(usedMPs, world.activeCounter.getMps - 2, true, "ShowVehicle Same Hex");

                    if (world.activeCounter.bIsEngineStarted)
                        AddAction(ActionType.StopVehicle);
                    else
                        AddAction(ActionType.StartVehicle);
                }

                if ( world.activeCounter.bCanUseDispenser)
                    AddAction(ActionType.TryDispenser);

                // CanUnLoad may also write localUsedUnloadMPs by ref.
                if (world.activeCounter.CanUnLoad(usedMPs, ref localUsedUnloadMPs))
                    AddAction(ActionType.UnLoad);
            }
            else
            {
                // Guns on their own hex get only the limber and unlimber actions.
                if (world.activeCounter.bCanLimber())
                    AddAction(ActionType.LimberGun);

                if (world.activeCounter.bCanUnLimber())
                    AddAction(ActionType.UnLimberGun);
            }
        }
        else
        {
            // Any non-empty combination marks fire info directly, even if no fire action is added
            // below.
            if (_fireVehicle_Combination != FireVehicle_Combination.None)
            {
                m_bCanFireInfo = true;
            }

            int g_MGCount = 0;

            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HEAT))
            {
                AddAction(ActionType.Fire_HEAT);
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.AP))
            {
                AddAction(ActionType.Fire_AP);
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HE_Infantry))
            {
                AddAction(ActionType.Fire_HE_Infantry);
            }
            // Area fire needs HE_Infantry and one of these: a range of 13 or more, a target hex
            // that has cover, or a started engine. For example, range 8 on a hex with bNoCover
            // true and the engine off gives no Fire_Area.
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HE_Infantry))
            {            
                if (_RangeTmp >= 13 || h.bNoCover == false || world.activeCounter.bIsEngineStarted)
                {
                    AddAction(ActionType.Fire_Area);
                }
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.MTR))
            {
                AddAction(ActionType.Fire_MTR);
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.FT_Infantry))
            {
                AddAction(ActionType.Fire_FT_Infantry);
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HE_Vehicle))
            {
                AddAction(ActionType.Fire_HE_Vehicle);
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.IFE))
            {
                AddAction(ActionType.Fire_IFE);
            }
            // g_MGCount counts the separate machine guns (BMG, TMG, AAMG, RMG, PRC); the combined
            // Fire_MG is added only when there are two or more. For example, BMG plus TMG gives 2,
            // so Fire_MG is offered.
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.BMG))
            {
                AddAction(ActionType.Fire_BMG);
                g_MGCount++;
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.TMG))
            {
                AddAction(ActionType.Fire_TMG);
                g_MGCount++;
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.AAMG))
            {
                AddAction(ActionType.Fire_AAMG);
                g_MGCount++;
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.RMG))
            {
                AddAction(ActionType.Fire_RMG);
                g_MGCount++;
            }
            if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.PRC))
            {
                AddAction(ActionType.Fire_PRC);
                g_MGCount++;
            }

            if (g_MGCount > 1)
            {
                AddAction(ActionType.Fire_MG);
            }
        }

        // For other hexes, a hex outside the TCA offers turret rotation when possible, and a hex
        // inside the TCA offers smoke instead.
        if (isActiveTankhex == false)
        {
            if (world.activeCounter.isHexInTCA(h) == false)
            {
                if (world.activeCounter.bCanRotate())
                    AddAction(ActionType.RotateTurret);
            }
            else
            {
                if (_fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.Smoke))
                {
                    AddAction(ActionType.Fire_Smoke);
                }
            }
        }

        // Unlike ShowInfantry, the buttons are always toggled here, even when the list is empty.
        ActivateActionButtons(h);

        if (_fireVehicle_Combination != FireVehicle_Combination.None)
        {
            setFireDescription();

            // Facing images appear only in info mode, when fad can fire and the combination is not
            // exactly Smoke.
            if (fad != null && fad.bCanFire && bIsInfo && _fireVehicle_Combination != FireVehicle_Combination.Smoke)
            {
                ShowTargetFacing(fad);
            }
            else
            {
                ShowTargetFacing(null);
            }
        }
        else
        {
            m_sFiredescription = "";
            setFireDescription();

            ShowTargetFacing(null);
        }
        
        // Skipped after start or stop, so the reduced MP value set above stays on screen.
        if ( bIsStartOrStop == false)
            SetUsedMPs( usedMPs, leftMPs, bCanMove, "ShowVehicle");

        world.GameUI.PanelHexDescription.SetMouseDescription( h);

        // Outside info mode, an empty list hides the hex cursor.
        if (bIsInfo == false && aActions.Count == 0)
        {
            world.MapStraHexCursor.Hide();
        }
    }

    /// <summary>
    /// Builds the order list for infantry with a gun. The only moves are pushing the gun, walking
    /// or running, chosen with the same walk and run rules as ShowInfantry. Fire actions come from
    /// both the infantry and the vehicle combinations.
    /// </summary>
    public void ShowInfantryAndGun(Hex h, int usedMPs, int leftMPs, bool bCanMove, FireVehicle_Combination fireVehicle_Combination, FireInfantry_Combination fireInfantry_Combination)
    {
        ClearAction("ShowInfantryAndGun");

        bool bHasMove = false;
        bool bHasRun= false;
        bool bIsActiveCounterHex = (h == world.activeCounter.actualCounterHex);
        int _RangeTmp = world.activeCounter.nTempRangeForButton;

        // Indicators start hidden and reappear only on the push-gun move branch below.
        HidePathIndicator();
        
        m_bIsInfantry = true;
            
        if ( bCanMove)
        {
            if (bIsActiveCounterHex == false)
            {
                ShowPathIndicator();

                SetUsedMPs(usedMPs, leftMPs, true, "ShowInfantryAndGun");

                // Move actions are added only if the gun can be pushed; otherwise the move branch
                // adds nothing.
                if (world.activeCounter.bCanPushGun())
                {
                    setFireDescription();

                    // must or can run
                    if (world.activeCounter.bInfantryCanRun())
                    {
                        AddAction(ActionType.PushGunRunning);
                        bHasRun = true;
                    }

                    // must or can walk
                    if (world.activeCounter.bInfantryCanWalk())
                    {
                        // is walking -> can only walk
                        if (world.activeCounter.bIsWalking())
                        {
                            AddAction(ActionType.PushGun);
                            bHasMove = true;
                        }
                        // is not walking -> can only walk if not must run (8.5)
                        else if (world.activeCounter.bInfantryMustRun(usedMPs) == false)
                        {
                            AddAction(ActionType.PushGun);
                            bHasMove = true;
                        }
                    }

                    // if is walking and not can walk
                    if ((bHasMove == false) && (bHasRun == false) && (usedMPs > 0))
                        AddAction(ActionType.PushGun);
                }
            }
        }
        else
        {
            // Same range rule as ShowInfantry: only the first of Adjacent, LongRange and
            // NormalRange is added.
            if (fireInfantry_Combination != FireInfantry_Combination.None)
            {
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.DC_Infantry))
                {
                    AddAction(ActionType.Fire_DC);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.Sniper))
                {
                    AddAction(ActionType.Fire_Sniper);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.Adjacent))
                {
                    AddAction(ActionType.FireInfantryAdjacent);
                }
                else if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.LongRange))
                {
                    AddAction(ActionType.FireInfantryLonglRange);
                }
                else if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.NormalRange))
                {
                    AddAction(ActionType.FireInfantryNormalRange);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.LATW))
                {
                    if (myFunctions.Functions.bMustFireLATW_OutDoor(world.activeCounter.actualCounterHex, world.activeCounter.TheLATWFirer))
                    {
                        AddAction(ActionType.Fire_LATW_OutDoor);
                    }
                    else
                    {
                        AddAction(ActionType.Fire_LATW);

                        if (myFunctions.Functions.bCanFireLATW_OutDoor(world.activeCounter.actualCounterHex, world.activeCounter.TheLATWFirer))
                        {
                            AddAction(ActionType.Fire_LATW_OutDoor);
                        }
                    } 
                    
                    ShowTargetFacing(fad);
                }
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.MTR))
                {
                    AddAction(ActionType.Fire_MTR);
                }
                // Without smoke, the target-facing images are hidden.
                if (fireInfantry_Combination.HasFireInfantry_Combination(FireInfantry_Combination.Smoke))
                {
                    AddAction(ActionType.Fire_Smoke);
                }
                else
                {
                    ShowTargetFacing(null);
                }
            }

            if (fireVehicle_Combination != FireVehicle_Combination.None)
            {
                m_bCanFireInfo = true;
            }

            if (fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HEAT))
            {
                AddAction(ActionType.Fire_HEAT);
            }
            if (fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.AP))
            {
                AddAction(ActionType.Fire_AP);
            }
            // Same Fire_Area condition as in ShowVehicle; the order of additions does not matter,
            // since only list membership is checked.
            if (fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HE_Infantry))
            {
                if (_RangeTmp >= 13 || h.bNoCover == false || world.activeCounter.bIsEngineStarted)
                {
                    AddAction(ActionType.Fire_Area);
                }
            }
            if (fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HE_Infantry))
            {
                AddAction(ActionType.Fire_HE_Infantry);
            }
            if (fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.MTR))
            {
                AddAction(ActionType.Fire_MTR);
            }
            if (fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.HE_Vehicle))
            {
                AddAction(ActionType.Fire_HE_Vehicle);
            }

            // The description is cleared only when both combinations are empty.
            if (fireInfantry_Combination == FireInfantry_Combination.None && fireVehicle_Combination == FireVehicle_Combination.None)
            {
                m_sFiredescription = "";
            }

            setFireDescription();

            // In info mode, zeros hide the MP text.
            if (bIsInfo)
                SetUsedMPs(0, 0, false, "ShowInfantryAndGun");
        }

        // For other hexes, smoke from the vehicle combination and turret rotation outside the TCA.
        // On the own hex, only drop (not when bIsTi) and unlimber.
        if (bIsActiveCounterHex == false)
        {
            if ( fireVehicle_Combination.HasFireVehicle_Combination(FireVehicle_Combination.Smoke))
            {
                AddAction(ActionType.Fire_Smoke);
            }
            if (world.activeCounter.isHexInTCA(h) == false)
            {
                if (world.activeCounter.bCanRotate())
                    AddAction(ActionType.RotateTurret);
            }
        }
        else
        {
            // behave different if Hex is active Counter (no path description)

            if (world.activeCounter.bIsTi() == false && world.activeCounter.bCanDrop())
                AddAction(ActionType.Drop);

            if (world.activeCounter.bCanUnLimber())
                AddAction(ActionType.UnLimberGun);
        }

        ActivateActionButtons(h);

        world.GameUI.PanelHexDescription.SetMouseDescription( h);
    }

    /// <summary>
    /// MPs are counted in halves: the text shows leftMPs divided by 2 with integer division, so 7
    /// shows 3, and a single remaining half point is treated as 0. When both values are 0 the text
    /// is hidden. When not moving, the arguments are ignored and getMps minus 2 is shown; for
    /// example, getMps 8 shows 3.
    /// </summary>
    public void SetUsedMPs(int _usedMPs, int _leftMPs, bool bCanMove, string sSource)
    {
        // half MPs
        if ( _leftMPs == 1)
            _leftMPs = 0;

        if (_usedMPs == 0 && _leftMPs == 0)
        {
            TMP_MPsPercent.enabled = false;
        }
        else
        {
            if ( bCanMove)
            {
                TMP_MPsPercent.enabled = true;
                if (TMP_MPsPercent)
                {
                    TMP_MPsPercent.text = (_leftMPs / 2).ToString();
                }
            }
            else
            {
                TMP_MPsPercent.enabled = true;
                int _localleftMPs = world.activeCounter.getMps - 2;
                TMP_MPsPercent.text = (_localleftMPs / 2).ToString();
            }
        }
    }

    /// <summary>
    /// Moves the popup only; nothing is rebuilt.
    /// </summary>
    public void MovePopUp(Vector3 mouseposition)
    {
        this.transform.position = mouseposition;
    }

    /// <summary>
    /// Resets the popup to its empty state. The position of -500, -500 places it away from the
    /// mouse, and setting localHex to null makes the next MoveToMouse rebuild even for the same
    /// hex.
    /// </summary>
    public void Hide()
    {
        if (m_bHidden == false)
        {
            HidePathIndicator();
                        
            ClearAction("Hide");

            m_bHidden = true;

            // world is checked before use here and again below.
            if (world != null && world.GameUI.PanelHexDescription)
            {
                world.GameUI.PanelHexDescription.SetMouseDescription(null);
            }

            this.transform.position = new Vector3(-500, -500, 0);
            localHex = null;
            ImageBackround.enabled = false;

            foreach (AButton b in aAbuttons)
            {
                b.gameObject.SetActive(false);
            }

            m_sFiredescription = "";
            setFireDescription();

            TMP_MPsPercent.text = "";

            if (world)
            {
                world.MapStraHexCursor.OnButtonExit();

                // Only the order popup hides the active target hex.
                if ( bIsInfo == false)
                    world.ActiveTargetHex.Hide("Hide Order Popup");
            }
            ShowTargetFacing(null);
        }
    }


    /// <summary>
    /// Outside info mode, sends the chosen action to the hex cursor, then clears localHex so the
    /// next hover rebuilds the list.
    /// </summary>
    public void GetButtonClick( ActionType actionType)
    {
        if (bIsInfo == false)
        {
            world.MapStraHexCursor.GetButtonClick(actionType);
            localHex = null;
            world.MapStraHexCursor.OnButtonExit();

            ShowTargetFacing(null);
        }
    }
    /// <summary>
    /// Hover preview. Stop-and-move actions show localLeftMPs minus 2; for example, 10 becomes 8
    /// and is shown as 4. Unload actions show localUsedUnloadMPs instead. The path sprite is set,
    /// and for actions other than infantry moves the fire description is fetched again.
    /// </summary>
    public void OnButtonEnter(ActionType actionType)
    {
        if (bIsInfo == false)
        {
            if (actionType == ActionType.MoveVehicleAndStop
                || actionType == ActionType.MoveVehicleAndStop_OpenHatch
                || actionType == ActionType.MoveVehicleAndStop_withRiders
                || actionType == ActionType.MoveVehicle_OpenHatch_withRiders)
            {
                SetUsedMPs(localUsedMPs, localLeftMPs - 2, true, "OnButtonEnter");
            }
            else if (actionType == ActionType.MoveStopUnload
                || actionType == ActionType.MoveStopUnload_OpenHatch
                || actionType == ActionType.UnLoad
                || actionType == ActionType.MoveStopUnload_withRiders
                || actionType == ActionType.MoveStopUnload_OpenHatch_withRiders)
            {
                SetUsedMPs(localUsedMPs, localUsedUnloadMPs, true, "OnButtonEnter");
            }
            
            SetPathIndicator(actionType);

            if (actionType != ActionType.AssaultMoveInfantry
                && actionType != ActionType.MoveInfantry 
                && actionType != ActionType.RunInfantry)
            {
                // Writes m_sFiredescription by ref; the box is redrawn only when the returned
                // attack can fire.
                FireAttackDescription _fad = world.activeCounter.GetButtonFireDescription(localHex, actionType, ref m_sFiredescription);
                if (_fad != null && _fad.bCanFire)
                {                    
                    setFireDescription();

                    if (localHex != null) // show fire tooltip
                    {
                        // Facing images are shown only for the armor-piercing attack types; other
                        // fire actions hide them.
                        if (actionType == ActionType.Fire_LATW_OutDoor || actionType == ActionType.Fire_LATW || actionType == ActionType.Fire_HEAT || actionType == ActionType.Fire_AP || actionType == ActionType.Fire_HE_Vehicle)
                        {
                            ShowTargetFacing(_fad);
                        }
                        else
                        {
                            ShowTargetFacing(null);
                        }
                    }
                    else  // hide target assets
                    {
                        ShowTargetFacing(null);
                    }
                }
            }
        }
        else
        {
            ShowTargetFacing(null);
        }
    }
    /// <summary>
    /// Null, or no armor facing at all, hides both images. Otherwise the sprites are picked by
    /// facing, with the hull sprite at index 0 for a wall vehicle. Both images are then enabled,
    /// even when one facing is None, which leaves that image's previous sprite in place.
    /// </summary>
    private void ShowTargetFacing(FireAttackDescription fad)
    {
        if (fad == null)
        {
            if (TargetHullFacingImage) { TargetHullFacingImage.enabled= false; }
            if (TargetTurretFacingImage) { TargetTurretFacingImage.enabled= false; }
            return;
        }
        
        if (fad.Target_VCAarmor == Target_VCAarmor.None && fad.Target_TCAarmor == Target_TCAarmor.None)
        {
            if (TargetHullFacingImage) { TargetHullFacingImage.enabled = false; }
            if (TargetTurretFacingImage) { TargetTurretFacingImage.enabled = false; }
            return;
        }

        switch (fad.Target_VCAarmor)
        {
            case Target_VCAarmor.None: break;
            case Target_VCAarmor.Front: TargetHullFacingImage.sprite = TargetHullFacingSprites[1]; break;
            case Target_VCAarmor.Rear: TargetHullFacingImage.sprite = TargetHullFacingSprites[2]; break;
            case Target_VCAarmor.Side: TargetHullFacingImage.sprite = TargetHullFacingSprites[3]; break;
        }
        switch (fad.Target_TCAarmor)
        {
            case Target_TCAarmor.None: break;
            case Target_TCAarmor.Front: TargetTurretFacingImage.sprite = TargetTurretFacingSprites[0]; break;
            case Target_TCAarmor.Rear: TargetTurretFacingImage.sprite = TargetTurretFacingSprites[1]; break;
            case Target_TCAarmor.Side: TargetTurretFacingImage.sprite = TargetTurretFacingSprites[2]; break;
        }
        if (fad.bWallVehicle)
        {
            TargetHullFacingImage.sprite = TargetHullFacingSprites[0];
        }

        TargetHullFacingImage.enabled = true;
        TargetTurretFacingImage.enabled = true;
    }
    /// <summary>
    /// Acts only while the can-fire indicator is visible: assault move switches it to the creep
    /// sprite, and walking, running or pushing switch it to the walk sprite. Other actions leave it
    /// unchanged.
    /// </summary>
    private void SetPathIndicator(ActionType actionType)
    {
        if (IndicatorCanFireAt.enabled)
        {
            if (actionType == ActionType.AssaultMoveInfantry)
            {
                IndicatorCanFireAt.sprite = CanFire_Creep;
            }
            else if (actionType == ActionType.MoveInfantry || actionType == ActionType.RunInfantry || actionType == ActionType.PushGun || actionType == ActionType.PushGunRunning)
            {
                IndicatorCanFireAt.sprite = CanFire_Walk;
            }
        }
    }
    /// <summary>
    /// FFMO follows the path line's flag. The can-fire indicator is shown only when the path allows
    /// fire, with a sprite chosen from the lead counter: truck, gun, turreted tank, assault gun,
    /// halftrack or armored car, and the walk sprite for non-vehicles.
    /// </summary>
    private void ShowPathIndicator()
    {
        if ( world.PathFollowLine.bFFMO)
        {
            IndicatorFFMO.enabled = true;
        }
        else
        {
            IndicatorFFMO.enabled = false;
        }
        if (world.PathFollowLine.bCanFireAT)
        {
            if (world.activeCounter.LeadCounter.bIsVehicle)
            {
                pTank tmpTank = world.activeCounter.LeadCounter.pTank;

                // The truck check comes before the gun check, and guns use the walk sprite. A
                // MovementType not listed in the switch leaves the previous sprite in place.
                if ( tmpTank.bIsTruck)
                {
                    IndicatorCanFireAt.sprite = CanFire_Truck;
                }
                else if (tmpTank.bIsGun)
                {
                    IndicatorCanFireAt.sprite = CanFire_Walk;
                }
                else
                {
                    switch (tmpTank.MovementType)
                    {
                        case MovementType.TankType:
                            if (tmpTank.bIsTurreted)
                            {
                                IndicatorCanFireAt.sprite = CanFire_Tank;
                            }
                            else
                            {
                                IndicatorCanFireAt.sprite = CanFire_AssaultGun;
                            }
                            break;
                        case MovementType.HalfTrackType:
                            IndicatorCanFireAt.sprite = CanFire_Halftrack;
                            break;
                        case MovementType.ArmoredCarType:
                            IndicatorCanFireAt.sprite = CanFire_ArmoredCar;
                            break;
                        case MovementType.TruckType:
                            IndicatorCanFireAt.sprite = CanFire_Truck;
                            break;
                    }
                }
            }
            else
            {
                IndicatorCanFireAt.sprite = CanFire_Walk;
            }

            IndicatorCanFireAt.enabled = true;
        }
        else
        {
            IndicatorCanFireAt.enabled = false;
        }
    }
    private void HidePathIndicator()
    {
        IndicatorCanFireAt.enabled = false;
        IndicatorFFMO.enabled = false;
    }

    /// <summary>
    /// Outside info mode, restores the MP text from the cached values after a hover preview, and
    /// clears the cursor preview and the facing images.
    /// </summary>
    public void OnButtonExit()
    {
        if (bIsInfo == false)
        {
            SetUsedMPs(localUsedMPs, localLeftMPs, true, "OnButtonExit");

            world.MapStraHexCursor.OnButtonExit();

            ShowTargetFacing(null);
        }
    }
    /// <summary>
    /// Outside info mode, hides the hex cursor and clears localHex, so the next MoveToMouse
    /// rebuilds the list.
    /// </summary>
    public void CancleOrder()
    {
        if (bIsInfo == false)
        {
            world.MapStraHexCursor.Hide();
            localHex = null;
            world.MapStraHexCursor.OnButtonExit();

            ShowTargetFacing(null);
        }
    }

    /// <summary>
    /// Moves the popup on every call with a non-null hex, but rebuilds only when the hex,
    /// combination, used or left MPs, or move flag differ from the cache. A change in the fire
    /// combinations alone does not trigger a rebuild. A null hex does nothing.
    /// </summary>
    public void MoveToMouse(Vector3 MousePosition, Hex h, Counter_Combination Counter_Combination, int usedMPs, int leftMPs, bool bCanMoveNotFire, FireVehicle_Combination _fireVehicle_Combination, FireInfantry_Combination _fireInfantry_Combination  )
    {
        if ( h != null)
        {
            m_bHidden = false;
            transform.position = MousePosition;
            if ( localHex != h || localUsedMPs != usedMPs || localCounter_Combination != Counter_Combination || localLeftMPs != leftMPs || localbCanMove != bCanMoveNotFire)
            {
                localHex = h;
                localUsedMPs = usedMPs;
                localLeftMPs = leftMPs;
                localCounter_Combination = Counter_Combination;
                localbCanMove = bCanMoveNotFire;

                // A combination value not listed here updates the cache but shows nothing.
                switch( Counter_Combination)
                {
                    case Counter_Combination.Vehicle:
                        ShowVehicle(h, usedMPs, leftMPs, bCanMoveNotFire, _fireVehicle_Combination);
                        break;
                    case Counter_Combination.Infantry:
                        ShowInfantry(h, usedMPs, leftMPs, bCanMoveNotFire, _fireInfantry_Combination);
                        break;
                    case Counter_Combination.InfantryAndGun:
                        ShowInfantryAndGun( h, usedMPs, leftMPs, bCanMoveNotFire, _fireVehicle_Combination, _fireInfantry_Combination);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Shows only a description: close combat when both sides share the hex, otherwise a rally
    /// description for a broken friendly unit that can rally. The popup moves only in those two
    /// cases, but the stored text is always cleared and redrawn.
    /// </summary>
    public void ShowHex(Vector3 MousePosition, Hex h, Fraction _Fraction)
    {
        if (h != null)
        {
            m_bHidden = false;
            m_sFiredescription = "";

            if ( h.bHasEnemyCounters(_Fraction) && h.bHasFriendlyCounters(_Fraction))
            {
                transform.position = MousePosition;
                world.activeCounter.getCloseCombatDescription(h.aFriendlyCounter(_Fraction), h, ref m_sFiredescription);
            }
            else if (h.bHasFriendlyBroken_CanRally(_Fraction))
            {
                transform.position = MousePosition;
                m_sFiredescription = world.THETable.sGetRallyDescription(h, _Fraction);
            }

            setFireDescription();
        }
    }
}
