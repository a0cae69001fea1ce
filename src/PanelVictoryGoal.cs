/*
 * Shows the scenario's victory conditions in a dialog and marks which of them the human player
 * currently meets. Init picks the scenario icon from the nation pair and scenario kind, enables
 * the panel and type/description pair that fit the scenario, and then calls SetValues, which reads
 * live counts from the World and the strategic map to fill the numbers and set each checkmark.
 * Each checkmark is set twice, on this panel's image and through GameUI's first or second
 * checkmark, so the two views stay in step. SaveValues has to run before Init so the capture
 * description still holds its superiority placeholder when ReplaceSuperiority rewrites it.
 */
using myFunctions;
using System.Collections.Generic;
using System.Security.Policy;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelVictoryGoal : MonoBehaviour
{
    /// <summary>
    /// When true, Init ends by logging the name and text of every entry in TextList.
    /// </summary>
    private bool bDebugVictoryGoal = false;

    /// <summary>
    /// Read only by Debugtext; the display logic uses the named fields below.
    /// </summary>
    public List<TMP_Text> TextList = new List<TMP_Text>();
    private World world;

    [Header("Images")]
    public Image ScenarioTypeImage;

    public Sprite CheckedSprite;
    public Sprite UnCheckedSprite;

    [Header("Scenario Sprites")]
    public List<Sprite> ScenarioTypes = new List<Sprite>();

    [Header("Text Type and Description")]
    public TMP_Text TMP_Type_Capture_VPs;

    public TMP_Text TMP_Type_Defend_VPs;
    public TMP_Text TMP_Type_Breaktrhough_All;
    public TMP_Text TMP_Type_Breaktrhough_Infantry;
    public TMP_Text TMP_Type_Breaktrhough_Tank;

    public TMP_Text TMP_Description_Capture_VPs;
    public TMP_Text TMP_Description_Defend_VPs;
    public TMP_Text TMP_Description_Breaktrhough_All;
    public TMP_Text TMP_Description_Breaktrhough_Infantry;
    public TMP_Text TMP_Description_Breaktrhough_Tank;

    /// <summary>
    /// Copy of the capture description taken by SaveValues. ReplaceSuperiority always works from
    /// this copy and not from the live text, so the placeholder is still found after the label has
    /// been rewritten once.
    /// </summary>
    private string sTMP_Description_Capture_VPs = "";

    [Header("Text Type Capture")]
    public TMP_Text TMP_n_Captured;

    public TMP_Text TMP_n_NotCaptured;
    public TMP_Text TMP_n_TimesOfEnemyForce;
    public Image ImageCheckmark_VPs;
    public Image ImageCheckmark_1point4;

    [Header("Text Type Defend")]
    public Image ImageCheckmark_OwnVP;

    public TMP_Text TMP_n_Turns_toDefend;
    public Image ImageCheckmark_DefendTurns;

    [Header("Text Type Breaktrough")]
    public TMP_Text TMP_n_Exited;

    public TMP_Text TMP_n_ToExit;
    public TMP_Text TMP_n_BeforeTurn;
    public Image ImageCheckmark_VPs_Exited;
    public Image ImageCheckmark_BeforeTurn;

    [Header("Panels")]
    public GameObject PanelCaputure;

    public GameObject PanelDefend;
    public GameObject PanelBreakThrough;

    private int nTurnsToExit;
    private int nHuman_CVPs;
    private int nCVPToExit;
    private int nCVPHasExited;

    /// <summary>
    /// Filled by reference from bIsVictoryOrDefeat in SetValues; the ratio is what the capture
    /// checks compare.
    /// </summary>
    private bool bCPU_WillResign;
    private bool bIsVictory;
    private bool bGameEnds;
    private float fHumanSuperityRatio;

    /// <summary>
    /// Only the sprite changes, so the Image keeps its enabled state.
    /// </summary>
    private void SetCheckMark(Image image, bool bChecked)
    {
        if (bChecked) Check(image);
        else UnCheck(image);
    }

    private void Check(Image image)
    {
        image.sprite = CheckedSprite;
    }

    private void UnCheck(Image image)
    {
        image.sprite = UnCheckedSprite;
    }

    /// <summary>
    /// Hands the dialog's GameObject to Localization.Gather; with no Localization it only logs.
    /// </summary>
    public void Gather(World world)
    {
        if ((world.Localization != null))
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// SaveValues needs to have run before this. world is stored first because ReplaceSuperiority,
    /// reached through EnableTextAndPanel, reads world.ScenarioLoader.
    /// </summary>
    public void Init(World _world, int _nTurnsToExit, int _nCVPToExit)
    {
        world = _world;
        _world.Localization.TranslateStandard(gameObject);
        _world.SetDialogOn();
        ScenarioLoader scenarioLoader = _world.ScenarioLoader;

        bool bIsSealanding = false;

        // The icon depends on the human and CPU nations and on the loaded scenario's defend and
        // breakthrough flags.
        ScenarioTypeImage.sprite = GetScenarioIconTypeTexture
            (scenarioLoader.HumanPlayerNation, scenarioLoader.CPU_PlayerNation, scenarioLoader.bDefend, scenarioLoader.bBreakThrough , bIsSealanding);

        EnableTextAndPanel(scenarioLoader.bDefend, scenarioLoader.bBreakThrough, scenarioLoader.ExitVictoryPointType);

        // Numbers and checkmarks are filled before the panel is activated, so they are already
        // current when it appears.
        SetValues(_world, _nTurnsToExit, _nCVPToExit);

        // SetDialogOn above is paired with SetDialogOff in ButtonContinueClick, which also hides
        // the panel again.
        gameObject.SetActive(true);
        if (bDebugVictoryGoal) Debugtext();
    }

    /// <summary>
    /// Builds one log message with one line per TextList entry, in the form name:  'text'.
    /// </summary>
    private void Debugtext()
    {
        string s = "";
        foreach (TMP_Text te in TextList)
        {
            s += te.name + ":  '" + te.text + "'\n";
        }
        Debug.Log(s);
    }

    /// <summary>
    /// Disables all ten type and description texts first, so at most one pair is visible
    /// afterwards. Breakthrough is tested before defend, and an exit type outside the three handled
    /// cases leaves the breakthrough panel with no type or description text.
    /// </summary>
    private void EnableTextAndPanel(bool bDefend, bool bIsBreakThrough, Types.ExitVictoryPointType exitVictoryPointType)
    {
        TMP_Type_Capture_VPs.enabled = false;
        TMP_Type_Defend_VPs.enabled = false;
        TMP_Type_Breaktrhough_All.enabled = false;
        TMP_Type_Breaktrhough_Infantry.enabled = false;
        TMP_Type_Breaktrhough_Tank.enabled = false;

        TMP_Description_Capture_VPs.enabled = false;
        TMP_Description_Defend_VPs.enabled = false;
        TMP_Description_Breaktrhough_All.enabled = false;
        TMP_Description_Breaktrhough_Infantry.enabled = false;
        TMP_Description_Breaktrhough_Tank.enabled = false;

        if (bIsBreakThrough == false)
        {
            if (bDefend == false) //  Scenario Type Capture
            {
                PanelCaputure.SetActive(true);
                PanelDefend.SetActive(false);
                PanelBreakThrough.SetActive(false);
                // Only the capture branch rewrites its description, inserting the scenario's
                // required superiority value.
                ReplaceSuperiority();

                TMP_Type_Capture_VPs.enabled = true;
                TMP_Description_Capture_VPs.enabled = true;
            }
            else //  Scenario Type Defend
            {
                PanelCaputure.SetActive(false);
                PanelDefend.SetActive(true);
                PanelBreakThrough.SetActive(false);

                TMP_Type_Defend_VPs.enabled = true;
                TMP_Description_Defend_VPs.enabled = true;
            }
        }
        else //  Scenario Type BreakThrough
        {
            PanelCaputure.SetActive(false);
            PanelDefend.SetActive(false);
            PanelBreakThrough.SetActive(true);

            // The exit type picks which of the three breakthrough text pairs is shown.
            switch (exitVictoryPointType)
            {
                case Types.ExitVictoryPointType.all:
                    TMP_Type_Breaktrhough_All.enabled = true;
                    TMP_Description_Breaktrhough_All.enabled = true;
                    break;

                case Types.ExitVictoryPointType.InfantryOnly:
                    TMP_Type_Breaktrhough_Infantry.enabled = true;
                    TMP_Description_Breaktrhough_Infantry.enabled = true;
                    break;

                case Types.ExitVictoryPointType.VehiclesOnly:
                    TMP_Type_Breaktrhough_Tank.enabled = true;
                    TMP_Description_Breaktrhough_Tank.enabled = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Must be called while the capture description still contains the superiority placeholder as
    /// "1.5" or "1,5"; Init relies on this saved copy.
    /// </summary>
    public void SaveValues()
    {
        sTMP_Description_Capture_VPs = TMP_Description_Capture_VPs.text;
    }

    /// <summary>
    /// Searches the saved description for the dot form first and the comma form second, then asks
    /// ScenarioLoader for the replacement, passing true for the dot form and false for the comma
    /// form. For example, a saved text containing "1,5" gets every "1,5" replaced by
    /// sInfantrySuperiority(false). If neither form is found, the live text is left as it was and a
    /// message is logged.
    /// </summary>
    private void ReplaceSuperiority()
    {
        string s = "";
        string sDescription = sTMP_Description_Capture_VPs;
        string strFrom = "";
        if (sDescription.Contains("1.5"))
        {
            s = "1.5";
            strFrom = world.ScenarioLoader.sInfantrySuperiority(true);
        }
        else
        {
            if (sDescription.Contains("1,5"))
            {
                s = "1,5";
                strFrom = world.ScenarioLoader.sInfantrySuperiority(false);
            }
        }

        if (s != "")
        {
            sDescription = sDescription.Replace(s, strFrom);
            TMP_Description_Capture_VPs.text = sDescription;
        }
        else
        {
            Debug.Log("sTMP_Description_Capture_VPs not replaced");
        }
    }

    /// <summary>
    /// Plays the button sound, then releases the dialog state set in Init and hides the panel.
    /// </summary>
    public void ButtonContinueClick()
    {
        world.GameUI.AudioPlayInGameButton();

        world.SetDialogOff();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps the nation pair and scenario kind to a ScenarioIconType and uses that enum's integer
    /// value as the index into ScenarioTypes, so the sprites in that list must be in the same order
    /// as the enum. Defend is tested before breakthrough, so a scenario with both flags set gets
    /// the defense icon.
    /// </summary>
    public Sprite GetScenarioIconTypeTexture(Types.Nationality HumanPlayerNation, Types.Nationality CPU_PlayerNation, bool bDefend, bool bIsBreakThrough, bool bIsSealanding)
    {
        // This starting value is also returned for any nation pair not matched below, for example
        // Russian against American.
        Types.ScenarioIconType eScenarioIconType = Types.ScenarioIconType.American_v_German_LC;
        // The sea landing icon ignores the nations and the scenario kind.
        if (bIsSealanding)
        {
            return ScenarioTypes[(int)eScenarioIconType];
        }

        switch (HumanPlayerNation)
        {
            case Types.Nationality.American:
                switch (CPU_PlayerNation)
                {
                    case Types.Nationality.German:
                        if (bDefend)//  Scenario Type Defend
                        {
                            eScenarioIconType = Types.ScenarioIconType.American_v_German_Defense;
                        }
                        else
                        {
                            if (bIsBreakThrough)//  Scenario Type Breakthrough
                            {
                                eScenarioIconType = Types.ScenarioIconType.American_v_German_Break_Player;
                            }
                            else
                            {
                                eScenarioIconType = Types.ScenarioIconType.American_v_German_Attack;
                            }
                        }
                        break;
                }
                break;

            case Types.Nationality.German:
                switch (CPU_PlayerNation)
                {
                    case Types.Nationality.Russian:
                        if (bDefend)//  Scenario Type Defend
                        {
                            eScenarioIconType = Types.ScenarioIconType.German_v_Russian_Defense;
                        }
                        else
                        {
                            if (bIsBreakThrough)//  Scenario Type Breakthrough
                            {
                                eScenarioIconType = Types.ScenarioIconType.German_v_Russian_Break_Player;
                            }
                            else
                            {
                                eScenarioIconType = Types.ScenarioIconType.German_v_Russian_Attack;
                            }
                        }
                        break;

                    case Types.Nationality.American:
                        if (bDefend)//  Scenario Type Defend
                        {
                            eScenarioIconType = Types.ScenarioIconType.German_v_American_Defense;
                        }
                        else
                        {
                            if (bIsBreakThrough)//  Scenario Type Breakthrough
                            {
                                eScenarioIconType = Types.ScenarioIconType.German_v_American_Break_Player;
                            }
                            else
                            {
                                eScenarioIconType = Types.ScenarioIconType.German_v_American_Attack;
                            }
                        }
                        break;
                }
                break;

            case Types.Nationality.Russian:
                switch (CPU_PlayerNation)
                {
                    case Types.Nationality.German:
                        if (bDefend)//  Scenario Type Defend
                        {
                            eScenarioIconType = Types.ScenarioIconType.Russian_v_German_Defense;
                        }
                        else
                        {
                            if (bIsBreakThrough)//  Scenario Type Breakthrough
                            {
                                eScenarioIconType = Types.ScenarioIconType.Russian_v_German_Break_Player;
                            }
                            else
                            {
                                eScenarioIconType = Types.ScenarioIconType.Russian_v_German_Attack;
                            }
                        }
                        break;
                }
                break;
        }

        return ScenarioTypes[(int)eScenarioIconType];
    }

    /// <summary>
    /// Stores the exit targets and the player's exit points, asks the strategic map for the
    /// superiority ratio, then fills the panel for the scenario's victory mode. A mode other than
    /// the two handled here leaves all checkmarks and numbers as they were.
    /// </summary>
    public void SetValues(World _world, int _nTurnsToExit, int _nCVPToExit)
    {
        bool bNoZeroPoints = false;
        bool bFullOccupied = false;

        nTurnsToExit = _nTurnsToExit;
        nCVPToExit = _nCVPToExit;
        nCVPHasExited = _world.nPlayer_ExitPoints;

        // fHumanSuperityRatio is written here by reference; the capture checks below compare it.
        bGameEnds = _world.MapStrategic.bIsVictoryOrDefeat(ref bIsVictory, ref bCPU_WillResign, ref fHumanSuperityRatio);

        Types.FightForVictoryMode eFIghtForVictoryMode = _world.ScenarioLoader.nFightForVictoryMode;
        switch (eFIghtForVictoryMode)
        {
            case Types.FightForVictoryMode.FightForVP:
                if (_world.ScenarioLoader.bDefend == false)
                {
                    int nCPU = 0;
                    int nHuman = 0;
                    int nMax = 0;
                    // Counts only attack locations and skips defended ones and exit arrows. nMax
                    // is how many such locations there are, and nHuman is how many are not
                    // CPU-occupied.
                    foreach (VictoryLocation victoryLocation in _world.flagSymbols.aVictoryLocation)
                    {
                        // One such location worth 0 points blocks both capture checkmarks,
                        // whatever the counts are.
                        if (victoryLocation.bDefend == false && victoryLocation.nVictoryPoints == 0 && (victoryLocation.bIsExitArrow == false))
                        {
                            bNoZeroPoints = true;
                        }

                        if ((victoryLocation.bDefend == false) && (victoryLocation.bIsExitArrow == false))
                        {
                            if (victoryLocation.bIsCPUOccupied()) nCPU++; else nHuman++;
                            nMax++;
                        }
                    }

                    // Every location must be held. With 3 locations of which 2 are held, nHuman 2
                    // differs from nMax 3 and the mark stays unchecked. With no locations at all,
                    // 0 equals 0 and the mark is checked.
                    SetCheckMark(ImageCheckmark_VPs, nHuman == nMax && (bNoZeroPoints == false));
                    _world.GameUI.SetFirstCheckmark(nHuman == nMax && (bNoZeroPoints == false));

                    // Passes when the ratio at least equals the scenario's fInfantrySuperiority.
                    // For example, 1.5 against a required 1.5 is checked, and 1.4 is not.
                    SetCheckMark(ImageCheckmark_1point4, fHumanSuperityRatio >= _world.ScenarioLoader.fInfantrySuperiority && (bNoZeroPoints == false));
                    _world.GameUI.SetSecondCheckmark(fHumanSuperityRatio >= _world.ScenarioLoader.fInfantrySuperiority && (bNoZeroPoints == false));

                    TMP_n_Captured.text = nHuman.ToString();
                    TMP_n_NotCaptured.text = nMax.ToString();
                    // Shows the held count, the total count and the ratio with one decimal in the
                    // current culture, so 1.46 appears as 1.5.
                    TMP_n_TimesOfEnemyForce.text = fHumanSuperityRatio.ToString("0.0");
                }
                else
                {
                    // Defend branch. Both marks stay false and the turn count stays 0 when no
                    // defended location qualifies.
                    float fTurns_toDefend = 0f;
                    bFullOccupied = false;
                    bool bDefendTurns = false;

                    // Only the first defended location is used, because of the break.
                    foreach (VictoryLocation victoryLocation in _world.flagSymbols.aVictoryLocation)
                    {
                        if (victoryLocation.bDefend && victoryLocation.nVictoryPoints >= 0 && (victoryLocation.bIsExitArrow == false))
                        {
                            // Points are read as ten per turn: 30 points give 3.0, shown as "3".
                            fTurns_toDefend = victoryLocation.nVictoryPoints / 10f;
                            if (victoryLocation.bIsCPUOccupied() == false)
                            {
                                bFullOccupied = true;
                            }
                            // The defend turns are met once the held location's points reach
                            // zero.
                            if (bFullOccupied && victoryLocation.nVictoryPoints == 0)
                            {
                                bDefendTurns = true;
                            }
                            break;
                        }
                    }

                    // The first mark needs the defended location not to be CPU-occupied; the
                    // second also needs its points to be down to zero.
                    SetCheckMark(ImageCheckmark_OwnVP, bFullOccupied);
                    _world.GameUI.SetFirstCheckmark(bFullOccupied);

                    SetCheckMark(ImageCheckmark_DefendTurns, bDefendTurns);
                    _world.GameUI.SetSecondCheckmark(bDefendTurns);

                    TMP_n_Turns_toDefend.text = fTurns_toDefend.ToString("0");
                }
                break;

            case Types.FightForVictoryMode.BreakThrough:

                // Compares the player's exit points with the target passed to Init; reaching the
                // target exactly counts, so 10 against 10 is checked.
                SetCheckMark(ImageCheckmark_VPs_Exited, _world.nPlayer_ExitPoints >= nCVPToExit);
                _world.GameUI.SetFirstCheckmark(_world.nPlayer_ExitPoints >= nCVPToExit);

                // Holds up to and including the turn limit. With a limit of 8, the mark is checked
                // on turn 8 and unchecked on turn 9.
                SetCheckMark(ImageCheckmark_BeforeTurn, _nTurnsToExit >= _world.nAktuelTurn);
                _world.GameUI.SetSecondCheckmark(_nTurnsToExit >= _world.nAktuelTurn);

                TMP_n_Exited.text = _world.nPlayer_ExitPoints.ToString();
                TMP_n_ToExit.text = nCVPToExit.ToString();
                TMP_n_BeforeTurn.text = _nTurnsToExit.ToString();
                break;
        }
    }
}
