/*
 * Shows one on-screen tooltip that follows the mouse, in three modes chosen by the Show overload:
 * an aiming or cover explanation keyed by a sprite ID, shown at once, and a hint-button or
 * action-button label, shown only about one second after the Show call. Awake stores the component
 * as the static Instance and hides it. init then binds the World's Localization, which each text
 * builder uses to translate its English source string. Update moves the panel beside the mouse
 * each frame, keeps it inside the canvas and, in the delayed modes, counts down fShowTime before
 * building, sizing and revealing the text. Gather sets bGatherOn so the same builders return
 * untranslated strings, which it hands to the localization for collection.
 */
using System;
using UnityEngine;
using TMPro;
using Event = UnityEngine.Event;

public class ToolTip: MonoBehaviour
{
    /// <summary>
    /// Hint button whose label Update builds once the delay runs out. Undefinde means no pending
    /// hint-button text.
    /// </summary>
    private Types.HintButtonType m_hintButtonType = Types.HintButtonType.Undefinde;
    /// <summary>
    /// Set in Awake, so the static wrappers reach whichever ToolTip woke last. The wrappers fail if
    /// no ToolTip has woken yet.
    /// </summary>
    public static ToolTip Instance { get; private set; }
    /// <summary>
    /// Canvas whose localScale.x converts mouse pixels into canvas units and whose rect bounds the
    /// clamped tooltip position.
    /// </summary>
    [SerializeField] private RectTransform CanvasRectTransform;
    private RectTransform rectTransform;
    private RectTransform BackgroundRectTransform;
    private TextMeshProUGUI TextMeshProUGUI;
    /// <summary>
    /// Action whose label Update builds once the delay runs out. undefinded means no pending action
    /// text. Each delayed Show overload clears the other's field, so at most one of the two is set
    /// at a time.
    /// </summary>
    Types.ActionType m_ActionType;
    /// <summary>
    /// Offset in screen pixels added to the mouse position, so the panel sits up and to the right
    /// of the cursor.
    /// </summary>
    Vector3 shift = new Vector3(20f, 40f, 0f);
    /// <summary>
    /// Delay in seconds between a hint or action Show and the moment Update reveals the text.
    /// </summary>
    private const float fStartTime = 1.0f;
    /// <summary>
    /// Countdown for the delayed modes. Hide sets it to -1, and Show sets it to fStartTime. Update
    /// subtracts frame time and reveals the text once it drops below zero.
    /// </summary>
    float fShowTime = -1;
    /// <summary>
    /// True while the sprite-ID tooltip is shown. Update then only repositions the panel and skips
    /// the countdown and the text rebuild.
    /// </summary>
    bool bAimingDialog = false;
    /// <summary>
    /// While true, Update does nothing, even if the object is still active.
    /// </summary>
    bool m_bHidden = true;
    Localization localization;

    /// <summary>
    /// Needs Awake to have run first, because the text component it passes to the font check is
    /// looked up there. It ends hidden, whatever was showing before.
    /// </summary>
    public void init(World _world) {
        localization = _world.Localization;
        localization.CheckAsianFont(TextMeshProUGUI);
        Hide();
    }

    /// <summary>
    /// Runs the child lookups by name, so the prefab must contain children called "TMP_ToolTip" and
    /// "Background". Otherwise Find returns null and GetComponent throws.
    /// </summary>
    private void Awake() {
        Instance = this;
        TextMeshProUGUI = transform.Find("TMP_ToolTip").GetComponent<TextMeshProUGUI>();
        rectTransform = GetComponent<RectTransform>();
        BackgroundRectTransform = transform.Find("Background").GetComponent<RectTransform>();
        // Deactivates the object right away, so Update stays silent until one of the Show
        // overloads activates it again.
        Hide();
    }

    public bool bHidden { get { return m_bHidden; } }
    /// <summary>
    /// Immediate mode: the text is built, sized and made visible in this call, with no delay.
    /// </summary>
    public void Show(int nSpriteID, string sFireDescription)
    {
        bAimingDialog = true;
        m_bHidden = false;
        m_ActionType = Types.ActionType.undefinded;
        // sFireDescription is only consulted for sprite ID 0, to pick one of three leader-bonus
        // texts.
        string sText = sGetText(nSpriteID, sFireDescription);
        // An ID with no case in sGetText yields an empty source string. In that case the panel is
        // hidden instead of shown.
        if (sText != "")
        {
            gameObject.SetActive(true);
            TextMeshProUGUI.gameObject.SetActive(true);
            BackgroundRectTransform.gameObject.SetActive(true);
            TextMeshProUGUI.SetText(sText);
            TextMeshProUGUI.ForceMeshUpdate();
            // ForceMeshUpdate has to run before GetRenderedValues. Without it, the measured size
            // would belong to the previous text.
            Vector2 textSize = TextMeshProUGUI.GetRenderedValues();
            Vector2 padding = new Vector2(10, 1);
            // Text rect = rendered size + (10, 1). For a rendered size of 200×30 this gives
            // 210×31.
            Vector2 backgroundSize = new Vector2(textSize.x + padding.x, textSize.y + 1);
            // Background = rendered size + (10, 1 + 10/2). For 200×30 this gives 210×36, so the
            // background is 5 units taller than the text rect.
            Vector2 backgroundSize2 = new Vector2(textSize.x + padding.x, textSize.y + 1 + padding.x / 2);
            TextMeshProUGUI.rectTransform.sizeDelta = backgroundSize;
            BackgroundRectTransform.sizeDelta = backgroundSize2;
        }
        else
        {
            Hide();
        }
    }
    /// <summary>
    /// Delayed mode: this call only arms the countdown and hides the text and background. Update
    /// builds and shows the label once fShowTime falls below zero.
    /// </summary>
    public void Show(Types.HintButtonType hintButtonType)
    {
        m_ActionType = Types.ActionType.undefinded;
        // Builds the label here only to test whether it is empty. Update builds it again when the
        // delay expires.
        string sText = sHintButtonSymbol(hintButtonType);
        if (sText != "")
        {
            gameObject.SetActive(true);
            // m_ActionType was cleared above, so Update will build this hint-button label and no
            // action label.
            m_hintButtonType = hintButtonType;
            bAimingDialog = false;
            m_bHidden = false;
            fShowTime = fStartTime;
            // The root object is active so Update runs, but its two visible children stay off
            // until the countdown ends.
            TextMeshProUGUI.gameObject.SetActive(false);
            BackgroundRectTransform.gameObject.SetActive(false);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Delayed like the hint-button overload, but this one also sets and measures the text now.
    /// Update later overwrites the text and sizes anyway.
    /// </summary>
    public void Show(Types.ActionType _ActionType)
    {
      
        // Clears the hint-button field so Update builds only the action label.
        m_hintButtonType = Types.HintButtonType.Undefinde;
        // sHintActionButton always prefixes a sprite tag, so before translation this text is never
        // empty, even for an action with no case.
        string sText = sHintActionButton(_ActionType);
        if (sText != "")
        {
            gameObject.SetActive(true);
            m_ActionType = _ActionType;
            bAimingDialog = false;
            m_bHidden = false;
            fShowTime = fStartTime;
            // Children stay hidden while the text is sized in advance. Update makes them visible
            // after the delay.
            TextMeshProUGUI.gameObject.SetActive(false);
            BackgroundRectTransform.gameObject.SetActive(false);
            TextMeshProUGUI.SetText(sText);
            TextMeshProUGUI.ForceMeshUpdate();
            Vector2 textSize = TextMeshProUGUI.GetRenderedValues();
            Vector2 padding = new Vector2(10, 1);
            Vector2 backgroundSize = new Vector2(textSize.x + padding.x, textSize.y + 1);
            // Unlike the other sizing paths, the background here is 16 wider than the rendered
            // text rather than 10. Update later resizes with 10 when it reveals the text.
            Vector2 backgroundSize2 = new Vector2(textSize.x + 16, textSize.y + 1 + padding.x / 2);
            TextMeshProUGUI.rectTransform.sizeDelta = backgroundSize;
            BackgroundRectTransform.sizeDelta = backgroundSize2;
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Resets every mode field, so a later Show starts from a clean state. The countdown is
    /// disabled with -1.
    /// </summary>
    public void Hide() {
        bShownInUpdate = false;
        fShowTime = -1f;
        bAimingDialog = false;
        m_bHidden = true;
        m_hintButtonType = Types.HintButtonType.Undefinde;
        m_ActionType = Types.ActionType.undefinded;
       // Deactivating the object also stops Update from running until the next Show.
       gameObject.SetActive(false);
    }

    /// <summary>
    /// Static wrappers forward to Instance and throw if Awake has not run on any ToolTip.
    /// </summary>
    public static void Show_Static(int nSpriteID, string sFireDescription)
    {
        Instance.Show(nSpriteID, sFireDescription);
    }
    public static void Show_Static(Types.HintButtonType hintButtonType)
    {
        Instance.Show(hintButtonType);
    }

    public static void Hide_Static() {
        Instance.Hide();  
    }

    /// <summary>
    /// Runs only while the object is active, and acts only while m_bHidden is false.
    /// </summary>
    private void Update()
    {
        if (!m_bHidden)
        {
            // Mouse position plus shift, divided by the canvas scale. For example, a mouse at
            // (1800, 500) with scale 1 gives (1820, 540).
            Vector2 vPosition = (Vector2)(Input.mousePosition + shift) / CanvasRectTransform.localScale.x;
            // Keeps the background's right edge inside the canvas. With canvas width 1920 and
            // background width 300, x = 1820 becomes 1620. Small x values are not clamped.
            if (vPosition.x + BackgroundRectTransform.rect.width > CanvasRectTransform.rect.width)
            {
                vPosition.x = CanvasRectTransform.rect.width - BackgroundRectTransform.rect.width;
            }
            // Same clamp on the top edge: y is capped at canvas height minus background height.
            if (vPosition.y + BackgroundRectTransform.rect.height > CanvasRectTransform.rect.height)
            {
                vPosition.y = CanvasRectTransform.rect.height - BackgroundRectTransform.rect.height;
            }
            rectTransform.anchoredPosition = vPosition;
            // Only the delayed hint and action modes use the countdown. The sprite-ID tooltip
            // already shows its text.
            if (!bAimingDialog)
            {
                // With fShowTime = 1.0 and about 0.016 s per frame, the text appears after roughly
                // 63 frames.
                fShowTime -= Time.deltaTime;
                bShownInUpdate = true;

                // fShowTime keeps decreasing after it crosses zero, so this branch runs again
                // every later frame. The label is rebuilt, translated and resized on each frame
                // until Hide.
                if (fShowTime < 0)
                {
                    bShownInUpdate = true;
                    string sHintButtonsymbol = "";
                    // Rebuilds from the stored type. If both types were undefined,
                    // sHintButtonsymbol stays empty and an empty panel is shown.
                    if (m_hintButtonType != Types.HintButtonType.Undefinde)
                    {
                        sHintButtonsymbol = sHintButtonSymbol(m_hintButtonType);
                    }
                    // Checked after the hint button, so an action label would win. The Show
                    // overloads keep only one of the two set.
                    if (m_ActionType != Types.ActionType.undefinded)
                    {
                        sHintButtonsymbol = sHintActionButton(m_ActionType);
                    }

                    // Measure after ForceMeshUpdate so the sizes below match the text just set.
                    TextMeshProUGUI.SetText(sHintButtonsymbol);
                    TextMeshProUGUI.ForceMeshUpdate();
                    Vector2 textSize = TextMeshProUGUI.GetRenderedValues();
                    Vector2 padding = new Vector2(10, 1);
                    Vector2 backgroundSize = new Vector2(textSize.x + padding.x, textSize.y + 1);
                    Vector2 backgroundSize2 = new Vector2(textSize.x + padding.x, textSize.y + 1 + padding.x / 2);
                 
                    // The delayed modes make their children visible only here.
                    TextMeshProUGUI.gameObject.SetActive(true);
                    BackgroundRectTransform.gameObject.SetActive(true);
                    TextMeshProUGUI.rectTransform.sizeDelta = backgroundSize;
                    BackgroundRectTransform.sizeDelta = backgroundSize2;
                }
            }
        }
    }
    /// <summary>
    /// Maps a hint button to an English label plus an optional inline TextMeshPro sprite tag, then
    /// translates it unless gathering. A type with no case returns an empty string, which the Show
    /// overload treats as "hide".
    /// </summary>
    private string sHintButtonSymbol(Types.HintButtonType hintButtonType)
    {
        // -1 marks "no sprite". The cases that leave it unset produce text only.
        int nSpriteNo = -1;
        string sText = "";
        switch (hintButtonType)
        {
            case Types.HintButtonType.LOSTool:
                sText = "LOS Tool (F)";
                nSpriteNo = (int)Types.FireSymbolType.LOS_Tool;
                break;
            case Types.HintButtonType.VictoryGoal:
                sText = "Victory Goal";
                nSpriteNo = (int)Types.FireSymbolType.Button_VictoryGoal;
                break;
            case Types.HintButtonType.Options:
                sText = "Options (ESC)";
                nSpriteNo = (int)Types.FireSymbolType.Button_Options;
                break;
            case Types.HintButtonType.Button_NextPhase:
                sText = "Next Phase (Return)";
                nSpriteNo = (int)Types.FireSymbolType.Button_NextPhase;
                break;
            case Types.HintButtonType.Camera:
                sText = "Unit Camera (C)";
                nSpriteNo = (int)Types.FireSymbolType.Button_Camera;
                break;
            case Types.HintButtonType.PickupSW:
                sText = "Pick Up";
                nSpriteNo = (int)Types.FireSymbolType.Button_Grab;
                break;
            case Types.HintButtonType.OpenCloseHatch:
                sText = "Open/Close Hatch";
                nSpriteNo = (int)Types.FireSymbolType.Button_Open_Hatch;
                break;
            case Types.HintButtonType.EngineOnOff:
                sText = "Engine On / Off";
                nSpriteNo = (int)Types.FireSymbolType.EngineON;
                break;
            case Types.HintButtonType.Building:
                sText = "Cycle Thru Building Floors (Tab)";
                nSpriteNo = (int)Types.FireSymbolType.Button_BuildingLevels;
                break;
            case Types.HintButtonType.SmokeDispenser:
                sText = "Smoke Dispenser";
                nSpriteNo = (int)Types.FireSymbolType.Button_Dispenser;
                break;
            case Types.HintButtonType.HelpTool:
                sText = "Help";
                nSpriteNo = (int)Types.FireSymbolType.Button_Help;
                break;
            case Types.HintButtonType.Merge:
                sText = "Merge";
                nSpriteNo = (int)Types.FireSymbolType.Button_Recombine_HS;
                break;
            case Types.HintButtonType.Collapse_SW:
                sText = "Dismantle";
                nSpriteNo = (int)Types.FireSymbolType.Button_SW_DisAssemble;
                break;
            case Types.HintButtonType.Assemble_SW:
                sText = "Assemble";
                nSpriteNo = (int)Types.FireSymbolType.Button_SW_Assemble;
                break;
            case Types.HintButtonType.Drop_SW:
                sText = "Drop";
                nSpriteNo = (int)Types.FireSymbolType.Button_Drop;
                break;
            // Cases without an nSpriteNo assignment keep -1, so their label gets no sprite tag.
            case Types.HintButtonType.Temperatur:
                sText = "Temperature";
                break;
            case Types.HintButtonType.PlayerVictoryPoints:
                sText = "Player Victory Points";
                break;
            case Types.HintButtonType.NumberOfEnemyHexesCanSee:
                sText = "Hexes with enemies in view";
                break;
            case Types.HintButtonType.BringBackHits:
                sText = "Show the Hints";
                nSpriteNo = (int)Types.FireSymbolType.Button_HintLamp;
                break;
            case Types.HintButtonType.PlayerValues:
                sText = "Player Fatigue and Ammo Supply";
                break;
            case Types.HintButtonType.CPUValues:
                sText = "AI Fatigue and Ammo Supply";
                break;
            case Types.HintButtonType.VictoryPointsLeft:
                // Multi-line labels embed Environment.NewLine, so the translation key includes the
                // platform's line break.
                sText = "Remaining Victory Points " + Environment.NewLine + " in Victory Locations";
                break;
            case Types.HintButtonType.Phase_PrepMovementPhase:
                sText = "Fire and movement phase:" + Environment.NewLine + "Move and fire your units. " + Environment.NewLine + "Fire after move,  but no movement after fire.";
                break;
            case Types.HintButtonType.Phase_DefensiveFirePhase:
                sText = "Fire phase:" + Environment.NewLine + "Fire all units that still can fire.";
                break;
            case Types.HintButtonType.Phase_RoutPhase:
                sText = "Escape phase:" + Environment.NewLine + "All broken (!!) units will try to escape.";
                break;
            case Types.HintButtonType.Phase_AdvancePhase:
                sText = "Advance phase" + Environment.NewLine + "Move infantry 1 hex. Enemy can not fire at you." + Environment.NewLine + "You can attempt moving into enemy occupied hex " + Environment.NewLine + "to initiate close combat.";
                break;
            case Types.HintButtonType.Phase_CloseCombatPhase_And_RallyPhase:
                sText = "Close combat phase:" + Environment.NewLine + "Close combat and recovery phase will be resolved." + Environment.NewLine + "Officers will try to rally broken infantry.";
                break;
            case Types.HintButtonType.RotateMapLeft:
                sText = "Rotate Map Left (Q)";
                break;
            case Types.HintButtonType.RotateMapRight:
                sText = "Rotate Map Right (E)";
                break;
            case Types.HintButtonType.ResignTool:
                sText = "Resign";
                break;

        }
        // The sprite tag is appended to the English text before translation, so the whole tagged
        // string serves as the translation key.
        string sHintButton = "";
        if (sText != "")
        {
            // For example, LOSTool becomes "LOS Tool (F) <sprite=N>", with N being the integer
            // value of FireSymbolType.LOS_Tool.
            if (nSpriteNo >= 0)
            {
                sHintButton = sText + " <sprite=" +
                    nSpriteNo.ToString() + ">";
            }
            else
            {
                sHintButton = sText;  
            }
            // While Gather runs, the untranslated source string is returned so it can be collected
            // as a key.
            if (!bGatherOn)
            {
                sHintButton = localization.Translate(gameObject,Types.Translation_Type.HintButton, sHintButton);
            }
        }
        return sHintButton;
    }

    /// <summary>
    /// Maps an action to an English label with a leading sprite tag, then translates it unless
    /// gathering. Unlike the hint-button builder, the sprite tag comes first and is always present.
    /// </summary>
    private string sHintActionButton(Types.ActionType actionType)
    {
        // Starts at 0, not -1, so an action with no case gets sprite 0 and empty text.
        int nSpriteNo = 0;
        string sText = "";
        switch (actionType)
        {
            case Types.ActionType.MoveInfantry:
                sText = "Walk";
                nSpriteNo = (int)Types.FireSymbolType.Button_Walk;
                break;
            case Types.ActionType.RunInfantry:
                sText = "Run";
                nSpriteNo = (int)Types.FireSymbolType.Button_Running;
                break;
            case Types.ActionType.AssaultMoveInfantry:
                sText = "Crawl";
                nSpriteNo = (int)Types.FireSymbolType.Button_Creep;
                break;
            case Types.ActionType.PushGun:
                sText = "Push the Gun";
                nSpriteNo = (int)Types.FireSymbolType.Button_PushGun;
                break;
            case Types.ActionType.PushGunRunning:
                sText = "Push the Gun running";
                nSpriteNo = (int)Types.FireSymbolType.Button_PushGunRunning;
                break;
            case Types.ActionType.Grab:
                sText = "Grab weapon";
                nSpriteNo = (int)Types.FireSymbolType.Button_Grab;
                break;
            case Types.ActionType.Drop:
                sText = "Drop all weapons";
                nSpriteNo = (int)Types.FireSymbolType.Button_Drop;
                break;
            case Types.ActionType.LimberGun:
                sText = "Limber";
                nSpriteNo = (int)Types.FireSymbolType.Button_Limbered;
                break;
            case Types.ActionType.UnLimberGun:
                sText = "Unlimber";
                nSpriteNo = (int)Types.FireSymbolType.Button_Unlimbered;
                break;
            case Types.ActionType.Load:
                sText = "Load Infantry";
                nSpriteNo = (int)Types.FireSymbolType.Button_Load;
                break;
            case Types.ActionType.UnLoad:
                sText = "Unload Infantry";
                nSpriteNo = (int)Types.FireSymbolType.Button_Unload;
                break;
            case Types.ActionType.HatchOpen:
                sText = "Open the Hatch";
                nSpriteNo = (int)Types.FireSymbolType.Button_Open_Hatch;
                break;
            case Types.ActionType.HatchClose:
                sText = "Close the Hatch";
                nSpriteNo = (int)Types.FireSymbolType.Button_Close_Hatch;
                break;
            case Types.ActionType.MoveVehicle:
                sText = "Move";
                nSpriteNo = (int)Types.FireSymbolType.Button_Move;
                break;
            case Types.ActionType.MoveVehicleAndStop:
                sText = "Move and Stop";
                nSpriteNo = (int)Types.FireSymbolType.Button_MoveStop;
                break;
            case Types.ActionType.MoveVehicle_OpenHatch:
                sText = "Move";
                nSpriteNo = (int)Types.FireSymbolType.Button_MoveOpenHatch;
                break;
            case Types.ActionType.MoveVehicleAndStop_OpenHatch:
                sText = "Move and Stop";
                nSpriteNo = (int)Types.FireSymbolType.Button_MoveStopOpenHatch;
                break;
            case Types.ActionType.MoveStopUnload:
                sText = "Move Stop and Unload";
                nSpriteNo = (int)Types.FireSymbolType.Button_Unload;
                break;
            case Types.ActionType.MoveStopUnload_OpenHatch:
                sText = "Move Stop and Unload";
                nSpriteNo = (int)Types.FireSymbolType.Button_Unload;
                break;
            case Types.ActionType.MoveVehicle_withRiders:
                sText = "Move";
                nSpriteNo = (int)Types.FireSymbolType.Button_Move;
                break;
            case Types.ActionType.MoveStopUnload_withRiders:
                sText = "Move Stop and Unload";
                nSpriteNo = (int)Types.FireSymbolType.Button_Unload;
                break;
            case Types.ActionType.MoveVehicleAndStop_withRiders:
                sText = "Move and Stop";
                nSpriteNo = (int)Types.FireSymbolType.Button_MoveStop;
                break;
            case Types.ActionType.MoveVehicle_OpenHatch_withRiders:
                sText = "Move";
                nSpriteNo = (int)Types.FireSymbolType.Button_MoveOpenHatch;
                break;
            case Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders:
                sText = "Move and Stop";
                nSpriteNo = (int)Types.FireSymbolType.Button_MoveStopOpenHatch;
                break;
            case Types.ActionType.MoveStopUnload_OpenHatch_withRiders:
                sText = "Move Stop and Unload";
                nSpriteNo = (int)Types.FireSymbolType.Button_Unload;
                break;
            case Types.ActionType.StartVehicle:
                sText = "Start Engine";
                nSpriteNo = (int)Types.FireSymbolType.Button_Engine_ON;
                break;
            case Types.ActionType.StopVehicle:
                sText = "Stop Engine";
                nSpriteNo = (int)Types.FireSymbolType.Button_Engine_OFF;
                break;
            case Types.ActionType.RotateTurret:
                sText = "Rotate Turret ";
                nSpriteNo = (int)Types.FireSymbolType.Button_RotateTurret;
                break;
            // Both actions share one label and sprite, so they map to the same translation key.
            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_IFE:
                sText = "Fire HE on Infantry";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_HE;
                break;
            case Types.ActionType.Fire_HE_Vehicle:
                sText = "Fire HE on Vehicle";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_HE;
                break;
            case Types.ActionType.Fire_Smoke:
                sText = "Fire Smoke";
                nSpriteNo = (int)Types.FireSymbolType.Button_FireSmoke;
                break;
            case Types.ActionType.Fire_Area:
                sText = "Fire HE unaimed";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_Area;
                break;
            case Types.ActionType.Fire_HEAT:
                sText = "Fire HEAT";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_HEAT;
                break;
            case Types.ActionType.Fire_AP:
                sText = "Fire AP";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_AP;
                break;
            case Types.ActionType.Fire_BMG:
                sText = "Fire Bow MG";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_BMG;
                break;
            case Types.ActionType.Fire_RMG:
                sText = "Fire Rear MG";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_RMG;
                break;
            case Types.ActionType.Fire_TMG:
                sText = "Fire Turret MG";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_TMG;
                break;
            case Types.ActionType.Fire_AAMG:
                sText = "Fire Anti Air MG";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_AAMG;
                break;
            case Types.ActionType.Fire_PRC:
                sText = "Fire Passengers";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_PRC;
                break;
            case Types.ActionType.Fire_MG:
                sText = "Fire all MG";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_ALL_MG;
                break;
            case Types.ActionType.Fire_Sniper:
                sText = "Sniper";
                nSpriteNo = (int)Types.FireSymbolType.Sniper;
                break;
            case Types.ActionType.FireInfantryAdjacent:
                sText = "Fire on adjacent";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_IFT_PointBlank;
                break;
            case Types.ActionType.FireInfantryNormalRange:
                sText = "Fire half Range";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_IFT_NormalRange;
                break;
            case Types.ActionType.FireInfantryLonglRange:
                sText = "Fire full Range";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_IFT_LongRange;
                break;
            case Types.ActionType.Fire_LATW:
                sText = "Fire LATW";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_HEAT;
                break;
            case Types.ActionType.Fire_LATW_OutDoor:
                sText = "Fire LATW Out  Door";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_HEAT;
                break;
            case Types.ActionType.TryDispenser:
                sText = "Try use Smoke Dispenser";
                nSpriteNo = (int)Types.FireSymbolType.Button_Dispenser;
                break;
            case Types.ActionType.Fire_MTR:
                sText = "Fire Mortar";
                nSpriteNo = (int)Types.FireSymbolType.Button_Fire_Area;
                break;
            case Types.ActionType.Fire_DC:
                sText = "throw TNT";
                nSpriteNo = (int)Types.FireSymbolType.DC;
                break;

        }
        string sHintButton = "";
        // The tag is added unconditionally. An action with no case yields "<sprite=0> " with no
        // text, which is still non-empty.
        sHintButton = "<sprite="+nSpriteNo.ToString()+"> " + sText;
        // Returns the raw key while Gather runs, as in the other builders.
        if (!bGatherOn)
        {
            sHintButton = localization.Translate(gameObject, Types.Translation_Type.ActionType, sHintButton);
        }
        return sHintButton;
    }

    private bool bShownInUpdate = false;

    /// <summary>
    /// Maps a sprite ID to a rich-text explanation that starts with that sprite. It returns an
    /// empty string for IDs without a case and, unless gathering, passes the result through the
    /// localization.
    /// </summary>
    private string sGetText(int nSpriteID, string sFireDescription) {
        string sText = "";
        switch (nSpriteID)
        {
            // Three leader-bonus texts share ID 0. The count of sprite-0 tags in the fire
            // description picks one.
            case 0:
                // The triple check must come first, since a string with three tags also contains
                // the two-tag pattern and would otherwise match "Better Aiming".
                if (sFireDescription.Contains("<sprite=0><sprite=0><sprite=0>"))
                {
                    sText = "<sprite=0><sprite=0><sprite=0> Leader Bonus <size=60%>Excellent Aiming</size>";
                }else
                if (sFireDescription.Contains("<sprite=0><sprite=0>"))
                {
                    sText = "<sprite=0><sprite=0> Leader Bonus <size=60%>Better Aiming</size>";
                }
                else
                {
                    sText = "<sprite=0> Leader Bonus <size=60%>Good Aiming</size>";
                }
                break;
            case 1:
                sText = "<sprite=1> Hero Bonus <size=60%>Good Aiming</size>";
                break;
            case 9:
                sText = "<sprite=9> Poor Leader <size=60%>Poor Aiming</size>";
                break;
            case 290:
                sText = "<sprite=290> Fire Adjacent <size=60%>Better Aiming</size>";
                break;
            case 3:
                sText = "<sprite=3> SMG Bonus<size=60%> Good Aiming, after moving</size>";
                break;
            case 287:
                sText = "<sprite=287> Moved <size=60%> has moved to a new Hex this turn, Very Poor Aiming</size>";
                break;
            case 5:
                sText = "<sprite=5> Running <size=60%> or was running, Poor Aiming</size>";
                break;
            case 299:
                sText = "<sprite=299> Pinned Firer <size=60%>Very Poor Aiming</size>";
                break;
            case 298:
                sText = "<sprite=298> Long Range <size=60%>Very Poor Aiming</size>";
                break;
            case 300:
                sText = "<sprite=300> Target Concealed <size=60%>Very Poor Aiming</size>";
                break;
            case 10:
                sText = "<sprite=10> Hill <size=60%>Poor Cover, on firing Up Hill into No Cover</size>";
                break;
            case 12:
                sText = "<sprite=12><sprite=12><sprite=12> Stone Building <size=60%>Excellent Cover</size>";
                break;
            case 13:
                sText = "<sprite=13><sprite=13> Wooden Building <size=60%>Good Cover</size>";
                break;
            case 21:
                sText = "<sprite=21> Woods <size=60%>Poor Cover </size>";
                break;
            case 110:
                sText = "<sprite=110> Birches <size=60%>Poor Cover </size>";
                break;
            case 15:
                sText = "<sprite=15> Hedge <size=60%>Poor Cover </size>";
                break;
            case 16:
                sText = "<sprite=16><sprite=16> Wall <size=60%>Good Cover </size>";
                break;
            case 14:
                sText = "<sprite=14> Graveyard <size=60%>Poor Cover, Aim Hinderance / unless firing from above</size> ";
                break;
            case 18:
                sText = "<sprite=18> Rocks <size=60%>Poor Cover, Aim Hinderance / unless firing from above</size> ";
                break;
            case 17:
                sText = "<sprite=17> Brush <size=60%>No Cover, Aim Hinderance / unless firing from above</size>";
                break;
            case 19:
                sText = "<sprite=19> Grain <size=60%>No Cover, Aim Hinderance / unless firing from above</size>";
                break;
            case 20:
                sText = "<sprite=20> Trees <size=60%>No Cover, high Aim Hinderance, two levels</size>";
                break;
            case 138:
                sText = "<sprite=138> Debris <size=60%>Poor Cover, Aim Hinderance / unless firing from above</size>";
                break;
            case 11:
                sText = "<sprite=11> Marsh <size=60%>No Cover, Aim Hinderance / unless firing from above</size>";
                break;
            case 109:
                sText = "<sprite=109> Smoke  <size=60%>No Cover, High Aim Hinderance, five levels</size>";
                break;
            case 336:
                sText = "<sprite=336> Target is Vehicle Crew <size=60%>Good Cover</size>";
                break;
            case 451:
                sText = "<sprite=451> Target is Vehicle Crew <size=60%>Good Cover</size>";
                break;
            case 291:
                sText = "<sprite=291> Target is AA/AT Gun in Sandbags <size=60%>Good Cover</size>";
                break;
            case 452:
                sText = "<sprite=452> Target is AA/AT Gun in Sandbags <size=60%>Good Cover</size>";
                break;
            case 23:
                sText = "<sprite=23> Target is Walking <size=60%>Good Aiming</size>";
                break;
            case 24:
                sText = "<sprite=24> Target is Running <size=60%>Good Aiming</size>";
                break;
            case 25:
                sText = "<sprite=25> Target is Moving in open ground <size=60%>without Cover or Aim Hinderance Good Aiming</size>";
                break;
            case 288:
                sText = "<sprite=288> Moved" +Environment.NewLine +
                    "<size=60%> has moved to a new Hex this turn, Extremely Poor Aiming</size>";
                break;
            case 41:
                sText = "<sprite=41> Wounded <size=60%>up to three Tank Crew, Poor Aiming</size>";
                break;
            case 27:
                sText = "<sprite=27> Range Two <size=60%>Good Aiming</size>";
                break;
            case 28:
                sText = "<sprite=28> Firing with Closed Hatch <size=60%>Poor Aiming</size>";
                break;
            case 149:
                sText = "<sprite=149> Fired on this Hex One time <size=60%>Good Aiming</size>";
                break;
            case 348:
                sText = "<sprite=348> Fired on this Hex Two times <size=60%>Better Aiming</size>";
                break;
            case 145:
                sText = "<sprite=145><sprite=145><sprite=145><sprite=145> Firing while Engine is On <size=60%>Extremely Poor Aiming</size>";
                break;
            case 29:
                sText = "<sprite=29> Very small Target <size=60%>Very Poor Aiming</size>";
                break;
            case 30:
                sText = "<sprite=30> Small Target <size=60%>Poor Aiming</size>";
                break;
            case 31:
                sText = "<sprite=31> Big Target <size=60%>Good Aiming</size>";
                break;
            case 32:
                sText = "<sprite=32> Huge Target <size=60%>Better Aiming</size>";
                break;
            case 292:
                sText = "<sprite=292> Target Vehicle is Moving <size=60%>Very Poor Aiming</size>";
                break;
            case 43:
                sText = "<sprite=43> Chance for Quick Reload <size=60%>the Main Gun</size>";
                break;
            case 160:
                sText = "<sprite=160> Chance for Quick Reload <size=60%>the Main Weapon</size>";
                break;
            case 111:
                sText = "<sprite=111> Chance to Destroy <size=60%>the Hull Frontal Armor</size>";
                break;
            case 112:
                sText = "<sprite=112> Chance to Destroy <size=60%>the Hull Side Armor</size>";
                break;
            case 113:
                sText = "<sprite=113> Chance to Destroy <size=60%>the Hull Rear Armor</size>";
                break;
            case 114:
                sText = "<sprite=114> Chance to Destroy <size=60%>the Turret Frontal Armor</size>";
                break;
            case 115:
                sText = "<sprite=115> Chance to Destroy <size=60%>the Turret Side Armor</size>";
                break;
            case 116:
                sText = "<sprite=116> Chance to Destroy <size=60%>the Turret Rear Armor</size>";
                break;
            // IDs 79, 80 and 81 all produce the same four-sprite HE string, so any of them shows
            // the same tooltip.
            case 79:
            case 80:
            case 81:
                sText = "<sprite=79><sprite=80><sprite=80><sprite=81> Firing HE <size=60%>High Explosive</size>";
                break;
            case 82:
            case 83:
            case 84:
                sText = "<sprite=82><sprite=83><sprite=83><sprite=84> Firing AP <size=60%>Armor Piercing</size>";
                break;
            case 212:
            case 213:
            case 214:
                sText = "<sprite=212><sprite=213><sprite=213><sprite=214> Firing HEAT <size=60%>High Explosive Anti Tank</size>";
                break;
            // Both smoke-grenade IDs share one string. Unlike most entries, it has no size-60%
            // subtitle.
            case 167:
            case 168:
                sText = "<sprite=167><sprite=168>Firing Smoke Grenade";
                break;
            case 101:
                sText = "<sprite=101> Better <sprite=82><sprite=83><sprite=84> Penetration by short distance";
                break;
            case 102:
                sText = "<sprite=102> + Better <sprite=82><sprite=83><sprite=84> Penetration by short distance";
                break;
            case 104:
                sText = "<sprite=104> Less <sprite=82><sprite=83><sprite=84> Penetration on longer distance";
                break;
            case 105:
                sText = "<sprite=105> + Less <sprite=82><sprite=83><sprite=84> Penetration on longer distance";
                break;
            case 280:
                sText = "<sprite=280> Firing out door <size=60%>Very Poor Aiming</size>";
                break;
            case 282:
            case 283:
                sText = "<sprite=282><sprite=283> Firing Flamethrower <size=60%>ignores cover</size>";
                break;
            case 391:
                sText = "<sprite=391><sprite=391> Trench <size=60%>Good Cover</size>";
                break;
            case 75:
                sText = "<sprite=75><sprite=75><sprite=75><sprite=75> Bunker <size=60%>Excellent Cover</size></size>";
                break;
            case 196:
                sText = "<sprite=196> Tank <size=60%>No Cover, Aim Hinderance / unless fired on from above</size>";
                break;
            case 197:
                sText = "<sprite=197> Assault Gun <size=60%>No Cover, Aim Hinderance / unless fired on from above</size>";
                break;
            case 198:
                sText = "<sprite=198> Truck <size=60%>No Cover, Aim Hinderance / unless fired on from above</size>";
                break;
            case 199:
                sText = "<sprite=199> Halftrack <size=60%>No Cover, Aim Hinderance / unless fired on from above</size>";
                break;
            case 200:
                sText = "<sprite=200> Armored Car <size=60%>No Cover, Aim Hinderance / unless fired on from above</size>";
                break;
            case 201:
                sText = "<sprite=201> AA Truck <size=60%>No Cover, Aim Hinderance / unless fired on from above</size>";
                break;

        }
        // Unmatched IDs reach this point with an empty sText, which is still passed to Translate.
        if (!bGatherOn)
        {
            sText = localization.Translate(gameObject,Types.Translation_Type.SpriteToolTip, sText);
        }
        return sText;
    }
    /// <summary>
    /// Set only during Gather. Each text builder checks it to skip translation and return its
    /// English source string.
    /// </summary>
    bool bGatherOn = false;
    /// <summary>
    /// Feeds every reachable source string to the localization under its translation type, so the
    /// strings can be collected for translation. It depends on the builders returning untranslated
    /// text while bGatherOn is set.
    /// </summary>
    public void Gather(World world)
    {
        bGatherOn = true;
        // Without a localization there is nothing to gather into. The flag is reset so later
        // tooltips are translated again.
        if(world.Localization == null)
        {
            Debug.Log("Localization == null");
            bGatherOn = false;
            return;
        }
        // Walks the enum from LOSTool through RotateMapRight inclusive, relying on the members
        // between them having consecutive values. Types with no case in the builder contribute
        // empty strings.
        for (Types.HintButtonType hintButtonType = Types.HintButtonType.LOSTool; hintButtonType <= Types.HintButtonType.RotateMapRight; hintButtonType++)
        {
            world.Localization.Gather(gameObject, sHintButtonSymbol(hintButtonType), Types.Translation_Type.HintButton);
        }
        // Every action from undefinded up to, but not including, LastEnumValue is gathered,
        // including values that fall through the switch and give "<sprite=0> ".
        for (Types.ActionType actionType = Types.ActionType.undefinded; actionType < Types.ActionType.LastEnumValue; actionType++)
        {
            world.Localization.Gather(gameObject, sHintActionButton(actionType), Types.Translation_Type.ActionType);
        }
        // ID 0 is gathered three times with descriptions holding three, two and zero sprite-0
        // tags, so each of the three leader-bonus strings gets its own key.
        world.Localization.Gather(gameObject, sGetText(0,"<sprite=0><sprite=0><sprite=0>"), Types.Translation_Type.SpriteToolTip);
        world.Localization.Gather(gameObject, sGetText(0, "<sprite=0><sprite=0>"), Types.Translation_Type.SpriteToolTip);
        world.Localization.Gather(gameObject, sGetText(0, ""), Types.Translation_Type.SpriteToolTip);
        // Sweeps IDs 1 to 399. IDs above that range are not gathered here, and IDs with no case
        // pass an empty string.
        for (int nSpriteID = 1; nSpriteID < 400; nSpriteID++)
        {
            world.Localization.Gather(gameObject, sGetText(nSpriteID,""), Types.Translation_Type.SpriteToolTip);
        }
        // Must be reset so normal Show calls translate again after gathering.
        bGatherOn = false;
    }
}
