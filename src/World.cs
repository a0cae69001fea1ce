/*
 * Acts as the scene-wide hub of a hex-based tactical game. At Awake it works out the player's
 * Steam build and access level. Start then wires up the map, scenario and camera loaders and the
 * localization. StartLoadingTheScenario reads a scenario header and runs the LoadScenario
 * coroutine, which clears the old map, loads map, navmesh and line-of-sight data, and calls
 * StartTheScenario to set up players, turn and helper overlays. It also keeps the shared per-side
 * counter lists, the player lookups, victory-point bookkeeping, fire-result table readers and
 * effect factories. cleanUpMap undoes a loaded scenario before the next one.
 */
using Cinemachine;
using myFunctions;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;
using Vector3 = UnityEngine.Vector3;
using Random = UnityEngine.Random;
using Quaternion = UnityEngine.Quaternion;
using Directory = System.IO.Directory;


/// <summary>
/// Many members use PlayerA, PlayerB, MapStrategic, activeCounter and HexFieldStra directly, so
/// they are meant to be called after Start and scenario loading have assigned these.
/// </summary>
public class World : MonoBehaviour
{
    /// <summary>
    /// Handle to the external process showing the manual. Non-null means StartTheManual launched it
    /// and KillManual has not yet cleared it, which makes StartTheManual act as an open/close
    /// toggle.
    /// </summary>
    [HideInInspector]
    public Process pManual;

    [Header("MasterMixer")]
    public MusicAndAmbient MusicAndAmbient;

    /// <summary>
    /// Toggles the manual. With no tracked process it launches the PDF from the streaming-assets
    /// "Manual" folder; with one tracked it kills it. Exceptions are swallowed so a failed launch
    /// does not interrupt the game. If Start throws, pManual has already been assigned, so the next
    /// call takes the KillManual branch and resets it.
    /// </summary>
    public void StartTheManual()
    {
        string sFileName = myFunctions.Functions.MakeStreamingAssetsPathToFile("Manual", "SecondFrontManualv.1.00.pdf");

        if (File.Exists(sFileName))
        {
            try
            {
                if (pManual == null)
                {
                    pManual = new();
                    // UseShellExecute lets the operating system open the PDF with its associated
                    // viewer instead of treating the file as an executable.
                    pManual.StartInfo = new(sFileName) { UseShellExecute = true };
                    pManual.Start();
                }
                else
                {
                    KillManual();
                }
            }
            catch (Exception) { }
        }
        else
        {
            // A missing manual file is only logged. pManual is left untouched, so the next call
            // checks the file again.
            Debug.Log("Error in Show Manual " + sFileName + " ");
        }
    }

    /// <summary>
    /// Kills the manual process only while it is still running, then drops the handle so the next
    /// StartTheManual launches a fresh one. If an exception happens before the handle is cleared,
    /// pManual keeps its value.
    /// </summary>
    public void KillManual()
    {
        try
        {
            if (pManual != null)
            {
                if (!pManual.HasExited)
                {
                    pManual.Kill();
                }
                pManual = null;
            }
        }
        catch (Exception) { }
    }

    #region debug
    /// <summary>
    /// The debug switches start with these defaults. SetToVersion forces all of them off for
    /// players below the isMe level outside the scenario editor, and Start clears three of them
    /// again for the same players.
    /// </summary>
    private bool m_bDebugLoad = false;
    private bool m_bDebugPhases = false;
    private bool m_bMakeDebugCross = true;
    private bool m_bDebugPosGrid = false;
    private bool m_bDebugRoutMode = false;
    private bool m_bDebugVictory = false;
    private bool m_bDebugDisplayResult = false;
    private bool m_bIsSteamPlayTest = false;
    private bool m_bIsSteamVersion = false;
    private bool m_bIsMe = false;
    private bool m_bIsDeveloper = false;
    private bool m_bIsAdvancedPlaytester = false;
    /// <summary>
    /// Filled by SetToVersion from the playtester table, or set to isMe in non-Steam builds.
    /// bIsGrimReaper reads it directly, while the developer and isMe flags are derived from it
    /// once.
    /// </summary>
    public GameAccessLevel m_PlayerGameAccessLevel = new();
    /// <summary>
    /// Lookup table of Steam IDs to display names and access levels. SetupPlaytsters fills it,
    /// FindPlaytester scans it in insertion order, and the first match wins.
    /// </summary>
    private List<SteamPlayerTester> aSteamPlayerTester = new();

    /// <summary>
    /// Assigned to both GraphicsSettings and QualitySettings in Start, but only in scenes without a
    /// GameUI. Otherwise the options dialog handles pipeline setup.
    /// </summary>
    public UnityEngine.Rendering.RenderPipelineAsset URP_MainPipelineAsset;

    /// <summary>
    /// Cache behind sAuthorName. An empty string means "not resolved yet", so the getter queries
    /// Steam again on every read until a non-empty name comes back.
    /// </summary>
    private string m_sAuthorName = "";
    private string m_sAuthorNickName = "";

    private string m_sAuthorSteamID = "";

    public bool bDebugLoad { get { return m_bDebugLoad; } }
    public bool bDebugPhases { get { return m_bDebugPhases; } }
    public bool bDebugPosGrid { get { return m_bDebugPosGrid; } }

    public bool bDebugRoutMode { get { return m_bDebugRoutMode; } }
    public bool bMakeDebugCross { get { return m_bMakeDebugCross; } }

    public bool bDebugVictory { get { return m_bDebugVictory; } }

    public bool bDebugDisplayResult { get { return m_bDebugDisplayResult; } }
    /// <summary>
    /// Index into QualitySettings.names recorded by SetQualityLevel. bQualityLevel_Low treats index
    /// 2 as the low level.
    /// </summary>
    private int m_nQualityLevel = 0;

    /// <summary>
    /// Appends every known tester entry to aSteamPlayerTester. Entries are never removed, so each
    /// call made through SetToVersion adds the whole set again. Lookups are unaffected, because
    /// FindPlaytester returns on the first match.
    /// </summary>
    private void SetupPlaytsters()
    {
        // The first entry is the only one given ThisIsTheGrimmReaper, the level that bIsGrimReaper
        // tests for.
        AddPlaytester("76561190000000001", "Tester 01", GameAccessLevel.ThisIsTheGrimmReaper);
        AddPlaytester("76561190000000002", "Tester 02", GameAccessLevel.isMe);
        AddPlaytester("76561190000000003", "Tester 03", GameAccessLevel.isMe);
        AddPlaytester("76561190000000004", "Tester 04", GameAccessLevel.Developer);
        AddPlaytester("76561190000000005", "Tester 05", GameAccessLevel.Developer);
        AddPlaytester("76561190000000006", "Tester 06", GameAccessLevel.Developer);
        AddPlaytester("76561190000000007", "Tester 07", GameAccessLevel.Developer);
        AddPlaytester("76561190000000008", "Tester 08", GameAccessLevel.Developer);
        AddPlaytester("76561190000000009", "Tester 09", GameAccessLevel.Developer);
        AddPlaytester("76561190000000010", "Tester 10", GameAccessLevel.Developer);
        AddPlaytester("76561190000000011", "Tester 11", GameAccessLevel.Developer);
        AddPlaytester("76561190000000012", "Tester 12", GameAccessLevel.Developer);
        AddPlaytester("76561190000000013", "Tester 13", GameAccessLevel.Developer);
        AddPlaytester("76561190000000014", "Tester 14", GameAccessLevel.Developer);
        AddPlaytester("76561190000000015", "Tester 15", GameAccessLevel.Developer);
        AddPlaytester("76561190000000016", "Tester 16", GameAccessLevel.Developer);
        AddPlaytester("76561190000000017", "Tester 17", GameAccessLevel.Developer);
        AddPlaytester("76561190000000018", "Tester 18", GameAccessLevel.Developer);
        AddPlaytester("76561190000000019", "Tester 19", GameAccessLevel.Developer);
        AddPlaytester("76561190000000020", "Tester 20", GameAccessLevel.Developer);
        AddPlaytester("76561190000000021", "Tester 21", GameAccessLevel.Developer);
        AddPlaytester("76561190000000022", "Tester 22", GameAccessLevel.Developer);
        AddPlaytester("76561190000000023", "Tester 23", GameAccessLevel.Developer);
        AddPlaytester("76561190000000024", "Tester 24", GameAccessLevel.Developer);
        AddPlaytester("76561190000000025", "Tester 25", GameAccessLevel.Developer);
        AddPlaytester("76561190000000026", "Tester 26", GameAccessLevel.Developer);
        AddPlaytester("76561190000000027", "Tester 27", GameAccessLevel.Developer);
        AddPlaytester("76561190000000028", "Tester 28", GameAccessLevel.Developer);
        AddPlaytester("76561190000000029", "Tester 29", GameAccessLevel.Developer);
        AddPlaytester("76561190000000030", "Tester 30", GameAccessLevel.Developer);
        AddPlaytester("76561190000000031", "Tester 31", GameAccessLevel.Developer);
        AddPlaytester("76561190000000032", "Tester 32", GameAccessLevel.Developer);
        AddPlaytester("76561190000000033", "Tester 33", GameAccessLevel.Developer);
        AddPlaytester("76561190000000034", "Tester 34", GameAccessLevel.Developer);
        AddPlaytester("76561190000000035", "Tester 35", GameAccessLevel.Developer);
        AddPlaytester("76561190000000036", "Tester 36", GameAccessLevel.Developer);
        AddPlaytester("76561190000000037", "Tester 37", GameAccessLevel.Developer);
        AddPlaytester("76561190000000038", "Tester 38", GameAccessLevel.Developer);
        AddPlaytester("76561190000000039", "Tester 39", GameAccessLevel.Developer);
        AddPlaytester("76561190000000040", "Tester 40", GameAccessLevel.Developer);
        AddPlaytester("76561190000000041", "Tester 41", GameAccessLevel.Developer);
        AddPlaytester("76561190000000042", "Tester 42", GameAccessLevel.Developer);
        AddPlaytester("76561190000000043", "Tester 43", GameAccessLevel.Developer);
        AddPlaytester("76561190000000044", "Tester 44", GameAccessLevel.Developer);
        AddPlaytester("76561190000000045", "Tester 45", GameAccessLevel.Developer);
        AddPlaytester("76561190000000046", "Tester 46", GameAccessLevel.Developer);
        AddPlaytester("76561190000000047", "Tester 47", GameAccessLevel.Developer);
        AddPlaytester("76561190000000048", "Tester 48", GameAccessLevel.Developer);
        AddPlaytester("76561190000000049", "ENG-FRA\tTranslator", GameAccessLevel.Developer);
        AddPlaytester("76561190000000050", "ENG-SPA\tTranslator", GameAccessLevel.Developer);
        AddPlaytester("76561190000000051", "ENG-SPA\tEditor", GameAccessLevel.Developer);
        AddPlaytester("76561190000000052", "ENG-POL\tTranslator", GameAccessLevel.Developer);
        AddPlaytester("76561190000000053", "ENG-POL\tEditor", GameAccessLevel.Developer);
        AddPlaytester("76561190000000054", "ENG-RUS\tTranslator", GameAccessLevel.Developer);
        AddPlaytester("76561190000000055", "ENG-RUS\tEditor", GameAccessLevel.Developer);
        AddPlaytester("76561190000000056", "Tester 49", GameAccessLevel.Developer);
        AddPlaytester("76561190000000057", "Tester 50", GameAccessLevel.Developer);
        AddPlaytester("76561190000000058", "Tester 49", GameAccessLevel.Developer);
        AddPlaytester("76561190000000059", "Tester 51", GameAccessLevel.Developer);
        AddPlaytester("76561190000000060", "Tester 52", GameAccessLevel.Developer);
        // An entry with an empty ID matches whenever sGetPlayerSteamID returns "" after a Steam
        // exception. Such a player gets NotallowedToPlay instead of the fallback level from
        // FindPlaytester.
        AddPlaytester("", "", GameAccessLevel.NotallowedToPlay);
    }

    /// <summary>
    /// Adds without checking for duplicates. If an ID is added twice, only its first entry can ever
    /// be found.
    /// </summary>
    private void AddPlaytester(string _SteamID, string _sName, GameAccessLevel _GameAccessLevel)
    {
        SteamPlayerTester TestData = new SteamPlayerTester(_SteamID, _sName, _GameAccessLevel);
        aSteamPlayerTester.Add(TestData);
    }
    /// <summary>
    /// Returns the level of the first entry whose SteamID equals steamID exactly, and writes that
    /// entry's name into sPlayerName. If nothing matches, sPlayerName is left as passed in and the
    /// result depends on the build. For example, an unknown ID gives NotallowedToPlay in a playtest
    /// build and SteamVersion otherwise. SetToVersion's switch has no case for SteamVersion, so
    /// such a player gets no developer flags.
    /// </summary>
    public GameAccessLevel FindPlaytester(string steamID, ref string sPlayerName)
    {
        foreach (SteamPlayerTester pt in aSteamPlayerTester)
        {
            if (pt.SteamID == steamID)
            {
                sPlayerName = pt.sName;
                return pt.GameAccessLevel;
            }
        }
        // Relies on m_bIsSteamPlayTest being set already, which SetToVersion does before it calls
        // this method.
        if (m_bIsSteamPlayTest)
        {
            return GameAccessLevel.NotallowedToPlay;
        }
        return GameAccessLevel.SteamVersion;
    }

    public bool bIsSteamPlayTest { get { return m_bIsSteamPlayTest; } }
    public bool bIsSteamVersion { get { return m_bIsSteamVersion; } }
    public bool bIsMe { get { return m_bIsMe; } }

    public bool bIsNotMe { get { return !bIsMe; } }

    public bool bIsDeveloper { get { return m_bIsDeveloper; } }

    /// <summary>
    /// Compares against the stored level on every read instead of using a cached flag like bIsMe or
    /// bIsDeveloper.
    /// </summary>
    public bool bIsGrimReaper { get { return m_PlayerGameAccessLevel == GameAccessLevel.ThisIsTheGrimmReaper; } }
    public bool bIsAdvancedPlaytester { get { return m_bIsAdvancedPlaytester; } }
    public GameAccessLevel PlayerGameAccessLevel { get { return m_PlayerGameAccessLevel; } }
    /// <summary>
    /// Resolves lazily through sGetPlayerSteamName on first use. If that also yields "", the lookup
    /// repeats on the next read.
    /// </summary>
    public string sAuthorName
    {
        get
        {
            if (m_sAuthorName == "")
            {
                m_sAuthorName = sGetPlayerSteamName();
            }
            return m_sAuthorName;
        }
    }

    /// <summary>
    /// Prefixes the Unity application version with "v", so a version of 1.2 becomes "v1.2".
    /// </summary>
    public string sGetVersion()
    {
        return "v" + Application.version;
    }
    /// <summary>
    /// Returns the 64-bit Steam user ID as a decimal string. Any exception from the Steam API turns
    /// into "", which then matches the empty-ID entry in the tester table.
    /// </summary>
    public string sGetPlayerSteamID()
    {
        try
        {
            CSteamID mySteamID = SteamUser.GetSteamID();
            return mySteamID.ToString();
        }
        catch
        {
            return "";
        }

    }

    /// <summary>
    /// Runs three checks in order and returns false at the first one that fails: Steam initialised,
    /// current stats requested, user logged on. The numbered log messages show which check failed,
    /// and only players at isMe level see them.
    /// </summary>
    public bool bHasSteamConnection()
    {
        if (!SteamManager.Initialized)
        {
            string sName = SteamFriends.GetPersonaName();
            if (bIsMe)
            {
                UnityEngine.Debug.Log("No connection 1");
            }
            return false;
        }

        // A false return from RequestCurrentStats counts as no connection, even though Steam
        // itself is initialised.
        if (!SteamUserStats.RequestCurrentStats())
        {
            if (bIsMe)
            {
                UnityEngine.Debug.Log("No connection 2");
            }
            return false;
        }

        // Only when all three checks pass does the method report a live connection.
        if (!SteamUser.BLoggedOn())
        {
            if (bIsMe)
            {
                UnityEngine.Debug.Log("No connection 3");
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the Steam persona name and falls back to the "AuthorName" PlayerPrefs value when
    /// Steam returns a blank name or throws. Only the Steam path removes ';' characters. The value
    /// read in the catch branch is returned as stored.
    /// </summary>
    public string sGetPlayerSteamName()
    {
        try
        {
            string sPersonaName = SteamFriends.GetPersonaName();

            // Names made only of whitespace count as blank and trigger the PlayerPrefs fallback.
            // If that key is missing, the blank name is still returned.
            if (sPersonaName.Trim() == "")
            {
                if (PlayerPrefs.HasKey("AuthorName"))
                {
                    sPersonaName = PlayerPrefs.GetString("AuthorName", sPersonaName);
                }
            }
            sPersonaName = sPersonaName.Replace(";", "");
            return sPersonaName;
        }
        catch (Exception)
        {
            string sPersonaName = "";
            if (PlayerPrefs.HasKey("AuthorName"))
            {
                sPersonaName = PlayerPrefs.GetString("AuthorName", sPersonaName);
            }
            return sPersonaName;
        }
    }

    /// <summary>
    /// Works out which build and which player is running and stores the result in the access-level
    /// and debug fields. Awake calls it outside the scenario editor, so these fields are settled
    /// before any Start method reads them. It also persists the author name and seeds Unity's
    /// random generator. It returns the final access level.
    /// </summary>
    public GameAccessLevel SetToVersion()
    {
        // A Steam build is detected by the SteamManager object being active. When the field is
        // unassigned, the scene is searched once and the result is cached in the field. If none is
        // found, m_bIsSteamVersion stays false and the local branch below runs.
        if(SteamManager != null)
        {
            m_bIsSteamVersion = SteamManager.gameObject.activeSelf;

        }
        else
        {
            SteamManager = FindObjectOfType<SteamManager>();
            if (SteamManager != null)
            {
                m_bIsSteamVersion = SteamManager.gameObject.activeSelf;
            }
        }

        if (m_bIsSteamVersion)
        {
            AppId_t appId = SteamUtils.GetAppID();
            string appidS = appId.m_AppId.ToString();
            UnityEngine.Debug.Log("AppID "+ appidS);
            // The playtest build is recognised by comparing the app ID string with a fixed
            // constant. Every other app ID counts as a normal Steam build.
            if (appidS == "YOUR_PLAYTEST_APP_ID")
            {
                m_bIsSteamPlayTest = true;
            }
            else
            {
                m_bIsSteamPlayTest = false;
            }
            // The tester table must exist and the playtest flag must be set before FindPlaytester
            // runs, because its fallback depends on that flag.
            SetupPlaytsters();
            m_sAuthorSteamID = sGetPlayerSteamID();
            m_PlayerGameAccessLevel = FindPlaytester(m_sAuthorSteamID, ref m_sAuthorNickName);
            // Developer and isMe players register a developer marker through SetDeveloper, keyed
            // by Steam ID plus nickname. Everyone else has the marker removed, with a log line
            // only when RemoveDeveloper returns true.
            if (m_PlayerGameAccessLevel == GameAccessLevel.Developer || m_PlayerGameAccessLevel == GameAccessLevel.isMe)
            {
                myFunctions.Functions.SetDeveloper(m_sAuthorSteamID + m_sAuthorNickName);
            }
            else
            {
                if (myFunctions.Functions.RemoveDeveloper())
                {
                    UnityEngine.Debug.Log("Removed Developer");
                }
            }
            // The name is fetched again and stored under "AuthorName", so sGetPlayerSteamName's
            // fallback has a value on later runs without Steam.
            m_sAuthorName = sGetPlayerSteamName(); ;
            PlayerPrefs.SetString("AuthorName", m_sAuthorName);
            if (m_bIsSteamPlayTest && !PlayerPrefs.HasKey("PlayTestVersion"))
            {
                PlayerPrefs.SetString("PlayTestVersion", m_sAuthorName);
            }
            else
            {
                PlayerPrefs.DeleteKey("PlayTestVersion");
            }
            // Flushes the PlayerPrefs changes to disk immediately instead of waiting for
            // application exit.
            PlayerPrefs.Save();
            UnityEngine.Debug.Log("Author: " + m_sAuthorName + " " + m_sAuthorSteamID);
            if (PlayerPrefs.HasKey("AuthorName"))
            {
                string sPlayerName2 = "";
                sPlayerName2 = PlayerPrefs.GetString("AuthorName", sPlayerName2);
            }

        }
        else
        {
            // Non-Steam builds are always treated as the top local level with a fixed author name.
            // That name is also written to PlayerPrefs so the fallback path finds it.
            m_PlayerGameAccessLevel = GameAccessLevel.isMe;
            m_sAuthorName = "local.author";
            PlayerPrefs.SetString("AuthorName", m_sAuthorName);
            PlayerPrefs.Save();
        }

        // Only Developer and isMe change any flags. isMe also turns the debug cross back on.
        // NotallowedToPlay and the other levels leave the flags as they were.
        switch (m_PlayerGameAccessLevel)
        {
            case GameAccessLevel.Developer:
                m_bIsDeveloper = true;
                break;
            case GameAccessLevel.isMe:
                m_bMakeDebugCross = true;
                m_bIsDeveloper = true;
                m_bIsMe = true;
                break;
            case GameAccessLevel.NotallowedToPlay:
                break;
        }

        // Outside the scenario editor, every debug switch, including the timer logging, is forced
        // off for anyone not at isMe level. Inside the editor the defaults stay as declared.
        if (!m_bIsMe && !bIsScenarioEdit)
        {
            m_bDebugLoad = false;
            m_bDebugVictory = false;
            m_bMakeDebugCross = false;
            m_bDebugPhases = false;
            m_bDebugPosGrid = false;
            m_bDebugTimer = false;
            m_bDebugRoutMode = false;
            m_bDebugDisplayResult = false;
        }

        UnityEngine.Debug.Log("SetToVersion " + m_sAuthorName + " " + m_PlayerGameAccessLevel.ToString());
        // Seeds UnityEngine.Random with the current tick count cast to int, which keeps only its
        // low 32 bits, so each launch draws a different sequence.
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);

        int nYear = System.DateTime.Now.Year;
        int nMonth = System.DateTime.Now.Month;
        int nDay = System.DateTime.Now.Day;
        if (nYear == 2023)
        {
        }
        return m_PlayerGameAccessLevel;
    }
    #endregion

    #region manabe

    /// <summary>
    /// Formats the date and time using the current thread culture, so the text differs between
    /// system locales.
    /// </summary>
    public string TimeNow()
    {
        return System.DateTime.Now.ToLongDateString() + " " + System.DateTime.Now.ToShortTimeString();
    }

    /// <summary>
    /// Stores the scenario filename and whether it came from an autosave. The flag is stored as 0
    /// or 1 because PlayerPrefs has no boolean type. GetLastScenarioToLoad reads both values back.
    /// </summary>
    public void SettLastScenarioToLoad(string _sScenarioFileNameToLoad, bool bFromAutoSave)
    {
        int nFromAutoSave = 0;
        if (bFromAutoSave)
        {
            nFromAutoSave = 1;
        }
        PlayerPrefs.SetString("LastScenarioLoad", _sScenarioFileNameToLoad);
        PlayerPrefs.SetInt("LastScenarioLoad_FromAutoSave", nFromAutoSave);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the stored scenario name only if the file still exists at the path it would be
    /// loaded from. That path is the AutoSave subfolder when the stored flag is 1, otherwise the
    /// normal scenario folder. For example, "X.scen" with flag 1 is checked with
    /// MakePathToScenario("AutoSave", "X.scen"). On any miss it returns "" and resets bFromAutoSave
    /// to false.
    /// </summary>
    public string GetLastScenarioToLoad(ref bool bFromAutoSave)
    {
        string sScenarioFileName = "";
        string sFilePath = "";
        bFromAutoSave = false;
        if (PlayerPrefs.HasKey("LastScenarioLoad_FromAutoSave"))
        {
            if (PlayerPrefs.GetInt("LastScenarioLoad_FromAutoSave") == 1)
            {
                bFromAutoSave = true;
            }
        }

        if (PlayerPrefs.HasKey("LastScenarioLoad"))
        {
            sScenarioFileName = PlayerPrefs.GetString("LastScenarioLoad");
        }
        else
        {
            // Without a stored name the autosave flag is meaningless, so it is cleared even if the
            // flag key was present.
            bFromAutoSave = false;
            return "";
        }
        if (bFromAutoSave)
        {
            sFilePath = myFunctions.Functions.MakePathToScenario("AutoSave", sScenarioFileName);
        }
        else
        {
            sFilePath = myFunctions.Functions.MakePathToScenario(sScenarioFileName);
        }

        if (myFunctions.Functions.FileExists(sFilePath))
        {
            return sScenarioFileName;
        }
        else
        {
            bFromAutoSave = false;
            return "";
        }
    }
    #endregion

    #region public advance
    public int nQualityLevel { get { return m_nQualityLevel; } }
    public bool bQualityLevel_Low { get { return m_nQualityLevel == 2; } }

    /// <summary>
    /// Records the index and sets the main light's shadow mode. Shadows are off when that quality
    /// level is named exactly "Low" and hard shadows otherwise. It does not switch QualitySettings
    /// itself. n must be a valid index into QualitySettings.names or the array access throws.
    /// bQualityLevel_Low checks for index 2 rather than the name, so the two checks agree only when
    /// "Low" sits at index 2.
    /// </summary>
    public void SetQualityLevel(int n)
    {
        string[] names = QualitySettings.names;
        if(bIsNotMe)
        {
            UnityEngine.Debug.Log(names[n] + " ");
        }
        m_nQualityLevel = n;
        if (names[n] == "Low")
        {
            MainLight.shadows = LightShadows.None;
        }
        else
        {
            MainLight.shadows = LightShadows.Hard;
        }
    }
    #endregion

    #region day night
    [Header("Day Night Lights, Center Top ")]

    [HideInInspector]
    public bool m_bIsNight = false;

    public bool bIsNight
    {
        get
        {
            return m_bIsNight;
        }
    }

    /// <summary>
    /// Only the value 1 turns snow on; 0 and any other value turn it off. ChangePavedRoads follows
    /// the same rule.
    /// </summary>
    public void ChangeSnow(int nSnow )
    {
        MapLoader.SetSnowOn(nSnow==1);
    }

    /// <summary>
    /// The desert look is on only for the Africa theater and off for every other theater.
    /// </summary>
    public void ChangeDesert(Types.ScenarioTheater _scenarioTheater)
    {
        MapLoader.SetDesertOn(_scenarioTheater == Types.ScenarioTheater.Africa);
    }

    public void ChangePavedRoads(int nPavedRoads)
    {
        MapLoader.SetPavedRoadsOn(nPavedRoads == 1);
    }

    public Light MainLight;

    public GameObject CenterTop;

    public GameObject NorthArrow;
    /// <summary>
    /// Shows the north arrow and turns it in quarter turns: 0, 1, 2 and 3 give yaw 0, 90, 180 and
    /// 270 degrees. Any other value leaves the yaw at 0. Start hides the arrow, so it appears only
    /// after this method has been called.
    /// </summary>
    public void ChangeNorth(int nNorth)
    {
        if (NorthArrow != null)
        {
            NorthArrow.SetActive(true);
            Vector3 v = Vector3.zero;
            switch (nNorth)
            {
                case 0:
                    v.y = 0;
                    break;
                case 1:
                    v.y = 90;
                    break;
                case 2:
                    v.y = 180;
                    break;
                case 3:
                    v.y = 270;
                    break;
                default:
                    break;
            }
            NorthArrow.transform.eulerAngles = v;
        }
    }
    public GameObject NoWind;
    public GameObject MildBreeze;
    public GameObject HeavyWinds;
    /// <summary>
    /// Activates exactly one of the three wind objects for strengths 0 to 2 and deactivates the
    /// other two. It then rotates the active one in 60-degree steps for directions 0 to 5, one step
    /// per hex side. For example, direction 4 with strength 1 leaves MildBreeze visible at 240
    /// degrees. An unknown direction keeps the yaw at 0.
    /// </summary>
    public void ChangeWind(int nWindDirection, int nWindStrength)
    {
        GameObject whichWind = null;
        Vector3 v = Vector3.zero;
        switch (nWindStrength)
        {
            case 0:
                NoWind.SetActive(true);
                whichWind = NoWind;
                MildBreeze.SetActive(false);
                HeavyWinds.SetActive(false);
                break;
            case 1:
                MildBreeze.SetActive(true);
                whichWind = MildBreeze;
                NoWind.SetActive(false);
                HeavyWinds.SetActive(false);
                break;
            case 2:
                HeavyWinds.SetActive(true);
                whichWind = HeavyWinds;
                NoWind.SetActive(false);
                MildBreeze.SetActive(false);
                break;
            default:
                break;
        }

        switch (nWindDirection)
        {
            case 0:
                v.y = 0;
                break;
            case 1:
                v.y = 60;
                break;
            case 2:
                v.y = 120;
                break;
            case 3:
                v.y = 180;
                break;
            case 4:
                v.y = 240;
                break;
            case 5:
                v.y = 300;
                break;
            default:
                break;

        }
        whichWind.transform.eulerAngles = v;
    }

    /// <summary>
    /// Sets the ambient colour and the main light colour to one of three presets: night, snow day
    /// or plain day. The snow check reads ScenarioLoader.bIsSnow, so snow must already be set up
    /// for the scenario before this runs. CenterTop is made active first.
    /// </summary>
    public void SetDayNightSnowLight(string sScenarioName)
    {
        if (CenterTop != null)
        {
            if (!CenterTop.activeSelf)
            {
                CenterTop.SetActive(true);
            }
        }

        m_bIsNight = false;
        // An empty scenario name, and any name inside the scenario editor, keeps day lighting.
        if (sScenarioName != "")
        {
            if (bIsScenarioEdit)
            {
            }
            else
            {
                // Night is chosen only for this one scenario file. The comparison is exact and
                // case-sensitive and includes the extension.
                if (sScenarioName == "Polette's Bridge.scen")
                {
                    m_bIsNight = true;
                }
                print(sScenarioName);
            }
        }

        if (m_bIsNight)
        {
            RenderSettings.ambientLight = myFunctions.Functions.HexToColor("417187");
            MainLight.color = myFunctions.Functions.HexToColor("5585A8");
        }
        else
        {
            if (ScenarioLoader.bIsSnow)
            {
                RenderSettings.ambientLight = myFunctions.Functions.HexToColor("D4D8CA");
                MainLight.color = myFunctions.Functions.HexToColor("D0E3E7");
            }
            else
            {
                RenderSettings.ambientLight = myFunctions.Functions.HexToColor("D4C9AD");
                MainLight.color = myFunctions.Functions.HexToColor("E7DCD0");
            }
        }
    }

    #endregion

    public GameObject CameraPoint;

    [Header("FireForcast")]
    public FireForcast FireForcastPrefab;

    [Header("Flying Plane")]
    public FlyingPlane FlyingPlane;

    [Header("Can Fire at")]
    public ActiveHex CanFireAtPrefab;

    [Header("Folders")]
    public GameObject HexSymbolFolder;

    public GameObject DebugCrossFolder;
    public DebugCross DebugCrossPrefab;

    public GameObject CounterFolder;

    public GameObject VictoryLocationFolder;

    public GameObject LineFolder;

    public GameObject FireFolder;

    public CameraManager CameraManager;
    public theTrain theTrain;
    public theTrain theConvoy;
    private bool m_bIsExtraReload = false;

    public bool bIsExtraReload { get { return m_bIsExtraReload; } }

    [Header("MainCamera")]
    public Camera MainCamera;
    public StrategyCam StrategyCam;

    public AICam AICam;

    public Transform Background;
    [HideInInspector]
    public ResolutionManager ResolutionManager;

    [Header("SteamManager ")]
    public SteamManager SteamManager;


    /// <summary>
    /// Shared by the load timer and StopTimeDebugTimer. The debug timer resets it on every call, so
    /// each log line measures only the time since the previous checkpoint. realtimeSinceStartup is
    /// not affected by Time.timeScale.
    /// </summary>
    float fTimeStart = 0f;
    bool m_bDebugTimer = false;

    /// <summary>
    /// LoadScenario calls this after its first progress step and StopTimeToLoadTimer at the very
    /// end, so the logged time covers the whole load.
    /// </summary>
    private void StartTimeToLoadTimer()
    {
        fTimeStart = Time.realtimeSinceStartup;
    }

    private void StopTimeToLoadTimer()
    {
        float f = Time.realtimeSinceStartup;

        f -= fTimeStart;
        UnityEngine.Debug.Log("Time to Load Scenario " + Functions.FormatTime(f) + " " + ScenarioLoader.sScenarioName );
    }

    /// <summary>
    /// Works as a lap timer. The elapsed time is logged only when m_bDebugTimer is set, but the
    /// start mark is moved forward on every call either way.
    /// </summary>
    private void StopTimeDebugTimer(string sDebug)
    {
        float f = Time.realtimeSinceStartup;
        f -= fTimeStart;
       if(m_bDebugTimer)
       {
            UnityEngine.Debug.Log("Time to " + sDebug + " " + Functions.FormatTimeMiliseconds(f) + " " + ScenarioLoader.sScenarioName);
       }
        fTimeStart = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The play time of a scenario is the real time since fScenarioPlayTimeStart plus the seconds
    /// carried over from an autosave.
    /// </summary>
    float fScenarioPlayTimeStart = 0f;
    int nTimeSecondsPlaid_in_AutoSaveGame = 0;

    /// <summary>
    /// LoadScenario passes ScenarioLoader.nTimeSecondsPlaid here. That value lets a resumed game
    /// continue counting from its saved total instead of from zero.
    /// </summary>
    private void StartScenarioPlaytimeTimer(int _nTimeSecondsPlaid_in_AutoSaveGame)
    {
        nTimeSecondsPlaid_in_AutoSaveGame = _nTimeSecondsPlaid_in_AutoSaveGame;
        fScenarioPlayTimeStart = Time.realtimeSinceStartup;
        if (m_bDebugTimer)
        { 
            UnityEngine.Debug.Log("since start " + Functions.FormatTime(fScenarioPlayTimeStart + nTimeSecondsPlaid_in_AutoSaveGame));
        }
    }
    /// <summary>
    /// Nothing is stopped. Every call returns the running total, formatted with FormatTime. For
    /// example, a start at 100 s with 300 carried seconds, called at 160 s, gives 60 + 300 = 360
    /// seconds.
    /// </summary>
    public string StopScenarioPlaytimeTimer()
    {
        float f = Time.realtimeSinceStartup - fScenarioPlayTimeStart;
        f += nTimeSecondsPlaid_in_AutoSaveGame;
        if (m_bDebugTimer)
        {
            UnityEngine.Debug.Log("Time to Play Scenario " + Functions.FormatTime(f) + " " + ScenarioLoader.sScenarioName);
        }
        return Functions.FormatTime(f);
    }

    /// <summary>
    /// Same sum as StopScenarioPlaytimeTimer, cast to int, which truncates toward zero: 360.9
    /// seconds gives 360.
    /// </summary>
    public int GetTimePlaid()
    {
        return (int)(Time.realtimeSinceStartup - fScenarioPlayTimeStart + nTimeSecondsPlaid_in_AutoSaveGame);
    }

    /// <summary>
    /// Set to true only at the end of LoadScenario and back to false by cleanUpMap.
    /// checkForLastCounter and Test_Counter_and_Hexfield do nothing while it is false.
    /// </summary>
    private bool m_bStarted = false;
    public bool bStarted { get { return m_bStarted; } }
    public void SetToNotStarted() { m_bStarted = false; }
    public void SetToStarted() { m_bStarted = true; }

    /// <summary>
    /// Modifier derived from the scenario's ScenarioEC in prepareScenarioSetup, ranging from +2 for
    /// VeryCold down to -2 for VeryHot.
    /// </summary>
    private int m_nScenarioEC_DRM = 0;
    private Types.ScenarioEC m_ScenarioEC;
    public int nScenarioEC_DRM { get { return m_nScenarioEC_DRM; } }
    public Types.ScenarioEC ScenarioEC { get { return m_ScenarioEC; } }

    private int m_nMaxScenarioTurns = 0;
    private int m_nScenarioStartYear = 0;
    private int m_nScenarioStartMonth = 0;
    private int m_nScenarioToWinPoints = 0;
    private int m_nPlayer_VictoryPoints = 0;
    private int m_nPlayer_ExitPoints = 0;
    private int m_nMaxVPLocation = 0;
    /// <summary>
    /// Becomes true when the item number passed to CheckVPLocationSetupCompleted equals the
    /// location count from prepareScenarioSetup. For example, with 3 locations, passing 3 sets it
    /// and passing 2 clears it.
    /// </summary>
    private bool m_bVPLocationSetupCompleted = false;

    public int nMaxScenarioTurns { get { return m_nMaxScenarioTurns; } }
    public int nScenarioStartYear { get { return m_nScenarioStartYear; } }
    public int nScenarioStartMonth { get { return m_nScenarioStartMonth; } }
    public int nScenarioToWinPoints { get { return m_nScenarioToWinPoints; } set { m_nScenarioToWinPoints = value; } }
    public int nPlayer_VictoryPoints { get { return m_nPlayer_VictoryPoints; } set { m_nPlayer_VictoryPoints = value; } }
    public int nPlayer_ExitPoints { get { return m_nPlayer_ExitPoints; } set { m_nPlayer_ExitPoints = value; } }

    public bool bVPLocationSetupCompleted { get { return m_bVPLocationSetupCompleted; } }

    public void CheckVPLocationSetupCompleted(int VPLocationItemNum)
    {
        m_bVPLocationSetupCompleted = VPLocationItemNum == m_nMaxVPLocation;
    }

    /// <summary>
    /// Stores the turn limit, the start date and the number of victory-point locations. It maps the
    /// scenario's EC code 1 to 5 to the enum and then derives the DRM, colder giving a higher
    /// value: code 2 gives Cold and a DRM of 1. An unknown code leaves m_ScenarioEC at its previous
    /// value, and the DRM is recomputed from that value.
    /// </summary>
    public void prepareScenarioSetup(
        int _numberOfTurns,
        int _numberOfVictoryPointLocations,
        int _startYear,
        int _startMonth,
        Types.Fraction _playerFraction,
        int _nScenarioEC
        )
    {
        m_nScenarioStartYear = _startYear;
        m_nScenarioStartMonth = _startMonth;
        m_nMaxScenarioTurns = _numberOfTurns;
        m_nMaxVPLocation = _numberOfVictoryPointLocations;

        switch (_nScenarioEC)
        {
            case 1:
                m_ScenarioEC = Types.ScenarioEC.VeryCold;
                break;
            case 2:
                m_ScenarioEC = Types.ScenarioEC.Cold;
                break;
            case 3:
                m_ScenarioEC = Types.ScenarioEC.Moderate;
                break;
            case 4:
                m_ScenarioEC = Types.ScenarioEC.Hot;
                break;
            case 5:
                m_ScenarioEC = Types.ScenarioEC.VeryHot;
                break;
            default:
                break;
        }

        // The DRM follows the enum, not the raw code, so the two always stay consistent with each
        // other.
        switch (m_ScenarioEC)
        {
            case Types.ScenarioEC.VeryCold:
                m_nScenarioEC_DRM = 2;
                break;
            case Types.ScenarioEC.Cold:
                m_nScenarioEC_DRM = 1;
                break;
            case Types.ScenarioEC.Moderate:
                m_nScenarioEC_DRM = 0;
                break;
            case Types.ScenarioEC.Hot:
                m_nScenarioEC_DRM = -1;
                break;
            case Types.ScenarioEC.VeryHot:
                m_nScenarioEC_DRM = -2;
                break;
        }
    }


    /// <summary>
    /// Falls back to PrepMovementPhase when no MapStrategic is assigned, so callers always get a
    /// usable phase value.
    /// </summary>
    public Types.Phase Phase
    {
        get
        {
            if (MapStrategic)
            {
                return MapStrategic.Phase;
            }
            else
            {
                return Types.Phase.PrepMovementPhase;
            }
        }
    }

    public string sPhase { get { return MapStrategic.sPhase; } }

    /// <summary>
    /// Gives a short label for each phase, "" when there is no MapStrategic, and "Error in phase"
    /// for any phase value not listed here.
    /// </summary>
    public string sPhaseShort
    {
        get
        {
            if (MapStrategic)
            {
                switch (MapStrategic.Phase)
                {
                    case Types.Phase.Undefinde:
                        return "UnDef";
                    case Types.Phase.RallyPhase:
                        return "RlyP";
                    case Types.Phase.PrepMovementPhase:
                        return "Move";
                    case Types.Phase.RoutPhase:
                        return "Esc";
                    case Types.Phase.AdvancePhase:
                        return "Adv";
                    case Types.Phase.CloseCombatPhase:
                        return "CCP";
                    case Types.Phase.DefensiveFirePhase:
                        return "Fire";
                    case Types.Phase.EndTurnPhase:
                        return "EndP";
                    default:
                        return "Error in phase";
                }
            }
            else
            {
                return "";
            }
        }
    }

    /// <summary>
    /// StartTheScenario stores this one below ScenarioLoader.nGameTurn and calls
    /// MapStrategic.ProceedToNextHalfTurn right afterwards. AdvanceTurn adds 1 and refreshes the
    /// turn display.
    /// </summary>
    private int m_nAktuelTurn = 0;
    public int nAktuelTurn { get { return m_nAktuelTurn; } }
    public void AdvanceTurn()
    {
        m_nAktuelTurn += 1;
        GameUI.ShowTurn();
    }
    public void SetAktuelTurn(int n)
    {
        m_nAktuelTurn = n;
    }

    /// <summary>
    /// Yields one real-time wait when run with StartCoroutine. Its name matches
    /// UnityEngine.WaitForSeconds, but the `new WaitForSeconds(...)` expressions in LoadScenario
    /// still build the Unity type, because object creation looks up types only.
    /// </summary>
    IEnumerator WaitForSeconds()
    {
        yield return new WaitForSecondsRealtime(4.31f);
    }

    /// <summary>
    /// Created in Start and holds the current counter selection. Loading, exits and forecasts check
    /// it through bHasActives, DeActivateAll and DeActivateForExit.
    /// </summary>
    [HideInInspector]
    public ActivCounterSet activeCounter;

    /// <summary>
    /// Created in Start when a PrefabFolder exists and initialised with the hex field in
    /// StartTheScenario.
    /// </summary>
    [HideInInspector]
    public RoutTarget RoutTarget;

    public MapLoader MapLoader;

    public ScenarioLoader ScenarioLoader;

    public CampaignLoader CampaignLoader;

    public GetPicture GetPicture;

    private bool m_bShowTactic = false;
    private bool m_bShowFireText = false;
    private bool m_bShowTacticText = false;
    private bool m_bViewSilentServiceMode = false;

    [Header("LoadingText")]
    public const int Max_ReinforcementsPointMPs = 80;
    public const int Max_ReinforcementsTankPointMPs = 80;
    public const int Max_ReinforcementsPoint_Distance_To_Unlod_MPs = 10;
    public const int OneMP = 2;
    public const int TwoMP = 4;
    public const int ThreeMP = 6;
    public const int OneAndHalfMP = 3;
    public const int FourMP = 8;
    public const int FiveMP = 10;
    public const int SixMP = 12;
    public const int OneRoadMP = 1;

    /// <summary>
    /// Adds up CheckPositionnumber results and soldier counts over the infantry of both sides;
    /// neutral counters are not counted. Any non-zero first total produces the "without
    /// Positionnumber" message. LoadScenario logs the result once loading is done.
    /// </summary>
    public string CheckAllSoldiers()
    {
        string sRet = "";
        int nNr = 0;
        int nSoldierNr = 0;
        foreach (Counter c in aAlliedCounters)
        {
            if (c.bIsInfantry)
            {
                nNr += c.pInfantry.CheckPositionnumber();
                nSoldierNr += c.pInfantry.nSoldiers();
            }
        }
        foreach (Counter c in aAxisCounters)
        {
            if (c.bIsInfantry)
            {
                nNr += c.pInfantry.CheckPositionnumber();
                nSoldierNr += c.pInfantry.nSoldiers();
            }
        }
        if (nNr > 0)
        {
            sRet = nNr.ToString() + " Soldiers in " + nSoldierNr.ToString() + " without Positionnumber";
        }
        else
        {
            sRet = " All " + nSoldierNr.ToString() + " Soldiers with Positionnumber";
        }
        return sRet;
    }

    /// <summary>
    /// Second half of loading, after map, navmesh and LOS are ready. It sets up ambient sound, the
    /// scenario's counters via ScenarioLoader.SetUp, the UI and the nation mapping. It then
    /// activates the players, starts the close-combat, rout and silent-service helpers, builds the
    /// per-hex overlays, sets the turn counter and moves to the first half-turn.
    /// </summary>
    public void StartTheScenario(bool _bNetworkPlay , bool bFromAutoSave)
    {
        ResetRateFile(ScenarioLoader.sScenarioName);
        MusicAndAmbient.StartAmbient(ScenarioLoader.ScenarioLoaderMapLoader.AmbientMapType);
        ScenarioLoader.SetUp(this, _bNetworkPlay, false, bFromAutoSave);
        GameUI.SetScenario(
            PlayerA.m_Nationality,
            PlayerB.m_Nationality,
            ScenarioLoader.nVictoryPointsToWin,
            m_ScenarioEC
            );
        
        // setPlayerNations writes m_AlliedNation and m_AxisNation through ref. GetNationality
        // reads m_AlliedNation, so victory bubbles and planes depend on this call.
        THETable.setPlayerNations(PlayerA, PlayerB, ref m_AlliedNation, ref m_AxisNation);
        MapStrategic.SetToPhaseUndefined();
        // Concealment is gained only on a fresh start. A game resumed from an autosave keeps the
        // concealment state it was saved with.
        if(!bFromAutoSave)
        {
            PlayerA.ConcealmentGain();
            PlayerB.ConcealmentGain();
        }
        PlayerA.Activate();
        PlayerB.Activate();

        PlayerA.Activate();

        MapStrategic.CloseCombatPhase.SetupCloseCombatHex();

        RoutTarget.Init(this, HexFieldStra);
        // The repair shop nationality is reset to PlayerA's on every scenario start, replacing the
        // American default or any value set earlier.
        m_RepairShopNationality = PlayerA.m_Nationality;


        MapStrategic.silentService.init(PlayerCPU, this);

        // Each of these builds one helper object per hex. makeDebugCross returns early unless the
        // debug cross switch is on, and the forecast builders return early without a
        // FireForcastPrefab.
        makeDebugCross(HexFieldStra);
        makeFireForcast(HexFieldStra);
        makeCanFireAt(HexFieldStra);

        // The counter is set one below the saved game turn. For example, a saved turn 3 gives 2,
        // while a saved turn of 0 or less gives 0.
        if (ScenarioLoader.nGameTurn > 0)
        {
            m_nAktuelTurn = ScenarioLoader.nGameTurn-1;
        }
        else
        {
            m_nAktuelTurn = 0;
        }
        MapStrategic.ProceedToNextHalfTurn( false);

        // Snapshot of the player whose turn it is after the first half-turn. ShowFireForCast and
        // the plane forecast check its bCPU flag.
        activeTurnPlayer = activePlayer;


        GameUI.FireResultDescription.Init(this);
        // Only logs inconsistencies between vehicle counters and hex vehicle slots; it does not
        // correct them.
        TestScenarioSetup();
    }

    /// <summary>
    /// Logs the names of all active GameObjects on layer 5, Unity's built-in UI layer.
    /// FindObjectsOfType skips inactive objects.
    /// </summary>
    public void RunTest()
    {
        string s = "Test" + Environment.NewLine;
        var objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in objects)
        {
            if (go.layer == 5)
            {
                s += go.name + Environment.NewLine;
            }
        }
        Debug.Log(s);
    }

    /// <summary>
    /// Pool of range line objects. CreateRangeLine reuses any line whose bOn is false before
    /// instantiating a new one, and DestroyRangeLines empties the pool.
    /// </summary>
    private List<RangeLine> aRangeLines = new();
    /// <summary>
    /// Hexes whose PositionHex is shown together with the range lines. Hide, Show and Destroy walk
    /// this list, and DestroyRangeLines also empties it.
    /// </summary>
    [HideInInspector]
    public List<Hex> aCageHexes = new();

    /// <summary>
    /// Resets the PositionHex of every cage hex, then destroys every pooled line object. Both lists
    /// are cleared, so the next CreateRangeLine starts with an empty pool.
    /// </summary>
    public void DestroyRangeLines()
    {

        foreach (Hex h in aCageHexes)
        {
            h.PositionHex.SetNotShown();
            h.PositionHex.Hide();
        }
        aCageHexes.Clear();

        foreach (RangeLine rl in aRangeLines)
        {
            rl.DestroyRangeLines();
            Destroy(rl.gameObject);
        }
        aRangeLines.Clear();
    }

    /// <summary>
    /// Does nothing during the rout phase, so cage hexes and lines stay visible there. Otherwise it
    /// hides the hexes, the lines and the cursor cage.
    /// </summary>
    public void HideRangeLines()
    {
        if (Phase == Types.Phase.RoutPhase)
        {
            return;
        }
        foreach (Hex h in aCageHexes)
        {
            h.PositionHex.Hide();
        }
        foreach (RangeLine rangeLine in aRangeLines)
        {
            rangeLine.Hide();
        }
        MapStraHexCursor.HideCage();
    }
    /// <summary>
    /// Re-shows the cage hexes according to the building cut-away level. allOn and RoofOff show all
    /// of them. SecondLevelOff shows story levels 0 and 1 only. FirstLevelOff shows level 0 only,
    /// so a hex at level 1 stays hidden. Every line is shown, then the last one in pool order is
    /// hidden again.
    /// </summary>
    public void ShowRangeLines()
    {
        foreach (Hex h in aCageHexes)
        {
            switch (MapStrategic.eBuildingLevelState)
            {
                case Types.BuildingLevelState.allOn:
                    h.PositionHex.Show();
                    break;
                case Types.BuildingLevelState.RoofOff:
                    h.PositionHex.Show();
                    break;
                case Types.BuildingLevelState.SecondLevelOff:
                    if (h.StoryLevel < 2)
                    {
                        h.PositionHex.Show();
                    }
                    break;
                case Types.BuildingLevelState.FirstLevelOff:
                    if (h.StoryLevel < 1)
                    {
                        h.PositionHex.Show();
                    }
                    break;
                default:
                    break;
            }
        }

        RangeLine LastOne = null;
        foreach (RangeLine rangeLine in aRangeLines)
        {
            rangeLine.Show();
            LastOne = rangeLine;
        }
        if (LastOne != null)
        {
            LastOne.Hide();
        }

    }


    /// <summary>
    /// Reuses the first pooled line whose bOn is false, re-initialised with the ring. Only when
    /// none is free does it instantiate a new line under LineFolder and add it to the pool.
    /// </summary>
    public RangeLine CreateRangeLine(Ring ring)
    {
        RangeLine newRangeLine = null;
        if (aRangeLines.Count > 0)
        {
            foreach (RangeLine rl in aRangeLines)
            {
                if (!rl.bOn)
                {
                    rl.init(ring, this);
                    return rl;
                }
            }
        }
        newRangeLine = Instantiate<RangeLine>(RangeLinePrefab);
        newRangeLine.transform.parent = LineFolder.transform;
        aRangeLines.Add(newRangeLine);
        newRangeLine.init(ring, this);
        return newRangeLine;
    }

    [Header("ReinforcmentsEffect")]
    public GameObject ReinforcmentEffectPrefab;

    #region Public
    /// <summary>
    /// Once the game has started and at least one side has no units left, the side that still has
    /// units wins every victory location. For example, if PlayerB is empty and PlayerA is not,
    /// WinningFraction becomes PlayerA.Fraction. If both are empty, the winner stays Neutral and
    /// nothing is converted.
    /// </summary>
    public void checkForLastCounter()
    {
        if (bStarted)
        {
            if (PlayerA.bHasNoUnits() || PlayerB.bHasNoUnits())
            {
                Types.Fraction WinningFraction = Types.Fraction.Neutral;
                if (!PlayerA.bHasNoUnits())
                {
                    WinningFraction = PlayerA.Fraction;
                }
                if (!PlayerB.bHasNoUnits())
                {
                    WinningFraction = PlayerB.Fraction;
                }

                if (WinningFraction != Types.Fraction.Neutral)
                {
                    foreach (VictoryLocation VPl in flagSymbols.aVictoryLocation)
                    {
                        VPl.ConvertForVictoryForLastCounter(WinningFraction);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Recomputes bCanSeeVictoryPointLocation on every hex that holds a victory location belonging
    /// to the side other than the CPU's fraction. The flag is set when any LOS entry of that hex
    /// within 24 hexes has a hindrance of 3 or less. For example, entries at range 10 with
    /// hindrance 5 and at range 20 with hindrance 2 set it, while an entry at range 30 is ignored
    /// whatever its hindrance. All flags are cleared first, so stale values do not survive.
    /// </summary>
    public void AdjustVictoryPointHexLOS()
    {
        int RangeMax = 24;
        List<Hex> aAllHex = HexFieldStra.getAllHex(true);
        Types.Fraction vsFraction = getCPUPlayerFraction();
        foreach (Hex h in aAllHex)
        {
            h.bCanSeeVictoryPointLocation = false;
            if (h.bHasEnemyVictoryPointLocation(vsFraction))
            {
                foreach (LOStoHex lOStoHex in h.aLOStoHex)
                {
                    if (lOStoHex.nRange <= RangeMax)
                    {
                        bool bBlock = false;
                        bool bHorizontal = false;
                        bool bLevelDiff = false;
                        string sInfo = "";
                        int nValue = lOStoHex.GetHindrance(h, ref bBlock, ref bHorizontal, ref bLevelDiff, ref sInfo);
                        if (nValue <= 3)
                        {
                            h.bCanSeeVictoryPointLocation = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flies a result marker from the hex's top centre showing that location's victory points in
    /// the new owner's nationality. The hex must carry a VictoryLocation.
    /// </summary>
    public void ShowOccupationChange(Hex h, Types.Fraction _fraction)
    {
        ResultFlyer resultFlyer = CreateResultFlyer(h.getCenterTop());
        Types.Nationality nationality = GetNationality(_fraction);
        resultFlyer.FlyToTarget(nationality, h.VictoryLocation.nVictoryPoints, h.getCenterTop(), 1f);
    }

    /// <summary>
    /// Concatenates the two players' victory texts into sVictoryDefeat. sFractionVsFraction is
    /// always returned empty.
    /// </summary>
    public void CalcVictory(out string sVictoryDefeat, out string sFractionVsFraction)
    {
        sVictoryDefeat = PlayerA.CalcVictory() + PlayerB.CalcVictory();
        sFractionVsFraction = "";
    }

    /// <summary>
    /// Lets every victory location recompute its control first, then refreshes the UI points
    /// display when a GameUI exists.
    /// </summary>
    public void CheckControl()
    {
        foreach (VictoryLocation VPl in flagSymbols.aVictoryLocation)
        {
            VPl.CheckControlByPhaseSetup();
        }

        if (GameUI != null)
        {
            GameUI.SetPlayerVictoryPointsInLocations();
        }

    }

    /// <summary>
    /// Adds up the points of all defended locations plus those of undefended locations not held by
    /// the human fraction. For example, a defended 10, an attack location held by the CPU worth 20
    /// and one held by the human worth 15 give 30.
    /// </summary>
    public int nVPsInVPL()
    {
        int ret = 0;
        foreach (VictoryLocation VPLoc in flagSymbols.aVictoryLocation)
        {

            if (VPLoc.bDefend)
            {
                ret += VPLoc.nVictoryPoints;
            }
            else
            {
                if (VPLoc.Fraction != getHumanPlayerFraction())
                {
                    ret += VPLoc.nVictoryPoints;
                }
            }
        }
        return ret;
    }
    public void CountDownVictoryLocations()
    {
        foreach (VictoryLocation VPl in flagSymbols.aVictoryLocation)
        {
            VPl.CountDownAtEndOfTurn();
        }
    }

    #region TestScenario
    /// <summary>
    /// Logs each live, crewed vehicle counter found in a hex whose TheVehicleInHex refers to
    /// another counter. One counter list is reused and cleared for each hex.
    /// </summary>
    public void TestScenarioSetup()
    {
        List<Hex> aAllHex = HexFieldStra.getAllHex(true);
        List<Counter> counters = new List<Counter>();

        foreach (Hex h in aAllHex)
        {
            counters.Clear();
            counters.AddRange(h.aAlliedCounter);
            counters.AddRange(h.aAxisCounter);
            counters.AddRange(h.aNeutralCounter);

            foreach (Counter c in counters)
            {
                if (c.bIsVehicle && !c.bIsKIAed && !c.bIsUnMannedGun)
                {
                    if (c != h.TheVehicleInHex)
                    {
                        Debug.Log(h.sName + " is not then vehicle " + c.sDebugName);
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// n is added to a running total, and LoadScenario adds 1 per step, so the dialog value counts
    /// steps rather than percent. After "Prepare", "Load Map" and "Navigation" it reads 3.
    /// StartLoadingTheScenario resets the total to 0.
    /// </summary>
    private void ShowLoadingProgress(int n, string sSubTitel)
    {
        nProzessPercent += n;
        GameUI.PanelLoadVictoryDialog.SetSubTitel(sSubTitel);
        GameUI.PanelLoadVictoryDialog.SetValue(nProzessPercent);
    }
    private void SetLoaded()
    {
        GameUI.PanelLoadVictoryDialog.SetLoaded();
    }

    private int nProzessPercent = 0;

    /// <summary>
    /// Entry point for loading a scenario. It records whether the load came from play, starts the
    /// pre-scenario music and remembers the file as the last scenario. It reads the file header in
    /// one of three ways (campaign, plain, autosave), resets victory totals unless this is a
    /// continuation, and removes stale autosaves. The loading dialog and the LoadScenario coroutine
    /// start only when the header read succeeded; if it failed, the PlayerPrefs and music changes
    /// made above remain.
    /// </summary>
    public void StartLoadingTheScenario(string sScenarioFileNameToLoad, bool bFromAutoSave, Types.LoadScenarioDialogType loadScenarioDialogType, Types.ScenarioTypeToLoad _scenarioTypeToLoad, bool bFromResource, bool bFromPlay)
    {
        if (bFromPlay)
        {
            PlayerPrefs.SetInt("LoadScenarioFromPlay", 1);
        }
        else
        {
            PlayerPrefs.SetInt("LoadScenarioFromPlay", 0);
        }
        PlayerPrefs.Save();
        MusicAndAmbient.Start_Music_Scenario_BeforeShot();
        // CampaignScenario is treated as SingleScenario for header reading. Campaign handling
        // relies on CampaignLoader's state instead of this type.
        if (_scenarioTypeToLoad == Types.ScenarioTypeToLoad.CampaignScenario)
        {
            _scenarioTypeToLoad = Types.ScenarioTypeToLoad.SingleScenario;
        }
        nProzessPercent = 0;
        SettLastScenarioToLoad(sScenarioFileNameToLoad, bFromAutoSave);
        bool bIsContinuation = false;
        bool _bIsShiftedMap = false;
        string _sMapBaseName = "";
        string _sAuthorName = "";
        int _EditorVersion = 0;
        int _EditorScenarioVersion = 0;
        Types.ShiftMapDirectionType _IsShiftMapDirection = Types.ShiftMapDirectionType.Undefined;
        string _campaignName = "";
        string _campaignID = "";
        bool bOK = false;

        if (!bFromAutoSave)
        {
            // Inside a started campaign whose files sit in an installed local folder, the scenario
            // is read as a Workshop type.
            if (CampaignLoader.bCampaignStarted)
            {
                if (CampaignLoader.sInstalledLocalFolder != "")
                {
                    _scenarioTypeToLoad = Types.ScenarioTypeToLoad.Workshop;
                }

                bOK = this.ScenarioLoader.ReadScenarioFileHeader(sScenarioFileNameToLoad,
                                                                ref _EditorVersion,
                                                                ref _EditorScenarioVersion,
                                                               ref _IsShiftMapDirection, ref _bIsShiftedMap, ref _sMapBaseName, ref _sAuthorName, bFromAutoSave, _scenarioTypeToLoad, bFromResource, ref _campaignName, ref _campaignID);

                // A continuation takes its setup positions from the header values just read, and
                // keeps the running victory and exit points (see the reset below).
                if (CampaignLoader.bIsContinuation(sScenarioFileNameToLoad))
                {
                    this.ScenarioLoader.GetSetupPositionsForContinuation(_EditorVersion, _EditorScenarioVersion, _IsShiftMapDirection, _bIsShiftedMap);
                    bIsContinuation = true;
                    if(bDebugLoad) { Debug.Log("This is a Continuation "); }
                }
                else
                {
                    if (bDebugLoad) { Debug.Log("not a Continuation "); }
                }
            }
            else
            {
                bOK = this.ScenarioLoader.ReadScenarioFileHeader(sScenarioFileNameToLoad,
                                                                ref _EditorVersion,
                                                                ref _EditorScenarioVersion,
                                                               ref _IsShiftMapDirection, ref _bIsShiftedMap, ref _sMapBaseName, ref _sAuthorName, bFromAutoSave, _scenarioTypeToLoad, bFromResource, ref _campaignName, ref _campaignID);
                if (bDebugLoad) { Debug.Log("not a Campaign "); }
            }
        }
        else
        {
            string _scenarioCampaignFileName = "";
            string _sInstalledLocalFolder = "";
            // For autosaves the last two ref arguments receive the campaign filename and the
            // installed folder. When a campaign filename comes back, that campaign is reloaded and
            // started, so a resumed autosave continues inside its campaign.
            bOK = this.ScenarioLoader.ReadScenarioFileHeader(sScenarioFileNameToLoad,
                                                            ref _EditorVersion,
                                                            ref _EditorScenarioVersion,
                                                           ref _IsShiftMapDirection, ref _bIsShiftedMap, ref _sMapBaseName, ref _sAuthorName, bFromAutoSave, _scenarioTypeToLoad, bFromResource, ref _scenarioCampaignFileName, ref _sInstalledLocalFolder);
            if (_scenarioCampaignFileName != "")
            {
                if(_sInstalledLocalFolder != "")
                {
                    CampaignLoader.sInstalledLocalFolder = _sInstalledLocalFolder;
                }
                CampaignLoader.LoadCampaignFromFile(_scenarioCampaignFileName);
                CampaignLoader.StartCampaign();
            }
            if (bDebugLoad) { Debug.Log("load Auto Save"); }
        }

        // Victory and exit points start from zero on every load except a campaign continuation.
        if (!bIsContinuation)
        {
            nPlayer_VictoryPoints = 0;
            nPlayer_ExitPoints = 0;
        }

        // A fresh load by a non-developer deletes this scenario's autosaves. Developers keep them,
        // and loading from an autosave never deletes anything.
        if (!bFromAutoSave && !bIsDeveloper)
        {
            if(bIsDeveloper) { MonoBehaviour.print("DeleteAutoSaveScenarios"); }
            myFunctions.Functions.DeleteAutoSaveScenarios(sScenarioFileNameToLoad, 0);
        }
        else
        {
            if (!bFromAutoSave && bIsDeveloper)
            {
                MonoBehaviour.print("DeleteAutoSaveScenarios disabled");
            }
        }

        // bOK carries the header-read result. With false nothing is shown or loaded.
        if (bOK)
        {
            GameUI.PanelLoadVictoryDialog.Init(this, loadScenarioDialogType, sScenarioFileNameToLoad, false);
            GameUI.PanelLoadVictoryDialog.SetTitel("Loading...", 10);
            GameUI.changePanelTo(GameUI.PanelLoadVictoryDialogImage);
            StartCoroutine(LoadScenario(sScenarioFileNameToLoad, bFromAutoSave, _bIsShiftedMap, _scenarioTypeToLoad, bFromResource));
        }
    }

    /// <summary>
    /// Runs the load as a sequence of steps, yielding short waits between heavy ones so the
    /// progress dialog can redraw. If ScenarioLoader.LoadScenarioFromFile fails, it yields once and
    /// stops. In that case the dialog never switches to loaded and bStarted stays false, as
    /// cleanUpMap left it.
    /// </summary>
    private System.Collections.IEnumerator LoadScenario(string sScenarioFileNameToLoad, bool bFromAutoSave, bool _bIsShiftedMap, Types.ScenarioTypeToLoad _scenarioTypeToLoad, bool bFromResource)
    {
        if (bIsDeveloper)
        {
            UnityEngine.Debug.Log(" Load " + sScenarioFileNameToLoad);
        }
        bool bFromExtraLoad = false;

        ShowLoadingProgress(1, "Prepare");

        yield return new WaitForSeconds(0.005f);
        StartTimeToLoadTimer();
        // Always true here, so every optional wait below runs.
        bool bYieldOn = true;
        MapStraHexCursor.Hide();
        // The previous scenario's counters, overlays and flags must be gone before the new file is
        // read into the same hex field.
        cleanUpMap();

        yield return new WaitForSeconds(0.2f);

        ShowLoadingProgress(1, "Load Map");


        bool bREturn = ScenarioLoader.LoadScenarioFromFile(sScenarioFileNameToLoad, MapLoader, bFromAutoSave, GameUI.PanelProgressUI, _bIsShiftedMap, bFromExtraLoad, _scenarioTypeToLoad, bFromResource, CampaignLoader);

        if (!bREturn)
        {
            yield return true;
        }
        else
        {
            ShowLoadingProgress(1, "Navigation");
            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.01f);
            }

            // The prefab manager is switched off during the bake, so its objects are left out of
            // the geometry NavMeshSurface collects.
            MapLoader.prefabManager.gameObject.SetActive(false);
            BuildNavMesh();
            MapLoader.prefabManager.gameObject.SetActive(true);


            ShowLoadingProgress(1, "Instancing");
            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.01f);
            }
            // Instancing starts only after the navmesh bake, once the prefab manager is active
            // again.
            MapLoader.StartGPUInstancer();

            ShowLoadingProgress(1, "Load LOS");
            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.01f);
            }
            // LOS tables are loaded per map name after the map itself, because they attach to
            // hexes that must already exist.
            MapLoader.LoadLosHexValuesForLevel(MapLoader.sMapName, GameUI.PanelProgressUI);

            ShowLoadingProgress(1, "Start Scenario");

            yield return new WaitForSeconds(0.11f);

            // StartTheScenario builds overlays on every hex and needs the map, navmesh and LOS
            // data loaded by the steps above.
            StartTheScenario(false, bFromAutoSave);

            ShowLoadingProgress(1, "Setup");
            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.1f);
            }
            List<Hex> aAllHex = new();
            aAllHex = HexFieldStra.getAllHex(true);
            MapLoader.CheckNavMesh(aAllHex);

            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // Each occupied hex gets its soldiers placed. Hexes with a leader and other units but
            // no vehicle use the rally layout; all others are reordered. Even a 0.001 s wait
            // resumes no earlier than the next frame, so this loop takes at least one frame per
            // occupied hex.
            foreach (Hex h in aAllHex)
            {
                if (!h.bNoCounters)
                {
                    if (h.bHasLeaderAndMMCs() && !h.bHasVehicle)
                    {
                        h.RallyPosWarpInHex();
                        if (bYieldOn)
                        {
                            yield return new WaitForSeconds(0.001f);
                        }
                    }
                    else
                    {
                        h.ReorderWarpInfantry();
                        if (bYieldOn)
                        {
                            yield return new WaitForSeconds(0.001f);
                        }
                    }

                }
            }

            ShowLoadingProgress(1, "Audio");
            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Every counter is activated once and its sounds are stopped. DeActivateAll below then
            // clears the selection these activations leave behind.
            foreach (Counter c in aCounterList)
            {
                activeCounter.Activate(c);
                c.AudioStopAllsounds();
            }

            ShowLoadingProgress(1, "initialize");
            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.1f);
            }

            ShowLoadingProgress(1, "Finaly...");

            activeCounter.HideAllFog();

            StrategyCam.SetToCenterOfMap(HexFieldStra, this);
            AICam.SetAICameraValues(this);
            activeCounter.DeActivateAll();


            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Navmesh placement of infantry is checked only after the camera and selection setup
            // above. CheckAllSoldiers then logs the position summary.
            foreach (Counter c in aAlliedCounters)
            {
                if (c.bIsInfantry)
                {
                    c.pInfantry.CheckNavMesh();
                }
            }
            foreach (Counter c in aAxisCounters)
            {
                if (c.bIsInfantry)
                {
                    c.pInfantry.CheckNavMesh();
                }
            }

            Debug.Log(CheckAllSoldiers());


            // Per-hex virtual camera points, ruin states and melee flags are set up once all
            // counters are in place.
            CameraManager.CreateVirtual_Hex_CameraPoints(aAllHex);
            MapLoader.AllRuin(aAllHex);
            foreach (Hex h in aAllHex)
            {
                h.CheckMelee();
            }

            ShowLoadingProgress(1, "initialize");
            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // The phase machine starts only after every setup step. The flag tells it whether the
            // scenario continues past a victory.
            MapStrategic.StartTheScenario(ScenarioLoader.bContinueAfterVictory);

            // Two scenarios, matched by their exact names, get their scripted train or convoy.
            // Every other scenario has both objects switched off.
            if (ScenarioLoader.sScenarioName == "the Train")
            {
                theTrain.gameObject.SetActive(true);
                theConvoy.gameObject.SetActive(false);
                if (theTrain.gameObject.activeSelf)
                {
                    theTrain.Init(HexFieldStra, 1);
                }
            }
            else
            if (ScenarioLoader.sScenarioName == "the Convoy")
            {
                theTrain.gameObject.SetActive(false);
                theConvoy.gameObject.SetActive(true);
                if (theConvoy.gameObject.activeSelf)
                {
                    theConvoy.Init(HexFieldStra, 2);
                }
            }
            else
            {
                theTrain.gameObject.SetActive(false);
                theConvoy.gameObject.SetActive(false);
            }
            // The dialog is marked as loaded before one more wait, and bStarted becomes true only
            // after that wait.
            SetLoaded();

            if (bYieldOn)
            {
                yield return new WaitForSeconds(0.1f);
            }
            SetToStarted();

            // The load timer stops here. The play-time timer starts with the seconds stored in the
            // scenario, which are non-zero when a saved game is resumed.
            StopTimeToLoadTimer();
            StartScenarioPlaytimeTimer(ScenarioLoader.nTimeSecondsPlaid);
        }
        yield return true;
    }

    [Header("Prefab")]
    public CounterManager CounterManager;

    public GameObject PrefabFolder;

    public FlagSymbols flagSymbols;

    public Flag FlagPrefab;

    [HideInInspector]
    public Flag activeFlag;
    public ResultFlyer ResultFlyerPrefab;

    public VP_Bubble VP_BubblePrefab;
    public VP_CountDown_Bubble VP_CountDown_BubblePrefab;

    public TankAudio TankAudioPrefab;
    public SoldierAudio SoldierAudioPrefab;
    public TankSpurs TankSpursPrefab;

    public Counter CounterPrefab;

    public VCA_Arrow VCA_ArrowPrefab;
    public TCA_Arrow TCA_ArrowPrefab;

    public Motion_Smoke Motion_SmokePrefab;


    public RangeLine RangeLinePrefab;

    [Header("DC")]
    public Thrown_DC thrown_DC_Prefab;

    /// <summary>
    /// Spawns the charge at the target hex centre, hands it its firer, weapon and final DRM, and
    /// registers it with the rout phase so it is tracked there.
    /// </summary>
    public Thrown_DC PlaceTheDC(Hex hTarget, Counter DC_Firer, pSmallWeapon pDC, int nFinalDRM, string sFireDescription)
    {
        Thrown_DC newTD = Instantiate(thrown_DC_Prefab, hTarget.center, Quaternion.identity);
        newTD.PlaceTheThrownDC(this, hTarget, DC_Firer, pDC, nFinalDRM, sFireDescription);
        MapStrategic.RoutPhase.AddThrownDC(newTD);
        return newTD;
    }
    /// <summary>
    /// Spawns the effect chosen by GetExplosionPrefab at the hex centre with no rotation.
    /// </summary>
    public PlayDirt CreateExplosionPrefab(pTank pTank, Types.ActionType _FireActionType, DisplayContainer _DisplayContainer, Hex h)
    {
        return Instantiate(GetExplosionPrefab(pTank, _FireActionType, _DisplayContainer, h), h.center, Quaternion.identity);
    }


    #region ExplosionsPrefab
    [Header("Flying Shells")]
    public ShellFollowLine MRTShell;
    public ShellFollowLine LATWShell;
    public ShellFollowLine TankShell;
    public ShellFollowLine HandGrenade;
    #endregion

    #region MG Fire Prefab
    [Header("MG Fire ")]
    public MGFire MGFire1_Prefab;
    public MGFire MGFire2_Prefab;
    public MGFire MGFire3_Prefab;
    public MGFire RifleFire_Prefab;
    #endregion

    [Header("MuzzleFlash ")]
    public GunMuzzle GunMuzzle;
    public GunMuzzle MortarMuzzleSmokePrefab;

    /// <summary>
    /// Spawns a muzzle effect at the muzzle's pose, chosen by fire type. Most gun fire uses the gun
    /// flash sized by the tank and the shot count. Vehicle mortars firing HE or smoke get the flash
    /// without the sizing call. Fire_MTR uses the mortar smoke prefab with no start call, and LATW
    /// uses its own sizing. Any other type logs an error and spawns nothing.
    /// </summary>
    public void CreateGunMuzzleFlash(pTank pTank, Transform Muzzle, Types.ActionType FireActionType, int nShots)
    {

        switch (FireActionType)
        {
            case Types.ActionType.Fire_AP:
            case Types.ActionType.Fire_HEAT:
                GunMuzzle gm = Instantiate(this.GunMuzzle, Muzzle.position, Muzzle.rotation);
                gm.SetGunSizeAndStart(pTank, nShots);
                break;
            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_IFE:
                gm = Instantiate(this.GunMuzzle, Muzzle.position, Muzzle.rotation);
                gm.SetGunSizeAndStart(pTank, nShots);
                break;
            case Types.ActionType.Fire_HE_Vehicle:
            case Types.ActionType.Fire_Smoke:
                if (pTank.bIsVehicleMortar)
                {
                    gm = Instantiate(this.GunMuzzle, Muzzle.position, Muzzle.rotation);
                }
                else
                {
                    gm = Instantiate(this.GunMuzzle, Muzzle.position, Muzzle.rotation);
                    gm.SetGunSizeAndStart(pTank, nShots);
                }
                break;
            case Types.ActionType.Fire_Area:
                gm = Instantiate(this.GunMuzzle, Muzzle.position, Muzzle.rotation);
                gm.SetGunSizeAndStart(pTank, nShots);
                break;
            case Types.ActionType.Fire_MTR:
                gm = Instantiate(MortarMuzzleSmokePrefab, Muzzle.position, Muzzle.rotation);
                break;
            case Types.ActionType.Fire_LATW:
                gm = Instantiate(this.GunMuzzle, Muzzle.position, Muzzle.rotation);
                gm.SetLATWSizeAndStart();
                break;
            default:
                UnityEngine.Debug.LogError("No Muzzle Flash " + FireActionType.ToString());
                break;
        }
    }

    #region Explosions
    [Header("Explosions ")]
    public PlayDirt Small_HE_vs_Infantry;

    public PlayDirt Medium_HE_vs_Infantry;

    public PlayDirt Big_HE_vs_Infantry;

    public PlayDirt Small_HE_vs_Tank;
    public PlayDirt Medium_HE_vs_Tank;
    public PlayDirt Big_HE_vs_Tank;
    public PlayDirt Big_AP_vs_Tank;
    public PlayDirt Small_AP_vs_Tank;
    public PlayDirt Dud_AP_vs_Tank;
    public PlayDirt Dud_AP_vs_Infantry;
    public PlayDirt Small_HE_MTR_vs_Infantry;


    /// <summary>
    /// Maps a fire result to an explosion prefab. Duds return null. For AP, LATW and HEAT, a miss
    /// or a ricochet gives the small effect, while a wreck or any other hit gives the big one. HE
    /// against infantry goes by gun calibre: 70 or less is small, 71 to 99 medium and 100 or more
    /// big, so 75 gives medium. pTank is read only in that calibre branch. Recombine, flamethrower,
    /// sniper and unknown types return null.
    /// </summary>
    public PlayDirt GetExplosionPrefab(pTank pTank, Types.ActionType _FireActionType, DisplayContainer _DisplayContainer, Hex h)
    {
        PlayDirt retObj = null;
        switch (_FireActionType)
        {
            case Types.ActionType.Fire_DC:
                if (_DisplayContainer.bIsDud)
                {
                    return null;
                }
                else
                {
                    retObj = Big_HE_vs_Infantry;
                }
                break;
            case Types.ActionType.Fire_AP:
            case Types.ActionType.Fire_LATW:
            case Types.ActionType.Fire_HEAT:
            case Types.ActionType.Fire_LATW_OutDoor:
                // The dud check comes before the miss, wreck and ricochet checks, so a dud returns
                // null whatever its other flags say.
                if (_DisplayContainer.bIsDud)
                {
                    return null;
                }
                if (_DisplayContainer.bIsMiss)
                {
                    retObj = Small_AP_vs_Tank;
                }
                else if (_DisplayContainer.bIsWreck)
                {
                    retObj = Big_AP_vs_Tank;
                }
                else if (_DisplayContainer.bIsRicochet)
                {
                    retObj = Small_AP_vs_Tank;
                }
                else
                {
                    retObj = Big_AP_vs_Tank;
                }
                break;
            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_Area:
            case Types.ActionType.Fire_IFE:
                int nGunValue = pTank.vehicleValuesInput.nGunCaliber;
                if (nGunValue <= 70)
                {
                    retObj = Small_HE_vs_Infantry;
                }
                else
                {
                    if (nGunValue < 100)
                    {
                        retObj = Medium_HE_vs_Infantry;
                    }
                    else
                    {
                        retObj = Big_HE_vs_Infantry;
                    }
                }
                break;
            case Types.ActionType.Fire_HE_Vehicle:
                retObj = Big_HE_vs_Tank;
                break;
            case Types.ActionType.Fire_Smoke:
                retObj = Big_HE_vs_Tank;
                break;
            case Types.ActionType.Fire_MTR:
                retObj = Small_HE_MTR_vs_Infantry;
                break;
            case Types.ActionType.Recombine:
                break;
            case Types.ActionType.Fire_FT_Infantry:
                break;
            case Types.ActionType.Fire_FT_Vehicle:
                break;
            case Types.ActionType.Fire_Sniper:
                break;
            default:
                break;
        }
        return retObj;
    }
    #endregion

    #region ShellCartridge
    [Header("ShellCartridge ")]

    public Tank_Shell TankShellPrefab;
    /// <summary>
    /// Ejects a shell case only for tanks that have an emitter. The case is turned 180 degrees
    /// about Y relative to the emitter. With integer arguments Random.Range(-2, 2) returns -2 to 1,
    /// because the maximum is exclusive, so z_str ends up between -19 and -16.
    /// </summary>
    public void CreateTankShellCartridge(pTank pTank)
    {
        if (pTank.bHasShellEmitter)
        {

            Transform ShellEmitter = pTank.ShellEmitter;
            Tank_Shell tank_Shell = Instantiate(TankShellPrefab, ShellEmitter.position, ShellEmitter.rotation * Quaternion.Euler(0f, 180f, 0f));
            tank_Shell.x_str = 0f;
            tank_Shell.y_str = 0f;
            tank_Shell.z_str = -17f + Random.Range(-2, 2);
            tank_Shell.LifeTime = 14f;

        }
    }
    #endregion

    #region FlameThrower
    [Header("Flamethrower ")]
    public FlameThrowerEffect FlameThrowerEffect_Prefab;
    /// <summary>
    /// The infantry flame is turned -90 degrees about Y relative to its muzzle, while the tank
    /// version uses the muzzle rotation unchanged.
    /// </summary>
    public FlameThrowerEffect CreateFlameThrowerEffect_Infantry(Transform FlameThrowreMuzzle)
    {
        return Instantiate(FlameThrowerEffect_Prefab, FlameThrowreMuzzle.position, FlameThrowreMuzzle.rotation * Quaternion.Euler(0f, -90f, 0f));
    }
    public FlameThrowerEffect CreateFlameThrowerEffect_Tank(Transform FlameThrowreMuzzle)
    {
        return Instantiate(FlameThrowerEffect_Prefab, FlameThrowreMuzzle.position, FlameThrowreMuzzle.rotation * Quaternion.Euler(0f, 0, 0f));
    }

    #endregion

    #endregion

    [HideInInspector]
    public Localization Localization;

    /// <summary>
    /// Runs before any Start in the scene. It finds the PathFollowLine and, outside the scenario
    /// editor, settles the access level and debug flags through SetToVersion, so every later Start
    /// sees final values.
    /// </summary>
    private void Awake()
    {
        PathFollowLine = (PathFollowLine)FindObjectOfType(typeof(PathFollowLine));
        if (null == PathFollowLine)
        {
            UnityEngine.Debug.LogError("no PathFollowLine found in World Awake");

        }

        if (!bIsScenarioEdit)
        {
            SetToVersion();
        }

    }

    [Header("Chinese Font")]
    public TMP_FontAsset ChineseFont;

    public void CheckAsianFont(TMP_Text tMP_Text)
    {
        Localization.CheckAsianFont(tMP_Text);
    }

    /// <summary>
    /// Logs every child renderer whose material name contains "Cliff_UV". Reading `.material` makes
    /// Unity create a per-renderer copy of the material.
    /// </summary>
    private void FindCliffUV()
    {
        MeshRenderer[] TheRenders;
        TheRenders = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer me in TheRenders

            )
        {
            if (me.material.name.Contains("Cliff_UV"))
            {
                print(me.material.name + " " + me.gameObject.name);
            }
        }

    }

    /// <summary>
    /// Puts the scene into its idle state. Wind and north-arrow objects are hidden until a scenario
    /// sets them, and options or the render pipeline are applied. Probability tables, the selection
    /// set and localization are created. Scenes with a PrefabFolder also initialise map, scenario
    /// and camera loaders, load the result tables and open the main menu.
    /// </summary>
    private void Start()
    {
        int n1 = 0;
        int n2 = 0;
        for (int i = 0; i < 100000; i++)
        {
            if (Functions.getRandomBool())
            {
                n1++;
            }
            else
            {
                n2++;
            }
        }

        if (NorthArrow != null)
        {
            NorthArrow.SetActive(false);
        }
        if (MildBreeze != null)
        {
            MildBreeze.SetActive(false);
        }
        if (HeavyWinds != null)
        {
            HeavyWinds.SetActive(false);
        }
        if (NoWind != null)
        {
            NoWind.SetActive(false);
        }
        if (GameUI != null)
        {
            GameUI.ToggleFPS();
        }

        // The frame rate is capped at MaxArea, which is 60.
        Application.targetFrameRate = MaxArea;
        if (GameUI)
        {
            GameUI.PanelOptionsDialog.LoadOptions(this);
        }
        else
        {
            GraphicsSettings.renderPipelineAsset = URP_MainPipelineAsset;
            QualitySettings.renderPipeline = URP_MainPipelineAsset;
        }


        // The presence of a PrefabFolder marks the main game scene. Only there are the prefab
        // templates hidden, RoutTarget created and the UI shown.
        if (PrefabFolder)
        {
            PrefabFolder.gameObject.SetActive(false);
            RoutTarget = new RoutTarget();

            GameUI.gameObject.SetActive(true);
        }
        // Clears three debug switches again for players below isMe level. Unlike the reset in
        // SetToVersion, this one also applies in the scenario editor.
        if (bIsNotMe)
        {
            m_bDebugLoad = false;
            m_bDebugPhases = false;
            m_bDebugRoutMode = false;
        }


        // Must run exactly once: it divides the favourable-events table in place, so a second call
        // would divide it by 36 again.
        initProbabilityAndTables();

        activeCounter = new ActivCounterSet(this);

        // The scenario editor and the main game load different localization scenes. Only the
        // editor initialises WorldScenarioEdit.
        if (bIsScenarioEdit)
        {
            Localization = new Localization(Types.LocalizationScene.ScenarioEdit, this, ChineseFont);
            WorldScenarioEdit.Init(this);
        }
        else
        {
            Localization = new Localization(Types.LocalizationScene.Main, this, ChineseFont);
        }

        if (PrefabFolder)
        {
            // MapStrategic is looked up in the scene when not assigned, and initialised only if
            // one is found.
            if (!MapStrategic)
            {
                MapStrategic = (MapStrategic)FindObjectOfType(typeof(MapStrategic));
            }
            if (MapStrategic)
            {
                MapStrategic.init("StrategicMap", this);
            }
            MapLoader.Init(false, null, this);
            ScenarioLoader.Init(this);
            CameraManager.Init(this);
            // Result tables and LOS values are loaded before GameUI.Init, so the UI can use them.
            LoadResources();
            GameUI.Init(this);
            GameUI.changeToPanelMainMenu(false);
        }
    }

    /// <summary>
    /// Flags added here are destroyed by cleanUpMap, and the list is cleared there.
    /// </summary>
    public void AddFlag(Flag f)
    {
        flagSymbols.aFlags.Add(f);
    }

    public void RemoveFlag(Flag f)
    {
        flagSymbols.aFlags.Remove(f);
    }

    /// <summary>
    /// The effect is spawned at the hex centre and not tracked in any list here, so cleanUpMap does
    /// not remove it.
    /// </summary>
    public void CreatReinforcmentEffect(Hex h)
    {
        GameObject reinforcementEffect = Instantiate(ReinforcmentEffectPrefab, h.getCenter(), Quaternion.identity);
    }


    #region New Scenario

    /// <summary>
    /// A vehicle leader exits on its own. Otherwise every friendly non-vehicle counter in the hex
    /// exits and is scored. The loop walks a copy, so exits that change the list returned by
    /// aFriendlyCounter do not disturb the foreach.
    /// </summary>
    public void ExitAllInHex(Hex h, Types.Fraction _fraction, Counter _LeadCounter)
    {

        if (_LeadCounter.bIsVehicle)
        {
            ExitAndCountPoints(h, _fraction, _LeadCounter);
        }
        else
        {
            List<Counter> counterList = h.aFriendlyCounter(_fraction);
            List<Counter> counterList2 = new List<Counter>();
            counterList2.AddRange(counterList);
            foreach (Counter c in counterList2)
            {
                if (!c.bIsVehicle)
                {
                    ExitAndCountPoints(h, _fraction, c);
                }
            }
        }
    }

    /// <summary>
    /// Scores one bubble per exit point, computed with the scenario's exit point type; guns score 0
    /// and stay on the map. Exits by the human side count +1 per bubble, exits by the other side
    /// -1. For example, a human squad worth 3 makes three +1 bubbles numbered 1 to 3. If the
    /// counter was selected, the selection is cleared afterwards.
    /// </summary>
    private void ExitAndCountPoints(Hex h, Types.Fraction _fraction, Counter c)
    {
        int actualPoints = 0;
        int totalPointsToWin = 0;
        Types.Fraction wandererFraction;
        bool bWasActive = false;
        totalPointsToWin = 0;
        if (!c.bIsGun)
        {
            totalPointsToWin += c.nCalc_nCVPs_ForVictory(ScenarioLoader.ExitVictoryPointType);
        }
        wandererFraction = _fraction;

        if (wandererFraction == getHumanPlayerFraction())
        {
            bWasActive = activeCounter.DeActivateForExit(c);
        }

        if (wandererFraction == getHumanPlayerFraction())
        {
            actualPoints = 1;
        }
        else
        {
            actualPoints = -1;
        }

        for (int i = 1; i <= totalPointsToWin; i++)
        {
            CreateVictoryPointBubble(h, wandererFraction, GetNationality(wandererFraction), i, totalPointsToWin > 10, actualPoints, false);
        }


        if (!c.bIsGun)
        {
            c.ExitCounter();
        }
        if (bWasActive)
        {
            activeCounter.DeActivateAll();
        }
    }

    /// <summary>
    /// Victory-location scoring makes one bubble per full ten points, using integer division, so 25
    /// points give 2 bubbles. Each bubble is worth +10 when the fraction is the human's and -10
    /// otherwise; the attack and defend branches differ only in their log text. Casualty scoring
    /// runs only when bCountCVP is set and credits the opposite fraction with one bubble per point.
    /// For example, a human unit worth 4 makes four -1 bubbles for the CPU side.
    /// </summary>
    public void CountVictoryPoints(Hex h, Types.Fraction _fraction, int nCVP, bool bFromVictoryLocation)
    {
        int actualPoints = 0;
        int t = 0;

        if (bFromVictoryLocation)
        {
            if (!ScenarioLoader.bDefend)
            {
                if (_fraction == getHumanPlayerFraction())
                {
                    actualPoints = +10;
                    if (bDebugVictory)
                    {
                        UnityEngine.Debug.Log("Attacking Player Gains VPs " + actualPoints.ToString());
                    }
                }
                else
                {
                    actualPoints = -10;
                    if (bDebugVictory)
                    {
                        UnityEngine.Debug.Log("Attacking Player Loses VPs " + actualPoints.ToString());
                    }
                }
            }
            else
            {
                if (_fraction == getHumanPlayerFraction())
                {
                    actualPoints = +10;
                    if (bDebugVictory)
                    {
                        UnityEngine.Debug.Log("Defending Player Gains VPs " + actualPoints.ToString());
                    }
                }
                else
                {
                    actualPoints = -10;
                    if (bDebugVictory)
                    {
                        UnityEngine.Debug.Log("Defending Player Loses VPs " + actualPoints.ToString());
                    }
                }
            }
            for (t = 1; t <= (nCVP / 10); t++)
            {
                CreateVictoryPointBubble(h, _fraction, GetNationality(_fraction), t, nCVP > 10, actualPoints, bFromVictoryLocation);
            }
        }
        else
        {
            Types.Fraction ProfitFraction = getOppositeFraction(_fraction);
            if (ScenarioLoader.bCountCVP)
            {
                if (_fraction == getHumanPlayerFraction())
                {
                    actualPoints = -1;
                }
                else
                {
                    actualPoints = 1;
                }
                if (m_bDebugVictory)
                {
                    Debug.Log("Target " + _fraction.ToString() + " Profit for " + ProfitFraction.ToString());
                }
                for (int i = 1; i <= nCVP; i++)
                {
                    CreateVictoryPointBubble(h, ProfitFraction, GetNationality(ProfitFraction), i, nCVP > 10, actualPoints, bFromVictoryLocation);
                }
            }
        }
    }

    /// <summary>
    /// True while any victory bubble created by CreateVictoryPointBubble is still registered.
    /// Countdown bubbles are not counted.
    /// </summary>
    public bool aVP_BubbleNotEmpty()
    {
        return m_aVP_Bubble.Count > 0;
    }
    /// <summary>
    /// Removes the bubble only if it is registered, so repeated or foreign calls do nothing.
    /// </summary>
    public void remove_aVP_Bubble(VP_Bubble vP_Bubble)
    {
        if (m_aVP_Bubble.Contains(vP_Bubble))
        {
            m_aVP_Bubble.Remove(vP_Bubble);
        }

    }
    /// <summary>
    /// Registers bubbles from CreateVictoryPointBubble. Entries leave the list only through
    /// remove_aVP_Bubble.
    /// </summary>
    [HideInInspector]
    private List<VP_Bubble> m_aVP_Bubble = new();
    /// <summary>
    /// Converts the hex's top centre to screen coordinates and adds the offset from
    /// GetPointOnRing_2D. It spawns the bubble under the GameUI transform, aimed at the player's
    /// nation image, and registers it.
    /// </summary>
    private void CreateVictoryPointBubble(Hex h, Types.Fraction _fraction, Types.Nationality _nationality, int _nCVPsInRwo, bool bMoreThanTen, int nBubbleCVPs, bool bFromVictoryLocation)
    {
        Vector3 v1 = MainCamera.WorldToScreenPoint(h.getCenterTop());
        Vector3 v2 = myFunctions.Functions.GetPointOnRing_2D(14f, 18);
        v1 += v2;
        VP_Bubble newBubble = Instantiate(VP_BubblePrefab, v1, Quaternion.identity, GameUI.transform);
        newBubble.Init(this, _fraction, _nationality, _nCVPsInRwo, GameUI.PlayerNationImage.rectTransform.position, bMoreThanTen, nBubbleCVPs, bFromVictoryLocation);
        m_aVP_Bubble.Add(newBubble);
    }
    /// <summary>
    /// Placed the same way as a victory bubble but not added to m_aVP_Bubble, so aVP_BubbleNotEmpty
    /// ignores it.
    /// </summary>
    public void CreateVictoryPoint_CountDown_Bubble(Hex h, Types.Fraction _fraction, Types.Nationality _nationality, int nBubbleCVPs)
    {
        Vector3 v1 = MainCamera.WorldToScreenPoint(h.getCenterTop());
        Vector3 v2 = myFunctions.Functions.GetPointOnRing_2D(14f, 18);
        v1 += v2;
        VP_CountDown_Bubble newBubble = Instantiate(VP_CountDown_BubblePrefab, v1, Quaternion.identity, GameUI.transform);
        newBubble.Init(this, _fraction, _nationality, v1, nBubbleCVPs);

    }
    #endregion

    [HideInInspector]
    public Ring theLosRing;

    [HideInInspector]
    public List<RingNode> aOddBeamNodes;

    public void TestLOS1()
    {
        TestLOS();
    }

    /// <summary>
    /// Builds a ring of range 18 for LOS load/save use and fills it from the resource LOS values
    /// loaded at startup.
    /// </summary>
    public void TestLOS2()
    {
        Hex h = HexFieldStra.getHex(15, 11);
        Hex hT = HexFieldStra.getHex(21, 11);

        int nRange = 18;

        theLosRing = new Ring(HexFieldStra, nRange, Types.RingUsageType.LoadSaveLos);
        theLosRing.loadLosValues(aLOSValues);
            
        Debug.Log("Tested!");
    }

    public void TestLOS()
    {
    }

    /// <summary>
    /// Filled from the "LosValues" text resource by LoadLOSValuesFromResouceFile. Each call
    /// appends, so the list is never cleared here.
    /// </summary>
    [HideInInspector]
    public List<string> aLOSValues = new();
    /// <summary>
    /// Overwrites HexLosValues.txt in the data path, because a StreamWriter on a path truncates the
    /// file. A write failure is logged and rethrown.
    /// </summary>
    private void WriteHexLOStoFile(string s)
    {
        try
        {
            string fullPathToFile = myFunctions.Functions.DataPathToFile("HexLosValues.txt");
            StreamWriter f = new StreamWriter(fullPathToFile);
            f.WriteLine(s);
            Debug.Log("HexLosValues saved " + fullPathToFile);
            f.Close();
        }
        catch (Exception)
        {
            Debug.LogError("Error writing HexLosValues !");
            throw;
        }
    }

    /// <summary>
    /// Reads "&lt;name&gt; LOS.txt" from streaming assets and skips blank lines. A line starting
    /// with "H" selects the origin hex by S, Z and level; every following line adds one LOS entry
    /// from its first six fields to that hex. For example, "H;12;7;0" sends the lines after it to
    /// hex 12/7 at level 0. Lines before any header, or after a header naming an unknown hex, are
    /// only counted, and the summary is logged when that count is above zero. A read failure is
    /// logged and rethrown.
    /// </summary>
    public void LoadLosHexValuesForLevel(string sLOSFileName, PanelProgress panelProgress)
    {
        List<string> aLines = new List<string>();
        aLines.Clear();
        string MapLosPath = myFunctions.Functions.MakeStreamingAssetsPathToFile(sLOSFileName + " LOS.txt");

        try
        {
            StreamReader sr = new StreamReader(MapLosPath);
            while (true)
            {
                string tx = sr.ReadLine();

                if (tx == null)
                {
                    break;
                }

                if (tx.Trim().Length > 0)
                {
                    aLines.Add(tx);
                }
            }
            sr.Close();
        }
        catch (Exception)
        {
            UnityEngine.Debug.LogError("Error reading HexLosValues! " + MapLosPath);
            throw;
        }

        string[] tokens;
        Hex hFrom = null;
        int S = 0, Z = 0, nLevel = 0;
        int nHexNotFound = 0;
        long nCount = 0;
        foreach (string s in aLines)
        {
            {
                tokens = s.Split(';');

                if (tokens[0] == "H")
                {
                    // TryParse leaves 0 for a non-numeric field, so a malformed header points at
                    // hex 0/0 at level 0 or at no hex at all.
                    Int32.TryParse(tokens[1], out S);
                    Int32.TryParse(tokens[2], out Z);
                    Int32.TryParse(tokens[3], out nLevel);
                    hFrom = HexFieldStra.getHex(S, Z, nLevel);
                }
                else
                {
                    if (hFrom != null)
                    {
                        hFrom.AddLOStoHex(tokens[0], tokens[1], tokens[2], tokens[3], tokens[4], tokens[5], MapLoader.HexField);
                        nCount++;
                    }
                    else
                    {
                        nHexNotFound++;
                    }
                }
            }
        }
        if (nHexNotFound > 0)
        {
            UnityEngine.Debug.Log(sLOSFileName + " Loaded! " + nHexNotFound.ToString() + " " + nCount.ToString());
        }

    }

    /// <summary>
    /// Always uses the not-immune, experienced table.
    /// </summary>
    public float AllNotPinPercent(float fFP, int nDRM, int nMoral)
    {

        float fret = ResultReader_Calc_not_immune_not_inexperienced.AllNotPinPercent(fFP, nDRM, nMoral);
        return fret;
    }

    /// <summary>
    /// Picks one of three result tables. Units immune to cowering use the immune table whatever
    /// their experience. Others use the inexperienced or the experienced table, so (false, true)
    /// goes to the inexperienced one.
    /// </summary>
    public float Ask(bool bImuneToCowering, bool bInexperienced, float fFP, int nDRM, Counter c, Counter cLeader)
    {
        if (bImuneToCowering)
        {
            return ResultReader_Immune.Ask(fFP, nDRM, c, cLeader);
        }
        else
        {
            if (bInexperienced)
            {
                return ResultReader_Calc_not_immune_inexperienced.Ask(fFP, nDRM, c, cLeader);
            }
            else
            {
                return ResultReader_Calc_not_immune_not_inexperienced.Ask(fFP, nDRM, c, cLeader);
            }
        }
    }
    /// <summary>
    /// Turns debug output on or off in all three tables together.
    /// </summary>
    public void SetDebugResultChunk(bool bOn)
    {
        ResultReader_Immune.SetDebugResultChunk(bOn);
        ResultReader_Calc_not_immune_not_inexperienced.SetDebugResultChunk(bOn);
        ResultReader_Calc_not_immune_inexperienced.SetDebugResultChunk(bOn);
    }
    /// <summary>
    /// Same table choice as the float overload, returning the formatted result text instead of a
    /// number.
    /// </summary>
    public string Ask(bool bImuneToCowering, bool bInexperienced, float fFP, int nDRM, Counter c, Counter cLeader, bool bSomeNotGoodOrder, bool bArea)
    {
        if (bImuneToCowering)
        {
            return ResultReader_Immune.Ask(fFP, nDRM, c, cLeader, bSomeNotGoodOrder, bArea);
        }
        else
        {
            if (bInexperienced)
            {
                return ResultReader_Calc_not_immune_inexperienced.Ask(fFP, nDRM, c, cLeader, bSomeNotGoodOrder, bArea);
            }
            else
            {
                return ResultReader_Calc_not_immune_not_inexperienced.Ask(fFP, nDRM, c, cLeader, bSomeNotGoodOrder, bArea);
            }
        }
    }
    /// <summary>
    /// Sets the line format on all three readers. The public FormatResultLineType field below is
    /// separate and is not changed here.
    /// </summary>
    public void SetFormatResultLineType(Types.FormatResultLineType _FormatResultLineType)
    {
        ResultReader_Immune.FormatResultLineType = _FormatResultLineType;
        ResultReader_Calc_not_immune_inexperienced.FormatResultLineType = _FormatResultLineType;
        ResultReader_Calc_not_immune_not_inexperienced.FormatResultLineType = _FormatResultLineType;
    }

    public Types.FormatResultLineType FormatResultLineType = Types.FormatResultLineType.Short;

    /// <summary>
    /// Each reader is built with the name of its resource and filled by LoadResources during Start.
    /// </summary>
    [HideInInspector]
    public ResultReader ResultReader_Immune = new ResultReader("Calc_immune");

    [HideInInspector]
    public ResultReader ResultReader_Calc_not_immune_inexperienced = new ResultReader("Calc_not_immune_inexperienced");

    [HideInInspector]
    public ResultReader ResultReader_Calc_not_immune_not_inexperienced = new ResultReader("Calc_not_immune_not_inexperienced");

    private void LoadResources()
    {
        LoadLOSValuesFromResouceFile();

        ResultReader_Immune.ReadResource();
        ResultReader_Calc_not_immune_inexperienced.ReadResource();
        ResultReader_Calc_not_immune_not_inexperienced.ReadResource();
    }

    /// <summary>
    /// Loads the "LosValues" text resource and splits it on '\n'. It turns any '\r' into a space
    /// and trims the end, so CRLF files give clean lines, and appends every non-empty line to
    /// aLOSValues. A missing resource is only logged; an exception is logged and rethrown.
    /// </summary>
    public void LoadLOSValuesFromResouceFile()
    {
        try
        {
            TextAsset TA = Resources.Load<TextAsset>("LosValues");
            if(TA != null)
            {
                string[] txtWorld = TA.text.Split('\n');
                foreach (string s in txtWorld)
                {
                    string str = s;
                    str = str.Replace('\r', ' ');
                    str = str.TrimEnd();
                    if (str != "")
                    {
                        aLOSValues.Add(str);
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Error reading the LosValues ! ");
            }
            }
        catch (Exception)
        {
            UnityEngine.Debug.LogError("Error reading LosValues ! ");
            throw;
        }
    }

    /// <summary>
    /// Turned into fractions by initProbabilityAndTables: index 0 becomes 1.0, index 5 becomes
    /// 21/36 (about 0.583) and index 10 becomes 1/36. fHitProbability reads it.
    /// </summary>
    private float[] m_favorableEvents = { 36f, 35f, 33f, 30f, 26f, 21f, 15f, 10f, 6f, 3f, 1f };

    private bool bFiftyFiftyOn = true;
    /// <summary>
    /// Since bFiftyFiftyOn is true, this returns a random bool. With it set to false, it would
    /// always return true.
    /// </summary>
    public bool bIsFiftyFifty()
    {
        if (!bFiftyFiftyOn)
        {
            return true;
        }
        else
        {
            return Functions.getRandomBool();
        }
    }


    /// <summary>
    /// Reports a stacking index for repeated flyers on the same hex through n: the first flyer on a
    /// new hex gets 0, the next ones 1, 2 and so on. For example, three calls on hex A and then one
    /// on hex B give 0, 1, 2, 0. The hex is not used for placement here.
    /// </summary>
    public ResultFlyer CreateResultFlyer(Hex h, ref int n)
    {
        if (ResultFlyerHex == h)
        {
            nInSameHex++;
            n = nInSameHex;
        }
        else
        {
            ResultFlyerHex = h;
            nInSameHex = 0;
            n = nInSameHex;
        }
        ResultFlyer rF = Instantiate(ResultFlyerPrefab);
        rF.SetRotator(MainCamera);
        rF.CheckAsianFont(this);
        rF.Init(this, aResultFlyer);
        return rF;
    }

    /// <summary>
    /// Resets the same-hex tracking, so the next hex-based flyer starts again at 0.
    /// </summary>
    public ResultFlyer CreateResultFlyer(Vector3 v)
    {
        nInSameHex = 0;
        ResultFlyerHex = null;
        ResultFlyer rF = Instantiate(ResultFlyerPrefab);
        rF.SetRotator(MainCamera);
        rF.CheckAsianFont(this);
        rF.Init(this, aResultFlyer);

        return rF;
    }
    /// <summary>
    /// Reads the list that each flyer receives in Init. Clear_ResultFlyer empties it without
    /// destroying any flyer.
    /// </summary>
    public bool bHasResultFlyer { get { return aResultFlyer.Count > 0; } }
    public void Clear_ResultFlyer()
    {
        aResultFlyer.Clear();
    }

    private List<ResultFlyer> aResultFlyer = new List<ResultFlyer>();

    #region public position hex

    /// <summary>
    /// Used in Start as the target frame rate.
    /// </summary>
    public const int MaxArea = 60;

    [Header("Position Hex Prefabs")]
    public Transform PositionHexFolder;

    public PositionHex CloseCombatPositionPrefab;
    public PositionHex AdvancePositionPrefab;
    public PositionHex DefensiveFirePositionPrefab;

    /// <summary>
    /// The three position-hex factories parent their objects under PositionHexFolder. Only the
    /// advance variant starts hidden.
    /// </summary>
    public PositionHex CreateCloseCombatPosition()
    {
        PositionHex pH = Instantiate(CloseCombatPositionPrefab);
        pH.gameObject.transform.parent = PositionHexFolder;
        return pH;
    }

    public PositionHex CreateAdvancePosition()
    {
        PositionHex pH = Instantiate(AdvancePositionPrefab);
        pH.Hide();
        pH.gameObject.transform.parent = PositionHexFolder;
        return pH;
    }

    public PositionHex CreateDefensiveFirePosition()
    {
        PositionHex pH = Instantiate(DefensiveFirePositionPrefab);
        pH.gameObject.transform.parent = PositionHexFolder;
        return pH;
    }


    #endregion

    #region public methods
    /// <summary>
    /// Computes k = defence - drm - 2. Values below 0 give 1, values above 10 give 0, and anything
    /// else reads the normalised table. For example, defence 9 with drm 2 gives k = 5, which is
    /// 21/36 or about 0.583; defence 3 with drm 2 gives k = -1, which is 1.0. Before
    /// initProbabilityAndTables has run, the table still holds raw counts such as 21.
    /// </summary>
    public float fHitProbability(int defence, int drm)
    {
        if (defence - drm - 2 < 0)
            return 1.0f;
        else if (defence - drm - 2 > 10)
            return 0.0f;
        else
            return m_favorableEvents[defence - drm - 2];
    }

    /// <summary>
    /// Stops the sound of every infantry counter on both sides; neutral counters are not touched.
    /// </summary>
    public void StopAllInfantrySounds()
    {
        foreach (Counter c in aAlliedCounters)
        {
            if (c.bIsInfantry)
            {
                c.pInfantry.AudioStop();
            }
        }
        foreach (Counter c in aAxisCounters)
        {
            if (c.bIsInfantry)
            {
                c.pInfantry.AudioStop();
            }
        }
    }

    /// <summary>
    /// Creates one forecast marker per hex, 0.15 units above the centre, under DebugCrossFolder,
    /// and links it to the hex. cleanUpMap destroys these markers through the hex references.
    /// </summary>
    public void makeFireForcast(HexField hf)
    {
        if (!FireForcastPrefab)
        {
            return;
        }
        List<Hex> aAllHex = new List<Hex>();
        aAllHex = hf.getAllHex(true);
        foreach (Hex hex in aAllHex)
        {
            Vector3 VDebug = new Vector3(0f, 0.15f, 0f);
            FireForcast h = Instantiate(FireForcastPrefab, hex.center + VDebug, Quaternion.identity);
            h.transform.parent = DebugCrossFolder.transform;
            hex.FireForcast = h;
        }
    }

    public void HideAllFireForCast()
    {
        foreach (Hex h in HexFieldStra.getAllHex(true))
        {
            h.HideForecast();
        }
    }

    /// <summary>
    /// Clears all forecasts first. It then shows them only for a non-melee hex holding enemies of
    /// the human side that are neither concealed nor HIP: every hex such an enemy can fire at is
    /// marked with its range. Nothing is shown for a null hex, while a selection is active, during
    /// the CPU's turn or in the rout phase.
    /// </summary>
    public void ShowFireForCast(Hex h)
    {
        foreach (Hex h2 in HexFieldStra.getAllHex(true))
        {
            h2.HideForecast();
        }
        if (h == null)
        {
            return;
        }
        if (activeCounter.bHasActives)
        {
            return;
        }
        if (activeTurnPlayer.bCPU)
        {
            return;
        }
        if (Phase == Types.Phase.RoutPhase)
        {

            return;
        }

        Types.Fraction humanFraction = getHumanPlayerFraction();
        if (!h.bIsMelee)
        {
            if (h.bContainsEnemyCounter(humanFraction))
            {
                foreach (Counter c in h.aEnemyCounter(humanFraction))
                {
                    if(!c.bConcealed && !c.bHIP)
                    {
                        foreach (LOStoHex s in c.Hunter.aCanFireAtHex)
                        {
                            if (s.m_LOSHex != null)
                            {
                                s.m_LOSHex.ShowForecast(s.nRange);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the forecasts, then, under the same conditions as ShowFireForCast plus bCanFly, marks
    /// the plane's path. nBackward comes from applying Functions.MinusSix three times, and the walk
    /// uses it as the backward direction. From the outermost open hex the path runs forward until a
    /// Blocked hex, and the hexes are labelled 0, 1, 2 and so on. For example, if the entry hex
    /// lies four steps behind the tool hex, the tool hex shows 4.
    /// </summary>
    public void ShowPlaneForCast(bool bCanFly, Hex hPlane_ToolHex, int nForward)
    {
        foreach (Hex h2 in HexFieldStra.getAllHex(true))
        {
            h2.HideForecast();
        }


        if (bCanFly == false)
        {
            return;
        }
        if (hPlane_ToolHex == null)
        {
            return;
        }
        if (activeCounter.bHasActives)
        {
            return;
        }
        if (activeTurnPlayer.bCPU)
        {
            return;
        }
        if (Phase == Types.Phase.RoutPhase)
        {
            return;
        }

        Types.Fraction humanFraction = getHumanPlayerFraction();

        Hex hStart = hPlane_ToolHex;
        int nBackward = Functions.MinusSix(nForward);
        nBackward = Functions.MinusSix(nBackward);
        nBackward = Functions.MinusSix(nBackward);
        Hex hBehind = hStart;

        // Walks backwards until the next hex is off the map or Blocked, so hStart ends on the
        // last open hex on that side.
        while (hBehind != null && hBehind.terrainType != Types.TerrainType.Blocked)
        {
            hBehind = hStart.getHexByN(nBackward);
            if (hBehind == null || hBehind.terrainType == Types.TerrainType.Blocked)
            {
                break;
            }
            hStart = hBehind;
        }

        if (hStart != null)
        {
            List<Hex> aPathHexes;
            aPathHexes = new List<Hex>();

            Hex h3;

            // The forward walk collects hexes until it reaches a Blocked one, so the path covers
            // open hexes on both sides of the tool hex.
            while (hStart.terrainType != Types.TerrainType.Blocked)
            {
                h3 = hStart.getHexByN(nForward);
                if (hStart.terrainType != Types.TerrainType.Blocked)
                {
                    aPathHexes.Add(hStart);
                }
                hStart = h3;
            }

            int nRange = 0;
            foreach (Hex h2 in aPathHexes)
            {
                h2.ShowForecast(nRange);
                nRange++;
            }
        }
        else
        {
            UnityEngine.Debug.Log("ShowPlaneForCast Forward " + nForward.ToString() + " Back " + nBackward.ToString() + " null");
        }
    }
    /// <summary>
    /// Returns true only if five open, on-map hexes lie straight behind the tool hex in the
    /// backward direction. For example, three open hexes followed by a blocked one break off on the
    /// fourth step and return false. Hexes ahead of the tool hex are not checked.
    /// </summary>
    public bool CheckPlaneCanFly(Hex hPlane_ToolHex, int nForward)
    {
        bool bRet = false;
        Hex hStart = hPlane_ToolHex;
        int nBackward = Functions.MinusSix(nForward);
        nBackward = Functions.MinusSix(nBackward);
        nBackward = Functions.MinusSix(nBackward);
        Hex hBehind = hStart;
        int nSteps = 0;
        while (hBehind != null && hBehind.terrainType != Types.TerrainType.Blocked)
        {
            nSteps++;
            hBehind = hStart.getHexByN(nBackward);
            if (hBehind == null || hBehind.terrainType == Types.TerrainType.Blocked)
            {
                break;
            }
            hStart = hBehind;
            if (nSteps == 5)
            {
                bRet = true;
                break;
            }
        }
        return bRet;
    }

    /// <summary>
    /// Builds the same path as ShowPlaneForCast and sends the plane along it in the human side's
    /// nationality. It does not check the activity, turn or phase conditions the forecast uses.
    /// </summary>
    public void StartPlane(Hex hPlane_ToolHex, int nForward)
    {

        foreach (Hex h2 in HexFieldStra.getAllHex(true))
        {
            h2.HideForecast();
        }
        Hex hStart = hPlane_ToolHex;
        int nBackward = Functions.MinusSix(nForward);
        nBackward = Functions.MinusSix(nBackward);
        nBackward = Functions.MinusSix(nBackward);
        Hex hBehind = hStart;

        while (hBehind != null && hBehind.terrainType != Types.TerrainType.Blocked)
        {
            hBehind = hStart.getHexByN(nBackward);
            if (hBehind == null || hBehind.terrainType == Types.TerrainType.Blocked)
            {
                break;
            }
            hStart = hBehind;
        }

        if (hStart != null)
        {
            List<Hex> aPathHexes;
            aPathHexes = new List<Hex>();

            Hex h3;

            while (hStart.terrainType != Types.TerrainType.Blocked)
            {
                h3 = hStart.getHexByN(nForward);
                if (hStart.terrainType != Types.TerrainType.Blocked)
                {
                    aPathHexes.Add(hStart);
                }
                hStart = h3;
            }
            Types.Fraction humanFraction = getHumanPlayerFraction();
            Types.Nationality nat = GetNationality(humanFraction);

            FlyingPlane.StartPlane(this, hPlane_ToolHex, nat, nForward, aPathHexes);
        }
        else
        {
            UnityEngine.Debug.Log("ShowPlaneForCast Forward " + nForward.ToString() + " Back " + nBackward.ToString() + " null");
        }
    }



    /// <summary>
    /// Creates one can-fire-at marker per hex, 0.25 units above the centre and above the 0.15
    /// forecast markers. All of them start hidden.
    /// </summary>
    public void makeCanFireAt(HexField hf)
    {
        if (!FireForcastPrefab)
        {
            return;
        }
        List<Hex> aAllHex = new List<Hex>();
        aAllHex = hf.getAllHex(true);
        foreach (Hex hex in aAllHex)
        {
            Vector3 VDebug = new Vector3(0f, 0.25f, 0f);
            ActiveHex h = Instantiate(CanFireAtPrefab, hex.center + VDebug, Quaternion.identity);
            h.transform.parent = DebugCrossFolder.transform;
            h.transform.position = hex.center + VDebug;
            hex.CanFireAT = h;
        }
        HideAllCanFireAt();
    }

    public void HideAllCanFireAt()
    {
        foreach (Hex h in HexFieldStra.getAllHex(true))
        {
            h.HideCanFireAt();
        }
    }

    /// <summary>
    /// Returns false when the debug cross switch is off or no prefab is set. Otherwise it destroys
    /// the earlier crosses and gives each hex still lacking one a new cross, placed 1 unit higher
    /// on bridges. The label is "S.Z", extended with " L1" in black or " L2" in red for upper
    /// stories, so hex 12/7 on level 1 reads "12.7 L1". Crosses start hidden, and hexes at other
    /// levels get no text.
    /// </summary>
    public bool makeDebugCross(HexField hf)
    {
        if (!m_bMakeDebugCross)
        {
            return false;
        }
        if (bIsNotMe)
        {
            UnityEngine.Debug.Log("bMakeDebugCross is ON");
        }
        if (DebugCrossPrefab == null)
        {
            UnityEngine.Debug.Log("no DebugCross prefab");
            return false;
        }
        foreach (DebugCross d in aDebugCross)
        {
            Destroy(d.gameObject);
        }
        aDebugCross.Clear();
        List<Hex> aAllHex = new List<Hex>();
        aAllHex = hf.getAllHex(false);
        foreach (Hex h in aAllHex)
        {
            if (h.debugCross == null)
            {
                DebugCross c = Instantiate(DebugCrossPrefab, h.center, Quaternion.identity);
                c.transform.parent = DebugCrossFolder.transform;
                if (h.terrainType == Types.TerrainType.Bridge)
                {
                    c.transform.position = h.center + new Vector3(0f, 1f, 0f);
                }
                else
                {
                    c.transform.position = h.center;
                }
                aDebugCross.Add(c);
                h.debugCross = c;
                c.m_Camera = MainCamera;

                switch (h.StoryLevel)
                {
                    case 0:
                        h.debugCross.setInfoText(h.S.ToString() + "." + h.Z.ToString());
                        break;
                    case 1:
                        h.debugCross.setInfoText(h.S.ToString() + "." + h.Z.ToString() + " L1", DebugCross.DebugColor.Black);
                        break;
                    case 2:
                        h.debugCross.setInfoText(h.S.ToString() + "." + h.Z.ToString() + " L2", DebugCross.DebugColor.Red);
                        break;
                    default:
                        break;
                }

                h.debugCross.hideInfoText();
                h.debugCross.Hide();
            }
        }
        return true;
    }
    /// <summary>
    /// Hides every cross, then shows only those of accessible ring nodes' anchor hexes, labelled
    /// with the node's debug text. Hexes without a cross are skipped.
    /// </summary>
    public void SetDebugCross(List<RingNode> a)
    {
        foreach (DebugCross d in aDebugCross)
        {
            d.Hide();
        }

        foreach (RingNode r in a)
        {
            if (r.bAccessible)
            {
                Hex h = r.AnchorHex;
                if (h.debugCross)
                {
                    h.debugCross.setInfoText(r.sDebugText);
                    h.debugCross.Show();
                }
            }
        }
    }

    public void ShowDebugHexPoints(List<RingNode> a)
    {
    }

    public void HideDebugCross()
    {
        foreach (Hex hexHex in HexFieldStra.getAllHex(true))
        {
            hexHex.debugCross.Hide();
        }
    }

    #region World CameraAndUI
    /// <summary>
    /// While the flag is set, StrategyCam knows a dialog is open. SetDialogOff also calls
    /// ResetInputAxes, which zeroes all axes, so input held while the dialog was open does not
    /// carry into camera control.
    /// </summary>
    public void SetDialogOn()
    {
        StrategyCam.bIsDialog = true;
    }

    public void SetDialogOff()
    {
        StrategyCam.bIsDialog = false;
        UnityEngine.Input.ResetInputAxes();
    }

    public bool bDialogOn
    {
        get
        {
            return StrategyCam.bIsDialog;
        }
    }
    #endregion
    #region NAVMESH
    [Header("Editor Map Navigation")]
    public NavMeshSurface NavMeshSurface;
    public Transform EditorMapQuad;

    /// <summary>
    /// Bakes the navmesh synchronously on the assigned surface. LoadScenario deactivates the prefab
    /// manager around this call.
    /// </summary>
    public void BuildNavMesh()
    {
        NavMeshSurface.BuildNavMesh();
    }
    #endregion

    /// <summary>
    /// The per-side lists are only cleared in cleanUpMap. Counter objects are destroyed through
    /// aCounterList, the neutral and wreck lists and the three destroyed lists.
    /// </summary>
    [HideInInspector]
    public List<Counter> aAlliedCounters = new();
    [HideInInspector]
    public List<Counter> aAxisCounters = new();

    [HideInInspector]
    public List<Counter> aNeutralCounters = new();

    [HideInInspector]
    public List<Counter> aWrecks = new();

    /// <summary>
    /// Defaults to American until StartTheScenario sets it to PlayerA's nationality;
    /// SetRepairShopNationality can change it later.
    /// </summary>
    private Types.Nationality m_RepairShopNationality = Types.Nationality.American;
    public Types.Nationality RepairShopNationality { get { return m_RepairShopNationality; } }

    [HideInInspector]
    public List<pSmallWeapon> aDestroyedWeapons = new();

    public void SetRepairShopNationality(Types.Nationality nat)
    {
        m_RepairShopNationality = nat;
    }

    [HideInInspector]
    public List<Counter> aExplosionTargets = new();

    public Collider GroundPlaneCollider;
    public MapStrategic MapStrategic;

    public gamePlayer PlayerNeutral;
    public gamePlayer PlayerA;
    public gamePlayer PlayerB;

    public gamePlayer activePlayer;
    public gamePlayer non_activePlayer;
    public gamePlayer activeTurnPlayer;

    public gamePlayer PlayerHumanA;
    public gamePlayer PlayerHumanB;
    public gamePlayer PlayerCPU;

    /// <summary>
    /// PlayerA is checked first, so if both players are human, PlayerA is returned. Returns null
    /// when PlayerA is unassigned or neither player is human. getCPUPlayer follows the same order.
    /// </summary>
    public gamePlayer getHumanPlayer()
    {
        if (PlayerA == null)
        {
            return null;
        }
        if (PlayerA.bHuman)
        {
            return PlayerA;
        }
        if (PlayerB.bHuman)
        {
            return PlayerB;
        }
        return null;
    }

    public gamePlayer getCPUPlayer()
    {
        if (PlayerA == null)
        {
            return null;
        }
        if (PlayerA.bCPU)
        {
            return PlayerA;
        }
        if (PlayerB.bCPU)
        {
            return PlayerB;
        }
        return null;
    }

    /// <summary>
    /// The human side always gets the human flag material; every other fraction, Neutral included,
    /// gets the enemy one.
    /// </summary>
    public UnityEngine.Material getFractionMaterial(Types.Fraction f)
    {
        if (getHumanPlayerFraction() == f)
        {
            return FlagPlaneHumanMat;
        }
        return FlagPlaneEnemyMat;
    }

    /// <summary>
    /// Returns Neutral with an error log when neither player is human. Victory scoring compares
    /// fractions against this value.
    /// </summary>
    public Types.Fraction getHumanPlayerFraction()
    {
        if (PlayerA.bHuman)
        {
            return PlayerA.Fraction;
        }
        if (PlayerB.bHuman)
        {
            return PlayerB.Fraction;
        }
        UnityEngine.Debug.LogError("no player found in getHumanPlayer()");
        return Types.Fraction.Neutral;
    }

    public Types.Fraction getCPUPlayerFraction()
    {
        if (PlayerA.bCPU)
        {
            return PlayerA.Fraction;
        }
        if (PlayerB.bCPU)
        {
            return PlayerB.Fraction;
        }
        UnityEngine.Debug.LogError("no player found in getHumanPlayer()");
        return Types.Fraction.Neutral;
    }

    /// <summary>
    /// Returns the fraction of whichever player is not human: PlayerB's when PlayerA is human,
    /// PlayerA's when PlayerB is. Returns Neutral when neither is.
    /// </summary>
    public Types.Fraction getCPUPlayerEnemyFraction()
    {
        if (PlayerA.bHuman)
        {
            return PlayerB.Fraction;
        }
        if (PlayerB.bHuman)
        {
            return PlayerA.Fraction;
        }
        return Types.Fraction.Neutral;
    }

    /// <summary>
    /// Returns the other of the two main players, or null with an error log for a fraction neither
    /// of them has, such as Neutral.
    /// </summary>
    public gamePlayer getOppositePlayer(Types.Fraction fra)
    {
        if (fra == PlayerA.Fraction)
        {
            return PlayerB;
        }
        if (fra == PlayerB.Fraction)
        {
            return PlayerA;
        }
        UnityEngine.Debug.LogError("no player found in getOppositePlayer()");
        return null;
    }

    /// <summary>
    /// Unlike getOppositePlayer, this one also resolves the neutral player.
    /// </summary>
    public gamePlayer getPlayer(Types.Fraction f)
    {
        if (PlayerA.Fraction == f)
        {
            return PlayerA;
        }
        if (PlayerB.Fraction == f)
        {
            return PlayerB;
        }
        if (PlayerNeutral.Fraction == f)
        {
            return PlayerNeutral;
        }
        UnityEngine.Debug.LogError("no player found in getPlayer()");
        return null;
    }

    /// <summary>
    /// Swaps Allied and Axis. Neutral and any other value map to Neutral.
    /// </summary>
    public static Types.Fraction getOppositeFraction(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return Types.Fraction.Axis;
            case Types.Fraction.Axis:
                return Types.Fraction.Allied;
            default:
                return Types.Fraction.Neutral;
        }
    }

    /// <summary>
    /// The Allied nationality comes from THETable.setPlayerNations in StartTheScenario. Axis is
    /// always German here, so m_AxisNation is not consulted. Other fractions give Undefined.
    /// </summary>
    public Types.Nationality GetNationality(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return m_AlliedNation;
            case Types.Fraction.Axis:
                return Types.Nationality.German;
            default:
                return Types.Nationality.Undefined;
        }
    }

    /// <summary>
    /// Only Axis is reported as "Axis"; every other value, Neutral included, yields "Allied".
    /// </summary>
    public string getActiveFractionString()
    {
        if (ActiveFraction == Types.Fraction.Axis)
        {
            return "Axis";
        }
        return "Allied";
    }

    public string getStringFromFraction(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return "Allied";
            case Types.Fraction.Axis:
                return "Axis";
            case Types.Fraction.Neutral:
                return "Neutral";
            default:
                return "";
        }
    }

    public Types.Fraction ActiveFraction { get { return activePlayer.Fraction; } }

    public Types.Fraction NonActiveFraction { get { return getOppositeFraction(activePlayer.Fraction); } }


    /// <summary>
    /// handelDeadSoldiers moves dead infantry from aDestroyedCounterList to
    /// aHideDestroyedCounterList and then to aTotalDestroyedCounterList. cleanUpMap destroys the
    /// objects in all three.
    /// </summary>
    [HideInInspector]
    public List<Counter> aTotalDestroyedCounterList = new();

    [HideInInspector]
    public List<Counter> aHideDestroyedCounterList = new();

    [HideInInspector]
    public List<Counter> aDestroyedCounterList = new();

    [HideInInspector]
    public List<Counter> aCounterList = new();

    [HideInInspector]
    public List<DebugCross> aDebugCross = new();

    public UnityEngine.Material FlagPlaneHumanMat;
    public UnityEngine.Material FlagPlaneEnemyMat;


    [HideInInspector]
    public Counter animationCounter;

    #region follow lines
    [Header("FollowLines")]
    public PathFollowLine PathFollowLine;
    public GameObject ArrowCone;
    #endregion

    [Header("ActiveHex")]
    public ActiveHex ActiveHex;
    public ActiveHex ActiveFireHex;

    public ActiveHex ActiveTargetHex;

    public ActiveHex ActiveCPUTargetHex;

    public ActiveHex AquiredtHex;
    public ActiveHex ResultHex;

    [Header("Game UI, WorldScenarioEdit ")]

    public GameUI GameUI;

    public WorldScenarioEdit WorldScenarioEdit;

    public MapStraHexCursor MapStraHexCursor;
    public MapBuildingHexCursor MapPlaneCursor;

    public theTable THETable;
    private Types.Nationality m_AlliedNation;
    private Types.Nationality m_AxisNation;

    [Header("Colors & Materials")]
    public Color ColorTestOnly;
    public Color ColorNormal;
    public Color ColorFog;
    public Color ColorTotalFog;
    public Color ColorBuildingFog;
    public Color ColorBuildingTotalFog;

    [Header("LayerMask")]
    public LayerMask GroundLayerMask;
    public LayerMask VehicleLayerMask;
    public LayerMask BuildingLayerMask;
    public LayerMask SoldierLayerMask;
    public LayerMask DragonLayerMask;
    public LayerMask PositionHexLayerMask;
    public LayerMask ReinforcementsArrowLayerMask;

    [Header("Audio Loader")]
    public VehicleAudioSetLoader VehicleAudioLoader;

    #region public

    /// <summary>
    /// True whenever a WorldScenarioEdit is assigned. Awake reads it, so the reference must be set
    /// in the inspector rather than at runtime.
    /// </summary>
    public bool bIsScenarioEdit
    {
        get
        {
            return WorldScenarioEdit != null;
        }
    }

    public bool bShowTactic { get { return m_bShowTactic; } set { m_bShowTactic = value; } }
    public bool bShowFireText { get { return m_bShowFireText; } set { m_bShowFireText = value; } }
    public bool bShowTacticText { get { return m_bShowTacticText; } set { m_bShowTacticText = value; } }

    public bool bInUnityEditor
    {
        get
        {
            return m_bInUnityEditor;
        }
    }

    /// <summary>
    /// True only in the Windows editor; editors on other platforms and all player builds give
    /// false.
    /// </summary>
    private bool m_bInUnityEditor
    {
        get
        {
            try
            {
                return Application.platform == RuntimePlatform.WindowsEditor;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public bool bViewSilentServiceMode { get { return m_bViewSilentServiceMode; } }

    public string sInternalVersionNumber
    {
        get
        {
            return m_sInternalVersionNumber;
        }
    }

    /// <summary>
    /// Parses the internal version string, so "101" gives 101. A non-numeric string gives 0.
    /// </summary>
    public int nInternalVersionNumber
    {
        get
        {
            int n = 0;
            int.TryParse(m_sInternalVersionNumber, out n);
            return n;
        }
    }

    /// <summary>
    /// Destroys the children from last to first and returns whether there were any. Unity defers
    /// Destroy to the end of the frame, so childCount does not drop until then.
    /// </summary>
    public bool clearScrollview(Transform content)
    {
        int Count = 0;
        if ((content.childCount > 0))
        {
            Count = content.childCount;
            if (Count > 0)
            {
                for (int i1 = Count - 1; i1 >= 0; i1--)
                {
                    Destroy(content.GetChild(i1).gameObject);
                }
            }
            return true;
        }
        return false;
    }

    #endregion

    #region private
    private string m_sInternalVersionNumber = "101";
    private string sLastScenarioLoad = "";

    /// <summary>
    /// Returns 0 for anything TryParse rejects, which cannot be told apart from a real "0".
    /// </summary>
    private int parse(string s)
    {
        int tmp = 0;
        Int32.TryParse(s, out tmp);
        return tmp;
    }

    /// <summary>
    /// Copies a streaming-assets file to the persistent data path once. An existing destination is
    /// never overwritten, and any error is logged.
    /// </summary>
    private void copyFile(string sFilename)
    {
        try
        {
            string srcPath = Path.Combine(Application.streamingAssetsPath, sFilename);
            string dstPath = Path.Combine(Application.persistentDataPath, sFilename);
            if (File.Exists(dstPath))
            {
                return;
            }
            byte[] bytes = File.ReadAllBytes(srcPath);
            FileStream f = new FileStream(dstPath, FileMode.Create);
            f.Write(bytes, 0, bytes.Length);
            f.Close();
        }
        catch (Exception e)
        {
            Debug.Log("Error in CopyFile " + sFilename + " "+ e.Message);
        }
    }

    public static void BackUpFile(string sFilename)
    {
    }

    /// <summary>
    /// Copies the file at the full path sPath into a Backup folder under streaming assets, named by
    /// MakePathToBackup(sFilename). It creates the folder if needed and keeps an existing backup,
    /// so only the first copy is ever stored. A missing source logs one warning, then ReadAllBytes
    /// throws and the catch logs a second.
    /// </summary>
    public static void BackUpPathFile(string sPath,string sFilename)
    {
        string _dstPath = "";
        try
        {
            string dstPath = sPath;
            if(!File.Exists(dstPath))
            {
                UnityEngine.Debug.LogWarning("Error in BackUpFile Path: " + sPath + " File:" + sFilename + " File to Backup not exisst");
            }

            if (!Directory.Exists(Application.streamingAssetsPath + "\\Backup"))
            {
                Directory.CreateDirectory(Application.streamingAssetsPath + "\\Backup");
            }

            _dstPath = myFunctions.Functions.MakePathToBackup(sFilename);
            if (File.Exists(_dstPath))
            {
                return;
            }
            byte[] bytes = File.ReadAllBytes(dstPath);
            FileStream f = new FileStream(_dstPath, FileMode.Create);
            f.Write(bytes, 0, bytes.Length);
            f.Close();
            UnityEngine.Debug.Log("Backup Saved " + sFilename);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Error in BackUpFile "+sPath+" "+ sFilename + " to "+_dstPath +" "+ e.Message);
        }


    }

    /// <summary>
    /// Creates the table helper and turns the favourable-events counts into probabilities by
    /// dividing each by 36, in place: 36 becomes 1.0 and 21 becomes about 0.583.
    /// </summary>
    private void initProbabilityAndTables()
    {
        THETable = new theTable(this);

        for (int i = 0; i < m_favorableEvents.Length; i++)
        {
            m_favorableEvents[i] = m_favorableEvents[i] / 36f;
        }
    }

    public Types.Nationality AlliedNation { get { return m_AlliedNation; } }
    public Types.Nationality AxisNation { get { return m_AxisNation; } }

    #endregion

    #region Hexfield
    /// <summary>
    /// Forwards to MapLoader on every read, so it always reflects the currently loaded map.
    /// </summary>
    public HexField HexFieldStra { get { return this.MapLoader.HexField; } }

    /// <summary>
    /// Each hex is added at most once by Test_Counter_and_Hexfield and the list is cleared by
    /// cleanUpMap, so each mismatch is logged once per loaded scenario.
    /// </summary>
    [HideInInspector]
    public List<Hex> aWrongPositions = new();

    [Header("Fire Blaze Prefab")]
    public GameObject BurningWreckSmoke;

    /// <summary>
    /// Burning smoke is parented under FireFolder but not tracked, unlike flame blaze smoke, which
    /// cleanUpMap destroys through m_aflameBlazeSmoke.
    /// </summary>
    public GameObject CreateBurningWreckSmoke(Vector3 v)
    {
        GameObject g = Instantiate<GameObject>(BurningWreckSmoke, FireFolder.transform);
        g.transform.position = v;
        return g;
    }

    public FlameBlazeSmoke FlameBlazeSmokePrefab;

    private List<FlameBlazeSmoke> m_aflameBlazeSmoke = new();
    public FlameBlazeSmoke CreatFlameBlazeSmoke(Vector3 v)
    {
        FlameBlazeSmoke f = Instantiate<FlameBlazeSmoke>(FlameBlazeSmokePrefab, FireFolder.transform);
        m_aflameBlazeSmoke.Add(f);
        f.transform.position = v;
        return f;
    }
    #endregion

    /// <summary>
    /// Runs TestCounter on every live and destroyed counter and marks the first CPU counter as the
    /// test counter. It then checks each hex: the used positions must equal the counter count,
    /// minus one when a vehicle is present. For example, a vehicle with three other counters gives
    /// 4 - 1 = 3 expected positions. Mismatching hexes are warned about once each.
    /// </summary>
    public void Test_Counter_and_Hexfield()
    {
        if (bStarted)
        {
            string sReturn = "";

            int i = 0;
            foreach (Counter c in aCounterList)
            {
                c.TestCounter();
                if (c.bCPU)
                {
                    if (i == 0)
                    {
                        c.bIsTestCounter = true;
                    }
                    i++;
                }
            }
            foreach (Counter c in aDestroyedCounterList)
            {
                c.TestCounter();
            }
            List<Hex> aHexList = HexFieldStra.getAllHex(true);
            int cc;
            int PosUSed;
            foreach (Hex h in aHexList)
            {
                cc = h.nCounters();
                if (cc > 0 && h.bHasVehicle)
                {
                    cc--;
                }
                PosUSed = h.PosGridFlag.nPosNotFree();
                if (PosUSed != cc && !aWrongPositions.Contains(h))
                {
                    Debug.LogWarning(h.sName + " Wrong Positions " + PosUSed.ToString() + " Infantry " + cc.ToString());
                    aWrongPositions.Add(h);
                }
            }
        }
        else
        {
            Debug.Log("Not Started");
        }
    }

    public int nAllCounter()
    {
        return aCounterList.Count;
    }
    /// <summary>
    /// Joins all counter IDs with commas and removes the trailing comma, so IDs 4 and 9 give "4,9".
    /// An empty list gives "".
    /// </summary>
    public string sGetAllCounterIDs()
    {
        string s = "";
        foreach (Counter c in aCounterList)
        {
            s += c.ID.ToString() + ",";
        }
        if(s.Length>0)
        {
            s = s.Remove(s.Length - 1);
        }
        return s;
    }
    /// <summary>
    /// Walks backwards so that RemoveAt does not shift entries not yet visited. Destroyed Unity
    /// objects compare equal to null, so destroyed counters are removed as well.
    /// </summary>
    public void HealthTheList(List<Counter> a)
    {
        for (int i = a.Count - 1; i > -1; i--)
        {
            if (a[i] == null)
            {

                a.RemoveAt(i);
            }
        }
   }

    /// <summary>
    /// First removes null and destroyed entries from the three counter lists. It then builds an ID
    /// listing for each list and logs it as an error when a null was seen.
    /// </summary>
    public void getHealthOfPlayerCounters()
    {
        bool bHit = false;

        HealthTheList(aCounterList);
        HealthTheList(aAxisCounters);
        HealthTheList(aAlliedCounters);

        string sAusgabe = "";
        foreach (Counter c in aCounterList)
        {
            if (c == null)
            {
                bHit = true;
                sAusgabe += "NULL";
            }
            else
            {
                sAusgabe += ";" + c.ID.ToString();
            }
        }
        if (bHit)
        {
            Debug.LogError("Counter==null in getHealthOfPlayerCounters aCounterList " + sAusgabe);
        }

        sAusgabe = "";
        foreach (Counter c in aAxisCounters)
        {
            if (c == null)
            {
                bHit = true;
                sAusgabe += "NULL";
            }
            else
            {
                sAusgabe += ";" + c.ID.ToString();
            }
        }
        if (bHit)
        {
            Debug.LogError("Counter==null in getHealthOfPlayerCounters aAxisCounters " + sAusgabe);
        }

        sAusgabe = "";
        foreach (Counter c in aAlliedCounters)
        {
            if (c == null)
            {
                bHit = true;
                sAusgabe += "NULL";
            }
            else
            {
                sAusgabe += ";" + c.ID.ToString();
            }
        }
        if (bHit)
        {
            Debug.LogError("Counter==null in getHealthOfPlayerCounters aAlliedCounter " + sAusgabe);
        }
    }
    /// <summary>
    /// Runs in two stages. Infantry already on the hide list is hidden and moved to the total list
    /// first; then newly destroyed infantry is taken off its hex and put on the hide list. A
    /// soldier destroyed now is therefore removed from its hex on this call and hidden on the next.
    /// Non-infantry entries are dropped when the lists are cleared.
    /// </summary>
    public void handelDeadSoldiers()
    {

        foreach (Counter c in aHideDestroyedCounterList)
        {
            if (c.bIsInfantry)
            {
                c.HideTankOrSoldiers();
                aTotalDestroyedCounterList.Add(c);
            }
        }
        aHideDestroyedCounterList.Clear();

        foreach (Counter c in aDestroyedCounterList)
        {
            if (c.bIsInfantry)
            {
                c.actualCounterHex.RemoveCounter(c);
                aHideDestroyedCounterList.Add(c);
            }
        }
        aDestroyedCounterList.Clear();
    }

    /// <summary>
    /// Resets the moved and fired state of every unpossessed weapon lying on the map.
    /// </summary>
    public void SetAllWeaponsOnGroundToNotFiredAndNotMoved()
    {
        foreach (Hex h in HexFieldStra.getAllHex(false))
        {
            if (h.aUnpossessedSmallWeapons.Count > 0)
            {
                foreach (pSmallWeapon w in h.aUnpossessedSmallWeapons)
                {
                    w.SetToHas_NotMoved_NotFired();
                }
            }

        }
    }

    /// <summary>
    /// Undoes a loaded scenario. It resets the cameras, marks the game not started and lets each
    /// phase clean up. It destroys every per-hex helper object, the flame smoke, the possible-move
    /// markers, counters, debug crosses, dropped weapons, flags and victory locations, hides the
    /// active hex markers and clears the selection. Destroy is deferred to the end of the frame, so
    /// the lists are cleared right away while the objects vanish later. MapLoader.CleanUp runs
    /// last, after everything that still walks the hexes.
    /// </summary>
    public void cleanUpMap()
    {

        if (AICam != null)
        {
            AICam.SetToZeroAtStart();
        }

        StrategyCam.SetToZero();

        if (bDebugPhases)
        {
            UnityEngine.Debug.Log(" cleanUpMap ");
        }
        m_bStarted = false;
        aWrongPositions.Clear();
        if (MapStrategic)
        {
            activeCounter.CleanUpMap();
            MapStrategic.DefensiveFirePhase.CleanUpMap();
            MapStrategic.CloseCombatPhase.CleanUpMap();
            MapStrategic.AdvancePhase.CleanUpMap();
        }
        int n = 0;
        List<Hex> aHex = new List<Hex>();
        aHex = HexFieldStra.getAllHex(false);
        foreach (Hex h in aHex)
        {
            if (h.PositionHex)
            {
                Destroy(h.PositionHex.gameObject);
            }
            if (h.FireForcast)
            {
                Destroy(h.FireForcast.gameObject);
            }
            if (h.CanFireAT)
            {
                Destroy(h.CanFireAT.gameObject);
            }
            if (h.InfantryPositionHex)
            {
                // The hex is detached first, because Destroy only takes effect at the end of the
                // frame. Until then it would still be found among its parent's children.
                h.InfantryPositionHex.transform.parent = null;
                Destroy(h.InfantryPositionHex.gameObject);
            }
            if (h.aUnpossessedSmallWeapons.Count > 0)
            {
                foreach (pSmallWeapon pw in h.aUnpossessedSmallWeapons)
                {
                    Destroy(pw.gameObject);
                }
                h.aUnpossessedSmallWeapons.Clear();
            }
            if (h.ReinForcementArrow != null)
            {
                Destroy(h.ReinForcementArrow.gameObject);
            }
        }
        foreach (FlameBlazeSmoke pFBS in m_aflameBlazeSmoke)
        {
            n++;
            Destroy(pFBS.gameObject);
        }
        m_aflameBlazeSmoke.Clear();
        foreach (Hex h in aHex)
        {
            if (h.CloseCombatPossibleHex)
            {
                Destroy(h.CloseCombatPossibleHex.gameObject);
            }
            if (h.AdvancePossibleHex)
            {
                Destroy(h.AdvancePossibleHex.gameObject);
            }
            if (h.DefensiveFirePossibleHex)
            {
                Destroy(h.DefensiveFirePossibleHex.gameObject);
            }
        }

        ActiveFireHex.Hide("cleanUpMap");
        ActiveHex.Hide("cleanUpMap");
        if (ResultHex)
        {
            ResultHex.Hide("cleanUpMap");
        }
        ActiveTargetHex.Hide("cleanUpMap");
        if (ActiveCPUTargetHex)
        {
            ActiveCPUTargetHex.Hide("cleanUpMap");
        }

        if (activeCounter != null)
        {
            if (activeCounter.bHasActives)
            {
                activeCounter.DeActivateAll();
            }
        }

        HexFieldStra.CleanUp();
        if (m_bMakeDebugCross)
        {
            HexFieldStra.HideDebugCross();
        }
        if (CameraManager)
        {
            CameraManager.CleanUp();
        }
        aAlliedCounters.Clear();
        aAxisCounters.Clear();
        foreach (Counter c in aNeutralCounters)
        {
            c.EndTurnCleanUp();
            Destroy(c.gameObject);
        }
        aNeutralCounters.Clear();

        foreach (Counter c in aWrecks)
        {
            c.EndTurnCleanUp();
            Destroy(c.gameObject);
        }
        aWrecks.Clear();
        foreach(Counter c in aCounterList)
        {
            c.EndTurnCleanUp();
            Destroy(c.gameObject);
        }
        aCounterList.Clear();
        foreach (Counter c in aDestroyedCounterList)
        {
            Destroy(c.gameObject);
        }
        aDestroyedCounterList.Clear();
        foreach (Counter c in aTotalDestroyedCounterList)
        {
            Destroy(c.gameObject);
        }
        aTotalDestroyedCounterList.Clear();
        foreach (Counter c in aHideDestroyedCounterList)
        {
            Destroy(c.gameObject);
        }
        aHideDestroyedCounterList.Clear();
        foreach (DebugCross d in aDebugCross)
        {
            Destroy(d.gameObject);
        }
        aDebugCross.Clear();
        foreach (pSmallWeapon w in aDestroyedWeapons)
        {
                Destroy(w.gameObject);
        }
        aDestroyedWeapons.Clear();

        foreach (Flag f in flagSymbols.aFlags)
        {
            Destroy(f.gameObject);
        }
        flagSymbols.aFlags.Clear();

        foreach (VictoryLocation Vic in flagSymbols.aVictoryLocation)
        {
            Destroy(Vic.gameObject);
        }
        flagSymbols.aVictoryLocation.Clear();

        MapLoader.CleanUp();
    }

    #endregion

    #region new tank prefab CNCSubUnit

    public Counter CounterEditPrefab;

    #endregion

    #region ResultFlyer
    private Hex ResultFlyerHex;

    private int nInSameHex = 0;
    #endregion

    #region Dive Bomb
    [Header("Dive Bomb")]
    public DiveBomb DiveBombStuka;
    public StrafingRun StrafingRun;
    public DiveBomb DiveBombIL2_M3;
    public DiveBomb DiveBombP_47D;

    /// <summary>
    /// Starts the dive bomber matching the nationality: Russian, German or American. Other
    /// nationalities and a null hex start nothing.
    /// </summary>
    public void StartDiveBomb(Hex h, Hex hEndRun, Types.Nationality nat)
    {
        if (h != null)
        {
            switch (nat)
            {
                case Types.Nationality.Russian:
                    DiveBombIL2_M3.StartDiveBomb(h, hEndRun);
                    break;
                case Types.Nationality.German:
                    DiveBombStuka.StartDiveBomb(h, hEndRun);
                    break;
                case Types.Nationality.American:
                    DiveBombP_47D.StartDiveBomb(h, hEndRun);
                    break;
            }
        }
    }

    public void StartStrafingRun(Hex h, int nForward)
    {
        if (h != null)
        {
            StrafingRun.StartStrafingRun(h);
        }
    }
    #endregion

    #region Test Balance
    private string sPathRateFile = "";

    public void ResetRateFile(string sScenarioName)
    {
    }

    public void WriteRate(Counter c, pSmallWeapon p, Types.RateType rateType, int nDice)
    {
    }

    #endregion

    /// <summary>
    /// Registers UI strings with the localization system. The first four are registered against the
    /// passed world's object and the rest against this object; nothing happens without a
    /// Localization. The strings serve as exact keys, so leading spaces and embedded newlines
    /// matter: " German" and "German" are different entries.
    /// </summary>
    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(world.gameObject, "Ok", Types.Translation_Type.Label_Text);
            world.Localization.Gather(world.gameObject, "Cancel", Types.Translation_Type.Label_Text);
            world.Localization.Gather(world.gameObject, "Load", Types.Translation_Type.Label_Text);
            world.Localization.Gather(world.gameObject, "Continue", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Immobilized", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Stunned", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "unknown", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Gun Pushing ", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Ambush", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Close Combat", Types.Translation_Type.Label_Text);
            
            
            world.Localization.Gather(this.gameObject, "Anti Tank Bravery Test", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Recovery: Leader", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Recovery", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Aiming", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "To Kill", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "To Destroy", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Out of Ammo", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Out of Fuel", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Out of Smoke", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Rallied", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Failed", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "toughen", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "toughen + Hero", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Surrender", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Hero", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, " German", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " American", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Russian", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " British", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Japanese", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, " Ambush ", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Failure To Rout", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Routed", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Low Crawl", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Interdiction", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Broken", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Broken" + System.Environment.NewLine + "weaken", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Pinned", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Ok", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "KIA", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Wounded", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Wounded Broken", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Wounded Broken" + System.Environment.NewLine + "weaken", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Kill", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Kill Broken", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Kill Broken" + System.Environment.NewLine + " weaken", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Miss", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Disrupted", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Fanatic", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Berserk", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Stall", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Recovery", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Unload", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Bail Out", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Damaged", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Recalled", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Interdiction", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Difficulty", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Wall ", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Water ", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "No Effect", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Stunned", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "STUNNED!!", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Ricochet", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Shocked", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Immobilized", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Wreck", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Burning Wreck", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Dud", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "short", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "long", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "very long", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Turret Hit ", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Hull Hit ", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Critical Hit", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Out of HE", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Out of AP", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Out of HEAT", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Out of Smoke", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Malfunction", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Out of Ammo", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Destroyed", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Failed", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Repaired", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Reload", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Gun", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Flamethrower", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Crew Survives", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Passenger Survives", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Rider Survives", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Ok!", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "New Leader", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Unknown", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Smoke ", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Flame ", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Smoke Dispenser", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, " Run Aground", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Green", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Regular", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Veteran", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Para", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Elite", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Crew", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Sniper", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Hero", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Partisan", Types.Translation_Type.Label_Text);

            world.Localization.Gather(this.gameObject, "Aftermath", Types.Translation_Type.Label_Text);

            // The <sprite=N> parts are TextMeshPro inline sprite tags that are part of the key
            // text and must stay unchanged for the key to match.
            world.Localization.Gather(this.gameObject, "Win two Scenarios (American <sprite=40> vs <sprite=39> German) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win two Scenarios (German <sprite=39> vs <sprite=40> American) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win two Scenarios (German <sprite=39> vs <sprite=38> Russian) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win two Scenarios (Russians <sprite=38> vs <sprite=39> Germans) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win four Scenarios (American <sprite=40> vs <sprite=39> German) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win four Scenarios (German <sprite=39> vs <sprite=40> American) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win four Scenarios (German <sprite=39> vs <sprite=38> Russian) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win four Scenarios (Russians <sprite=38> vs <sprite=39> Germans) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win eight Scenarios (American <sprite=40> vs <sprite=39> German) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win eight Scenarios (German <sprite=39> vs <sprite=40> American) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win eight Scenarios (German <sprite=39> vs <sprite=38> Russian) to unlock", Types.Translation_Type.Label_Text);
            world.Localization.Gather(this.gameObject, "Win eight Scenarios (Russians <sprite=38> vs <sprite=39> Germans) to unlock", Types.Translation_Type.Label_Text);
        }
    }
}
