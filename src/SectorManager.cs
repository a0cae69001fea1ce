/*
 * Splits the map's movable ground hexes into sectors for the CPU side and then classifies those
 * sectors for planning. The constructor runs a fixed pipeline: seed sectors at victory locations
 * and on a two-hex grid, adjust them by cover type, grow them hex by hex, stamp each hex with its
 * owning sector, absorb leftover open ground, link neighbouring sectors and run three analysis
 * passes. Afterwards, GetSituation measures how far enemy-held sectors lie from victory points,
 * and GetHinterland_and_Front marks hinterland, front, adjacent-to-front and central-front sectors
 * from a list of fronts. The remaining methods paint debug crosses on hexes for a view chosen by a
 * cycling counter. Order matters: TestSector reads hex.Sector, so SetSectorsOnHex must run before
 * GatherOpenGround.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Xml.Linq;
using myFunctions;
using static VictoryLocation;



public class SectorManager
{
    /// <summary>
    /// Real-time timestamp written by StartTimer and read by StopTimer. Time.realtimeSinceStartup
    /// is unaffected by Unity's time scale, so the measured span is wall-clock time.
    /// </summary>
    private float fTimeStart;
    private void StartTimer() => fTimeStart = Time.realtimeSinceStartup;

    /// <summary>
    /// Computes the seconds elapsed since the last StartTimer call.
    /// </summary>
    private void StopTimer(string s)
    {
        float time = Time.realtimeSinceStartup;
        float diff = time - fTimeStart;
    }
    
    /// <summary>
    /// Selects the debug view drawn by ShowSector. CycleDebgCross steps it through 0 to 6 and then
    /// wraps back to 0.
    /// </summary>
    private int nShowVersion = 0;
    /// <summary>
    /// Every step of the pipeline rewrites this list: sectors are removed when they end up empty or
    /// flagged for deletion, and Sort reorders it by Sector's own comparison before several
    /// gathering passes.
    /// </summary>
    public List<Sector> aSector = new List<Sector>();


    private World world;
    private SilentService silentService;
    private HexField HexField;
   
    /// <summary>
    /// Copied from the scenario loader and passed into every Sector created in CreateSectors.
    /// </summary>
    private bool bIsPlayerDefendingScenario = false;

    private Types.FightForVictoryMode m_nFightForVictoryMode;
    private List<VictoryLocation> aVictoryLocation; 

    /// <summary>
    /// Both fractions are set in the constructor: enemyFraction receives the human player's
    /// fraction, and m_Fraction receives the value of getCPUPlayerEnemyFraction. Analyse passes
    /// them to each sector in that order, and m_Fraction is also used for hex distances to own
    /// victory locations.
    /// </summary>
    private Types.Fraction enemyFraction = Types.Fraction.Undefined;
    private Types.Fraction m_Fraction = Types.Fraction.Undefined;
    /// <summary>
    /// Largest nInfantryMPsAwayFromNextVP among enemy or disputed sectors, recomputed by
    /// GetSituation; it stays 0 when no sector qualifies.
    /// </summary>
    public int nEnemyDistanceToVP = 0;
    /// <summary>
    /// Reads the front manager's list on every access, so silentService.FrontManager must exist
    /// whenever ShowSector draws battles.
    /// </summary>
    private List<Battle> aBattles { get => silentService.FrontManager.aBattles; }



    /// <summary>
    /// The world-derived fields are filled first because CreateSectors needs aVictoryLocation,
    /// HexField and the defend flag. The build steps that follow depend on each other, so their
    /// order must be kept: sectors must exist before they are adjusted, hexes must be gathered
    /// before they are stamped with sectors, and leftover hexes must be absorbed before border
    /// sectors are linked and analysed.
    /// </summary>
    public SectorManager(World _world, SilentService _silentService)
    {
        world = _world;
        bIsPlayerDefendingScenario = world.ScenarioLoader.bDefend;
        m_nFightForVictoryMode = world.ScenarioLoader.nFightForVictoryMode;
        aVictoryLocation = world.flagSymbols.aVictoryLocation;
        enemyFraction = world.getHumanPlayerFraction();
        m_Fraction = world.getCPUPlayerEnemyFraction();
        silentService = _silentService;
        HexField = world.HexFieldStra;
        CreateSectors();
        AdjustSectors();
        GatherSector_nextHex();
        SetSectorsOnHex();
        GatherOpenGround();
        GetSectorStructure();
        Analyse();
    }

    /// <summary>
    /// Logs the names of victory-point sectors only.
    /// </summary>
    private void ListAllSectors()
    {
        foreach (Sector s in aSector)
        {
            if (s.bIsVP)
            {
                Debug.Log(s.sName);                
            }
        }

    }

    

    /// <summary>
    /// Each of the three passes finishes for every sector before the next pass starts. A later pass
    /// can therefore rely on the earlier one having run on all sectors, including neighbours.
    /// </summary>
    public void Analyse()
    {
        StartTimer();
        foreach (Sector thisSector in aSector)
        {
            thisSector.Analyse_1(enemyFraction, m_Fraction);
        }

        foreach (Sector thisSector in aSector)
        {
            thisSector.Analyse_2();
        }

        foreach (Sector thisSector in aSector)
        {
            thisSector.Analyse_3();
        }


        // Walks the movable ground hexes that no sector owns and that are not border hexes.
        List<Hex> aAllMovableGroundHex = HexField.getAllHex(true);

        foreach (Hex h in aAllMovableGroundHex)
        {
            if (h.Sector == null)
            {

                if (!h.bIsBorder)
                {
                    Types.TerrainType terrType = h.terrainType;                    
                }
               
            }
        }


        StopTimer(world.sPhase);
    }

    /// <summary>
    /// Calls bAlerting on each victory location the CPU occupies. Then, for every sector, it
    /// decides whether the sector lies too far behind the enemy to matter for defending a victory
    /// point.
    /// </summary>
    public void GetSituation()
    {
        foreach (VictoryLocation vpl in aVictoryLocation)
        {
            if (vpl.bIsCPUOccupied())
            {
                vpl.bAlerting();
            }

            Types.Fraction vplFr = vpl.Fraction;
            Types.Fraction cFr = m_Fraction;

            vplFr = vpl.Fraction;
            Types.Fraction eFr = enemyFraction;
        }

        // Reset before the maximum is taken, so a value from an earlier call cannot carry over.
        nEnemyDistanceToVP = 0;
        foreach (Sector s in aSector)
        {
            if (s.bIsEnemy || s.bIsDisputed)
            {
                if (s.nInfantryMPsAwayFromNextVP > nEnemyDistanceToVP)
                {
                    nEnemyDistanceToVP = s.nInfantryMPsAwayFromNextVP;
                }                
            }
        }

        foreach (Sector s in aSector)
        {
            // Any non-VP sector at least 12 MPs closer to its next victory point than the farthest
            // enemy or disputed sector is marked. For example, if that maximum is 30, the
            // threshold is 18: a sector at 18 is flagged and one at 19 is not. Victory-point
            // sectors are never flagged.
            if ((s.nInfantryMPsAwayFromNextVP <= (nEnemyDistanceToVP - 12)) && !s.bIsVP)
            {
                s.bTooFarAwayFromDefendingVP = true;
            }
            else
            {
                s.bTooFarAwayFromDefendingVP = false;
            }

        }

        



    }

    /// <summary>
    /// Classifies sectors relative to the enemy. Hinterland sectors close enough to the nearest
    /// enemy cluster that touch non-hinterland sectors become front sectors. Non-front hinterland
    /// sectors that touch a front sector become adjacent to front. Per enemy cluster, the front
    /// sector with the shortest cluster-to-own-VP route becomes the central front.
    /// </summary>
    public void GetHinterland_and_Front(List<Front> aFronts)
    {
        bool fronts = false;

        foreach (Front f in aFronts)
        {
            // Only an infantry front that is neither crew-only nor MTR counts. If there is none,
            // every sector is switched to tank-scenario handling, marked as front, and the method
            // returns early.
            if (f.bIsInfantryFront && !f.bIsCrewOnlyFront && !f.bIsMTRFront)
            {
                fronts = true;
            }
        }

        if (!fronts)
        {
            foreach (Sector s in aSector)
            {
                s.SetToTankScenario();
                s.bIsFront = true;
            }
            return;
        }
        

        List<Sector> aHinterlandSector;
        List<Sector> aFrontSector;
        List<Sector> aSectorsInFront;

        List<Cluster> aClosestEnemyCluster;


        int nNearestRangeToCluster = Int32.MaxValue;

        aHinterlandSector = new List<Sector>();
        aFrontSector = new List<Sector>();
        aSectorsInFront = new List<Sector>();

        aClosestEnemyCluster = new List<Cluster>();

        // GetHinterland's return value decides which list a sector joins. The nearest range uses
        // only sectors whose bIsHinterland flag is set and whose range is positive, so a range of
        // 0 never becomes the minimum.
        foreach (Sector ss in aSector)
        {
            bool b = ss.GetHinterland();
            if (b)
            {
                aHinterlandSector.Add(ss);
            }
            else
            {
                aFrontSector.Add(ss);
            }
            if (ss.bIsHinterland)
            {
                if (ss.nRangeToEnemyCluster > 0 && ss.nRangeToEnemyCluster < nNearestRangeToCluster)
                {
                    nNearestRangeToCluster = ss.nRangeToEnemyCluster;
                }
            }
        }

        foreach (Sector thisSector in aHinterlandSector)
        {
            // The window is 32 beyond the nearest range. For example, if the nearest hinterland
            // range is 10, only hinterland sectors with a range below 42 can become front sectors.
            if (thisSector.nRangeToEnemyCluster < (nNearestRangeToCluster + 32))
            {
                foreach (Sector bs in thisSector.aBorderSectors)
                {
                    if (!bs.bIsHinterland)
                    {
                        thisSector.bIsFront = true;
                        // A sector is added once for each non-hinterland neighbour, so it can
                        // appear several times. The later loops tolerate repeats because the
                        // cluster list checks Contains and the best-distance test is strict.
                        aSectorsInFront.Add(thisSector);
                    }
                }
            }
        }


        // Collects each distinct enemy cluster that is closest to at least one front sector able
        // to reach its own victory location.
        foreach (Sector thisSector in aSectorsInFront)
        {
            if (thisSector.ClosestEnemyCluster != null)
            {
                if (thisSector.bCanReachOwnVPL)
                {
                    if (!aClosestEnemyCluster.Contains(thisSector.ClosestEnemyCluster))
                    {
                        aClosestEnemyCluster.Add(thisSector.ClosestEnemyCluster);
                    }
                }
            }
        }

        foreach (Sector thisSector in aHinterlandSector)
        {

            if (!thisSector.bIsFront)
            {
                foreach (Sector bs in thisSector.aBorderSectors)
                {
                    if (bs.bIsFront)
                    {
                        thisSector.bIsAdjacentToFront = true;
                    }
                }
            }

        }

        // For each collected cluster, compares the front sectors that have it as their closest
        // cluster. A sector's score is its best hex: the MPs to the closest human cluster plus
        // that hex's MPs to its own victory location. For example, hexes scoring 5+8 and 7+4 give
        // the sector 11. The lowest score wins, and on a tie the first sector in the list is kept.
        foreach (Cluster c in aClosestEnemyCluster)
        {
            int nBestDistance = Int32.MaxValue;
            Sector bestSector = null;

            Cluster cl = null;
            foreach (Sector thisSector in aSectorsInFront)
            {
                if (thisSector.ClosestEnemyCluster == c)
                {
                    int nDistance = Int32.MaxValue;
                    int nisToVP = 0;
                    int nis_to_Cluster = 0;
                    foreach (Hex h in thisSector.aAllHex)
                    {
                        // The cluster reference cl is passed by ref and reused across hexes and
                        // sectors; only the returned MP count is used here.
                        nis_to_Cluster = h.Sector.nGetClosest_Any_Cluster_MPs(ref cl, Types.ReinforcementPointType.Human_Cluster);
                        nisToVP = h.nGetMPs_to_Own_VPL_Absolut(m_Fraction);


                        if (nis_to_Cluster + nisToVP < nDistance)
                        {
                            nDistance = nis_to_Cluster + nisToVP;
                        }

                    }


                    if (nDistance < nBestDistance)
                    {
                        nBestDistance = nDistance;
                        bestSector = thisSector;
                    }
                }
            }

            // Stays null only when no front sector had this cluster, in which case no central
            // front is set for it.
            if (bestSector != null)
            {
                bestSector.bIsCentralFront = true;

            }
        }
    }

    /// <summary>
    /// Lets every sector record its bordering sectors. The constructor runs this after hexes are
    /// stamped and open ground is gathered, so the borders reflect the final hex ownership.
    /// </summary>
    void GetSectorStructure()
    {
        foreach (Sector s in aSector)
        {
            s.GetSectorStructure_AddBorderSectors();
        }

    }

    /// <summary>
    /// Writes each sector onto its hexes as a back-reference. If a hex appears in two sectors'
    /// lists, the later sector in aSector wins.
    /// </summary>
    void SetSectorsOnHex()
    {
        foreach (Sector s in aSector)
        {
            foreach (Hex hh in s.aAllHex)
            {
                hh.Sector = s;
            }
            
        }

    }

    /// <summary>
    /// Returns true while any movable ground hex that is neither blocked nor water still has no
    /// sector.
    /// </summary>
    bool TestSector()
    {
        List<Hex> aAllMovableGroundHex = HexField.getAllHex(true);


        bool b = false;
        int n = 0;
        foreach (Hex thisHex in aAllMovableGroundHex)
        {

            if ((thisHex.terrainType != Types.TerrainType.Blocked) && (thisHex.terrainType != Types.TerrainType.Water) && (thisHex.Sector == null))
            {
                b = true;
                n++;
            }
        }

        
        return b;
    }

    /// <summary>
    /// Hands the hexes still unowned after the first gathering phase to sectors. Power is refreshed
    /// and the list re-sorted first, so sectors claim hexes in the sorted order.
    /// </summary>
    public void GatherOpenGround()
    {
        foreach (Sector s in aSector)
        {
            s.GetPower();
        }
        aSector.Sort();

        // Three unconditional GatherHex_3 rounds, each covering every sector before the next round
        // starts.
        foreach (Sector s in aSector)
        {
            s.GatherHex_3();
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_3();
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_3();
        }

        // Then up to six GatherHex_4 rounds follow, each run only while TestSector still finds an
        // unowned hex. A round that is skipped changes nothing, so the rounds stop at the first
        // check that finds every hex owned.
        if (TestSector())
        {
            foreach (Sector s in aSector)
            {
                s.GatherHex_4();
            }
        }

        if (TestSector())
        {
            foreach (Sector s in aSector)
            {
                s.GatherHex_4();
            }
        }

        if (TestSector())
        {
            foreach (Sector s in aSector)
            {
                s.GatherHex_4();
            }
        }

        if (TestSector())
        {
            foreach (Sector s in aSector)
            {
                s.GatherHex_4();
            }
            if (TestSector())
            {
                foreach (Sector s in aSector)
                {
                    s.GatherHex_4();
                }
                if (TestSector())
                {
                    foreach (Sector s in aSector)
                    {
                        s.GatherHex_4();
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Grows sectors outward from their seeds. Power is computed and the list sorted, then
    /// GatherHex_1 runs with the whole list. After that come cover rounds in the fixed order DRM,
    /// WallHedge, Hindrance, Clear, so higher-cover hexes are claimed before lower ones.
    /// </summary>
    public void GatherSector_nextHex()
    {
        foreach (Sector s in aSector)
        {
            s.GetPower();
        }
        aSector.Sort();
        foreach (Sector s in aSector)
        {
            s.GatherHex_1(aSector);
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.DRM);
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.WallHedge);
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.Hindrance);
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.Clear);
        }

        // Sectors left with no hexes are collected and removed afterwards, because removing from a
        // List during its own foreach throws InvalidOperationException.
        List<Sector> aToDelete = new List<Sector>();
        foreach (Sector s in aSector)
        {
            if (s.aAllHex.Count == 0)
            {
                aToDelete.Add(s);
            }
        }
        if (aToDelete.Count > 0)
        {
            Debug.Log("Delete " + aToDelete.Count.ToString() + "Sectors after Gather");
        }
        foreach (Sector s in aToDelete)
        {
            aSector.Remove(s);
        }

        // A second full set of cover rounds runs on the reduced list, followed by a second removal
        // of sectors that are still empty.
        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.DRM);
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.WallHedge);
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.Hindrance);
        }

        foreach (Sector s in aSector)
        {
            s.GatherHex_2(Types.SectorCoverType.Clear);
        }
        aToDelete.Clear();
        foreach (Sector s in aSector)
        {
            if (s.aAllHex.Count == 0)
            {
                aToDelete.Add(s);
            }
        }
        if (aToDelete.Count > 0)
        {
            // The count is logged only when world.bIsMe is set. Removing a victory-point sector is
            // reported as an error.
            if (world.bIsMe)
                Debug.Log("Delete " + aToDelete.Count.ToString() + "Sectors after Gather");

            foreach (Sector s in aToDelete)
            {
                if (s.bIsVP)
                    Debug.LogError("Delete VP " + aToDelete.Count.ToString() + "Sectors after Gather");
            }
        }

        foreach (Sector s in aToDelete)
        {
            aSector.Remove(s);
        }
    }

    /// <summary>
    /// Reshapes the seed sectors before any hexes are gathered. Victory-location sectors adjust
    /// first, and then cover adjustments run from the highest cover class down to Clear.
    /// </summary>
    public void AdjustSectors()
    {
        List<Sector> aToDelete = new List<Sector>();


        foreach (Sector s in aSector)
        {
            s.FirstAdjust_VPL();
        }

        foreach (Sector s in aSector)
        {
            if (s.InitialHex.bIsNullHex)
            {
                Debug.LogWarning("m_InitialHex bIsNullHex AdjustSectors");
            }
        }


        for (int TYPE = 3; TYPE >= 1; TYPE--) // DRM, WallHedge, Hindrance
        {
            foreach (Sector s in aSector)
            {
                s.FirstAdjust_DRM(aSector, TYPE); // Hex changes cover type to most part in initial Sector 
            }
        }

        foreach (Sector s in aSector)
        {
            s.FirstAdjust_WallHedge(aSector); // Hex changes cover type to most part in initial Sector 
        }

        foreach (Sector s in aSector)
        {
            s.FirstAdjust_Hindrance(aSector); // Hex changes cover type to most part in initial Sector 
        }

        foreach (Sector s in aSector)
        {
            s.FirstAdjust_Clear(aSector); // Hex changes cover type to most part in initial Sector 
        }

        // The parameterless SecondAdjust result is stored in nCompare before the sort. The
        // overload that takes the list then runs in the sorted order.
        foreach (Sector s in aSector)
        {
            s.nCompare = s.SecondAdjust();
        }

        aSector.Sort();
        foreach (Sector s in aSector)
        {
            s.SecondAdjust(aSector);
        }

        // Sectors flagged bToDelete are removed after the loop so that the list is not changed
        // while it is being enumerated.
        foreach (Sector s in aSector)
        {
            if (s.bToDelete)
            {
                aToDelete.Add(s);
            }
        }

        foreach (Sector s in aToDelete)
        {
            aSector.Remove(s);
        }
    }

    /// <summary>
    /// Rebuilds aSector from scratch. Each victory location with a usable setup hex gets a sector
    /// first. Then every ground hex on a two-hex grid seeds another sector, unless it is blocked,
    /// water or a victory-point hex, which already has its own.
    /// </summary>
    public void CreateSectors()
    {
        int nGrid = 2; 

        aSector.Clear();

        
        foreach (VictoryLocation vpl in aVictoryLocation)
        {
            Hex hSetup = vpl.hSetupHex;
            if (hSetup == null)
            {
                Debug.LogWarning("h==null in Create Sectors VPL");
                continue;
            }
            if (hSetup.bIsNullHex)
            {
                Debug.LogWarning("m_InitialHex bIsNullHex CreateSectors VPL");
                continue;
            }
            // For a hall hex, steps down through hDown at most twice, stopping at a missing or
            // null hex, so the sector starts on the lowest available level.
            if (hSetup.bIsHall)
            {
                if (hSetup.hDown != null && !hSetup.hDown.bIsNullHex)
                {
                    hSetup = hSetup.hDown;
                }

                if (hSetup.hDown != null && !hSetup.hDown.bIsNullHex)
                {
                    hSetup = hSetup.hDown;
                }
            }
            if (hSetup.bIsNullHex)
            {
                Debug.LogWarning("m_InitialHex bIsNullHex Sector()");
                continue;
            }
            Sector s = new Sector(hSetup,  bIsPlayerDefendingScenario);
            aSector.Add(s);
        }

        List<Hex> aAllMovableGroundHex = HexField.getAllGroundHex();

        foreach (Hex thishex in aAllMovableGroundHex)
        {
            if (thishex.bIsNullHex)
            {
                Debug.LogWarning("m_InitialHex bIsNullHex getAllGroundHex in CreateSectors");
            }
        }

            foreach (Hex thishex in aAllMovableGroundHex)
        {

            // Seeds only hexes where S-1 and Z-1 are both divisible by nGrid. For example, S=3,
            // Z=5 seeds a sector, while S=4 does not.
            if (((thishex.S - 1) % nGrid == 0) && ((thishex.Z - 1) % nGrid == 0))
            {
                
                if (thishex == null)
                {
                    Debug.LogWarning("h==null in Create Sectors");
                    continue;
                }
                if (thishex.bIsNullHex)
                {
                    Debug.LogWarning("m_InitialHex bIsNullHex CreateSectors");
                    continue;
                }


                if ((thishex.terrainType != Types.TerrainType.Blocked) &&
                (thishex.terrainType != Types.TerrainType.Water) && (!thishex.bHasVictoryPointLocation))
                {

                    Sector newSector = new Sector(thishex, bIsPlayerDefendingScenario);
                    aSector.Add(newSector);

                }

            }
        }
    }

    

    /// <summary>
    /// Writes all sector names as a single log entry.
    /// </summary>
    public void DebugSectors()
    {
        string str = "DebugSectors" + Environment.NewLine;

        foreach (Sector s in aSector)
        {
            str = str + s.sName + Environment.NewLine;
        }

        Debug.Log(str);
    }

    /// <summary>
    /// Advances the view index and redraws. After 6 comes 7, which resets to 0, so the cycle is 0
    /// to 6.
    /// </summary>
    public void CycleDebgCross()
    {
        nShowVersion = nShowVersion + 1;
        if (nShowVersion > 6)
        {
            nShowVersion = 0;
        }
        ShowSector();
    }

    /// <summary>
    /// Draws the debug view selected by nShowVersion. It returns when world.bIsNotMe is set and
    /// logs an error when debug crosses are disabled. Every cross is hidden first, so views never
    /// overlap.
    /// </summary>
    public void ShowSector()
    {
        if (world.bIsNotMe)
        {
            return;
        }
        if (!world.bMakeDebugCross)
        {
            Debug.LogError("bMakeDebugCross is OFF");
            return;
        }

        List<Hex> aAllHex = HexField.getAllHex(true);
        foreach (Hex h in aAllHex)
        {
            if (h.debugCross != null)
            {
                h.debugCross.Hide();
            }
        }
        int nonSectorSum = 0;
        switch (nShowVersion)
        {
            case 0:
                break;
            // Lets each sector show its battles, then logs the number of CPU battles followed by
            // each CPU battle's enemy list.
            case 1:
                {
                    int nCpuBattles = 0;
                    foreach (Sector s in aSector)
                    {
                        s.ShowBattle();

                    }
                    foreach (Battle b in aBattles)
                    {
                        if (b.bCPU)
                        {
                            nCpuBattles++;
                        }
                    }
                    string str = "Show Battle" + Environment.NewLine;

                    str = str + " CPU Battles:" + "(" + nCpuBattles.ToString() + ")" + Environment.NewLine;

                    foreach (Battle b in aBattles)
                    {
                        if (b.bCPU)
                        {
                            str = str + b.sEnemyBattles + Environment.NewLine;
                        }
                    }

                    Debug.Log(str);
                }
                break;

            case 2:
                foreach (Sector s in aSector)
                {
                    s.ShowHinterland();
                }
                Debug.Log("Show Hinterland");
                break;

            case 3:
                foreach (Sector s in aSector)
                {
                    s.ShowAllamo();
                }
                Debug.Log("Show Allamo");
                break;

            case 4:
                foreach (Sector s in aSector)
                {
                    s.ShowEnemies();
                }
                Debug.Log("Show Enemies");
                break;

            case 5:
                foreach (Sector s in aSector)
                {
                    s.ShowCluster();
                }
                Debug.Log("Show Cluster");
                break;
            case 6:
                foreach (Sector s in aSector)
                {
                    s.ShowRainbow();
                }
                Debug.Log("Show Rainbow");
                break;
            case 7:
                break;
            // Applies a per-hex view chosen again by nShowVersion and logs its name. With 8, hexes
            // whose nHumanRachable is positive are shown green.
            default:
                foreach (Hex h in aAllHex)
                {
                    switch (nShowVersion)
                    {
                        case 5:
                            ShowDRM_Open_Hindrance(h);
                            break;
                        case 6:
                            ShowEnemySectors(h);
                            break;

                        case 7:
                            nonSectorSum = nonSectorSum + ShowNoSector(h);
                            break;

                        case 8:
                            if (h.nHumanRachable > 0)
                                h.debugCross.ShowGreen();

                            break;
                    }
                }
                switch (nShowVersion)
                {
                    case 5:
                        Debug.Log("Show DRM_Open_Hindrance");
                        break;
                    case 6:
                        Debug.Log("Show EnemySectors");
                        break;
                    case 7:
                        Debug.Log("Show NoSector");
                        break;

                    case 8:
                        Debug.Log("Show nHumanReachable");
                        break;
                }
                // For the no-sector view, lists each unowned hex that is neither blocked nor
                // water, together with its adjacent movable hexes, or reports that every hex has a
                // sector.
                if (nShowVersion == 7)
                {
                    if (nonSectorSum > 0)
                    {
                        string str = "";
                        foreach (Hex h in aAllHex)
                        {
                            if (h.Sector == null)
                            {
                                if (h.terrainType != Types.TerrainType.Blocked)
                                {
                                    if (h.terrainType != Types.TerrainType.Water)
                                    {
                                        str = str + Environment.NewLine + "__________________" + h.sName + Environment.NewLine;
                                        List<Hex> adjacentHexInList = h.getAdjacentMovableHex();
                                        foreach (Hex adjacentHex in adjacentHexInList)
                                        {
                                            str = str + adjacentHex.sName + Environment.NewLine;
                                        }
                                    }
                                }
                            }
                        }
                        Debug.Log(nonSectorSum.ToString() + " Hex without Sector " + Environment.NewLine + str);
                    }
                    else
                    {
                        Debug.Log(" all Hex have Sector");
                    }
                }



                break;
        }

    }


    /// <summary>
    /// Colours a hex's cross by its sector's cover type; any other cover value stays cyan. Hexes
    /// without a sector are left as ShowSector hid them.
    /// </summary>
    void ShowDRM_Open_Hindrance(Hex h)
    {
        if (h.Sector == null)
        {
            return;
        }
        Color c = Color.cyan;
        switch (h.Sector.SectorCoverType)
        {
            case Types.SectorCoverType.DRM:
                c = Color.red;
                break;
            case Types.SectorCoverType.WallHedge:
                {
                    c = Color.yellow;
                    break;
                }
            case Types.SectorCoverType.Hindrance:
                {
                    c = Color.green;
                    break;
                }
            case Types.SectorCoverType.Clear:
                {
                    c = Color.white;
                    break;
                }
        }

        h.debugCross.Show(c);
    }

    /// <summary>
    /// Colours a hex by its sector's enemy status. Enemy comes first, then disputed, then a
    /// separate brown for enemy neighbours at distance 1, 2 or 3. The cross is shown only when at
    /// least one of the three neighbour counts is positive, so an enemy sector with no counted
    /// neighbours stays hidden.
    /// </summary>
    void ShowEnemySectors( Hex h)
    {
        if (h.Sector == null)
        {

            return;
        }
        Color c = Color.white;
        if (h.Sector.bIsEnemy)
        {
            c = Color.green;
        }
        else if (h.Sector.bIsDisputed)
        {
            c = Color.magenta;
        }
        else if (h.Sector.nEnemyNeighborSector_in_1 > 0)
        {
            c = myFunctions.Functions.HexToColor("854D18"); // Brown
        }
        else if (h.Sector.nEnemyNeighborSector_in_2 > 0)
        {
            c = myFunctions.Functions.HexToColor("A4611F"); // Brown
        }
        else if (h.Sector.nEnemyNeighborSector_in_3 > 0)
        {
            c = myFunctions.Functions.HexToColor("EA9D53"); // Brown
        }

        if ((h.Sector.nEnemyNeighborSector_in_3 + h.Sector.nEnemyNeighborSector_in_2 + h.Sector.nEnemyNeighborSector_in_1) > 0)
        {
            h.debugCross.Show(c);
        }

    }

    /// <summary>
    /// Hides the cross only on hexes that belong to a sector.
    /// </summary>
    void HideSector( Hex h)
    {
        if (h.Sector == null)
        {
            return;
        }

        h.debugCross.Hide();
    }

    /// <summary>
    /// Marks an unowned hex that is neither blocked nor water in red and returns 1, so the caller
    /// can total the gaps; any other hex is hidden and counts 0.
    /// </summary>
    int ShowNoSector(Hex h)
    {

        if (h.Sector == null)
        {
            if (h.terrainType != Types.TerrainType.Blocked)
            {
                if (h.terrainType != Types.TerrainType.Water)
                {
                    h.debugCross.Show(Color.red);
                    return 1;
                }
            }
        }

        h.debugCross.Hide();
        return 0;
    }

}
