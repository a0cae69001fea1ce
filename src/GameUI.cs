/*
 * A Unity MonoBehaviour that connects the World game state to the in-game interface. Init must run
 * first: it stores the World that nearly every other method reads, registers the full-screen
 * panels and the four unit panels, initializes and gathers the sub-panels, and then processes
 * localization. SetScenario then sets up a loaded scenario: victory mode and exit goals, nation
 * symbol, EC sprite, checkmarks, progress bar and victory-goal panel. During play, other code
 * calls the small API methods to update texts, sprites, tool buttons and sounds. Button handlers
 * check world state (busy, open dialog, phase) before passing the action on to MapStrategic,
 * CameraManager, StrategyCam or a panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using static myFunctions.Functions;
using Types;
using Debug = UnityEngine.Debug;

public class GameUI : MonoBehaviour {

  #region small victory Checkmarks
  /// <summary>
  /// The two checkmark images swap between CheckedSprite and UnCheckedSprite through
  /// SetFirstCheckmark and SetSecondCheckmark; SetScenario checks both when a scenario starts.
  /// </summary>
  [Header("small victory Checkmarks")]
  public Image ImageFirstCheckMark;
  public Image ImageSecondCheckMark;
  public Sprite CheckedSprite;
  public Sprite UnCheckedSprite;
  #endregion

  [Header("Tooltip")]
  public ToolTip ToolTip;
  #region Color
  /// <summary>
  /// Fixed text colors: red marks VP totals below zero or below the exit goal and CPU
  /// defensive-fire counts, blue marks the human side's defensive-fire count.
  /// </summary>
  Color colorBlueNation = HexToColor("3C7896");
  Color colorRedNation = HexToColor("BC4157");
  #endregion

  #region Workshop
  [Header("Workshop")]
  public WorkshopScenarioStarter workshopScenarioStarter;
  private const int NMAxRowVPs = 23;
  #endregion

  #region Group Marker Top Left Corner
  [Header("TopLeftCornerSprites")]
  public List<Sprite> aTopLeftCornerSprites = new List<Sprite>();
  public List<Sprite> aTopLeftCornerPlayerNationSprites = new List<Sprite>();
  #endregion

  #region ProgressBar
  [Header("ProgressBar")]
  public ProgressBar PhaseProgressBar;
  #endregion

  #region BottomLeftCorner
  [Header("BottomLeftCorner")]
  public FireResultDescription FireResultDescription;
  #endregion

  #region MyHearAttribut
  [Header("Button Hint")]
  public Button ButtonHint;
  [Header("Button LOS Tool")]
  public Button Button_LOSTool_On;
  public Button Button_LOSTool_Off;
  public Image LOSTool_Image_Disabled;
  [Header("Resign Tool")]
  public GameObject ResignTool;
  public Button Button_Resign;
  public Image ResignTool_Image_Disabled;
  [Header("Button Plane Tool")]
  public Button Button_PLane_Tool_On;
  public Button Button_Plane_Tool_Off;
  public Image PlaneTool_Image_Disabled;
  [Header("Button Help and Goal")]
  public Button Button_Help;
  public Button Button_VPGoal;
  #endregion

  [Header("CanvasScaler")]
  public CanvasScaler CanvasScaler;

  /// <summary>
  /// Handed to all four PanelUnits instances in Init.
  /// </summary>
  [Header("Group Flag Sprites")]
  public List<Sprite> HexInfoSprtes;
  public Image TopLeftCornerImage;
  public Image TopLeftCornerPlayerNationsImage;

  #region EC MyHearAttribut
  [Header("EC States")]
  public Image imageEC;
  public Sprite Sprite_EC_VeryCold;
  public Sprite Sprite_EC_Cold;
  public Sprite Sprite_EC_Moderate;
  public Sprite Sprite_EC_Hot;
  public Sprite Sprite_EC_VeryHot;
  #endregion

  #region Building States -  MyHearAttribut
  [Header("Building States")]
  public Image imageRoof;
  public Image imageSecondLevel;
  public Image imageFirstLevel;
  public Image imageGroundLevel;
  #endregion

  #region MyHearAttribut
  [Header("Camera Mode")]
  public Toggle ToggleCamOnEnemy;
  public Button ToggleCamOnOff;
  public Sprite SpriteCamOn;
  public Sprite SpriteCamOff;
  #endregion

  #region FPS Counter
  [Header("FPS Counter")]
  public GameObject FPSCounter;

  #endregion

  #region DebugText
#pragma warning disable 0414
  /// <summary>
  /// These debug switches are only assigned at their declarations, so showHexValues always takes
  /// the branches they fix here: AI and vehicle risk text on, hinterland, sector and infantry risk
  /// text off.
  /// </summary>
  private bool bShowHinterlandRanges = false;
  private bool bShowInfantryRisk = false;
  private bool bShowInfantryRiskByVehicle = false;
  private bool bShowVehicleRisk = true;
  private bool bShowAI = true;
  private bool bShowSector = false;
  /// <summary>
  /// Last hex passed to WreckManager and PanelHexDescription, so showHexValues refreshes those two
  /// only when the hovered hex changes.
  /// </summary>
  private Hex LastLastHex;
#pragma warning restore 0414
  #endregion

  #region ActiveLampTimerControl
  /// <summary>
  /// m_bActiveLampOn flips on every ActiveLamp call, so the lamp alternates between red and white.
  /// nActivetedCounter adds up the deltas until ActiveLampOff sets it back to zero.
  /// </summary>
  private bool m_bActiveLampOn;
  int nActivetedCounter = 0;
  #endregion

  #region MyHearAttribut
  [Header("Turn Phase fadeout text")]
  public TMPro.TMP_Text TMP_Turn;
  public TMPro.TMP_Text TMP_GameSaved;
  #endregion

  #region public UI PanelList
  [Header("UI Scrips")]
  public PanelMainMenuUI PanelMainMenuUI;
  public BackgroundUI BackgroundUI;
  public ButtonEndTurn ButtonEndTurn;
  public PanelLoadScenarioDialog PanelLoadScenarioDialog;

  public GameObject PanelTopLeft;
  public PanelDialogUI PanelDialogUI;
  public PanelProgress PanelProgressUI;
  public PanelUnits PanelUnits;
  public PanelUnits PanelEnemyUnits;
  public PanelUnits PanelOwnUnits;
  public PanelUnits PanelOwnUnitsInMelee;
  public PanelLoadVictoryDialog PanelLoadVictoryDialog;
  public PanelResignDialog PanelResignDialog;
  public PanelReinforcmentDialog PanelReinforcementDialog;
  public PanelHelpDialog PanelHelpDialog;
  public PanelHexDescription PanelHexDescription;
  public PhaseDisplay PhaseDisplay;
  public FatigueDisplay FatigueDisplay;
  public PanelAdvisor PanelAdvisor;
  public PanelHint PanelHint;
  public PanelVictoryGoal PanelVictoryGoal;

  public GameObject PanelWorkshop;
  public PanelWorkshop panelWorkshop;
  public CounterPictureView PanelReinforcements;
  public WreckManager WreckManager;
  public SWonGroundManager SWonGroundManager;

  /// <summary>
  /// Copied from ScenarioLoader in SetScenario. The three exit values are only written for
  /// BreakThrough scenarios; in other modes they keep whatever they held before, which is 0 until a
  /// BreakThrough scenario has been loaded.
  /// </summary>
  [HideInInspector]
  public FightForVictoryMode nFightForVictoryMode;
  [HideInInspector]
  public int nTurnsToExit;
  [HideInInspector]
  public int nPercentToExit;
  [HideInInspector]
  public int nCVPToExit;



  //RawScrips
  public Image ImageDefensiveFireHex;
  #endregion

  #region PanelCampaign
  public PanelCampaign PanelCampaign;
  #endregion

  #region Texts
  [Header("Text")]
  public TMPro.TMP_Text DefensiveFireHexText;
  public TMPro.TMP_Text MovingSoldiersText;
  public TMPro.TMP_Text ActiveLampText;
  public TMPro.TMP_Text TutorialAdvisorText;
  #endregion

  #region Panels
  [Header("Panels")]
  public GameObject PanelTopLeftUnits;
  public GameObject PanelBottomRightUnits;
  public Image PanelActiveLamp;
  public OrderPopUp OrderPopUp;
  public OrderPopUp InfoPopUp;
  public Image PanelMainMenu;
  public Image PanelProgress;
  public Image PanelLoadVictoryDialogImage;
  public Image PanelInGame;
  public Image Panel_Advisor;
  public Image Panel_Hint;
  public Image PanelLoadScenario;
  public Image PanelPlayPreview;
  public PanelPlayGame PanelPlayGame;
  public PanelExitDuringGame PanelExitDuringGame;
  public Image PanelHelp;
  public Image PanelDefeatDialog;
  public PanelTutorial PanelTutorial;
  public Image PanelTutorialDialog;
  public PanelTutorialEnd PanelTutorialEnd;
  public Image PanelTutorialEndDialog;
  public Image PanelOptionsDialogImage;
  public PanelOptionsDialog PanelOptionsDialog;
  public Image PanelLoadPreviousTurnDialogImage;
  public PanelLoadPreviousTurn PanelLoadPreviousTurnDialog;
  public Image PaneShowScenarioImage;
  public PanelLoadScenarioDialog PaneShowScenarioDialog;
  public Image PanelTranslateImage;
  public PanelTranslate PanelTranslate;
  public Image PanelTutorialAdvisor;
  #endregion

  #region Victory Points Symbols
  [Header("Victory Points Symbols")]
  private Nationality playerNation;
  private Fraction playerFraction;
  public Sprite GermanSymbol;
  public Sprite AmericanSymbol;
  public Sprite RussianSymbol;
  public Image PlayerNationImage;
  public TMPro.TMP_Text PlayerVictoryPointsText;
  public TMPro.TMP_Text PlayerVictoryPointsInLocationsText;
  #endregion

  #region Dialogs
  [Header("Dialog")]
  public Image PanelDialog;
  public Image PanelInsertKeyDialog;
  #endregion

  [Header("Siegel Sprites")]
  public Sprite SpriteSiegelVictory;
  public Sprite SpriteSiegelDefeat;

  #region Audio
  [Header("Audio")]
  public AudioClip MouseOverScrollItem;
  public AudioClip MouseOverButton;
  public AudioClip ButtonClickAudioClip;
  public AudioClip ToggleLockAudioClip;
  public AudioClip ToggleAudioClip;
  public AudioClip CameraChange;
  public AudioClip VPKillGain;
  public AudioClip VPKillGainEnemy;
  public AudioClip VPLocationGain;
  public AudioClip VPLocationGainEnemy;
  public AudioClip YourPlayerPhaseClip;
  #endregion

  #region Texts & RectTransform
  [Header("Texts & RectTransform")]
  public Text VersionNumberText;
  public Text UpdateAvailableText;
  public Text ScenarioNameText;
  public Text RestartRequiredText;
  public Text HexText;
  public Text FireCalculationText;
  #endregion

  /// <summary>
  /// Delay in seconds handed to MapStrategic.SetDealtime after an end-turn click, following the
  /// inline comments about waiting for the save.
  /// </summary>
  private const float fStartNextPhaseDealTime = 0.15f;

  #region AudioSources
  public AudioSource GameUIAudioSource;
  public AudioSource GameUIAudioSource2;
  public AudioSource GameUIAudioSource3;
  public AudioSource GameUIAudioSourceCancleAdvance;
  public AudioClip InGameButtoClip;
  public AudioClip PlayerNextPhase;
  public AudioClip PlayerEndPhase;
  public AudioClip AutoNextPhase;
  public AudioClip DismantleClip;
  public AudioClip AssembleClip;
  public AudioClip DropClip;
  public AudioClip GrabClip;
  public AudioClip RecombineClip;
  public AudioClip SmokeDispenserOKClip;
  public AudioClip SmokeDispenserFailClip;
  public AudioClip DismountClip;
  #endregion

  #region public others
  #endregion

  #region private
  /// <summary>
  /// Filled in Init. SetScenario and CheckCounterInPanelUnits loop over it, so before Init those
  /// loops do nothing.
  /// </summary>
  private List<PanelUnits> aPanelUnits = new List<PanelUnits>();
  /// <summary>
  /// Full-screen panels that changePanelTo treats as mutually exclusive: showing one hides all the
  /// others.
  /// </summary>
  private List<Image> aPanelList = new List<Image>();
  private World world;
  private bool bExtraWideWasSet = false;
  /// <summary>
  /// Starts true so that the SetResignToolOnOff(false) call in Init really disables the tool;
  /// EnableResignTool and DisableResignTool only act when this flag differs from the request.
  /// </summary>
  private bool m_bResignToolOn = true;
  #endregion
  /// <summary>
  /// Set by every showDialog variant and cleared by hideDialog.
  /// </summary>
  private bool m_bOnDisplayDialog;
  /// <summary>
  /// Hex the unit camera last centred on; ButtonUnitCamClick returns to it when no counter is
  /// active.
  /// </summary>
  Hex oldUnitCamHex;

  #region ProgressbarAPI
  public void SetFirstCheckmark(bool bChecked) {
    SetCheckMark(this.ImageFirstCheckMark, bChecked);
  }
  public void SetSecondCheckmark(bool bChecked) {
    SetCheckMark(this.ImageSecondCheckMark, bChecked);
  }
  /// <summary>
  /// Chooses the sprite through Check or UnCheck; the image reference must be set in the inspector.
  /// </summary>
  private void SetCheckMark(Image image, bool bChecked) {
    if (bChecked) {
      Check(image);
      return;
    }
    UnCheck(image);
  }
  private void Check(Image image) {
    image.sprite = this.CheckedSprite;
  }
  private void UnCheck(Image image) {
    image.sprite = this.UnCheckedSprite;
  }
  public void SetProgressbarToZero() {
    PhaseProgressBar.SetToZero();
  }
  /// <summary>
  /// Resets to zero before setting the new maximum, so a phase with a new length starts from an
  /// empty bar.
  /// </summary>
  public void SetProgressbarMaximum(int nMax) {
    PhaseProgressBar.SetToZero();
    PhaseProgressBar.SetMaximum(nMax);
  }
  public void SetProgress(int nProgress) {
    PhaseProgressBar.SetProgress(nProgress);
  }
  #endregion

  #region LLeftBottomCornerDescriptionAPI
  public void SetFireResultDescription(string s) {
    FireResultDescription.SetDescription(s);
  }
  #endregion

  #region ScenarioECAPI
  /// <summary>
  /// Maps each of the five EC values to its sprite; any other value leaves the current sprite as it
  /// is.
  /// </summary>
  public void SetScenarioEC(ScenarioEC scenarioEC) {
    switch (scenarioEC) {
      case ScenarioEC.VeryCold: this.imageEC.sprite = this.Sprite_EC_VeryCold; break;
      case ScenarioEC.Cold: this.imageEC.sprite = this.Sprite_EC_Cold; break;
      case ScenarioEC.Moderate: this.imageEC.sprite = this.Sprite_EC_Moderate; break;
      case ScenarioEC.Hot: this.imageEC.sprite = this.Sprite_EC_Hot; break;
      case ScenarioEC.VeryHot: this.imageEC.sprite = this.Sprite_EC_VeryHot; break;
    }
  }
  #endregion

  #region ButtonBuildingStateAPI
  /// <summary>
  /// Forces FirstLevelOff and then runs the normal button handler, so the displayed state becomes
  /// whatever AdvanceBuildingLevelState produces after FirstLevelOff. It also plays the button
  /// sound.
  /// </summary>
  public void ResetBuildingState() {
    world.MapStrategic.eBuildingLevelState = Types.BuildingLevelState.FirstLevelOff;
    ButtonBuildingState();
  }


  /// <summary>
  /// Advances the map's building level state first and then colors the four level icons from the
  /// new state. Levels are greyed from the top down: SecondLevelOff, for example, greys the roof
  /// and second level and leaves the first and ground levels white.
  /// </summary>
  public void ButtonBuildingState() {
    AudioPlayInGameButton();
    world.MapStrategic.AdvanceBuildingLevelState(world.MapLoader);
    // Both colors are built from hex strings on every call; white means visible, grey means
    // hidden.
    Color white = HexToColor("E3E5CA");
    Color grey = HexToColor("6D6D6D");
    switch (world.MapStrategic.eBuildingLevelState) {
      case Types.BuildingLevelState.allOn:
        this.imageRoof.color = white;
        this.imageSecondLevel.color = white;
        this.imageFirstLevel.color = white;
        this.imageGroundLevel.color = white;
        break;
      case Types.BuildingLevelState.RoofOff:
        this.imageRoof.color = grey;
        this.imageSecondLevel.color = white;
        this.imageFirstLevel.color = white;
        this.imageGroundLevel.color = white;
        break;
      case Types.BuildingLevelState.SecondLevelOff:
        this.imageRoof.color = grey;
        this.imageSecondLevel.color = grey;
        this.imageFirstLevel.color = white;
        this.imageGroundLevel.color = white;
        break;
      case Types.BuildingLevelState.FirstLevelOff:
        this.imageRoof.color = grey;
        this.imageSecondLevel.color = grey;
        this.imageFirstLevel.color = grey;
        this.imageGroundLevel.color = white;
        break;
    }
  }
  #endregion

  #region ToggleCamOnEnemyAPI
  public void ToggleCamOnEnemyClick() {
    world.CameraManager.ToggleCamOnEnemy();
  }
  public void SetCameraBrain_Off() {
    world.CameraManager.SetCameraBrain_Off();
  }
  #endregion

  #region CamOnOffAPI
  public void ToggleCamOnOffClick() {
    world.CameraManager.ToggleCameraBrain();
  }

  /// <summary>
  /// The sprite is the opposite of the state: with the camera brain on, the button shows
  /// SpriteCamOff, and with it off, SpriteCamOn.
  /// </summary>
  public void setSpriteCam() {
    if (world.CameraManager.bBrainOn) {
      this.ToggleCamOnOff.image.sprite = this.SpriteCamOff;
      return;
    }

    this.ToggleCamOnOff.image.sprite = this.SpriteCamOn;
  }
  #endregion

  #region FPSCounterAPI
  public void ToggleFPS() {
    FPSCounter.SetActive(!FPSCounter.activeSelf);
  }
  #endregion

  #region ShowFireCalculationAPI
  /// <summary>
  /// Clears the text when fire text is switched off, so an earlier calculation does not stay on
  /// screen.
  /// </summary>
  public void showFireCalculation(string s) {
    if (world.bShowFireText) {
      FireCalculationText.text = s;
      return;
    }
    FireCalculationText.text = "";
  }
  #endregion

  #region ShowHexValuesAPI
  /// <summary>
  /// Builds the debug overlay for the hovered hex from two strings: s_Hex, which holds the AI or
  /// counter line, and s_Debug, which holds the sector, hinterland and risk details. Both go into
  /// HexText only when world.bShowTacticText is set and h is not null; in every other case except
  /// the hinterland early return, HexText is cleared.
  /// </summary>
  public void showHexValues(Hex h) {
    //DEBUG
    if (LastLastHex != h || LastLastHex == null) {
      this.WreckManager.setHex(h);
      this.PanelHexDescription.setHex(h);
      LastLastHex = h;
    }

    if (world.bShowTacticText) {
      string Enter = Environment.NewLine;
      if (h != null) {
        string s_Hex = " ";
        string s_Debug = "";
        s_Debug = s_Debug + Enter;

        // The counter shown in the AI section. It prefers the counter that acted last in the hex
        // and falls back to TheCounterInHex.
        Counter rShowCounter=null;
        #region ShowAI
        if (h.bHasCounters) {
          if (this.bShowAI) {
            rShowCounter = h.TheCounterInHexWithLastAction;
            if (rShowCounter == null) {
              rShowCounter = h.TheCounterInHex;
            }
            if (rShowCounter != null) {
              s_Hex = s_Hex + Enter;
              s_Hex = s_Hex + Enter;
              // For CPU-owned counters the hunter's last action follows two newlines; for
              // human-owned counters s_Hex is replaced by the counter name alone, which drops
              // those newlines.
              if (rShowCounter.owningPlayer.bCPU) {
                s_Hex = s_Hex + rShowCounter.Hunter.sLastAction;
              }
              else {
                s_Hex = rShowCounter.sName;
              }
            }
          }
        }
        #endregion

        #region ShowSector
        // Sector details: counter count, the battle of a CPU counter's cluster, the hex distance
        // from the active counter, and the building ID for building hexes.
        if (this.bShowSector) {
          rShowCounter = h.TheCounterInHex;
          s_Hex = s_Hex + " Counter: " + h.nCounters().ToString() + Enter;
          if (rShowCounter.owningPlayer.bCPU) {
            if (rShowCounter.Hunter.Front.Cluster.Battle != null) {
              s_Hex = s_Hex + rShowCounter.Hunter.Front.Cluster.Battle.sName + Enter;
            }
          }
          if (world.activeCounter.bHasActives) {
            s_Debug = s_Debug + Enter + " Range " + hexDistance(world.activeCounter.actualCounterHex, h).ToString();
          }
          if (h.bIsBuilding) {
            s_Debug = s_Debug + Enter + " Building ID " + h.Building.ID.ToString();
          }
        }
        #endregion

        #region ShowHinterlandRanges
        // Hinterland test, traced for a hex with a Sector. nCPUMP_ByPath is the MP distance from
        // the sector to the nearest Human_Cluster, which is stored in mECLusterIfAny. From that
        // cluster's centre, nHumanMP_ByPath is the distance to the nearest AI infantry cluster,
        // stored in mOCLusterIfAny. nHumanMP_ByManhatten is the distance from this hex to that AI
        // cluster.
        if (this.bShowHinterlandRanges) {
          if (h.Sector == null) {
            // Returning here skips the final assignment, so HexText keeps the text built for an
            // earlier hex.
            return;  //for only for Sector Hexe
          }
          s_Debug = s_Debug + "Sector nVPLSectorDistance: " + h.Sector.nVPLSectorDistance.ToString() + Enter;

          Cluster mOCLusterIfAny = null;
          Cluster mECLusterIfAny = null;
          int nHumanMP_ByPath = 0;
          int nHumanMP_ByManhatten = 0;
          int nCPUMP_ByPath = 0;
          // The two later distances are computed only when this one is positive and a cluster was
          // found; otherwise both stay 0 and the verdict stays " no".
          nCPUMP_ByPath = h.Sector.nGetClosest_Any_Cluster_MPs(ref mECLusterIfAny, ReinforcementPointType.Human_Cluster);
          string sName = " no";
          if ((nCPUMP_ByPath > 0) && (mECLusterIfAny != null)) {
            nHumanMP_ByPath = mECLusterIfAny.CenterHex.nGetClosest_Infantry_Cluster_MPs(ref mOCLusterIfAny, ReinforcementPointType.AI_Cluster);
            if ((nHumanMP_ByPath >= 0) && (mOCLusterIfAny != null)) {
              nHumanMP_ByManhatten = h.nGetCluster_MPs_Infantry(mOCLusterIfAny, ReinforcementPointType.AI_Cluster);
              // Worked example: nCPUMP_ByPath 6, nHumanMP_ByPath 4 and nHumanMP_ByManhatten 5 give
              // 6 >= 4 and 5 <= 6, so the verdict becomes "Yes ".
              if ((nHumanMP_ByManhatten >= 0) && (nCPUMP_ByPath >= nHumanMP_ByPath) && (nHumanMP_ByManhatten <= nCPUMP_ByPath)) {
                sName = "Yes ";
              }
            }
          }

          if (mOCLusterIfAny != null) {
            s_Debug = s_Debug + "OC; " + mOCLusterIfAny.CenterHex.sName + Enter;
          }
          else {
            s_Debug = s_Debug + "OC NULL " + Enter;
          }
          if (mECLusterIfAny != null) {
            s_Debug = s_Debug + "EC; " + mECLusterIfAny.CenterHex.sName + Enter;
          }
          else {
            s_Debug = s_Debug + "EC NULL " + Enter;
          }
          s_Debug = s_Debug + "Closest Fighting Cluster MPs: " + h.nGetRange_To_Fighting_Cluster_MPs_Infantry().ToString() + Enter;

          s_Debug = s_Debug + "nRangeB: " + nCPUMP_ByPath.ToString() + Enter;
          s_Debug = s_Debug + "nRangeA: " + nHumanMP_ByPath.ToString() + Enter;
          s_Debug = s_Debug + "nRangeC: " + nHumanMP_ByManhatten.ToString() + Enter;
          s_Debug = s_Debug + "(nRangeB >= nRangeA && nRangeC <= nRangeB + nRangeA) " + sName + Enter;

          s_Debug = s_Debug + " nGetMPs_to_Enemy_VPL " + h.nGetMPs_to_Enemy_VPL(Fraction.Axis).ToString() + Enter;
          string ssz = "";
          int nz = h.nGetClosestRFP_MPs_Tank(ref ssz);
          s_Debug = s_Debug + " h.nGetClosestRFP_MPs_Tank() " + nz.ToString() + " " + ssz + Enter;
        }
        #endregion

        #region ShowSoldierRisk
        else {
          // This branch runs only when the hinterland display is off.
          if (this.bShowSector) {
            s_Debug = s_Debug + " Hex: " + h.sName + Enter;
            if (h.Sector != null) { s_Debug = s_Debug + h.Sector.sName + Enter; } else { s_Debug = s_Debug + "Null" + Enter; }
            s_Debug = s_Debug + h.terrainType.ToString() + " Level:" + h.UnitLevel.ToString() + " L " + h.nBlockingLOSLevel.ToString();
            if (h.bIsBlaze) { s_Debug = s_Debug + " BLAZE"; }
            s_Debug = s_Debug + Enter;
            s_Debug = s_Debug + h.sGetClosestRFP_MPs() + Enter;
            s_Debug = s_Debug + "RH " + h.getRowHouseString() + Enter;
            s_Debug = s_Debug + Enter;
          }

          // Shows the fire data of the side opposed to the CPU together with the CPU side's risk.
          // When the CPU plays Axis, these are the Allied firepower, fire, see and DRM values and
          // the Axis risk percentages; otherwise the mirrored set is shown.
          if (this.bShowInfantryRisk) {
            if (world.getCPUPlayerFraction() == Fraction.Axis) {
              s_Debug = s_Debug + " Allied FP " + h.fAlliedFirePower.ToString() + Enter;
              s_Debug = s_Debug + " Allied fire " + h.nAlliedCanFire.ToString() + Enter;
              s_Debug = s_Debug + " Allied See " + h.nAlliedCanSee.ToString() + Enter;
              s_Debug = s_Debug + " Allied DRM " + h.nAllied_DRM.ToString() + Enter;
              if (h.bAlliedFFMO) { s_Debug = s_Debug + " Allied FFMO " + Enter; }
              if (h.bHighAdvantage_vs_AllEnemy(Fraction.Allied)) { s_Debug = s_Debug + " Allied High-ADV " + Enter; }
              if (h.bEnemyNoTerrainDRM(Fraction.Allied)) { s_Debug = s_Debug + " Allied NO TEM " + Enter; }
              // The "P" format multiplies by 100 and adds the culture's percent sign, so 0.25
              // appears as about "25.00 %".
              s_Debug = s_Debug + " Axis Risk " + h.fAxisRiskPercent.ToString("P") + Enter;
              s_Debug = s_Debug + " Axis Inf by V Risk " + h.fAxis_Infantry_by_Vehicle_RiskPercent.ToString("P") + Enter;



            }
            else {
              s_Debug = s_Debug + " Axis FP " + h.fAxisFirePower.ToString() + Enter;
              s_Debug = s_Debug + " Axis Fire " + h.nAxisCanFire.ToString() + Enter;
              s_Debug = s_Debug + " Axis See " + h.nAxisCanSee.ToString() + Enter;
              s_Debug = s_Debug + " Axis DRM " + h.nAxis_DRM.ToString() + Enter;
              if (h.bAxisFFMO) { s_Debug = s_Debug + " Axis FFMO " + Enter; }
              if (h.bHighAdvantage_vs_AllEnemy(Fraction.Axis)) { s_Debug = s_Debug + " Axis High-ADV " + Enter; }
              if (h.bEnemyNoTerrainDRM(Fraction.Axis)) { s_Debug = s_Debug + " Axis NO TEM " + Enter; }
              s_Debug = s_Debug + " Allied Risk " + h.fAlliedRiskPercent.ToString("P") + Enter;
              s_Debug = s_Debug + " Allied Inf by V Risk " + h.fAllied_Infantry_by_Vehicle_RiskPercent.ToString("P") + Enter;
            }
          }
          else if (this.bShowInfantryRiskByVehicle) {
            s_Debug = s_Debug + " Allied Inf by V Risk " + h.fAllied_Infantry_by_Vehicle_RiskPercent.ToString("P") + Enter;
            s_Debug += Enter;
            s_Debug = s_Debug + " Axis Inf by V Risk " + h.fAxis_Infantry_by_Vehicle_RiskPercent.ToString("P") + Enter;
            s_Debug += Enter;
            s_Debug += Enter;
            s_Debug = s_Debug + " Allied V Risk " + h.fAllied_Vehicle_RiskPercent.ToString("P") + Enter;
            s_Debug = s_Debug + " Axis Final To Hit " + h.nAxis_Vehicle_FinalToHit.ToString() + Enter;
            s_Debug += Enter;
            s_Debug = s_Debug + " Axis V Risk " + h.fAxis_Vehicle_RiskPercent.ToString("P") + Enter;
            s_Debug = s_Debug + " Allied Final to Hit " + h.nAllied_Vehicle_FinalToHit.ToString() + Enter;
            s_Debug += Enter;
            // "F10" prints the value with ten decimal places.
            s_Debug = s_Debug + " TankMoveTo " + h.nCanSeeAt_nEnemy_TankCan_MoveTo.ToString("F10");
          }
          // Independent of the two blocks above, so with the default switches these two vehicle
          // risk lines are the only risk text shown.
          if (this.bShowVehicleRisk) {
            s_Debug = s_Debug + " Allied V Risk " + h.fAllied_Vehicle_RiskPercent.ToString("P") + Enter;
            s_Debug = s_Debug + " Axis V Risk " + h.fAxis_Vehicle_RiskPercent.ToString("P") + Enter;
          }
        }
        #endregion
        // Layout: a blank line, the AI or counter line, a newline, then s_Debug, which starts with
        // its own newline.
        this.HexText.text = Enter + s_Hex + Enter + s_Debug;
      }
      else {
        this.HexText.text = "";
      }
      return;
    }
    this.HexText.text = "";
  }
  public void showDebugValues(string sText, string sValue) {
  }
  #endregion

  #region ActiveLampControlAPI

  /// <summary>
  /// Adds n to the running count and shows it padded to three digits: 0 gives "000", 7 gives "007",
  /// 42 gives "042". Each call also makes the lamp visible and flips its color, whatever the value
  /// of n.
  /// </summary>
  public void ActiveLamp(int n) {
    string s_Debug = "";
    this.nActivetedCounter = this.nActivetedCounter + n;
    if (nActivetedCounter == 0) {
      s_Debug = "000";
    }
    else if (nActivetedCounter < 10) {
      s_Debug = "00" + this.nActivetedCounter.ToString();
    }
    else if (nActivetedCounter < 100) {
      s_Debug = "0" + this.nActivetedCounter.ToString();
    }
    this.ActiveLampText.text = s_Debug;

    this.m_bActiveLampOn = !this.m_bActiveLampOn;
    if (PanelActiveLamp.enabled == false) {
      PanelActiveLamp.enabled = true;
    }
    if (this.m_bActiveLampOn) {
      PanelActiveLamp.color = Color.red;
    }
    else {
      PanelActiveLamp.color = Color.white;
    }
  }

  /// <summary>
  /// Resets the count so the next ActiveLamp call starts from zero, then hides both the text and
  /// the lamp.
  /// </summary>
  public void ActiveLampOff() {
    nActivetedCounter = 0;
    ActiveLampText.text = "";
    PanelActiveLamp.enabled = false;
  }

  #endregion

  #region VictoryTextsAPI
  /// <summary>
  /// Restores the normal font size after SetVictoryPoints has enlarged the text to 24.
  /// </summary>
  public void SetVictoryPointsNormal() {
    this.PlayerVictoryPointsText.fontSize = 22;
  }
  /// <summary>
  /// Adds nBubbleCVPs to exit points in break-through scenarios and to victory points otherwise. It
  /// then refreshes the location line and redraws the main line according to nFightForVictoryMode.
  /// </summary>
  public void SetVictoryPoints(int nBubbleCVPs) {
    if (world.ScenarioLoader.bBreakThrough) {
      world.nPlayer_ExitPoints = world.nPlayer_ExitPoints + nBubbleCVPs;
    }
    else {
      world.nPlayer_VictoryPoints = world.nPlayer_VictoryPoints + nBubbleCVPs;
    }

    SetPlayerVictoryPointsInLocations();

    switch (nFightForVictoryMode) {
      case FightForVictoryMode.FightForVP: {
        if (world.nPlayer_VictoryPoints < 0) {
          PlayerVictoryPointsText.color = this.colorRedNation;
        }
        else {
          PlayerVictoryPointsText.color = Color.white;
        }
        PlayerVictoryPointsText.text = "VPs " + world.nPlayer_VictoryPoints.ToString();
        break; }
      case FightForVictoryMode.BreakThrough: {
        // Worked example with nCVPToExit 10: 7 exit points plus 2 gives 9, shown red as "VPs 9 /
        // 10"; one more point reaches 10 and turns the text white.
        if (world.nPlayer_ExitPoints < nCVPToExit) {
          PlayerVictoryPointsText.color = this.colorRedNation;
        }
        else {
          PlayerVictoryPointsText.color = Color.white;
        }
        PlayerVictoryPointsText.text = "VPs " + world.nPlayer_ExitPoints.ToString() + " / " + nCVPToExit.ToString();
        break;
      }
      // In Mixed mode neither text is changed here.
      case FightForVictoryMode.Mixed: break;
    }
    this.PlayerVictoryPointsText.fontSize = 24;
    this.PanelVictoryGoal.SetValues(world, nTurnsToExit, nCVPToExit);
  }
  



  /// <summary>
  /// FightForVP shows the VPs currently held in locations. BreakThrough shows the turns left, so
  /// with nTurnsToExit 8 and turn 3 the text reads "Turns 5". The victory-goal panel is refreshed
  /// in every mode.
  /// </summary>
  public void SetPlayerVictoryPointsInLocations() {
    switch (nFightForVictoryMode) {
      case FightForVictoryMode.FightForVP: {
        int nVP = world.nVPsInVPL();
        PlayerVictoryPointsInLocationsText.text = "VPL " + nVP.ToString();
        break;
      }
      case FightForVictoryMode.BreakThrough: {
        int n = nTurnsToExit - world.nAktuelTurn;
        PlayerVictoryPointsInLocationsText.text = "Turns " + n.ToString();
        break;
      }
      case FightForVictoryMode.Mixed: break;
    }
    this.PanelVictoryGoal.SetValues(world, nTurnsToExit, nCVPToExit);
  }
  /// <summary>
  /// Draws the same main line as SetVictoryPoints without adding points or changing the font size,
  /// then refreshes the location line.
  /// </summary>
  public void SetVictoryPoints_AtStart() {
    switch (nFightForVictoryMode) {
      case FightForVictoryMode.FightForVP: {
        if (world.nPlayer_VictoryPoints < 0) {
          PlayerVictoryPointsText.color = this.colorRedNation;
        }
        else {
          PlayerVictoryPointsText.color = Color.white;
        }
        PlayerVictoryPointsText.text = "VPs " + world.nPlayer_VictoryPoints.ToString();
        break; }
      case FightForVictoryMode.BreakThrough: {
        if (world.nPlayer_ExitPoints < nCVPToExit) {
          PlayerVictoryPointsText.color = this.colorRedNation;
        }
        else {
          PlayerVictoryPointsText.color = Color.white;
        }
        PlayerVictoryPointsText.text = "VPs " + world.nPlayer_ExitPoints.ToString() + " / " + nCVPToExit.ToString();
        break;
      }
      case FightForVictoryMode.Mixed: break;
    }
    SetPlayerVictoryPointsInLocations();
  }
  #endregion

  #region ScenarioAPI
  /// <summary>
  /// Requires Init to have run, because it reads world and loops over aPanelUnits. The victory mode
  /// and exit goals must be copied before SetVictoryPoints_AtStart and the victory-goal panel read
  /// them, which is why they are set first.
  /// </summary>
  public void SetScenario(Nationality _HumanPlayerNation, Nationality _CPUPlayerNation, int _ScenarioToWinPoints, ScenarioEC _nScenarioEC) {
    PhaseDisplay.Init(world);
    this.nFightForVictoryMode = world.ScenarioLoader.nFightForVictoryMode;
    switch (this.nFightForVictoryMode) {
      case FightForVictoryMode.BreakThrough: {
        nTurnsToExit = world.ScenarioLoader.nTurnsToExit;
        nPercentToExit = world.ScenarioLoader.nPercentToExit;
        nCVPToExit = world.ScenarioLoader.nCVPToExit;
        break;
      }
      case FightForVictoryMode.FightForVP: {
        break;
      }
      case FightForVictoryMode.Mixed: break;
    }
    // Tutorial scenarios show the advisor panel with the text from ScenarioLoader; other scenarios
    // hide it.
    if (world.ScenarioLoader.bIsTutorial) {
      this.PanelTutorialAdvisor.gameObject.SetActive(true);
      this.TutorialAdvisorText.text = world.ScenarioLoader.sTutorialAdvisor;
    }
    else {
      this.PanelTutorialAdvisor.gameObject.SetActive(false);
    }
    this.PanelHexDescription.SetOcean(world.MapLoader.bWithOcean, world.MapLoader.bIsDesert);

    playerNation = _HumanPlayerNation;
    world.nScenarioToWinPoints = _ScenarioToWinPoints;
    // Nationalities other than these three leave the symbol and fraction from the previous
    // scenario in place.
    switch (_HumanPlayerNation) {
      case Nationality.American:
        PlayerNationImage.sprite = AmericanSymbol;
        playerFraction = Fraction.Allied;
        break;
      case Nationality.Russian:
        PlayerNationImage.sprite = RussianSymbol;
        playerFraction = Fraction.Allied;
        break;
      case Nationality.German:
        PlayerNationImage.sprite = GermanSymbol;
        playerFraction = Fraction.Axis;
        break;
    }
    SetVictoryPoints_AtStart();

    Nationality HumanPlayerNation = _HumanPlayerNation;
    Nationality CPUPlayerNation = _CPUPlayerNation;

    // Every unit panel learns both nations so it can tell own counters from enemy counters.
    foreach (PanelUnits pUnits in this.aPanelUnits) {
      pUnits.SetPlayerNation(HumanPlayerNation, CPUPlayerNation);
    }
    switch (HumanPlayerNation) {
      case Nationality.American: {
        Sprite sprite = this.aTopLeftCornerPlayerNationSprites[0];
        break;
      }
      case Nationality.Russian: {
        Sprite sprite = this.aTopLeftCornerPlayerNationSprites[3];
        break;
      }
      case Nationality.German: {
        if (CPUPlayerNation == Nationality.Russian) {
          Sprite sprite = this.aTopLeftCornerPlayerNationSprites[2];
        }
        else {
          if (CPUPlayerNation == Nationality.American) {
            Sprite sprite = this.aTopLeftCornerPlayerNationSprites[1];
          }
        }
        break;
      }
    }

    // Clears what a previous scenario left behind: the defensive-fire display, the progress bar
    // and the fatigue display.
    SetScenarioEC(_nScenarioEC);
    SetDfensiveFireHexOff();
    SetProgressbarToZero();
    FatigueDisplay.Init(world);
    this.SetFirstCheckmark(true);
    this.SetSecondCheckmark(true);
    this.PanelVictoryGoal.SetValues(world, nTurnsToExit, nCVPToExit);
  }
  #endregion

  /// <summary>
  /// The order matters here. The world reference is stored first; the components that need a World
  /// are initialized; then world.Gather and every panel's Gather run; localization is processed
  /// only after that; and the unit panels and managers are set up last.
  /// </summary>
  public void Init(World _world) {
    world = _world;
    this.ToolTip.Hide();

    PanelTopLeft.SetActive(true);

    aPanelList.Add(PanelMainMenu);
    aPanelList.Add(this.PanelProgress);
    aPanelList.Add(PanelInGame);
    aPanelList.Add(Panel_Advisor);
    aPanelList.Add(Panel_Hint);
    aPanelList.Add(PanelLoadScenario);
    aPanelList.Add(PanelPlayPreview);
    aPanelList.Add(PanelTranslateImage);
    aPanelList.Add(PanelTutorialDialog);
    aPanelList.Add(PanelTutorialEndDialog);
    aPanelList.Add(PanelHelp);
    aPanelList.Add(PanelLoadVictoryDialogImage);
    aPanelList.Add(PanelOptionsDialogImage);
    aPanelList.Add(PanelLoadPreviousTurnDialogImage);
    aPanelList.Add(PaneShowScenarioImage);

    PanelVictoryGoal.gameObject.SetActive(false);

    SetDfensiveFireHexOff();
    ButtonEndTurn.Init(world);
    OrderPopUp.Init(world, false);
    InfoPopUp.Init(world, true);
    PanelDialogUI.Init(world);
    // The main menu UI is initialized here, and aPanelList ensures changePanelTo can later hide it
    // with the other panels.
    PanelMainMenuUI.init(world);  //Main Menu Panel is active at start

    world.Gather(world);

    PanelMainMenuUI.Gather(world);
    PanelPlayGame.Gather(world);
    PanelOptionsDialog.Gather(world);
    PanelExitDuringGame.Gather(world);
    PanelHelpDialog.Gather(world);
    PanelReinforcementDialog.Gather(world);
    PanelResignDialog.Gather(world);
    PanelLoadPreviousTurnDialog.Gather(world);
    this.panelWorkshop.Gather(world);
    ToolTip.Gather(world);
    PanelHexDescription.Gather(world);
    this.PhaseDisplay.Gather(world);
    SWonGroundManager.Gather(world);
    PanelVictoryGoal.Gather(world);
    this.PanelCampaign.Gather(world);
    this.PanelLoadScenarioDialog.Gather(world.Localization);
    this.PanelLoadVictoryDialog.Gather(world);

    // The stored language is read as an integer from PlayerPrefs; English is used when no key
    // exists.
    Language language = Language.English;
    if (PlayerPrefs.HasKey("Language")) {
      language = (Language)PlayerPrefs.GetInt("Language");
    }
    // Process runs only when EndOFGather reports true, so the gather calls above must come before
    // it.
    if (world.Localization.EndOFGather()) {
      world.Localization.Process(language);
    }

    this.BackgroundUI.init(world);
    this.ToolTip.init(world);
    this.PanelVictoryGoal.SaveValues();

    // The four unit panels differ in their two flags: only the main panel gets true as the third
    // argument, and only the enemy panel gets true as the second.
    this.PanelUnits.Init(world, false, true, HexInfoSprtes);
    PanelEnemyUnits.Init(world, true, false, HexInfoSprtes);
    PanelOwnUnits.Init(world, false, false, HexInfoSprtes);
    PanelOwnUnitsInMelee.Init(world, false, false, HexInfoSprtes);
    this.PanelReinforcements.Init(world);

    aPanelUnits.Add(this.PanelUnits);
    aPanelUnits.Add(PanelEnemyUnits);
    aPanelUnits.Add(PanelOwnUnits);
    aPanelUnits.Add(PanelOwnUnitsInMelee);

    // WreckManager is handed SWonGroundManager, and SWonGroundManager is handed the main
    // PanelUnits, so those must already be initialized.
    WreckManager.Init(this.SWonGroundManager);
    SWonGroundManager.Init(this.PanelUnits, world);
    PanelHexDescription.Init(world);


    FireResultDescription.Clear();

    // These panels start hidden, and the resign tool starts disabled until
    // SetResignToolOnOff(true) is called.
    PanelReinforcementDialog.gameObject.SetActive(false);
    this.PanelResignDialog.gameObject.SetActive(false);
    PanelCampaign.gameObject.SetActive(false);
    this.PanelWorkshop.SetActive(false);
    SetResignToolOnOff(false);

    SetProgressbarToZero();

  }
  #region Panel API
  /// <summary>
  /// Activates p first and then deactivates every registered panel that is not p. A panel outside
  /// aPanelList still gets activated, while all registered panels are hidden. The reinforcement
  /// arrow is hidden on every switch.
  /// </summary>
  public void changePanelTo(Image p) {
    world.MapStrategic.HideReinfArrow();
    p.gameObject.SetActive(true);
    foreach (Image Panel in this.aPanelList) {
      if (Panel != p) { Panel.gameObject.SetActive(false); }
    }
  }
  /// <summary>
  /// When coming from a game with the "LoadScenarioFromPlay" preference set to 1, the menu is shown
  /// and the play-preview click is triggered right away, without starting the main menu music. Any
  /// other path starts the menu music and shows the main menu.
  /// </summary>
  public void changeToPanelMainMenu(bool bFromInGame) {
    bool bReloadScenario=false;
    if (bFromInGame) {
      if (PlayerPrefs.HasKey("LoadScenarioFromPlay")) {
        bReloadScenario = PlayerPrefs.GetInt("LoadScenarioFromPlay") == 1;
      }
    }
    if (bReloadScenario) {
      PanelMainMenuUI.init(world);  //Main Menu Panel is active at start
      changePanelTo(PanelMainMenu);
      PanelMainMenuUI.ButtonPlayPreviewClick();
      return;
    }
      world.MusicAndAmbient.Start_Music_MainMenu();
      PanelMainMenuUI.init(world);  //Main Menu Panel is active at start
      changePanelTo(PanelMainMenu);
  }
  #endregion
  #region CounterP
  /// <summary>
  /// Passes the counter to all four unit panels so each can run its own check.
  /// </summary>
  public void CheckCounterInPanelUnits(Counter c) {
    foreach (PanelUnits pUnits in this.aPanelUnits) {
      pUnits.CheckCounter(c);
    }
  }
  #endregion

  private void SetExtraResoulution() {
    world.ResolutionManager.bGetExtraWide();
    if (world.ResolutionManager.bExtraWideScreen) {
      if (bExtraWideWasSet == false) {
        this.bExtraWideWasSet = true;
      }
    }
  }
  #region UnitsInHexPicturesAPI
  /// <summary>
  /// The enemy panel gets the hex when it holds counters hostile to the human side. Human counters
  /// go to the melee panel when enemies share the hex and to the own-units panel otherwise, so at
  /// most one of those two shows the hex; the other is cleared with null and Undefined.
  /// </summary>
  public void SetHexUnits(Hex h) {
    bool b1 = false;
    if (h.bHasEnemyCounters(world.getHumanPlayerFraction())) {
      this.PanelEnemyUnits.SetHexEnemyUnits(h, world.getCPUPlayerEnemyFraction());
      b1 = true;
    }
    else {
      this.PanelEnemyUnits.SetHexEnemyUnits(null, Fraction.Undefined);
    }
    if (h.bHasFriendlyCounters(world.getHumanPlayerFraction())) {
      if (b1) {
        PanelOwnUnits.SetHexEnemyUnits(null, Fraction.Undefined);
        PanelOwnUnitsInMelee.SetHexEnemyUnits(h, world.getHumanPlayerFraction());
      }
      else {
        PanelOwnUnitsInMelee.SetHexEnemyUnits(null, Fraction.Undefined);
        PanelOwnUnits.SetHexEnemyUnits(h, world.getHumanPlayerFraction());
      }
    }
    else {
      PanelOwnUnitsInMelee.SetHexEnemyUnits(null, Fraction.Undefined);
      this.PanelOwnUnits.SetHexEnemyUnits(null, Fraction.Undefined);
    }
  }
  #endregion
  #region Dialog
  /// <summary>
  /// Short form: empty button text and an Information dialog. Every variant sets the dialog flag
  /// and activates the dialog panel before PanelDialogUI fills it.
  /// </summary>
  public void showDialog(string sTitelText, string sDialog) {
    this.m_bOnDisplayDialog = true;
    PanelDialog.gameObject.SetActive(true);
    this.PanelDialogUI.showDialog(sTitelText, sDialog, "", DialogType.Information);
  }
  public void showDialog(string sTitelText, string sDialog, string sButtonText, DialogType _DialogType) {
    this.m_bOnDisplayDialog = true;
    PanelDialog.gameObject.SetActive(true);
    this.PanelDialogUI.showDialog(sTitelText, sDialog, sButtonText, _DialogType);
  }

  public void showDialogQuestion(string sTitelText, string sDialog, string sButtonText, DialogType _DialogType) {
    this.m_bOnDisplayDialog = true;
    PanelDialog.gameObject.SetActive(true);
    this.PanelDialogUI.showDialogQuestion(sTitelText, sDialog, sButtonText, _DialogType);
  }
  /// <summary>
  /// Hides the panel and clears the flag that the showDialog variants set.
  /// </summary>
  public void hideDialog() {
    PanelDialog.gameObject.SetActive(false);
    this.m_bOnDisplayDialog = false;
  }
  public void showErrorMsgInDialog(string sError) {
    this.PanelDialogUI.showErrorMsgInDialog(sError);
  }
  public void showStartCombatDialog(Hex AttackTargetHex) {
  }
  #endregion
  #region ExitDuringGameAPII
  /// <summary>
  /// Opens the exit panel only when all of these hold: the game has started, a human is active, the
  /// phase is prep movement, advance or defensive fire, any advance phase has finished its work,
  /// and no dialog is open. Refusals are logged only when world.bIsMe is set.
  /// </summary>
  public void ShowPanelButtonExitDuringGame() {
    if (world.bStarted == false) {
      if (world.bIsMe) Debug.Log("PanelButtonExitDuringGame not bStarted");
      return;
    }
    if ((world.activePlayer.bCPU) || (world.Phase != Phase.PrepMovementPhase && world.Phase != Phase.AdvancePhase && world.Phase != Phase.DefensiveFirePhase)) {
      if (world.bIsMe) Debug.Log("PanelButtonExitDuringGame wrong phase");
      return;
    }
    if ((world.Phase == Phase.AdvancePhase) && (world.MapStrategic.AdvancePhase.bWorkDone == false)) {
      if (world.bIsMe) Debug.Log("PanelButtonExitDuringGame Advance Phase not done");
      return;
    }
    if (world.bDialogOn) {
    }
    else {
      this.world.MapStrategic.HideReinfArrow();
      this.AudioButtonClick();
      PanelExitDuringGame.Init(world);
    }
  }
  #endregion
  #region ButtonTranslateAPI
  /// <summary>
  /// Does nothing when the translation panel is already open. It opens only for a non-English
  /// language; with English selected, a hint tells the player to change the language first.
  /// </summary>
  public void ButtonTranslate_Click() {
    if (this.PanelTranslate.gameObject.activeSelf) { return; }
    if (world.Localization.SelectedLanguage != Language.English) {
      this.PanelTranslate.gameObject.SetActive(true);
      this.PanelTranslate.Init(world.Localization, world.StrategyCam);
    }
    else {
      PanelHint.Init(world, "Translation", " you need set the Language in options to be not English ");
    }
  }
  #endregion

  #region ButtonUnitClamAPI
  /// <summary>
  /// Centres the camera on the active counter's hex and remembers it; with no active counter it
  /// returns to the last remembered hex, if there is one.
  /// </summary>
  public void ButtonUnitCamClick() {
    if (world.activeCounter.bHasActives) {
      world.StrategyCam.SetToHex(world.activeCounter.actualCounterHex);
      this.oldUnitCamHex = world.activeCounter.actualCounterHex;
    }
    else { //restore last position
      if (this.oldUnitCamHex != null) {
        world.StrategyCam.SetToHex(oldUnitCamHex);
      }
    }
  }
  #endregion

  #region ButtonTutorelAdvisor
  public void ButtonTutorialAdvisorClick() {
    this.PanelTutorial.ReShowTutorialStart();
  }
  #endregion

  #region FocusEvents
  /// <summary>
  /// Updated from Unity's OnApplicationFocus callback; it reads false until the first callback
  /// arrives.
  /// </summary>
  public bool bHasFocus { get { return m_bHasFocus; } }
  private bool m_bHasFocus;
  void OnApplicationFocus(bool focusStatus) {
    this.m_bHasFocus = focusStatus;
  }
  #endregion

  #region GameUIAudioClipAPI
  /// <summary>
  /// These methods share GameUIAudioSource: assigning a clip and calling Play stops whatever that
  /// source was playing. Looping is switched off first.
  /// </summary>
  public void AudioYourPlayerPhase() {
    GameUIAudioSource.loop = false;
    GameUIAudioSource.clip = this.YourPlayerPhaseClip;
    GameUIAudioSource.Play();
  }
  public void AudioButtonClick() {
    GameUIAudioSource.loop = false;
    GameUIAudioSource.clip = this.ButtonClickAudioClip;
    GameUIAudioSource.Play();
  }
  public void AudioToggleLockClick() {
    GameUIAudioSource.loop = false;
    GameUIAudioSource.clip = this.ToggleLockAudioClip;
    GameUIAudioSource.Play();
  }
  public void AudioToggleClick() {
    GameUIAudioSource.loop = false;
    GameUIAudioSource.clip = this.ToggleAudioClip;
    GameUIAudioSource.Play();
  }

  public void AudioMouseOverButton() {
    GameUIAudioSource.loop = false;
    GameUIAudioSource.clip = this.MouseOverButton;
    GameUIAudioSource.Play();
  }
  /// <summary>
  /// This method and AudioVPKillGain do not reset loop and leave it as the last call set it.
  /// </summary>
  public void AudioCameraChange() {
    GameUIAudioSource.clip = this.CameraChange;
    GameUIAudioSource.Play();
  }
  /// <summary>
  /// bOwnVP picks the player's or the enemy's kill-gain clip.
  /// </summary>
  public void AudioVPKillGain(bool bOwnVP) {
    if (bOwnVP) {
      GameUIAudioSource.clip = this.VPKillGain;
    }
    else {
      GameUIAudioSource.clip = this.VPKillGainEnemy;
    }
    GameUIAudioSource.Play();
  }

  AudioSource getNotPlayingAudioSource() {
    if (GameUIAudioSource.isPlaying == false) { return GameUIAudioSource; };
    if (GameUIAudioSource2.isPlaying == false) { return GameUIAudioSource2; };
    if (GameUIAudioSource3.isPlaying == false) { return GameUIAudioSource3; };

    return GameUIAudioSource;
  }

  /// <summary>
  /// PlayOneShot on GameUIAudioSource3 layers each clip over the others without touching the
  /// source's assigned clip, so these short effects can overlap.
  /// </summary>
  public void AudioPlayDismount() {
    GameUIAudioSource3.PlayOneShot(DismountClip);
  }
  public void AudioPlayDismantle() {
    GameUIAudioSource3.PlayOneShot(DismantleClip);
  }
  public void AudioPlayAssemble() {
    GameUIAudioSource3.PlayOneShot(AssembleClip);
  }
  public void AudioPlayDrop() {
    GameUIAudioSource3.PlayOneShot(DropClip);
  }
  public void AudioPlayGrab() {
    GameUIAudioSource3.PlayOneShot(GrabClip);
  }
  public void AudioRecombine() {
    GameUIAudioSource3.PlayOneShot(RecombineClip);
  }
  public void AudioSmokeDispenserOK() {
    GameUIAudioSource3.PlayOneShot(SmokeDispenserOKClip);
  }
  public void AudioSmokeDispenserFail() {
    GameUIAudioSource3.PlayOneShot(SmokeDispenserFailClip);
  }
  public void AudioPlayInGameButton() {
    GameUIAudioSource3.PlayOneShot(InGameButtoClip);
  }
  public void AudioPlayNextPhase() {
    GameUIAudioSource3.PlayOneShot(PlayerNextPhase);
  }
  public void AudioPlayEndPhase() {
    GameUIAudioSource3.PlayOneShot(PlayerEndPhase);
  }
  public void AudioPlayAutoNextPhase() {
    GameUIAudioSource3.PlayOneShot(AutoNextPhase);
  }

  #endregion
  /// <summary>
  /// Reads the manual PDF from the StreamingAssets folder, writes a copy into the persistent data
  /// folder (FileMode.Create replaces an existing file), logs the path, and asks the operating
  /// system to open the copy with Process.Start.
  /// </summary>
  public void WriteAndLoadFile() {
    // Get source file path
    byte[] myurl = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "TOTDigitalManual.pdf"));
    // Get destination file path
    string filePath = Path.Combine(Application.persistentDataPath, "TOTDigitalManual.pdf");

    // Copy the source file to the destination path
    Debug.Log(filePath);

    FileStream fs = new FileStream(filePath, FileMode.Create);
    fs.Write(myurl, 0, myurl.Length);
    fs.Close();
    Process.Start(filePath);
  }
  #region StartWorkshopAPI
  /// <summary>
  /// Shows the workshop panel and starter, then passes the world to the starter.
  /// </summary>
  public void StartWorkshop() {
    this.PanelWorkshop.SetActive(true);
    workshopScenarioStarter.gameObject.SetActive(true);
    this.workshopScenarioStarter.Init(world);
  }
  #endregion

  /// <summary>
  /// Returns true when the game cannot take an end-turn click: no world, not started, main camera
  /// disabled, or no active player. It also returns true when the active counter is in interdiction
  /// fire, busy or firing.
  /// </summary>
  private bool bGameIsBusy() {
    if ((world != null) && (world.bStarted)
        && (world.MainCamera.enabled)
        && (world.activePlayer != null)) {
      if (world.activeCounter.bInterdictionFireOn || world.activeCounter.bBusy || world.activeCounter.bFiring) {
        return true;
      }
    }
    else {
      return true;
    }

    return false;
  }
  #region EndTurnAPI
  /// <summary>
  /// Ignores clicks while the game is busy or the end-turn button is not interactable. Otherwise it
  /// presses the button and deactivates all counters. In tutorials it first checks whether the
  /// tutorial should end. The deal time is set only when the end panel opens or when
  /// startNextPhaseFromGUI returns true.
  /// </summary>
  public void ButtonEndTurnClick() {
    if (bGameIsBusy()) { return; }

    if (this.ButtonEndTurn.bInteractabel == false) { 
      return;
  }

    this.ButtonEndTurn.ButtonPressed();

    world.activeCounter.DeActivateAll();

    if (world.ScenarioLoader.bIsTutorial) {
      bool bShowTutorialEnd = false;
      switch (world.ScenarioLoader.TutorialEndsAfter) {
        // This case ends the tutorial on the first end-turn click in any phase. The turn-based
        // cases also need the defensive fire phase: AfterTurn_2, for example, fires only at turn
        // 2.
        case TutorialEndsAfter.AfterFirstMovmentPhase: bShowTutorialEnd = true; break;
        case TutorialEndsAfter.AfterFirstAdvancePhasePhase: if (world.Phase == Phase.AdvancePhase) { bShowTutorialEnd = true; }  break;
        case TutorialEndsAfter.AfterTurn_1: if (world.Phase == Phase.DefensiveFirePhase) { bShowTutorialEnd = true; } break;
        case TutorialEndsAfter.AfterTurn_2: if (world.Phase == Phase.DefensiveFirePhase) {if (world.nAktuelTurn==2) { bShowTutorialEnd = true; }} break;
        case TutorialEndsAfter.AfterTurn_3: if (world.Phase == Phase.DefensiveFirePhase) { if (world.nAktuelTurn == 3) { bShowTutorialEnd = true; } } break;
      }
      // When the tutorial ends, the next phase is not started from here; only the end panel is
      // shown and the deal time set.
      if (bShowTutorialEnd) {
        this.PanelTutorialEnd.Init(world);
        this.world.MapStrategic.SetDealtime(fStartNextPhaseDealTime); //wait to be sure game is saved
        return;
      }
      else {
        if (this.world.MapStrategic.startNextPhaseFromGUI()) {
          this.world.MapStrategic.SetDealtime(fStartNextPhaseDealTime); //wait to be sure game is saved      
        }
      }
    }
    else {
      if (this.world.MapStrategic.startNextPhaseFromGUI()) {
        this.world.MapStrategic.SetDealtime(fStartNextPhaseDealTime); //wait to be sure game is saved      
      }
    }

  }
  #region ShowTurnAPI

  /// <summary>
  /// Shows the turn number and resets both texts to opaque white, then fades them out over 3.5 and
  /// 4.5 seconds, so the saved notice stays a second longer.
  /// </summary>
  public void ShowTurn() {
    TMP_Turn.text = "Turn " + world.nAktuelTurn.ToString();

    TMP_Turn.color = Color.white;
    StartCoroutine(FadeAlphaToZero(TMP_Turn, 3.5f));
    TMP_GameSaved.color = Color.white;
    StartCoroutine(FadeAlphaToZero(TMP_GameSaved, 4.5f));
  }
  /// <summary>
  /// Lerps alpha from the start color's alpha down to 0, one step per frame. Halfway through a 3.5
  /// second fade (1.75 s) an opaque text is at alpha 0.5. Color.Lerp clamps t, so a last frame that
  /// passes the duration still ends at exactly 0.
  /// </summary>
  IEnumerator FadeAlphaToZero(TMPro.TMP_Text TMP_text, float duration) {
    Color startColor = TMP_text.color;
    Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0);
    float time = 0;
    while (time < duration) {
      time += Time.deltaTime;
      TMP_text.color = Color.Lerp(startColor, endColor, time / duration);
      yield return null;
    }
  }
  #endregion
  #endregion

  #region ResignToolAPI
  /// <summary>
  /// After a victory with play continuing, the resign tool is forced off whatever the caller asks
  /// for.
  /// </summary>
  public void SetResignToolOnOff(bool bOn) {
    if (world.MapStrategic.bContinueAfterVictory) {
      bOn = false;
    }
    if (bOn) {
      this.EnableResignTool();
    }
    else {
      this.DisableResignTool();
    }
  }
  /// <summary>
  /// Acts only on a real change: it shows the disabled image and hides the resign button.
  /// </summary>
  private void DisableResignTool() {
    if (this.m_bResignToolOn) {
      this.m_bResignToolOn = false;
      this.ResignTool_Image_Disabled.enabled = true;
      this.Button_Resign.gameObject.SetActive(false);
    }
  }
  private void EnableResignTool() {
    if (!this.m_bResignToolOn) {
      this.m_bResignToolOn = true;
      this.ResignTool_Image_Disabled.enabled = false;
      this.Button_Resign.gameObject.SetActive(true);
    }
  }
  public void ButtonResignClick() {
    this.AudioPlayInGameButton();
    PanelResignDialog.Init(world);
  }
  /// <summary>
  /// Opens the goal panel with the exit turns and exit CVP copied in SetScenario.
  /// </summary>
  public void ButtonVictoryGoalClick() {

    PanelVictoryGoal.Init(world, nTurnsToExit, nCVPToExit);
  }

  public void DisableHelpAndVPGoal() {
    this.Button_Help.interactable = false;
    this.Button_VPGoal.interactable = false;
  }

  public void EnableHelpAndVPGoal() {
    this.Button_Help.interactable = true;
    this.Button_VPGoal.interactable = true;
  }

  #endregion

  #region SwitchLOSToolAPI
  /// <summary>
  /// Toggles the LOS tool by calling the handler that matches its current state, but only when
  /// MapStrategic allows the tool.
  /// </summary>
  public void LosToolOnOff() {
    if (world.MapStrategic.bCanActivateLOS_Tool()) {
      AudioPlayInGameButton();
      if (world.MapStrategic.bLOSToolOn) {
        Button_LOSTool_Off_Click();
      }
      else {
        Button_LOSTool_On_Click();
      }
    }
  }
  /// <summary>
  /// Switch_LOS_Tool flips the tool's state, so this must only run while the tool is off; then the
  /// Off button shows and the tool turns on. Running it while on would switch the tool off and
  /// leave the buttons out of step.
  /// </summary>
  public void Button_LOSTool_On_Click() {
    if (world.MapStrategic.bCanActivateLOS_Tool()) {
      AudioPlayInGameButton();
    LOSTool_Image_Disabled.enabled = false;
    Button_LOSTool_On.gameObject.SetActive(false);
      Button_LOSTool_Off.gameObject.SetActive(true);
      world.MapStrategic.Switch_LOS_Tool();
    ToolTip.Hide();
    }
  }
  /// <summary>
  /// The mirror of the On handler: it shows the On button and flips the tool back off.
  /// </summary>
  public void Button_LOSTool_Off_Click() {
    if (world.MapStrategic.bCanActivateLOS_Tool()) {
      AudioPlayInGameButton();
        LOSTool_Image_Disabled.enabled = false;
      Button_LOSTool_On.gameObject.SetActive(true);
    Button_LOSTool_Off.gameObject.SetActive(false);

    world.MapStrategic.Switch_LOS_Tool();
      ToolTip.Hide();
    }

  }
  /// <summary>
  /// Hides both buttons and shows the disabled image. It does not call Switch_LOS_Tool, so the
  /// tool's own state stays unchanged.
  /// </summary>
  public void DisableLOSTool() {
    LOSTool_Image_Disabled.enabled = true;
    Button_LOSTool_On.gameObject.SetActive(false);
    Button_LOSTool_Off.gameObject.SetActive(false);
    ToolTip.Hide();
  }
  public void EnableLOSTool() {
    LOSTool_Image_Disabled.enabled = false;
    Button_LOSTool_On.gameObject.SetActive(true);
    Button_LOSTool_Off.gameObject.SetActive(false);
    ToolTip.Hide();
  }
  #endregion
  #region ButtonMapLeftAPI
  public void ButtonMapLeft_Click() {
    AudioPlayInGameButton();
    world.StrategyCam.ButtonMapLeft_Click();
  }
  #endregion

  #region ButtonMapRightAPI
  public void ButtonMapRigth_Click() {
    AudioPlayInGameButton();
    world.StrategyCam.ButtonMapRight_Click();
  }
  #endregion

  #region ButtonHelpAPI
  public void ButtonHelpTool_Click() {
    if (world.bDialogOn) {

    }
    else {
      AudioPlayInGameButton();
      this.world.MapStrategic.HideReinfArrow();
      PanelHelpDialog.Init(world);
    }
  }
  #endregion
  #region ButtonHintAPI
  public void ButtonHint_Click() {
    if (world.bDialogOn) {

    }
    else {
    AudioPlayInGameButton();
    PanelAdvisor.Init(world);
    }
  }
  #endregion
  #region TestLOSAPI

  #region TestLOS_2API
  public void ButtonTestLOS_2() {
    world.TestLOS2();
  }
  #endregion
  #region TestLOSAPI
  public void ButtonTestLOS() {
    world.TestLOS();
  }
  #endregion
  #endregion
  #region SwitchPlaneToolAPI
  /// <summary>
  /// Same toggle pattern as the LOS tool, for the plane tool, without playing a sound.
  /// </summary>
  public void PlaneToolOnOff() {
    if (world.MapStrategic.bCanActivatePlane_Tool()) {
      if (world.MapStrategic.bPlaneToolOn) {
        Button_PlaneTool_Off_Click();
      }
      else {
        Button_PlaneTool_On_Click();
      }
    }
  }
  /// <summary>
  /// Switch_Plane_Tool flips the state, so as with the LOS tool the button that is visible must
  /// match the tool's current state.
  /// </summary>
  public void Button_PlaneTool_On_Click() {
    if (world.MapStrategic.bCanActivatePlane_Tool()) {
    this.PlaneTool_Image_Disabled.enabled = false;
    Button_PLane_Tool_On.gameObject.SetActive(false);
    Button_Plane_Tool_Off.gameObject.SetActive(true);

    world.MapStrategic.Switch_Plane_Tool();
  }
  }
  public void Button_PlaneTool_Off_Click() {
    if (world.MapStrategic.bCanActivatePlane_Tool()) {
      this.PlaneTool_Image_Disabled.enabled = false;
    Button_PLane_Tool_On.gameObject.SetActive(true);
    Button_Plane_Tool_Off.gameObject.SetActive(false);

    world.MapStrategic.Switch_Plane_Tool();
      }
    }
  /// <summary>
  /// Hides both plane buttons and shows the disabled image without changing the tool's state.
  /// </summary>
  public void DisablePlaneTool() {
    this.PlaneTool_Image_Disabled.enabled = true;
    Button_PLane_Tool_On.gameObject.SetActive(false);
    Button_Plane_Tool_Off.gameObject.SetActive(false);
  }
  public void EnablePlaneTool() {
    this.PlaneTool_Image_Disabled.enabled = false;
    Button_PLane_Tool_On.gameObject.SetActive(true);
    Button_Plane_Tool_Off.gameObject.SetActive(false);
  }
  #endregion

  #region TutorialAPI
  public void ShowTutorialDialog() {
    this.PanelTutorial.Init(world);
    }
  #endregion

  /// <summary>
  /// Opens the exit panel directly, without the phase and dialog checks that
  /// ShowPanelButtonExitDuringGame makes.
  /// </summary>
  public void ButtonQuitDuringGame() {
    world.MapStrategic.HideReinfArrow();
    this.AudioButtonClick();
    PanelExitDuringGame.Init(world);
    }
  #region ButtonMainMenuAPI
  /// <summary>
  /// Starts the menu music and makes the main menu the only visible panel from aPanelList.
  /// </summary>
  public void ButtonMainMenu() {
    world.MusicAndAmbient.Start_Music_MainMenu();
    changePanelTo(this.PanelMainMenu);
  }
  #endregion
  #region ButtonMainMenueQuitAPI
  /// <summary>
  /// Hides the map hex cursor.
  /// </summary>
  public void StopClickElseWhere() {
    world.MapStraHexCursor.Hide();
  }
  public void ButtonMainMenueQuit() {
    this.AudioButtonClick();
  }
  #endregion
  #region NumberOfMovingSoldiersAPI
  /// <summary>
  /// Shows the count for n above zero and hides the text for zero or negative n; enabled is changed
  /// only when it differs.
  /// </summary>
  public void SetMovingSoldiers(int n) {
    if (n > 0) {
      if (this.MovingSoldiersText.enabled == false) { this.MovingSoldiersText.enabled = true; }
      this.MovingSoldiersText.text = n.ToString();
    }
    else {
      if (this.MovingSoldiersText.enabled == true) { this.MovingSoldiersText.enabled = false; }
    }

  }
  #endregion
  #region NumberOfDefendingSoldiersAPI
  public void SetDfensiveFireHexOff() {
    this.ImageDefensiveFireHex.enabled = false;
    this.DefensiveFireHexText.enabled = false;
  }
  /// <summary>
  /// Last count shown: SetDfensiveFireHex ignores calls with the same value. SetDfensiveFireHexOff
  /// hides the display without changing this value.
  /// </summary>
  int nDefensiveFireHexes = 0;
  public void SetDfensiveFireHex(int n) {
    if (n != this.nDefensiveFireHexes) {
      this.nDefensiveFireHexes = n;
      if (n > 0) {

        // The count is red while the CPU is the active player and blue while the human is.
        if (world.activePlayer.bCPU) {
          DefensiveFireHexText.color = this.colorRedNation;
        }
        else {
          DefensiveFireHexText.color = this.colorBlueNation;
        }

        this.ImageDefensiveFireHex.enabled = true;
        this.DefensiveFireHexText.enabled = true;
        this.DefensiveFireHexText.text = n.ToString();

      }
      else {
        SetDfensiveFireHexOff();
      }
    }

  }
  #endregion

  #region SetPhaseAPI

  /// <summary>
  /// Hands the new phase to the camera manager and the phase display, then updates the fatigue
  /// display for the turn.
  /// </summary>
  public void SetPhase(Phase _phase) {
    world.CameraManager.SetPhase(_phase);
    PhaseDisplay.SetPhase(_phase);
    FatigueDisplay.SetTurn();
  }
  #endregion

}
