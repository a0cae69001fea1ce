/*
 * Runs the strategic hex map for one scenario. It moves the game through a fixed cycle of phases
 * (Rally, PrepMovement, DefensiveFire, Rout, Advance, CloseCombat, EndTurn, then Rally again) and
 * checks for victory or defeat at each half turn. It also drives the LOS and plane tools, the
 * reinforcement arrows and the screenshot capture. A phase change happens in two steps:
 * ProceedToNextPhase only sets a pending flag and a short delay, and LateUpdate later calls
 * ExecuteProceedToNextPhase, which starts the phase objects. Each frame LateUpdate reads the
 * keyboard, casts the mouse ray to pick a hex, and hands control to the current phase object, to
 * the CPU service, or to human click and hover handling. init must run before any of this, because
 * world and the phase objects are only assigned there.
 */
using System.IO;
using UnityEngine;
using myFunctions;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;


public class MapStrategic : MonoBehaviour
{

    /// <summary>
    /// Tooltips that HideAllToolTips closes whenever the pointer leaves the GUI or a shortcut key
    /// (F1, B, V, H, Return, Space) is handled.
    /// </summary>
    public List<ToolTip> aToolTip = new List<ToolTip>();

    /// <summary>
    /// Framing overlay for screenshots: the first H press shows it, and the second H press hides it
    /// again before the picture is read. Escape also hides it and cancels the capture.
    /// </summary>
    public UnityEngine.UI.Image TakePhotoImage;

    /// <summary>
    /// Marker placed on the ground-hex center under the cursor while the LOS tool is on. Only one
    /// of the three level renderers below is enabled at a time, chosen by the hovered hex's story
    /// level, 0 to 2.
    /// </summary>
    public GameObject LOSToolHex;
    public MeshRenderer LOSToolHex_Level_1;
    public MeshRenderer LOSToolHex_Level_2;
    public MeshRenderer LOSToolHex_Level_3;

    /// <summary>
    /// Icon for the LOS tool; while the tool is on, LateUpdate sets LOSTool_Transform to the mouse
    /// position each frame.
    /// </summary>
    public Image LOSTool_Image;
    public Transform LOSTool_Transform;

    private Vector3 LosToolBinocImageShift = new Vector3(10, 0, 10);

    /// <summary>
    /// Plane-tool counterpart of the LOS marker: it is positioned the same way, and one of its
    /// three level renderers is chosen by story level.
    /// </summary>
    public GameObject PlaneToolHex;
    public MeshRenderer PlaneToolHex_Level_1;
    public MeshRenderer PlaneToolHex_Level_2;
    public MeshRenderer PlaneToolHex_Level_3;

    /// <summary>
    /// Plane-tool icon; LateUpdate moves PlaneTool_Transform to the mouse position each frame while
    /// the tool is on.
    /// </summary>
    public Image PlaneTool_Image;
    public Transform PlaneTool_Transform;

    private Vector3 PlaneToolBinocImageShift = new Vector3(10, 0, 10);

    private bool bFlagCamOn = true;

    /// <summary>
    /// Hex field taken from world in init. It turns raycast hits into hexes and supplies the first-
    /// and second-level hex lists used by the building-level toggle.
    /// </summary>
    private HexField m_HexFieldStra;
    private List<Hex> m_aHex;
    [HideInInspector]
    public Hex lastlastHex;
    /// <summary>
    /// Set from the init name. For a name "Bridge" the terrain file becomes "Bridge.txt", the LOS
    /// file "BridgeLOS.txt" and the resource name "Bridge".
    /// </summary>
    private string m_sName;
    private string m_sTerrainFileName;
    private string m_sLOSFileName;
    private string m_sResourceFileName;

    private World world;
    private GameUI GameUI;
    private MapStraHexCursor MapStraHexCursor;

    private MapBuildingHexCursor MapPlaneCursor;

    /// <summary>
    /// m_sNextPhaseSource holds the caller label given to ProceedToNextPhase, so the delayed
    /// ExecuteProceedToNextPhase can log who asked for the change.
    /// </summary>
    private Counter animationCounter;
    private string m_sNextPhaseSource = "";

    /// <summary>
    /// Two-press screenshot state: true between the first H press (overlay shown) and either the
    /// second H press (capture) or Escape (cancel).
    /// </summary>
    private bool bPrepareForScreenShot;


    /// <summary>
    /// Phase services. init replaces any values set in the Inspector with new instances, each built
    /// with world and this map.
    /// </summary>
    [Header("Phases")]
    public SilentService silentService;
    public RallyPhase RallyPhase;
    public DefensiveFirePhase DefensiveFirePhase;
    public RoutPhase RoutPhase;
    public AdvancePhase AdvancePhase;
    public CloseCombatPhase CloseCombatPhase;
    public EndTurnPhase EndTurnPhase;
    /// <summary>
    /// Current phase. Only StartTheScenario, ExecuteProceedToNextPhase and the two setters below
    /// change it.
    /// </summary>
    private Types.Phase m_Phase;

    /// <summary>
    /// Guard against stacked phase requests. ProceedToNextPhase sets it and
    /// ExecuteProceedToNextPhase clears it; while it is set, further requests return at once and
    /// startNextPhaseFromGUI refuses.
    /// </summary>
    private bool m_bProceedingPhaseByGUI;
    private bool m_bIsVictory;
    private bool m_bIsResign;
    private bool m_bClosing;
    /// <summary>
    /// Countdown in seconds before the scenario-end sequence continues. StartSecnarioEndSequence
    /// sets it to 1 and LateUpdate subtracts frame time until it falls below zero.
    /// </summary>
    private float m_fWaitTime_ScenarioEndSequence;
    private bool m_bOnScenarioEndSequence;


    /// <summary>
    /// Once true, non-campaign scenarios skip the end sequence in ProceedToNextHalfTurn, so play
    /// can go on after a result.
    /// </summary>
    private bool m_bContinueAfterVictory;
    /// <summary>
    /// Pending phase change that LateUpdate polls. The change runs once m_fWaitTime_NextPhase has
    /// run out and the active counter's display container reports nothing left to clear.
    /// </summary>
    private bool m_bProceedToNextPhase;
    /// <summary>
    /// Delay before a pending phase change runs; each request resets it to fMaxWaitTime_NextPhase.
    /// </summary>
    private float m_fWaitTime_NextPhase = 0.2f;
    /// <summary>
    /// Per-frame throttle: LateUpdate returns early while it is positive. After each phase or CPU
    /// step it is reset to fMaxDealtTime through SetDealtime.
    /// </summary>
    private float m_fDealtimeTime = 0.013333f;
    /// <summary>
    /// Current building display state, cycled by AdvanceBuildingLevelState and passed to every
    /// building when they are adjusted.
    /// </summary>
    [HideInInspector]
    public Types.BuildingLevelState eBuildingLevelState;

    /// <summary>
    /// LOS tool state: m_bLOSToolOn is toggled by Switch_LOS_Tool, and bLOSTollIsDisabled is set by
    /// DisableTools and cleared by EnableTools.
    /// </summary>
    private bool m_bLOSToolOn;
    private bool bLOSTollIsDisabled;

    /// <summary>
    /// Hex the LOS marker last showed. It is cleared on toggle and on disable so the next hover
    /// always redraws.
    /// </summary>
    private Hex hLOS_ToolHex;
    /// <summary>
    /// Plane tool state, handled the same way as the LOS tool. While bPlaneIsFlying is true,
    /// LateUpdate does nothing at all until SetPlaneIsFlyingOff is called.
    /// </summary>
    private bool m_bPlaneToolOn;
    private bool bPlaneTollIsDisabled;
    private bool bPlaneIsFlying;

    /// <summary>
    /// Hex and cursor direction of the last plane forecast. Both are compared each frame so the
    /// forecast only redraws when one of them changes.
    /// </summary>
    private Hex hPlane_ToolHex;
    private int nPlaneDirection = 0;

    /// <summary>
    /// ReinfArrow is the arrow under the cursor in this frame, and OldReinfArrow is the one
    /// currently highlighted. Comparing the two switches highlights only when the hovered arrow
    /// changes.
    /// </summary>
    private ReinForcementArrow ReinfArrow;
    private ReinForcementArrow OldReinfArrow;

    /// <summary>
    /// Direction used by the last hover update. Comparing it with nVehicleDirection makes the hover
    /// logic rerun when only the cursor direction changes on the same hex.
    /// </summary>
    private Types.VehicleDirection lastVehicleDirection = Types.VehicleDirection.undefined;

    private Vector3 MousePosition;
    /// <summary>
    /// Hex handled in the previous frame. Setting it to null forces the next frame to treat the
    /// hovered hex as new and refresh the UI.
    /// </summary>
    private Hex lastHex;

    /// <summary>
    /// Move direction the hex cursor currently highlights. It is not updated while an order popup
    /// is shown, so the order keeps its direction.
    /// </summary>
    private Types.VehicleDirection nVehicleDirection = Types.VehicleDirection.unUndefined;

    // fire Combination
    private Types.FireVehicle_Combination fireVehicle_Combination;
    /// <summary>
    /// Fire combinations filled by bCanFireAt through ref and then passed to the cursor info
    /// popups.
    /// </summary>
    private Types.FireInfantry_Combination fireInfantry_combination;

    /// <summary>
    /// Receive bCanFireAt's ref output when only its bool result is needed, as in the hex choice,
    /// so the real combinations above stay unchanged.
    /// </summary>
    private Types.FireVehicle_Combination DummyfireVehicle_Combination;
    private Types.FireInfantry_Combination DummyfireInfantry_combination;

    /// <summary>
    /// Last hex that received a left press or right release while a hex was under the cursor.
    /// </summary>
    [HideInInspector]
    public Hex lastClickedHex;

    /// <summary>
    /// Click flags for the current frame; they are cleared at the start of hex picking and again
    /// before mouse input is read.
    /// </summary>
    private bool m_bLeftClick;
    private bool m_bRightClick;
    private bool m_bShiftDown;

    /// <summary>
    /// Raycast results from the same mouse ray against the dragon, building and ground layers, plus
    /// the reinforcement-arrow layer.
    /// </summary>
    private RaycastHit hit_Ground;
    private RaycastHit hit_Dragon;
    private RaycastHit hit_Position;
    private RaycastHit hit;

    private Ray ray_Hex;
    private Ray ray_Dragon;
    /// <summary>
    /// Hex chosen this frame from the building hit (hPosition) and the ground hit (hGround); it is
    /// null over GUI, when unfocused, or in RallyPhase.
    /// </summary>
    private Hex h;
    private Hex hGround;
    private Hex hPosition;

    /// <summary>
    /// Copies of the ground and building hexes from the last frame in which at least one raycast
    /// found a hex.
    /// </summary>
    private Hex hOldGround;
    private Hex hOldPosition;

    /// <summary>
    /// Movement points filled by getPath during hover. A later right click passes these stored
    /// values to ShowOrder instead of computing them again.
    /// </summary>
    private int usedMPs;
    private int leftMPs;

    /// <summary>
    /// Reset values for the next-phase delay and the frame throttle.
    /// </summary>
    private const float fMaxWaitTime_NextPhase = 0.2f;
    private const float fMaxDealtTime = 0.013333f;

    /// <summary>
    /// True while the pointer is over a UI element, read from the EventSystem once per LateUpdate.
    /// </summary>
    private bool bIsOverGUI;


    /// <summary>
    /// Hides every tooltip that is not already hidden.
    /// </summary>
    private void HideAllToolTips()
    {
        bool bLog = false;
        foreach (ToolTip T in aToolTip)
        {
            if (!T.bHidden) { T.Hide(); bLog = true; }
        }
    }


    /// <summary>
    /// Must run before the first LateUpdate. It stores the world references, sets up the vehicle
    /// and plane cursors with their cursor types, derives the file names from _name, creates the
    /// silent service and all six phase objects bound to this map, and starts with the screenshot
    /// overlay hidden.
    /// </summary>
    public void init(string _name, World _world)
    {
        world = _world;
        GameUI = world.GameUI;
        MapStraHexCursor = world.MapStraHexCursor;
        MapStraHexCursor.Init(world, Types.MapStraHexCurserType.Vehicle);

        MapPlaneCursor = world.MapPlaneCursor;
        MapPlaneCursor.InitPlane(world, Types.MapStraHexCurserType.Plane);

        m_sName = _name;
        m_sTerrainFileName = m_sName + ".txt";
        m_sLOSFileName = m_sName + "LOS.txt";
        m_sResourceFileName = m_sName;
        m_HexFieldStra = world.HexFieldStra;

        this.silentService = new SilentService(world, this);

        this.RallyPhase = new RallyPhase(world, this);
        this.RoutPhase = new RoutPhase(this.world, this);
        this.DefensiveFirePhase = new DefensiveFirePhase(this.world, this);
        this.AdvancePhase = new AdvancePhase(this.world, this);
        this.CloseCombatPhase = new CloseCombatPhase(world, this);
        this.EndTurnPhase = new EndTurnPhase(this.world, this);

        TakePhotoImage.gameObject.SetActive(false);
        bPrepareForScreenShot = false;
    }

    /// <summary>
    /// Recomputes fire ability on the whole map. Every hex's area info is reset first, and only
    /// then does each allied and then each axis counter ask its own hex to adjust it; neutral
    /// counters are not adjusted.
    /// </summary>
    public void AdjustAllCounters()
    {

        foreach (Hex h in world.HexFieldStra.getAllHex(true))
        {
            h.ResetAreaInfo();
        }

        foreach (Counter C in world.aAlliedCounters)
        {
            C.actualCounterHex.AdjustCanFire(C);
        }
        foreach (Counter C in world.aAxisCounters)
        {
            C.actualCounterHex.AdjustCanFire(C);
        }
    }

    /// <summary>
    /// Turns the gun of every allied and axis vehicle back to zero. It is called on entering
    /// DefensiveFirePhase and AdvancePhase.
    /// </summary>
    public void RotateAllGunBarrelsToZero()
    {
        foreach (Counter C in world.aAlliedCounters)
        {
            if (C.bIsVehicle)
            {
                C.pTank.RotateGunToZero();
            }
        }
        foreach (Counter C in world.aAxisCounters)
        {
            if (C.bIsVehicle)
            {
                C.pTank.RotateGunToZero();
            }
        }
    }


    public Types.Phase Phase { get { return m_Phase; } }
    /// <summary>
    /// Sets the phase directly, without starting or ending any phase service and without touching
    /// the GUI.
    /// </summary>
    public void SetToPhaseEndTurnPhase()
    {
        m_Phase = Types.Phase.EndTurnPhase;
    }
    public void SetToPhaseUndefined()
    {
        m_Phase = Types.Phase.Undefinde;
    }



    /// <summary>
    /// Phase name used in the debug log lines.
    /// </summary>
    public string sPhase { get { return m_Phase.ToString(); } }


    /// <summary>
    /// The phase is set to Rally and a phase request is made right away. So the first phase that
    /// actually runs, once LateUpdate carries out the request, is PrepMovementPhase; the Rally
    /// service is not started here.
    /// </summary>
    public void StartTheScenario(bool _bContinueAfterVictory)
    {

        m_Phase = Types.Phase.RallyPhase;
        m_bContinueAfterVictory = _bContinueAfterVictory;

        world.activePlayer.StartScenario();
        world.non_activePlayer.StartScenario();


        // Neutral counters that are not KIA'd refit here, because they belong to neither player's
        // StartScenario.
        foreach (Counter _C in world.aNeutralCounters)
        {
            if (!_C.bIsKIAed) _C.RefitAtStartOfTurn(false);
        }

        AdjustAllCounters();

        if (world.bDebugLoad) Debug.Log("StartTheScenario " + m_bContinueAfterVictory.ToString());
        ProceedToNextPhase("StartTheScenario");

        // Runs after the request, so the resign tool ends up off when a scenario is continued
        // after victory.
        if (m_bContinueAfterVictory) GameUI.SetResignToolOnOff(false);


    }

    /// <summary>
    /// Handles the next-phase button for a human player. It returns false without changing anything
    /// if a request is already pending or if the active player is CPU or network. It also returns
    /// false while any counter is still moving.
    /// </summary>
    public bool startNextPhaseFromGUI()
    {
        if (m_bProceedingPhaseByGUI)
        {
            if (world.bIsMe) Debug.Log("m_bProceedingPhaseByGUI true in startNextPhaseFromGUI");
            return false;
        }
        if (world.activePlayer.bCPU || world.activePlayer.bNetwork)
        {
            Debug.Log("world.activePlayer.bCPU in startNextPhaseFromGUI");
            silentService.FrontManager.TestFronts(" Service Stopped ");
            return false;
        }

        bool bStillMoving = false;
        // Every counter is checked rather than stopping at the first match, so all moving infantry
        // are told to stop in one call and a later click can succeed.
        foreach (Counter C in world.aCounterList)
        {
            if (C.bMoving)
            {
                Debug.Log(C.sDebugName + " is moving in startNextPhaseFromGUI");
                if (C.bIsInfantry) C.pInfantry.StopSoldiers();
                bStillMoving = true;
            }
        }
        if (bStillMoving) return false;

        // Fog is hidden and the sound played before the request, so they happen even though the
        // phase itself changes a few frames later.
        world.activeCounter.HideAllFog();
        GameUI.AudioPlayNextPhase();


        ProceedToNextPhase("startNextPhaseFromGUI");
        return true;

    }

    /// <summary>
    /// Arms the end-of-scenario sequence. From here LateUpdate waits one second, then waits until
    /// no VP bubbles remain, then closes the background UI, and calls StartVictoryDialog once that
    /// reports done.
    /// </summary>
    public void StartSecnarioEndSequence(bool _bIsVictory, bool _bIsResign)
    {
        m_fWaitTime_ScenarioEndSequence = 1.00f;
        m_bIsVictory = _bIsVictory;
        m_bIsResign = _bIsResign;
        m_bOnScenarioEndSequence = true;
        m_bClosing = false;

    }

    /// <summary>
    /// For a campaign continuation it loads the next scenario, with a victory or defeat dialog
    /// chosen by the stored result. Otherwise it shows the victory dialog for the current scenario,
    /// stops the campaign and switches the panel. The stored result flags are cleared in both
    /// cases.
    /// </summary>
    private void StartVictoryDialog()
    {
        m_bOnScenarioEndSequence = false;
        m_bClosing = false;

        if (world.ScenarioLoader.bNextScenarioIsContinuation)
        {
            if (m_bIsVictory)
                world.StartLoadingTheScenario(
                    world.ScenarioLoader.sNextScenarioName, false, Types.LoadScenarioDialogType.Victory_and_next_Scenario,
                    Types.ScenarioTypeToLoad.CampaignScenario, world.ScenarioLoader.bFromResource, false);
            else
                world.StartLoadingTheScenario(
                    world.ScenarioLoader.sNextScenarioName, false, Types.LoadScenarioDialogType.Defeat_and_next_Scenario,
                    Types.ScenarioTypeToLoad.CampaignScenario, world.ScenarioLoader.bFromResource, false);
        }
        else
        {
            if (m_bIsVictory)
            {
                GameUI.PanelLoadVictoryDialog.Init(world, Types.LoadScenarioDialogType.Victory_Scenario, world.ScenarioLoader.sScenarioName, m_bIsResign);

            }
            else
            {
                GameUI.PanelLoadVictoryDialog.Init(world, Types.LoadScenarioDialogType.Defeat_Scenario, world.ScenarioLoader.sScenarioName, m_bIsResign);
            }

            world.CampaignLoader.StopCampaign();
            GameUI.changePanelTo(GameUI.PanelLoadVictoryDialogImage);
        }

        m_bIsVictory = false;
        m_bIsResign = false;
    }


    /// <summary>
    /// Closes a half turn and returns false only when the scenario-end sequence was started.
    /// Counter cleanup and dead-soldier handling always run. Tutorials skip the whole victory and
    /// turn block, including AdvanceTurn.
    /// </summary>
    public bool ProceedToNextHalfTurn(bool byEndPhase)
    {
        float fHumanSuperityRatio = 0;

        bool bThereWasNoVictoryOrDefeat = true;

        if (world.activeCounter.bHasActives) world.activeCounter.DeActivateAll();

        // Victory locations count down only while PlayerA is active, after turn 0, in a started
        // game, so this runs once per full turn.
        if (world.PlayerA.bActive && world.nAktuelTurn > 0 && world.bStarted) world.CountDownVictoryLocations();

        foreach (Counter C in world.aCounterList)
        {
            C.EndTurnCleanUp();
        }

        world.handelDeadSoldiers();

        if (!(world.ScenarioLoader.bIsTutorial))
        {
            // In a campaign continuation the result is only acted on when byEndPhase is true. The
            // turn advances only when no end was started and PlayerA is active.
            if (world.ScenarioLoader.bNextScenarioIsContinuation)
            {
                bool bIsVictory = false;
                bool bIsResign = false;


                if (bIsVictoryOrDefeat(ref bIsVictory, ref bIsResign, ref fHumanSuperityRatio) && byEndPhase)
                {
                    StartSecnarioEndSequence(bIsVictory, bIsResign);
                    bThereWasNoVictoryOrDefeat = false;
                }


                else if (world.PlayerA.bActive)
                {
                    world.AdvanceTurn();
                    if (world.bDebugPhases) Debug.Log("ProceedToNextHalfTurn " + sPhase + " No DefeatOrResign " + world.activePlayer.sName);


                    int Anzahl = world.aAlliedCounters.Count + world.aAxisCounters.Count + world.aNeutralCounters.Count; ;
                    Debug.Log(" Turn " + world.nAktuelTurn.ToString() + " (" +
                        Anzahl.ToString() + ") Allied:" + world.aAlliedCounters.Count.ToString() +
                        " Axis:" + world.aAxisCounters.Count.ToString() +
                        " Neutral:" + world.aNeutralCounters.Count.ToString());
                }
            }
            else
            {
                // Here the check also needs turn > 0 and is ignored once play continues after
                // victory. The turn still advances for PlayerA even if the end sequence was just
                // started.
                if (world.nAktuelTurn > 0 & byEndPhase)
                {
                    bool bIsVictory = false;
                    bool bIsResign = false;
                    if (bIsVictoryOrDefeat(ref bIsVictory, ref bIsResign, ref fHumanSuperityRatio) && !m_bContinueAfterVictory)
                    {
                        StartSecnarioEndSequence(bIsVictory, bIsResign);
                        bThereWasNoVictoryOrDefeat = false;
                    }
                }
                if (world.PlayerA.bActive) world.AdvanceTurn();
                if (world.bDebugPhases)
                {
                    Debug.Log("ProceedToNextHalfTurn " + sPhase + " No DefeatOrResign " + world.activePlayer.sName);
                    int Anzahl = world.aAlliedCounters.Count + world.aAxisCounters.Count + world.aNeutralCounters.Count; ;
                    Debug.Log(" Turn " + world.nAktuelTurn.ToString() + " (" +
                        Anzahl.ToString() + ") Allied:" + world.aAlliedCounters.Count.ToString() +
                        " Axis:" + world.aAxisCounters.Count.ToString() +
                        " Neutral:" + world.aNeutralCounters.Count.ToString() + " " + world.ScenarioLoader.sScenarioName + " " + world.CheckAllSoldiers()
                      );
                }
            }
        }

        // The resign tool is only managed this way on the human player's half turn. In a defend
        // scenario the game resigns by itself once no defend location is left that holds VP, is
        // not an exit arrow and is not held by the CPU.
        if (bThereWasNoVictoryOrDefeat && world.nAktuelTurn > 0 && world.bStarted && world.getHumanPlayer().bActive)
        {

            if (world.ScenarioLoader.bDefend)
            {
                bool bNoDefendHexesleft = true;
                if (world.bDebugPhases) Debug.Log("Check ressign");
                foreach (VictoryLocation V in world.flagSymbols.aVictoryLocation)
                {
                    // For example, with two defend locations, one at 0 VP and one at 3 VP but
                    // occupied by the CPU, none qualifies, so ButtonResignClick is called.
                    if (V.bDefend && V.nVictoryPoints > 0 && !V.bIsExitArrow && !V.bIsCPUOccupied())
                    {
                        bNoDefendHexesleft = false;
                    }
                }
                if (bNoDefendHexesleft) GameUI.ButtonResignClick();
                else GameUI.SetResignToolOnOff(true);
            }

        }
        else
        {
            GameUI.SetResignToolOnOff(true);
        }

        return bThereWasNoVictoryOrDefeat;
    }

    private void CheckResignTool()
    {
    }

    /// <summary>
    /// Returns true when the scenario has ended, and writes the result to _bIsVictory (and to
    /// _bIsResign when the CPU gives up). _bIsVictory is only written on true results, so callers
    /// pass it in as false. It always returns false during RallyPhase and in Mixed mode.
    /// </summary>
    public bool bIsVictoryOrDefeat(ref bool _bIsVictory, ref bool _bIsResign, ref float fHumanSuperityRatio)
    {
        fHumanSuperityRatio = 0;
        if (m_Phase != Types.Phase.RallyPhase)
        {



            gamePlayer humanPlayer = world.getHumanPlayer();
            // Sum of the human counters' victory CVPs under the scenario's exit VP type. For
            // example, counters worth 2, 0 and 3 give 5; at 0 the human side has lost.
            int nCVP_left4HumanCounters = 0;
            foreach (Counter c in humanPlayer.aCounters)
            {
                nCVP_left4HumanCounters += c.nCalc_nCVPs_ForVictory(world.ScenarioLoader.ExitVictoryPointType);
            }

            switch (world.ScenarioLoader.nFightForVictoryMode)
            {
                case Types.FightForVictoryMode.Mixed:
                    break;
                case Types.FightForVictoryMode.FightForVP:
                    if (world.nAktuelTurn > 0)
                    {
                        // When attacking, the first call only fills fHumanSuperityRatio. Then any
                        // non-defend, non-exit location that has fallen to 0 VP ends the game in
                        // defeat.
                        if (!world.ScenarioLoader.bDefend)
                        {
                            bool bDummyResign = false;
                            silentService.CheckForDefeatOrResign(ref bDummyResign, ref fHumanSuperityRatio);
                            foreach (VictoryLocation V in world.flagSymbols.aVictoryLocation)
                            {
                                if (!V.bDefend && V.nVictoryPoints == 0 && !V.bIsExitArrow)
                                {
                                    _bIsVictory = false;
                                    if (world.bDebugVictory) Debug.Log(sPhase + " Defeat by VPL=0 " + world.activePlayer.sName);
                                    return true;
                                }
                            }

                        }
                        else
                        {
                            // When defending, the game ends in victory once no non-exit defend
                            // location with VP remains.
                            bool bAtLeast1DefendHexWihtVP = false;
                            foreach (VictoryLocation V in world.flagSymbols.aVictoryLocation)
                            {
                                if (V.bDefend && V.nVictoryPoints > 0 && !V.bIsExitArrow)
                                {
                                    bAtLeast1DefendHexWihtVP = true;
                                }
                            }
                            if (!bAtLeast1DefendHexWihtVP)
                            {
                                _bIsVictory = true;
                                if (world.bDebugVictory) Debug.Log(sPhase + " Defeat by VPL=0 " + world.activePlayer.sName);
                                return true;
                            }
                        }

                        if (nCVP_left4HumanCounters == 0)
                        {
                            _bIsVictory = false;
                            if (world.bDebugVictory) Debug.Log(sPhase + " Defeat by no units " + world.activePlayer.sName);
                            return true;
                        }
                        // The later call decides the result: if the CPU side gives up, the human
                        // wins, and _bIsResign carries the service's flag.
                        if (silentService.CheckForDefeatOrResign(ref _bIsResign, ref fHumanSuperityRatio))
                        {
                            if (world.bDebugVictory) Debug.Log(sPhase + " Victory by she gave up" + world.activePlayer.sName);
                            _bIsVictory = true;
                            return true;
                        }


                    }
                    break;
                case Types.FightForVictoryMode.BreakThrough:

                    if (world.nAktuelTurn > 0)
                    {

                        if (world.bDebugVictory) Debug.Log("To Exit " + GameUI.nTurnsToExit + " Turn " + world.nAktuelTurn.ToString() + " " + sPhase + "   " + world.activePlayer.sName);
                        // The game must end when the exit deadline is reached. For example, with
                        // nTurnsToExit 8 on turn 8, 8 - 8 = 0 ends it: 12 exit points against a
                        // goal of 10 is a victory, and 9 would be a defeat.
                        if (GameUI.nTurnsToExit - world.nAktuelTurn <= 0)
                        {
                            if (world.nPlayer_ExitPoints >= GameUI.nCVPToExit)
                            {
                                if (world.bDebugVictory) Debug.Log("Must End Now and Victory");
                                _bIsVictory = true;
                            }
                            else
                            {
                                if (world.bDebugVictory) Debug.Log("Must End Now and Defeat");
                                _bIsVictory = false;
                            }
                            return true;
                        }

                        // Reaching the exit goal before the deadline wins at once.
                        if (world.nPlayer_ExitPoints >= GameUI.nCVPToExit)
                        {
                            if (world.bDebugVictory) Debug.Log("Exited enough VP Earlier then End Now");
                            _bIsVictory = true;
                            return true;
                        }
                        else
                        {
                            if (world.bDebugVictory) Debug.Log("Not enough VP Exited");
                        }


                        if (nCVP_left4HumanCounters == 0)
                        {
                            _bIsVictory = false;
                            if (world.bDebugVictory) Debug.Log(sPhase + " Defeat by no Player units " + world.activePlayer.sName);
                            return true;
                        }
                        if (silentService.CheckForDefeatOrResign(ref _bIsResign, ref fHumanSuperityRatio))
                        {
                            if (world.bDebugVictory) Debug.Log(sPhase + " Victory by she gave up" + world.activePlayer.sName);
                            _bIsVictory = true;
                            return true;
                        }
                    }
                    break;
            }
        }
        return false;
    }

    public bool bContinueAfterVictory { get { return m_bContinueAfterVictory; } }

    /// <summary>
    /// Sets the flag that stops the non-campaign end check from firing again, then resumes with a
    /// normal phase request.
    /// </summary>
    public void ContinueAfterVictory()
    {
        m_bContinueAfterVictory = true;
        ProceedToNextPhase("ContinueAfterVictory");
    }


    /// <summary>
    /// Queues a phase change that LateUpdate carries out after the delay. The reinforcement arrow
    /// and the fire forecast are hidden even when the request is rejected. The next phase is worked
    /// out here only to update the GUI; m_Phase itself is not changed here.
    /// </summary>
    public void ProceedToNextPhase(string sSource)
    {
        HideReinfArrow();
        world.HideAllFireForCast();
        if (m_bProceedingPhaseByGUI) return;
        m_bProceedingPhaseByGUI = true;
        m_bProceedToNextPhase = true;
        m_fWaitTime_NextPhase = fMaxWaitTime_NextPhase;
        m_sNextPhaseSource = sSource;

        Types.Phase NextPhase = Types.Phase.Undefinde;
        switch (m_Phase)
        {
            case Types.Phase.RallyPhase: NextPhase = Types.Phase.PrepMovementPhase; break;
            case Types.Phase.PrepMovementPhase: NextPhase = Types.Phase.DefensiveFirePhase; break;
            case Types.Phase.DefensiveFirePhase: NextPhase = Types.Phase.RoutPhase; break;
            case Types.Phase.RoutPhase: NextPhase = Types.Phase.AdvancePhase; break;
            case Types.Phase.AdvancePhase: NextPhase = Types.Phase.CloseCombatPhase; break;
            case Types.Phase.CloseCombatPhase: NextPhase = Types.Phase.EndTurnPhase; break;
            case Types.Phase.EndTurnPhase: NextPhase = Types.Phase.RallyPhase; break;
            // From Undefinde the next phase stays Undefinde, and that value is what the GUI
            // receives.
            case Types.Phase.Undefinde: break;
        }

        GameUI.SetProgressbarToZero();
        // No GUI update is done when the next phase is Advance. For DefensiveFirePhase the two
        // bCPU-based flags are passed in the opposite order from all other phases.
        if (NextPhase != Types.Phase.AdvancePhase)
        {
            GameUI.SetPhase(NextPhase);
            if (NextPhase == Types.Phase.DefensiveFirePhase)
                GameUI.ButtonEndTurn.SetPhase(NextPhase, world.activePlayer.bCPU, !world.activePlayer.bCPU);

            else
                GameUI.ButtonEndTurn.SetPhase(NextPhase, !world.activePlayer.bCPU, world.activePlayer.bCPU);
        }
    }




    /// <summary>
    /// Carries out the queued change. It first clears the pending flags and the active hex markers,
    /// runs the control and consistency checks, and turns the tools off. Then it moves m_Phase one
    /// step and starts that phase's service. Finally it turns the tools back on for a human player
    /// in the phases that allow them.
    /// </summary>
    public void ExecuteProceedToNextPhase(string sSource)
    {

        m_bProceedToNextPhase = false;
        bool bAdvancing = world.bHasResultFlyer;

        if (m_bProceedingPhaseByGUI) m_bProceedingPhaseByGUI = false;

        Types.Phase oldPhase = this.Phase;

        world.ActiveHex.Hide("ExecuteProceedToNextPhase");
        world.ActiveTargetHex.Hide("ExecuteProceedToNextPhase");
        world.CheckControl();
        world.Test_Counter_and_Hexfield();
        DisableTools();
        MapStraHexCursor.Hide();

        if (world.bDebugPhases) Debug.Log("ExecuteProceedToNextPhase " + sSource + " " + sPhase + " " + world.activePlayer.sName);

        switch (m_Phase)
        {
            case Types.Phase.RallyPhase:
                m_Phase = Types.Phase.PrepMovementPhase;
                // Entering PrepMovement: the CPU's turn is started through the silent service, and
                // a human's turn is autosaved, but only if a human player exists.
                if (world.activePlayer.bCPU)
                {
                    silentService.StartService();
                }
                else
                {
                    if (world.getHumanPlayer() != null)
                        world.ScenarioLoader.AutoSaveGame(m_bContinueAfterVictory);
                    else Debug.Log("NOT Saved Game " + sSource);
                }
                break;
            case Types.Phase.PrepMovementPhase:
                m_Phase = Types.Phase.DefensiveFirePhase;
                RotateAllGunBarrelsToZero();
                DefensiveFirePhase.StartService();
                if (world.activePlayer.bCPU)
                {
                    silentService.StartService();
                }
                break;
            // The DefensiveFire service is ended before Rout starts, so the two never run
            // together.
            case Types.Phase.DefensiveFirePhase:
                DefensiveFirePhase.EndService();
                m_Phase = this.m_Phase = Types.Phase.RoutPhase;
                RoutPhase.StartService();
                break;
            case Types.Phase.RoutPhase:
                RotateAllGunBarrelsToZero();
                m_Phase = Types.Phase.AdvancePhase;
                AdvancePhase.StartService();
                break;

            case Types.Phase.AdvancePhase:
                // m_Phase is already CloseCombatPhase while AdvancePhase.EndService runs.
                m_Phase = Types.Phase.CloseCombatPhase;

                AdvancePhase.EndService();

                CloseCombatPhase.StartService();
                break;
            case Types.Phase.CloseCombatPhase:
                m_Phase = Types.Phase.EndTurnPhase;
                EndTurnPhase.StartService();
                break;
            case Types.Phase.EndTurnPhase:
                m_Phase = Types.Phase.RallyPhase;
                RallyPhase.StartService();
                break;
            case Types.Phase.Undefinde:
                break;
        }


        world.StopAllInfantrySounds();

        // DisableTools ran above, so the tools and resign button stay off in Rally, Rout,
        // CloseCombat and EndTurn, and also whenever the active player is not human.
        switch (m_Phase)
        {
            case Types.Phase.PrepMovementPhase:
                if (world.activePlayer.bHuman)
                {
                    EnableTools();
                }

                // Reinforcements are set up at the start of each PrepMovementPhase, whoever the
                // active player is.
                world.ScenarioLoader.SetupReinforcements();
                break;

            case Types.Phase.DefensiveFirePhase:
                if (world.activePlayer.bHuman)
                {
                    EnableTools();
                }
                break;
            case Types.Phase.AdvancePhase:
                if (world.activePlayer.bHuman)
                {
                    EnableTools();
                }
                break;
            case Types.Phase.Undefinde:
                break;
            case Types.Phase.RallyPhase:
                break;
            case Types.Phase.CloseCombatPhase:
                break;
            case Types.Phase.EndTurnPhase:
                break;
        }

        GameUI.FireResultDescription.ResetAtStartOfPhase(m_Phase, world.activePlayer.bCPU);

        if (world.bDebugPhases) Debug.Log("ProNextPhase " + sSource + " > " + sPhase + " " + world.activePlayer.sName);

    }




    /// <summary>
    /// Each call moves one step through allOn, RoofOff, SecondLevelOff, FirstLevelOff and back to
    /// allOn; any other value stays unchanged. For example, three calls from allOn end at
    /// FirstLevelOff. Buildings and decorations are adjusted first, then the counters on upper
    /// levels are shown or hidden.
    /// </summary>
    public void AdvanceBuildingLevelState(MapLoader mapLoader)
    {
        switch (eBuildingLevelState)
        {
            case Types.BuildingLevelState.allOn: eBuildingLevelState = Types.BuildingLevelState.RoofOff; break;
            case Types.BuildingLevelState.RoofOff: eBuildingLevelState = Types.BuildingLevelState.SecondLevelOff; break;
            case Types.BuildingLevelState.SecondLevelOff: eBuildingLevelState = Types.BuildingLevelState.FirstLevelOff; break;
            case Types.BuildingLevelState.FirstLevelOff: eBuildingLevelState = Types.BuildingLevelState.allOn; break;
            default: break;
        }

        foreach (Building B in mapLoader.aBuildings)
        {
            B.Adjust(eBuildingLevelState, MapStraHexCursor.HexCursorActionType);
        }
        foreach (Deko B in mapLoader.aDekos)
        {
            B.Adjust(eBuildingLevelState);
        }

        // allOn and RoofOff show the counters on both levels, SecondLevelOff hides the
        // second-level ones, and FirstLevelOff hides both.
        switch (eBuildingLevelState)
        {
            case Types.BuildingLevelState.allOn:

                foreach (Hex h in m_HexFieldStra.aFirstLevelHex)
                {
                    h.ShowCounter_for_BuildingState();
                }
                foreach (Hex h in m_HexFieldStra.aSecondLevelHex)
                {
                    h.ShowCounter_for_BuildingState();
                }
                break;
            case Types.BuildingLevelState.RoofOff:
                foreach (Hex h in m_HexFieldStra.aFirstLevelHex)
                {
                    h.ShowCounter_for_BuildingState();
                }
                foreach (Hex h in m_HexFieldStra.aSecondLevelHex)
                {
                    h.ShowCounter_for_BuildingState();
                }
                break;
            case Types.BuildingLevelState.SecondLevelOff:
                foreach (Hex h in m_HexFieldStra.aFirstLevelHex)
                {
                    h.ShowCounter_for_BuildingState();
                }
                foreach (Hex h in m_HexFieldStra.aSecondLevelHex)
                {
                    h.HideCounter_for_BuildingState();
                }
                break;
            case Types.BuildingLevelState.FirstLevelOff:
                foreach (Hex h in m_HexFieldStra.aFirstLevelHex)
                {
                    h.HideCounter_for_BuildingState();
                }
                foreach (Hex h in m_HexFieldStra.aSecondLevelHex)
                {
                    h.HideCounter_for_BuildingState();
                }
                break;
        }

    }

    /// <summary>
    /// Parses "col_row", so "12_7" gives the hex at column 12, row 7. Parts after the second one
    /// are ignored, and the string needs at least one underscore for Lines[1] to exist.
    /// </summary>
    private Hex getHexFromMapValues(string sMapValue)
    {
        string[] Lines = sMapValue.Split('_');
        int col = Functions.StringToInt(Lines[0]);
        int row = Functions.StringToInt(Lines[1]);
        return m_HexFieldStra.getHex(col, row);
    }




    public bool bLOSToolOn { get { return m_bLOSToolOn; } }

    public bool bCanActivateLOS_Tool()
    {
        return !bLOSTollIsDisabled;
    }

    /// <summary>
    /// Sets the disabled flag and closes an open LOS tool through Switch_LOS_Tool, since that
    /// method only toggles. It then turns off the LOS, resign, help and VP-goal buttons. The plane
    /// tool is left alone.
    /// </summary>
    public void DisableTools()
    {
        bLOSTollIsDisabled = true;

        if (m_bLOSToolOn) Switch_LOS_Tool();

        world.GameUI.DisableLOSTool();
        world.GameUI.SetResignToolOnOff(false);
        world.GameUI.DisableHelpAndVPGoal();

        hLOS_ToolHex = null;
    }

    public void EnableTools()
    {
        bLOSTollIsDisabled = false;
        world.GameUI.EnableLOSTool();
        world.GameUI.SetResignToolOnOff(true);
        world.GameUI.EnableHelpAndVPGoal();
    }


    /// <summary>
    /// Toggles the LOS tool. Clearing hLOS_ToolHex makes the first hover after turning it on place
    /// the marker; until then all level renderers stay off. Active counters are deselected and the
    /// reinforcement arrow hidden in both directions.
    /// </summary>
    public void Switch_LOS_Tool()
    {
        hLOS_ToolHex = null;
        m_bLOSToolOn = !m_bLOSToolOn;
        world.activeCounter.DeActivateAll();
        MapStraHexCursor.Hide();





        if (m_bLOSToolOn)
        {
            LOSTool_Image.enabled = true;
            LOSToolHex.SetActive(true);
            LOSToolHex_Level_1.enabled = false;
            LOSToolHex_Level_2.enabled = false;
            LOSToolHex_Level_3.enabled = false;
        }
        else
        {
            LOSTool_Image.enabled = false;
            LOSToolHex.SetActive(false);
        }
        HideReinfArrow();
    }

    /// <summary>
    /// Called every frame from LateUpdate while the tool is on. A left press or right release turns
    /// the tool off through the GUI handler. Otherwise the marker only moves when the hovered hex
    /// changes.
    /// </summary>
    private void ShowLOSToolHex(Hex h)
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(1))
        {
            GameUI.Button_LOSTool_Off_Click();
            return;
        }
        if (h == null) return;

        if (h == hLOS_ToolHex && hLOS_ToolHex != null) return;
        // While the camera is moving, hLOS_ToolHex is not updated, so the same hex is drawn on the
        // next still frame.
        if (world.StrategyCam.bIsMoving) return;
        hLOS_ToolHex = h;
        Hex _hGround = hLOS_ToolHex.GroundHex();
        LOSToolHex.transform.position = _hGround.getCenter();
        // The level comes from the hovered hex, but the position comes from its ground hex. Levels
        // other than 0 to 2 keep the previous renderer state.
        switch (hLOS_ToolHex.m_StoryLevel)
        {
            case 0:
                LOSToolHex_Level_1.enabled = true;
                LOSToolHex_Level_2.enabled = false;
                LOSToolHex_Level_3.enabled = false;
                break;
            case 1:
                LOSToolHex_Level_1.enabled = false;
                LOSToolHex_Level_2.enabled = true;
                LOSToolHex_Level_3.enabled = false;
                break;
            case 2:
                LOSToolHex_Level_1.enabled = false;
                LOSToolHex_Level_2.enabled = false;
                LOSToolHex_Level_3.enabled = true;
                break;

        }
        hLOS_ToolHex.ShowLOSHex(world);
    }

    // PlaneToolOn
    public bool bPlaneToolOn { get { return m_bPlaneToolOn; } }

    public bool bCanActivatePlane_Tool()
    {
        return !bPlaneTollIsDisabled;
    }

    /// <summary>
    /// Same pattern as DisableTools, but for the plane tool only.
    /// </summary>
    public void DisablePlaneTool()
    {
        bPlaneTollIsDisabled = true;

        if (m_bPlaneToolOn) Switch_Plane_Tool();

        world.GameUI.DisablePlaneTool();
        hPlane_ToolHex = null;
    }

    public void EnablePlaneTool()
    {
        bPlaneTollIsDisabled = false;
        world.GameUI.EnablePlaneTool();
    }


    /// <summary>
    /// Toggles the plane tool. On turning off it also hides the reinforcement arrow and the plane
    /// cursor; on turning on, the level renderers wait for the first hover.
    /// </summary>
    public void Switch_Plane_Tool()
    {
        hPlane_ToolHex = null;
        m_bPlaneToolOn = !m_bPlaneToolOn;
        world.activeCounter.DeActivateAll();
        MapPlaneCursor.Hide();


        if (m_bPlaneToolOn)
        {
            PlaneTool_Image.enabled = true;
            PlaneToolHex.SetActive(true);
            PlaneToolHex_Level_1.enabled = false;
            PlaneToolHex_Level_2.enabled = false;
            PlaneToolHex_Level_3.enabled = false;
        }
        else
        {
            PlaneTool_Image.enabled = false;
            PlaneToolHex.SetActive(false);
            MapPlaneCursor.Hide();

        }
        HideReinfArrow();
    }

    /// <summary>
    /// Ends the flying state set in ShowPlaneToolHex. Until it is called, LateUpdate does nothing
    /// at all, not even keyboard input.
    /// </summary>
    public void SetPlaneIsFlyingOff()
    {
        bPlaneIsFlying = false;
    }

    /// <summary>
    /// Per-frame plane targeting. A right release turns the tool off, and a null hex hides the
    /// cursor. Otherwise the hex is reduced to its ground hex and the direction read from the
    /// highlighted cursor. A left press either launches the plane or shows the forecast, and turns
    /// the tool off either way.
    /// </summary>
    private void ShowPlaneToolHex(Hex h)
    {

        if (Input.GetMouseButtonUp(1))
        {
            GameUI.ToolTip.Hide();
            GameUI.Button_PlaneTool_Off_Click();
            return;
        }
        if (h == null)
        {
            MapPlaneCursor.Hide();
            return;
        }

        h = h.GroundHex();
        ray_Hex = Camera.main.ScreenPointToRay(Input.mousePosition);

        // This dragon raycast reaches 1300 units, while the ones in LateUpdate reach 1600.
        if (Physics.Raycast(ray_Hex, out hit_Dragon, 1300, world.DragonLayerMask))
        {
            MapPlaneCursor.HighLightDragon(hit_Dragon);

        }
        int _nPlaneDirection = MapPlaneCursor.get_nHighlightedDirection();
        bool bPlaneFlyPossible = world.CheckPlaneCanFly(h, _nPlaneDirection);

        if (Input.GetMouseButtonDown(0))
        {
            if (bPlaneFlyPossible)
            {
                bPlaneIsFlying = true;
                world.StartPlane(h, _nPlaneDirection);

            }
            else
            {
                // A launch that is not possible shows the forecast for the stored hex and
                // direction from the last hover, not for this frame's values.
                world.ShowPlaneForCast(bPlaneFlyPossible, hPlane_ToolHex, nPlaneDirection);
            }

            GameUI.Button_PlaneTool_Off_Click();
            return;
        }

        // The cursor and forecast are only redrawn when the hex or the direction has changed since
        // the last frame.
        if (h == hPlane_ToolHex && hPlane_ToolHex != null && _nPlaneDirection == nPlaneDirection) return;
        nPlaneDirection = _nPlaneDirection;
        hPlane_ToolHex = h;
        MapPlaneCursor.setNewHex(hPlane_ToolHex);
        MapPlaneCursor.Show();



        Hex _hGround = hPlane_ToolHex.GroundHex();
        PlaneToolHex.transform.position = _hGround.getCenter();
        switch (hPlane_ToolHex.m_StoryLevel)
        {
            case 0:
                PlaneToolHex_Level_1.enabled = true;
                PlaneToolHex_Level_2.enabled = false;
                PlaneToolHex_Level_3.enabled = false;
                break;
            case 1:
                PlaneToolHex_Level_1.enabled = false;
                PlaneToolHex_Level_2.enabled = true;
                PlaneToolHex_Level_3.enabled = false;
                break;
            case 2:
                PlaneToolHex_Level_1.enabled = false;
                PlaneToolHex_Level_2.enabled = false;
                PlaneToolHex_Level_3.enabled = true;
                break;

        }

        world.ShowPlaneForCast(bPlaneFlyPossible, hPlane_ToolHex, nPlaneDirection);
    }



    /// <summary>
    /// Removes the highlight from both arrows, hides the active one, and closes the reinforcement
    /// panel. The GameUI check lets this run before init has assigned it.
    /// </summary>
    public void HideReinfArrow()
    {
        if (OldReinfArrow != null) { OldReinfArrow.HighLight_Off(); }
        if (ReinfArrow != null) { ReinfArrow.HighLight_Off(); ReinfArrow.HideActive(); }
        if (GameUI) GameUI.PanelReinforcements.Hide();
        OldReinfArrow = null;
        ReinfArrow = null;
    }

    /// <summary>
    /// Unity focus callback. While unfocused, LateUpdate skips keyboard input and hex raycasting.
    /// </summary>
    void OnApplicationFocus(bool _hasFocus)
    {
        bHasFocus = _hasFocus;
    }

    private bool bHasFocus = true;

    /// <summary>
    /// Makes the next frame treat the hovered hex as new.
    /// </summary>
    public void ResetLasthex() { lastHex = null; }

    /// <summary>
    /// Sets the frame throttle. The overload without arguments restores the default fMaxDealtTime.
    /// </summary>
    public void SetDealtime(float f) { m_fDealtimeTime = f; }

    public void SetDealtime() { m_fDealtimeTime = fMaxDealtTime; }


    /// <summary>
    /// Main per-frame loop. It handles keys, the pending phase change, the end sequence and the
    /// throttle first. Then it picks the hovered hex, serves reinforcement arrows and tools, and
    /// passes the frame to the current phase object or the CPU service. Only PrepMovement,
    /// DefensiveFire, and Advance after its work is done reach the human click and hover handling
    /// at the end.
    /// </summary>
    void LateUpdate()
    {
        if (bPlaneIsFlying) return;

        if (!world.bStarted) return;
        if (world.activeCounter.bBusyOnDescription) { Debug.Log(" bBusyOnDescription "); return; }


        if (bHasFocus)
        {
            if (Input.GetKeyUp(KeyCode.KeypadPlus)) world.StrategyCam.PlusKeyZoomSpeed();
            else if (Input.GetKeyUp(KeyCode.KeypadMinus)) world.StrategyCam.MinusKeyZoomSpeed();



            if (Input.GetKeyUp(KeyCode.P) && world.bIsDeveloper)
            {
                world.activeCounter.Panik();
            }



            if (Input.GetKeyUp(KeyCode.M) && !world.bDialogOn && world.bIsDeveloper)
            {
                if (world.GameUI.gameObject.activeSelf)
                {
                    world.GameUI.gameObject.SetActive(false);
                    LOSToolHex.SetActive(false);

                }
                else world.GameUI.gameObject.SetActive(true);
            }

            if (Input.GetKeyUp(KeyCode.I) && world.bIsMe)
            {
                world.activeCounter.SetExtraDice();
            }
            if (Input.GetKeyUp(KeyCode.U) && world.bIsMe)
            {
                world.activeCounter.SetExtraHighDice();
            }
            if (Input.GetKeyUp(KeyCode.F))
            {
                GameUI.LosToolOnOff();
            }
            // Tab, Escape and F1 form one else-if chain, so at most one of them is handled per
            // frame.
            if (Input.GetKeyUp(KeyCode.Tab)) GameUI.ButtonBuildingState();
            else if (Input.GetKeyUp(KeyCode.Escape))
            {

                // Escape cancels in order of priority: first a prepared screenshot, then any
                // active selection, and only then does it open the exit panel.
                if (bPrepareForScreenShot)
                {
                    bPrepareForScreenShot = false;
                    TakePhotoImage.gameObject.SetActive(false);
                }
                else if (world.activeCounter.bHasActives)
                {
                    world.activeCounter.DeActivateAll();
                    MapStraHexCursor.Hide();
                }
                else
                {
                    if (world.bStarted && !world.bDialogOn) GameUI.ShowPanelButtonExitDuringGame();
                }
            }

            else if (Input.GetKeyUp(KeyCode.F1) && !world.bDialogOn) { HideAllToolTips(); GameUI.ButtonHelpTool_Click(); }


            // These shortcuts need a started game with no dialog open, and only the first matching
            // key in the chain is handled each frame.
            if (world.bStarted && !world.bDialogOn)
            {
                if (Input.GetKeyUp(KeyCode.B))
                {
                    if (world.bIsMe)
                    {
                        HideAllToolTips();
                        world.StartDiveBomb(h, world.HexFieldStra.centerHex, Types.Nationality.Russian);
                    }
                }
                else if (Input.GetKeyUp(KeyCode.V))
                {
                    if (world.bIsMe)
                    {
                        HideAllToolTips();
                        world.StartStrafingRun(h, 0);
                    }
                }
                else if (Input.GetKeyUp(KeyCode.H))
                {
                    HideAllToolTips();

                    // The first H shows the framing overlay; the second starts the capture
                    // coroutine, which hides the overlay before reading pixels.
                    if (!bPrepareForScreenShot)
                    {
                        bPrepareForScreenShot = true;
                        TakePhotoImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        bPrepareForScreenShot = false;
                        StartCoroutine(captureScreenshot());
                    }
                }
                else if (Input.GetKeyUp(KeyCode.O))
                {
                    if (world.bIsMe)
                    {
                        silentService.SectorManager.CycleDebgCross();
                    }
                }

                else if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
                {
                    HideAllToolTips();

                    GameUI.ButtonEndTurnClick();
                }
                else if (Input.GetKeyUp(KeyCode.Space))
                {
                    HideAllToolTips();
                    world.GameUI.ToggleCamOnOffClick();
                }
            }

            if (world.bIsMe && Input.GetKeyUp(KeyCode.L))
            {
                world.bShowTacticText = !world.bShowTacticText;
                GameUI.showHexValues(lastHex);
            }
            if (world.bIsDeveloper && Input.GetKeyUp(KeyCode.K))
            {
                world.bShowTactic = !world.bShowTactic;

                if (!world.bShowTactic)
                {
                    GameUI.PanelHexDescription.HideTactic();
                }
                else
                {
                    GameUI.PanelHexDescription.ShowTactic();
                }

                GameUI.showHexValues(lastHex);
            }
            if (Input.GetKeyUp(KeyCode.G))
            {

                // Net effect: when bIsMe, the fire text is toggled, the calculation shown and FPS
                // toggled; otherwise only the FPS display is toggled.
                if (world.bIsMe)
                {
                    world.bShowFireText = !world.bShowFireText;

                    GameUI.showFireCalculation(world.THETable.sDebug);
                    GameUI.ToggleFPS();
                }
                else
                {
                    if (world.bIsMe)
                    {
                        world.bShowFireText = !world.bShowFireText;
                        GameUI.showFireCalculation(world.THETable.sDebug);
                    }
                    GameUI.ToggleFPS();
                }
            }
        }

        // Runs even without focus. While the display container is still being cleared or the delay
        // is still counting down, the frame ends with lastHex cleared. When the delay has run out,
        // the change runs and the frame goes on.
        if (m_bProceedToNextPhase)
        {
            if(world.activeCounter.ClearDisplayContainerAndShowUnanimated()) return;

            if (m_fWaitTime_NextPhase > 0)
            {
                m_fWaitTime_NextPhase -= Time.deltaTime;
                lastHex = null;
                return;
            }
            ExecuteProceedToNextPhase(m_sNextPhaseSource);
        }



        if (m_bOnScenarioEndSequence)
        {
            // The sequence advances at most one stage per frame: the timer, then the wait for VP
            // bubbles, then closing the background UI, then waiting for it to report done.
            if (m_fWaitTime_ScenarioEndSequence >= 0)
            {
                m_fWaitTime_ScenarioEndSequence -= Time.deltaTime;
                lastHex = null;
                return;
            }
            if (world.aVP_BubbleNotEmpty())
            {
                return;
            }
            if (!m_bClosing)
            {
                m_bClosing = true;
                world.GameUI.BackgroundUI.Close();
                return;
            }
            else
            {
                if (world.GameUI.BackgroundUI.bDone)
                {
                    StartVictoryDialog();
                    return;
                }
            }

        }


        // Every positive value skips at least one frame. For example, 0.013333 with 10 ms frames
        // becomes 0.003333 and the frame returns; the next frame drops below zero and still
        // returns, and the third proceeds.
        if (m_fDealtimeTime > 0)
        {
            m_fDealtimeTime -= Time.deltaTime;
            return;
        }


        MousePosition = Input.mousePosition;

        RingNode RingTest = null;
        if (!world || !world.bStarted || !world.MainCamera.enabled || world.activePlayer == null || !MapStraHexCursor)
        {
            lastHex = null;
            return;
        }

        h = hGround = hPosition = null;
        m_bLeftClick = false;
        m_bRightClick = false;

        bIsOverGUI = EventSystem.current.IsPointerOverGameObject();

        if (!bIsOverGUI) HideAllToolTips();
        // In RallyPhase no raycasts run, so h stays null for the whole phase.
        if (!bIsOverGUI && bHasFocus && Phase != Types.Phase.RallyPhase)
        {
            ray_Hex = Camera.main.ScreenPointToRay(MousePosition);


            if (Physics.Raycast(ray_Hex, out hit_Dragon, 1600, world.DragonLayerMask))
            {
                world.MapStraHexCursor.HighLightDragon(hit_Dragon);

            }


            if (Physics.Raycast(ray_Hex, out hit_Position, 1600, world.BuildingLayerMask))
            {
                hPosition = m_HexFieldStra.getHex(hit_Position.point, hit_Position.collider.tag, hit_Position);
            }



            if (Physics.Raycast(ray_Hex, out hit_Ground, 1600, world.GroundLayerMask))
            {



                hGround = m_HexFieldStra.getHex(hit_Ground.point, hit_Ground.collider.tag, hit_Ground);

            }



            // When both rays find a hex, the one holding counters or an active cage wins if the
            // other has none. Ties go to the building hex, except for the vehicle case below.
            if (hGround != null || hPosition != null)
            {

                hOldGround = hGround;
                hOldPosition = hPosition;




                if (hGround != null && hPosition != null)
                {
                    // For a vehicle led by a non-CPU owner, a building hex it can fire at wins
                    // ties. Otherwise ties go to the ground hex, so movement targets the ground.
                    if (world.activeCounter.bIsVehicle)
                    {
                        // Target on position when visible & no enemy on ground
                        bool bCanFireAt_Position = false;
                        if (world.activeCounter.LeadCounter != null)
                        {
                            if (!world.activeCounter.LeadCounter.owningPlayer.bCPU)
                            {
                                bCanFireAt_Position = world.activeCounter.bCanFireAt(hPosition, ref DummyfireVehicle_Combination, ref DummyfireInfantry_combination, false);
                            }
                        }
                        if (bCanFireAt_Position)
                        {
                            if (hPosition.bHasCounterOrActiveCage() && !hGround.bHasCounterOrActiveCage())
                            {
                                h = hPosition;
                            }
                            else if (hGround.bHasCounterOrActiveCage() && !hPosition.bHasCounterOrActiveCage())
                            {
                                h = hGround;
                            }
                            else if (hPosition != null) h = hPosition;
                            else if (hGround != null) h = hGround;
                        }
                        else
                        {
                            if (hGround.bHasCounterOrActiveCage() && !hPosition.bHasCounterOrActiveCage())
                            {
                                h = hGround;
                            }
                            else if (hPosition.bHasCounterOrActiveCage() && !hGround.bHasCounterOrActiveCage())
                            {
                                h = hPosition;
                            }
                            else if (hGround != null) h = hGround;
                            else if (hPosition != null) h = hPosition;
                        }

                    }
                    else
                    {
                        if (hPosition.bHasCounterOrActiveCage() && !hGround.bHasCounterOrActiveCage())
                        {
                            h = hPosition;
                        }
                        else if (hGround.bHasCounterOrActiveCage() && !hPosition.bHasCounterOrActiveCage())
                        {
                            h = hGround;
                        }
                        else if (hPosition != null) h = hPosition;
                        else if (hGround != null) h = hGround;
                    }
                }
                else if (hPosition != null) h = hPosition;
                else if (hGround != null) h = hGround;
            }
            else
            {
                MapStraHexCursor.Hide();
            }
        }
        else
        {
            h = null;
        }

        // Reinforcement arrows are only offered in the three phases with human input, and only
        // when no usable hex is under the cursor.
        if (!world.activePlayer.bCPU)     // only in Human or Network mode
        {
            if (Phase == Types.Phase.DefensiveFirePhase || Phase == Types.Phase.PrepMovementPhase || Phase == Types.Phase.AdvancePhase)
            {
                if (h == null || h.terrainType == Types.TerrainType.Blocked)
                {
                    if (Physics.Raycast(ray_Hex, out hit, 1600, world.ReinforcementsArrowLayerMask))
                    {
                        // The arrow component sits on the hit collider's parent. A left press is
                        // forwarded to the reinforcement panel.
                        ReinfArrow = hit.collider.gameObject.transform.parent.GetComponent<ReinForcementArrow>();

                        if (ReinfArrow != null)
                        {

                            if (Input.GetMouseButtonDown(0)) GameUI.PanelReinforcements.MouseButtonClick(ReinfArrow);
                            // Highlights are not changed while the silent service runs.
                            if (ReinfArrow != OldReinfArrow && !silentService.bIsRunning)
                            {
                                if (OldReinfArrow != null) OldReinfArrow.HighLight_Off();

                                ReinfArrow.HighLight_On();
                                OldReinfArrow = ReinfArrow;
                            }
                            // Hovering an arrow ends the frame here, so no hex hover, tool or
                            // phase logic runs.
                            return;
                        }
                    }
                    else if (OldReinfArrow != null)
                    {
                        OldReinfArrow.HighLight_Off();
                        OldReinfArrow = null;
                    }
                }
                else if (OldReinfArrow != null)
                {
                    OldReinfArrow.HighLight_Off();
                    OldReinfArrow = null;
                }
            }
        }

        if (m_bLOSToolOn) LOSTool_Transform.position = MousePosition;
        if (m_bPlaneToolOn) PlaneTool_Transform.position = MousePosition;


        // The forecast is skipped while either tool is on or the CPU service runs.
        if (h != lastHex)
        {

            GameUI.showHexValues(h);
            if (!m_bPlaneToolOn && !m_bLOSToolOn && !silentService.bIsRunning) world.ShowFireForCast(h);



        }

        // When the active flag allows switching its counter, any hex whose ground hex is adjacent
        // to that counter's ground hex is replaced by the counter's own hex. This happens after
        // the hex values above were shown for the original hex.
        if (world.activeFlag != null)
        {
            if (world.activeFlag.CanActivateSwitchedCounter())
            {
                Hex _hGround_ = world.activeFlag.theCounter.actualCounterHex;
                if (h != null && _hGround_.GroundHex().bIsAdjacent(h.GroundHex()))
                {
                    h = _hGround_;
                }
            }
        }

        if (h != null && h != lastHex)
        {

            world.GameUI.SetHexUnits(h);
            MapStraHexCursor.ShowHex(MousePosition, h, world.activePlayer.Fraction);
            world.PathFollowLine.setColor(h);


        }
        // While the active counter is busy, firing or under interdiction fire, input is ignored
        // but lastHex still follows the cursor.
        if (world.activeCounter.bInterdictionFireOn || world.activeCounter.bBusy || world.activeCounter.bFiring)
        {
            m_bRightClick = false;
            m_bLeftClick = false;
            lastHex = h;
            return;
        }

        if (m_bLOSToolOn) { ShowLOSToolHex(h); return; }
        if (m_bPlaneToolOn) { ShowPlaneToolHex(h); return; }

        // Rally, Rout, CloseCombat and EndTurn run their step each frame and then return with the
        // throttle reset. Advance only does so until its work is done, then falls through to human
        // input. RallyPhase clears lastHex instead of tracking it.
        switch (m_Phase)
        {
            case Types.Phase.RallyPhase:
                RallyPhase.Aktion();
                ResetLasthex();
                SetDealtime();     // 75 fps

                return;
            case Types.Phase.RoutPhase:
                RoutPhase.Aktion();
                SetDealtime();     // 75 fps
                lastHex = h;
                return;
            case Types.Phase.AdvancePhase:
                if (!AdvancePhase.bWorkDone)
                {
                    AdvancePhase.Work();
                    SetDealtime();     // 75 fps                
                    lastHex = h;
                    return;
                }
                break;
            case Types.Phase.CloseCombatPhase:
                CloseCombatPhase.Aktion();
                SetDealtime();     // 75 fps
                lastHex = h;
                return;
            case Types.Phase.EndTurnPhase:
                EndTurnPhase.Aktion();
                SetDealtime();     // 75 fps
                lastHex = h;
                return;
        }


        // During the human-input phases, the CPU player's turn is run here, one throttled step per
        // frame.
        if (world.activePlayer.bCPU)
        {
            silentService.Aktion();
            SetDealtime();     // 75 fps

            lastHex = h;
            return;
        }

        m_bLeftClick = false;
        m_bRightClick = false;


        // A left click counts on press and a right click on release. If both happen in one frame,
        // the right click wins because it is read second.
        if (Input.GetMouseButtonDown(0))
        {
            m_bLeftClick = true;
            m_bRightClick = false;
            if (h != null) lastClickedHex = h;   // because of coll with showOrder
            if (!bIsOverGUI) HideReinfArrow();
        }
        if (Input.GetMouseButtonUp(1))
        {
            m_bRightClick = true;
            m_bLeftClick = false;
            if (h != null) lastClickedHex = h;
            if (!bIsOverGUI) HideReinfArrow();
        }

        // Over the GUI, the path line and cursor are cleared unless an order popup is open, and no
        // map input is handled.
        if (bIsOverGUI)
        {
            if (MapStraHexCursor.HexCursorActionType != Types.HexCursorActionType.ShowOrder)
            {
                world.activeCounter.DestroyPathline();
                MapStraHexCursor.Hide();
            }
            return;
        }

        // While first fire is on, map clicks are ignored and lastHex is cleared so the UI
        // refreshes afterwards.
        if (world.activeCounter.bFirstFireOn)
        {
            m_bRightClick = false;
            m_bLeftClick = false;
            lastHex = null;
            return;
        }

        if (h == null)
        {
            if (MapStraHexCursor.HexCursorActionType != Types.HexCursorActionType.ShowOrder)
                MapStraHexCursor.Hide();

            return;
        }

        MapStraHexCursor.MoveInfoPopUp(MousePosition);

        if (MapStraHexCursor.HexCursorActionType != Types.HexCursorActionType.ShowOrder)
            nVehicleDirection = world.MapStraHexCursor.getHighlightedDirection();


        if (m_bLeftClick || m_bRightClick)
        {
            // A right click opens the order popup for the cursor's current action, or closes a
            // popup that is already open. CanMove passes the MPs stored by the last hover. A
            // vehicle or gun with no direction gets 0 MPs and a false flag.
            if (m_bRightClick)
            {
                switch (MapStraHexCursor.HexCursorActionType)
                {
                    case Types.HexCursorActionType.ShowOrder:

                        MapStraHexCursor.Hide();
                        break;
                    case Types.HexCursorActionType.CanNotDoAnything:

                        MapStraHexCursor.Hide();
                        break;
                    case Types.HexCursorActionType.CanMove:
                        if (world.activeCounter.bHasActives && !world.activeCounter.bMoving)
                        {
                            if (world.activeCounter.bIsVehicle)
                            {
                                if (nVehicleDirection != Types.VehicleDirection.undefined)
                                    MapStraHexCursor.ShowOrder(h, nVehicleDirection, usedMPs, leftMPs, MousePosition,
                                        Types.Counter_Combination.Vehicle, true);
                                else MapStraHexCursor.ShowOrder(h, nVehicleDirection, 0, 0, MousePosition, Types.Counter_Combination.Vehicle, false);
                            }
                            else if (world.activeCounter.bIsInfantry)
                            {

                                MapStraHexCursor.ShowOrder(h, nVehicleDirection, usedMPs, leftMPs, MousePosition, Types.Counter_Combination.Infantry, true);


                            }
                            else if (world.activeCounter.bIsGunPushingInfantry)
                            {
                                if (nVehicleDirection != Types.VehicleDirection.undefined)
                                    MapStraHexCursor.ShowOrder(h, nVehicleDirection, usedMPs, leftMPs, MousePosition,
                                        Types.Counter_Combination.InfantryAndGun, true);
                                else MapStraHexCursor.ShowOrder(h, nVehicleDirection, 0, 0, MousePosition, Types.Counter_Combination.InfantryAndGun, false);
                            }



                        }
                        break;
                    case Types.HexCursorActionType.CanAttack:
                        if (world.activeCounter.bHasActives && !world.activeCounter.bMoving)
                            MapStraHexCursor.ShowOrder(h, nVehicleDirection, 0, 0, MousePosition, world.activeCounter.Counter_Combination, false);

                        break;

                }


            }
            else if (m_bLeftClick)
            {
                if (MapStraHexCursor.HexCursorActionType == Types.HexCursorActionType.ShowOrder) MapStraHexCursor.Hide();
                // A left click on a counter hex selects units; a left click elsewhere clears the
                // current selection.
                if (h.bHasCounters)
                {
                    if (world.bDebugRoutMode)
                    {
                        foreach (Counter _C in h.aAlliedCounter)
                        {
                            if (_C.bIsInfantry && !_C.bIsBroken_OR_Desperate_OR_StunShock)
                            {
                                world.activeCounter.ActivateDebugRout(_C);
                            }
                        }
                        foreach (Counter _C in h.aAxisCounter)
                        {
                            if (_C.bIsInfantry && !_C.bIsBroken_OR_Desperate_OR_StunShock)
                            {
                                world.activeCounter.ActivateDebugRout(_C);
                            }
                        }

                    }
                    if (h.bHasHumanPlayerCounters(world))
                    {
                        Types.ActiveUnitsType Prior = world.activeCounter.activeUnitsType;

                        bool bInfanteryComb = h.bHasFriendly_Infantry_UnBroken_NotMelee(world.ActiveFraction);
                        bool bVehicleComb = h.bHasFriendly_Vehicle_Not_Held_InMelee(world.ActiveFraction) && !h.TheVehicleInHex.bIsBroken_OR_Desperate_OR_StunShock;


                        bool bGunComb = false;
                        bool bHasGunPlus = h.bHasFriendly_Gun(world.ActiveFraction);

                        Counter GunComb = null;
                        if (bHasGunPlus)
                        {
                            GunComb = h.TheVehicleInHex;
                            bGunComb = h.bHasFriendly_Gun_whatCanBePushed(world.ActiveFraction);

                            bool bHasInfPlus = h.bHasFriendly_Infantry_UnBroken_NotMelee_NotManningGun(world.ActiveFraction);


                        }


                        bool bActivate_JustInfantry = false;
                        bool bActivate_JustVehicle = false;
                        bool bActivate_JustGun = false;
                        bool bActivate_GunInfantery = false;
                        // A second click on the hex of the current selection, when that hex holds
                        // both infantry and a vehicle, cycles the selection type. Infantry moves
                        // to the vehicle, or to the gun when one is present, which takes
                        // precedence. A vehicle moves to infantry, a pushable gun to gun plus
                        // infantry, and gun plus infantry to infantry. The previous selection is
                        // then cleared.
                        if (h.bHasActives(world) && h == world.activeCounter.actualCounterHex && h.bHasFriendly_Infantry_And_Vehicle(world.ActiveFraction))
                        {
                            switch (Prior)
                            {
                                case Types.ActiveUnitsType.Infantry:
                                    if (bVehicleComb)
                                    {
                                        bActivate_JustInfantry = false;
                                        bActivate_JustVehicle = true;
                                        bActivate_JustGun = false;
                                        bActivate_GunInfantery = false;
                                    }
                                    if (bHasGunPlus)
                                    {
                                        bActivate_JustInfantry = false;
                                        bActivate_JustVehicle = false;
                                        bActivate_JustGun = true;
                                        bActivate_GunInfantery = false;
                                    }

                                    break;
                                case Types.ActiveUnitsType.Vehicle:
                                    if (bInfanteryComb)
                                    {
                                        bActivate_JustInfantry = true;
                                        bActivate_JustVehicle = false;
                                        bActivate_JustGun = false;
                                        bActivate_GunInfantery = false;
                                    }

                                    break;
                                case Types.ActiveUnitsType.GunCanBePushed:
                                    if (bInfanteryComb)
                                    {
                                        bActivate_JustInfantry = false;
                                        bActivate_JustVehicle = false;
                                        bActivate_JustGun = false;
                                        bActivate_GunInfantery = true;
                                    }
                                    break;
                                case Types.ActiveUnitsType.GunCanBePushed_andInfantry:
                                    if (bHasGunPlus)
                                    {
                                        bActivate_JustInfantry = true;
                                        bActivate_JustVehicle = false;
                                        bActivate_JustGun = false;
                                        bActivate_GunInfantery = false;
                                    }
                                    break;
                            }

                            world.activeCounter.DeActivateAll();
                        }
                        else
                        {
                            // On a first click a vehicle wins over infantry and a pushable gun
                            // wins over both. For example, a hex with unbroken infantry and a
                            // pushable gun selects just the gun.
                            bActivate_JustInfantry = bInfanteryComb;
                            bActivate_JustVehicle = bVehicleComb;
                            bActivate_JustGun = bGunComb; bActivate_GunInfantery = false;

                            if (bActivate_JustInfantry && bActivate_JustVehicle)
                            {
                                bActivate_JustInfantry = false;
                                bActivate_JustVehicle = true;
                            }
                            if (bActivate_JustGun)
                            {
                                bActivate_JustInfantry = false;
                                bActivate_JustVehicle = false;
                            }

                        }


                        if (bActivate_JustInfantry)
                        {
                            foreach (Counter C in h.aGetCounter(world.ActiveFraction))
                            {
                                // In AdvancePhase pinned infantry are left out; in other phases
                                // bIsTi ones are. Broken, melee and gun-manning infantry are
                                // always left out.
                                if (m_Phase == Types.Phase.AdvancePhase)
                                {
                                    if (C.bIsInfantry && !C.bIsBroken_OR_Desperate_OR_StunShock && !C.bIsInMelee && !C.bIsPinned && !C.bIsManningGun)
                                    {
                                        world.activeCounter.Activate(C);
                                    }
                                }
                                else
                                {
                                    if (C.bIsInfantry && !C.bIsBroken_OR_Desperate_OR_StunShock && !C.bIsInMelee && !C.bIsTi && !C.bIsManningGun)
                                    {
                                        world.activeCounter.Activate(C);
                                    }
                                }

                            }
                        }
                        else if (bActivate_JustVehicle)
                        {
                            // A broken, desperate or stunned vehicle is not selected. Otherwise it
                            // is selected and its fire options computed for the info popup.
                            Counter T = h.TheVehicleInHex;
                            if (T.bIsBroken_OR_Desperate_OR_StunShock) { }
                            else
                            {
                                world.activeCounter.Activate(T);

                                world.activeCounter.bCanFireAt(h, ref fireVehicle_Combination, ref fireInfantry_combination, false);
                                if (T.VehiclePathPossible(h, nVehicleDirection, ref RingTest))
                                {
                                    MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, 0, world.activeCounter.getMps, MousePosition, fireVehicle_Combination);
                                }
                                else
                                {
                                    MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, 0, world.activeCounter.getMps, MousePosition, fireVehicle_Combination);
                                }



                            }
                        }
                        else if (bActivate_JustGun)
                        {
                            Counter T = GunComb;
                            if (T.bIsBroken_OR_Desperate_OR_StunShock) { }
                            else
                            {
                                world.activeCounter.Activate(T);


                                world.activeCounter.bCanFireAt(h, ref fireVehicle_Combination, ref fireInfantry_combination, false);

                                if (T.VehiclePathPossible(h, nVehicleDirection, ref RingTest))
                                {
                                    MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, 0, world.activeCounter.getMps, MousePosition, fireVehicle_Combination);
                                }
                                else
                                {
                                    MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, 0, world.activeCounter.getMps, MousePosition, fireVehicle_Combination);
                                }
                                // The gun is selected together with the eligible infantry manning
                                // it.
                                foreach (Counter C in h.aGetCounter(world.ActiveFraction))
                                {
                                    if (C.bIsInfantry && !C.bIsBroken_OR_Desperate_OR_StunShock && !C.bIsInMelee && !C.bIsTi && C.bIsManningGun)
                                    {
                                        world.activeCounter.Activate(C);
                                    }

                                }
                            }
                        }
                        else if (bActivate_GunInfantery)
                        {
                            Counter T = GunComb;
                            if (T.bIsBroken_OR_Desperate_OR_StunShock) { }
                            else
                            {
                                world.activeCounter.Activate(T);


                                world.activeCounter.bCanFireAt(h, ref fireVehicle_Combination, ref fireInfantry_combination, false);

                                if (T.VehiclePathPossible(h, nVehicleDirection, ref RingTest))
                                {
                                    MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, 0, world.activeCounter.getMps, MousePosition, fireVehicle_Combination);
                                }
                                else
                                {
                                    MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, 0, world.activeCounter.getMps, MousePosition, fireVehicle_Combination);
                                }
                                // Here every eligible infantry counter joins the gun, including
                                // those manning it.
                                foreach (Counter C in h.aGetCounter(world.ActiveFraction))
                                {
                                    if (m_Phase == Types.Phase.AdvancePhase)
                                    {
                                        if (C.bIsInfantry && !C.bIsBroken_OR_Desperate_OR_StunShock && !C.bIsInMelee && !C.bIsPinned)
                                        {
                                            world.activeCounter.Activate(C);
                                        }
                                    }
                                    else
                                    {
                                        if (C.bIsInfantry && !C.bIsBroken_OR_Desperate_OR_StunShock && !C.bIsInMelee && !C.bIsTi)
                                        {
                                            world.activeCounter.Activate(C);
                                        }
                                    }

                                }
                            }
                        }

                        MapStraHexCursor.Hide();

                    }

                }
                else if (world.activeCounter.bHasActives && !EventSystem.current.IsPointerOverGameObject())
                {
                    world.activeCounter.DeActivateAll();
                    MapStraHexCursor.Hide();
                    world.GameUI.SetCameraBrain_Off();
                }

            }

            GameUI.PanelHexDescription.setHex(h);
        }
        else if (h != lastHex || lastVehicleDirection != nVehicleDirection)
        {
            lastVehicleDirection = nVehicleDirection;
            if (MapStraHexCursor.HexCursorActionType != Types.HexCursorActionType.ShowOrder)
            {

                if (world.activeCounter.bHasActives)
                {
                    if (!world.activeCounter.bMoving && !world.activeCounter.bBusy)
                    {
                        world.activeCounter.DestroyPathline();
                        if (world.activeCounter.bIsVehicle)
                        {

                            bool bCanTarget = world.activeCounter.bCanFireAt(h, ref fireVehicle_Combination, ref fireInfantry_combination, false);

                            if (bCanTarget)
                                world.ActiveTargetHex.Show(h, "Hoover");
                            else
                                world.ActiveTargetHex.Hide("Hoover");

                            // For a vehicle: with an accessible ring and a path found, it draws
                            // the path line and shows the used and remaining MPs. Otherwise it
                            // shows the move info with zeros or no ring. When no path is possible,
                            // an attack popup is shown if the vehicle can target the hex.
                            if (world.activeCounter.VehiclePathPossible(h, nVehicleDirection, ref RingTest))
                            {
                                if (RingTest.bAccessible)
                                {
                                    if (world.activeCounter.getPath(h, nVehicleDirection, ref usedMPs, ref leftMPs))
                                    {
                                        world.activeCounter.makePathFollowLine(nVehicleDirection);
                                        MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, usedMPs, leftMPs, MousePosition, fireVehicle_Combination);
                                    }
                                    else
                                    {
                                        MapStraHexCursor.ShowInfoCan_MoveVehicle(h, RingTest, 0, 0, MousePosition, fireVehicle_Combination);
                                        world.ShowRangeLines();
                                    }

                                }
                                else
                                {
                                    MapStraHexCursor.ShowInfoCan_MoveVehicle(h, null, 0, 0, MousePosition, fireVehicle_Combination);
                                }


                            }
                            else if (bCanTarget)
                            {
                                MapStraHexCursor.ShowInfo_CanAttack(h, MousePosition, Types.Counter_Combination.Vehicle, fireVehicle_Combination, fireInfantry_combination);
                                world.HideRangeLines();
                            }
                            else
                            {
                                MapStraHexCursor.ShowInfoCan_MoveVehicle(h, null, 0, 0, MousePosition, fireVehicle_Combination);
                                world.ShowRangeLines();
                            }
                        }
                        else if (world.activeCounter.bIsInfantry)
                        {
                            world.ActiveTargetHex.Hide("Hoover");
                            if (world.activeCounter.getPath(h, nVehicleDirection, ref usedMPs, ref leftMPs))
                            {
                                world.activeCounter.makePathFollowLine(nVehicleDirection);
                                world.ShowRangeLines();
                                // The infantry move popup is not redrawn when only the direction
                                // changed on the same hex.
                                if (h != lastHex)
                                    MapStraHexCursor.ShowInfo_CanMoveInfantry(h, usedMPs, leftMPs, MousePosition);
                            }
                            else if (world.activeCounter.bCanFireAt(h, ref fireVehicle_Combination, ref fireInfantry_combination, false))
                            {
                                MapStraHexCursor.ShowInfo_CanAttack(h, MousePosition, Types.Counter_Combination.Infantry, fireVehicle_Combination, fireInfantry_combination);
                                world.HideRangeLines();
                            }
                            else
                            {
                                // On its own hex the infantry shows move info with the stored MPs;
                                // on any other unreachable hex the cursor is hidden.
                                if (world.activeCounter.actualCounterHex == h)
                                    MapStraHexCursor.ShowInfo_CanMoveInfantry(h, usedMPs, leftMPs, MousePosition);
                                else MapStraHexCursor.Hide();
                                world.ShowRangeLines();
                            }

                        }
                        else if (world.activeCounter.bIsGunPushingInfantry)
                        {
                            if (world.activeCounter.getPath(h, nVehicleDirection, ref usedMPs, ref leftMPs))
                            {
                                world.activeCounter.makePathFollowLine(nVehicleDirection);
                                world.ShowRangeLines();
                                MapStraHexCursor.ShowInfo_CanPushGun(h, usedMPs, leftMPs, MousePosition, true, nVehicleDirection, fireVehicle_Combination);

                            }
                            else if (world.activeCounter.bCanFireAt(h, ref fireVehicle_Combination, ref fireInfantry_combination, false))
                            {
                                MapStraHexCursor.ShowInfo_CanAttack(h, MousePosition, Types.Counter_Combination.InfantryAndGun, fireVehicle_Combination, fireInfantry_combination);
                                world.HideRangeLines();
                            }
                            else
                            {

                                MapStraHexCursor.Hide();
                                MapStraHexCursor.ShowInfo_CanPushGun(h, 0, 0, MousePosition, false, Types.VehicleDirection.undefined, fireVehicle_Combination);
                                world.ShowRangeLines();
                            }
                        }
                    }


                }

                lastHex = h;

            }

        }


    }


    /// <summary>
    /// Coroutine for the second H press. The overlay is hidden, then it waits until the end of the
    /// frame so that ReadPixels copies the finished picture. It is skipped if the world is missing
    /// or a dialog is open.
    /// </summary>
    IEnumerator captureScreenshot()
    {

        TakePhotoImage.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();

        if (world != null && !world.bDialogOn)
        {
            string newMissionFileName = Functions.MakeStreamingAssetsPathToFile("Pictures", world.ScenarioLoader.sScenarioName + ".png");
            // A 512-pixel square centered on the screen. On 1920x1080 this gives startX 960 - 256
            // = 704 and startY 540 - 256 = 284.
            int screenWidth = Screen.width / 2;
            int screenHeight = Screen.height / 2;
            int size = 512;
            int startX = screenWidth - size / 2;
            int startY = screenHeight - size / 2;

            Texture2D tex = new Texture2D(size, size);


            tex.ReadPixels(new Rect(startX, startY, size, size), 0, 0);

            tex.Apply();

            byte[] bytes = tex.EncodeToPNG();
            Debug.Log("Saved " + world.ScenarioLoader.sScenarioName + ".png");
            // The PNG is written to the path built from "Pictures" and the scenario name,
            // replacing any file already there. The same texture is then passed on to GetPicture.
            System.IO.File.WriteAllBytes(newMissionFileName, bytes);

            world.GetPicture.CreateScenarioWorkshopItemPicture(world.ScenarioLoader, tex);
        }



    }

    /// <summary>
    /// Converts a world position to screen space, with z cleared. It returns the local point inside
    /// the given RectTransform when that conversion succeeds, and the raw screen point otherwise.
    /// </summary>
    public Vector3 notUsed_WorldToScreenSpace(Vector3 worldPos, Camera cam, RectTransform area)
    {
        Vector3 screenPoint = cam.WorldToScreenPoint(worldPos);
        screenPoint.z = 0;

        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(area, screenPoint, cam, out localPoint))
        {
            return localPoint;
        }

        return screenPoint;
    }



}
