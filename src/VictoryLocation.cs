/*
 * Models one victory-point location on the hex map: the flag above its hex, the owning nationality
 * and fraction, its point value and, for buildings, every hex of the same building. Init places
 * it, gathers those hexes through FindOther, registers itself on them with SetOnHexes and shows
 * the owner's flag. CheckControlByMove, CheckControlByPhaseSetup and
 * ConvertForVictoryForLastCounter all change ownership through ChangeToNationality.
 * CountDownAtEndOfTurn drains the value while the starting owner holds it. The Ring and Sector
 * methods mark distances, alerts and bridge sectors, and exit arrows skip flags and control
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using myFunctions;
using TMPro;
using System;

public class VictoryLocation : MonoBehaviour, IComparable<VictoryLocation>
{
    /// <summary>
    /// Sort key for CompareTo, which orders locations by descending nCompare.
    /// </summary>
    [HideInInspector]
    public float nCompare=0f;

    public TMP_Text German_TMPText_VPValue;
    public TMP_Text American_TMPText_VPValue;
    public TMP_Text Russian_TMPText_VPValue;
    /// <summary>
    /// Points at whichever of the three value labels matches the current nationality. Init and
    /// ChangeToNationality set it, and it stays null until one of them picks a label.
    /// </summary>
    private TMP_Text TMPText_VPValue;

    public GameObject VictoryGerman;
    public GameObject VictoryAmerican;
    public GameObject VictoryRussian;

    public GameObject SymbolVictoryGerman;
    public GameObject SymbolVictoryAmerican;
    public GameObject SymbolVictoryRussian;

    /// <summary>
    /// Building.ID of the setup hex. FindOther matches every map hex against it.
    /// </summary>
    private int m_nBuildingID = -1;
    private List<Hex> m_aBuildingHex = new List<Hex>();

    private List<Sector> m_aSector= new List<Sector>();
    private List<Sector> m_aBorderSectors = new List<Sector>();
    private List<Sector> m_aBridgeSector = new List<Sector>();

    /// <summary>
    /// Flag symbol of the current nationality. RotateToCamera turns and scales only this one.
    /// </summary>
    private Transform m_SymbolToRotate;
    private Transform m_camTransform;
    private Vector3 m_FlagSize;


    /// <summary>
    /// Reversed comparison: with this.nCompare 5 and that.nCompare 2 it returns 2.CompareTo(5) =
    /// -1, so the higher value sorts first.
    /// </summary>
    public int CompareTo(VictoryLocation that)
    {
        return that.nCompare.CompareTo(this.nCompare);
    }

    /// <summary>
    /// Stores the camera and flag size even while the symbol is still null, so ChangeToNationality
    /// can reapply them to a newly chosen symbol. Exit arrows ignore the call entirely.
    /// </summary>
    public void RotateToCamera(Transform camTransform, Vector3 FlagSize) {
        if (m_bIsExitArrow)
        {
            return;
        }

        if (camTransform != null) {
            m_camTransform = camTransform;
            m_FlagSize = FlagSize;
            if (m_SymbolToRotate != null) {
                m_SymbolToRotate.forward = camTransform.transform.forward;
                m_SymbolToRotate.localScale = FlagSize;
            }
        }
    }
    [HeaderAttribute(" Nation ")]
    [HideInInspector]private Types.Nationality m_Nationality = Types.Nationality.Undefined;
    public Types.Nationality Nationality { get { return m_Nationality; } }

    [HideInInspector]
    private Types.Nationality m_At_Start_Nationality = Types.Nationality.Undefined;
    public Types.Nationality At_Start_Nationality { get { return m_At_Start_Nationality; } }

    [HideInInspector]
    private Types.Fraction m_Fraction = Types.Fraction.Undefined;
    public Types.Fraction Fraction { get { return m_Fraction; } }

    /// <summary>
    /// Owner's fraction at setup. CountDownAtEndOfTurn drains points only while m_Fraction still
    /// equals it.
    /// </summary>
    [HideInInspector]
    private Types.Fraction m_At_Start_Fraction = Types.Fraction.Undefined;

    private Camera m_MainCamera;
    private int m_nVictoryPoints = -1;
    public int nVictoryPoints { get { return m_nVictoryPoints; } }
    private bool m_bDefend = false;
    public bool bDefend { get { return m_bDefend; } }

    /// <summary>
    /// Sectors reached so far by SetSecorDistances. The list grows by one ring of neighbours per
    /// call.
    /// </summary>
    private List<Sector> m_aDistanceSectors = new List<Sector>();
    [HideInInspector]
    public Hex hSetupHex;
    private bool m_bIsBuilding = false;
    public bool bIsBuilding { get { return m_bIsBuilding; } }
    public List<Hex> aBuildingHex { get { return m_aBuildingHex; } }

    /// <summary>
    /// Set by FindOther: true for a non-building hex whose terrain is not in its excluded list.
    /// </summary>
    private bool m_bIsTankMovable = false;

    private World world;
    private bool m_bIsScenarioEdit;
    public string sDebugName { get { return m_Nationality.ToString() + " VPs: " +m_nVictoryPoints.ToString() ; } }


    /// <summary>
    /// Hexes gathered over all paths by GetPathToAllSectors, each held once together with its
    /// accumulated nCompare.
    /// </summary>
    List<Hex> aPathHex = new List<Hex>();
    /// <summary>
    /// One list of sectors per path, in path order, used to decide bBehindTheBridge.
    /// </summary>
    List<List<Sector>> aPathSectorList = new List<List<Sector>>();
    MyStopWatch watch = new MyStopWatch();

    private int nAlertedMPs;
    /// <summary>
    /// Result of the last bAlerting call, with nAlertedMPs holding the own-infantry distance it
    /// used.
    /// </summary>
    private bool bAlerted = false;


    private bool m_bIsExitArrow = false;
    private bool m_bDebugVictory = false;
    public bool bIsExitArrow { get { return m_bIsExitArrow; } }

    private int m_ID = 0;
    [HideInInspector]
    public int nID { get { return m_ID; } }

    /// <summary>
    /// Movement-point limit for the infantry spreads from the setup hex.
    /// </summary>
    public const int nMaxMPs = 160;
    Hex PrimaryBridgeHex;

    /// <summary>
    /// Has to run before the other methods, since they read world, hSetupHex and the hex lists. A
    /// null, null-hex or Blocked hex returns before anything is set, leaving the game object in its
    /// prior active state.
    /// </summary>
    public void Init(World _world, Hex h, int _nVictoryPoints, HexField hf, Types.Nationality _nationality, Types.Nationality _AtStart_nationality, bool _bDefend)
    {
        if (h == null || h.bIsNullHex || h.terrainType == Types.TerrainType.Blocked)
        {
            return;
        }
        // Hall and water hexes are replaced by their ground hex before the flag is placed.
        if (h.bIsHall || h.terrainType== Types.TerrainType.Water)
        {
            h = h.GroundHex();
        }
        gameObject.SetActive(true);
        m_bDefend = _bDefend;
        world = _world;
        m_bDebugVictory = world.bDebugVictory;
        m_bIsScenarioEdit =  world.bIsScenarioEdit;
        // The flag sits 3 units above the top of a building hex and 9 units above any other hex.
        if (h.bIsBuilding)
        {
            transform.position = h.getCenterTop() + new Vector3(0, 3f);
        }
        else
        {
            transform.position = h.getCenterTop() + new Vector3(0, 9f);
        }

        // An exit arrow on the hex turns this location into an exit arrow, which suppresses flags,
        // rotation, countdown and every ownership change.
        hSetupHex = h;
        if (hSetupHex.bHasExitArrow)
        {
            m_bIsExitArrow = true;
        }

        m_nVictoryPoints = _nVictoryPoints;
        m_Nationality = _nationality;
        m_At_Start_Nationality = _AtStart_nationality;
        // An Undefined start nationality defaults to the current one, so the countdown applies
        // from the first turn.
        if (_AtStart_nationality == Types.Nationality.Undefined)
        {
            m_At_Start_Nationality = m_Nationality;
        }
        if (m_Nationality == Types.Nationality.Undefined)
        {
            Debug.LogWarning("m_Nationality== Nationality.Undefined");
        }
        m_Fraction = myFunctions.Functions.FractionFromNationality(m_Nationality);
        m_At_Start_Fraction = myFunctions.Functions.FractionFromNationality(m_At_Start_Nationality);


        // Switches to the ground hex only when that hex is a stone or wooden building. The log
        // line prints either way.
        if (hSetupHex.terrainType == Types.TerrainType.Water && hSetupHex.StoryLevel > 0)
        {
            Hex hTemp = hSetupHex.GroundHex();
            if (hTemp != null)
            {
                if (hTemp.terrainType == Types.TerrainType.StoneBuilding || hTemp.terrainType == Types.TerrainType.WooddenBuilding)
                {
                    hSetupHex = hTemp;
                }
            }

            Debug.Log("VPL adjusted to Ground "+ hSetupHex.sName + " "+ hSetupHex.terrainType.ToString());
        }

        // FindOther fills the building hexes first so that SetOnHexes can register this location
        // on all of them. Its return value is not used here.
        FindOther(hf, hSetupHex);
        SetOnHexes();
        // The ID equals the number of locations already in the world's list when Init runs.
        m_ID = world.flagSymbols.aVictoryLocation.Count;

        if (!m_bIsExitArrow)
        {
            // An Undefined nationality matches no case and leaves m_SymbolToRotate and
            // TMPText_VPValue null, which CheckSymbolToRotate then reports.
            switch (m_Nationality)
            {
                case Types.Nationality.German:
                    VictoryGerman.gameObject.SetActive(true);
                    VictoryAmerican.gameObject.SetActive(false);
                    VictoryRussian.gameObject.SetActive(false);
                    m_SymbolToRotate = SymbolVictoryGerman.transform;
                    TMPText_VPValue = German_TMPText_VPValue;
                    break;
                case Types.Nationality.American:
                    VictoryGerman.gameObject.SetActive(false);
                    VictoryAmerican.gameObject.SetActive(true);
                    VictoryRussian.gameObject.SetActive(false);
                    m_SymbolToRotate = SymbolVictoryAmerican.transform;
                    TMPText_VPValue = American_TMPText_VPValue;
                    break;
                case Types.Nationality.Russian:
                    VictoryGerman.gameObject.SetActive(false);
                    VictoryAmerican.gameObject.SetActive(false);
                    VictoryRussian.gameObject.SetActive(true);
                    m_SymbolToRotate = SymbolVictoryRussian.transform;
                    TMPText_VPValue = Russian_TMPText_VPValue;
                    break;
            }
            if (TMPText_VPValue != null)
            {
                TMPText_VPValue.text = m_nVictoryPoints.ToString();
            }
        }
        else
        {
            // Exit arrows hide every flag, symbol and value label.
            VictoryGerman.gameObject.SetActive(false);
            VictoryAmerican.gameObject.SetActive(false);
            VictoryRussian.gameObject.SetActive(false);

            SymbolVictoryGerman.gameObject.SetActive(false);
            SymbolVictoryRussian.gameObject.SetActive(false);
            SymbolVictoryAmerican.gameObject.SetActive(false);

            German_TMPText_VPValue.gameObject.SetActive(false);
            American_TMPText_VPValue.gameObject.SetActive(false);
            Russian_TMPText_VPValue.gameObject.SetActive(false);
        }
        if (!bIsExitArrow)
        {
            CheckSymbolToRotate();
        }
    }

    public void CheckSymbolToRotate() {
        if (m_SymbolToRotate == null)
        {
            print("m_SymbolToRotate null");
        }
    }

    /// <summary>
    /// Grows a set of sectors outward from the setup sector and numbers each sector as it is
    /// reached. Call it with 0 first, then 1, 2 and so on. Only a location owned by the CPU
    /// fraction seeds anything; otherwise the list stays empty and later calls do nothing.
    /// </summary>
    public void SetSecorDistances(int i)
    {
        List< Sector> aSSSectors = new List<Sector>();
        if (i == 0)
        {
            m_aDistanceSectors.Clear();
            if (bIsCPUOccupied())
            {
                m_aDistanceSectors.Add(hSetupHex.Sector);
                hSetupHex.Sector.nVPLSectorDistance = 1;
            }
        }
        else
        {
            // A listed sector still at 0 gets i + 1, and its neighbours still at 0 are queued.
            // Trace: call 0 sets the seed to 1, call 1 only adds the neighbours, and call 2
            // numbers them 3. A sector already numbered, by this or any other location sharing the
            // Sector objects, keeps its number.
            foreach (var s in m_aDistanceSectors)
            {
                if (s.nVPLSectorDistance == 0)
                {
                    s.nVPLSectorDistance = i + 1; //last time
                }
                foreach (var ss in s.aBorderSectors)
                {

                    if (ss.nVPLSectorDistance == 0) {
                        aSSSectors.Add(ss);
                    }
                }
            }
            // Queued neighbours are added once each, even when several listed sectors border them.
            foreach (var ss in aSSSectors)
            {
                if (!m_aDistanceSectors.Contains(ss))
                {
                    m_aDistanceSectors.Add(ss);
                }
            }
        }
    }

    public bool bIsCPUOccupied()
    {
        return m_Fraction == world.getCPUPlayerFraction();
    }


    public void bCloseDefending(){    }


    /// <summary>
    /// Compares the farthest enemy infantry with the farthest own infantry, measured in infantry
    /// movement points to this location. When the enemy value plus 12 exceeds the own value, each
    /// own infantry counter at exactly that farthest distance marks its sector, unless it is a VP
    /// sector, as alerted and linked to this location.
    /// </summary>
    public bool bAlerting() {

        List<Counter> aOppositeCounters  = world.getOppositePlayer(m_Fraction).aCounters;
        List<Counter> aOwnCounters = world.getPlayer(m_Fraction).aCounters;
        nAlertedMPs = 0;
        bAlerted = false;
        int nCounterMPsAway = 0;
        int nFarthestEnemyInfantry = 0;
        int nHighestValueInfantry = 0;
        foreach (Counter c in aOppositeCounters)
        {
            if (c.bIsInfantry)
            {
                nCounterMPsAway = c.actualCounterHex.nMPsAway(Types.MovementType.InfantryType, this);
                if (nCounterMPsAway > nFarthestEnemyInfantry)
                {
                    nFarthestEnemyInfantry = nCounterMPsAway;
                }
            }
        }
        foreach (Counter c in aOwnCounters)
        {
            if (c.bIsInfantry)
            {
                nCounterMPsAway = c.actualCounterHex.nMPsAway(Types.MovementType.InfantryType, this);
                if (nCounterMPsAway > nHighestValueInfantry)
                {
                    nHighestValueInfantry = nCounterMPsAway;
                }
            }
        }

        // Example: enemy farthest 20 and own farthest 30 gives 32 > 30, so it alerts, while own
        // farthest 35 does not. With no infantry on either side, 12 > 0 also returns true.
        if (nFarthestEnemyInfantry+ 12 >nHighestValueInfantry)
        {
            nAlertedMPs = nHighestValueInfantry;
            foreach (Counter c in aOwnCounters)
            {
                if (c.bIsInfantry)
                {
                    Sector sector = c.actualCounterHex.Sector;
                    nCounterMPsAway = c.actualCounterHex.nMPsAway(Types.MovementType.InfantryType, this);

                    if (nCounterMPsAway == nHighestValueInfantry && sector!=null && !sector.bIsVP)
                    {
                        sector.bIsAlerted = true ;
                        sector.AlertedVictoryLocation = this;
                    }
                }
            }
            bAlerted = true;
        }
        return bAlerted;

    }

    /// <summary>
    /// Does nothing in scenario edit. Otherwise it spreads the infantry ring from the setup hex up
    /// to nMaxMPs with the victory-location movement type and hands the result to the ring for this
    /// location, timed by watch.
    /// </summary>
    public void Spread(Ring theInfantryRing, Ring theVehicleRing)
    {
        if (m_bIsScenarioEdit)
        {
            return;
        }
        watch.Start();
        theInfantryRing.SetFraction(m_Fraction);
        theInfantryRing.spreadBig(hSetupHex, nMaxMPs, Types.MovementType.VictoryLocationInfantryMovment, false, false, 0, 0);
        theInfantryRing.SetVictoryPointLocation(this, Types.MovementType.VictoryLocationInfantryMovment);
        watch.Stop();
    }

    /// <summary>
    /// Runs an infantry spread from the setup hex, then takes the path from each other sector's
    /// initial hex to this location and scores the hexes outside its own sector. The best-sorted
    /// hex becomes PrimaryBridgeHex and gives up to 11 bridge sectors, and each path's sector list
    /// decides which sectors lie behind the bridge.
    /// </summary>
    public void GetPathToAllSectors(Ring theInfantryRing, Ring theVehicleRing, List<Sector> aSectors)
    {
        PrimaryBridgeHex = null;
        aPathHex.Clear();
        aPathSectorList.Clear();
        theInfantryRing.SetFraction(m_Fraction);
        theInfantryRing.spreadBig(hSetupHex, nMaxMPs, Types.MovementType.InfantryType, false, false, 0, 0);
        foreach (Sector sToCheck in aSectors)
        {
            // Skips sectors whose initial hex is the setup hex, and the location's own sector.
            if (sToCheck.InitialHex != hSetupHex && (sToCheck!=hSetupHex.Sector)) //Not VPL hex and Not own hex
            {
                // These locals shadow the fields. this.aPathHex below refers to the field.
                List<Hex> aPathHex = new List<Hex>();
                List<Sector> aPathSector = new List<Sector>();
                theInfantryRing.getPathInfantry( sToCheck.InitialHex, hSetupHex);
                int i = 0;
                // The path is reversed before scoring, and i counts only hexes outside the
                // location's own sector.
                theInfantryRing.aHexNodePath.Reverse();
                foreach (RingNode rn in theInfantryRing.aHexNodePath)
                {
                    Hex h = rn.AnchorHex;
                    if (h.Sector != hSetupHex.Sector)
                    {
                        if (!aPathSector.Contains(h.Sector))
                        {
                            aPathSector.Add(h.Sector);
                        }
                        i++;
                        // Scores add up across paths: a hex at step 3 on one path and step 5 on a
                        // later one ends with nCompare 8.
                        if (this.aPathHex.Contains(h))
                        {
                            h.nCompare += i;
                        }
                        else
                        {
                            h.nCompare = i;
                            aPathHex.Add(h);
                        }
                    }
                }
                this.aPathHex.AddRange(aPathHex);
                if (aPathSector.Count > 0) {
                    aPathSectorList.Add(aPathSector);
                }
            }
        }

        // Sorts the field list by Hex's own ordering, and its first hex becomes the primary bridge
        // hex.
        aPathHex.Sort( );

        
        m_aBridgeSector.Clear();
        if (aPathHex.Count > 0)
        {
            int j = 0;
            PrimaryBridgeHex = aPathHex[0];
            aPathHex[0].bIsPrimaryBridgeHex = true; 
            // Walks the sorted hexes and marks each new sector as a bridge, with its first hex
            // marked important. The break once j exceeds 10 caps this at 11 sectors.
            for (int i = 0; i < aPathHex.Count; i++) {
                Sector s = aPathHex[i].Sector;
                if (!m_aBridgeSector.Contains(s)) {
                    j++;
                    s.bBridge = true;
                    aPathHex[i].bIsImportantHex = true;
                    m_aBridgeSector.Add(s);
                    if (j > 10) { break; }
                }
            }
        }
        
        // Along each path's sector order, sectors before the primary bridge sector get true, and
        // that sector and the ones after it get false. Both branches store the current flag, so a
        // sector's final value comes from the last path listing it, and VP sectors are left alone.
        // PrimaryBridgeHex is always set here, because every sector in these lists came from a hex
        // placed in aPathHex.
        foreach (List<Sector> aSectorList in aPathSectorList)
        {
            bool bBehindTheBridge = true;
            foreach (Sector s in aSectorList)
            {
                if (!s.bIsVP)
                {
                    if (s == PrimaryBridgeHex.Sector)
                    {
                        bBehindTheBridge = false;
                    }
                    if (s.bBehindTheBridge && bBehindTheBridge)
                    {
                        s.bBehindTheBridge = bBehindTheBridge;
                    }
                    else
                    {
                        s.bBehindTheBridge = bBehindTheBridge;
                    }
                }
            }
        }


        // The location's own sector always counts as behind the bridge.
        if (hSetupHex.Sector != null)
        {
            hSetupHex.Sector.bBehindTheBridge = true;
        }


    }
    private string sName { get { return m_Fraction.ToString() + " " +m_Nationality.ToString() + " " + m_nVictoryPoints.ToString() + " " + hSetupHex.sName; } }
    /// <summary>
    /// Rebuilds the building hex list and the tank flag for hNewHex. It returns a VictoryLocation
    /// already registered on those hexes, or null.
    /// </summary>
    public VictoryLocation FindOther(HexField hf, Hex hNewHex)
    {
        m_bIsBuilding = false;
        m_bIsTankMovable =  false;
        m_aBuildingHex.Clear();
        VictoryLocation victoryLocation = null;
        string sDebugMassage = "";
        if (hNewHex.bIsBuilding)
        {
            m_bIsBuilding = true;
            m_nBuildingID = hNewHex.Building.ID;
            sDebugMassage = "Building " + m_nBuildingID.ToString();
            //Search whole Map
            List<Hex> l = hf.getAllHex(true);
            // Every hex on the map with the same Building.ID belongs to this location.
            foreach (Hex hTest in l)
            {
                if (hTest.bIsBuilding)
                {
                    if (hTest.Building.ID == m_nBuildingID)
                    {
                        m_aBuildingHex.Add(hTest);
                    }
                }
            }
            //Search factory unit  Downtown 6 x 3 for starter 
            if (hNewHex.Building.bIsFactory)
            {
                // For a factory, the hexes of the linked building roots are merged in without
                // duplicates.
                List<Hex> aFactoryHex = new List<Hex>();
                List<BuildingRoot> aBuildingRoot = new List<BuildingRoot>();
                hNewHex.Building.buildingRoot.FindOtherFactory(aBuildingRoot);

                foreach (BuildingRoot br in aBuildingRoot)
                {
                    br.AddBuildingHex(aFactoryHex);
                }
                if (aFactoryHex.Count > 0)
                {
                    foreach (Hex h in aFactoryHex)
                    {
                        if (!m_aBuildingHex.Contains(h))
                        {
                            m_aBuildingHex.Add(h);
                        }
                    }
                }
            }

            // If several hexes carry a location, the last one in list order is returned.
            foreach (Hex hTest in m_aBuildingHex)
            {
                if (hTest.bHasVictoryPointLocation)
                {
                    victoryLocation = hTest.VictoryLocation;
                }
            }
            if (victoryLocation != null)
            {
                sDebugMassage = sDebugMassage + " Other: " + victoryLocation.hSetupHex.sName;
            }
            else
            {
                sDebugMassage += " No Other ";
            }
            sDebugMassage += Environment.NewLine;
            foreach (Hex hTest in m_aBuildingHex)
            {
                sDebugMassage = sDebugMassage + hTest.sName + "  " + Environment.NewLine;
            }
        }
        else
        {

            // Any of these terrains leaves m_bIsTankMovable false, and every other non-building
            // hex sets it true.
            if (hNewHex.bWoodsOrBuildingOrTrenchOrScrub || hNewHex.terrainType== Types.TerrainType.Debris || hNewHex.terrainType == Types.TerrainType.Marsh || hNewHex.terrainType == Types.TerrainType.WaterObstacle || hNewHex.terrainType == Types.TerrainType.Rock || hNewHex.terrainType == Types.TerrainType.GraveYard)
            {
            }
            else
            {
                m_bIsTankMovable = true;
            }
            if (hNewHex.bHasVictoryPointLocation)
            {
                victoryLocation = hNewHex.VictoryLocation;
            }
        }
        return victoryLocation;
    }

    /// <summary>
    /// True when the location belongs to a fraction other than f and none of its hexes reports
    /// enemy counters for f. Always false for exit arrows, and building hexes are checked only for
    /// buildings.
    /// </summary>
    public bool bIsUnoccupiedEnemyVP(Types.Fraction f)
    {
        if (m_bIsExitArrow)
        {
            return false;
        }
        if (f == m_Fraction)
        { return false; }
        if (hSetupHex.bHasEnemyCounters(f))
        {
            return false;
        }
        if (m_bIsBuilding)
        {
            foreach (Hex hTest in m_aBuildingHex)
            {
                if (hTest.bHasEnemyCounters(f))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Same occupancy test, run against both Axis and Allied and ignoring ownership.
    /// </summary>
    public bool bIsUnoccupiedVP()
    {//enemy  of both players
        if (hSetupHex.bHasEnemyCounters(Types.Fraction.Axis))
        {
            return false;
        }
        if (hSetupHex.bHasEnemyCounters(Types.Fraction.Allied))
        {
            return false;
        }

        if (m_bIsBuilding)
        {
            foreach (Hex hTest in m_aBuildingHex)
            {
                if (hTest.bHasEnemyCounters(Types.Fraction.Axis))
                {
                    return false;
                }
                if (hTest.bHasEnemyCounters(Types.Fraction.Allied))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool bIsOwnVP(Types.Fraction f)
    {
        if (m_Fraction == f)
        { return true; }
        return false;
    }
    /// <summary>
    /// Looks for friendly infantry of f on building hexes other than the two given ones. A
    /// non-building setup hex always gives false.
    /// </summary>
    public bool bHasOtherOwnInfantry(Types.Fraction f, Hex _hNotHex, Hex _actualCounterHex)
    {
        if (hSetupHex.bIsBuilding)
        {
            foreach (Hex hTest in m_aBuildingHex)
            {
                if (hTest != _hNotHex && hTest != _actualCounterHex)
                {
                    if (hTest.bHasFriendlyInfantry(f))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Registers this location on every building hex and on the setup hex, so hex lookups and
    /// FindOther can reach it.
    /// </summary>
    public void SetOnHexes()
    {
        if (m_bIsBuilding)
        {
            foreach (Hex hTest in m_aBuildingHex)
            {
                hTest.VictoryLocation = this;
            }
        }
        hSetupHex.VictoryLocation = this;
    }
    public void GetCPU_AllamoSectors()
    {
    }

    /// <summary>
    /// For buildings only the building hexes are cleared; otherwise the setup hex is.
    /// </summary>
    public void RemoveOnHexes()
    {
        if (m_bIsBuilding)
        {
            foreach (Hex hTest in m_aBuildingHex)
            {
                hTest.VictoryLocation = null;
            }
        }
        else {
            hSetupHex.VictoryLocation = null;
        }
    }

    /// <summary>
    /// Changes the value only. The label keeps its old text until the next nationality change or
    /// countdown.
    /// </summary>
    public void SetValue(int nVPs)
    {
        m_nVictoryPoints = nVPs;
    }

    /// <summary>
    /// The single place where ownership changes. Exit arrows and an unchanged nationality return
    /// early. The front analysis runs after m_Nationality is set but before the switch below
    /// updates m_Fraction.
    /// </summary>
    private void ChangeToNationality(Types.Nationality nat) {
        if (m_bIsExitArrow) {
            return;
        }
            if (nat == Types.Nationality.Undefined)
        {
            Debug.LogWarning("nat== Nationality.Undefined");
        }

        if (m_Nationality != nat) {
            if (m_bDebugVictory) Debug.Log(m_nVictoryPoints.ToString()+" Change Natonality to " + nat.ToString());
        }
        else
        {
            if (m_bDebugVictory) Debug.Log(m_nVictoryPoints.ToString() + "Not Change Natonality to " + nat.ToString());
            return;
        }
        if (m_Nationality== Types.Nationality.Undefined)
        {
            Debug.LogWarning("m_Nationality== Nationality.Undefined");
        }
        m_Nationality = nat;

        if (world.bStarted) {
            world.MapStrategic.silentService.FrontManager.First_Analyse_FrontType();
        }
        // German maps to Axis, and American and Russian map to Allied. An Undefined nationality
        // matches no case and keeps the previous flag, label and fraction.
        switch (m_Nationality) {
            case Types.Nationality.German:
                VictoryGerman.gameObject.SetActive(true);
                VictoryAmerican.gameObject.SetActive(false);
                VictoryRussian.gameObject.SetActive(false);
                m_SymbolToRotate = SymbolVictoryGerman.transform;
                TMPText_VPValue = German_TMPText_VPValue;
                m_Fraction = Types.Fraction.Axis; ;
                break;
            case Types.Nationality.American:
                VictoryGerman.gameObject.SetActive(false);
                VictoryAmerican.gameObject.SetActive(true);
                VictoryRussian.gameObject.SetActive(false);
                m_SymbolToRotate = SymbolVictoryAmerican.transform;
                TMPText_VPValue = American_TMPText_VPValue;
                m_Fraction = Types.Fraction.Allied;
                break;
            case Types.Nationality.Russian:
                VictoryGerman.gameObject.SetActive(false);
                VictoryAmerican.gameObject.SetActive(false);
                VictoryRussian.gameObject.SetActive(true);
                m_SymbolToRotate = SymbolVictoryRussian.transform;
                TMPText_VPValue = Russian_TMPText_VPValue;
                m_Fraction = Types.Fraction.Allied;
                break;
        }
        TMPText_VPValue.text = m_nVictoryPoints.ToString();
        // Reapplies the stored camera facing and size to the symbol just selected.
        RotateToCamera(m_camTransform, m_FlagSize);

        // Once the game has started, the full current value is credited to the new owner's
        // fraction.
        if (world.bStarted)
        {
            world.CountVictoryPoints(hSetupHex, m_Fraction, m_nVictoryPoints, true);
        }
    }

    /// <summary>
    /// True when nothing should change hands: the location is an exit arrow, or the owning fraction
    /// still has counters on the setup hex or any building hex.
    /// </summary>
    private bool NotNeedChange() {//OwnFraction per or on one of the stacked Hexes
        if (m_bIsExitArrow)
        {
            return true;
        }
        if (m_bIsBuilding)
        {
            foreach (Hex s in m_aBuildingHex)
            {
                if (s.bHasFriendlyCounters( m_Fraction))
                {
                    return true;
                }
            }
        }
        else {
            if (hSetupHex.bHasFriendlyCounters(m_Fraction))
            {
                return true;
            }
        }
        return false;
    }
    

    /// <summary>
    /// Called for a moving counter. Returns false for exit arrows, for the owner's own fraction, or
    /// when any checked hex reports enemy counters for the mover. Otherwise it hands the location
    /// to nat and returns true.
    /// </summary>
    public bool CheckControlByMove( Types.Fraction movingCounterFraction, Types.Nationality nat) {
        if (m_bIsExitArrow)
        {
            return false;
        }
        if (nat == Types.Nationality.Undefined)
        {
            Debug.LogWarning("nat== Nationality.Undefined");
        }
        if (movingCounterFraction == m_Fraction)
        {
            return false;
        }  

        if (m_bIsBuilding)
        {
            foreach (Hex h in m_aBuildingHex)
            {
                if (h.bHasEnemyCounters(movingCounterFraction))
                {
                    return false;
                }
            }
        }
        else
        {
            if (hSetupHex.bHasEnemyCounters(movingCounterFraction))
            {
                return false;
            }
        }
        if(m_bDebugVictory)Debug.Log("CheckControlByMove(...) by move"+ world.sPhase);
        ChangeToNationality(nat);
        return true;
    }

    /// <summary>
    /// Phase check: ownership stays while the owner still has counters on the location. Otherwise
    /// the location switches to the opponent's nationality if the opponent has counters on the
    /// setup hex or any building hex.
    /// </summary>
    public bool CheckControlByPhaseSetup() {
        if (NotNeedChange())
        {
            return false;
        }
        if (m_bDebugVictory) Debug.Log("CheckControlByPhaseSetup() " + world.sPhase);
        Types.Fraction fracOpponent = World.getOppositeFraction( m_Fraction);
        //get opponent counters from hex

        bool bIsOpponent = false;
        if (m_bIsBuilding)
        {
            foreach (Hex h in m_aBuildingHex)
            {
                if (h.bHasFriendlyCounters(fracOpponent))
                {
                    bIsOpponent = true;
                }
            }
        }
        else
        {

            if (hSetupHex.bHasFriendlyCounters(fracOpponent))
            {
                bIsOpponent = true;
            }
        }
        if (bIsOpponent)
        {
            ChangeToNationality(world.GetNationality(fracOpponent));
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Hands the location to the winner's nationality unless it already belongs to that fraction or
    /// is an exit arrow.
    /// </summary>
    public void ConvertForVictoryForLastCounter(Types.Fraction VictorFraction) {
        if (m_Fraction != VictorFraction) {
            if (!m_bIsExitArrow) {
                ChangeToNationality(world.GetNationality(VictorFraction));
            }
        }
    }

    /// <summary>
    /// While the starting owner still holds the location, removes 10 points per turn down to 0 and
    /// updates the label, and a captured location stops counting down. Example: 25 becomes 15, then
    /// 5, then 0.
    /// </summary>
    public void CountDownAtEndOfTurn() {
        if (m_bIsExitArrow)
        {
            return;
        }

        ///   bDefend   ///////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////
        if (!m_bDefend)
        {
            if (m_nVictoryPoints > 0)
            {
                if (m_At_Start_Fraction== m_Fraction)
                {
                    m_nVictoryPoints -= 10;
                    if (m_nVictoryPoints < 0)
                    {
                        m_nVictoryPoints = 0;
                    }
                    if (world.bDebugVictory) Debug.Log("Player attacks this VP " + m_nVictoryPoints.ToString());
                    if (TMPText_VPValue != null)
                    {
                        TMPText_VPValue.text = m_nVictoryPoints.ToString();
                    }
                    // In attack mode the countdown bubble always shows 10, even when fewer points
                    // were left.
                    world.CreateVictoryPoint_CountDown_Bubble(hSetupHex, m_Fraction, m_Nationality, 10);
                }
            }
        }
        else {
            if (m_nVictoryPoints > 0)
            {
                if (m_At_Start_Fraction == m_Fraction)
                {
                    // In defend mode the owner is credited with what was actually drained: with 5
                    // points left, nDrained is 5 and the value becomes 0.
                    int nDrained = Math.Min(10, m_nVictoryPoints);
                    m_nVictoryPoints -= 10;
                    if (m_nVictoryPoints < 0)
                    {
                        m_nVictoryPoints = 0;
                    }
                    if (world.bDebugVictory) Debug.Log("Player defends this VP " + m_nVictoryPoints.ToString());
                    if (TMPText_VPValue != null)
                    {
                        TMPText_VPValue.text = m_nVictoryPoints.ToString();
                    }
                    world.CountVictoryPoints(hSetupHex, m_Fraction, nDrained, true);
                }
            }
        }
    }
}
