/*
 * Holds one campaign in memory as an ordered list of scenario descriptions plus its name, author,
 * description and the two sides' factions and nations, and reads and writes it as a
 * semicolon-separated text file. A new campaign is begun with CreateCampaign, or an existing one
 * with LoadCampaignFromFile, which reads from the campaign folder, an installed local folder or a
 * Unity Resources text asset. AddScenario, RemoveScenario and SaveCampaignToFile edit and store
 * the list. During play the name-based lookups walk aScenarios in order to find the first,
 * previous, next and last scenario and the transition into each one. Init must run before
 * AddScenario or SaveCampaignToFile, because both use the objects it stores. The Workshop region
 * picks a preview image and copies the campaign file with its scenario and map files into an
 * upload folder.
 */
using myFunctions;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CampaignLoader : MonoBehaviour
{
  [HideInInspector]
  public string sInstalledLocalFolder;
  /// <summary>
  /// Kept without the ".camp" extension. An empty value makes SaveCampaignToFile do nothing, and a
  /// failed load sets it back to empty.
  /// </summary>
  string m_sCampaignName = "";
  public string sCampaignName
  {
    get { return m_sCampaignName; }
  }
  public string sCampaignFileName
  {
    get { return m_sCampaignName + ".camp"; }
  }

  [HideInInspector]
  public List<Types.ScenarioDescription> aScenarios = new List<Types.ScenarioDescription>();
  string m_sAuthor = "";
  public string sGetAuthor()
  {
    return m_sAuthor;
  }
  string m_sCampaignDescription = "";
  public string sCampaignDescription
  {
    get { return m_sCampaignDescription; }
  }
  public void SetCampaignDescription(string s)
  {
    m_sCampaignDescription = s;
  }
  [HideInInspector]
  public Types.Fraction PlayerAFraction = Types.Fraction.Axis; //< the Fractions from the whole campaign
  [HideInInspector]
  public Types.Fraction PlayerBFraction = Types.Fraction.Allied; //< the Fractions from the whole campaign
  [HideInInspector]
  public Types.Nationality PlayerANation = Types.Nationality.German; //< The Nationalities from the whole campaign
  [HideInInspector]
  public Types.Nationality PlayerBNation = Types.Nationality.Russian; //< The Nationalities from the whole campaign.
  [HideInInspector]					 
  public bool bPlayAsAxisFraction = false;//< FALSE --> Player = Fraction Allied, true --> Player = Fraction Axis
  /// <summary>
  /// Picks the nation of whichever side has the Allied fraction. For example, right after Clear
  /// PlayerAFraction is Axis, so the setter writes PlayerBNation.
  /// </summary>
  public Types.Nationality AlliedNation
  {
    // the Nationalities from the Alied Fraction is , can change by scenario, so call this after the Campaign in this scenario was started!
    get
    {
      if (PlayerAFraction == Types.Fraction.Allied)
        return PlayerANation;
      else
      return PlayerBNation;
    }
    set
    {
      if (PlayerAFraction == Types.Fraction.Allied)
        PlayerANation = value;
      else
        PlayerBNation = value;
    }
  }
  public Types.Nationality HumanPlayerNation //< the Nationality from the Human Player in this campaign (can change by scenario!)
  {
    get
    {
      // The Axis side is fixed to German here and does not depend on PlayerANation or
      // PlayerBNation.
      if (bPlayAsAxisFraction == true)
        return Types.Nationality.German;
      else
        return AlliedNation;
    }
  }
  public Types.Nationality CPU_PlayerNation//< the Nationality from the CPU Player in this campaign (can change by scenario!)
  {
    get
    {
      if (bPlayAsAxisFraction == true)
        return AlliedNation;
      else
        return Types.Nationality.German;
    }
  }
  public Types.Fraction CPUFraction//< the Fractions from the whole campaign
  {
    get
    {
      // Returns whichever of the two side fractions is not the human's. For example, if the player
      // is Allied and PlayerAFraction is Axis, the result is PlayerAFraction.
      if (bPlayAsAxisFraction == true)
      {
        if (PlayerAFraction == Types.Fraction.Axis)
          return PlayerBFraction;
        else
          return PlayerAFraction;
      }
      else
      {
        if (PlayerAFraction == Types.Fraction.Allied)
          return PlayerBFraction;
        else
          return PlayerAFraction;
      }
    }
  }
  public bool bHasCampaignLoaded//< The Campaign has to loaded or created to start it
  {
    get
    {
      // At least two scenarios are needed. A campaign with exactly one scenario counts as not
      // loaded, so StartCampaign refuses it.
      return aScenarios.Count > 1;
    }
  }
  bool m_bCampaignStarted = false;
  public bool bCampaignStarted//< The Campaign has to loaded or created to start it
  {
    get
    {
      return m_bCampaignStarted;
    }
  }
  public void Clear()//< clear the campaign memory and destroy
  {
    // The started flag and sInstalledLocalFolder are not reset here. StopCampaign resets both.
    m_sAuthor = "";
    m_sCampaignName = "";
    m_sCampaignDescription = "";
    aScenarios.Clear();
    PlayerAFraction = Types.Fraction.Axis;
    PlayerBFraction = Types.Fraction.Allied;
    PlayerANation = Types.Nationality.German;
    PlayerBNation = Types.Nationality.Russian;
    bPlayAsAxisFraction = false;
  }
  /// <summary>
  /// Its sAuthorName is used by Init and again by SaveCampaignToFile when the author is empty.
  /// </summary>
  World world;
  /// <summary>
  /// Taken from the load-scenario dialog in Init. AddScenario uses it to read scenario file
  /// headers.
  /// </summary>
  ScenarioLoader ScenarioLoader;
  public void Init(World _world)
  {
    world = _world;
    // ------------
    ScenarioLoader = world.GameUI.PanelLoadScenarioDialog.ScenarioLoader;
    m_sAuthor = world.sAuthorName;
  }

  public bool CreateCampaign(string _sCampaignName, bool _bPlayAsAxisFraction, Types.Nationality _AlliedNation)//< Create a new campaign
  {
    // Clear also empties the author that Init set. SaveCampaignToFile fills it in again from
    // world.
    Clear();
    // Fails without changing the name if a campaign file with this name already exists, so an
    // existing campaign is never overwritten by a new one.
    if (Functions.FileExists(Functions.MakePathToCampaign() + _sCampaignName + ".camp") == true)
      return false;

    aScenarios.Clear();
    m_sCampaignName = _sCampaignName;
    // The setter reads PlayerAFraction, which Clear has just set to Axis, so the chosen nation is
    // stored in PlayerBNation.
    AlliedNation = _AlliedNation;
    bPlayAsAxisFraction = _bPlayAsAxisFraction;
    return true;
  }
  public void StartCampaign()
  {
    if(bHasCampaignLoaded ==true)
      m_bCampaignStarted = true;
    else
      Debug.LogWarning("No Campaign Loaded ");
  }
  public void StopCampaign()
  {
    Clear();
    m_bCampaignStarted = false;
    sInstalledLocalFolder = "";
  }
  public Types.TransitionToNextScenarioType GetTransitionToThis(string sCurrent)
  {
    // The transition into a scenario is stored on the scenario before it. The first scenario gets
    // Transition_All, and a name not in the list gets Transition_NoUnits.
    if (bHasThisOne(sCurrent) == true)
    {
      Types.ScenarioDescription s1 = GetThisOne(sCurrent);
      if (bIstFirstOne(s1) == false)
      {
        Types.ScenarioDescription sPrev = GetPrevious(s1);
        return sPrev.TransitionToNextScenarioType;
      }
      return Types.TransitionToNextScenarioType.Transition_All;
    }
    else
    {
      Debug.LogWarning("Can not find Transition: " + sCurrent);
    }
    return Types.TransitionToNextScenarioType.Transition_NoUnits;
  }
  public string sGetNextScenarioFileName(string sCurrent)
  {
    // GetThisOne returns null for an unknown name. With an empty list bIsLastOne(null) is true and
    // "" is returned at once; with a non-empty list the loop is skipped and a warning is logged.
    Types.ScenarioDescription s1 = GetThisOne(sCurrent);
    if (bIsLastOne(s1) == true)
      return "";
    bool bNextOne = false;

    if (s1 != null)
      if (aScenarios.Count > 0)
      {
        // Returns the entry after the first match. For example, with A, B, C and current B the
        // result is C; for C the bIsLastOne check has already returned "".
        foreach (Types.ScenarioDescription s in aScenarios)
        {
          if (bNextOne == true)
          {
            bNextOne = false;
            return s.sFileName;
          }
          if (s.sFileName == sCurrent)
            bNextOne = true;
        }
      }
    Debug.LogWarning("Next Scenario File Name not found >" + s1 + "<");
    return "";
  }
    

  public string sGetFirstScenarioFileName()//< get the ScenarioFileName from the first Scenario
  {
    if (bCampaignStarted == false)
      Debug.LogWarning("Campaign Not Started!");

    if (aScenarios.Count > 0)
    {
      return aScenarios[0].sFileName;
    }
    Debug.LogWarning("No Scenarios in sGetFirstScenarioFileName");
    return "";
  }
  public string sGetFirstScenarioName()//< get the ScenarioName from the first Scenario
  {
    if (aScenarios.Count > 0)
    {
      // Only the ".scen" text is removed, so other parts of the file name stay.
      return aScenarios[0].sFileName.Replace(".scen", "");
    }
    Debug.LogWarning("No Scenarios in sGetFirstScenarioName");
    return "";
  }
  public string sGetFirstScenarioDate()//< get the Date from the first Scenario
  {
    if (aScenarios.Count > 0)
    {
      return aScenarios[0].sDate;
    }
    return "";
  }
  public bool bIsEmpty => (aScenarios.Count == 0);//< are there any Scenarios?
  /// <summary>
  /// True for every file name except the first scenario's, including names that are not in the
  /// campaign. With an empty list the first name is "", so any non-empty name gives true.
  /// </summary>
  public bool bIsContinuation(string _sCurrent)//< this scenario follows on an other -> no need for setup all!
  {
    if (bCampaignStarted == false)
      Debug.LogWarning("Campaign Not Started!");

    string s = sGetFirstScenarioFileName();
    return s != _sCurrent;
  }
  public bool bNextScenarioIsContinuation(string _sCurrent)//< the next scenario follows on an other -> no need for setup all!
  {
    // Returns false only when the name belongs to the last entry. An unknown name gives null,
    // which does not match a non-empty list's last entry, so the result is true.
    Types.ScenarioDescription s1 = GetThisOne(_sCurrent);
    if (bIsLastOne(s1) == true)
      return false;
    return true;
  }
  /// <summary>
  /// Returns null when the list is empty.
  /// </summary>
  public Types.ScenarioDescription GetLastOne()//< get the ScenarioDescription from the Last Scenario
  {
    Types.ScenarioDescription s = null;
    foreach (Types.ScenarioDescription s1 in aScenarios)
    {
      s = s1;
    }
    return s;
  }
  public bool bIstFirstOne(Types.ScenarioDescription _Current)
  {
    if (aScenarios.Count > 0)
    {
      // Compares with ==, so the argument should be an entry taken from aScenarios.
      return aScenarios[0] == _Current;
    }
    Debug.LogWarning("No Scenarios in sGetFirstScenarioFileName");
    return false;
  }
  public bool bIsLastOne(Types.ScenarioDescription _Current)
  {
    // For an empty list the last entry stays null, so passing null returns true.
    Types.ScenarioDescription s = null;
    foreach (Types.ScenarioDescription s1 in aScenarios)
    {
      s = s1;
    }
    return s == _Current;
  }
  public bool bHasThisOne(string _sFileName)
  {
    // Linear search by exact file name including the ".scen" extension; with duplicate names the
    // first entry wins here and in GetThisOne.
    foreach (Types.ScenarioDescription s in aScenarios)
    {
      if (s.sFileName == _sFileName)
        return true;
    }
    return false;
  }
  public Types.ScenarioDescription GetThisOne(string _sFileName)
  {
    foreach (Types.ScenarioDescription s in aScenarios)
    {
      if (s.sFileName == _sFileName)
        return s;
    }
    return null;
  }
  public Types.ScenarioDescription GetPrevious(Types.ScenarioDescription sc)
  {
    // Returns null when sc is the first entry. If sc is not in the list, the loop ends and the
    // last entry is returned.
    Types.ScenarioDescription sBefore = null;

    foreach (Types.ScenarioDescription s1 in aScenarios)
    {
      if( sc == s1)
        return sBefore;
      sBefore = s1;
    }
    return sBefore;
  }
  public void AddScenario(string _sScenarioFileNameToAdd)//< add an additional Scenario, only Filename
  {
    int iPlayerTeam = 0;
    int iPlayerSubID = 0;
    Types.ShiftMapDirectionType shiftMapDirectionType = Types.ShiftMapDirectionType.Undefined;
    bool bIsShiftedMap = false;
    string sShiftedFromMapFileName = "";
    string sMapFileName = "";

    string sDate = "";
    string sCampaignName = "";
    // Reads the header of the scenario file through ScenarioLoader, which Init must have set. The
    // sDate and sCampaignName outputs are not used below.
    ScenarioLoader.ReadScenarioFileHeader(_sScenarioFileNameToAdd, ref iPlayerTeam, ref iPlayerSubID
      , ref shiftMapDirectionType
      , ref bIsShiftedMap, ref sShiftedFromMapFileName, ref sMapFileName
      , false, Types.ScenarioTypeToLoad.SingleScenario, false
      , ref sDate, ref sCampaignName
      );

    Types.ScenarioDescription s = new Types.ScenarioDescription();
    s.bIsShiftedMap = bIsShiftedMap;
    // A new entry always starts with Transition_NoUnits. A loaded campaign gets its value from the
    // file instead.
    s.TransitionToNextScenarioType = Types.TransitionToNextScenarioType.Transition_NoUnits;
    s.sMapFileName = sMapFileName;
    s.sShiftedFromMapFileName = sShiftedFromMapFileName;
    s.sScenarioName = _sScenarioFileNameToAdd.Replace(".scen", "");
    s.sFileName = _sScenarioFileNameToAdd;
    // The date comes from the loader's state after the header read, not from the sDate variable
    // filled above.
    s.sDate = ScenarioLoader.sGetDate();
    aScenarios.Add(s);
    // The new entry is at the end of the list, so this loop marks the entry before it.
    // bNextIsShiftedMap is set only here; the file written by SaveCampaignToFile has no field for
    // it.
    if (bIsShiftedMap == true)
    {
      Types.ScenarioDescription sPrevious = null;
      foreach (Types.ScenarioDescription sc in aScenarios)
      {
        if (sc == s)
        {
          if (sPrevious != null)
            sPrevious.bNextIsShiftedMap = true;
        }
        sPrevious = sc;
      }
    }
  }
  public void RemoveScenario(PanelScenarioEntry toRemove)
  {
    // Removes the description held by the panel entry. The neighbouring entries' flags are not
    // changed.
    aScenarios.Remove(toRemove.ScenarioDescription);
  }

  public void LoadCampaignFromFile(string _sCampaignName)// load the Campaign from the File or Resource
  {
    Clear();
    // The resource check uses the name as passed, while the paths below use the name without
    // ".camp".
    m_sCampaignName = _sCampaignName.Replace(".camp", "");
    List<string> asLines = new List<string>();
    if (Functions.bIsResourceCampaign(_sCampaignName) == false)
    {
      string sFileName ="";
      if (sInstalledLocalFolder == "")
        sFileName = Functions.MakePathToCampaign(sCampaignFileName);
      else
      {
        string sFolderSeperator = Functions.sGetFolderSeperator();
        sFileName = sInstalledLocalFolder + sFolderSeperator + sCampaignFileName;
        Debug.Log("LoadCampaign from Workshop " + sFileName);
      }
      // On a missing file the name is emptied, so a later SaveCampaignToFile will not write a
      // half-loaded campaign.
      if (Functions.FileExists(sFileName) == false)
      {
        Debug.LogError("File not exsists " + sFileName);
        m_sCampaignName = "";
        return;
      }

      StreamReader theReader = new StreamReader(sFileName);
      if (theReader != null)
      {
        string sLine = "";
        while ((sLine = theReader.ReadLine()) != null)
        {
          // Blank lines are dropped; kept lines are not trimmed, so the first field must start at
          // column 0.
          if ("" != sLine.Trim())
          {
            asLines.Add(sLine);
          }
        }
        theReader.Close();
      }
    }
    else
    { 
      TextAsset tbin = Resources.Load<TextAsset>("Campaign/" + m_sCampaignName);
      if (tbin != null)
      { 
        // Resource text is split on '\n' only, so '\r' is turned into a space and trimmed away,
        // which lets both line-end styles work.
        foreach (string sLine in tbin.text.Split('\n'))
        {
          string sNew = sLine;
          sNew = sNew.Replace('\r', ' ');
          sNew = sNew.TrimEnd();
          if (sNew != "")
            asLines.Add(sNew);
        }
      }
      else
      {
        Debug.LogError("Error reading the Scenario from Resources >" + m_sCampaignName + "<");
        m_sCampaignName = "";
        return;
      }

    }
    // read lines    =================================
    foreach (string sLine in asLines)
    {
      // The first field picks the record type, and the other fields are read by fixed index. A
      // record with too few fields raises an index error, and unknown types are ignored.
      string[] asWords = sLine.Split(new char[] { ';' });
      string sType = asWords[0];
      switch (sType)
      {
        case "File":
          // Field 1 of the File record holds the campaign name and field 3 the scenario count;
          // neither is read back, since the name comes from the argument and the count from the SE
          // lines.
          m_sAuthor = asWords[2];
          break;
        case "Factions":
          PlayerAFraction = Functions.StringToFraction(asWords[1]);
          PlayerANation = Functions.StringToNationality(asWords[2]);
          PlayerBFraction = Functions.StringToFraction(asWords[3]);
          PlayerBNation = Functions.StringToNationality(asWords[4]);
          bPlayAsAxisFraction = Functions.StringToBool(asWords[5]);
          break;
        case "Description":
          m_sCampaignDescription = Functions.PlaceTextEnds(asWords[1]);
          break;
        case "SE":  // Scenario Entry
          Types.ScenarioDescription s = new Types.ScenarioDescription();
          s.sScenarioName = asWords[1];
          // The saved name has no extension, so ".scen" is added back here to form the file name
          // used by the lookups.
          s.sFileName = s.sScenarioName + ".scen";
          s.TransitionToNextScenarioType = Functions.StringToTransitionToNextScenarioType(asWords[2]);
          s.sDate = asWords[3];
          s.bIsShiftedMap = Functions.StringToBool(asWords[4]);
          s.sMapFileName = asWords[5];
          s.sShiftedFromMapFileName = asWords[6];

          aScenarios.Add(s);
          break;

        default:
          break;
      }
    }
  }
  public void SaveCampaignToFile()//< save the Campaign to a File
  {
    // Nothing is written when no campaign name is set, for example after a failed load or after
    // StopCampaign.
    if (m_sCampaignName == "")
      return;

    // Always writes to the default campaign folder, even when the campaign was loaded from
    // sInstalledLocalFolder.
    StreamWriter theWriter = new StreamWriter(Functions.MakePathToCampaign()+ sCampaignFileName);

    if (m_sAuthor == "")
      m_sAuthor = world.sAuthorName;

    // The field order of each record written here must match the indexes read in
    // LoadCampaignFromFile.
    string s = "File;" + m_sCampaignName + ";" + m_sAuthor + ";" + Functions.IntToString(aScenarios.Count) + ";";
    s = Functions.FillEndStrings(s);
    theWriter.WriteLine(s);
    s = "Factions;" + PlayerAFraction.ToString() + ";" + PlayerANation.ToString() + ";" + PlayerBFraction.ToString() + ";" + PlayerBNation.ToString() + ";" + Functions.BoolToString(bPlayAsAxisFraction) + ";";
    s = Functions.FillEndStrings(s);
    theWriter.WriteLine(s);

    s = "Description;";
    s = s + Functions.ReplaceTextEnds(m_sCampaignDescription) + ";";
    s = Functions.FillEndStrings(s);
    theWriter.WriteLine(s);

    foreach (Types.ScenarioDescription sc in aScenarios)
    {
      s = "SE;";
      // The extension is removed so the loader can add exactly one ".scen" back.
      s = s + sc.sScenarioName.Replace(".scen", "") + ";";
      s = s + Functions.TransitionToNextScenarioType_ToString(sc.TransitionToNextScenarioType) + ";";
      s = s + sc.sDate + ";";
      s = s + Functions.BoolToString(sc.bIsShiftedMap) + ";";
      s = s + sc.sMapFileName + ";";
      s = s + sc.sShiftedFromMapFileName + ";";
      s = Functions.FillEndStrings(s);
      theWriter.WriteLine(s);

    }
    theWriter.Close();
    CopyScenarioFileToResources();
  }
  public bool CopyScenarioFileToResources()
  {
    // Works only in the editor and only when Resources/Campaign/<name>.txt already exists. That
    // file is then overwritten with the .camp contents, so new campaigns are never added to
    // Resources here.
    if (Application.isEditor == true)
    { 
      string fileName = m_sCampaignName + ".txt";
      string ResourcesPath = Application.dataPath + @"\Resources\Campaign\" + fileName;
      bool bExts = false;
      if (System.IO.File.Exists(ResourcesPath) == true)
      {
        MonoBehaviour.print("Resources Path: " + ResourcesPath);
        bExts = true;
      }  
      string sFileName = myFunctions.Functions.MakePathToCampaign(sCampaignFileName);
      if (bExts == true)
      {
        // Returns true only after the copy succeeds. Any exception while reading or writing
        // returns false.
        try
        {
          byte[] src = System.IO.File.ReadAllBytes(sFileName);
          FileStream fs = new FileStream(ResourcesPath, FileMode.Create);
          fs.Write(src, 0, src.Length);
          fs.Close();
          MonoBehaviour.print("Copied to " + ResourcesPath);
          return true;
        }
        catch
        {
          return false;
        }
      }
    }
    return false; 
  }
  #region SteamWorkshop_Functions
  public string sGetSteamWorkshopIconPath()//< Find the file that belongs to this Scenario OR choose from the prepared standard picture files
  {
    // A campaign-specific 512 picture in StreamingAssets comes first. Otherwise a stock picture is
    // chosen by the human and CPU nations.
    string sFileName = myFunctions.Functions.MakeStreamingAssetsPathToFile("512", sCampaignName + ".png");
    if (System.IO.File.Exists(sFileName) == true)
    {
      Debug.Log("Using 512 " + sFileName);
      return sFileName;
    }  
    Debug.Log("Not exists 512 " + sFileName);

    string sWorkshopPath = "";
    // For example, playing Allied with an American allied nation gives human American and CPU
    // German, so the American_v_German picture is used. A pair not listed leaves the name empty,
    // and that empty name is still passed on to build the path.
    switch (HumanPlayerNation)
    {
      case Types.Nationality.German:
        if (CPU_PlayerNation == Types.Nationality.Russian)
        { 
          sWorkshopPath = "German_v_Russian_Campaign.png";
        }
        else if (CPU_PlayerNation == Types.Nationality.American)
        {
          sWorkshopPath = "German_v_American_Campaign.png";
        }
        break;
      case Types.Nationality.Russian:
        if (CPU_PlayerNation == Types.Nationality.German)
        {
          sWorkshopPath = "Russian_v_German_Campaign.png";
        }
        break;
      case Types.Nationality.American:
        if (CPU_PlayerNation == Types.Nationality.German)
        {
          sWorkshopPath = "American_v_German_Campaign.png";
        }
        break;
    }
    sFileName = myFunctions.Functions.MakeStreamingAssetsPathToWorkshopFile(sWorkshopPath);
    MonoBehaviour.print("Use " + sFileName);

    return sFileName;
  }
  /// <summary>
  /// Only turns the progress prints in CopyCampaignFiles on or off.
  /// </summary>
  bool m_bDebugCopy = true;
  public bool CopyCampaignFiles(string _sPathToUpload)
  {
  
    // The campaign file is copied first. If that copy fails, false is returned and no scenario is
    // copied.
    try
    { 
      string sOriginFileName = myFunctions.Functions.MakePathToScenario( Types.ScenarioTypeToLoad.CampaignScenario, sCampaignFileName, null);
      string sTargetFileName = _sPathToUpload + myFunctions.Functions.sGetFolderSeperator() + sCampaignFileName;
      byte[] src = System.IO.File.ReadAllBytes(sOriginFileName);
      FileStream fs = new FileStream(sTargetFileName, FileMode.Create);
      fs.Write(src, 0, src.Length);
      fs.Close();
    }
    catch
    {
      return false;
    }

    // for every scenario must be the original scenario file AND the map-file copied
    foreach (Types.ScenarioDescription s in aScenarios)
    {
      string sOriginFileName = myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.SingleScenario, s.sScenarioName + ".scen", null);
      string sTargetFileName = _sPathToUpload + myFunctions.Functions.sGetFolderSeperator() + s.sScenarioName + ".scen";

      // A scenario is copied only when both its .scen file and its map file exist. A missing file
      // is logged and that scenario is skipped, and the method can still return true.
      bool bScenarioFilesOK = false;
      bool bMapFilesOK = false;

      if (System.IO.File.Exists(sOriginFileName) ==true)
      {
        if (m_bDebugCopy == true)
        MonoBehaviour.print("OK "+ sOriginFileName);
        bScenarioFilesOK = true;
        if (System.IO.File.Exists(sTargetFileName) == true)
        {
          if (m_bDebugCopy == true)
            MonoBehaviour.print("File Exists " + sTargetFileName);
        }
      }
      else
      {
        Debug.Log("not found " + sOriginFileName);
      }  

      // The map file is looked up through MakePathToFinal, and in the upload folder it keeps the
      // same file name as its source.
      string sOriginMapFileName = myFunctions.Functions.MakePathToFinal(s.sMapFileName);
      string sTargetMapFileName = _sPathToUpload + myFunctions.Functions.sGetFolderSeperator() + s.sMapFileName;
      if (System.IO.File.Exists(sOriginMapFileName) == true)
      {
        if (m_bDebugCopy == true)
          MonoBehaviour.print("OK " + sOriginMapFileName);
        if (System.IO.File.Exists(sTargetMapFileName) == true)
        {
          if (m_bDebugCopy == true)
            MonoBehaviour.print("File Exists " + sTargetMapFileName);
        }
        bMapFilesOK = true;
      }
      else
      {
        Debug.Log("not found " + sOriginMapFileName);
      }

      if (bScenarioFilesOK == true && bMapFilesOK == true)
      {
        // Existing target files are overwritten because of FileMode.Create. An exception returns
        // false at once and leaves the later scenarios uncopied.
        try
        {
          // copy scenario-file
          byte[] src = System.IO.File.ReadAllBytes(sOriginFileName);
          FileStream fs = new FileStream(sTargetFileName, FileMode.Create);
          fs.Write(src, 0, src.Length);
          fs.Close();
          // copy map-file
          src = System.IO.File.ReadAllBytes(sOriginMapFileName);
          fs = new FileStream(sTargetMapFileName, FileMode.Create);
          fs.Write(src, 0, src.Length);
          fs.Close();
        }
        catch
        {
          return false;
        }
      }
    }
    return true;

  }
  #endregion // SteamWorkshop_Functions
}
