/*
 * Draws and moves the floating marker for one Counter. Init binds the counter and world and
 * registers the flag. SetStatus, reached through Show and CameraShow, then rebuilds every
 * billboard from the counter's current state, with helpers handling weapon icons, the national
 * symbol, the fire/move bar and the story level. For movement, SetPath turns ring nodes into a
 * target-first list of hexes, and SetPathPoints builds spline points and one-shot triggers from
 * it. As the SplineFollower passes each trigger, it calls a handler that consumes the next
 * PathPoint through a shared index, and OnEndReached finishes the move. Awake caches components
 * and hides the flag, and Start wires the spline handlers, so Start must run before SetPath.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using Types;
using UnityEngine;
using UnityEngine.Events;
using myFunctions;
using Influence;

public class Flag : MonoBehaviour {

    [HeaderAttribute("Colors")]
    public Color32 ColorPin;
    public Color32 ColorBroken;
    /// <summary>
    /// When true, SetStatus and SetFireMove log the caller's source string together with the
    /// counter's name.
    /// </summary>
    private bool m_bDebugFlag = false;

    /// <summary>
    /// Unity shows an HDR color picker for these; SetLevel uses ColorLevel1 and ColorLevel2 to tint
    /// BillBoardLevelRenderer for story levels 1 and 2.
    /// </summary>
    [ColorUsageAttribute(true, true, 0f, 8f, 0.125f, 3f)]
    public Color ColorLevel1 = Functions.HexToColor("F06722");  //Orange (1. Story HG)
    [ColorUsageAttribute(true, true, 0f, 8f, 0.125f, 3f)]
    public Color ColorLevel2 = Functions.HexToColor("C82727");  //Rot    (2. Story HG)
    /// <summary>
    /// SetFireMove writes these bar colors into the "_BaseColor" of BillBoardFireMoveBarRenderer:
    /// green when no action has been used, yellow part way, red when the counter is done for the
    /// phase.
    /// </summary>
    private Color32 ColorRedBar = Color.red;
    private Color32 ColorYellowBar = Functions.HexToColor("FFFC00");
    private Color32 ColorGreenBar = Color.green;
    private Color32 ColorConcealment = Functions.HexToColor("9E9E9E");

    [HeaderAttribute("BillBoard")]
    public Renderer BillBoardOpenHatchRenderer;
    public Renderer BillBoardBrokenPinRenderer;
    public Renderer BillBoardBrokenDesperateRenderer;
    public Renderer BillBoardLevelRenderer;
    public Renderer BillBoardFireMoveBarRenderer;
    public Renderer BillBoardRenderer;
    public Renderer BillBoardRenderer_SW_A;
    public Renderer BillBoardRenderer_SW_B;
    public Renderer BillBoardRenderer_SW_C;
    public Renderer BillBoardConcealedRenderer;      //Concealment Flag for CPU Player
    public Renderer BillBoardConcealedTankRenderer;      //AFV Concealment Flag for CPU Player
    public Renderer BillBoardWrench;

    [HeaderAttribute("Level & FireMoveBar")]
    public GameObject theFlag = null;

    [HeaderAttribute("Other")]
    FlagSymbol m_flagSymbol = null;
    public Transform SymbolPosition;

    private Camera m_Camera = null;
    private World world = null;
    /// <summary>
    /// Holds every renderer found under this object when GetRenderer last ran. Hide and CameraHide
    /// switch them all off at once.
    /// </summary>
    private List<Renderer> m_aRenderer = new List<Renderer>();
    private Fraction m_fraction = Fraction.Neutral;
    private Counter m_theCounter = null;
    public Counter theCounter { get { return m_theCounter; } }

    /// <summary>
    /// SetStatus latches this to true once the counter reports KIA, after which CameraHide and
    /// CameraShow return at once.
    /// </summary>
    private bool bIsKIAed = false;

    [HideInInspector]
    public int nPositionNumber = -1;

    SplineFollower m_SplineFollower = null;
    SplineComputer m_SplineComputer = null;
    /// <summary>
    /// aHexPath is ordered target first and start last. aPathPointsList runs from start to end in
    /// the same order as the triggers. aHexTraversed records hexes already handled during the
    /// current path.
    /// </summary>
    private List<Hex> aHexPath = new List<Hex>();
    private List<PathPoint> aPathPointsList = new List<PathPoint>();
    private List<Hex> aHexTraversed = new List<Hex>();
    /// <summary>
    /// Start binds these to the On... handlers, and SetPathPoints passes them to the spline
    /// triggers.
    /// </summary>
    UnityAction EnterHex = null;
    UnityAction CenterHex = null;
    UnityAction LeaveHex = null;
    UnityAction StartHex = null;
    UnityAction PreRotation = null;
    /// <summary>
    /// Index of the next PathPoint a trigger handler expects. Each handler reads that entry and
    /// then increments the index, which assumes the triggers fire in list order.
    /// </summary>
    int nPathPointReached = 0;
    private Vector3 target;
    private int nHexInPath = 0;
    /// <summary>
    /// m_lastHex starts as the path's first hex and then follows each entered hex. When OnEnterHex
    /// reaches m_TargetHex, it clears m_bMoving.
    /// </summary>
    private Hex m_lastHex = null;
    private Hex m_TargetHex = null;
    public Hex lastHex { get { return m_lastHex; } }
    public Hex TargetHex { get { return m_TargetHex; } }
    private bool m_bTurreted = false;

    public bool bIsTurreted {  get { return m_bTurreted; } }

    private bool bStarted = false;
    private bool bAnimStarted = false;
    private bool m_bMoving = false;
    public bool bMoving { get { return m_bMoving; } }
    private bool bDebugPath = false;
    [HideInInspector]
    public Vector3 localShift;
    [HideInInspector]
    public bool bHiddenByCamera = false;

    #region public HQ

    /// <summary>
    /// Scales only the theFlag child; the root transform, which moveUp shifts, is left alone.
    /// </summary>
    public void SetSize(Vector3 FlagSize) {
        theFlag.transform.localScale = FlagSize;
    }

    /// <summary>
    /// Adds up to the current local height each time it is called. Init lifts vehicles by 5.5
    /// units, once per Init call.
    /// </summary>
    public void moveUp(float up) {
        Vector3 m_up = new Vector3(transform.localPosition.x, transform.localPosition.y + up, transform.localPosition.z);
        transform.localPosition = m_up;
    }

    /// <summary>
    /// Recomputes the visibility and color of every billboard from theCounter. The sSource argument
    /// is used only for debug logging.
    /// </summary>
    public void SetStatus(string sSource) { 
        if(m_bDebugFlag) {
            if(sSource != "")
                Debug.Log(sSource + " " + theCounter.sDebugName);
            else
                Debug.Log(" no Source SetStatus " + theCounter.sDebugName);
        }
        // A counter that is dead, manning a gun, flagged bHIP, loaded in a vehicle or hidden by
        // the camera shows nothing. The method returns before any renderer is switched back on.
        if(theCounter.bIsKIAed || theCounter.bIsManningGun || theCounter.bHIP || theCounter.bIsLoadedInVehicle || bHiddenByCamera) {
            if(theCounter.bIsKIAed) {
                bIsKIAed = true;
            }
            Hide();
            return;
        }

        // Runs for every shown counter; the method itself turns the weapon icons off for vehicles.
        SetMiniFlagsBillboard();
        
        if(theCounter.bIsInfantry) {
            // The concealment marker is updated only for the player's own infantry, so an enemy's
            // concealment marker keeps its current state here.
            if(!theCounter.bIsEnemy)
                BillBoardConcealedRenderer.enabled = theCounter.bConcealed;
            SetFlagSymbol();
            BillBoardRenderer.enabled = true;

            SetFireMove(sSource);
            SetLevel();

            // Precedence runs desperate, then broken, then pinned. For example, a counter that is
            // both broken and pinned gets the pin renderer tinted ColorBroken.
            if(theCounter.bIsBrokenDesperate) {
                BillBoardBrokenDesperateRenderer.enabled = true;
                BillBoardBrokenPinRenderer.enabled = false;
                BillBoardBrokenDesperateRenderer.material.SetColor("_BaseColor", ColorBroken);
            } else if(theCounter.bIsBroken) {
                BillBoardBrokenDesperateRenderer.enabled = false;
                BillBoardBrokenPinRenderer.enabled = true;
                BillBoardBrokenPinRenderer.material.SetColor("_BaseColor", ColorBroken);
            } else if(theCounter.bIsPinned) {
                BillBoardBrokenDesperateRenderer.enabled = false;
                BillBoardBrokenPinRenderer.enabled = true;
                BillBoardBrokenPinRenderer.material.SetColor("_BaseColor", ColorPin);
            } else if(theCounter.bIsKIAed) {
                gameObject.SetActive(false);
            } else if(!theCounter.bIsBroken_OR_Desperate_OR_StunShock) {
                BillBoardBrokenDesperateRenderer.enabled = false;
                BillBoardBrokenPinRenderer.enabled = false;
            }
        } else if(theCounter.bIsVehicle) {
            SetFlagSymbol();
            SetFireMove(sSource);
            BillBoardLevelRenderer.enabled = false;
            BillBoardWrench.enabled = theCounter.pTank.bHasRepairs;

            // A non-gun vehicle with any of broken, desperate or stun-shock shows the desperate
            // renderer in ColorBroken. Guns use the same precedence as infantry.
            if(!theCounter.bIsGun && theCounter.bIsBroken_OR_Desperate_OR_StunShock) {
                BillBoardBrokenDesperateRenderer.material.SetColor("_BaseColor", ColorBroken );
                BillBoardBrokenDesperateRenderer.enabled = true;
            } else if(theCounter.bIsGun) {
                if(theCounter.bIsBrokenDesperate) {
                    BillBoardBrokenDesperateRenderer.enabled = true;
                    BillBoardBrokenPinRenderer.enabled = false;
                    BillBoardBrokenDesperateRenderer.material.SetColor("_BaseColor", ColorBroken);
                } else if(theCounter.bIsBroken) {
                    BillBoardBrokenDesperateRenderer.enabled = false;
                    BillBoardBrokenPinRenderer.enabled = true;
                    BillBoardBrokenPinRenderer.material.SetColor("_BaseColor", ColorBroken );
                } else if(theCounter.bIsPinned) {
                    BillBoardBrokenDesperateRenderer.enabled = false;
                    BillBoardBrokenPinRenderer.enabled = true;
                    BillBoardBrokenPinRenderer.material.SetColor("_BaseColor", ColorPin );
                } else if(theCounter.bIsKIAed) {
                    gameObject.SetActive(false);
                } else if(!theCounter.bIsBroken_OR_Desperate_OR_StunShock) {
                    BillBoardBrokenDesperateRenderer.enabled = false;
                    BillBoardBrokenPinRenderer.enabled = false;
                }
            } else {
                BillBoardBrokenPinRenderer.enabled = false;
                BillBoardBrokenDesperateRenderer.enabled = false;
            }

            // On an enemy vehicle, concealment suppresses the wrench and hatch markers. Both
            // concealment markers are turned off, so an enemy's concealment is never drawn.
            if(theCounter.bIsEnemy) {
                if(theCounter.bConcealed) {
                    BillBoardWrench.enabled = false;
                    BillBoardOpenHatchRenderer.enabled = false;
                } else if(theCounter.pTank.bIsAFV) {
                    BillBoardOpenHatchRenderer.enabled = theCounter.bHatchIsOpen;
                } else {
                    BillBoardOpenHatchRenderer.enabled = false;
                }
                BillBoardConcealedTankRenderer.enabled = false;
                BillBoardConcealedRenderer.enabled = false;
            } else {
                // Player Side
                if(theCounter.pTank.bIsAFV) {
                    BillBoardOpenHatchRenderer.enabled = theCounter.bHatchIsOpen;
                    if(theCounter.bHatchIsOpen) {
                        if(theCounter.bConcealed) {
                            BillBoardConcealedTankRenderer.enabled = true;
                            BillBoardConcealedRenderer.enabled = false;
                        } else {
                            BillBoardConcealedTankRenderer.enabled = false;
                            BillBoardConcealedRenderer.enabled = false;
                        }
                    } else {
                        if(theCounter.bConcealed) {
                            BillBoardConcealedTankRenderer.enabled = false;
                            BillBoardConcealedRenderer.enabled = true;
                        } else {
                            BillBoardConcealedTankRenderer.enabled = false;
                            BillBoardConcealedRenderer.enabled = false;
                        }
                    }
                } else {
                    BillBoardOpenHatchRenderer.enabled = false;
                    BillBoardConcealedTankRenderer.enabled = false;
                    if(theCounter.bConcealed) {
                        if(!theCounter.bIsManningGun)
                            BillBoardConcealedRenderer.enabled = true;
                        else
                            BillBoardConcealedRenderer.enabled = false;
                    } else {
                        BillBoardConcealedRenderer.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The bar is hidden for dead, broken, desperate or stun-shocked counters, counters in melee
    /// and unmanned guns. Otherwise it is enabled and colored below.
    /// </summary>
    void SetFireMove(string sSource) {
        if(theCounter.bIsKIAed || theCounter.bIsBroken_OR_Desperate_OR_StunShock || theCounter.bIsInMelee || theCounter.bIsUnMannedGun) {
            BillBoardFireMoveBarRenderer.enabled = false;
            return;
        } else {
            BillBoardFireMoveBarRenderer.enabled = true;
        }

        if(theCounter.bIsVehicle) {
            // In the advance phase a vehicle's bar is red whatever it did earlier.
            if(theCounter.world.Phase == Phase.AdvancePhase) {
                BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                return;
            }

            if(m_bDebugFlag)
                Debug.Log(sSource + " " + theCounter.sName);
            // Vehicle trace: moved and fired with final fire gives red, moved otherwise gives
            // yellow. Not moved and not fired gives green. Fired with first fire gives red after
            // final fire, green if the main armament can still fire, and yellow otherwise.
            if(theCounter.bMovedThisTurn) {
                if(theCounter.bFiredThisTurn && theCounter.bHas_Final_Fired) {
                    BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                } else {
                    BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorYellowBar);
                }
            } else {
                if(theCounter.bFiredThisTurn) {
                    if(theCounter.bHas_FirstFired) {
                        if(theCounter.bHas_Final_Fired) {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                        } else if(theCounter.pTank.bCanFire_MA) {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorGreenBar);
                        } else {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorYellowBar);
                        }
                    } else {
                        if(theCounter.bHas_Final_Fired) {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                        } else {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorYellowBar);
                        }
                    }
                } else {
                    BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorGreenBar);
                }
            }
        } else if(theCounter.bIsInfantry) {
            // In the advance phase, infantry that moved or is pinned shows red; otherwise it shows
            // green.
            if(theCounter.world.Phase == Phase.AdvancePhase) { 
                if(theCounter.bMovedThisTurn || theCounter.bIsPinned) {
                    BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                } else {
                    BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorGreenBar);
                }
            } else {
                // A leader without small weapons: fired gives red, moved gives yellow, neither
                // gives green.
                if(theCounter.bIsLeader && (!theCounter.bHasSmallWeapons)) {
                    if(theCounter.bFiredThisTurn) {
                        BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                    } else {
                        if(theCounter.bMovedThisTurn)
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorYellowBar);
                        else
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorGreenBar);
                    }
                } else {
                    // Other infantry: final fire gives red whether or not it moved. Moved without
                    // final fire gives yellow. Stationary with bHas_FirstFired_Can_SubS_Fired or
                    // bFiredThisTurn set gives yellow, and otherwise green.
                    if(theCounter.bMovedThisTurn) {
                        if(theCounter.bHas_Final_Fired) {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                        } else {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorYellowBar);
                        }
                    } else {
                        if(theCounter.bHas_Final_Fired) {
                            BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorRedBar);
                        } else {
                            if(theCounter.bHas_FirstFired_Can_SubS_Fired || theCounter.bFiredThisTurn) {
                                BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorYellowBar);
                            } else {
                                BillBoardFireMoveBarRenderer.material.SetColor("_BaseColor", ColorGreenBar);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the level marker only when the counter's hex is a building at StoryLevel 1 or 2. For
    /// example, StoryLevel 2 gives ColorLevel2, while level 0, any other level or a non-building
    /// hex hides it.
    /// </summary>
    void SetLevel() {
        if(theCounter.actualCounterHex.bIsBuilding) {
            if(theCounter.actualCounterHex.StoryLevel == 1) {
                BillBoardLevelRenderer.material.SetColor("_BaseColor", ColorLevel1);
                BillBoardLevelRenderer.enabled = true;
            } else if(theCounter.actualCounterHex.StoryLevel == 2) {
                BillBoardLevelRenderer.material.SetColor("_BaseColor", ColorLevel2);
                BillBoardLevelRenderer.enabled = true;
            } else {
                BillBoardLevelRenderer.enabled = false;
            }
        } else {
            BillBoardLevelRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Needs world to be set, which Init does before its first call here; the texture is chosen per
    /// counter by world.flagSymbols.
    /// </summary>
    void SetFlagSymbol() {
        BillBoardRenderer.enabled = true;
        Texture symbol =  world.flagSymbols.getNationalFlagSymbolsTexture(theCounter);
        BillBoardRenderer.material.SetTexture("_BaseMap", symbol );
    }

    /// <summary>
    /// All three icons are hidden for vehicles, for counters without small weapons and for
    /// concealed counters owned by a CPU player. Otherwise slots A, B and C are shown only when the
    /// matching weapon is present.
    /// </summary>
    void SetMiniFlagsBillboard() {
        if(theCounter.bIsVehicle || !theCounter.bHasSmallWeapons || (theCounter.owningPlayer.bCPU && theCounter.bConcealed)) {
            BillBoardRenderer_SW_A.enabled = false;
            BillBoardRenderer_SW_B.enabled = false;
            BillBoardRenderer_SW_C.enabled = false;
        } else {
            if(theCounter.pInfantry.SmallWeapon_A != null) {
                Texture img1 = world.flagSymbols.GetOneMiniMapTexture(theCounter.pInfantry.SmallWeapon_A);
                BillBoardRenderer_SW_A.material.SetTexture( "_BaseMap", img1 );
                BillBoardRenderer_SW_A.enabled = true;
            } else {
                BillBoardRenderer_SW_A.enabled = false;
            }
            if(theCounter.pInfantry.SmallWeapon_B != null) {
                Texture img2 = world.flagSymbols.GetOneMiniMapTexture(theCounter.pInfantry.SmallWeapon_B);
                BillBoardRenderer_SW_B.material.SetTexture( "_BaseMap", img2 );
                BillBoardRenderer_SW_B.enabled = true;
            } else {
                BillBoardRenderer_SW_B.enabled = false;
            }
            if(theCounter.pInfantry.SmallWeapon_C != null) {
                Texture img3 = world.flagSymbols.GetOneMiniMapTexture(theCounter.pInfantry.SmallWeapon_C);
                BillBoardRenderer_SW_C.material.SetTexture( "_BaseMap", img3 );
                BillBoardRenderer_SW_C.enabled = true;
            } else {
                BillBoardRenderer_SW_C.enabled = false;
            }
        }
    }

    public bool ActivateSwitchCounter() {
        return false;
    }

    public bool CanActivateSwitchedCounter() {
        // Delegates entirely to the counter; the flag adds no conditions of its own.
        return m_theCounter.CanBeActivateSwitched();
    }

    #endregion

    /// <summary>
    /// Binds the flag to its counter and world and must run before SetStatus, which reads
    /// theCounter and world. The world is assigned before SetFlagSymbol because that call reads
    /// world.flagSymbols. Calling Init again lifts a vehicle by another 5.5 units.
    /// </summary>
    public void Init(Counter c, World _world, Fraction f) {
        m_theCounter = c;
        m_fraction = f;
        world = _world;
        m_Camera = world.MainCamera;
        nPositionNumber = -1;
        SetFlagSymbol();

        if(m_theCounter.bIsVehicle) {
            moveUp(5.5f);
        }
        world.AddFlag(this);
        BillBoardBrokenDesperateRenderer.enabled = false;
        BillBoardBrokenPinRenderer.enabled = false;
    }

    /// <summary>
    /// Caches the spline components and hides every renderer, so a new flag stays invisible until
    /// Show or SetStatus enables its parts.
    /// </summary>
    private void Awake() {
        m_SplineFollower = GetComponent<SplineFollower>();
        m_SplineComputer = GetComponent<SplineComputer>();
        GetRenderer();
        Hide();
    }

	/// <summary>
	/// Sets up the spline as a B-spline, hooks OnEndReached to the end of the path and binds the
	/// trigger delegates. The follower then stays disabled until SetPath turns it on.
	/// </summary>
	void Start () {
        m_SplineComputer.enabled = true;
        m_SplineComputer.type = Spline.Type.BSpline;
        m_SplineFollower.resolution = 0.8f;
        m_SplineFollower.onEndReached += new SplineReachHandler(OnEndReached);
        m_SplineFollower.customOffsets.AddKey(new Vector2(0f, -1f));
        m_SplineFollower.customOffsets.keys[0].interpolation = AnimationCurve.Linear(1f, 1f, 1f, 1f);

        EnterHex = OnEnterHex;
        CenterHex = OnCenterHex;
        StartHex = OnStartHex;
        GetRenderer();

        SplineOff();
        if(m_theCounter && m_theCounter.bIsLoadedInVehicle)
            Hide();
    }

    /// <summary>
    /// Fills the list from GetComponentsInChildren, which by default returns renderers on active
    /// objects only, so Hide reaches only those.
    /// </summary>
    void GetRenderer() {
        m_aRenderer.Clear();
        if(m_aRenderer.Count == 0) {
            foreach(Renderer r in GetComponentsInChildren<Renderer>()) {
                m_aRenderer.Add(r);
            }
        }
    }

    /// <summary>
    /// Function for SplinePoint BrokenStop and StartHex
    /// </summary>
    void OnStartHex() {
        // Even when the point's type does not match, the index still advances so that the next
        // trigger reads its own entry.
        PathPoint t_PathPoint = aPathPointsList[nPathPointReached];
        if(t_PathPoint.PathPointType == PathPointType.StartHex) {
            // Brings back the flag object that SplineOn hid when the move began.
            theFlag.gameObject.SetActive(true);
            if(bDebugPath)
                Debug.Log("StartHex " + t_PathPoint.h.sName);
            HandleHexTraversed(t_PathPoint.h);
        } else
            Debug.LogError("OnStartHex " + t_PathPoint.PathPointType.ToString());
        nPathPointReached++;
    }

    void OnEnterHex() {
        PathPoint t_PathPoint = aPathPointsList[nPathPointReached];
        if(t_PathPoint.PathPointType == PathPointType.EnterHex) {
            if(bDebugPath)
                Debug.Log("EnterHex " + t_PathPoint.h.sName);
            HandleHexTraversed(t_PathPoint.h);

            // Fog is updated only for a human player's active, lead counter that is not broken,
            // desperate or stun-shocked. ShowFogLOSHex is called on the hex being left and
            // HideFogLOSHex on the hex being entered, which is why m_lastHex is updated only
            // afterwards.
            if(theCounter.owningPlayer.bHuman && theCounter.bIsActiv && theCounter.bIsLeadCounter && !theCounter.bIsBroken_OR_Desperate_OR_StunShock) {
                    m_lastHex.ShowFogLOSHex(world);
                t_PathPoint.h.HideFogLOSHex(world);
            }

            m_lastHex = t_PathPoint.h;
            // Entering the target ends the move. In the rout phase the counter is also told about
            // every hex it reaches, with bIsEnd marking the last one.
            bool bIsEnd = (m_lastHex == m_TargetHex);
            if(bIsEnd) {
                m_bMoving = false;
            }
            if(world.Phase == Phase.RoutPhase)
                m_theCounter.TellReachNextHex(m_lastHex, bIsEnd);
        } else
            Debug.LogError("EnterHex " + t_PathPoint.PathPointType.ToString());
        nPathPointReached++;
    }

    void OnCenterHex() {
        // Only marks the hex as traversed, and applies the same mismatch handling as OnStartHex.
        PathPoint t_PathPoint = aPathPointsList[nPathPointReached];
        if(t_PathPoint.PathPointType == PathPointType.CenterHex) {
            if(bDebugPath)
                Debug.Log("CenterHex " + t_PathPoint.h.sName);
            HandleHexTraversed(t_PathPoint.h);
        } else
                Debug.LogError("CenterHex " + t_PathPoint.PathPointType.ToString());
        nPathPointReached++;
    }

    /// <summary>
    /// Runs when the follower reaches the end of the spline. The End point has no trigger of its
    /// own, so the final hex is marked here. Any unvisited path hexes are then logged, and the
    /// spline is switched off.
    /// </summary>
    void OnEndReached() {
        if(bDebugPath)
            Debug.Log("End reached " + theCounter.actualCounterHex.sName);
        HandleHexTraversed(theCounter.actualCounterHex);
        CheckHexTraversed();
        // Outside the rout phase, a human player's active counter gets the active-hex highlight
        // moved to its final hex.
        if(theCounter.owningPlayer.bHuman && theCounter.bIsActiv && world.Phase != Phase.RoutPhase) {
            world.ActiveHex.Show(theCounter.actualCounterHex, "OnEndReached");
        }
        SplineOff();

        // For an MMC, a positive nLaborStatus launches a Working flyer. A value of -1 is reset to
        // 0 and launches a Stop flyer.
        if(theCounter.bIsMMC) {
            if(m_theCounter.nLaborStatus > 0) {
                ResultFlyer emObj = world.CreateResultFlyer(transform.position);
                emObj.FlyToTarget(OtherEventType.Working, m_theCounter, transform.position, 0);
            }

            if(m_theCounter.nLaborStatus == -1) {
                m_theCounter.nLaborStatus = 0;
                ResultFlyer emObj = world.CreateResultFlyer(m_theCounter.FlagPosition);
                emObj.FlyToTarget(OtherEventType.Stop, m_theCounter, m_theCounter.FlagPosition, 0);
            }
        }

        // Infantry that is not broken-desperate can take a PIN result on arrival. GetLastHex
        // supplies the hex it came from. Wire triggers the result unless both that hex and the
        // current one are trenches. Cactus triggers it unless the hexside crossed is a road or
        // path.
        if(theCounter.bIsInfantry) {
            if(!theCounter.pInfantry.bIsBrokenDesperate) {
                Hex h = GetLastHex(theCounter.actualCounterHex);
                if(theCounter.actualCounterHex.bIsWire) {
                    if(!theCounter.actualCounterHex.bIsTrench || !h.bIsTrench) {
                        int nMunitionRemoved = 0;
                        // CreateResultFlyer reports through nMunitionRemoved, which is then passed
                        // on to FlyToTargetPIN.
                        ResultFlyer emObj = world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nMunitionRemoved);
                        emObj.FlyToTargetPIN(m_theCounter, nMunitionRemoved, m_theCounter.FlagPosition, 0.0f );
                    }
                } else if(theCounter.actualCounterHex.terrainType == TerrainType.Cactus) {
                    HexSideType r = theCounter.actualCounterHex.getHexSideToHex(h);
                    switch(r) {
                    case HexSideType.Road:
                    case HexSideType.Path:
                        break;
                    default:
                        Debug.Log(r.ToString() + " " + theCounter.actualCounterHex.sName + " from " + h.sName );
                        int nMunitionRemoved = 0;
                        ResultFlyer emObj = world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nMunitionRemoved);
                        emObj.FlyToTargetPIN(m_theCounter, nMunitionRemoved, m_theCounter.FlagPosition, 0.0f );
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Because aHexPath is target first, index 1 is the hex just before the target. For example,
    /// for the path [C, B, A], GetLastHex(C) returns B. If hTarget is not the target or the path
    /// has fewer than 2 hexes, hTarget itself is returned.
    /// </summary>
    public Hex GetLastHex(Hex hTarget) {
        if(aHexPath.Count >= 2) { 
            if(aHexPath[0] == hTarget) {
                return aHexPath[1];
            }
        }
        return hTarget;
    }

    /// <summary>
    /// Acts only on the first visit to each hex per path. For a non-CPU infantry counter, it looks
    /// at the hexes returned by DesperateAdjacentBrokens(h) that hold enemy infantry. Each enemy
    /// there flagged bHIP is unHIPed and then gains concealment. Null hexes are logged and skipped.
    /// </summary>
    void HandleHexTraversed(Hex h) {
        if(m_theCounter != null) {
            if(!aHexTraversed.Contains(h)) {
                aHexTraversed.Add(h);
                List<Hex> aAdjacentHex = m_theCounter.DesperateAdjacentBrokens(h);
                if(!m_theCounter.bCPU) {
                    if(theCounter.bIsInfantry) {
                        foreach(Hex k in aAdjacentHex) {
                            if(!k.bIsNullHex) {
                                if(k.bHasEnemyInfantry(m_theCounter.Fraction)) {
                                    List<Counter> enemies = k.aGetEnemyCounter(m_theCounter.Fraction);
                                    if(enemies != null) {
                                        foreach(Counter c in enemies) {
                                            if(c.bHIP) {
                                                c.unHIP();
                                                c.ConcealmentGain();
                                            }
                                        }
                                    }
                                }
                            } else {
                                Debug.Log("HandleHexTraversed() k.bIsNullHex");
                            }
                        }
                    }
                }
            }
        } else
            Debug.Log("HandleHexTraversed() Flag Counter == null" );
    }

    /// <summary>
    /// Diagnostic only: it logs path hexes that no trigger or end handler marked and changes
    /// nothing.
    /// </summary>
    void CheckHexTraversed() {
        foreach(Hex h in aHexPath) {
            if(!aHexTraversed.Contains(h)) {
                Debug.Log("Not Traveresd " + h.sName);
            }
        }
    }

    /// <summary>
    /// Walks a reversed copy of the target-first path, so it runs from start to target. Each hex
    /// that has a successor adds an EnterHex point for that successor, and the final hex adds an
    /// End point. For example, A to B to C gives [current position of A, enter B, enter C, end C]:
    /// 4 points for 3 hexes.
    /// </summary>
    public void SetPathPoints(List<Hex> _aHexPath) {
        aHexTraversed.Clear();
        aPathPointsList.Clear();
        List<Hex> aHexPath2 = new List<Hex>();
        int nAnker = 0;
        Hex h = null;
        Hex h2 = null;
        Vector3 fDeltaRotation = new Vector3();
        Vector3 pos = new Vector3();
        Vector3 pos2 = new Vector3();
        Vector3 pos3 = new Vector3();
        Vector3 target = new Vector3();
        Vector3 buffer = new Vector3();
        foreach(Hex _h in _aHexPath) {
            aHexPath2.Add(_h);
        }
        if(bDebugPath)
            Debug.Log("m_TargetHex " + m_TargetHex.sName);

        aHexPath2.Reverse();
        ElevationType previousElevation = ElevationType.Zero;
        ElevationType elevation = ElevationType.Zero;

        Vector3 pfadShift = new Vector3(0, 0, 0);   //Shift all Points on the Path by the same amount

        // Here previousElevation belongs to h2, the next hex, despite its name, and elevation
        // belongs to h.
        for(int i = 0; i < aHexPath2.Count; i++) {
            h = aHexPath2[i];
            elevation = h.Elevation;
            nAnker = i + 1;
            if(nAnker < aHexPath2.Count) {
                h2 = aHexPath2[nAnker];
                previousElevation = h2.Elevation;
            } else
                h2 = null;
            if(h2 != null) {
                pos = h.center;
                pos += pfadShift;
                if(h.terrainType == TerrainType.Bridge) {
                    pos.y += 0.41f;     //Fix for Underground pfad
                }
                if(aPathPointsList.Count == 0) {
                    aPathPointsList.Add(new PathPoint(h, transform.position, PathPointType.CenterHex));
                }
                pos2 = h2.center;
                pos2 += pfadShift;
                pos3 = (pos + pos2) / 2.0f;
                pos3.y = pos.y;
                buffer = (pos3 + pos) / 2.0f;
                buffer.y = pos.y;
                target = (pos3 + buffer) / 2.0f;
                if(previousElevation == ElevationType.Depression && elevation == ElevationType.Zero)
                    fDeltaRotation = pos3;
                else
                    fDeltaRotation = target;
                // The entry point uses the height of h2 and lies 5/8 of the way from h to h2, that
                // is (3*pos + 5*pos2)/8. For example, pos (0,0,0) and pos2 (8,0,0) give (5,0,0).
                // Going from a depression onto level ground uses the plain midpoint instead.
                pos3 = (pos + pos2) / 2.0f;
                pos3.y = pos2.y;
                buffer = (pos3 + pos2) / 2.0f;
                buffer.y = pos2.y;
                target = (pos3 + buffer) / 2.0f;
                if(previousElevation == ElevationType.Zero && elevation == ElevationType.Depression)
                    fDeltaRotation = pos3;
                else
                    fDeltaRotation = target;
                // The result is turned into an offset from h2's center and applied to h2's free
                // flag slot. In the example above, with h2's center at pos2, the offset is
                // (-3,0,0).
                fDeltaRotation -= h2.center;
                aPathPointsList.Add( new PathPoint(h2, fDeltaRotation + h2.getFreeFlagPos(this), PathPointType.EnterHex));
            } else {
                pos = h.center;
                pos += pfadShift;
                if(h.terrainType == TerrainType.Bridge) {
                    pos.y += 0.41f;     //Fix for Underground pfad
                }
                aPathPointsList.Add( new PathPoint(h, h.getThisFlagPos(this), PathPointType.End));
            }
        }
        // Forces the first entry to StartHex so the first trigger calls OnStartHex, and the last
        // to End so it gets no trigger.
        aPathPointsList[0].PathPointType = PathPointType.StartHex;
        aPathPointsList[aPathPointsList.Count - 1].PathPointType = PathPointType.End;
        SplinePoint[] points = new SplinePoint[aPathPointsList.Count];
        for(var i = 0; i < points.Length; i++) {
            pos = aPathPointsList[i].Position;
            points[i] = new SplinePoint(pos);
        }

        // Spline control points follow aPathPointsList order in world space, so trigger positions
        // and handler indices line up.
        m_SplineComputer.SetPoints(points, SplineComputer.Space.World);
        double pct = 0;
        // Clears the previous path's triggers. Each point's position is projected to a spline
        // percentage and gets a forward trigger that fires once per run.
        m_SplineFollower.triggers = new Trigger[0];
        foreach(PathPoint aSorting in aPathPointsList) {
            switch(aSorting.PathPointType) {
                case PathPointType.StartHex:
                pct = m_SplineComputer.Project(aSorting.Position);
                m_SplineFollower.AddTrigger(Trigger.Type.Forward, StartHex, pct, Trigger.Type.Double);
                m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1].workOnce = true;
                break;
                case PathPointType.EnterHex:
                pct = m_SplineComputer.Project(aSorting.Position);
                m_SplineFollower.AddTrigger(Trigger.Type.Forward, EnterHex, pct, Trigger.Type.Double);
                m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1].workOnce = true;
                break;
                case PathPointType.CenterHex:
                pct = m_SplineComputer.Project(aSorting.Position);
                m_SplineFollower.AddTrigger(Trigger.Type.Forward, CenterHex, pct, Trigger.Type.Double);
                Trigger t = m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1];
                t.workOnce = true;
                t.color = Color.yellow;
                break;
            }
        }
        // Restarts the shared index so the first trigger reads entry 0.
        nPathPointReached = 0;
    }

    /// <summary>
    /// Set Path and SplineFollower
    /// </summary>
    /// <param name="_aHexNodePath"></param>
    /// <returns></returns>
    public int SetPath(List<RingNode> _aHexNodePath) {
        // Expects a non-empty list, because the last element is read. It returns 0 when the start
        // hex is already the target, and 1 when a move has been set up.
        aHexPath.Clear();
        foreach(RingNode node in _aHexNodePath) {
            aHexPath.Add(node.AnchorHex);
        }
        m_lastHex = aHexPath[aHexPath.Count - 1];
        m_TargetHex = aHexPath[0];
        if(m_lastHex == m_TargetHex) {
            m_bMoving = false;
            return 0;
        }
        nHexInPath = aHexPath.Count - 1;
        if(bDebugPath)
            Debug.Log("nHexInPath " + nHexInPath.ToString() + " count " + aHexPath.Count.ToString());
        if(aHexPath.Count == 1) {
            m_TargetHex = null;
            m_bMoving = false;
        } else {
            m_bMoving = true;
            // SplineOn hides theFlag before the points are built; OnStartHex shows it again when
            // the first trigger fires.
            SplineOn();
            SetPathPoints(aHexPath);
            // Restarting at 0 begins the move from the flag's own position. Rotation is off, so
            // the billboard does not turn along the curve.
            m_SplineFollower.followSpeed = 16;
            m_SplineFollower.Restart(0);
            m_SplineFollower.motion.applyRotation = false;
        }
        bAnimStarted = true;

        return 1;
    }

    void SplineOff() {
        m_SplineFollower.enabled = false;
    }

    void SplineOn() {
        theFlag.gameObject.SetActive(false);
        m_SplineFollower.enabled = true;
    }

    /// <summary>
    /// Does not set bHiddenByCamera, so a later SetStatus can show the flag again.
    /// </summary>
    public void Hide() {
        if(m_aRenderer.Count == 0)
            GetRenderer();
        foreach(Renderer r in m_aRenderer)
            r.enabled = false;
    }

    public void Show() {
        SetStatus("Show");
    }

    /// <summary>
    /// Can Hide but not Dead
    /// </summary>
    public void CameraHide() {
        // Marks the flag as camera-hidden so that SetStatus keeps it hidden, and passes the hide
        // on to the counter's hex InfantryPositionHex when there is one.
        if(bHiddenByCamera || bIsKIAed)
            return;
        bHiddenByCamera = true;
        foreach(Renderer r in m_aRenderer) {
            r.enabled = false;
        }
        if(theCounter.actualCounterHex.InfantryPositionHex != null) {
            theCounter.actualCounterHex.InfantryPositionHex.CameraHide();
        }
    }

    /// <summary>
    /// Can Hide but not Dead
    /// </summary>
    public void CameraShow() {
        // Stays hidden while the counter is in a state where SetStatus would hide it anyway.
        // Otherwise it clears the flag, rebuilds through SetStatus and passes the show on.
        if(!bHiddenByCamera || bIsKIAed || theCounter.bIsManningGun || theCounter.bHIP || theCounter.bIsLoadedInVehicle)
            return;
        bHiddenByCamera = false;
        SetStatus("CameraShow");
        if(theCounter.actualCounterHex.InfantryPositionHex != null) {
            theCounter.actualCounterHex.InfantryPositionHex.CameraShow();
        }
    }

    /// <summary>
    /// Coroutine that moves BillBoardRenderer's alpha from its current value toward aValue over
    /// about aTime seconds, forcing RGB to white. For example, aTime 0.5 at 60 frames per second
    /// takes about 30 frames. The loop ends once t passes 1, and only an exact aValue of 0 or 1
    /// then disables or enables the renderer.
    /// </summary>
    System.Collections.IEnumerator FadeTo(float aValue, float aTime) {
        float alpha = BillBoardRenderer.material.color.a;
        for(float t = 0.0f; t <= 1.0f; t += Time.deltaTime / aTime) {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            BillBoardRenderer.material.color = newColor;
            yield return null;
        }
        if(aValue == 0.0f) {
            BillBoardRenderer.enabled = false;
        } else if(aValue == 1.0f) {
            BillBoardRenderer.enabled = true;
        }
    }
}
