/*
 * Sorts one player's counters into fronts, groups the fronts into clusters and the clusters into
 * battles, then ranks fronts and records the results in the map's sectors. CreateFronts builds the
 * fronts first. StartCreateClusters and repeated calls to CreateClusters then build the clusters,
 * at most one per call, until CreateClusters returns true. GetClusterInformation and CreateBattles
 * read aCluster after that, and First_Analyse_FrontType reads aBattles. The counter work lists,
 * the front-range list and the clustering progress are fields shared between these calls.
 * CreateOneFront, CreateAdditonalFronts and CreateFrontForReinforcements add fronts afterwards,
 * the last one hooking them into the nearest existing cluster.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using myFunctions;

/// <summary>
/// Owns the fronts, clusters and battles of one player; the enemy player's manager is passed into
/// CreateClusters and read for its center hex and BPV.
/// </summary>
public class FrontManager
{
    private gamePlayer m_GamePlayer;
    private Hex m_CenterHex;
    private World world;
    /// <summary>
    /// Set in the constructor from the player's bHuman flag; it decides whether mortar fronts are
    /// built, which reinforcement point type battle distances use and whether cluster analysis
    /// runs.
    /// </summary>
    bool bCPU = true;
    /// <summary>
    /// Stored when a clustering pass starts in CreateClusters; stays null until then, and
    /// AddtoClosestCluster and GetClusterInformation check for that.
    /// </summary>
    FrontManager m_EnemyFrontManager;
    /// <summary>
    /// Direction from this player's center hex to the enemy's center hex, recomputed in
    /// AddtoClosestCluster and GetClusterInformation; undefined until one of them runs with an
    /// enemy manager.
    /// </summary>
    Types.VehicleDirection MainEnemyDirection = Types.VehicleDirection.undefined;

    /// <summary>
    /// Forced off in the constructor when world.bIsNotMe is set.
    /// </summary>
    public bool bDebugFrontManager = false;

    public List<Front> aFronts = new List<Front>();
    public List<Cluster> aCluster = new List<Cluster>();
    public List<Battle> aBattles = new List<Battle>();

    /// <summary>
    /// Work lists that CreateFronts and CreateFrontForReinforcements clear and refill;
    /// gatherInfantry and gatherVehicles take counters out of them.
    /// </summary>
    List<Counter> aInfantryToMoveToFronts = new List<Counter> ();
    List<Counter> aVehicleToMoveToFronts = new List<Counter> ();
    List<Counter> aInfantryWithMTRToMoveToFronts = new List<Counter> ();

    /// <summary>
    /// Score tiers for SortFronts: each is ten times the next, so a front's type and situation
    /// outweigh the distance terms added later.
    /// </summary>
    const int One______Billion = 1000000000;
    const int Hundred__Millons = 100000000;
    const int Ten______Millons = 10000000;
    const int One_______Millon = 1000000;
    const int Hundred_Thousand = 100000;
    const int Ten_____Thousand = 10000;

    /// <summary>
    /// Largest infantry movement-point cost between two cluster centers for CreateBattles to put
    /// them in one battle; a cost of 0 or less does not count as near.
    /// </summary>
    const int nMaxDistanceToNextCluster = 12;

    /// <summary>
    /// Debug text: the title and front count, then for each front its done state, nCompare, 1-based
    /// position and name.
    /// </summary>
    public string TestFronts ( string sTitel )
    {
        string s = sTitel + " " + aFronts.Count.ToString () + System.Environment.NewLine;
        int Number = 0;
        foreach( Front f in aFronts )
        {
            Number ++;
            if (f.bDone == true) 
            {
                s += "Done " + System.Environment.NewLine;
            }
            else
            {
                s += "Not Done " + System.Environment.NewLine;
            }
            s += "(nCompare " +  f.nCompare.ToString () + ")  Number " + Number.ToString () + System.Environment.NewLine + f.sName + System.Environment.NewLine;
        }

        return s;
    }

    /// <summary>
    /// Gives each open front a score in nCompare and sorts aFronts with Front's own comparison;
    /// done fronts keep 0.
    /// </summary>
    public void SortFronts ()
    {
        foreach( Front f in aFronts )
        {
            f.nCompare = 0;
            if ( f.bDone == true )
            {
                continue;
            }
            // Only logs; a front with none of the four type flags still goes through the scoring
            // below and only gains from the branches that test other flags.
            if ( ! f.bIsTankFront && ! f.bIsInfantryFront && ! f.bIsGunFront && ! f.bIsMTRFront )
            {
                Debug.Log ( "Front not qualified " + f.sName );
            }
            // Situation tier: attacking or preparing to attack ranks gun and mortar fronts
            // highest, then tanks, then infantry; longer fire range lowers the score by 10 per
            // hex.
            if ( f.bIsAttacking || f.bIsPrepareAttacking )
            {
                if ( ( f.bIsGunFront ) || ( f.bIsMTRFront ) )
                {
                    f.nCompare += Hundred__Millons;
                    f.nCompare -= f.nFireRange * 10;
                }
                if ( f.bIsTankFront )
                {
                    f.nCompare += Ten______Millons;
                    f.nCompare -= f.nFireRange * 10;
                }
                if ( f.bIsInfantryFront )
                {
                    f.nCompare += Hundred_Thousand;
                }
            }
            else
            if ( f.bIsDrawFire )
            {
                if ( f.bIsInfantryFront )
                {
                    f.nCompare += One_______Millon;
                }
                if ( f.bIsTankFront )
                {
                    f.nCompare += One_______Millon + Hundred_Thousand * 5;
                    f.nCompare -= f.nFireRange * 10;
                }
            }
            else
            if ( f.bIsDefending )
            {
                if ( ( f.bIsGunFront ) || ( f.bIsMTRFront ) )
                {
                    f.nCompare += Hundred__Millons;
                    f.nCompare -= f.nFireRange * 10;
                }
                if ( f.bIsInfantryFront )
                {
                    f.nCompare += Ten______Millons;
                }
                if ( f.bIsTankFront )
                {
                    f.nCompare += One_______Millon;
                    f.nCompare -= f.nFireRange * 10;
                }
            }
            // Proximity term: the closer the front is to the nearest enemy cluster's center, the
            // more it adds. Example: an attacking tank front with fire range 12 and the enemy
            // center 4 hexes away scores 10,000,000 − 120 + 1,000 − 4 = 10,000,876.
            if ( f.bIsInfantryFront )
            {
                if ( f.bIsAttacking || f.bIsDrawFire )
                {
                    if ( f.Cluster != null && f.Cluster.closestEnemyCluster != null )
                    {
                        f.nCompare += Ten_____Thousand - f.ClosestRangeToHex ( f.Cluster.closestEnemyCluster.CenterHex );
                    }
                    else
                    {
                        // Without a known enemy cluster, attacking or draw-fire infantry fall back
                        // to 10,000 − 500 = 9,500, as if the enemy were 500 hexes away.
                        f.nCompare += Ten_____Thousand - Ten_____Thousand/20;
                    }
                }
                else
                {
                    if ( f.Cluster != null && f.Cluster.closestEnemyCluster != null )
                    {
                        f.nCompare += Ten_____Thousand/10 - f.ClosestRangeToHex ( f.Cluster.closestEnemyCluster.CenterHex );
                    }
                    else
                    {
                        // Same fallback for other infantry: 1,000 − 500 = 500.
                        f.nCompare += Ten_____Thousand/10 - Ten_____Thousand/20;
                    }
                }
            }
            if ( f.bIsTankFront )
            {
                // A tank front deep in the hinterland, in a sector that is neither front nor next
                // to one, scores by the movement points to the closest reinforcement point of its
                // hex instead of by enemy range.
                if ( f.CenterHex.Sector.bIsHinterland && ! f.CenterHex.Sector.bIsFront && ! f.CenterHex.Sector.bIsAdjacentToFront )
                {
                    f.nCompare += f.CenterHex.nGetClosestRFP_MPs_Tank ();
                }
                else
                if ( f.Cluster != null && f.Cluster.closestEnemyCluster != null )
                {
                    f.nCompare += Ten_____Thousand/10 - f.ClosestRangeToHex ( f.Cluster.closestEnemyCluster.CenterHex );
                }
                else
                {
                    f.nCompare += Ten_____Thousand/20;
                }
            }
        }
        aFronts.Sort ();
    }

    /// <summary>
    /// Ends in a space so it can be joined straight into the debug strings.
    /// </summary>
    public string sPlayerType 
    {
        get
        {
            if (m_GamePlayer.bCPU)
            {
                return "CPU ";
            }
            return "Human ";
        }
    }

    public Types.Fraction Fraction {
        get {
            return m_GamePlayer.Fraction;
        }
    }

    public Hex CenterHex {
        get {
            return m_CenterHex;
        }
    }

	/// <summary>
	/// bCPU is taken from the player's bHuman flag, while sPlayerType reads the player's bCPU flag.
	/// </summary>
	public FrontManager (gamePlayer _player, World _world )
    {
        m_GamePlayer = _player;
        world = _world;

        if (m_GamePlayer.bHuman) {
            bCPU = false;
        }
        else
        {
            bCPU = true;
        }

        if ( world.bIsNotMe ) 
        {
            bDebugFrontManager = false;
        }
    }

    /// <summary>
    /// Rebuilds all fronts from scratch from the current counters, using the world phase to reset
    /// each mortar-carrying counter's hunter.
    /// </summary>
    public void CreateFronts()
    {
        aFronts.Clear ();

        aInfantryWithMTRToMoveToFronts.Clear ();

        aInfantryToMoveToFronts.Clear ();

        aVehicleToMoveToFronts.Clear ();

        // Exactly one of these is true in the prep-movement, advance or defensive-fire phase, and
        // none in any other phase.
        bool bPrepFire = world.Phase == Types.Phase.PrepMovementPhase;
        bool bAttacking = world.Phase == Types.Phase.AdvancePhase;
        bool bDefending = world.Phase == Types.Phase.DefensiveFirePhase;

        // Only a CPU player gets separate mortar fronts; for a human player the mortar list stays
        // empty and such infantry join ordinary infantry fronts below.
        if ( bCPU )
        {
            foreach (Counter c in m_GamePlayer.aCounters)
            {
                if (c.bIsInfantry && c.bHasMTR && ( c.pInfantry.bMTR_notMalfunctioned() ) )
                {

                    // Resetting the hunter first sets bCanPrepFire for the current phase, which
                    // decides whether the counter gets a mortar front at all.
                    c.Hunter.Reset ( bAttacking, bDefending, bPrepFire );

                    if ( c.Hunter.bCanPrepFire == false ) 
                    {
                        continue;
                    }
                    if ( c.actualCounterHex == null || c.actualCounterHex.Sector == null )
                    {
                        continue;
                    }

                    aInfantryWithMTRToMoveToFronts.Add ( c );
                }
            }
        }

        foreach (Counter c in m_GamePlayer.aCounters)
        {
            // Tested before infantry, so an infantry counter manning a gun goes into the vehicle
            // list and forms vehicle fronts; counters without a hex or sector are left out
            // everywhere.
            if ( c.bIsVehicle || c.bIsManningGun ) 
            {
                if ( c.actualCounterHex == null || c.actualCounterHex.Sector == null )
                {
                    continue;
                }

                aVehicleToMoveToFronts.Add ( c );
            }
            else
            {
                // The Contains check keeps a counter already chosen for its own mortar front out
                // of the infantry fronts.
                if ( c.bIsInfantry && ! aInfantryWithMTRToMoveToFronts.Contains ( c ) ) 
                {
                    if ( c.actualCounterHex == null || c.actualCounterHex.Sector == null )
                    {
                        continue;
                    }

                    aInfantryToMoveToFronts.Add ( c );
                }
            }
        }


        // Each pass seeds a front at the hex of the first remaining vehicle and lets
        // gatherVehicles pull counters out of the list; the loop ends only once it has taken the
        // seed and everything else.
        while ( aVehicleToMoveToFronts.Count > 0 )
        {
            Counter first = aVehicleToMoveToFronts[0];
            Front f = new Front ( world, m_GamePlayer.Fraction, first.actualCounterHex );
        
            // aFronts.Count is passed as the ID because it is the index the front gets in the Add
            // on the next line.
            f.gatherVehicles ( first, aVehicleToMoveToFronts, aFronts.Count );
            aFronts.Add ( f );
        }



        while ( aInfantryToMoveToFronts.Count > 0 )
        {
            Counter first = aInfantryToMoveToFronts[0];
            Front f = new Front ( world, m_GamePlayer.Fraction, first.actualCounterHex );
        
            f.gatherInfantry ( first, aInfantryToMoveToFronts, aFronts.Count );
            aFronts.Add ( f );
        }

        // Each mortar counter gets a front of its own; CreateOneFront appends it to aFronts.
        foreach (Counter c in aInfantryWithMTRToMoveToFronts)
        {
            Front f = CreateOneFront ( c );
            f.bIsMTRFront = true;
        }

        // Mortar fronts skip QualifyForCluster and are only marked with bIsMTRFront.
        foreach (Front f in aFronts)
        {
            if ( ! f.bIsMTRFront )
            {
                f.QualifyForCluster ();
            }
        }
    }

    /// <summary>
    /// Splits weak infantry out of attacking fronts: a plain infantry hunter with no leader, mortar
    /// or gun, in a hex with fewer than 3 unbroken friendly multi-man counters, gets its own front.
    /// </summary>
    public void CreateAdditonalFronts()
    {
        // Candidates are collected first and split afterwards, so aFronts, which CreateOneFront
        // appends to, is not changed while it is being enumerated.
        List<Counter> aExcludedInfantry = new List<Counter> ();

        foreach (Front f in aFronts)
        {
            if ( f.aHunter.Count > 1 && f.bIsAttacking )
            {
                foreach (Hunter h in f.aHunter)
                {
                    if ( h.bIsInfantry 
                        && ! h.theCounter.bIsManningGun 
                        && ! h.bIsLeader 
                        && ! h.bHasMTR
                        && ! h.actualCounterHex.bHasFriendlyLeader ( Fraction, h.theCounter )
                        && h.actualCounterHex.nUnBrokenMMCs ( Fraction ) < 3
                        )
                    {
                        aExcludedInfantry.Add ( h.theCounter );
                    }
                }
            }
        }

        List<Front> aNewFronts = new List<Front> ();
        aNewFronts.Clear ();

        foreach (Counter c in aExcludedInfantry)
        {
            Front f = CreateOneFront ( c );

            f.Reset ();
            f.QualifyForCluster ();
            aNewFronts.Add ( f );
        }
    }

    /// <summary>
    /// Moves one counter into a new single-counter front: it leaves any old front, becomes the
    /// front's only hunter and its center, and gets the next index in aFronts as ID.
    /// </summary>
    public Front CreateOneFront ( Counter c )
    {
        if ( c.Hunter.Front != null )
        {
            // Detaching first keeps the counter from being listed in two fronts.
            c.Hunter.Front.RemoveCounterFromFront ( c );
        }

        Front f = new Front ( world, m_GamePlayer.Fraction, c.actualCounterHex );

        f.aHunter.Add ( c.Hunter );
        f.CenterCounter = c;
        f.nID = aFronts.Count;
        aFronts.Add ( f );
        c.Hunter.Front = f;
        c.Hunter.nFrontID = f.nID;

        return f;
    }
    
    /// <summary>
    /// Builds fronts for the counters standing on one hex and joins them to the cluster whose
    /// center is nearest that hex; aCluster should already be filled.
    /// </summary>
    public void CreateFrontForReinforcements ( Hex h )
    {
        aInfantryToMoveToFronts.Clear ();

        aVehicleToMoveToFronts.Clear ();

        {
            // Only counters exactly on h are taken, split into vehicles or gun crews and other
            // infantry as in CreateFronts.
            foreach ( Counter c in m_GamePlayer.aCounters )
            {
                if ( c.actualCounterHex == h )
                {
                    if ( c.bIsVehicle || c.bIsManningGun ) 
                    {
                        if ( c.actualCounterHex == null || c.actualCounterHex.Sector == null )
                        {
                            continue;
                        }

                        aVehicleToMoveToFronts.Add ( c );
                    }
                    else
                    {
                        if ( c.bIsInfantry )                        
                        {
                            if ( c.actualCounterHex == null || c.actualCounterHex.Sector == null )
                            {
                                continue;
                            }

                            aInfantryToMoveToFronts.Add ( c );
                        }
                    }
                }
            }

            // At most one vehicle front and one infantry front are built here; counters that
            // gatherVehicles or gatherInfantry leave behind stay in the lists until the next
            // clear.
            if ( aVehicleToMoveToFronts.Count > 0 )
            {
                Counter first = aVehicleToMoveToFronts[0];
                Front f = new Front ( world, m_GamePlayer.Fraction, first.actualCounterHex );

                f.gatherVehicles ( first, aVehicleToMoveToFronts, aFronts.Count );
                aFronts.Add ( f );

                f.Reset ();
                AddtoClosestCluster ( f, h );

                // If no cluster exists the front stays unclustered, keeps no front type from a
                // cluster and only gets GetSituation.
                if ( f.Cluster == null )
                {
                    Debug.Log ( "Cluster =null in " + f.sName );
                }
                else
                {
                    if ( f.Cluster.closestEnemyCluster == null )
                    {
                        Debug.Log ( "closestEnemyCluster =null in " + f.sName );
                    }

                    f.QualifyForCluster ();
                    f.SetFrontType ( f.Cluster.FrontType );
                }
                f.GetSituation ();
            }



            if ( aInfantryToMoveToFronts.Count > 0 )
            {
                Counter first = aInfantryToMoveToFronts[0];
                Front f = new Front ( world, m_GamePlayer.Fraction, first.actualCounterHex );

                f.gatherInfantry ( first, aInfantryToMoveToFronts, aFronts.Count );
                aFronts.Add ( f );

                f.Reset ();
                AddtoClosestCluster ( f, h );
                if ( f.Cluster != null )
                {
                    f.QualifyForCluster ();
                    f.SetFrontType ( f.Cluster.FrontType );
                }
                f.GetSituation ();
            }
        }
    }

    /// <summary>
    /// One entry per front, holding that front's ranges to the other fronts of the current list;
    /// rebuilt by CreateFrontRangeList.
    /// </summary>
    List<FrontRangeList> aFrontRangeList = new List<FrontRangeList> ();

    /// <summary>
    /// Fills aFrontRangeList with every front's range to every other front in the list, so n fronts
    /// cost n × (n − 1) range lookups.
    /// </summary>
    void CreateFrontRangeList ( List<Front> _aFrontsToMoveToSector )
    {
        aFrontRangeList.Clear ();
        foreach (Front f in _aFrontsToMoveToSector)
        {
            FrontRangeList f2f = new FrontRangeList ( f );
            aFrontRangeList.Add ( f2f );
        }

        foreach ( FrontRangeList f2f in aFrontRangeList )
        {
            foreach (Front f1 in _aFrontsToMoveToSector)
            {
                if ( f2f.fromFront != f1 )
                {
                    f2f.GetRangeTo ( f1 );
                }
            }
        }
    }

    /// <summary>
    /// Picks the front whose cumulative range to the listed fronts, as getCummulatedRange works it
    /// out, is smallest; on a tie the earlier front wins because the test is strict, and an empty
    /// list gives null.
    /// </summary>
    Front GetCenterFront ( List<Front> _aFrontsToMoveToSector )
    {
        int nCummulatedRange = int.MaxValue;

        foreach ( FrontRangeList f2f in aFrontRangeList )
        {
            f2f.getCummulatedRange ( _aFrontsToMoveToSector );
        }

        Front f = null;

        foreach ( FrontRangeList f2f in aFrontRangeList )
        {
            if ( f2f.nCummulatedRange < nCummulatedRange )
            {
                nCummulatedRange = f2f.nCummulatedRange;
                f = f2f.fromFront;
            }
        }

        return f;
    }


    /// <summary>
    /// The reinforcement point of the cluster built last; the next CreateClusters call spends its
    /// turn calling SetClusterPointVehicle on it.
    /// </summary>
    ReinForcementsPoint ClusterReinForcementsPoint = null;
    bool bClusterCreated = false;

    /// <summary>
    /// Fronts not yet assigned to a cluster; it persists between CreateClusters calls so clustering
    /// can be spread over several calls.
    /// </summary>
    List<Front> aFrontsToMoveToSector = new List<Front> ();

    /// <summary>
    /// Frame countdown for CreateClusters. With nMAxWaitFrames at 1 the decrement reaches 0 and
    /// every call does work; with 3, two of every three calls would return false at once.
    /// </summary>
    int nFrames = nMAxWaitFrames;
    const int nMAxWaitFrames = 1;

    /// <summary>
    /// Must be called before each clustering pass, because CreateClusters returns true immediately
    /// while bClusterCreated is set.
    /// </summary>
    public void StartCreateClusters ()
    {
        bClusterCreated = false;
        ClusterReinForcementsPoint = null;
    }

    /// <summary>
    /// Builds every cluster in one loop; around each center front it gathers the fronts whose
    /// sector borders the center front's sector.
    /// </summary>
    public void CreateClusters_old ( FrontManager _EnemyFrontManager )
    {
        if ( aFronts.Count == 0 )
        {
            Debug.Log ( "zero Fronts in CreateClusters" );
            return ;
        }

        m_EnemyFrontManager = _EnemyFrontManager;
        m_CenterHex = Functions.GetCenterCounterHex ( m_GamePlayer.aCounters );

        List<Front> aFrontsToMoveToSector = new List<Front> ();

        aFrontsToMoveToSector.AddRange ( aFronts );

        List<Front> aFrontsToCluster = new List<Front> ();
        aCluster.Clear ();

        while ( aFrontsToMoveToSector.Count > 0 )
        {
            CreateFrontRangeList ( aFrontsToMoveToSector );
            Front CenterFront = GetCenterFront ( aFrontsToMoveToSector );

            aFrontsToCluster.Clear ();
            aFrontsToCluster.Add ( CenterFront );

            foreach (Front f in aFrontsToMoveToSector)
            {
                if ( f != CenterFront )
                {
                    foreach ( Sector s in f.Sector.aBorderSectors )
                    {
                        if ( CenterFront.Sector == s)
                        {
                            aFrontsToCluster.Add ( f );
                        }
                    }
                }
            }

            foreach ( Front f in aFrontsToCluster )
            {
                aFrontsToMoveToSector.Remove ( f );
            }

            Cluster c = new Cluster ( aFrontsToCluster, aCluster.Count, m_EnemyFrontManager, this, m_GamePlayer );
            aCluster.Add ( c );
        }
    }

    /// <summary>
    /// Does one step of clustering per call and returns true once all fronts are in clusters.
    /// Example with two clusters: call 1 builds cluster 0 and returns false, call 2 sets cluster
    /// 0's reinforcement point and returns false, call 3 builds cluster 1, empties the list and
    /// returns true.
    /// </summary>
    public bool CreateClusters ( FrontManager _EnemyFrontManager )
    {
        nFrames --;
        if ( nFrames > 0 )
        {
            return false;
        }
        nFrames = nMAxWaitFrames;

        if ( ClusterReinForcementsPoint != null )
        {
            ClusterReinForcementsPoint.SetClusterPointVehicle ();
            ClusterReinForcementsPoint = null;
            return false;
        }
        // With no fronts the pass finishes at once with no clusters.
        if ( aFronts.Count == 0 && ! bClusterCreated )
        {
            if ( bCPU )
            {
                if ( world.bIsNotMe )
                {
                    Debug.Log ( "zero Fronts in CreateClusters CPU" );
                }
            }
            else
            {
                if ( world.bIsNotMe )
                {
                    Debug.Log ( "zero Fronts in CreateClusters Player" );
                }
            }

            bClusterCreated = true;
            return true ;
        }

        if ( bClusterCreated )
        {
            return true;
        }

        // First productive call of a pass: record the enemy manager and center hex, queue every
        // front and drop the old clusters.
        if ( aFrontsToMoveToSector.Count == 0 && ! bClusterCreated )
        {
            m_EnemyFrontManager = _EnemyFrontManager;
            m_CenterHex = Functions.GetCenterCounterHex ( m_GamePlayer.aCounters );


            aFrontsToMoveToSector.AddRange ( aFronts );

            aCluster.Clear ();
        }

        List<Front> aFrontsToCluster = new List<Front> ();

        if ( aFrontsToMoveToSector.Count > 0 )
        {
            CreateFrontRangeList ( aFrontsToMoveToSector );
            Front CenterFront = GetCenterFront ( aFrontsToMoveToSector );

            aFrontsToCluster.Clear ();
            aFrontsToCluster.Add ( CenterFront );

            foreach (Front f in aFrontsToMoveToSector)
            {
                if ( f != CenterFront )
                {
                    // A front joins when its sector lists the center front's sector as a border;
                    // the break adds it at most once.
                    foreach ( Sector s in f.Sector.aBorderSectors )
                    {
                        if ( CenterFront.Sector == s)
                        {
                            aFrontsToCluster.Add ( f );
                            break;
                        }
                    }
                }
            }

            foreach ( Front f in aFrontsToCluster )
            {
                aFrontsToMoveToSector.Remove ( f );
            }

            // The cluster's ID is its index in aCluster, taken before the Add.
            Cluster c = new Cluster ( aFrontsToCluster, aCluster.Count, m_EnemyFrontManager, this, m_GamePlayer );
            ClusterReinForcementsPoint = c.ReinForcementsPoint;
            aCluster.Add ( c );

            if ( aFrontsToMoveToSector.Count == 0 )
            {
                bClusterCreated = true;
                return true;
            }
            return false;
        }

        bClusterCreated = true;

        return true;
   }

    public int nBPV 
    {
        get
        {
            int BPV = 0;

            foreach (Cluster c in aCluster )
            {
                BPV += c.nBPV;
            }

            return BPV;
        }
    }


    /// <summary>
    /// Adds a front to the cluster whose center hex is nearest h, with ties going to the first such
    /// cluster, then refreshes that cluster's information and its closest enemy cluster.
    /// </summary>
    void AddtoClosestCluster ( Front f, Hex h )
    {
        // Only logs; the loop below then finds no cluster and the second log fires as well.
        if ( aCluster.Count == 0 )
        {
            Debug.Log ( "No Cluster in aCluster" );
        }

        int distanceToCenter = Int32.MaxValue;
        Cluster InClusterC = null;

        foreach (Cluster C in aCluster)
        {
            int dist = Functions.hexDistance (h, C.CenterHex );
            if ( dist < distanceToCenter )
            {
                distanceToCenter = dist;
                InClusterC = C;
            }
        }

        if ( InClusterC != null )
        {
            f.SetCluster ( InClusterC );
            InClusterC.aFronts.Add (f);

            InClusterC.GetClusterInformation ();
            InClusterC.GetClosestEnemyCluster ();

            if ( m_EnemyFrontManager != null )
            {
                MainEnemyDirection = Functions.GetVehicleDirection ( m_CenterHex, m_EnemyFrontManager.CenterHex );
            }
        }
        else
        {
            Debug.Log ( "No Cluster in Add to cluster" );
        }
    }

    /// <summary>
    /// Refreshes every cluster, stores its range to the nearest enemy cluster in nCompare and
    /// orders aCluster by it; the Reverse turns around the order given by Cluster's comparison.
    /// </summary>
    public void GetClusterInformation()
    {
        int nrangeToEnemy = 0;

        foreach (Cluster C in aCluster)
        {
            C.GetClusterInformation ();
            nrangeToEnemy = C.GetClosestEnemyCluster ();
            C.nCompare = nrangeToEnemy;
        }

        aCluster.Sort ();
        aCluster.Reverse ();

        // The direction and the debug output need both this manager's and the enemy's center hex,
        // so they are skipped before an enemy manager is known.
        if ( m_EnemyFrontManager != null && m_EnemyFrontManager.CenterHex != null )
        {
            MainEnemyDirection = Functions.GetVehicleDirection ( m_CenterHex, m_EnemyFrontManager.CenterHex );

            if ( bDebugFrontManager )
            {
                string debugString = "Front Manager " + sPlayerType + "BPV: " + nBPV.ToString() + " Clusters: " + aCluster.Count.ToString() + " " + m_EnemyFrontManager.sPlayerType + "Enemy BPV: " + m_EnemyFrontManager.nBPV.ToString() + System.Environment.NewLine + MainEnemyDirection.ToString () + System.Environment.NewLine;
                foreach (Cluster C in aCluster)
                {
                    debugString += C.sName + System.Environment.NewLine;
                }
                Debug.Log ( debugString );
            }
        }
    }

    /// <summary>
    /// Groups clusters into battles: clusters whose centers are within nMaxDistanceToNextCluster
    /// infantry movement points of each other end up in one battle, the others in battles of their
    /// own.
    /// </summary>
    public void CreateBattles()
    {
        int distanceBattle = 0;

        // Clusters are ordered by their range to the closest friendly cluster, with the same
        // sort-then-reverse as GetClusterInformation.
        foreach (Cluster c in aCluster)
        {
            c.nCompare = c.nRangeToClosestFriendlyCluster;
        }

        aCluster.Sort ();
        aCluster.Reverse ();

        aBattles.Clear ();

        distanceBattle = 0;

        if ( aCluster.Count == 1 )
        {
            Battle b = new Battle (world, aBattles, bCPU);
            aBattles.Add ( b );
            b.AddCluster ( aCluster[0] );
        }
        else
        {

            foreach (Cluster c1 in aCluster)
            {
                // Every ordered pair is visited, so each pair is checked once from each side.
                // Example: c1 and c2 are 8 apart and c3 is 20 from both; (c1, c2) opens battle A
                // with both, and (c3, c1) finds c3 in no battle and opens battle B for it alone.
                foreach ( Cluster c2 in aCluster )
                {
                    if ( c1 != c2 )
                    {
                        if ( bCPU )
                        {
                            distanceBattle = c1.CenterHex.nGetCluster_MPs_Infantry ( c2, Types.ReinforcementPointType.AI_Cluster );

                        }
                        else
                        {
                            distanceBattle = c1.CenterHex.nGetCluster_MPs_Infantry ( c2, Types.ReinforcementPointType.Human_Cluster );
                        }
                        // A cost of 0 is treated like a far cluster, so c1 only gets a battle of
                        // its own if it has none.
                        if ( distanceBattle > 0 && distanceBattle <= nMaxDistanceToNextCluster )
                        {

                            bool bAddedToBattle = false;
                            // A cluster that already has a battle is not taken by another one
                            // (Battle.AddCluster), so when c1 and c2 already sit in different
                            // battles, c2's battle is merged into c1's after this loop.
                            foreach (Battle b in aBattles)
                            {
                                if ( b.bHasCluster ( c1 ) && !b.bHasCluster ( c2 ) )
                                {
                                    b.AddCluster ( c2 );
                                    bAddedToBattle = true;
                                }
                                else
                                if ( !b.bHasCluster ( c1 ) && b.bHasCluster ( c2 ) )
                                {
                                    b.AddCluster ( c1 );
                                    bAddedToBattle = true;
                                }
                                else
                                if ( b.bHasCluster ( c1 ) && b.bHasCluster ( c2 ) )
                                {
                                    bAddedToBattle = true;
                                }
                            }
                            // Runs after the loop over aBattles has ended, so removing the merged
                            // battle does not change the list being enumerated.
                            if ( c1.Battle != null && c2.Battle != null && c1.Battle != c2.Battle )
                            {
                                Battle bMerged = c2.Battle;
                                aBattles.Remove ( bMerged );
                                foreach (Cluster c in bMerged.m_aCluster)
                                {
                                    c.SetBattle ( null );
                                    c1.Battle.AddCluster ( c );
                                }
                            }
                            // Neither cluster was found in any battle, so they open a new one
                            // together.
                            if ( !bAddedToBattle )
                            {
                                Battle b = new Battle (world, aBattles, bCPU);
                                aBattles.Add ( b );
                                b.AddCluster ( c1 );
                                b.AddCluster ( c2 );
                            }
                        }
                        else
                        {
                            bool bAddedAsBattle = false;

                            foreach (Battle b in aBattles)
                            {
                                if ( b.bHasCluster ( c1 ) )
                                {
                                    bAddedAsBattle = true;
                                }
                            }

                            if ( ! bAddedAsBattle )
                            {
                                Battle b = new Battle (world, aBattles, bCPU);
                                aBattles.Add ( b );
                                b.AddCluster ( c1 );
                            }
                        }
                    }
                }
            }
        }

        // Consistency check: a cluster in more than one battle is logged as an error, and one in
        // no battle is logged when world.bIsMe is set.
        foreach (Cluster c1 in aCluster)
        {
            bool bFound = false;
            foreach (Battle b in aBattles)
            {
                if ( bFound && b.bHasCluster ( c1 ) )
                {
                    Debug.LogError ( "Cluster in more than one Battle " + c1.sShortName + "  " );
                    continue;
                }

                if ( b.bHasCluster ( c1 ) )
                {
                    bFound = true;
                }
            }
            if ( ! bFound && world != null && world.bIsMe )
            {
                Debug.Log ( "Cluster not in a Battle " + c1.sShortName + " number of Battles: " + aBattles.Count.ToString () );
            }
        }
    }

    /// <summary>
    /// Updates every battle's situation, and for a CPU player also every cluster's situation and
    /// front type; then marks each front's center-hex sector with its battle and cluster.
    /// </summary>
    public void First_Analyse_FrontType ()
    {
        if ( aBattles.Count == 0 && world.bIsMe )
        {
            Debug.Log ( "No Battles in GetSituation" );
        }

        foreach (Battle b in aBattles)
        {
            b.GetSituation ();
        }

        if ( bCPU )
        {
            // All clusters get GetSituation before any runs First_Analyse_FrontType.
            foreach (Cluster C in aCluster)
            {
                C.GetSituation();
            }

            foreach (Cluster C in aCluster)
            {
                C.First_Analyse_FrontType ();
            }

            if ( bDebugFrontManager )
            {
                string s = "Battles: " + aBattles.Count.ToString () + System.Environment.NewLine;
                foreach (Battle b in aBattles)
                {
                    s += b.sName ;
                }
                Debug.Log ( s );
            }
        }

        foreach (Battle b in aBattles)
        {
            foreach (Cluster C in b.m_aCluster)
            {
                foreach (Front f in C.aFronts )
                {
                    // The sector calls also take bCPU, so the same sector is marked for this
                    // manager's side.
                    f.CenterHex.Sector.SetBattle ( b, bCPU );
                    f.CenterHex.Sector.SetCluster ( f.Cluster, bCPU );
                }
            }
        }
    }

    /// <summary>
    /// Counts hunters not yet done over all fronts; a hunter listed in two fronts would be counted
    /// twice.
    /// </summary>
    public int nGetNotMovedHunters ()
    {
        int NotMovedHunters = 0;

        foreach (Front f in aFronts)
        {
            foreach (Hunter h in f.aHunter)
            {
                if ( ! h.bDone )
                {
                    NotMovedHunters ++;
                }
            }
        }
        return NotMovedHunters;
    }

    /// <summary>
    /// Logs the same summary as GetClusterInformation, with the battle count, when debugging is on.
    /// </summary>
    public void DebugManager ()
    {
        if ( bDebugFrontManager )
        {
            string debugString = "Front Manager " + sPlayerType + "Battles: " + aBattles.Count.ToString () + " BPV: " + nBPV.ToString() + " Clusters: " + aCluster.Count.ToString() + " " + MainEnemyDirection.ToString () + System.Environment.NewLine + " Clusters :" + System.Environment.NewLine;
            foreach (Cluster C in aCluster)
            {
                debugString += C.sName + System.Environment.NewLine;
            }
                Debug.Log ( debugString );
        }
    }
}
