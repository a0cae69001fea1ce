/*
 * Runs the end-of-scenario and scenario-loading screen. It shows victory or defeat with the
 * aftermath, points and play time, and it also tracks a loading progress bar for the next
 * scenario. Init chooses the panels, music and texts from the dialog type and the next player's
 * nationality. A loader then drives SetTitel, SetValue, SetSubValueMaximum and SetSubValue, and
 * finishes with SetLoaded, which enables Continue. On a Steam connection the score is uploaded to
 * a leaderboard named after the scenario, and the same leaderboard can then be opened.
 * Return-to-menu tears down the map and world state.
 */
using System.Collections.Generic;
using TMPro;
using Types;
using UnityEngine;
using UnityEngine.UI;
using static myFunctions.Functions;

public class PanelLoadVictoryDialog : MonoBehaviour
{
    public GameObject LeaderBoard;
    World world;

    public Button ButtonShowScores;

    public PreviewUnit PreviewUnitPrefab;

    public GetPicture GetPicture;

    public TMP_Text TMP_Leader;
    bool m_bNewRecord = false;


    List<Counter> aLeaderLastScenario = new List<Counter>();

    



    /// <summary>
    /// Update counts fUpdateTime down from this interval. Each time it runs out, one hidden preview
    /// unit is revealed.
    /// </summary>
    const float fInterval = 0.5f;
    float fUpdateTime = fInterval;

    List<PreviewUnit> aUSC_LastScenario = new List<PreviewUnit>();
    List<PreviewUnit> aUSC_NextScenario = new List<PreviewUnit>();

    string m_sScenarioDate = "";
    string m_sScenarioLocation = "";
    string sTimePlaid = "";


    [Header("Text Next Scenario")]
    public TMP_Text TMP_Aftermath_NextScenario;
    public TMP_Text TMP_VictoryBig_NextScenario;
    public TMP_Text TMP_VictoryPoints_NextScenario;
    public TMP_Text TMP_Scenario_Name_NextScenario;
    public TMP_Text TMP_Description_NextScenario;
    public Image OfficerImageNextScenario;

    [Header("Text after Vicory Defeat")]
    public TMP_Text TMP_Aftermath;
    public TMP_Text TMP_VictoryBig;
    public TMP_Text TMP_ScenarioName;
    public TMP_Text TMP_VictoryPoints;

    public GameObject PanelVictoryBackground;
    public GameObject PanelDefeatBackground;
    public Image OfficerImage;

    [Header("Values  Next Scenario")]
    public TMP_Text TMP_Date;
    public TMP_Text TMP_Player_Values;
    public TMP_Text TMP_CPU_Values;



    [Header("Images  Next Scenario")]
    public Image VictoryBackground;
    public Sprite GermanVictory, RussianVictory, AmericanVictory;
    public Sprite OfficerGerman, OfficerRussian, OfficerAmerican;



    [Header("Button and Panels")]
    public Image ButtonContinueImage;
    public Button ButtonContinue;
    public Button ButtonDefeat;

    public Button ButtonReturnToMainMenue;
    public Button ButtonShowBattelfield;
    public GameObject PanelVictoryWithNextScenario;
    public GameObject PanelNextScenarioDialog;
    public PanelVictoryDialog PanelVictoryDialog;

    [Header("Progress Bar")]
    public GameObject PanelProgress;

    public TMP_Text ProgressText;
    public TMP_Text TimePlaidText;
    public TMP_Text SubTitelText;

    string sText;

    public Image LoadingProgress;
    public TMP_Text TopTitelText;
    int nMaxSteps;

    ScenarioLoader ScenarioLoader;

    Types.LoadScenarioDialogType m_loadScenarioDialogType;

    bool bSet = false;
    float fOneStep = 0.0f;
    float fOneSubStep = 0.0f;

    float fStartSubValue = 0.0f;
    bool bUpDateSubValue = false;
    float fSubValueFillAmount = 0.0f;


    /// <summary>
    /// Only with a Steam connection is the scores button enabled. The score is victory points plus
    /// exit points, so 12 and 3 upload 15 under the scenario's name. Any exception from the upload
    /// is caught so that the dialog carries on.
    /// </summary>
    void SaveScore()
    {
        if (world.bHasSteamConnection())
        {
            ButtonShowScores.interactable = true;
            if (world.bIsSteamVersion)
            {
                try
                {
                    m_bNewRecord = false;

                    int nScore = world.nPlayer_VictoryPoints + world.nPlayer_ExitPoints;
                    TorsaNex.Steam.UI.SteamLeaderboardsUI.UploadScore(world.ScenarioLoader.sScenarioName, nScore, null);
                }
                catch (System.Exception)
                {

                }
            }
        }
        else
        {
            ButtonShowScores.interactable = false;
        }
    }



    public void ButtonShowScoresClick()
    {

        if (world.bHasSteamConnection()) // Only with steam connection
        {
            LeaderBoard.SetActive(true);

            TorsaNex.Steam.SteamMainBase<TorsaNex.Steam.SteamLeaderboardsMain>.Instance.IsDebugLogEnabled = false;


            string sLeaderLeaderBoard = world.ScenarioLoader.sScenarioName;

            if (TorsaNex.Steam.UI.SteamLeaderboardsUI.Instance != null)
            {
                // The leaderboard that is fetched is the one named after the current scenario, and
                // 30 is passed as the range around the user.
                TorsaNex.Steam.UI.SteamLeaderboardsUI.Instance.DownloadScoresAroundUser(sLeaderLeaderBoard, 30);
            }
        }
    }





    public void ButtonContinueFromLeaderBoardClick()
    {
        LeaderBoard.SetActive(false);
    }







    /// <summary>
    /// Each 0.5 s tick shows the first hidden unit of the last scenario. Units of the next scenario
    /// are shown only after that list is fully visible. With 3 and 2 hidden units, all five are
    /// shown after about 2.5 s.
    /// </summary>
    public void Update()
    {

        bool bInit = true;
        fUpdateTime -= Time.deltaTime;
        if (fUpdateTime <= 0)
        {
            fUpdateTime = fInterval;
            foreach (PreviewUnit p in aUSC_LastScenario)
            {

                if (!p.gameObject.activeSelf)
                {
                    p.gameObject.SetActive(true);
                    bInit = false;
                    break;
                }
            }

            if (bInit)
            {
                foreach (PreviewUnit p in aUSC_NextScenario)
                {

                    if (!p.gameObject.activeSelf)
                    {
                        p.gameObject.SetActive(true);

                        break;
                    }
                }
            }
        }
    }


    public void Gather(World world)
    {
        PanelVictoryDialog.Gather(world);
        if (world.Localization != null)
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// Every sub-panel is switched off first, and each dialog type then turns on only its own set.
    /// All four end-of-scenario types stop the playtime timer. Load_Scenario leaves the play-time
    /// text empty.
    /// </summary>
    public void Init
    (

        World _World,
        LoadScenarioDialogType _loadScenarioDialogType,
        string sScenarioName,
        bool bIsResign
    )
    {
        TimePlaidText.text = "";
        sTimePlaid = "";


        world = _World;
        TMP_Description_NextScenario.text = "";


        world.Localization.TranslateStandard(gameObject);
        world.Localization.CheckAsianFont(TMP_Aftermath);
        world.Localization.CheckAsianFont(TMP_Description_NextScenario);
        world.Localization.CheckAsianFont(TMP_Aftermath_NextScenario);

        LeaderBoard.SetActive(false);

        m_loadScenarioDialogType = _loadScenarioDialogType;
        this.ScenarioLoader = world.ScenarioLoader;
        PanelVictoryWithNextScenario.SetActive(false);
        PanelVictoryDialog.gameObject.SetActive(false);
        PanelNextScenarioDialog.SetActive(false);
        PanelProgress.SetActive(false);
        PanelVictoryBackground.SetActive(false);
        PanelDefeatBackground.SetActive(false);
        switch (m_loadScenarioDialogType)
        {
            case LoadScenarioDialogType.Victory_and_next_Scenario:

                // Victory
                // Continue to scenario

                sTimePlaid = world.StopScenarioPlaytimeTimer();
                TMP_VictoryBig_NextScenario.text = "Victory";


                TMP_Aftermath_NextScenario.text = ScenarioLoader.sScenarioAftermath;
                TMP_VictoryPoints_NextScenario.text = sGetVictoryPointsText();
                PanelVictoryWithNextScenario.SetActive(true);
                PanelNextScenarioDialog.SetActive(true);
                PanelProgress.SetActive(true);

                world.MusicAndAmbient.Start_Music_Victory();



                break;
            case LoadScenarioDialogType.Defeat_and_next_Scenario:
                // Defeat
                // Continue to scenario



                sTimePlaid = world.StopScenarioPlaytimeTimer();
                TMP_Aftermath_NextScenario.text = ScenarioLoader.sScenarioAftermath;
                TMP_VictoryPoints_NextScenario.text = sGetVictoryPointsText();
                TMP_VictoryBig_NextScenario.text = "Defeat";
                PanelVictoryWithNextScenario.SetActive(true);
                PanelNextScenarioDialog.SetActive(true);
                PanelProgress.SetActive(true);

                world.MusicAndAmbient.Start_Music_Defeat();
                break;
            case LoadScenarioDialogType.Defeat_Scenario:

                sTimePlaid = world.StopScenarioPlaytimeTimer();
                TMP_Aftermath.text = ScenarioLoader.sScenarioAftermath;
                TMP_VictoryPoints.text = sGetVictoryPointsText();

                SaveScore();
                PanelDefeatBackground.SetActive(true);
                PanelVictoryDialog.gameObject.SetActive(true);

                world.MusicAndAmbient.Start_Music_Defeat();
                break;
            case LoadScenarioDialogType.Victory_Scenario:

                sTimePlaid = world.StopScenarioPlaytimeTimer();
                PanelVictoryBackground.SetActive(true);

                TMP_Aftermath.text = ScenarioLoader.sScenarioAftermath;
                TMP_VictoryPoints.text = sGetVictoryPointsText();
                // Only a plain victory unlocks further scenarios, through
                // UnLockScenarios.SetAsVictory.
                UnLockScenarios oUnLockScenarios = new UnLockScenarios();
                oUnLockScenarios.SetAsVictory(ScenarioLoader.sScenarioName);

                SaveScore();

                PanelVictoryDialog.gameObject.SetActive(true);

                world.MusicAndAmbient.Start_Music_Victory();
                break;
            case LoadScenarioDialogType.Load_Scenario:
                
                PanelNextScenarioDialog.SetActive(true);
                PanelProgress.SetActive(true);
                break;
        }

        TimePlaidText.text = sTimePlaid;


        // Only the three listed nationalities change the sprite. Any other value keeps whatever
        // sprite was set before.
        switch (this.ScenarioLoader.next_HumanPlayerNation)
        {
            case Nationality.American:
                VictoryBackground.sprite = AmericanVictory;
                break;
            case Nationality.Russian:
                VictoryBackground.sprite = RussianVictory;
                break;
            case Nationality.German:
                VictoryBackground.sprite = GermanVictory;
                break;
        }


        // Set Lebel
        switch (m_loadScenarioDialogType)
        {
            case LoadScenarioDialogType.Load_Scenario:
            case LoadScenarioDialogType.Victory_and_next_Scenario:
            case LoadScenarioDialogType.Defeat_and_next_Scenario:

                // The date stored here is also what ButtonContinueNextScenario later shows, so the
                // Continue path depends on Init having run one of these three cases.
                m_sScenarioDate = ScenarioLoader.sGetDate();


                TMP_Date.text = m_sScenarioDate;
                ScenarioLoader.Set_Next_PlayerValuesForLoad(ref TMP_Player_Values, ref TMP_CPU_Values);
                TMP_Description_NextScenario.text = ScenarioLoader.sNext_ScenarioDescription;
                TMP_Scenario_Name_NextScenario.text = sScenarioName.Replace(".scen", "");

                // Continue stays disabled until the loader calls SetLoaded.
                SetButtonContinue(false);

                switch (this.ScenarioLoader.next_HumanPlayerNation)
                {
                    case Nationality.American:
                        OfficerImageNextScenario.sprite = OfficerAmerican;
                        break;
                    case Nationality.Russian:
                        OfficerImageNextScenario.sprite = OfficerRussian;
                        break;
                    case Nationality.German:
                        OfficerImageNextScenario.sprite = OfficerGerman;
                        break;
                }
                break;

            case LoadScenarioDialogType.Victory_Scenario:
            case LoadScenarioDialogType.Defeat_Scenario:

                TMP_ScenarioName.text = sScenarioName.Replace(".scen", "");
                switch (this.ScenarioLoader.next_HumanPlayerNation)
                {
                    case Nationality.American:
                        OfficerImage.sprite = OfficerAmerican;
                        break;
                    case Nationality.Russian:
                        OfficerImage.sprite = OfficerRussian;
                        break;
                    case Nationality.German:
                        OfficerImage.sprite = OfficerGerman;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Builds two lines, for example turn 7 with 12 victory and 3 exit points gives "Turn: 7" and
    /// "Victory Points: 15". Both branches produce the same text.
    /// </summary>
    string sGetVictoryPointsText()
    {
        string sResult = "Turn: " + world.nAktuelTurn.ToString() + System.Environment.NewLine;

        if (world.ScenarioLoader.bCountCVP == false)
        {
            sResult += "Victory Points: " + (world.nPlayer_VictoryPoints + world.nPlayer_ExitPoints).ToString() + System.Environment.NewLine;
        }
        else
        {
            sResult += "Victory Points: "+ (world.nPlayer_VictoryPoints + world.nPlayer_ExitPoints).ToString() + System.Environment.NewLine;
        }

        return sResult;
    }





    public void SetLoaded()
    {
        SetButtonContinue(true);

        PanelProgress.SetActive(false);
    }


    /// <summary>
    /// nMaxSteps must already be set by SetTitel. One step is 1/nMaxSteps of the bar, so with 8
    /// steps nOf = 3 fills 0.375.
    /// </summary>
    public void SetValue(int nOf)
    {
        bUpDateSubValue = false;
        bSet = false;

        LoadingProgress.enabled = true;

        fOneStep = 100.0f / ((float)nMaxSteps);
        fOneStep = fOneStep / 100.0f;

        LoadingProgress.fillAmount = fOneStep * nOf;
    }

    public void SetTitel(string sTitel, int _nMaxSteps)
    {
        TopTitelText.text = sTitel;
        nMaxSteps = _nMaxSteps;
        LoadingProgress.fillAmount = 0.0f;
    }

    public void SetSubTitel(string sSubTitel)
    {
        SubTitelText.text = sSubTitel;
    }

    /// <summary>
    /// A sub-step is one main step divided by nMax and then scaled by 0.01. With 8 main steps
    /// (0.125) and nMax = 50, each sub-step adds 0.000025. Sub-progress starts from the bar's
    /// current fill.
    /// </summary>
    public void SetSubValueMaximum(int nMax)
    {
        fSubValueFillAmount = LoadingProgress.fillAmount;
        fOneSubStep = fOneStep / nMax;
        fOneSubStep = fOneSubStep * 0.01f;
        bUpDateSubValue = true;
        Debug.Log(LoadingProgress.fillAmount.ToString() + " Start " + SubTitelText.text + " " + nMax.ToString() + " " + fOneSubStep.ToString("F5"));
    }
    /// <summary>
    /// nOf is not used, and each call advances by one sub-step. Because this is an iterator,
    /// nothing happens unless it is run, for example through StartCoroutine.
    /// </summary>
    public System.Collections.IEnumerator SetSubValue(int nOf)
    {
        fSubValueFillAmount += fOneSubStep;
        LoadingProgress.fillAmount = fSubValueFillAmount;

        yield return new WaitForSeconds(0.001f);
    }

    /// <summary>
    /// Continue is disabled first so that a second click cannot reopen the background. The location
    /// comes from the translated scenario texts and falls back to the map name when it is empty.
    /// </summary>
    public void ButtonContinueNextScenario()
    {

        SetButtonContinue(false);
        world.GameUI.changePanelTo(world.GameUI.PanelInGame);


        string sScenarioDescriptionFile = "";
        string sLineDescription = "";
        string sLineLocation = "";
        ScenarioLoader.TranslateScenarioFileTexts(world.Localization, ScenarioLoader.sScenarioName, ref sScenarioDescriptionFile, ref sLineDescription, ref sLineLocation);

        m_sScenarioLocation = sLineLocation;
        if (m_sScenarioLocation == "")
        {
            m_sScenarioLocation = ScenarioLoader.sMapName;
        }

        world.GameUI.BackgroundUI.Open(m_sScenarioDate, m_sScenarioLocation);
    }

    void SetButtonContinue(bool bOn)
    {
        ButtonContinue.interactable = bOn;
        ButtonContinueImage.raycastTarget = bOn;
    }



    /// <summary>
    /// Music, UI and world state are switched back to the main menu before the map, the loaded map
    /// data and the nav mesh are cleared. A garbage collection then runs after the clean-up.
    /// </summary>
    public void ButtonReturnToMainMenueClick()
    {
        world.SetDialogOff();
        world.GameUI.AudioButtonClick();
        world.GameUI.ResetBuildingState();
        world.SetToNotStarted();

        world.MusicAndAmbient.changeMusicTo_MainMenu();

        world.GameUI.changeToPanelMainMenu(true);

        world.cleanUpMap();
        world.MapLoader.cleanUpMap();
        world.NavMeshSurface.RemoveData();


        world.MapStraHexCursor.Hide();


        System.GC.Collect();
        Debug.Log("Exit Scenario");

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves the dialog to show the battlefield and lets the strategic map continue after the
    /// victory.
    /// </summary>
    public void ButtonShowMapClick()
    {

        world.GameUI.changePanelTo(world.GameUI.PanelInGame);
        world.MapStrategic.ContinueAfterVictory();
        gameObject.SetActive(false);
    }
}
