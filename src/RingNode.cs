/*
 * Represents one hex of a movement ring as a graph node: six same-level neighbour links, an up and
 * a down link, and per-side entry costs taken from the anchored Hex's terrain, hexsides and
 * elevation. A ring is built by constructing the nodes, linking them with getNeighbours, stacking
 * two upper levels with createUpperLevelRingNode and then getUpperLevelNeighbours, and, for
 * vehicle rings, wiring facing locations with initVehicleLocations. Before each search, ResetMPs
 * clears state, Anchor ties nodes to hexes and the get...MovementCostsToEnterThisHex methods fill
 * the cost fields. Infantry reach is then found by injectInfantry on the start node and a
 * recursive expendMPsInfantry flood. Vehicle searches run on per-facing RoLoc objects, and
 * GetRiskOn_Vehicle_Movement supplies the per-facing risk that can close their turn options.
 */
using UnityEngine;
using Types;
using System.Collections.Generic;

/// <summary>
/// Ordering is by nCompare with the highest value first, so sorting a list of nodes puts the
/// best-ranked node at index 0.
/// </summary>
public class RingNode : System.IComparable<RingNode>
{
    /// <summary>
    /// Ranking score read only by CompareTo; higher values sort earlier.
    /// </summary>
    public int nCompare = 0;
    /// <summary>
    /// Infantry risk ceilings for the CPU checks: a node whose m_fRisk is above the chosen ceiling
    /// is impassable. The high ceiling applies when the ring's counter has a Hunter.Front marked
    /// bHighRisk, the low one otherwise; for example m_fRisk 0.4 passes under 0.55 but is blocked
    /// under 0.31.
    /// </summary>
    public const float fHighRiskInfantry = 0.55f;
    public const float fLowRiskInfantry = 0.31f;
    /// <summary>
    /// Ceilings for advance movement; both are 0.76, so for an advance the bHighRisk choice never
    /// changes the outcome.
    /// </summary>
    public const float fHighRiskInfantryAdavnce = 0.76f;
    public const float fLowRiskInfantryAdavnce = 0.76f;
    public Types.VehicleDirection vehicleDirection = Types.VehicleDirection.undefined;
    /// <summary>
    /// Stacking limits: squads (nMMCs) and leaders (nSMCs) already in the entered hex plus those
    /// moving may not exceed these. For example, 2 moving squads into a hex that already holds 2
    /// gives 4 &gt; 3, and that side costs UltimateMPs.
    /// </summary>
    const int nSquadMaximum = 3;
    const int nLeaderMaximum = 2;
    RingNode NullRingNode;
    public enum BeamType
        {undefined, straight, center, odd, adjacent, nullBeam };
    public BeamType beamType = BeamType.undefined;
    /// <summary>
    /// Set when the infantry flood reaches this node. The per-direction flags below record the
    /// sides the flood could leave through, and the up and down flags record stair exits. ResetMPs
    /// clears all of them.
    /// </summary>
    public bool bAccessible = false;
    public bool bUPAccessible;
    public bool bDOWNAccessible ;
    public bool bNOAccessible = false;
    bool bOAccessible = false;
    bool bSOAccessible = false;
    bool bSWAccessible = false;
    bool bWAccessible = false;
    bool bNWAccessible = false;
    /// <summary>
    /// Grid coordinates of the anchored hex. getNeighbours uses them as the start point for each
    /// neighbour offset.
    /// </summary>
    public int Hex_s;
    public int Hex_z;

    public RingNode NO_node, O__node, SO_node, SW_node, W__node, NW_node, Up_node, Down_node;
    /// <summary>
    /// One location per vehicle facing. They are created only for vehicle ring usages, and aRoLoc
    /// lists them in NO..NW order so a VehicleDirection cast to int can index it.
    /// </summary>
    private RoLoc NO_loc, O__loc, SO_loc, SW_loc, W__loc, NW_loc;
    public List<RoLoc> aRoLoc = null;
    public string sDirCode = "";
    /// <summary>
    /// Infantry risk of this node, compared against the risk ceilings. ResetMPs sets it to 1, which
    /// is above every ceiling, so CPU infantry cannot enter the node unless the value is lowered
    /// before costs are computed.
    /// </summary>
    public float m_fRisk;
    /// <summary>
    /// Upper bound on fRiskPercent for CPU vehicle moves, set through SetMaxVehicleRisk. As a float
    /// field it starts at 0, so until it is set any positive directional risk closes that turn
    /// option.
    /// </summary>
    private float fMaxVehicleRisk;
    private float fMaxInfantryRisk;
    public float m_fDebugPath_fRiskPercent;


    public void createUpperLevelRingNode(RingNode _NullRingNode)
    {
        NullRingNode = _NullRingNode;
        // Passing the ring's usage type means the upper nodes also get vehicle facing locations
        // whenever the ring is a vehicle ring.
        RingNode tempRing = new RingNode(m_nRingNum, m_ring.m_RingUsageType, Hex_s, Hex_z, m_ring, m_hexField, m_nPeel, m_nSector, m_nSpaces, 1);
        m_ring.aRingLevel1.Add(tempRing);
        RingNode tempRingl2 = new RingNode(m_nRingNum, m_ring.m_RingUsageType, Hex_s, Hex_z, m_ring, m_hexField, m_nPeel, m_nSector, m_nSpaces, 2);
        m_ring.aRingLevel2.Add(tempRingl2);
        Down_node = NullRingNode;
        Up_node = tempRing;
        tempRing.Down_node = this;
        tempRing.Up_node = tempRingl2;
        tempRingl2.Down_node = tempRing;
        tempRingl2.Up_node = NullRingNode;
    }


    public void getUpperLevelNeighbours(RingNode NullRingNode)
    {
        if (NO_node != NullRingNode)
        {
            Up_node.NO_node = NO_node.Up_node;
        }
        else { Up_node.NO_node = NullRingNode; }
        if (O__node != NullRingNode)
        {
            Up_node.O__node = O__node.Up_node;
        }
        else { Up_node.O__node = NullRingNode; }
        if (SO_node != NullRingNode)
        {
            Up_node.SO_node = SO_node.Up_node;
        }
        else { Up_node.SO_node = NullRingNode; }
        if (SW_node != NullRingNode)
        {
            Up_node.SW_node = SW_node.Up_node;
        }
        else { Up_node.SW_node = NullRingNode; }
        if (W__node != NullRingNode)
        {
            Up_node.W__node = W__node.Up_node;
        }
        else { Up_node.W__node = NullRingNode; }
        if (NW_node != NullRingNode)
        {
            Up_node.NW_node = NW_node.Up_node;
        }
        else { Up_node.NW_node = NullRingNode; }

        // Second pass for level 2 through two Up_node hops. It relies on this node's Up_node and
        // each real neighbour's Up_node chain being set.
        if (NO_node != NullRingNode)
        {
            Up_node.Up_node.NO_node = NO_node.Up_node.Up_node;
        }
        else { Up_node.Up_node.NO_node = NullRingNode; }
        if (O__node != NullRingNode)
        {
            Up_node.Up_node.O__node = O__node.Up_node.Up_node;
        }
        else { Up_node.Up_node.O__node = NullRingNode; }
        if (SO_node != NullRingNode)
        {
            Up_node.Up_node.SO_node = SO_node.Up_node.Up_node;
        }
        else { Up_node.Up_node.SO_node = NullRingNode; }
        if (SW_node != NullRingNode)
        {
            Up_node.Up_node.SW_node = SW_node.Up_node.Up_node;
        }
        else { Up_node.Up_node.SW_node = NullRingNode; }
        if (W__node != NullRingNode)
        {
            Up_node.Up_node.W__node = W__node.Up_node.Up_node;
        }
        else { Up_node.Up_node.W__node = NullRingNode; }
        if (NW_node != NullRingNode)
        {
            Up_node.Up_node.NW_node = NW_node.Up_node.Up_node;
        }
        else { Up_node.Up_node.NW_node = NullRingNode; }
    }

    /// <summary>
    /// Wires each facing location to the previous and next facing in this hex, with NW wrapping
    /// around to NO. It also links the same-facing locations in two neighbour hexes: the neighbour
    /// in that direction and the neighbour one direction earlier in NO..NW order. getNeighbours
    /// must have run, and the node must have been built with a vehicle usage, or the local
    /// locations are null.
    /// </summary>
    public void initVehicleLocations()
    {
        NO_loc.init(NW_loc, O__loc, NO_node.NO_loc, NW_node.NO_loc, Types.VehicleDirection.NO);
        O__loc.init(NO_loc, SO_loc, O__node.O__loc, NO_node.O__loc, Types.VehicleDirection.O);
        SO_loc.init(O__loc, SW_loc, SO_node.SO_loc, O__node.SO_loc, Types.VehicleDirection.SO);
        SW_loc.init(SO_loc, W__loc, SW_node.SW_loc, SO_node.SW_loc, Types.VehicleDirection.SW);
        W__loc.init(SW_loc, NW_loc, W__node.W__loc, SW_node.W__loc, Types.VehicleDirection.W);
        NW_loc.init(W__loc, NO_loc, NW_node.NW_loc, W__node.NW_loc, Types.VehicleDirection.NW);
        // The insertion order must follow the directions' integer values, because
        // getAccesibleLocation, injectVehicle and expendMPsVehicle index this list by casting a
        // VehicleDirection.
        aRoLoc = new List<RoLoc>();
        aRoLoc.Add(NO_loc);
        aRoLoc.Add(O__loc);
        aRoLoc.Add(SO_loc);
        aRoLoc.Add(SW_loc);
        aRoLoc.Add(W__loc);
        aRoLoc.Add(NW_loc);
    }

    /// <summary>
    /// Returns true and hands back the location for the given facing when it has been marked
    /// accessible; otherwise posLoc is left untouched. undefined returns false at once. Any
    /// exception, such as locations that were never built or an index outside the list, is logged
    /// and treated as not accessible.
    /// </summary>
    public bool getAccesibleLocation(Types.VehicleDirection direction, ref RoLoc posLoc){
        if (direction == VehicleDirection.undefined) return false;
        try {
            int nDir = (int)direction;
            if (aRoLoc[nDir].bAccessible){
                posLoc = aRoLoc[nDir];
                return true;
            }
            else
                return false;
        }
        catch (System.Exception err)
        {
            UnityEngine.Debug.LogError("Dir "+ direction.ToString()+" "+  err.Message);
            return false;
        }
    }

    /// <summary>
    /// Sets the ceiling that the CPU branch of every vehicle cost method compares against the
    /// directional risk.
    /// </summary>
    public void SetMaxVehicleRisk(float fRisk)
    {
        fMaxVehicleRisk = fRisk;
    }
    /// <summary>
    /// Indexes fRiskPercent directly with the enum's integer value, so only the six real facings
    /// are valid arguments.
    /// </summary>
    public float GetRiskByDirection(VehicleDirection vehicleDirection)
    {
        return fRiskPercent[(int)vehicleDirection];
    }
    /// <summary>
    /// Reads the risk of the preceding direction, wrapping around: NO (0) reads NW (5), and O (1)
    /// reads NO (0). The vehicle cost methods use it to close the nRight option.
    /// </summary>
    public float GetRiskByDirectionMinusOne(VehicleDirection vehicleDirection)
    {
        vehicleDirection =(VehicleDirection) MinusSix((int) vehicleDirection);
        return fRiskPercent[(int)vehicleDirection];
    }
    /// <summary>
    /// Counterpart that reads the following direction; NW (5) wraps to NO (0).
    /// </summary>
    public float GetRiskByDirectionPlusOne(VehicleDirection vehicleDirection)
    {
        vehicleDirection = (VehicleDirection)PlusSix((int)vehicleDirection);
        return fRiskPercent[(int)vehicleDirection];
    }
    /// <summary>
    /// Chooses hull and turret armour factors for a target facing direction i against an attacker
    /// at case nAfCase. The case is reversed first and then tested for rear and front facing
    /// relative to the facing; anything else counts as side. Turret facing is taken equal to hull
    /// facing, so both lookups land in the same front, side or rear class. Results leave through
    /// the ref parameters, and reassigning nAfCase has no effect outside.
    /// </summary>
    private void GetTargetArmorRiskPerDirection(int nAfCase,int i, pTank pTank, ref int nHull_AF, ref int nTurret_AF)
    {
        VehicleDirection aim = (VehicleDirection) i;
        VehicleDirection turret = aim;
        Target_VCAarmor vCAarmor = Target_VCAarmor.non;
        Target_TCAarmor tCAarmor = Target_TCAarmor.non;
        nAfCase = myFunctions.Functions.ReverseCase(nAfCase);//make it the action input value
        if (myFunctions.Functions.bCaseIsInRearFacing(aim,nAfCase))
            vCAarmor = Target_VCAarmor.Rear;
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(aim, nAfCase))
            vCAarmor = Target_VCAarmor.Front;
        else vCAarmor = Target_VCAarmor.Side;

        if (myFunctions.Functions.bCaseIsInRearFacing(turret, nAfCase))
            tCAarmor = Target_TCAarmor.Rear;
        else if (myFunctions.Functions.bCaseIsInFrontFaceing(turret, nAfCase))
            tCAarmor = Target_TCAarmor.Front;
        else tCAarmor = Target_TCAarmor.Side;
        
        switch (tCAarmor){
            case Target_TCAarmor.Front:
                nTurret_AF = pTank.vehicleValuesInput.nAf_Front_Turret;
                break;
            case Target_TCAarmor.Side:
                nTurret_AF = pTank.vehicleValuesInput.nAf_Side_Turret;
                break;
            case Target_TCAarmor.Rear:
                nTurret_AF = pTank.vehicleValuesInput.nAf_Rear_Turret;
                break;
            case Target_TCAarmor.non: UnityEngine.Debug.LogError("non GetTargetTurretArmor "+pTank.theCounter.sName); break;
        }
        switch (vCAarmor){
            case Target_VCAarmor.Front:
                nHull_AF = pTank.vehicleValuesInput.nAf_Front_Hull;
                break;
            case Target_VCAarmor.Side:
                nHull_AF = pTank.vehicleValuesInput.nAf_Side_Hull;
                break;
            case Target_VCAarmor.Rear:
                nHull_AF = pTank.vehicleValuesInput.nAf_Rear_Hull;
                break;
            case Target_VCAarmor.non: UnityEngine.Debug.LogError("non GetTargetTurretArmor"); break;
        }

    }
    /// <summary>
    /// Fills fRiskPercent with the highest kill chance per facing and fCanFireSee with a mark on
    /// the most threatened facings. It returns how many times an Axis shooter raised a facing's
    /// maximum. The shooters are the opposing side's areas on the anchored hex, used only when that
    /// side has at least one area able to fire. Both arrays accumulate, so ResetMPs has to run
    /// between evaluations.
    /// </summary>
    public int GetRiskOn_Vehicle_Movement(Fraction f, theTable theTable, Counter theCounter)
    {
        float f1 = 0;
        int nHull_Af = 0, nTurret_AF = 0,c=0;
        List<AreaInfo> aArea = null;
        int nFireSeen = 0;
        bool bAxis = false;
        // With Fraction.Axis the Allied area list is used, otherwise the Axis list. When the
        // chosen side has no area able to fire, aArea stays null and only the fallback ranking
        // below runs.
        if (f == Fraction.Axis)
        {
            if (AnchorHex.nAlliedCanFire > 0)
                aArea = AnchorHex.aAreaAllied;
        }
        else if (AnchorHex.nAxisCanFire > 0)
        {
            // bAxis marks that the shooters are Axis; only in that case do improvements count
            // toward the return value.
            bAxis = true;
            aArea = AnchorHex.aAreaAxis;
        }
        if (aArea != null)
        {
            // The outer loop tries each of the six facings for the moving vehicle, and the inner
            // loop visits every shooter area. Areas with nCase 0 are skipped entirely, including
            // for the facing weights.
            for (int i = 0; i < 6; i++)   //for each direction rotate.//all of the areas at this target that can hit it.
            {
                foreach (AreaInfo anAf in aArea)
                {
                    if (anAf.nCase != 0)
                    {
                        // Reset for each area, so an area that cannot fire does not inherit the
                        // previous area's risk when its facing weight is scored below.
                        f1 = 0;
                        if (anAf.bCanFireAt)//and the Af is in range and has line of sight.
                        {
                            /////get the armor pene for this direction & elavation thanks to RotatedTarget///
                            GetTargetArmorRiskPerDirection(anAf.nCase, i, theCounter.pTank, ref nHull_Af, ref nTurret_AF);
                            // Kill chance for this facing against this shooter, using the armour
                            // class the facing presents to it.
                            f1 = fGetRiskPercent(anAf, nHull_Af, nTurret_AF);
                            // Only the maximum over shooters is kept for each facing. For example,
                            // risks 0.2, then 0.35, then 0.1 leave 0.35 and, for Axis shooters,
                            // add two to the count.
                            if (f1 > fRiskPercent[i])
                            {
                                fRiskPercent[i] = f1;
                                if (bAxis) nFireSeen++;
                            }
                        }
                        // A shooter in front of this facing adds a weight: 100 if it can hurt the
                        // vehicle here, 10 if it is a vehicle, otherwise 1. For example, one
                        // lethal shooter plus one infantry area gives 101, which beats a facing
                        // that only sees two vehicles (20).
                        if (myFunctions.Functions.bCaseIsInFrontFaceing((VehicleDirection)i, myFunctions.Functions.ReverseCase(anAf.nCase))){
                            if (f1 > 0) fCanFireSee[i] += 100;
                            else if (anAf.bIsVehicle)                     fCanFireSee[i] += 10;
                            else                                    fCanFireSee[i]++;
                        }
                    }
                }
            }
        }
        // Normalisation: facings that share the top score become 1 and all others become 0. Ties
        // mark several facings. For example, scores 101, 20 and 0 leave only the first facing
        // marked.
        float fHighestAF = 0;
        
        for (int i=0;i<6;i++)
            if ( fCanFireSee[i] > fHighestAF) 
                    fHighestAF = fCanFireSee[i];
        if (fHighestAF > 0)
        {
            for (int i = 0; i < 6; i++)
            {
                if (fCanFireSee[i] == fHighestAF)
                    fCanFireSee[i] = 1;
                else fCanFireSee[i] = 0;
            }
        }
        else
        {
            // No shooter scored anything, so the ranking falls back to the hex's
            // fEnemyTankCanMoveToCase values and marks the top ones in the same way. If those
            // values are all zero as well, fCanFireSee stays all zero.
            for (int i = 0; i < 6; i++)
                if (AnchorHex.fEnemyTankCanMoveToCase[i] > fHighestAF)
                fHighestAF = AnchorHex.fEnemyTankCanMoveToCase[i];
            if (fHighestAF > 0)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (AnchorHex.fEnemyTankCanMoveToCase[i] == fHighestAF)
                        fCanFireSee[i] = 1;
                    else fCanFireSee[i] = 0;
                }
            }
        }
        // A marked facing is raised to 2 when the hexside in its own direction, or in the
        // direction before it, is Bocage or Wall. For example, facing O (1) also checks NO (0).
        // bGetDirectionRanking turns a 2 into a doubled bonus.
        if (fHighestAF > 0)
        {
            for (int i = 0; i < 6; i++)
            {
                if (fCanFireSee[i] > 0)
                {
                    Types.HexSideType e = AnchorHex.getHexSide(i);
                    if (e == Types.HexSideType.Bocage || e == Types.HexSideType.Wall)
                        fCanFireSee[i] = 2;
                    else
                    {
                        e = AnchorHex.getHexSide(MinusSix(i));
                        if (e == Types.HexSideType.Bocage || e == Types.HexSideType.Wall)
                            fCanFireSee[i] = 2;
                    }
                }
            }
        }
        return nFireSeen;
    }
   /// <summary>
   /// Adds this node's mark for the location's facing to the location's nCompare: 100 for a plain
   /// mark, otherwise the mark times 100, so a mark of 2 adds 200. When the facing is unmarked it
   /// returns false and leaves nCompare unchanged.
   /// </summary>
   public bool bGetDirectionRanking(RoLoc r)
    {
        float a = fCanFireSee[(int)r.vehicleDirection];
        if (a > 0)
        {
            if (a == 1)
                r.nCompare += 100;
            else r.nCompare += (a * 100);
            return true;
        }
        else return false;
    }
    /// <summary>
    /// Blends the turret and hull destruction chances with weights that sum to one, giving the hull
    /// the larger weight, then scales the result by the area's hit chance. A shooter flagged
    /// bWallVehicle contributes no hull chance. For example, turret 0.6, hull 0.3 and hit chance
    /// 0.5 give (0.25 + 0.175) × 0.5 = 0.2125.
    /// </summary>
    private float fGetRiskPercent(AreaInfo af,int nHull_Af,int nTurret_AF)
    {
        ////No need to check the target AreaInfo educated gauss because that got done on initialization
        ////no need to check the facing question because that got determined upon WHAT direction you were checking.
        ////check tc first
        float fTc = 0f, fHull = 0f, finalRisk = 0f;
        fTc = Calculations.fCalcAPArmorDestruction(af.nVehicle_FinalToKill, nTurret_AF);
        if (af.bWallVehicle == false)
            fHull = Calculations.fCalcAPArmorDestruction(af.nVehicle_FinalToKill, nHull_Af);
        else fHull = 0;
        float f2 = (0.41666666f * fTc);
        float f3 = (0.5833333f * fHull);
        
        return (f2 + f3) * af.fVehicleToHit_Percent;

    }
    /// <summary>
    /// Cost that means impassable, and the starting value of every cost field. The vehicle methods
    /// compare results to it with ==, so they assign it instead of adding to it.
    /// </summary>
    private const int UltimateMPs = 9999;
    //Not including Up and Down, just the six directions. node index: 0 NO, 1 O, 2 SO, 3 SW, 4 W, 5 NW
    public int NOmps = UltimateMPs;
    public int Omps = UltimateMPs;
    public int SOmps = UltimateMPs;
    public int SWmps = UltimateMPs;
    public int Wmps = UltimateMPs;
    public int NWmps= UltimateMPs;
    public int UPmps= UltimateMPs;
    public int DOWNmps = UltimateMPs;

    /// <summary>
    /// Remaining movement points. The value is -1 after ResetMPs (never reached), 0 for a vehicle
    /// start node or a node that may not continue, and otherwise the best remainder the flood has
    /// found.
    /// </summary>
    public int MPs { get { return m_MPs; } }
    private int m_MPs = -1;

    public bool bDummy = false;
    /// <summary>
    /// Per-facing threat mark written by GetRiskOn_Vehicle_Movement. It holds raw weighted sums
    /// while scoring runs and 0, 1 or 2 after normalisation.
    /// </summary>
    public float[] fCanFireSee = new float[6] { 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// Highest vehicle kill chance per facing. GetRiskByDirection and its two neighbours read it
    /// when CPU vehicle costs decide which turn options stay open.
    /// </summary>
    public float[] fRiskPercent = new float[6] { 0, 0, 0, 0, 0, 0 };
   
    
    public bool[] ranged = new bool[6] { false, false, false, false, false, false };
    /// <summary>
    /// Hex this node currently stands for. When the node is not anchored it is the field's NullHex,
    /// which the cost and flood code treat as absent.
    /// </summary>
    public Hex AnchorHex;
    public int m_nSector;
    public int m_nCase;
    public int m_nSpaces;
    public int m_nPeel;
    /// <summary>
    /// createUpperLevelRingNode passes 1 and 2 here for the nodes it creates above a ground node.
    /// </summary>
    public int m_nLevel;
    /// <summary>
    /// Must be true for rout, interdiction-avoiding and low-crawl moves, and for stair use by
    /// movement types other than plain infantry and victory-location moves. ResetMPs and Reset
    /// clear it, and Anchor clears it on upper levels.
    /// </summary>
    public bool bAdvanceAble;

    private int m_nRingNum = 0;
    public int nRingNum { get { return m_nRingNum; } }
    /// <summary>
    /// Set when the cost for that side included a wire penalty. The flood still lets a unit enter
    /// across that side but stops it there with 0 MPs.
    /// </summary>
    public bool NO_fromWire, O_fromWire, SO_fromWire, SW_fromWire, W_fromWire, NW_fromWire;
    public Ring theRing { get { return m_ring; } }
    /// <summary>
    /// Vehicle costs split by turn option. Left is closed by risk in the side's own direction and
    /// Right by risk in the preceding direction; otherwise both hold the computed entry cost.
    /// </summary>
    public int NOmps_Left = UltimateMPs;
    public int Omps_Left = UltimateMPs;
    public int SOmps_Left = UltimateMPs;
    public int SWmps_Left = UltimateMPs;
    public int Wmps_Left = UltimateMPs;
    public int NWmps_Left = UltimateMPs;
    public int NOmps_Right = UltimateMPs;
    public int Omps_Right = UltimateMPs;
    public int SOmps_Right = UltimateMPs;
    public int SWmps_Right = UltimateMPs;
    public int Wmps_Right = UltimateMPs;
    public int NWmps_Right = UltimateMPs;
    public HexField m_hexField = null;
    public int ringNum = 0;
    private Ring m_ring;
    public int localMps = 0;
    /// <summary>
    /// Copied from the field at construction, so later changes to the field are not seen here. Snow
    /// adds 2 to an infantry climb unless the side is a road and roads are paved.
    /// </summary>
    private bool m_bSnow = false;
    private bool m_bPavedRoads = false;
    public string sDebugText
    {
        get
        {
            string sHex = "NUll";
            if (AnchorHex != null)
                sHex = AnchorHex.sName;
            return sHex + " " + sDirCode;
        }
    }

    /// <summary>
    /// Resolves the six same-level neighbours through tempHex, a grid that maps (s, z) to an index
    /// in aRing. A negative entry means no node exists there, and that side gets nullNode. A
    /// neighbour coordinate outside tempHex's bounds throws.
    /// </summary>
    public void getNeighbours(ref int[,] tempHex, ref List<RingNode> aRing, ref RingNode nullNode)
    {
        int s = 0, z = 0;
        s = Hex_s; z = Hex_z;
        // Each Comp... call shifts the coordinates in place, so s and z are reset to this hex
        // before every direction.
        HexField.CompNO(ref s, ref z);
        if (tempHex[s, z] >= 0)
            NO_node = aRing[tempHex[s, z]];
        else NO_node = nullNode;

        s = Hex_s; z = Hex_z;
        HexField.CompO(ref s, ref z);
        if (tempHex[s, z] >= 0)
            O__node = aRing[tempHex[s, z]];
        else O__node = nullNode;

        s = Hex_s; z = Hex_z;
        HexField.CompSO(ref s, ref z);
        if (tempHex[s, z] >= 0)
            SO_node = aRing[tempHex[s, z]];
        else SO_node = nullNode;

        s = Hex_s; z = Hex_z;
        HexField.CompSW(ref s, ref z);
        if (tempHex[s, z] >= 0)
            SW_node = aRing[tempHex[s, z]];
        else SW_node = nullNode;

        s = Hex_s; z = Hex_z;
        HexField.CompW(ref s, ref z);
        if (tempHex[s, z] >= 0)
            W__node = aRing[tempHex[s, z]];
        else W__node = nullNode;

        s = Hex_s; z = Hex_z;
        HexField.CompNW(ref s, ref z);
        if (tempHex[s, z] >= 0)
            NW_node = aRing[tempHex[s, z]];
        else NW_node = nullNode;
    }

    /// <summary>
    /// Returns the node to the state a new search expects: risk 1, no threat marks, every cost and
    /// split cost at UltimateMPs, and wire and access flags cleared. Vehicle locations are reset
    /// too when they exist. Anchoring and neighbour links are left alone.
    /// </summary>
    public void ResetMPs()
    {
        m_fRisk = 1f;
        for (int i = 0; i < 6; i++)
        {
            // GetRiskOn_Vehicle_Movement only raises or adds to these arrays, so they are zeroed
            // here.
            fRiskPercent[i] = 0;
            fCanFireSee[i] = 0;
        }
        bAdvanceAble = false;
        NOmps = UltimateMPs;
        Omps = UltimateMPs;
        SOmps = UltimateMPs;
        SWmps = UltimateMPs;
        Wmps = UltimateMPs;
        NWmps = UltimateMPs;
        NO_fromWire = false;
        O_fromWire = false;
        SO_fromWire = false;
        SW_fromWire = false;
        W_fromWire = false;
        NW_fromWire = false;
        UPmps = UltimateMPs;
        DOWNmps = UltimateMPs;
        NOmps_Left = UltimateMPs;
        Omps_Left = UltimateMPs;
        SOmps_Left = UltimateMPs;
        SWmps_Left = UltimateMPs;
        Wmps_Left = UltimateMPs;
        NWmps_Left = UltimateMPs;
        NOmps_Right = UltimateMPs;
        Omps_Right = UltimateMPs;
        SOmps_Right = UltimateMPs;
        SWmps_Right = UltimateMPs;
        Wmps_Right = UltimateMPs;
        NWmps_Right = UltimateMPs;
        // -1 rather than 0: any non-negative remainder in the flood counts as an improvement, and
        // a 0 would make expendMPsInfantry return at once.
        m_MPs = -1;
        bAccessible = false;
        bNOAccessible = false;
        bOAccessible = false;
        bSOAccessible = false;
        bSWAccessible = false;
        bWAccessible = false;
        bNWAccessible = false;
        bUPAccessible = false;
        bDOWNAccessible = false;
        for (int i = 0; i < 6; i++)
            ranged[i] = false;
        // Locations exist only on vehicle rings; for infantry rings aRoLoc stays null.
        if (aRoLoc != null)
        {
            for (int i = 0; i < 6; i++)
                aRoLoc[i].Reset();
        }
    }

    /// <summary>
    /// Points the node at the given field and un-anchors it by setting its hex and coordinates to
    /// that field's NullHex. Costs and flags are left for ResetMPs.
    /// </summary>
    public void Reset(HexField _hexField)
    {
        m_fRisk = 1f;
        bAdvanceAble = false;
        m_hexField = _hexField;
        AnchorHex = m_hexField.NullHex;
        Hex_s = m_hexField.NullHex.S;
        Hex_z = m_hexField.NullHex.Z;
    }

    /// <summary>
    /// Stores the ring position data for a node. Vehicle usages also get six facing locations;
    /// other usages leave them null, so the vehicle-only methods must not be called on such nodes.
    /// </summary>
    public RingNode(int n, Types.RingUsageType _RingUsageType, int s, int z, Ring _ring, HexField _hexfield, int _peel, int _nSector, int _nSpaces,int _nLevel)
    {
        m_nRingNum = n;
        m_hexField = _hexfield;
        // A null field is accepted here; snow and paved roads then stay false.
        if (m_hexField != null) {
            m_bSnow = m_hexField.bSnow;
            m_bPavedRoads = m_hexField.bPavedRoads;
        }
        
        m_ring = _ring;
        m_nPeel = _peel;
        m_nLevel = _nLevel;
        m_nSector = _nSector;
        m_nSpaces = _nSpaces;
        Hex_s = s; Hex_z = z;

        // Both vehicle usages need facing locations, since the vehicle search works per facing
        // rather than per hex.
        if (_RingUsageType == Types.RingUsageType.VehicleUsage
            || _RingUsageType == Types.RingUsageType.VictoryLocationTankUsage)
        {
            NO_loc = new RoLoc(this);
            O__loc = new RoLoc(this);
            SO_loc = new RoLoc(this);
            SW_loc = new RoLoc(this);
            W__loc = new RoLoc(this);
            NW_loc = new RoLoc(this);
        }
    }
    /// <summary>
    /// Maps 0..5 to the horizontal exit flags in NO..NW order and 6 and 7 to the up and down flags.
    /// Any other index returns false.
    /// </summary>
    public bool getAccessible(int n)
    {
        bool b = false;
        switch (n)
        {
            case 0: b = bNOAccessible; break;
            case 1: b = bOAccessible; break;
            case 2: b = bSOAccessible; break;
            case 3: b = bSWAccessible; break;
            case 4: b = bWAccessible; break;
            case 5: b = bNWAccessible; break;
            case 6: b = bUPAccessible; break;
            case 7: b = bDOWNAccessible; break;
        }
        return b;
    }
    /// <summary>
    /// Reads the flag for the opposite side. Three backward steps turn a horizontal index into its
    /// opposite (0 NO → 5 → 4 → 3 SW), and up and down swap. Any index above 6 is treated as
    /// down-to-up and reads index 6.
    /// </summary>
    public bool getAccessibleReverse(int n)
    {
        if (n < 6)
        {
            n = MinusSix(n);
            n = MinusSix(n);
            n = MinusSix(n);
        }
        else if (n == 6)
            n = 7;
        else 
            n = 6;
        return getAccessible(n);
    }

    /// <summary>
    /// Ties this node to hex h, records the ring number and adds the node to the ring's anchored
    /// list. Upper levels follow the building: a two-storey hex anchors level 1 to h.hUp, and a
    /// three-storey hex anchors levels 1 and 2 to h.hUp and h.hUp.hUp. For all other hexes the
    /// upper nodes go back to NullHex without being listed. Every upper node touched here gets
    /// bAdvanceAble false.
    /// </summary>
    public void Anchor(ref Hex h,int _n)
    {
        if (h == null)
        {
            Debug.LogError("Null in Anchor ");
        }
        ringNum = _n;
        AnchorHex = h;
        Hex_s = h.S;
        Hex_z = h.Z;
        m_ring.aRingAnchored.Add(this);
        // In the two-storey case only level 1 is set; the level-2 node's anchor is not changed
        // here.
        if (h.BuildingElevation == Types.BuildingElevationType.Building_2)
        {
            if (Up_node != NullRingNode)
            {
                Up_node.AnchorHex = h.hUp;
                Up_node.bAdvanceAble = false;
                m_ring.aRingAnchored.Add(Up_node);
            }
        }
        else if (h.BuildingElevation == Types.BuildingElevationType.Building_3)
        {
            if (Up_node != NullRingNode)
            {
                Up_node.AnchorHex = h.hUp;
                Up_node.bAdvanceAble = false;
                m_ring.aRingAnchored.Add(Up_node);
                if (Up_node.Up_node != NullRingNode)
                {
                    Up_node.Up_node.AnchorHex = h.hUp.hUp;
                    m_ring.aRingAnchored.Add(Up_node.Up_node);
                    Up_node.Up_node.bAdvanceAble = false;
                }
            }
        }
        else 
        {
            // Upper nodes of a flat hex are un-anchored, so the flood skips them, because
            // expendMPsInfantry ignores links whose hex is NullHex.
            if (Up_node != NullRingNode)
            {
                Up_node.AnchorHex = m_hexField.NullHex;
                Up_node.bAdvanceAble = false;
                if (Up_node.Up_node != NullRingNode)
                {
                    Up_node.Up_node.AnchorHex = m_hexField.NullHex;
                    Up_node.Up_node.bAdvanceAble = false;
                }
            }
        }
    }
    /// <summary>
    /// True once Anchor has set a hex other than the field's NullHex.
    /// </summary>
    public bool bAnchored()
    {
        if (AnchorHex == m_hexField.NullHex)
            return false;
        else return true;
    }
    /// <summary>
    /// Returns the entry cost for side index 0..7. An index outside that range returns 0, not
    /// UltimateMPs.
    /// </summary>
    public int getMpsPathInfantry(int n)
    {
        int nMp = 0;
        switch (n)
        {
            case 0: nMp = NOmps; break;
            case 1: nMp = Omps; break;
            case 2: nMp = SOmps; break;
            case 3: nMp = SWmps; break;
            case 4: nMp = Wmps; break;
            case 5: nMp = NWmps; break;
            case 6: nMp = UPmps; break;
            case 7: nMp = DOWNmps; break;
        }
        return nMp;
    }
    public RingNode getNode(int n)
    {
        RingNode whichNode = null;
        switch (n)
        {
            case (int)HexSideDirection.NO: whichNode = NO_node; break;
            case (int)HexSideDirection.O_: whichNode = O__node; break;
            case (int)HexSideDirection.SO: whichNode = SO_node; break;
            case (int)HexSideDirection.SW: whichNode = SW_node; break;
            case (int)HexSideDirection.W_: whichNode = W__node; break;
            case (int)HexSideDirection.NW: whichNode = NW_node; break;
            case (int)HexSideDirection.Up: whichNode = Up_node; break;
            case (int)HexSideDirection.Down: whichNode = Down_node; break;
        }
        return whichNode;
    }
    /// <summary>
    /// Starts a vehicle search here. The node's own MPs go to 0, so the infantry flood treats it as
    /// spent, and the MP budget goes on the location for the given facing, which is returned.
    /// </summary>
    public RoLoc injectVehicle(int _Mps, VehicleDirection nHexDirection)
    {
        m_MPs = 0;
        aRoLoc[(int)nHexDirection].m_MPs = _Mps;
        return aRoLoc[(int)nHexDirection];
    }
    /// <summary>
    /// Hands the vehicle search to the facing location; initVehicleLocations must have built the
    /// locations first.
    /// </summary>
    public void expendMPsVehicle(VehicleDirection nHexDirection)
    {
            aRoLoc[(int)nHexDirection].expendMPs();
    }
    /// <summary>
    /// Seeds the infantry flood. The node also needs bAccessible set to true, or expendMPsInfantry
    /// returns at once.
    /// </summary>
    public void injectInfantry(int _Mps)
    {
        m_MPs = _Mps;
    }
    public void _old_expendMPsInfantry(MovementType movementType, bool bMovedThisTurn, RingNode fromNode)
    {

    }
    /// <summary>
    /// Depth-first flood of the remaining MPs from this node. For each of the eight links to an
    /// anchored node, the remainder is this node's MPs minus the destination's cost for the side
    /// that faces back. A non-negative remainder sets this node's exit flag. If the remainder beats
    /// the destination's current MPs, the destination is marked accessible and either recurses with
    /// the remainder or, below the ring's minimum or after wire, is stopped at 0. For example, 8
    /// MPs here, a destination cost of 2 and a destination at -1 give it 6.
    /// </summary>
    public void expendMPsInfantry(MovementType movementType, bool bMovedThisTurn, RingNode fromNode)
    {
        try { 
            // Exits for spent, unanchored or unreached nodes. This guard is why the start node
            // needs bAccessible set before the first call.
            if (m_MPs == 0 || m_hexField == null || AnchorHex == m_hexField.NullHex || bAccessible == false)
                return;
            // Counts every call that passes the guard, which gives a measure of the flood's work
            // on this ring.
            theRing.nIterations++;
            int temp_SpaceMps = 0;
            // Stairs: going up pays the upper node's DOWNmps, its cost to be entered from below,
            // and going down pays the lower node's UPmps. Stair links ignore the wire flags.
            if (Up_node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - Up_node.DOWNmps;
                if (temp_SpaceMps >= 0)
                {
                    bUPAccessible = true;
                    // The test is strictly greater: a remainder of 0 still beats the -1 left by
                    // ResetMPs, but an equal remainder does not start a second flood.
                    if (temp_SpaceMps > Up_node.m_MPs)
                    {
                        Up_node.bAccessible = true;
                        // Too little is left to move further, so the node counts as reached but is
                        // frozen at 0, and expendMPsInfantry then returns at once for it.
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs)
                        {
                            Up_node.m_MPs = temp_SpaceMps;
                            Up_node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            Up_node.m_MPs = 0;
                    }
                }
            }
            if (Down_node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - Down_node.UPmps;
                if (temp_SpaceMps >= 0)
                {
                    bDOWNAccessible = true;
                    if (temp_SpaceMps > Down_node.m_MPs)
                    {
                        Down_node.bAccessible = true;
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs)
                        {
                            Down_node.m_MPs = temp_SpaceMps;
                            Down_node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            Down_node.m_MPs = 0;
                    }
                }
            }
            // Horizontal links pair each direction with the destination's opposite side: NO with
            // SW, O with W, SO with NW, and so on.
            if (NO_node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - NO_node.SWmps;
                if (temp_SpaceMps >= 0)
                {
                    bNOAccessible = true;
                    if (temp_SpaceMps > NO_node.m_MPs)
                    {
                        NO_node.bAccessible = true;
                        // Wire entry also freezes the destination. NO_node.SW_fromWire is set when
                        // the cost of entering NO_node from this side included a wire penalty.
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs && NO_node.SW_fromWire == false)
                        {
                            NO_node.m_MPs = temp_SpaceMps;
                            NO_node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            NO_node.m_MPs = 0;
                    }
                }
            }
            if (O__node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - O__node.Wmps;
                if (temp_SpaceMps >= 0)
                {
                    bOAccessible = true;
                    if (temp_SpaceMps > O__node.m_MPs)
                    {
                        O__node.bAccessible = true;
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs && O__node.W_fromWire == false)
                        {
                            O__node.m_MPs = temp_SpaceMps;
                            O__node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            O__node.m_MPs = 0;
                    }
                }
            }
            if (SO_node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - SO_node.NWmps;
                if (temp_SpaceMps >= 0)
                {
                    bSOAccessible = true;
                    if (temp_SpaceMps > SO_node.m_MPs)
                    {
                        SO_node.bAccessible = true;
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs && SO_node.NW_fromWire == false)
                        {
                            SO_node.m_MPs = temp_SpaceMps;
                            SO_node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            SO_node.m_MPs = 0;
                    }
                }
            }
            if (SW_node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - SW_node.NOmps;
                if (temp_SpaceMps >= 0)
                {
                    bSWAccessible = true;
                    if (temp_SpaceMps > SW_node.m_MPs)
                    {
                        SW_node.bAccessible = true;
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs && SW_node.NO_fromWire == false)
                        {
                            SW_node.m_MPs = temp_SpaceMps;
                            SW_node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            SW_node.m_MPs = 0;
                    }
                }
            }

            if (W__node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - W__node.Omps;
                if (temp_SpaceMps >= 0)
                {
                    bWAccessible = true;
                    if (temp_SpaceMps > W__node.m_MPs)
                    {
                        W__node.bAccessible = true;
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs && W__node.O_fromWire == false)
                        {
                            W__node.m_MPs = temp_SpaceMps;
                            W__node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            W__node.m_MPs = 0;
                    }
                }
            }
            if (NW_node.AnchorHex != m_hexField.NullHex)
            {
                temp_SpaceMps = m_MPs - NW_node.SOmps;
                if (temp_SpaceMps >= 0)
                {
                    bNWAccessible = true;
                    if (temp_SpaceMps > NW_node.m_MPs)
                    {
                        NW_node.bAccessible = true;
                        if (temp_SpaceMps >= theRing.MinimumToMoveMPs && NW_node.SO_fromWire == false)
                        {
                            NW_node.m_MPs = temp_SpaceMps;
                            NW_node.expendMPsInfantry(movementType, bMovedThisTurn, this);
                        }
                        else
                            NW_node.m_MPs = 0;
                    }
                }
            }
        }
        catch (System.Exception e) { Debug.Log(e.Message+" Error in  expendMPs ringNum:" + ringNum.ToString() + " Hex " + AnchorHex.sName); }
    }


    /// <summary>
    /// Fills the six side costs and their left and right splits for the chosen vehicle movement
    /// type. For each side it passes this hex's terrain, that side's hexside, the neighbour's
    /// elevation as eHere and this hex's elevation as eThere, with this hex as hHere and the
    /// neighbour as hThere. Every cost is therefore for entering this hex from that neighbour. An
    /// exception is logged and leaves the remaining sides unfilled.
    /// </summary>
    public void getVehicleMovementCostsToEnterThisHex(bool bOpenHatch, Types.MovementType movementType, bool startAdjacent, Types.Fraction fraction, bool bCPU, Hex actualHex)
    {
        try { 
            // Unanchored or Blocked hexes keep the UltimateMPs values that ResetMPs left.
            if (AnchorHex == null || AnchorHex == m_hexField.NullHex || AnchorHex.terrainType == TerrainType.Blocked)
                return;
            NOmps = getVehicleMPcost(ref NOmps_Left, ref NOmps_Right, VehicleDirection.NO, bOpenHatch, fraction, bCPU, movementType, startAdjacent, AnchorHex.terrainType, AnchorHex.NOhexSide, AnchorHex.hNO.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hNO,actualHex);
            Omps = getVehicleMPcost(ref Omps_Left, ref Omps_Right, VehicleDirection.O, bOpenHatch, fraction, bCPU, movementType, startAdjacent, AnchorHex.terrainType, AnchorHex.OhexSide, AnchorHex.hO.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hO,actualHex);
            SOmps = getVehicleMPcost(ref SOmps_Left, ref SOmps_Right, VehicleDirection.SO, bOpenHatch, fraction, bCPU, movementType, startAdjacent, AnchorHex.terrainType, AnchorHex.SOhexSide, AnchorHex.hSO.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hSO,actualHex);
            SWmps = getVehicleMPcost(ref SWmps_Left, ref SWmps_Right, VehicleDirection.SW, bOpenHatch, fraction, bCPU, movementType, startAdjacent, AnchorHex.terrainType, AnchorHex.SWhexSide, AnchorHex.hSW.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hSW,actualHex);
            Wmps = getVehicleMPcost(ref Wmps_Left, ref Wmps_Right, VehicleDirection.W, bOpenHatch, fraction, bCPU, movementType, startAdjacent, AnchorHex.terrainType, AnchorHex.WhexSide, AnchorHex.hW.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hW,actualHex);
            NWmps = getVehicleMPcost(ref NWmps_Left, ref NWmps_Right, VehicleDirection.NW, bOpenHatch, fraction, bCPU, movementType, startAdjacent, AnchorHex.terrainType, AnchorHex.NWhexSide, AnchorHex.hNW.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hNW,actualHex);
        }
        catch { Debug.Log("Error in getVehicleMovementCostsToEnterThisHex " + AnchorHex.sName); }
    }
    /// <summary>
    /// Zeroes both splits and dispatches on the movement type; each branch sets the splits itself.
    /// </summary>
    private int getVehicleMPcost(ref int nLeft, ref int nRight, VehicleDirection vehicleDirection, bool bOpenHatch, Types.Fraction fraction, bool bCPU, Types.MovementType movementType, bool startAdjacent, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere,Hex actualHex)
    {
        int n = 0;
        nLeft = 0;
        nRight = 0;
        switch (movementType)
        {
            case Types.MovementType.TankType: n = getMPcost_Tank(ref nLeft,ref nRight, vehicleDirection, bOpenHatch, fraction, bCPU, startAdjacent, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            case Types.MovementType.HalfTrackType: n = getMPcost_HalfTrackMovement(ref nLeft, ref nRight, vehicleDirection, bOpenHatch, fraction, bCPU, startAdjacent, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            case Types.MovementType.ArmoredCarType: n = getMPcost_ArmoredCar(ref nLeft, ref nRight, vehicleDirection,bOpenHatch, fraction, bCPU, startAdjacent, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            case Types.MovementType.TruckType: n = getMPcost_TruckMovement(ref nLeft, ref nRight, vehicleDirection, fraction, bCPU, startAdjacent, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            case Types.MovementType.WaterMovement: n = getMPcost_WaterMovement(ref nLeft, ref nRight, vehicleDirection, fraction, bCPU, startAdjacent, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            case Types.MovementType.AmphibiousMovement: n = getMPcost_AmphibiousMovement(ref nLeft, ref nRight, vehicleDirection, bOpenHatch, fraction, bCPU, startAdjacent, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            // An unknown type logs and returns 0 with both splits at 0, which reads as free
            // movement.
            default: Debug.LogError(movementType.ToString() + " not found "); break;
        }
        return n;
    }
    /// <summary>
    /// Tank entry cost. Outright blocks set both splits and return UltimateMPs: closed terrain,
    /// cliff or bocage sides, a Blocked neighbour, ice without bCanMoveOnIce, enemy or vehicle
    /// presence outside victory-location rings, fire, and a foreign exit arrow. Otherwise the cost
    /// adds up climbs, hexside, stream, smoke and wrecks, then either an open-hatch road crossing
    /// or the terrain table.
    /// </summary>
    private int getMPcost_Tank(ref int nLeft, ref int nRight, VehicleDirection vehicleDirection, bool bOpenHatch, Types.Fraction fraction, bool bCPU, bool startAdjacent, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere,Hex actualHex)
    {
        switch (t)
        {
            // t is the terrain of the entered hex; these types are closed to tanks whatever the
            // hexside.
            case TerrainType.Blocked: case TerrainType.Water: case TerrainType.WaterObstacle: case TerrainType.GraveYard: case TerrainType.Trench:
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            default: if (t == TerrainType.Rock || hs == Types.HexSideType.Cliff || t == TerrainType.Marsh || hs == Types.HexSideType.Bocage)
                {
                    nLeft = UltimateMPs;
                    nRight = UltimateMPs;
                    return UltimateMPs;
                }
                break;
        }
        // hThere is the neighbour being left, and it must not be Blocked either.
        if (hThere.terrainType == TerrainType.Blocked)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        // Ice in either hex closes the side unless the ring allows ice movement.
        if (theRing.bCanMoveOnIce == false)    //Not School Bus
        {
            if (hHere.bIsIce || hThere.bIsIce)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            }
        }

        // Victory-location tank rings skip the occupancy checks, so neither an enemy nor a vehicle
        // in the hex blocks them.
        if (m_ring.m_RingUsageType != Types.RingUsageType.VictoryLocationTankUsage)
        {
            if (AnchorHex.bIsEnemyOccupied(fraction, 1))
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            }
            if (AnchorHex.bVehicleInHex)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            }
        }
        // Fire in the entered hex closes it, with no exception for the hex the unit stands in.
        if (hHere.bIsBlaze)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }

        // CPU risk gate, skipped for the hex the unit stands in. Left is closed by risk in this
        // side's direction and Right by risk in the preceding one. For example, risk NO 0.6, NW
        // 0.2 and ceiling 0.5 on side NO leave Left blocked and Right costed.
        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if (GetRiskByDirection(vehicleDirection) > fMaxVehicleRisk) nLeft = UltimateMPs;
            if (GetRiskByDirectionMinusOne(vehicleDirection) > fMaxVehicleRisk) nRight = UltimateMPs;
        }
        // A side is impassable only when both options are closed; a single closed option keeps its
        // UltimateMPs through the final assignment.
        if (nLeft == UltimateMPs && nRight == UltimateMPs) { return UltimateMPs; } 

        bool bAlreadyHasElevationCost = false;
        int nTempMp = 0;
        // Each one-level climb into this hex, including Depression to Hill_1, costs 8 and sets the
        // flag that raises the stream surcharge. Climbs not in this list, and all descents, add
        // nothing.
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
        }

        // Hedge and wall sides add 2; bocage never gets here because it is closed above.
        if (hs == HexSideType.Hedge || hs == HexSideType.Wall)
        {
            nTempMp += 2;
        }

        // A stream in the entered hex costs 4 together with a climb, otherwise 2.
        if (hHere.bHasStream)
        {
            if (bAlreadyHasElevationCost)
            {
                nTempMp += 4;
            }
            else
            {
                nTempMp += 2;
            }
        }
        // Smoke and wrecks in the entered hex each add 2.
        if (hHere.bSmoke)
        {
            nTempMp += 2;
        }
        if (hHere.nHindranceWrecks > 0)
        {
            nTempMp += 2;
        }
        // With an open hatch, a road hexside adds 1 and skips the terrain table entirely. With a
        // closed hatch, a road crossing still goes through the table below.
        if (bOpenHatch && hs == Types.HexSideType.Road)
        {
            nTempMp += 1;
        }
        else
        {

            // Leaving woods, birches, a building or a bunker without a road side is impassable,
            // and so is leaving a bridge without one.
            if ((hThere.terrainType == Types.TerrainType.Woods
                || hThere.terrainType == Types.TerrainType.Birchs
                || hThere.terrainType == Types.TerrainType.StoneBuilding
                || hThere.terrainType == Types.TerrainType.Bunker
                || hThere.terrainType == Types.TerrainType.WooddenBuilding) && hs != Types.HexSideType.Road)
            {
                // Setting UltimateMPs overwrites the running sum rather than adding to it, so the
                // final == test can detect it.
                nTempMp = UltimateMPs;
            }
            else if (hThere.terrainType == Types.TerrainType.Bridge && hs != Types.HexSideType.Road)
            {
                nTempMp = UltimateMPs;
            }
            else
            {
                // Terrain of the entered hex; types not listed add nothing. For example, Clear
                // entered by a climb across a stream costs 8 + 4 + 2 = 14.
                switch (t)
                {
                    case TerrainType.StoneBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.WooddenBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Bunker:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.ShallowWater:
                        nTempMp += 8;
                        break;
                    // Shell holes marked as tank obstacles are closed; others cost 2.
                    case TerrainType.ShellHole:
                        if (hHere.bIsTankObstacle)
                        {
                            nTempMp = UltimateMPs;
                        }
                        else
                            nTempMp += 2;
                        break;
                    case TerrainType.Beach:
                        nTempMp += 6;
                        break;
                    case TerrainType.Clear:
                    case TerrainType.Orchard:
                    case TerrainType.Grain:
                    case TerrainType.PlowedField:
                    case TerrainType.Sangar:
                        nTempMp += 2;
                        break;
                    case TerrainType.Cactus:
                        if (hs == Types.HexSideType.Road)
                            nTempMp += 4;
                        else nTempMp = UltimateMPs;
                        break;
                    case TerrainType.Rock:
                    case TerrainType.Debris:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else
                        {
                            nTempMp = UltimateMPs;
                        }
                        break;
                    case TerrainType.Brush:
                    case TerrainType.Hamada:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else
                            nTempMp += 4;
                        break;
                    case TerrainType.Scrub:
                        nTempMp += 12;
                        break;
                    case TerrainType.Bridge: if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else
                        { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Woods:
                    case TerrainType.Birchs:
                        {
                            if (hs == Types.HexSideType.Road)
                            {
                                nTempMp += 2;
                            }
                            else
                            {
                                nTempMp = UltimateMPs;
                            }
                            break;
                        }
                }
            }
        }

        // Applies the final cost to each option not already closed by risk, and an impassable
        // total closes both. The return value is the cost even when one option is closed.
        if (nTempMp == UltimateMPs)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
        }
        else
        {
            // For example, with Left closed by risk and a cost of 6, Left stays at UltimateMPs,
            // Right becomes 6, and 6 is returned.
            if (nLeft != UltimateMPs)
                nLeft = nTempMp;
            if (nRight != UltimateMPs)
                nRight = nTempMp;
        }
        return nTempMp;
    }
    /// <summary>
    /// Armored-car version of the tank rules with more blocks: scrub, rock, marsh, and hedge, wall
    /// or bocage sides. Occupancy checks apply in every ring usage. Streams cost 6, or 8 with a
    /// climb, and the terrain table is dearer, for example Clear 6, Grain 8 and shallow water 24 on
    /// flat ground.
    /// </summary>
    private int getMPcost_ArmoredCar(ref int nLeft, ref int nRight, VehicleDirection vehicleDirection, bool bOpenHatch, Types.Fraction fraction, bool bCPU, bool startAdjacent, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere,Hex actualHex)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water: case TerrainType.WaterObstacle: case TerrainType.GraveYard: case TerrainType.Trench: case TerrainType.Scrub:
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            default: if (t == TerrainType.Rock || hs == Types.HexSideType.Cliff || t == TerrainType.Marsh || hs == Types.HexSideType.Bocage || hs == HexSideType.Hedge || hs == HexSideType.Wall)
                {
                    nLeft = UltimateMPs;
                    nRight = UltimateMPs;
                    return UltimateMPs;
                }
                break;
        }

        if (hThere.terrainType == TerrainType.Blocked)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        // Unlike the tank rules, enemy and vehicle presence block even in victory-location rings.
        if (AnchorHex.bIsEnemyOccupied(fraction, 1))
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bVehicleInHex)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bIsBlaze)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        if (hs == Types.HexSideType.Hedge || hs == HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        bool bAlreadyHasElevationCost = false;
        int nTempMp = 0;
        // The ice check comes after the occupancy and hexside blocks here, but a match still
        // closes both options.
        if (theRing.bCanMoveOnIce == false)    //Not School Bus
        {
            if (hHere.bIsIce || hThere.bIsIce)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            }
        }
        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if (GetRiskByDirection(vehicleDirection) > fMaxVehicleRisk) nLeft = UltimateMPs;
            if (GetRiskByDirectionMinusOne(vehicleDirection) > fMaxVehicleRisk) nRight = UltimateMPs;
        }
        if (nLeft == UltimateMPs && nRight == UltimateMPs) { return UltimateMPs; } 

        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
        }

        // Streams are costlier than for tanks: 6, or 8 together with a climb.
        if (hHere.bHasStream)
        {
            if (bAlreadyHasElevationCost)
            {
                nTempMp += 8;
            }
            else
            {
                nTempMp += 6;
            }
        }
        if (hHere.bSmoke)
        {
            nTempMp += 2;
        }
        if (hHere.nHindranceWrecks > 0)
        {
            nTempMp += 2;
        }
        // A road crossing with an open hatch costs 1 and bypasses the terrain table, as for tanks.
        if (bOpenHatch && hs == Types.HexSideType.Road)
        {
            nTempMp += 1;
        }
        else
        {

            if ((hThere.terrainType == Types.TerrainType.Woods
                || hThere.terrainType == Types.TerrainType.Birchs
                || hThere.terrainType == Types.TerrainType.StoneBuilding
                || hThere.terrainType == Types.TerrainType.Bunker
                || hThere.terrainType == Types.TerrainType.WooddenBuilding) && hs != Types.HexSideType.Road)
            {
                nTempMp = UltimateMPs;
            }
            else if (hThere.terrainType == Types.TerrainType.Bridge && hs != Types.HexSideType.Road)
            {
                nTempMp = UltimateMPs;
            }
            else
            {
                // For example, Brush across a road side costs 6 and otherwise 8; Hamada costs 6 by
                // road and otherwise 12; Debris needs a road.
                switch (t)
                {
                    case TerrainType.StoneBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 6;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.WooddenBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 6;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Bunker:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 6;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    // Shallow water is the dearest open terrain for armoured cars at 24.
                    case TerrainType.ShallowWater:
                        nTempMp += 24;
                        break;
                    case TerrainType.ShellHole:
                        if (hHere.bIsTankObstacle)
                        {
                            nTempMp = UltimateMPs;
                        }
                        else
                            nTempMp += 6;
                        break;
                    case TerrainType.Beach:
                        nTempMp += 10;
                        break;
                    case TerrainType.Cactus:
                        if (hs == Types.HexSideType.Road)
                            nTempMp += 6;
                        else nTempMp = UltimateMPs;
                        break;
                    case TerrainType.Clear:
                    case TerrainType.Orchard:
                    case TerrainType.Sangar:
                        nTempMp += 6;
                        break;
                    case TerrainType.Grain:
                    case TerrainType.PlowedField:
                        nTempMp += 8;
                        break;
                    case TerrainType.Brush:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 6;
                        }
                        else
                            nTempMp += 8;
                        break;
                    case TerrainType.Debris:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 6;
                        }
                        else
                        {
                            nTempMp = UltimateMPs;
                        }
                        break;
                    case TerrainType.Hamada:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 6;
                        }
                        else
                            nTempMp += 12;
                        break;
                    case TerrainType.Bridge: if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 6;
                        }
                        else
                        { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Woods:
                    case TerrainType.Birchs:
                        {
                            if (hs == Types.HexSideType.Road)
                            {
                                nTempMp += 6;
                            }
                            else
                            {
                                nTempMp = UltimateMPs;
                            }
                            break;
                        }
                }
            }
        }
        if (nTempMp == UltimateMPs)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
        }
        else
        {
            if (nLeft != UltimateMPs)
                nLeft = nTempMp;
            if (nRight != UltimateMPs)
                nRight = nTempMp;
        }
        return nTempMp;
    }
    /// <summary>
    /// Half-track version: scrub, rock, marsh, and wall or bocage sides are closed, but a hedge
    /// only adds 2. Streams cost 4, or 6 with a climb, and occupancy blocks in every ring usage.
    /// </summary>
    private int getMPcost_HalfTrackMovement(ref int nLeft, ref int nRight, VehicleDirection vehicleDirection, bool bOpenHatch, Types.Fraction fraction, bool bCPU, bool startAdjacent, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere,Hex actualHex)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water: case TerrainType.WaterObstacle: case TerrainType.GraveYard: case TerrainType.Trench: case TerrainType.Scrub:
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            default: if (t == TerrainType.Rock || hs == Types.HexSideType.Cliff || t == TerrainType.Marsh || hs == Types.HexSideType.Bocage || hs == HexSideType.Wall)
                {
                    nLeft = UltimateMPs;
                    nRight = UltimateMPs;
                    return UltimateMPs;
                }
                break;
        }
        if (hThere.terrainType == TerrainType.Blocked)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, 1))
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bVehicleInHex)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bIsBlaze)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // Hedges are left out here, so they are charged below instead of blocking.
        if (hs == Types.HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        bool bAlreadyHasElevationCost = false;
        int nTempMp = 0;
        if (theRing.bCanMoveOnIce == false)    //Not School Bus
        {
            if (hHere.bIsIce || hThere.bIsIce)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            }
        }
        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if (GetRiskByDirection(vehicleDirection) > fMaxVehicleRisk) nLeft = UltimateMPs;
            if (GetRiskByDirectionMinusOne(vehicleDirection) > fMaxVehicleRisk) nRight = UltimateMPs;
        }
        if (nLeft == UltimateMPs && nRight == UltimateMPs) { return UltimateMPs; } 

        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
        }

        // Stream cost for half-tracks: 4, or 6 together with a climb.
        if (hHere.bHasStream)
        {
            if (bAlreadyHasElevationCost)
            {
                nTempMp += 6;
            }
            else
            {
                nTempMp += 4;
            }
        }
        if (hHere.bSmoke)
        {
            nTempMp += 2;
        }
        if (hHere.nHindranceWrecks > 0)
        {
            nTempMp += 2;
        }
        // A hedge side adds 2, on top of any open-hatch road or terrain cost.
        if (hs == Types.HexSideType.Hedge)
        {
            nTempMp += 2;
        }
        if (bOpenHatch && hs == Types.HexSideType.Road)
        {
            nTempMp += 1;
        }
        else
        {

            if ((hThere.terrainType == Types.TerrainType.Woods
                || hThere.terrainType == Types.TerrainType.Birchs
                || hThere.terrainType == Types.TerrainType.StoneBuilding
                || hThere.terrainType == Types.TerrainType.Bunker
                || hThere.terrainType == Types.TerrainType.WooddenBuilding) && hs != Types.HexSideType.Road)
            {
                nTempMp = UltimateMPs;
            }
            else if (hThere.terrainType == Types.TerrainType.Bridge && hs != Types.HexSideType.Road)
            {
                nTempMp = UltimateMPs;
            }
            else
            {
                // For example, Clear, Grain or Sangar cost 2, Beach 8, and Brush 2 by road or 4
                // otherwise. Debris, Hamada and Cactus need a road side.
                switch (t)
                {
                    case TerrainType.StoneBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.WooddenBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Bunker:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.ShallowWater:
                        nTempMp += 8;
                        break;
                    case TerrainType.ShellHole:
                        if (hHere.bIsTankObstacle)
                        {
                            nTempMp = UltimateMPs;
                        }
                        else
                            nTempMp += 2;
                        break;
                    case TerrainType.Beach:
                        nTempMp += 8;
                        break;
                    case TerrainType.Clear:
                    case TerrainType.Orchard:
                    case TerrainType.Grain:
                    case TerrainType.PlowedField:
                    case TerrainType.Sangar:
                        nTempMp += 2;
                        break;
                    case TerrainType.Brush:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else
                            nTempMp += 4;
                        break;
                    case TerrainType.Debris:
                    case TerrainType.Hamada:
                    case TerrainType.Cactus:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Bridge: if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else
                        { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Woods:
                    case TerrainType.Birchs:
                        {
                            if (hs == Types.HexSideType.Road)
                            {
                                nTempMp += 2;
                            }
                            else
                            {
                                nTempMp = UltimateMPs;
                            }
                            break;
                        }
                }
            }
        }
        if (nTempMp == UltimateMPs)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
        }
        else
        {
            if (nLeft != UltimateMPs)
                nLeft = nTempMp;
            if (nRight != UltimateMPs)
                nRight = nTempMp;
        }
        return nTempMp;
    }
    /// <summary>
    /// Truck version: shallow water, scrub, rock and marsh, and hedge, wall or bocage sides, are
    /// closed. Any road hexside costs 1 and bypasses the terrain table. Off-road terrain is
    /// expensive, for example Clear 8, Grain 10, Brush 12 and Beach 14, and streams cost 8, or 10
    /// with a climb.
    /// </summary>
    private int getMPcost_TruckMovement(ref int nLeft, ref int nRight, VehicleDirection vehicleDirection, Types.Fraction fraction, bool bCPU, bool startAdjacent, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex)
    {
        switch (t)
        {
            // Trucks also lose ShallowWater, which tanks and half-tracks may enter at a cost.
            case TerrainType.Blocked: case TerrainType.Water: case TerrainType.WaterObstacle: case TerrainType.GraveYard: case TerrainType.Scrub: case TerrainType.Trench: case TerrainType.ShallowWater:
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            default: if (t == TerrainType.Rock || hs == Types.HexSideType.Cliff || t == TerrainType.Marsh || hs == Types.HexSideType.Bocage || hs == HexSideType.Wall || hs == HexSideType.Hedge)
                {
                    nLeft = UltimateMPs;
                    nRight = UltimateMPs;
                    return UltimateMPs;
                }
                break;
        }
        if (hThere.terrainType == TerrainType.Blocked)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, 1))
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bVehicleInHex)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bIsBlaze)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        if (theRing.bCanMoveOnIce == false)    //Not School Bus
        {
            if (hHere.bIsIce || hThere.bIsIce)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;
            }
        }
        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if (GetRiskByDirection(vehicleDirection) > fMaxVehicleRisk) nLeft = UltimateMPs;
            if (GetRiskByDirectionMinusOne(vehicleDirection) > fMaxVehicleRisk) nRight = UltimateMPs;
        }

        if (nLeft == UltimateMPs && nRight == UltimateMPs) { return UltimateMPs; } 
        bool bAlreadyHasElevationCost = false;
        int nTempMp = 0;
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                nTempMp += 8;
                bAlreadyHasElevationCost = true;
            }
        }

        // Stream cost for trucks: 8, or 10 together with a climb.
        if (hHere.bHasStream)
        {
            if (bAlreadyHasElevationCost)
            {
                nTempMp += 10;
            }
            else
            {
                nTempMp += 8;
            }
        }
        if (hHere.bSmoke)
        {
            nTempMp += 2;
        }
        if (hHere.nHindranceWrecks > 0)
        {
            nTempMp += 2;
        }
        // Trucks have no hatch parameter, so every road crossing takes this branch.
        if (hs == Types.HexSideType.Road)
        {
            nTempMp += 1;
        }
        else
        {

            if ((hThere.terrainType == Types.TerrainType.Woods
                || hThere.terrainType == Types.TerrainType.Birchs
                || hThere.terrainType == Types.TerrainType.StoneBuilding
                || hThere.terrainType == Types.TerrainType.Bunker
                || hThere.terrainType == Types.TerrainType.WooddenBuilding) && hs != Types.HexSideType.Road)
            {
                nTempMp = UltimateMPs;
            }
            else if (hThere.terrainType == Types.TerrainType.Bridge && hs != Types.HexSideType.Road)
            {
                nTempMp = UltimateMPs;
            }
            else
            {
                // Reached only for non-road sides. That is why the road branches of the building,
                // bridge, woods and rough-terrain cases below never apply here.
                switch (t)
                {
                    case TerrainType.StoneBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.WooddenBuilding:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Bunker:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.ShellHole:
                        if (hHere.bIsTankObstacle)
                        {
                            nTempMp = UltimateMPs;
                        }
                        else
                            nTempMp += 8;
                        break;
                    case TerrainType.Beach:
                        nTempMp += 14;
                        break;
                    case TerrainType.Clear:
                    case TerrainType.Orchard:
                    case TerrainType.Sangar:
                        nTempMp += 8;
                        break;
                    case TerrainType.Debris:
                    case TerrainType.Hamada:
                    case TerrainType.Cactus:
                        if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Grain:
                    case TerrainType.PlowedField:
                        nTempMp += 10;
                        break;
                    case TerrainType.Brush:
                        nTempMp += 12;
                        break;
                    case TerrainType.Bridge: if (hs == Types.HexSideType.Road)
                        {
                            nTempMp += 2;
                        }
                        else
                        { nTempMp = UltimateMPs; }
                        break;
                    case TerrainType.Woods:
                    case TerrainType.Birchs:
                        {
                            if (hs == Types.HexSideType.Road)
                            {
                                nTempMp += 2;
                            }
                            else
                            {
                                nTempMp = UltimateMPs;
                            }
                            break;
                        }
                }
            }
        }
        if (nTempMp == UltimateMPs)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
        }
        else
        {
            if (nLeft != UltimateMPs)
                nLeft = nTempMp;
            if (nRight != UltimateMPs)
                nRight = nTempMp;
        }
        return nTempMp;
    }
    /// <summary>
    /// Water movement: after the common blocks, only Water, Marsh and ShallowWater hexes can be
    /// entered, each at a flat 6. Elevation, hexsides and hindrances are ignored.
    /// </summary>
    private int getMPcost_WaterMovement(ref int nLeft, ref int nRight, VehicleDirection vehicleDirection, Types.Fraction fraction, bool bCPU, bool startAdjacent, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex)
    {
        if (t == TerrainType.Blocked || t == TerrainType.WaterObstacle)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Blocked)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, 1))
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bVehicleInHex)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bIsBlaze)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // Every other terrain is closed before the risk gate runs.
        if (t != TerrainType.Water && t != TerrainType.Marsh && t != TerrainType.ShallowWater)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }

        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if (GetRiskByDirection(vehicleDirection) > fMaxVehicleRisk) nLeft = UltimateMPs;
            if (GetRiskByDirectionMinusOne(vehicleDirection) > fMaxVehicleRisk) nRight = UltimateMPs;
        }

        if (nLeft == UltimateMPs && nRight == UltimateMPs) { return UltimateMPs; }
        int nTempMp = 0;
        // This condition always holds after the check above, so every open side costs 6 before the
        // risk split.
        if (t == TerrainType.Water || t == TerrainType.Marsh || t == TerrainType.ShallowWater) 
        { nTempMp = 6; }

         if (nTempMp == UltimateMPs)
        { 
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
        }
        else
        {
            if (nLeft != UltimateMPs)
                nLeft = nTempMp;
            if (nRight != UltimateMPs)
                nRight = nTempMp;
        }
        return nTempMp;
    }
    /// <summary>
    /// Amphibious movement: Water or Marsh costs a flat 8 after the common blocks and the risk
    /// gate. Any other terrain is priced by the tank rules, which repeat the common checks.
    /// </summary>
    private int getMPcost_AmphibiousMovement(ref int nLeft, ref int nRight, VehicleDirection vehicleDirection, bool bOpenHatch, Types.Fraction fraction, bool bCPU, bool startAdjacent, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex)
    {
        if (t == TerrainType.Blocked || t == TerrainType.WaterObstacle)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Blocked)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, 1))
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (AnchorHex.bVehicleInHex)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bIsBlaze)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                nLeft = UltimateMPs;
                nRight = UltimateMPs;
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // ShallowWater is handed to the tank rules as well, where it costs 8 plus any elevation
        // and hindrance surcharges.
        if (t != TerrainType.Water && t != TerrainType.Marsh)
        {
            return getMPcost_Tank(ref nLeft, ref nRight, vehicleDirection, bOpenHatch, fraction, bCPU, startAdjacent, t, hs, eHere, eThere, hHere, hThere, actualHex);
        }
        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if(GetRiskByDirection(vehicleDirection) > fMaxVehicleRisk) nLeft = UltimateMPs;
            if (GetRiskByDirectionMinusOne(vehicleDirection) > fMaxVehicleRisk) nRight = UltimateMPs;
        }

        if (nLeft == UltimateMPs && nRight == UltimateMPs) { return UltimateMPs; }
        int nTempMp = 0;
        // Flat price for swimming, with no elevation, hexside or hindrance surcharges.
        if (t == TerrainType.Water || t == TerrainType.Marsh)
        { nTempMp = 8; }
        
        if (nTempMp == UltimateMPs)
        {
            nLeft = UltimateMPs;
            nRight = UltimateMPs;
        }
        else
        {
            if (nLeft != UltimateMPs)
                nLeft = nTempMp;
            if (nRight != UltimateMPs)
                nRight = nTempMp;
        }
        return nTempMp;
    }

    /// <summary>
    /// Fills the six side costs for an infantry-type move, records wire penalties in the fromWire
    /// flags, and then prices stairs. The arguments play the same roles as in the vehicle version,
    /// so the neighbour's elevation is eHere and this hex's is eThere. Unanchored or Blocked hexes
    /// keep their reset values, and an exception is logged.
    /// </summary>
    public void getInfantryMovementCostsToEnterThisHex(bool bOpenHatch, MovementType movementType, bool startAdjacent, bool bMovedThisTurn, Fraction fraction, bool bCPU, int nMovingSquads, int nMovingLeader, Hex actualHex)
    {
        try {
            if (AnchorHex == null || AnchorHex == m_hexField.NullHex || AnchorHex.terrainType == TerrainType.Blocked)
                return;
            NOmps = getInfantryMPcost(bOpenHatch, fraction, bCPU, movementType, startAdjacent, nMovingSquads, nMovingLeader, AnchorHex.terrainType, AnchorHex.NOhexSide, AnchorHex.hNO.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hNO,actualHex,ref NO_fromWire);
            Omps = getInfantryMPcost(bOpenHatch, fraction, bCPU, movementType, startAdjacent, nMovingSquads, nMovingLeader, AnchorHex.terrainType, AnchorHex.OhexSide, AnchorHex.hO.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hO,actualHex,ref O_fromWire);
            SOmps = getInfantryMPcost(bOpenHatch, fraction, bCPU, movementType, startAdjacent, nMovingSquads, nMovingLeader, AnchorHex.terrainType, AnchorHex.SOhexSide, AnchorHex.hSO.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hSO,actualHex,ref SO_fromWire);
            SWmps = getInfantryMPcost(bOpenHatch, fraction, bCPU, movementType, startAdjacent, nMovingSquads, nMovingLeader, AnchorHex.terrainType, AnchorHex.SWhexSide, AnchorHex.hSW.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hSW,actualHex,ref SW_fromWire);
            Wmps = getInfantryMPcost(bOpenHatch, fraction, bCPU, movementType, startAdjacent, nMovingSquads, nMovingLeader, AnchorHex.terrainType, AnchorHex.WhexSide, AnchorHex.hW.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hW,actualHex,ref W_fromWire);
            NWmps = getInfantryMPcost(bOpenHatch, fraction, bCPU, movementType, startAdjacent, nMovingSquads, nMovingLeader, AnchorHex.terrainType, AnchorHex.NWhexSide, AnchorHex.hNW.Elevation, AnchorHex.Elevation, AnchorHex, AnchorHex.hNW,actualHex,ref NW_fromWire);

            // Stairs are priced only for these foot movement types. Gun types leave UPmps and
            // DOWNmps as they were, which after ResetMPs is UltimateMPs.
            if (movementType == MovementType.InfantryType || movementType == MovementType.RoutType || movementType == MovementType.AvoidInterdictionType || movementType == MovementType.LowCrallType || movementType == Types.MovementType.AdvanceType
                || movementType == Types.MovementType.VictoryLocationInfantryMovment)
            {
                // Stairs are closed in a hex without stairs, in water, and in fire unless it is
                // the current hex. They are also closed in an enemy-occupied hex, except that an
                // advance may still use them.
                if(AnchorHex.bHasStairs == false
                    || (AnchorHex.bIsEnemyOccupied(fraction, nMovingSquads+nMovingLeader) && movementType != Types.MovementType.AdvanceType)
                    || AnchorHex.terrainType == TerrainType.Water || (AnchorHex.bIsBlaze && AnchorHex != actualHex)
                    )
                {
                    UPmps = UltimateMPs;
                    DOWNmps = UltimateMPs;
                }
                else
                {
                    // Using stairs costs 2 either way, subject to the stacking limits, which rout
                    // and interdiction-avoiding moves skip.
                    UPmps = 2;
                    DOWNmps = 2;
                    if (movementType != MovementType.RoutType && movementType != MovementType.AvoidInterdictionType)
                    {
                        if (nMovingSquads + AnchorHex.nMMCs(fraction) > nSquadMaximum)
                        {
                            UPmps = UltimateMPs;
                            DOWNmps = UltimateMPs;
                        }
                        if (nMovingLeader + AnchorHex.nSMCs(fraction) > nLeaderMaximum)
                        {
                            UPmps = UltimateMPs;
                            DOWNmps = UltimateMPs;
                        }
                    }
                    // Types other than plain infantry and victory-location moves may use stairs
                    // only when bAdvanceAble is set.
                    if (movementType != MovementType.InfantryType && movementType != MovementType.VictoryLocationInfantryMovment && bAdvanceAble == false)
                    {
                        UPmps = UltimateMPs;
                        DOWNmps = UltimateMPs;
                    }
                }
            }

        }
        catch { Debug.Log("Error in getInfantryMovementCostsToEnterThisHex " + AnchorHex.sName); }
    }
    /// <summary>
    /// Dispatches on the movement type.
    /// </summary>
    private int getInfantryMPcost(bool bOpenHatch, Types.Fraction fraction, bool bCPU, MovementType movementType, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere,Hex actualHex,ref bool bFromWire)
    {
        int n = 0;
        switch (movementType)
        {
            // GunType shares the plain infantry rules. Only the infantry, rout,
            // interdiction-avoiding and low-crawl rules take the wire flag.
            case Types.MovementType.InfantryType: case Types.MovementType.GunType: n = getMPcost_InfantryMovement(fraction, bCPU, startAdjacent, nMovingSquads, nMovingLeader, t, hs, eHere, eThere, hHere, hThere, actualHex,ref bFromWire); break;
            case MovementType.GunPushing: n = getMPcost_GunPushingMovement(fraction, bCPU, startAdjacent, nMovingSquads, nMovingLeader, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            case Types.MovementType.RoutType: n = getMPcost_RoutMovement(fraction, bCPU, startAdjacent, nMovingSquads, nMovingLeader, t, hs, eHere, eThere, hHere, hThere, actualHex, ref bFromWire); break;
            case Types.MovementType.AvoidInterdictionType:n = getMPcost_AvoidInterdictiontMovement(fraction, bCPU, startAdjacent, nMovingSquads, nMovingLeader, t, hs, eHere, eThere, hHere, hThere, actualHex,ref bFromWire); break;
            case Types.MovementType.LowCrallType: n = getMPcost_LowCrallMovement(fraction, bCPU, startAdjacent, nMovingSquads, nMovingLeader, t, hs, eHere, eThere, hHere, hThere, actualHex,ref bFromWire); break;
            case Types.MovementType.AdvanceType: n = getMPcost_AdvanceMovement(fraction, bCPU, startAdjacent, nMovingSquads, nMovingLeader, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            case Types.MovementType.VictoryLocationInfantryMovment: n = getMPcost_VictoryLocationInfantryMovement(fraction, bCPU, startAdjacent, nMovingSquads, nMovingLeader, t, hs, eHere, eThere, hHere, hThere, actualHex); break;
            default: Debug.LogError(movementType.ToString() + " not found "); break;
        }
        return n;
    }
    /// <summary>
    /// Plain infantry entry cost. A chain of checks returns UltimateMPs first: impassable terrain
    /// or sides, enemy occupation judged with the moving squad and leader count, fire outside the
    /// current hex, a foreign exit arrow, bunker walls, the CPU risk ceiling, stacking limits, and
    /// crossing between different buildings above ground. The cost is then the hindrances plus a
    /// terrain charge that is larger on a one-level climb.
    /// </summary>
    private int getMPcost_InfantryMovement(Types.Fraction fraction, bool bCPU, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere,Hex actualHex,ref bool bFromWire)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water:
                return UltimateMPs;                
            // Cliff sides and a Blocked neighbour close the side.
            default: if (hThere.terrainType == TerrainType.Blocked || hs == Types.HexSideType.Cliff)
                {
                    return UltimateMPs;
                }
                break;
        }
        if (hs == HexSideType.RowHouse)
        {
            return UltimateMPs;
        }
        // The moving squad and leader count is passed along, so the result can depend on the size
        // of the group.
        if (AnchorHex.bIsEnemyOccupied(fraction, nMovingSquads+nMovingLeader))
        {
            return UltimateMPs;
        }
        // Fire in the entered hex blocks, except for the hex the unit stands in.
        if (hHere != actualHex)
            if (hHere.bIsBlaze)
            {
                return UltimateMPs;
            }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // A bunker on either side of the move must be crossed at a BunkerEntrance hexside. t and
        // hHere belong to the same hex here, so the first two tests agree.
        if (t == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }

        // CPU risk ceiling, skipped for the hex the unit stands in. With m_fRisk still at its
        // reset value of 1, every other hex is closed.
        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if (m_ring.theCounter.Hunter.Front != null && m_ring.theCounter.Hunter.Front.bHighRisk)
            {
                if (m_fRisk > fHighRiskInfantry) { return UltimateMPs; }
            }
            else
            {
                if (m_fRisk > fLowRiskInfantry) { return UltimateMPs; }
            }
        }

        // Victory-location rings ignore stacking.
        if (m_ring.m_RingUsageType != Types.RingUsageType.VictoryLocationInfantryUsage)
        {
            if (nMovingSquads + hHere.nMMCs(fraction) > nSquadMaximum)
            {
                return UltimateMPs;
            }
            if (nMovingLeader + hHere.nSMCs(fraction) > nLeaderMaximum)
            {
                return UltimateMPs;
            }
        }
        // Crossing between two different buildings is closed when both hexes are above ground
        // level. A building flag without a Building object is logged and is not blocked by this
        // rule.
        if (hHere.bIsBuilding && hThere.bIsBuilding)
        {
            if (!hHere.Building) Debug.LogError(hHere.sName);
            if (!hThere.Building) Debug.LogError(hThere.sName);
            if (hHere.Building)
                if (hThere.Building)
                    if (hHere.Building.ID != hThere.Building.ID)
                        if (hHere.m_StoryLevel > 0)
                            if (hThere.m_StoryLevel > 0)
                                return UltimateMPs;
        }
        int nActualMps = 0;
        bool bAlreadyHasElevationCost = false, NonClassic = false;
        // A one-level climb into this hex sets bAlreadyHasElevationCost, which only raises later
        // surcharges; nothing is added for the climb itself.
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            // Any other elevation change, including every descent, counts as NonClassic and
            // matters only for the trench rules below.
            if (!bAlreadyHasElevationCost) { NonClassic = true; }
        }

        bool bRoad = false;
        // Climbing in snow costs 2 more unless the side is a road and roads are paved. bRoad is
        // set only on climbs, where it lowers the woods-type climb cost.
        if (bAlreadyHasElevationCost)
        {
            if (m_bSnow)
            {
                if (hs == Types.HexSideType.Road && m_bPavedRoads)
                {
                    bRoad = true;
                }
                else
                    nActualMps += 2;
            }
            else
            {
                if (hs == Types.HexSideType.Road)
                {
                    bRoad = true;
                }
            }
        }

        // Hedge, wall and bocage sides each add 2 for infantry.
        if (hs == HexSideType.Hedge || hs == HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nActualMps += 2;
        }

        // A stream in the entered hex costs 2, or 4 on a climb, unless the hexside itself is a
        // stream.
        if (hHere.bHasStream && hs != HexSideType.Stream)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        if (hHere.bSmoke)
        {
            nActualMps += 2;
        }
        // Entering a trench hex other than through a trench or bunker-entrance side is closed on a
        // climb.
        if (hs != HexSideType.Trench && hHere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (bAlreadyHasElevationCost)
                return UltimateMPs;
        }
        // Coming from a trench neighbour other than through those sides is closed on any
        // NonClassic elevation change.
        if (hs != HexSideType.Trench && hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (NonClassic)
                return UltimateMPs;
        }
        // Trench sides cost 2, or 4 on a climb, and skip the trench, wire and cactus surcharges
        // below.
        if (hs == HexSideType.Trench)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        else
        {
            if (hHere.terrainType == TerrainType.Trench || (hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance))
            {
                nActualMps += 2;
            }
            // Wire in the entered hex adds 4 and sets the caller's fromWire flag, which later
            // freezes the flood in this hex. Victory-location rings ignore wire.
            if (theRing.m_RingUsageType != RingUsageType.VictoryLocationInfantryUsage)
            {
                if (hHere.bIsWire && hs != HexSideType.BunkerEntrance)
                {
                    bFromWire = true;
                    nActualMps += 4;
                }
            }
            // Cactus adds 4 unless entered by road or path. The terrain table below charges cactus
            // again.
            if (hHere.terrainType == TerrainType.Cactus) {
                if(hs != HexSideType.Road && hs != HexSideType.Path)
                    nActualMps += 4;
                }
        }

        // Terrain surcharge for the entered hex. The Trench case adds nothing, since its cost came
        // from the trench block above.
        switch (t)
        {
            case TerrainType.Trench: if (hs == HexSideType.Trench || hs == HexSideType.BunkerEntrance)
                {
                    //do nothing
                }
                break;
            case TerrainType.ShellHole:
            case TerrainType.Beach:
            case TerrainType.Clear:
            case TerrainType.Orchard:
            case TerrainType.Hamada:
            case TerrainType.Sangar:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Bridge:
                nActualMps += 2;
                break;
            // Scrub costs 6, or 12 on a climb, and a path side cuts that to 2 or 4.
            case TerrainType.Scrub:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 12;
                }
                else
                {
                    if ( hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 6;
                }
                break;
            // For example, flat Woods without a path costs 4. On a climb with a snow-free road
            // side, bRoad gives 4; off-road it costs 6.
            case TerrainType.Woods:
            case TerrainType.Rock:
            case TerrainType.Brush:
            case TerrainType.Debris:
            case TerrainType.Birchs:
            case TerrainType.Cactus:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path|| bRoad)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 6;
                }
                else
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 4;
                }
                break;
            case TerrainType.Grain:
            case TerrainType.PlowedField:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 3;
                }
                break;
            // Only a BunkerEntrance side reaches here because of the earlier checks, at 4, or 6 on
            // a climb.
            case TerrainType.Bunker:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 6;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                else
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                break;
            case TerrainType.StoneBuilding:
            case TerrainType.WooddenBuilding:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 4;
                }
                break;
            case TerrainType.Marsh:
            case TerrainType.WaterObstacle:
                nActualMps += 8;
                break;
            case TerrainType.ShallowWater:
                nActualMps += 8;
                break;
            case TerrainType.GraveYard:
                {
                    if (bAlreadyHasElevationCost)
                        nActualMps += 4;
                    else
                        nActualMps += 2;
                    break;
                }
        }
        // Bridges on either side must be crossed by road; otherwise the computed cost is
        // discarded.
        if (hHere.terrainType == TerrainType.Bridge || hThere.terrainType == TerrainType.Bridge)
        {
            if (hs != HexSideType.Road)
            {
                return UltimateMPs;
            }
        }
        return nActualMps;
    }
    /// <summary>
    /// Advance entry cost: only a single step out of the unit's current hex is priced, and any
    /// other neighbour returns UltimateMPs. Enemy occupation is not checked, stacking always
    /// applies, and there are no wire or cactus surcharges. The terrain table matches plain
    /// infantry except that Trench terrain costs like Clear.
    /// </summary>
    private int getMPcost_AdvanceMovement(Types.Fraction fraction, bool bCPU, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water:
                return UltimateMPs;
            default:
                if (hThere.terrainType == TerrainType.Blocked || hs == Types.HexSideType.Cliff)
                {
                    return UltimateMPs;
                }
                break;
        }
        if (hs == HexSideType.RowHouse)
        {
            return UltimateMPs;
        }
        if (hHere != actualHex)
            if (hHere.bIsBlaze)
            {
                return UltimateMPs;
            }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // hThere is the neighbour being left, and it must be the unit's own hex.
        if (hThere != actualHex)
        {
            return UltimateMPs;
        }
        if (nMovingSquads + hHere.nMMCs(fraction) > nSquadMaximum)
        {
            return UltimateMPs;
        }
        if (nMovingLeader + hHere.nSMCs(fraction) > nLeaderMaximum)
        {
            return UltimateMPs;
        }

        // Uses the advance ceilings of 0.76. Since hThere is the current hex, hHere never is, so
        // for the CPU the reset risk of 1 closes the hex.
        if (bCPU && actualHex != hHere)          //if its the current hex, its ok.
        {
            if (m_ring.theCounter.Hunter.Front != null && m_ring.theCounter.Hunter.Front.bHighRisk)
            {
                if (m_fRisk > fHighRiskInfantryAdavnce) { return UltimateMPs; }
            }
            else
            {
                if (m_fRisk > fLowRiskInfantryAdavnce ) { return UltimateMPs; }
            }
        }

        // Crossing between two buildings above ground is closed here too.
        if (hHere.bIsBuilding && hThere.bIsBuilding)
        {
            if (!hHere.Building) Debug.LogError(hHere.sName);
            if (!hThere.Building) Debug.LogError(hThere.sName);
            if (hHere.Building)
                if (hThere.Building)
                    if (hHere.Building.ID != hThere.Building.ID)
                        if (hHere.m_StoryLevel > 0)
                            if (hThere.m_StoryLevel > 0)
                                return UltimateMPs;
        }
        if (t == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        int nActualMps = 0;
        bool bAlreadyHasElevationCost = false, NonClassic=false;
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            if (!bAlreadyHasElevationCost) { NonClassic = true; }
        }
        bool bRoad = false;

        // The snow rule and bRoad work as in plain infantry.
        if (bAlreadyHasElevationCost)
        {
            if (m_bSnow)
            {
                if (hs == Types.HexSideType.Road && m_bPavedRoads)
                {
                    bRoad = true;
                }
                else
                    nActualMps += 2;
            }
            else
            {
                if (hs == Types.HexSideType.Road)
                {
                    bRoad = true;
                }
            }
        }

        if (hs == HexSideType.Hedge || hs == HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nActualMps += 2;
        }

        if (hHere.bHasStream && hs != HexSideType.Stream)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        if (hHere.bSmoke)
        {
            nActualMps += 2;
        }
        if (hs != HexSideType.Trench && hHere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (bAlreadyHasElevationCost)
                return UltimateMPs;
        }
        if (hs != HexSideType.Trench && hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (NonClassic)
                return UltimateMPs;
        }
        if (hs == HexSideType.Trench)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        else if (hHere.terrainType == TerrainType.Trench || (hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance))
        {
            nActualMps += 2;
        }

        // Trench terrain joins the Clear group here and costs 2, or 4 on a climb.
        switch (t)
        {
            case TerrainType.Clear:
            case TerrainType.Orchard:
            case TerrainType.ShellHole:
            case TerrainType.Beach:
            case TerrainType.Trench:
            case TerrainType.Hamada:
            case TerrainType.Sangar:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Bridge:
                nActualMps += 2;
                break;
            case TerrainType.Scrub:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 12;
                }
                else
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 6;
                }
                break;
            case TerrainType.Woods:
            case TerrainType.Rock:
            case TerrainType.Brush:
            case TerrainType.Debris:
            case TerrainType.Birchs:
            case TerrainType.Cactus:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path || bRoad)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 6;
                }
                else
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 4;
                }
                break;
            case TerrainType.Grain:
            case TerrainType.PlowedField:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 3;
                }
                break;
            case TerrainType.Bunker:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 6;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                else
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                break;
            case TerrainType.StoneBuilding:
            case TerrainType.WooddenBuilding:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 4;
                }
                break;
            case TerrainType.Marsh:
            case TerrainType.WaterObstacle:
            case TerrainType.ShallowWater:
                nActualMps += 8;
                break;
            case TerrainType.GraveYard:
                {
                    if (bAlreadyHasElevationCost)
                        nActualMps += 4;
                    else
                        nActualMps += 2;
                    break;
                }
        }
        if (hHere.terrainType == TerrainType.Bridge || hThere.terrainType == TerrainType.Bridge)
        {
            if (hs != HexSideType.Road)
            {
                return UltimateMPs;
            }
        }
        return nActualMps;
    }
    /// <summary>
    /// Gun-pushing entry cost, doubled at the end: for example, flat Clear 2 becomes 4 and off-road
    /// Woods 4 becomes 8. Compared with plain infantry, it also refuses hexes holding a vehicle,
    /// cactus without road or path, and tank-obstacle shell holes. It applies the CPU risk ceiling
    /// even in the current hex, prices Scrub without a path discount and puts Hamada with the woods
    /// group.
    /// </summary>
    private int getMPcost_GunPushingMovement(Types.Fraction fraction, bool bCPU, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex)
    {
        // A vehicle in the entered hex blocks a pushed gun outright, before any terrain check.
        if (AnchorHex.bVehicleInHex)
        {
            return UltimateMPs;
        }
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water:
                return UltimateMPs;
            default:
                if (hThere.terrainType == TerrainType.Blocked || hs == Types.HexSideType.Cliff)
                {
                    return UltimateMPs;
                }
                break;
        }
        if (hs == HexSideType.RowHouse)
        {
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, nMovingSquads+nMovingLeader))
        {
            return UltimateMPs;
        }
        if (hHere != actualHex)
            if (hHere.bIsBlaze)
            {
                return UltimateMPs;
            }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }

        // There is no current-hex exemption here, unlike the other infantry types.
        if (bCPU)
        {
            if (m_ring.theCounter.Hunter.Front != null && m_ring.theCounter.Hunter.Front.bHighRisk)
            {
                if (m_fRisk > fHighRiskInfantry) { return UltimateMPs; }
            }
            else
            {
                if (m_fRisk > fLowRiskInfantry) { return UltimateMPs; }
            }
        }
        // Stacking limits apply in every ring usage for gun pushing.
        if (nMovingSquads + hHere.nMMCs(fraction) > nSquadMaximum)
        {
            return UltimateMPs;
        }
        if (nMovingLeader + hHere.nSMCs(fraction) > nLeaderMaximum)
        {
            return UltimateMPs;
        }
        if (hHere.bIsBuilding && hThere.bIsBuilding)
        {
            if (!hHere.Building) Debug.LogError(hHere.sName);
            if (!hThere.Building) Debug.LogError(hThere.sName);
            if (hHere.Building)
                if (hThere.Building)
                    if (hHere.Building.ID != hThere.Building.ID)
                        if (hHere.m_StoryLevel > 0)
                            if (hThere.m_StoryLevel > 0)
                                return UltimateMPs;
        }
        if (t == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        int nActualMps = 0;
        bool bAlreadyHasElevationCost = false, NonClassic = false;
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            if (!bAlreadyHasElevationCost) { NonClassic = true; }
        }

        bool bRoad = false;
        if (bAlreadyHasElevationCost)
        {
            if (m_bSnow)
            {
                if (hs == Types.HexSideType.Road && m_bPavedRoads)
                {
                    bRoad = true;
                }
                else
                    nActualMps += 2;
            }
            else
            {
                if (hs == Types.HexSideType.Road)
                {
                    bRoad = true;
                }
            }
        }

        if (hs == HexSideType.Hedge || hs == HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nActualMps += 2;
        }

        if (hHere.bHasStream && hs != HexSideType.Stream)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        if (hHere.bSmoke)
        {
            nActualMps += 2;
        }
        if (hs != HexSideType.Trench && hHere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (bAlreadyHasElevationCost)
                return UltimateMPs;
        }
        if (hs != HexSideType.Trench && hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (NonClassic)
                return UltimateMPs;
        }
        if (hs == HexSideType.Trench)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        else
        {
            if (hHere.terrainType == TerrainType.Trench || (hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance))
            {
                nActualMps += 2;
            }
            // Cactus without a road or path is closed rather than surcharged.
            if (hHere.terrainType == TerrainType.Cactus)
            {
                if (hs != HexSideType.Road && hs != HexSideType.Path)
                    return UltimateMPs;
            }
        }

        switch (t)
        {
            // A tank-obstacle shell hole sets UltimateMPs, which the final doubling turns into
            // 19998; the flood treats it like any cost above the budget.
            case TerrainType.ShellHole:
                if (hHere.bIsTankObstacle)
                {
                    nActualMps = UltimateMPs;
                }
                else if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Clear:
            case TerrainType.Orchard:
            case TerrainType.Beach:
            case TerrainType.Trench:
            case TerrainType.Sangar:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Bridge:
                nActualMps += 2;
                break;
            // No path discount for scrub: 6, or 12 on a climb.
            case TerrainType.Scrub:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 12;
                }
                else
                {
                    nActualMps += 6;
                }
                break;
            case TerrainType.Woods:
            case TerrainType.Rock:
            case TerrainType.Brush:
            case TerrainType.Debris:
            case TerrainType.Birchs:
            case TerrainType.Hamada:
            case TerrainType.Cactus:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path || bRoad)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 6;
                }
                else
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 4;
                }
                break;
            case TerrainType.Grain:
            case TerrainType.PlowedField:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 3;
                }
                break;
            case TerrainType.Bunker:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 6;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                else
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                break;
            case TerrainType.StoneBuilding:
            case TerrainType.WooddenBuilding:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 4;
                }
                break;
            case TerrainType.Marsh:
            case TerrainType.WaterObstacle:
            case TerrainType.ShallowWater:
                nActualMps += 8;
                break;
            case TerrainType.GraveYard:
                {
                    if (bAlreadyHasElevationCost)
                        nActualMps += 4;
                    else
                        nActualMps += 2;
                    break;
                }
        }
        if (hHere.terrainType == TerrainType.Bridge || hThere.terrainType == TerrainType.Bridge)
        {
            if (hs != HexSideType.Road)
            {
                return UltimateMPs;
            }
        }
        // Doubling applies to the whole sum, hindrances included.
        return nActualMps * 2;
    }
    /// <summary>
    /// Rout entry cost. Fire or flame outside the current hex blocks, as do hexes adjacent to
    /// enemies, nodes without bAdvanceAble, and steps that the hex's GetRoutAbleOnTheMove rejects
    /// for the neighbour being left. There is no CPU risk ceiling and no stacking limit, and wire
    /// is charged in every ring usage.
    /// </summary>
    private int getMPcost_RoutMovement(Types.Fraction fraction, bool bCPU, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex, ref bool bFromWire)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water:
                return UltimateMPs;
            default:
                if (hThere.terrainType == TerrainType.Blocked || hs == Types.HexSideType.Cliff)
                {
                    return UltimateMPs;
                }
                break;
        }
        if (hs == HexSideType.RowHouse)
        {
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, nMovingSquads+nMovingLeader))
        {
            return UltimateMPs;
        }
        // Rout also refuses flame, not only blaze, outside the current hex.
        if (hHere != actualHex)
            if (hHere.bIsBlaze || hHere.bIsFlame)
            {
                return UltimateMPs;
            }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // A hex adjacent to enemies is closed to routing units unless it is the hex they stand in.
        if (hHere != actualHex)          //if its the current hex, its ok.
            if (hHere.bAdjacentEnemys(fraction))
            {
                return UltimateMPs;
            }
        // Routing needs bAdvanceAble on the destination node.
        if (bAdvanceAble == false)
        {
            return UltimateMPs;
        }
        // The hex decides whether a rout step from hThere may end here.
        if (hHere.GetRoutAbleOnTheMove(fraction, hThere) == false)
        {
            return UltimateMPs;
        }
        if (t == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.bIsBuilding && hThere.bIsBuilding)
        {
            if (!hHere.Building) Debug.LogError(hHere.sName);
            if (!hThere.Building) Debug.LogError(hThere.sName);
            if (hHere.Building)
                if (hThere.Building)
                    if (hHere.Building.ID != hThere.Building.ID)
                        if (hHere.m_StoryLevel > 0)
                            if (hThere.m_StoryLevel > 0)
                                return UltimateMPs;
        }

        int nActualMps = 0;
        bool bAlreadyHasElevationCost = false, NonClassic = false;
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            if (!bAlreadyHasElevationCost) { NonClassic = true; }
        }

        bool bRoad = false;
        if (bAlreadyHasElevationCost)
        {
            if (m_bSnow)
            {
                if (hs == Types.HexSideType.Road && m_bPavedRoads)
                {
                    bRoad = true;
                }
                else
                    nActualMps += 2;
            }
            else
            {
                if (hs == Types.HexSideType.Road)
                {
                    bRoad = true;
                }
            }
        }

        if (hs == HexSideType.Hedge || hs == HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nActualMps += 2;
        }

        if (hHere.bHasStream && hs != HexSideType.Stream)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        if (hHere.bSmoke)
        {
            nActualMps += 2;
        }
        if (hs != HexSideType.Trench && hHere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (bAlreadyHasElevationCost)
                return UltimateMPs;
        }
        if (hs != HexSideType.Trench && hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (NonClassic)
                return UltimateMPs;
        }
        if (hs == HexSideType.Trench)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        else
        {
            if (hHere.terrainType == TerrainType.Trench || (hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance))
            {
                nActualMps += 2;
            }
            if (hHere.terrainType == TerrainType.Cactus)
            {
                if (hs != HexSideType.Road && hs != HexSideType.Path)
                    nActualMps += 4;
            }
            // Wire is charged without the victory-location exemption that plain infantry has.
            if (hHere.bIsWire && hs != HexSideType.BunkerEntrance)
            {
                bFromWire = true;
                nActualMps += 4;
            }
        }

        switch (t)
        {
            case TerrainType.Clear:
            case TerrainType.Orchard:
            case TerrainType.ShellHole:
            case TerrainType.Beach:
            case TerrainType.Trench:
            case TerrainType.Hamada:
            case TerrainType.Sangar:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Bridge:
                nActualMps += 2;
                break;
            case TerrainType.Scrub:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 12;
                }
                else
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 6;
                }
                break;
            case TerrainType.Woods:
            case TerrainType.Rock:
            case TerrainType.Brush:
            case TerrainType.Debris:
            case TerrainType.Birchs:
            case TerrainType.Cactus:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path || bRoad)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 6;
                }
                else
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 4;
                }
                break;
            case TerrainType.Grain:
            case TerrainType.PlowedField:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 3;
                }
                break;
            case TerrainType.Bunker:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 6;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                else
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                break;
            case TerrainType.StoneBuilding:
            case TerrainType.WooddenBuilding:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 4;
                }
                break;
            case TerrainType.Marsh:
            case TerrainType.WaterObstacle:
            case TerrainType.ShallowWater:
                nActualMps += 8;
                break;
            case TerrainType.GraveYard:
                {
                    if (bAlreadyHasElevationCost)
                        nActualMps += 4;
                    else
                        nActualMps += 2;
                    break;
                }
        }
        if (hHere.terrainType == TerrainType.Bridge || hThere.terrainType == TerrainType.Bridge)
        {
            if (hs != HexSideType.Road)
            {
                return UltimateMPs;
            }
        }
        return nActualMps;
    }
    /// <summary>
    /// Interdiction-avoiding entry cost: the rout rules without the flame check, plus a block on
    /// hexes the enemy interdicts. Both enemy checks are waived for the unit's current hex.
    /// </summary>
    private int getMPcost_AvoidInterdictiontMovement(Types.Fraction fraction, bool bCPU, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex,ref bool bFromWire)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water:
                return UltimateMPs;
            default:
                if (hThere.terrainType == TerrainType.Blocked || hs == Types.HexSideType.Cliff)
                {
                    return UltimateMPs;
                }
                break;
        }
        if (hs == HexSideType.RowHouse)
        {
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, nMovingSquads+nMovingLeader))
        {
            return UltimateMPs;
        }
        if (hHere != actualHex)
            if (hHere.bIsBlaze)
            {
                return UltimateMPs;
            }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // Interdicted hexes and hexes adjacent to enemies are closed, except for the current hex.
        if (hHere != actualHex)          //if its the current hex, its ok.
        {
            if (hHere.bInterdictedByEnemy(fraction))
            {
                return UltimateMPs;
            }
            if (hHere.bAdjacentEnemys(fraction))
            {
                return UltimateMPs;
            }
        }
        // This move also needs bAdvanceAble and the hex's GetRoutAbleOnTheMove approval.
        if (bAdvanceAble == false)
        {
            return UltimateMPs;
        }
        if (hHere.GetRoutAbleOnTheMove(fraction, hThere) == false)
        {
            return UltimateMPs;
        }
        if (t == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.bIsBuilding && hThere.bIsBuilding)
        {
            if (!hHere.Building) Debug.LogError(hHere.sName);
            if (!hThere.Building) Debug.LogError(hThere.sName);
            if (hHere.Building)
                if (hThere.Building)
                    if (hHere.Building.ID != hThere.Building.ID)
                        if (hHere.m_StoryLevel > 0)
                            if (hThere.m_StoryLevel > 0)
                                return UltimateMPs;
        }

        int nActualMps = 0;
        bool bAlreadyHasElevationCost = false, NonClassic = false;
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            if (!bAlreadyHasElevationCost) { NonClassic = true; }
        }

        bool bRoad = false;
        if (bAlreadyHasElevationCost)
        {
            if (m_bSnow)
            {
                if (hs == Types.HexSideType.Road && m_bPavedRoads)
                {
                    bRoad = true;
                }
                else
                    nActualMps += 2;
            }
            else
            {
                if (hs == Types.HexSideType.Road)
                {
                    bRoad = true;
                }
            }
        }

        if (hs == HexSideType.Hedge || hs == HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nActualMps += 2;
        }

        if (hHere.bHasStream && hs != HexSideType.Stream)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        if (hHere.bSmoke)
        {
            nActualMps += 2;
        }
        if (hs != HexSideType.Trench && hHere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (bAlreadyHasElevationCost)
                return UltimateMPs;
        }
        if (hs != HexSideType.Trench && hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (NonClassic)
                return UltimateMPs;
        }
        if (hs == HexSideType.Trench)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        else
        {
            if (hHere.terrainType == TerrainType.Trench || (hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance))
            {
                nActualMps += 2;
            }
            if (hHere.bIsWire && hs != HexSideType.BunkerEntrance)
            {
                bFromWire = true;
                nActualMps += 4;
            }
            if (hHere.terrainType == TerrainType.Cactus)
            {
                if (hs != HexSideType.Road && hs != HexSideType.Path)
                    nActualMps += 4;
            }
        }


        switch (t)
        {
            case TerrainType.Clear:
            case TerrainType.Orchard:
            case TerrainType.ShellHole:
            case TerrainType.Beach:
            case TerrainType.Trench:
            case TerrainType.Hamada:
            case TerrainType.Sangar:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Bridge:
                nActualMps += 2;
                break;
            case TerrainType.Scrub:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 12;
                }
                else
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 6;
                }
                break;
            case TerrainType.Woods:
            case TerrainType.Rock:
            case TerrainType.Brush:
            case TerrainType.Debris:
            case TerrainType.Birchs:
            case TerrainType.Cactus:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path || bRoad)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 6;
                }
                else
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 4;
                }
                break;
            case TerrainType.Grain:
            case TerrainType.PlowedField:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 3;
                }
                break;
            case TerrainType.Bunker:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 6;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                else
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                break;
            case TerrainType.StoneBuilding:
            case TerrainType.WooddenBuilding:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 4;
                }
                break;
            case TerrainType.Marsh:
            case TerrainType.WaterObstacle:
            case TerrainType.ShallowWater:
                nActualMps += 8;
                break;
            case TerrainType.GraveYard:
                {
                    if (bAlreadyHasElevationCost)
                        nActualMps += 4;
                    else
                        nActualMps += 2;
                    break;
                }
        }
        if (hHere.terrainType == TerrainType.Bridge || hThere.terrainType == TerrainType.Bridge)
        {
            if (hs != HexSideType.Road)
            {
                return UltimateMPs;
            }
        }
        return nActualMps;
    }
    /// <summary>
    /// Low-crawl entry cost: plain-infantry terrain pricing with wire always charged. It also needs
    /// bAdvanceAble and applies the stacking limits, and it has no CPU risk ceiling.
    /// </summary>
    private int getMPcost_LowCrallMovement(Types.Fraction fraction, bool bCPU, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere,Hex actualHex,ref bool bFromWire)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water:
                return UltimateMPs;
            default:
                if (hThere.terrainType == TerrainType.Blocked || hs == Types.HexSideType.Cliff)
                {
                    return UltimateMPs;
                }
                break;
        }
        if (hs == HexSideType.RowHouse)
        {
            return UltimateMPs;
        }
        if (AnchorHex.bIsEnemyOccupied(fraction, nMovingSquads+nMovingLeader))
        {
            return UltimateMPs;
        }
        if (hHere != actualHex)
            if (hHere.bIsBlaze)
            {
                return UltimateMPs;
            }
        // Low crawl needs bAdvanceAble on the destination node.
        if (bAdvanceAble == false)
        {
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        // Stacking limits apply in every ring usage here.
        if (nMovingSquads + hHere.nMMCs(fraction) > nSquadMaximum)
        {
            return UltimateMPs;
        }
        if (nMovingLeader + hHere.nSMCs(fraction) > nLeaderMaximum)
        {
            return UltimateMPs;
        }
        if (t == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.bIsBuilding && hThere.bIsBuilding)
        {
            if (!hHere.Building) Debug.LogError(hHere.sName);
            if (!hThere.Building) Debug.LogError(hThere.sName);
            if (hHere.Building)
                if (hThere.Building)
                    if (hHere.Building.ID != hThere.Building.ID)
                        if (hHere.m_StoryLevel > 0)
                            if (hThere.m_StoryLevel > 0)
                                return UltimateMPs;
        }

        int nActualMps = 0;
        bool bAlreadyHasElevationCost = false, NonClassic = false;
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            if (!bAlreadyHasElevationCost) { NonClassic = true; }
        }

        bool bRoad = false;
        if (bAlreadyHasElevationCost)
        {
            if (m_bSnow)
            {
                if (hs == Types.HexSideType.Road && m_bPavedRoads)
                {
                    bRoad = true;
                }
                else
                    nActualMps += 2;
            }
            else
            {
                if (hs == Types.HexSideType.Road)
                {
                    bRoad = true;
                }
            }
        }

        if (hs == HexSideType.Hedge || hs == HexSideType.Wall || hs == HexSideType.Bocage)
        {
            nActualMps += 2;
        }

        if (hHere.bHasStream && hs != HexSideType.Stream)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        if (hHere.bSmoke)
        {
            nActualMps += 2;
        }
        if (hs != HexSideType.Trench && hHere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (bAlreadyHasElevationCost)
                return UltimateMPs;
        }
        if (hs != HexSideType.Trench && hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (NonClassic)
                return UltimateMPs;
        }
        if (hs == HexSideType.Trench)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 4;
            }
            else
            {
                nActualMps += 2;
            }
        }
        else
        {
            if (hHere.terrainType == TerrainType.Trench || (hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance))
            {
                nActualMps += 2;
            }
            // Wire adds 4 and sets the fromWire flag with no ring-usage exemption.
            if (hHere.bIsWire && hs != HexSideType.BunkerEntrance)
            {
                bFromWire = true;
                nActualMps += 4;
            }
            if (hHere.terrainType == TerrainType.Cactus)
            {
                if (hs != HexSideType.Road && hs != HexSideType.Path)
                    nActualMps += 4;
            }
        }


        switch (t)
        {
            case TerrainType.Clear:
            case TerrainType.Orchard:
            case TerrainType.ShellHole:
            case TerrainType.Beach:
            case TerrainType.Trench:
            case TerrainType.Hamada:
            case TerrainType.Sangar:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Bridge:
                nActualMps += 2;
                break;
            case TerrainType.Scrub:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 12;
                }
                else
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 6;
                }
                break;
            case TerrainType.Woods:
            case TerrainType.Rock:
            case TerrainType.Brush:
            case TerrainType.Debris:
            case TerrainType.Birchs:
            case TerrainType.Cactus:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path || bRoad)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 6;
                }
                else
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 4;
                }
                break;
            case TerrainType.Grain:
            case TerrainType.PlowedField:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 3;
                }
                break;
            case TerrainType.Bunker:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 6;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                else
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                break;
            case TerrainType.StoneBuilding:
            case TerrainType.WooddenBuilding:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 6;
                }
                else
                {
                    nActualMps += 4;
                }
                break;
            case TerrainType.Marsh:
            case TerrainType.WaterObstacle:
            case TerrainType.ShallowWater:
                nActualMps += 8;
                break;
            case TerrainType.GraveYard:
                {
                    if (bAlreadyHasElevationCost)
                        nActualMps += 4;
                    else
                        nActualMps += 2;
                    break;
                }
        }
        if (hHere.terrainType == TerrainType.Bridge || hThere.terrainType == TerrainType.Bridge)
        {
            if (hs != HexSideType.Road)
            {
                return UltimateMPs;
            }
        }
        return nActualMps;
    }
    /// <summary>
    /// Victory-location infantry cost: only the terrain, hexside, fire, exit-arrow, bunker,
    /// building and trench blocks apply, so enemy presence, stacking and risk are ignored. There
    /// are no snow, hedge, stream, smoke, wire or cactus surcharges, and terrain is cheaper, for
    /// example flat Woods 2 and buildings 2, or 4 on a climb.
    /// </summary>
    private int getMPcost_VictoryLocationInfantryMovement(Types.Fraction fraction, bool bCPU, bool startAdjacent, int nMovingSquads, int nMovingLeader, Types.TerrainType t, Types.HexSideType hs, Types.ElevationType eHere, Types.ElevationType eThere, Hex hHere, Hex hThere, Hex actualHex)
    {
        switch (t)
        {
            case TerrainType.Blocked: case TerrainType.Water:
                return UltimateMPs;
            default:
                if (hThere.terrainType == TerrainType.Blocked || hs == Types.HexSideType.Cliff)
                {
                    return UltimateMPs;
                }
                break;
        }
        if (hs == HexSideType.RowHouse)
        {
            return UltimateMPs;
        }
        if (hHere.bHasExitArrow)
        {
            if (hHere.ExitArrow.Fraction != fraction)
            {
                return UltimateMPs;   //only allied can move onto enemy exit arrow hex
            }
        }
        if (hHere != actualHex)
            if (hHere.bIsBlaze)
            {
                return UltimateMPs;
            }
        if (t == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hThere.terrainType == TerrainType.Bunker)
        {
            if (hs != Types.HexSideType.BunkerEntrance)
                return UltimateMPs;
        }
        if (hHere.bIsBuilding && hThere.bIsBuilding)
        {
            if (!hHere.Building) Debug.LogError(hHere.sName);
            if (!hThere.Building) Debug.LogError(hThere.sName);
            if (hHere.Building)
                if (hThere.Building)
                    if (hHere.Building.ID != hThere.Building.ID)
                        if (hHere.m_StoryLevel > 0)
                            if (hThere.m_StoryLevel > 0)
                                return UltimateMPs;
        }

        int nActualMps = 0;
        bool bAlreadyHasElevationCost = false, NonClassic = false;
        if (eHere != eThere)
        {
            if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Ground)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_2 && eHere == ElevationType.Hill_1)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_3 && eHere == ElevationType.Hill_2)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_4 && eHere == ElevationType.Hill_3)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Ground && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            else if (eThere == ElevationType.Hill_1 && eHere == ElevationType.Depression)
            {
                bAlreadyHasElevationCost = true;
            }
            if (!bAlreadyHasElevationCost) { NonClassic = true; }
        }
        // The trench entry and exit rules are the same as for the other infantry types.
        if (hs != HexSideType.Trench && hHere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (bAlreadyHasElevationCost)
                return UltimateMPs;
        }
        if (hs != HexSideType.Trench && hThere.terrainType == TerrainType.Trench && hs != HexSideType.BunkerEntrance)
        {
            if (NonClassic)
                return UltimateMPs;
        }
        // A trench side adds 2 whether or not the move climbs.
        if (hs == HexSideType.Trench)
        {
            if (bAlreadyHasElevationCost)
            {
                nActualMps += 2;
            }
            else
            {
                nActualMps += 2;
            }
        }

        // Trench terrain costs like Clear: 2, or 4 on a climb.
        switch (t)
        {
            case TerrainType.Clear:
            case TerrainType.Orchard:
            case TerrainType.ShellHole:
            case TerrainType.Beach:
            case TerrainType.Trench:
            case TerrainType.Hamada:
            case TerrainType.Sangar:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Bridge:
                nActualMps += 2;
                break;
            case TerrainType.Scrub:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps += 12;
                }
                else
                {
                    if (hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 6;
                }
                break;
            case TerrainType.Woods:
            case TerrainType.Rock:
            case TerrainType.Brush:
            case TerrainType.Debris:
            case TerrainType.Birchs:
            case TerrainType.Cactus:
                // Woods-type terrain costs 2 on the flat whatever the side, and on a climb 2 by
                // road or path and 4 otherwise.
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 4;
                }
                else
                {
                    if (hs == HexSideType.Road || hs == HexSideType.Path)
                    {
                        nActualMps += 2;
                    }
                    else
                        nActualMps += 2;
                }
                break;
            case TerrainType.Grain:
            case TerrainType.PlowedField:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            // A bunker entered through its entrance costs 4, or 8 on a climb.
            case TerrainType.Bunker:
                if (bAlreadyHasElevationCost)
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 8;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                else
                {
                    if (hs == HexSideType.BunkerEntrance)
                    {
                        nActualMps += 4;
                    }
                    else
                        nActualMps = UltimateMPs;
                }
                break;
            // Buildings cost 2, or 4 on a climb.
            case TerrainType.StoneBuilding:
            case TerrainType.WooddenBuilding:
                if (bAlreadyHasElevationCost)
                {
                    nActualMps += 4;
                }
                else
                {
                    nActualMps += 2;
                }
                break;
            case TerrainType.Marsh:
            case TerrainType.WaterObstacle:
            case TerrainType.ShallowWater:
                nActualMps += 8;
                break;
            case TerrainType.GraveYard:
                {
                    if (bAlreadyHasElevationCost)
                        nActualMps += 4;
                    else
                        nActualMps += 2;
                    break;
                }
        }
        if (hHere.terrainType == TerrainType.Bridge || hThere.terrainType == TerrainType.Bridge)
        {
            if (hs != HexSideType.Road)
            {
                return UltimateMPs;
            }
        }
        return nActualMps;
    }
    /// <summary>
    /// Projects the hex centre onto the ground plane as (x, z).
    /// </summary>
    public Vector2 v2AnchorHex()
    {
        return new Vector2(AnchorHex.center.x, AnchorHex.center.z);
    }
    public Vector2 v3AnchorHex()
    {
        return new Vector3(AnchorHex.center.x, AnchorHex.center.y, AnchorHex.center.z);
    }
    /// <summary>
    /// Returns 1 when vehicle facing locations were built, else 0.
    /// </summary>
    public int nRLogs()
    {
        if (NO_loc != null)
            return 1;
        return 0;
    }
    /// <summary>
    /// Steps forward through the direction indices 0..5, with 5 wrapping to 0.
    /// </summary>
    int PlusSix(int n)
    {
        if (n == 5)
            return 0;
        return n = n + 1;
    }
    /// <summary>
    /// Steps backward through the direction indices 0..5, with 0 wrapping to 5.
    /// </summary>
    int MinusSix(int n)
    {
        if (n == 0)
            return 5;
        return n = n - 1;
    }

    public bool isNotAllAccessible()
    {
        if (bAccessible == false || NO_node.bAccessible == false ||
            O__node.bAccessible == false ||
            SO_node.bAccessible == false ||
            SW_node.bAccessible == false ||
            W__node.bAccessible == false ||
            NW_node.bAccessible == false)
            return true;
        return false;
    }
    /// <summary>
    /// True for a node that was reached but could not leave through any horizontal side; up and
    /// down exits are not considered.
    /// </summary>
    public bool isNotAccessible()
    {
        if ((bAccessible && (!bNOAccessible && !bOAccessible && !bSOAccessible && !bSWAccessible && !bWAccessible && !bNWAccessible)))
            return true;
        return false;
    }
    public bool ableToMove()
    {
        return false;

    }
    /// <summary>
    /// The arguments are swapped, so a list sort orders nodes by descending nCompare: 300 comes
    /// before 100.
    /// </summary>
    public int CompareTo(RingNode that)
    {
        return that.nCompare.CompareTo(nCompare);
    }
}
