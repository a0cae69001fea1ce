/*
 * Drives the hex cursor on the strategic map. It moves to the hovered hex and shows either a
 * colored cage over building hexes or six direction balls for vehicle and gun moves. It also fills
 * the info and order popups with fire, move or push descriptions from world.activeCounter. The
 * ShowInfo_* methods run while hovering and set the action type, target hex and fire combinations.
 * ShowOrder then stores the chosen direction and opens the order popup, and GetButtonClick runs
 * the picked action on the active counter with that target and direction before calling Hide.
 */
using myFunctions;
using System.Collections.Generic;
using UnityEngine;

public class MapStraHexCursor : MonoBehaviour {

    /// <summary>
    /// Gates the print diagnostics in the show methods.
    /// </summary>
    private bool bDebugCursor;
    private Types.MapStraHexCurserType m_mapStraHexCurserType;
    /// <summary>
    /// Cage tints per building story level, set from hex strings by both Init overloads; ShowCage
    /// picks ColorLevel0, 1 or 2 by the hex's StoryLevel.
    /// </summary>
    private Color ColorLevel2;
    private Color ColorLevel1;
    private Color ColorLevel0;

    private World world;
    /// <summary>
    /// Hex the cursor currently sits on; setNewHex compares against it so the SetNewHex animation
    /// trigger fires only when the hex actually changes.
    /// </summary>
    public Hex locatedInHex;

    /// <summary>
    /// Hex the pending order applies to. GetButtonClick passes it to the active counter and Hide
    /// sets it back to null, so it holds a value only between a show call and the next click or
    /// hide.
    /// </summary>
    private Hex m_TargetHex;
    void SetTargetHex( Hex h,string sSource) {
        if (h != m_TargetHex) {

            m_TargetHex = h;
        }
    }

    private Types.VehicleDirection m_GunMoveDirection = Types.VehicleDirection.undefined;
    /// <summary>
    /// Direction stored by ShowOrder and passed to MoveTo and PushGun in GetButtonClick.
    /// </summary>
    private Types.VehicleDirection m_TheDirection = Types.VehicleDirection.undefined;
    private Types.VehicleDirection current_turretCA_Direction = Types.VehicleDirection.undefined;
    private Types.VehicleDirection m_nDirection = Types.VehicleDirection.undefined;
    /// <summary>
    /// Fire combinations are reset to Non by setNewHex, set by ShowInfo_CanAttack, filled by
    /// reference in ShowOrder and then handed to the popups.
    /// </summary>
    private Types.FireVehicle_Combination m_fireVehicle_Combination;
    private Types.FireInfantry_Combination m_fireInfantry_Combination;
    /// <summary>
    /// Six direction markers. Both Init overloads and every ball loop index 0 to 5, so the list
    /// must hold at least six entries, and ball i matches slot i of RingNode.aRoLoc in showBalls.
    /// </summary>
    public List<HexCursorBall> aBalls = new List<HexCursorBall>();
    public Animator Animator;
    private OrderPopUp OrderPopUp;
    private OrderPopUp InfoPopUp;
    [HideInInspector]
    public bool bInfoMode;
    /// <summary>
    /// Shared text buffer that the active counter's description methods fill by reference; it is
    /// then copied into the popups' sFiredescription.
    /// </summary>
    private string m_sFiredescription = "";

    /// <summary>
    /// Reads OrderPopUp directly, so it needs a cursor set up through Init(World) with the Vehicle
    /// type, the only path that assigns the popups.
    /// </summary>
    public bool bOrderPopUpIsHidden {
        get { return this.OrderPopUp.bHidden; }
    }
    /// <summary>
    /// Popups are wired only for the Vehicle cursor type. Hide runs before the balls are
    /// initialized and tolerates unassigned popups. Each ball then receives its index, this cursor
    /// as owner and the cursor type.
    /// </summary>
    public void Init(World _world, Types.MapStraHexCurserType _mapStraHexCurserType) {
        world = _world;
        m_mapStraHexCurserType = _mapStraHexCurserType;
        if (m_mapStraHexCurserType == Types.MapStraHexCurserType.Vehicle) {
            OrderPopUp = world.GameUI.OrderPopUp;
            InfoPopUp = world.GameUI.InfoPopUp;
        }

        ColorLevel0 = Functions.HexToColor("E9E7B3");
        ColorLevel1 = Functions.HexToColor("F06722");
        ColorLevel2 = Functions.HexToColor("C82727");
        Hide();
        for (int i = 0; i < 6; i++) {
            
            aBalls[i].init(i, this, m_mapStraHexCurserType);
        }
    }
    /// <summary>
    /// Map-editor variant: no World is stored, the type is fixed to Building and the popups stay
    /// unassigned, so members that use world or the popups directly belong to the Init(World) path.
    /// </summary>
    public void Init(WorldMapEdit _WorldMapEdit ) {
        WorldMapEdit = _WorldMapEdit;
        m_mapStraHexCurserType = Types.MapStraHexCurserType.Building;
        ColorLevel0 = Functions.HexToColor("E9E7B3");
        ColorLevel1 = Functions.HexToColor("F06722");
        ColorLevel2 = Functions.HexToColor("C82727");
        Hide();
        for (int i = 0; i < 6; i++) {

            aBalls[i].init(i, this, m_mapStraHexCurserType);
        }
    }   
    private bool m_bIsGunPushingInfantry = false;
    /// <summary>
    /// Sets the arrow cone's Y scale: 1 while a gun is pushing infantry, 2 otherwise. Visuals are
    /// cleared only on a true-to-false change; setting false after true hides the balls and the
    /// cage, while false to false only rescales.
    /// </summary>
    public bool bIsGunPushingInfantry {
        get {
            return m_bIsGunPushingInfantry;
        }
        set {
            if (m_bIsGunPushingInfantry != value && m_bIsGunPushingInfantry == true) {
                HideBalls();
                HideCage();
            }
            m_bIsGunPushingInfantry = value;
            if (m_bIsGunPushingInfantry) {
                world.ArrowCone.transform.localScale = new Vector3(2, 1, 2);
            } else
                world.ArrowCone.transform.localScale = new Vector3(2, 2, 2);
        }
    }
    private Types.Counter_Combination m_Counter_Combination;
    /// <summary>
    /// On a real change, the visuals of the old combination are cleared first: Infantry hides the
    /// cage, Vehicle the balls, InfantryAndGun both, and Non or Gun nothing. The cone is then
    /// scaled for the new value even if it is unchanged: Vehicle and InfantryAndGun give (2,1,2),
    /// Infantry gives (2,2,2), and Non or Gun keep the current scale.
    /// </summary>
    public Types.Counter_Combination Counter_Combination {
        get {
            return m_Counter_Combination;
        }
        set {
            if(m_Counter_Combination!=value) {
                switch (m_Counter_Combination) {
                    case Types.Counter_Combination.Non:
                       
                        break;
                    case Types.Counter_Combination.Infantry:
                        HideCage();
                        break;
                    case Types.Counter_Combination.Gun:
                        
                        break;
                    case Types.Counter_Combination.Vehicle:
                        HideBalls();
                        break;
                    case Types.Counter_Combination.InfantryAndGun:
                        HideCage();
                        HideBalls();
                        break;
                }
            }
            m_Counter_Combination = value;
            switch (m_Counter_Combination) {
                case Types.Counter_Combination.Non:

                    break;
                case Types.Counter_Combination.Infantry:
                    world.ArrowCone.transform.localScale = new Vector3(2, 2, 2);
                    break;
                case Types.Counter_Combination.Gun:

                    break;
                case Types.Counter_Combination.Vehicle:
                    world.ArrowCone.transform.localScale = new Vector3(2, 1, 2);
                    break;
                case Types.Counter_Combination.InfantryAndGun:
                    world.ArrowCone.transform.localScale = new Vector3(2, 1, 2);
                    break;
            }
        }
    }
  
   
    #region cage
    public MeshRenderer CageRenderer;
    public MeshRenderer TargetRenderer;
    public void HideCage() {
        CageRenderer.enabled = false;
    }
    /// <summary>
    /// Only building hexes get the cage, tinted by StoryLevel 0, 1 or 2; at any other level the
    /// cage is enabled with the color its material last had. Non-building hexes hide it.
    /// </summary>
    private void ShowCage(Hex h) {

        if (h.bIsBuilding) {
            CageRenderer.enabled = true;
            switch (h.StoryLevel) {
                case 0:
                    CageRenderer.material.SetColor("_BaseColor", ColorLevel0);
                    break;
                case 1:
                    CageRenderer.material.SetColor("_BaseColor", ColorLevel1);
                    break;
                case 2:
                    CageRenderer.material.SetColor("_BaseColor", ColorLevel2);
                    break;
            }
        } else {
            CageRenderer.enabled = false;
        }
    }
    #endregion
    private HexCursorBall m_HighlightedBall;
    /// <summary>
    /// Returns the direction of the first ball in index order that is both highlighted and enabled,
    /// and caches that ball. Undefined means no usable direction is picked, which
    /// ShowInfoCan_MoveVehicle turns into bCanMove false.
    /// </summary>
    public Types.VehicleDirection getHighlightedDirection() {
        m_HighlightedBall = null;
        for (int i = 0; i < 6; i++) {

            if (aBalls[i].bIsHighLighted &&aBalls[i].bIsEnabled) {
                m_HighlightedBall = aBalls[i];
                return m_HighlightedBall.VehicleDirection;
            }
         }
        return Types.VehicleDirection.undefined;
    }
    /// <summary>
    /// The raycast hit must carry a HexCursorBall. If that ball is already highlighted nothing
    /// changes; otherwise it is highlighted and the other five are unhighlighted, so this path
    /// leaves at most one ball highlighted.
    /// </summary>
    public void HighLightDragon(RaycastHit hit_Dragon) {
        HexCursorBall hb = hit_Dragon.collider.gameObject.GetComponent<HexCursorBall>();
        if (hb.bIsHighLighted) {
            return;
        }
        for (int i = 0; i < 6; i++) {
            HexCursorBall hbi = aBalls[i];
            if(hbi==hb) {
                hbi.Highlight();
            } else {
                hbi.UnHighlight();
            }           
        }
    }
 
    #region DIR 
  
    /// <summary>
    /// Current cursor mode. MoveInfoPopUp stops moving the info popup while it is ShowOrder, and
    /// setNewHex and Hide reset it to CanNotDoAnything.
    /// </summary>
    private Types.HexCursorActionType m_CursorActionType;

    /// <summary>
    /// Ring node from the last vehicle hover; ShowOrder reuses it to redraw the balls once the
    /// order popup opens.
    /// </summary>
    private RingNode m_DirNode;
    private WorldMapEdit WorldMapEdit;

    /// <summary>
    /// Sets each of the six balls: accessible and stoppable shows blue, accessible but not
    /// stoppable shows dark blue, and inaccessible hides. A null node hides all balls.
    /// </summary>
    void showBalls(RingNode DirNode) {
        if (DirNode == null) {
            HideBalls();
            if (bDebugCursor) { 
                print("showBalls null");
            }
            return;
        }
        int count = 0;
        for (int i = 0; i < 6; i++) {
            if (DirNode.aRoLoc[i].bAccessible) { 
                count++;
                if (DirNode.aRoLoc[i].bCanStop) {
                    aBalls[i].showBlue();
                } else {
                    aBalls[i].showDarkBlue();
                }
            } else
                aBalls[i].hide();
        }
    }
    /// <summary>
    /// Shows every ball blue without consulting a ring node; the gun-push paths in
    /// ShowInfo_CanPushGun and ShowOrder use it.
    /// </summary>
    public void ShowBallsAll() {
        for (int i = 0; i < 6; i++) {
            aBalls[i].showBlue();
        }
    }
    public void HideBallsAll() {
        for (int i = 0; i < 6; i++) {
            aBalls[i].hide();
        }
    }
    private void HideBalls() {
        for (int i = 0; i < 6; i++) {
            aBalls[i].hide();
        }
    }
    #endregion
    #region move
    public string sFiredescription {
        get { return m_sFiredescription; }
    }
    public Types.HexCursorActionType HexCursorActionType {
        get {
            return m_CursorActionType;
        }
    }
    /// <summary>
    /// Places the cursor on the hex center and resets the fire combinations and action type, so the
    /// ShowInfo call that follows starts from a clean state. Vehicle counters skip the cage because
    /// they use the balls.
    /// </summary>
    public void setNewHex(Hex h) {
        if (locatedInHex != h)
            Animator.SetTrigger("SetNewHex");
        locatedInHex = h;
        transform.localPosition = h.center;
        m_fireVehicle_Combination = Types.FireVehicle_Combination.Non;
        m_fireInfantry_Combination = Types.FireInfantry_Combination.Non;
        m_CursorActionType = Types.HexCursorActionType.CanNotDoAnything;

        if(m_Counter_Combination!= Types.Counter_Combination.Vehicle)
            ShowCage(h);
    
    }

    /// <summary>
    /// Unlike the other ShowInfo methods, this does not move the cursor through setNewHex. The
    /// active counter fills m_sFiredescription by reference. If it returns no description, or one
    /// that cannot fire, the popups are cleared, both combinations fall back to Non and the action
    /// drops to CanMove.
    /// </summary>
    public void ShowInfo_CanAttack(Hex h,Vector3 MousePosition, Types.Counter_Combination Counter_Combination, 
        Types.FireVehicle_Combination _fireVehicle_Combination,
        Types.FireInfantry_Combination _fireInfantry_Combination) {
        HideBalls();
        OrderPopUp.Hide();
        SetTargetHex(h, "ShowInfoCanAttack");
        m_fireVehicle_Combination = _fireVehicle_Combination;
        m_fireInfantry_Combination = _fireInfantry_Combination;
        m_CursorActionType = Types.HexCursorActionType.CanAttack;
        if (bDebugCursor) {
            print("ShowInfo_CanAttack " + m_CursorActionType.ToString());
        }
        Types.FireAttackDescription fad =world.activeCounter.getFireDescription(Counter_Combination,h, m_fireVehicle_Combination,
           m_fireInfantry_Combination, ref m_sFiredescription, false);
        if (fad != null && fad.bCanFire) {
            InfoPopUp.sFiredescription = m_sFiredescription;
            OrderPopUp.sFiredescription = m_sFiredescription;
            InfoPopUp.fad = fad;
        } else {
            InfoPopUp.fad = null; OrderPopUp.fad = null;
            InfoPopUp.sFiredescription = "";
            OrderPopUp.sFiredescription = "";
            m_fireVehicle_Combination = Types.FireVehicle_Combination.Non;
            m_fireInfantry_Combination = Types.FireInfantry_Combination.Non;
            m_CursorActionType = Types.HexCursorActionType.CanMove;
            if (bDebugCursor) {
                print("ShowInfo_CanAttack " + m_CursorActionType.ToString());
            }
        }
        InfoPopUp.MoveToMouse(MousePosition, h, Counter_Combination, 0, 0, false,
           m_fireVehicle_Combination,
        m_fireInfantry_Combination);
    }
   
    /// <summary>
    /// In the Advance phase the popups get a close-combat entry description for the hex; in any
    /// other phase their text is emptied. The info popup is always told the infantry can move.
    /// </summary>
    public void ShowInfo_CanMoveInfantry(Hex h, int usedMPs, int leftMPs, Vector3 MousePosition) {
        setNewHex(h); 
        OrderPopUp.Hide();
        SetTargetHex(h, "showInfoCanMoveInfantry");
        m_CursorActionType = Types.HexCursorActionType.CanMove;
        if (bDebugCursor) {
            print("ShowInfo_CanAttack " + m_CursorActionType.ToString());
        }
        if (world.Phase== Types.Phase.AdvancePhase) {
            world.activeCounter.getMoveIntoCloseCombat_Description(h, ref m_sFiredescription);
            InfoPopUp.sFiredescription = m_sFiredescription;
            OrderPopUp.sFiredescription =m_sFiredescription;
        } else {
            InfoPopUp.sFiredescription = "";
            OrderPopUp.sFiredescription = "";
        }

        InfoPopUp.MoveToMouse(MousePosition, h, Types.Counter_Combination.Infantry, usedMPs, leftMPs, true,
            Types.FireVehicle_Combination.Non,Types.FireInfantry_Combination.Non);
    }

    /// <summary>
    /// Hides the cage because vehicles use the balls. A non-null ring node is cached for ShowOrder,
    /// while a null one hides the balls and keeps the earlier cached node. bCanMove is true only
    /// when a ball is highlighted and enabled; with no ball highlighted, the info popup receives
    /// bCanMove false.
    /// </summary>
    public void ShowInfoCan_MoveVehicle(Hex h, RingNode _DirNode,int usedMPs, int leftMPs, Vector3 MousePosition, 
        Types.FireVehicle_Combination _fireVehicle_Combination) {
        setNewHex(h);     
        OrderPopUp.Hide();
        SetTargetHex(h, "ShowInfoCanMoveVehicle");
        m_CursorActionType = Types.HexCursorActionType.CanMove;
        HideCage();
        if (_DirNode != null) {
            showBalls(_DirNode);
            m_DirNode = _DirNode;
        } else { 
            HideBalls();
        }
        m_nDirection = getHighlightedDirection();
        bool bCanMove = (m_nDirection == Types.VehicleDirection.undefined) ? false : true;
        Types.FireInfantry_Combination _fireInfantry_Combination = Types.FireInfantry_Combination.Non;
        world.activeCounter.getFireDescription(Counter_Combination, h, _fireVehicle_Combination, _fireInfantry_Combination, ref m_sFiredescription,true);

        InfoPopUp.MoveToMouse(MousePosition, h, Types.Counter_Combination.Vehicle, usedMPs, leftMPs, bCanMove,
            _fireVehicle_Combination, Types.FireInfantry_Combination.Non);
    }
    /// <summary>
    /// The popups receive the push-gun text before the later getFireDescription call. That call may
    /// rewrite m_sFiredescription through its ref parameter, but the popups keep the string they
    /// were already given.
    /// </summary>
    public void ShowInfo_CanPushGun(Hex h, int usedMPs, int leftMPs, Vector3 MousePosition, bool bCanMove,
        Types.VehicleDirection _GunMoveDirection,
        Types.FireVehicle_Combination _fireVehicle_Combination
       ) {
        m_GunMoveDirection = _GunMoveDirection;
        setNewHex(h);
        OrderPopUp.Hide();
        SetTargetHex(h, "ShowInfoCanPushGun");

        m_fireVehicle_Combination = Types.FireVehicle_Combination.Non;
        m_fireInfantry_Combination = Types.FireInfantry_Combination.Non;
        m_CursorActionType = Types.HexCursorActionType.CanMove;
        if (bDebugCursor) {
            print("ShowInfo_CanPushGun " + m_CursorActionType.ToString());
        }
        InfoPopUp.sFiredescription = "";
        OrderPopUp.sFiredescription = "";
        // When the gun cannot move, the cage and all balls are hidden so no direction can be
        // picked.
        if (bCanMove) {
           ShowBallsAll();
            getHighlightedDirection();
        } else
        {   HideCage();
            HideBallsAll();
        }

        if (bCanMove) {
            world.activeCounter.GetPushGunDescription(h, ref m_sFiredescription);
            InfoPopUp.sFiredescription = m_sFiredescription;
            OrderPopUp.sFiredescription = m_sFiredescription;
        }
        Types.FireInfantry_Combination _fireInfantry_Combination = Types.FireInfantry_Combination.Non;
        world.activeCounter.getFireDescription(Counter_Combination, h, _fireVehicle_Combination, _fireInfantry_Combination, ref m_sFiredescription, true);

        InfoPopUp.MoveToMouse(MousePosition, h, Types.Counter_Combination.InfantryAndGun, usedMPs, leftMPs, bCanMove,
            Types.FireVehicle_Combination.Non, Types.FireInfantry_Combination.Non);
    }
    /// <summary>
    /// The branches below test the stored m_Counter_Combination; the _Counter_Combination argument
    /// only goes to the popup. When moving rather than firing, bCanFireAt fills the vehicle fire
    /// combination by reference and the infantry combination is forced to Non.
    /// </summary>
    public void ShowOrder(Hex h, Types.VehicleDirection _TheDirection, int usedMPs, int leftMPs, Vector3 MousePosition,
        Types.Counter_Combination _Counter_Combination,
        bool bCanMoveNotFire) {
        SetTargetHex(h, "ShowOrder");
        m_TheDirection = _TheDirection;
        m_CursorActionType = Types.HexCursorActionType.ShowOrder;
        if (bDebugCursor) {
            print("ShowOrder " + m_CursorActionType.ToString());
        }
        if (bCanMoveNotFire) {
            world.activeCounter.bCanFireAt(h, ref m_fireVehicle_Combination,ref m_fireInfantry_Combination,false);
            m_fireInfantry_Combination = Types.FireInfantry_Combination.Non;
        }
        if (m_Counter_Combination == Types.Counter_Combination.Infantry) {
           
            InfoPopUp.Hide();
            if (world.Phase == Types.Phase.AdvancePhase) {
                world.activeCounter.getMoveIntoCloseCombat_Description(h, ref m_sFiredescription);
                InfoPopUp.sFiredescription = m_sFiredescription;
                OrderPopUp.sFiredescription = m_sFiredescription ;
            } else {
                InfoPopUp.sFiredescription = "";
                OrderPopUp.sFiredescription = "";
            }
            OrderPopUp.MoveToMouse(MousePosition, h, _Counter_Combination, usedMPs, leftMPs, bCanMoveNotFire,
                m_fireVehicle_Combination, m_fireInfantry_Combination); 
        } else {
            if (m_Counter_Combination == Types.Counter_Combination.Vehicle) {
                // Balls are redrawn only when a ring node was cached and some MPs are involved;
                // with usedMPs 0 and leftMPs 0 they keep their current state.
                if (m_DirNode != null && (usedMPs > 0 || leftMPs > 0)) {
                    showBalls(m_DirNode);
                }
            }
            if (m_Counter_Combination == Types.Counter_Combination.InfantryAndGun && bCanMoveNotFire) {
                ShowBallsAll();
            }
            OrderPopUp.MoveToMouse(MousePosition, h, _Counter_Combination, usedMPs, leftMPs, bCanMoveNotFire,
                m_fireVehicle_Combination,
                m_fireInfantry_Combination);
            InfoPopUp.Hide();
        }
    }   
    /// <summary>
    /// The info popup follows the mouse except while an order popup is open.
    /// </summary>
    public void MoveInfoPopUp( Vector3 mousposition) {
         if (m_CursorActionType != Types.HexCursorActionType.ShowOrder  ) {
            InfoPopUp.MovePopUp(mousposition);
        }
    }
    public void ShowHex(Vector3 MousePosition, Hex h, Types.Fraction fraction) {
        InfoPopUp.ShowHex(MousePosition, h, fraction);
    }
    /// <summary>
    /// Tests the popups first because only a Vehicle cursor from Init(World) assigns them. Clearing
    /// the target hex leaves a later button click without a target until a show call sets one.
    /// Visuals are cleared per combination, matching the Counter_Combination setter.
    /// </summary>
    public void Hide() {
        if (OrderPopUp)OrderPopUp.Hide();
        if (InfoPopUp)InfoPopUp.Hide();
        SetTargetHex(null, "Hide");
        m_CursorActionType = Types.HexCursorActionType.CanNotDoAnything;
        #region cage
        switch (m_Counter_Combination) {
            case Types.Counter_Combination.Non:
                
                break;
            case Types.Counter_Combination.Infantry:
                    HideCage();
                break;
            case Types.Counter_Combination.Gun:
                
                break;
            case Types.Counter_Combination.Vehicle:
                    HideBalls();
                break;
            case Types.Counter_Combination.InfantryAndGun:
                    HideCage();
                    HideBalls();
                break;
        }
        #endregion
    } 
    #endregion
    #region order popups
    /// <summary>
    /// Uses m_TargetHex and m_TheDirection stored by the show calls and ShowOrder. Turret rotation
    /// and every fire action are skipped while the counter is still rotating to fire. Action types
    /// not listed fall through to the common steps after the switch.
    /// </summary>
    public void GetButtonClick(Types.ActionType actionType) {
        switch (actionType) {
            case Types.ActionType.MoveInfantry:
                world.activeCounter.MoveTo(m_TargetHex, m_TheDirection, actionType, Types.VehicleDirection.undefined);
                break;
            case Types.ActionType.RunInfantry:
                world.activeCounter.MoveTo(m_TargetHex, m_TheDirection, actionType, Types.VehicleDirection.undefined);
                break;
            case Types.ActionType.AssaultMoveInfantry:
                world.activeCounter.MoveTo(m_TargetHex, m_TheDirection, actionType, Types.VehicleDirection.undefined);
                break;
            case Types.ActionType.PushGun:
            case Types.ActionType.PushGunRunning:
                world.activeCounter.PushGun(m_TargetHex, m_TheDirection, actionType);
                break;
            case Types.ActionType.Rally:
                world.activeCounter.actualCounterHex.RallyPosInHex();
                break;
            case Types.ActionType.Grab:
                world.activeCounter.Grab();
                break;
            case Types.ActionType.Drop:
                world.activeCounter.Drop();
                break;
            case Types.ActionType.LimberGun:
                world.activeCounter.LimberGun();
                break;
            case Types.ActionType.UnLimberGun:
                world.activeCounter.UnLimberGun();               
                break;
            case Types.ActionType.Load:
                world.activeCounter.Load();               
                break;
            case Types.ActionType.UnLoad:
                world.activeCounter.UnLoad();               
                break;
            case Types.ActionType.Recombine:
                world.activeCounter.Recombine();               
                break;
            case Types.ActionType.HatchOpen:
                world.activeCounter.OpenHatch();
                break;
            case Types.ActionType.HatchClose:
                world.activeCounter.CloseHatch();              
                break;
            case Types.ActionType.TryDispenser:
                world.activeCounter.UseDispenser();               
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
                world.activeCounter.MoveTo(m_TargetHex, m_TheDirection, actionType, Types.VehicleDirection.undefined);
                break;
            case Types.ActionType.StartVehicle:
                world.activeCounter.StartEngine();
                world.activeCounter.ExpendOneStartMP();               
                break;
            case Types.ActionType.StopVehicle:
                world.activeCounter.StopEngine();
                world.activeCounter.ExpendOneStopMP();              
                break;
            case Types.ActionType.RotateTurret:
                if (world.activeCounter.bIsFireRotating() == false)
                    world.activeCounter.RotateTurretTo_ActionButton(m_TargetHex);               
                break;
            case Types.ActionType.Fire_MG:
            case Types.ActionType.FireInfantryAdjacent:
            case Types.ActionType.Fire_AP:
            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_HE_Vehicle:
            case Types.ActionType.Fire_BMG:
            case Types.ActionType.Fire_TMG:
            case Types.ActionType.Fire_AAMG:
            case Types.ActionType.FireInfantryNormalRange:
            case Types.ActionType.FireInfantryLonglRange:
            case Types.ActionType.Fire_RMG:           
            case Types.ActionType.Fire_PRC:
            case Types.ActionType.Fire_Smoke:
            case Types.ActionType.Fire_Area:
            case Types.ActionType.Fire_LATW:
            case Types.ActionType.Fire_HEAT:
            case Types.ActionType.Fire_LATW_OutDoor:
            case Types.ActionType.Fire_MTR:
            case Types.ActionType.Fire_FT_Infantry:
            case Types.ActionType.Fire_FT_Vehicle:
            case Types.ActionType.Fire_Sniper:
            case Types.ActionType.Fire_IFE:
            case Types.ActionType.Fire_DC:
                if (world.activeCounter.bIsFireRotating() == false)
                    world.activeCounter.FireAt(m_TargetHex,actionType); 
                break;
        }
        // Runs after every action, passing true only for hatch open and close. The strategic map's
        // last hex is then reset and Hide clears the cursor, so each click uses up the stored
        // target.
        world.activeCounter.HandleLastVehicleHatch(
            (actionType == Types.ActionType.HatchClose ||
            actionType == Types.ActionType.HatchOpen)
            );
        world.MapStrategic.ResetLasthex();
        Hide();
    }
    /// <summary>
    /// Checks both world and GameUI, since the map-editor Init never stores a world.
    /// </summary>
    public void OnButtonExit() {
        if (world && world.GameUI) {
            world.GameUI.ToolTip.Hide();
        }
    }
   
    #endregion
}
