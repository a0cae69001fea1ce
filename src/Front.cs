/*
 * Groups the counters of one side that stand in one hex into a unit that the AI drives through a
 * phase. Counters with a Hunter go into aHunter, and all others go into a plain list. Reset,
 * FirstAnalyse and PrepareAnalyse ready the hunters. DecideWhichCounterToMoveFireOrRotate then
 * activates a group and records its lead hunter. One of DecideHexToMove, DecideHexToAttack or
 * DecideDirectionToRotateTo turns the lead hunter's choice into an order. Those decide methods
 * read only m_aActive and m_LeadHunter, so they act on nothing until a group has been activated.
 * Dead counters are never removed; every getter and loop skips them through bAlive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Types;
using myFunctions;

/// <summary>
/// One stack of a side's counters (or one counter split off from it) that the AI handles as a unit.
/// FrontManager builds and sorts the fronts; SilentService drives the active one step by step, and
/// every choice of hex, target or facing is made by the front's hunters. Human fronts hold counters
/// only (human counters have no hunter).
/// </summary>
public class Front : IComparable<Front>
{
    /// <summary>
    /// Sort key read only by CompareTo, which puts larger values first: fronts keyed 5, 9 and 2
    /// sort to 9, 5, 2.
    /// </summary>
    public int nCompare;

    public int CompareTo(Front that)
    {
        // Reversed like Cluster, Hunter and Sector, so Sort puts the highest nCompare first.
        return that.nCompare.CompareTo(nCompare);
    }

    /// <summary>
    /// Set by Gather before any counter is added, because AddCounter copies it into each hunter's
    /// nFrontID.
    /// </summary>
    public int nID;
    /// <summary>
    /// Only SetActivated reads this, to log the activation text and the hunter list.
    /// </summary>
    public bool bDebugFront = false;
    public bool bIsInfantryFront;
    public bool bIsTankFront;
    public bool bIsGunFront;
    /// <summary>
    /// Not set anywhere in this class; PrepareAnalyse reads it to mark working mortars as staying
    /// alone.
    /// </summary>
    public bool bIsMTRFront;
    public bool bIsCrewOnlyFront;
    public bool bIsDrawFire;
    public bool bIsAttacking;
    public bool bIsPrepareAttacking;
    public bool bIsDefending;
    public bool bHighRisk;
    /// <summary>
    /// Recomputed by GetSituation from living infantry hunters only, as the largest value among
    /// them.
    /// </summary>
    public bool bHasLATW;
    public int nHunterLongRange;
    public int nHunterNormalRange;
    /// <summary>
    /// Shortest range at which a hunter found a target, 0 when none did.
    /// </summary>
    public int nFireRange;
    /// <summary>
    /// Holds only counters that carry a Hunter, so a living counter appears in aPlayerCounter once,
    /// from either this list or m_aCounter.
    /// </summary>
    public List<Hunter> aHunter = new List<Hunter>();
    /// <summary>
    /// The counter passed as first to Gather, whose hex defines the stack.
    /// </summary>
    public Counter CenterCounter;

    /// <summary>
    /// Source of the phase, the active counter and the silent service.
    /// </summary>
    private World world;
    private Fraction m_Fraction;
    private Hex m_CenterHex;
    private Cluster m_Cluster;
    /// <summary>
    /// Stays Undefined until SetFrontType is called. In that state every type flag is false, and
    /// InfantryMoveHex falls back to moving closer to the front.
    /// </summary>
    private FrontType m_FrontType = FrontType.Undefined;
    /// <summary>
    /// Counters without a hunter; the AI methods never pick these.
    /// </summary>
    private List<Counter> m_aCounter = new List<Counter>();
    /// <summary>
    /// The group activated last. It is cleared by Reset, by SetNotActivated and at the start of
    /// every pick. DecideHexToMove and DecideHexToAttack set flags on every hunter in it.
    /// </summary>
    private List<Hunter> m_aActive = new List<Hunter>();
    /// <summary>
    /// Hunter whose analysis decides for the whole active group. It is null until Activate runs,
    /// and Activate falls back to the group's first hunter.
    /// </summary>
    private Hunter m_LeadHunter;
    /// <summary>
    /// Activation text shown after the cluster name in sName.
    /// </summary>
    private string m_sActivated = "";

    /// <summary>
    /// The center hex is fixed for the life of the front. nID stays 0 until Gather sets it.
    /// </summary>
    public Front(World _world, Fraction _fraction, Hex _centerHex)
    {
        world = _world;
        m_Fraction = _fraction;
        m_CenterHex = _centerHex;
    }

    public Hex CenterHex { get { return m_CenterHex; } }
    /// <summary>
    /// Read through the center hex, so it needs the hex passed to the constructor to be non-null.
    /// </summary>
    public Sector Sector { get { return m_CenterHex.Sector; } }
    public Cluster Cluster { get { return m_Cluster; } }
    public FrontType FrontType { get { return m_FrontType; } }
    public string sFrontType { get { return m_FrontType.ToString(); } }
    public Phase Phase { get { return world.Phase; } }
    public SilentService silentService { get { return world.MapStrategic.silentService; } }
    /// <summary>
    /// False when the world has no map loader.
    /// </summary>
    public bool bIsOceanMap { get { return world.MapLoader != null && world.MapLoader.bWithOcean; } }

    /// <summary>
    /// Stores the back reference only; the cluster's own lists are not touched.
    /// </summary>
    public void SetCluster(Cluster _Cluster)
    {
        m_Cluster = _Cluster;
    }

    /// <summary>
    /// Attacking covers Attacking and Assaulting, prepare-attacking is ReinforceAttacking, every other
    /// set type defends. Attack-side fronts accept high-risk hexes on their paths.
    /// </summary>
    public void SetFrontType(FrontType _FrontType)
    {
        m_FrontType = _FrontType;
        bIsDrawFire = _FrontType == FrontType.DrawFire;
        bIsAttacking = _FrontType == FrontType.Attacking || _FrontType == FrontType.Assaulting;
        bIsPrepareAttacking = _FrontType == FrontType.ReinforceAttacking;
        // Undefined leaves every flag false. Every type other than DrawFire, the attack types and
        // ReinforceAttacking counts as defending, e.g. Retreating or ReinforceDefending.
        bIsDefending = _FrontType != FrontType.Undefined && !bIsDrawFire && !bIsAttacking && !bIsPrepareAttacking;
        // Example: DrawFire sets bIsDrawFire and bHighRisk, and leaves bIsDefending false.
        bHighRisk = bIsAttacking || bIsDrawFire;
    }

    /// <summary>
    /// A counter counts only while it is non-null, not KIA and still has a hex. Callers skip the
    /// others instead of removing them from the lists.
    /// </summary>
    private static bool bAlive(Counter c)
    {
        return c != null && !c.bIsKIAed && c.actualCounterHex != null;
    }

    /// <summary>
    /// A hunter is alive exactly when its counter is.
    /// </summary>
    private static bool bAlive(Hunter h)
    {
        return h != null && bAlive(h.theCounter);
    }

    /// <summary>
    /// Builds a new list on every read, plain counters first and then hunters' counters. nUnits,
    /// nBPV, nMMCs and nSMCs each rebuild it.
    /// </summary>
    public List<Counter> aPlayerCounter
    {
        get
        {
            List<Counter> a = new List<Counter>();
            foreach (Counter c in m_aCounter)
            {
                if (bAlive(c))
                    a.Add(c);
            }
            foreach (Hunter h in aHunter)
            {
                if (bAlive(h))
                    a.Add(h.theCounter);
            }
            return a;
        }
    }

    public int nUnits { get { return aPlayerCounter.Count; } }

    /// <summary>
    /// Sum of nBaseValue over living counters: counters worth 10 and 25 give 35; an empty front
    /// gives 0.
    /// </summary>
    public int nBPV
    {
        get
        {
            int n = 0;
            foreach (Counter c in aPlayerCounter)
                n += c.nBaseValue;
            return n;
        }
    }

    public int nMMCs
    {
        get
        {
            int n = 0;
            foreach (Counter c in aPlayerCounter)
                if (c.bIsMMC) n++;
            return n;
        }
    }

    public int nSMCs
    {
        get
        {
            int n = 0;
            foreach (Counter c in aPlayerCounter)
                if (c.bIsSMC) n++;
            return n;
        }
    }

    /// <summary>
    /// Only living hunters are checked, so a front of plain counters, or of dead hunters only, is
    /// always done.
    /// </summary>
    public bool bDone
    {
        get
        {
            foreach (Hunter h in aHunter)
            {
                if (bAlive(h) && !h.bDone)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// True while any living hunter is still moving; DecideWhichCounterToMoveFireOrRotate waits on
    /// the same condition.
    /// </summary>
    public bool bMoving
    {
        get
        {
            foreach (Hunter h in aHunter)
            {
                if (bAlive(h) && h.bMoving)
                    return true;
            }
            return false;
        }
    }

    public string sClusterName
    {
        get
        {
            // Example: front 3, Attacking, four units worth 120, gives "Front <3> Attacking Units:
            // 4 BPV: 120 h: " followed by the hex name.
            return "Front <" + nID.ToString() + "> " + sFrontType + " Units: " + nUnits.ToString() + " BPV: " + nBPV.ToString() + " h: " + m_CenterHex.sName;
        }
    }

    public string sName
    {
        get
        {
            // One line per living hunter follows this header.
            string s = sClusterName + " " + m_sActivated + Environment.NewLine;
            foreach (Hunter h in aHunter)
            {
                if (bAlive(h))
                    s += h.sName + (h.bDone ? " done" : " not done") + Environment.NewLine;
            }
            return s;
        }
    }

    /// <summary>
    /// Smallest hex distance from any living counter to h: counters at distances 3 and 5 give 3.
    /// With no living counter, the distance from the center hex is used instead.
    /// </summary>
    public int ClosestRangeToHex(Hex h)
    {
        int nRange = int.MaxValue;
        foreach (Counter c in aPlayerCounter)
            nRange = Math.Min(nRange, Functions.hexDistance(c.actualCounterHex, h));
        if (nRange == int.MaxValue)
            nRange = Functions.hexDistance(m_CenterHex, h);
        return nRange;
    }

    /// <summary>
    /// Sets the hunter's Front and nFrontID so that the hunter and the front point at each other.
    /// </summary>
    private void AddCounter(Counter c)
    {
        if (c.Hunter != null)
        {
            aHunter.Add(c.Hunter);
            c.Hunter.Front = this;
            c.Hunter.nFrontID = nID;
        }
        else
            m_aCounter.Add(c);
    }

    /// <summary>
    /// Takes first and every other counter of the list that stands in first's hex, and removes them
    /// from the list.
    /// </summary>
    private void Gather(Counter first, List<Counter> aSource, int _nID)
    {
        nID = _nID;
        CenterCounter = first;
        // The stack is copied out first, because removing from aSource while enumerating it would
        // throw. first joins the front only if it is itself in aSource.
        List<Counter> aStack = aSource.FindAll(c => c.actualCounterHex == first.actualCounterHex);
        foreach (Counter c in aStack)
        {
            aSource.Remove(c);
            AddCounter(c);
        }
    }

    /// <summary>
    /// Same as gatherVehicles: both take every counter in first's hex, whatever its kind.
    /// </summary>
    public void gatherInfantry(Counter first, List<Counter> aSource, int _nID)
    {
        Gather(first, aSource, _nID);
    }

    public void gatherVehicles(Counter first, List<Counter> aSource, int _nID)
    {
        Gather(first, aSource, _nID);
    }

    /// <summary>
    /// The hunter's back reference is cleared only if it still points here, so a hunter already
    /// moved to another front keeps that front.
    /// </summary>
    public void RemoveCounterFromFront(Counter c)
    {
        m_aCounter.Remove(c);
        if (c.Hunter != null)
        {
            aHunter.Remove(c.Hunter);
            m_aActive.Remove(c.Hunter);
            if (c.Hunter.Front == this)
                c.Hunter.Front = null;
        }
    }

    /// <summary>
    /// Sets the type flags the cluster sums: tanks, guns (or their crews), infantry, and whether the
    /// infantry is crews only.
    /// </summary>
    public void QualifyForCluster()
    {
        // Flags are cleared on each call, so a front that lost its tanks stops counting as a tank
        // front.
        bIsInfantryFront = false;
        bIsTankFront = false;
        bIsGunFront = false;
        bool bOnlyCrews = true;
        foreach (Counter c in aPlayerCounter)
        {
            // Checks run in order: vehicle, then gun or gun crew, then infantry. A crew manning a
            // gun therefore makes a gun front, not an infantry front.
            if (c.bIsVehicleNotGun)
                bIsTankFront = true;
            else if (c.bIsGun || c.bIsManningGun)
                bIsGunFront = true;
            else if (c.bIsInfantry)
            {
                bIsInfantryFront = true;
                if (!c.bIsCrew)
                    bOnlyCrews = false;
            }
        }
        // Two crews give a crew-only front. A crew with a squad does not, and neither does a front
        // without infantry.
        bIsCrewOnlyFront = bIsInfantryFront && bOnlyCrews;
    }

    /// <summary>
    /// Start of a phase: every hunter is reset for the phase and will be analysed again.
    /// </summary>
    public void Reset()
    {
        // Phase flags passed on so that each hunter resets what it may do in this phase.
        bool bAdvance = Phase == Phase.AdvancePhase;
        bool bDefensive = Phase == Phase.DefensiveFirePhase;
        bool bPrepMovement = Phase == Phase.PrepMovementPhase;
        foreach (Hunter h in aHunter)
        {
            if (!bAlive(h))
                continue;
            h.Reset(bAdvance, bDefensive, bPrepMovement);
            h.ResetLastAction();
            // Forces FirstAnalyse to examine every living hunter again.
            h.bDoneFirstAnalyse = false;
        }
        // Drops the last activation, so the decide methods do nothing until a new pick.
        m_aActive.Clear();
        m_LeadHunter = null;
        m_sActivated = "";
    }

    /// <summary>
    /// Ranges and anti-tank weapons of the front, and its shortest fire range from the targets the
    /// hunters gathered in Reset.
    /// </summary>
    public void GetSituation()
    {
        // Reset on every call so that dead hunters stop counting.
        nHunterLongRange = 0;
        nHunterNormalRange = 0;
        bHasLATW = false;
        int nRange = int.MaxValue;
        foreach (Hunter h in aHunter)
        {
            if (!bAlive(h))
                continue;
            // Only infantry set the ranges and LATW flag; vehicles still take part in nFireRange.
            if (h.bIsInfantry)
            {
                nHunterLongRange = Math.Max(nHunterLongRange, h.nLongRange);
                nHunterNormalRange = Math.Max(nHunterNormalRange, h.nNormalRange);
                if (h.theCounter.bHasLATW)
                    bHasLATW = true;
            }
            // Hunters with fire ranges 6 and 3 give 3. With no living hunter, the value stays
            // int.MaxValue and is stored as 0.
            nRange = Math.Min(nRange, h.nFireRange);
        }
        nFireRange = nRange == int.MaxValue ? 0 : nRange;
    }

    public void SetActivated(string s)
    {
        m_sActivated = "Activated " + s;
        if (bDebugFront)
            Debug.Log(m_sActivated + sName);
    }

    /// <summary>
    /// Also drops the active group and lead hunter, so the decide methods see nothing.
    /// </summary>
    public void SetNotActivated(string s)
    {
        m_sActivated = "Not activated " + s;
        m_aActive.Clear();
        m_LeadHunter = null;
    }

    /// <summary>
    /// Covers dead hunters too, unlike Reset. It also clears bPrepared, so PrepareAnalyse runs
    /// again for every hunter.
    /// </summary>
    public void SetNotDoneFirstAnalyse()
    {
        foreach (Hunter h in aHunter)
        {
            h.bDoneFirstAnalyse = false;
            h.bPrepared = false;
        }
    }

    /// <summary>
    /// Analyses one hunter that has not been analysed yet and returns true, so the caller stops for
    /// this frame; false once all are analysed.
    /// </summary>
    public bool FirstAnalyse()
    {
        // A hunter whose FirstAnalyse returns false is passed over. The front returns true at the
        // first hunter whose FirstAnalyse returns true, so the work is spread over calls.
        foreach (Hunter h in aHunter)
        {
            if (bAlive(h) && !h.bDone && h.FirstAnalyse())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Weapons are picked up only in the prep movement and advance phases, and only by idle,
    /// unmoving infantry.
    /// </summary>
    public void TryPickUpWeapons()
    {
        if (Phase != Phase.PrepMovementPhase && Phase != Phase.AdvancePhase)
            return;
        foreach (Hunter h in aHunter)
        {
            if (!bAlive(h) || h.bDone || !h.bIsInfantry || h.bMoving)
                continue;
            h.TryPickUpSWs();
            h.TryGrabGun();
            // Mantling support weapons is tried only in the prep movement phase.
            if (Phase == Phase.PrepMovementPhase)
                h.TryMantelSWs();
        }
    }

    /// <summary>
    /// Prepares the hunters not prepared yet: lone mortar, close-combat reach, whether a unit would
    /// rather move than prep fire, and whether a turret has anything to turn to. Returns true when a
    /// hunter was prepared, so the caller waits a moment.
    /// </summary>
    public bool PrepareAnalyse()
    {
        // Unlike FirstAnalyse, one call prepares every unprepared hunter. The return value only
        // says whether any was prepared.
        bool bAny = false;
        foreach (Hunter h in aHunter)
        {
            if (!bAlive(h) || h.bDone || h.bPrepared)
                continue;
            h.bPrepared = true;
            bAny = true;
            // Marks a working mortar on a mortar front, so bStaysAlone keeps it out of move
            // groups.
            h.bIsMortarAlone = bIsMTRFront && h.bMTR_not_malfunctioned;
            if (h.bIsInfantry)
                h.bCanAdvanceIntoCC = h.bAbleToAdvanceIntoCC();
            // Checked only in the prep movement phase. Clearing bCanPrepFire makes the fire step
            // skip this hunter and lets it move instead.
            if (h.bCanPrepFire && Phase == Phase.PrepMovementPhase && h.NotWantPrepfire(this))
            {
                h.bNot_Want_PrepFire = true;
                h.bCanPrepFire = false;
            }
            // A hunter with nothing to turn to is marked rotated, so the rotate step passes over
            // it.
            if (h.bCanRotate && !h.bDidRotate && !h.DecideWantRotate(this))
                h.bDidRotate = true;
        }
        return bAny;
    }

    /// <summary>
    /// Picks the next hunter and activates it: fire first (prep, defensive or advancing), then turret
    /// rotation, then movement. Hunters that have nothing left in a step are marked done for it.
    /// Returns false to wait while a counter of this front still moves or turns, or when nothing is
    /// left.
    /// </summary>
    public bool DecideWhichCounterToMoveFireOrRotate(ref bool bMove, ref bool bAttack, ref bool bRotate)
    {
        // Outputs and the previous activation are cleared first. A false return therefore leaves
        // no group active.
        bMove = false;
        bAttack = false;
        bRotate = false;
        m_aActive.Clear();
        m_LeadHunter = null;

        List<Hunter> aReady = new List<Hunter>();
        foreach (Hunter h in aHunter)
        {
            if (!bAlive(h))
                continue;
            // One moving or turning hunter makes the whole front wait, even if other hunters are
            // ready.
            if (h.bMoving || h.bIsRotating)
                return false;
            if (!h.bDone)
                aReady.Add(h);
        }
        // Squads before leaders, so a leader can follow squads that moved without one.
        aReady.Sort((a, b) => a.bIsLeader.CompareTo(b.bIsLeader));

        foreach (Hunter h in aReady)
        {
            // Fire comes first: the first ready hunter able to fire leads a fire group, and the
            // call returns at once.
            if (h.bCanPrepFire || h.bCanAdvanceFire)
            {
                Activate(FireGroup(h), false);
                bAttack = true;
                return true;
            }
        }
        foreach (Hunter h in aReady)
        {
            if (h.bCanRotate && !h.bDidRotate)
            {
                // Rotation is activated only when the wanted direction differs from the current
                // turret facing; otherwise the hunter is marked rotated.
                if (h.DecideWantRotate(this) && h.WantRotateToDirection != h.theCounter.Turret_CA_Direction)
                {
                    Activate(new List<Hunter> { h }, false);
                    bRotate = true;
                    return true;
                }
                h.bDidRotate = true;
            }
        }
        foreach (Hunter h in aReady)
        {
            if (h.bDidMove)
                continue;
            // Outside the prep movement and advance phases, movement is simply marked as spent.
            if (Phase != Phase.PrepMovementPhase && Phase != Phase.AdvancePhase)
            {
                h.bDidMove = true;
                continue;
            }
            // A second move (granted after first fire) starts from a new hex.
            if (h.bSecondMove)
            {
                // Re-analysing from the current hex replaces the hex choices made before the
                // hunter moved.
                h.bDoneFirstAnalyse = false;
                h.FirstAnalyse();
            }
            Activate(MoveGroup(h), true);
            bMove = true;
            return true;
        }
        // Reached when every ready hunter has fired, rotated and moved, or no hunter was ready.
        return false;
    }

    private void Activate(List<Hunter> a, bool bForMove)
    {
        // Only this front's group stays active afterwards.
        world.activeCounter.DeActivateAll();
        m_aActive.AddRange(a);
        if (a.Count == 1)
            m_LeadHunter = world.activeCounter.Activate(a[0], bForMove, "Front");
        else
            m_LeadHunter = world.activeCounter.ActivateRange(a, bForMove, "Front");
        if (m_LeadHunter == null)
            m_LeadHunter = a[0];
    }

    private bool bStaysAlone(Hunter h)
    {
        // Hunters that return true here never join, or pull others into, a move group.
        return h.bIsLeaderWantMoveAlone || h.bIsMortarAlone || h.bIsLeaderAloneWithBroken || h.bIsLeaderAloneWithPinned;
    }

    /// <summary>
    /// Infantry fire together with the other infantry of the hex that fire in the same way;
    /// vehicles fire alone.
    /// </summary>
    private List<Hunter> FireGroup(Hunter h)
    {
        // Example: of three infantry hunters in a hex, two able to prep fire and one not, only the
        // two fire together. Vehicles and gun crews fire alone.
        List<Hunter> a = new List<Hunter> { h };
        if (!h.bIsInfantry || h.bIsManningGun)
            return a;
        foreach (Hunter o in aHunter)
        {
            if (o != h && bAlive(o) && !o.bDone && o.bIsInfantry && !o.bIsManningGun
                && o.actualCounterHex == h.actualCounterHex
                && o.bCanPrepFire == h.bCanPrepFire && o.bCanAdvanceFire == h.bCanAdvanceFire)
                a.Add(o);
        }
        return a;
    }

    /// <summary>
    /// Infantry moves as a stack with the unmoved infantry of its hex (at most 3 squads and 2 single
    /// counters), except units that stay or move alone; vehicles move alone.
    /// </summary>
    private List<Hunter> MoveGroup(Hunter h)
    {
        // Counts start with h itself. Example: an MMC leading a hex with four other MMCs and three
        // SMCs takes the first two MMCs and two SMCs in aHunter order, giving three MMCs and two
        // SMCs.
        List<Hunter> a = new List<Hunter> { h };
        if (!h.bIsInfantry || h.bIsManningGun || bStaysAlone(h))
            return a;
        int nMMC = h.bIsMMC ? 1 : 0;
        int nSMC = h.bIsSMC ? 1 : 0;
        foreach (Hunter o in aHunter)
        {
            if (o == h || !bAlive(o) || o.bDone || o.bDidMove || !o.bIsInfantry || o.bIsManningGun || o.bIsLoadedInVehicle)
                continue;
            // Hunters making a second move move only with others making a second move, and first
            // movers only with first movers.
            if (o.actualCounterHex != h.actualCounterHex || bStaysAlone(o) || o.bSecondMove != h.bSecondMove)
                continue;
            if ((o.bIsMMC && nMMC >= 3) || (o.bIsSMC && nSMC >= 2))
                continue;
            if (o.bIsMMC) nMMC++;
            if (o.bIsSMC) nSMC++;
            a.Add(o);
        }
        return a;
    }

    /// <summary>
    /// The lead hunter's choice of hex for the activated group. A choice of the own hex, or none,
    /// means the group stays; the group has moved for this phase either way.
    /// </summary>
    public Hex DecideHexToMove(ref VehicleDirection toDir, ref bool bMove, ref bool bAttack, ref bool bRotate, ref ActionType moveAction, ref VehicleDirection rotateDir)
    {
        // bMove is not cleared here; it is set at the end from the result.
        bAttack = false;
        bRotate = false;
        Hunter h = m_LeadHunter;
        Hex hMove = null;
        if (h != null)
        {
            if (h.bIsVehicle)
            {
                RoLoc r = null;
                ActionType at = ActionType.MoveVehicle;
                hMove = VehicleHex(h, ref r, ref at);
                // A facing is taken only when the vehicle chain filled in a location.
                if (r != null)
                    toDir = r.vehicleDirection;
                // An undefinded action from the chain is mapped to MoveVehicle.
                moveAction = at == ActionType.undefinded ? ActionType.MoveVehicle : at;
            }
            else
            {
                hMove = Phase == Phase.AdvancePhase ? InfantryAdvanceHex(h) : InfantryMoveHex(h);
                toDir = VehicleDirection.undefined;
                moveAction = ActionType.MoveInfantry;
            }
        }
        // The whole group is marked moved even when it stays, so each activation spends every
        // member's move.
        foreach (Hunter a in m_aActive)
            a.bDidMove = true;

        // No lead hunter, no hex, or the lead's own hex all mean staying, and null is returned.
        if (h == null || hMove == null || hMove == h.actualCounterHex)
        {
            bMove = false;
            return null;
        }
        bMove = true;
        return hMove;
    }

    private Hex InfantryAdvanceHex(Hunter h)
    {
        // Only an AllamoDefense front passes true to the methods that take this flag.
        bool bVP = m_FrontType == FrontType.AllamoDefense;
        // Each ?? calls the next method only if all earlier ones returned null, so the order is
        // the priority.
        return h.i_GetHex_MortarStayToFireOnAquired(this)
            ?? h.i_GetHexCanFire_Mortar_At_Enemies(this)
            ?? h.i_GetHex_StayAloneWithBroken(this)
            ?? (h.bCanAdvanceIntoCC && !bIsDefending ? h.i_GetHexAdvanceInToCC(this) : null)
            ?? h.i_GetHexStayUpperLevelBySetup(this)
            ?? (h.bIsLeader ? h.i_GetHexWith_BrokenInfantry_WithoutLeaders(this) : null)
            ?? h.i_GetHex_AdjacentToBrokenEnemys(this, bVP, false)
            ?? h.i_GetHexCanFireAtEnemys(this, bVP)
            ?? h.i_GetHex_TakeCover(this, bVP);
    }

    private Hex InfantryMoveHex(Hunter h)
    {
        bool bVP = m_FrontType == FrontType.AllamoDefense;
        Hex hMove = null;
        // Leaders first try leader-only choices. Those lacking a unit to join go on to the second
        // chain before the moves all infantry share.
        if (h.bIsLeader)
        {
            hMove = h.i_GetHex_StayAloneWithBroken(this)
                ?? h.i_GetHex_StayAloneWithPinned(this)
                ?? (h.bIsLeaderWantMoveAlone ? h.i_GetHexWith_BrokenInfantry_WithoutLeaders(this) : null);
            if (hMove == null && h.bIsLeaderAlone)
            {
                hMove = h.i_GetHexWith_MovedInfantry_WithoutLeaders(this, bVP)
                    ?? h.i_GetHex_Adjacent_MovedInfantry_WithoutLeaders(this)
                    ?? h.i_GetHex_LeaderGoToInfantry(this)
                    ?? h.i_GetHex_LeaderGoAdjacentToInfantry(this)
                    ?? h.i_GetHex_LeaderTakeCover(this);
            }
        }
        hMove = hMove
            ?? h.i_GetHex_With_UnposesdGun(this)
            ?? h.i_GetHex_Adjacent_To_UnposesdGun(this)
            ?? h.i_GetHex_MortarStayToFireOnAquired(this)
            ?? h.i_GetHexCanFire_Mortar_At_Enemies(this)
            ?? h.i_GetHexStayUpperLevelBySetup(this);
        if (hMove != null)
            return hMove;

        // The attack chains follow the moves Hunter.NotWantPrepfire weighs for the same front types.
        switch (m_FrontType)
        {
            case FrontType.Assaulting:
                return h.i_GetHexCanFireAtEnemys_Attacking(this, false)
                    ?? h.i_GetHex_AdjacentToBrokenEnemys(this, false, false)
                    ?? h.i_GetHexCreepCloserToCC(this, false, false)
                    ?? h.i_GetHex_With_Or_Adjacent_EMPTY_VPL(this, false)
                    ?? h.i_GetHex_With_Or_Adjacent_Enemy_VPL(this, false)
                    ?? h.i_GetHex_Closer_To_Enemy_VPL(this, false)
                    ?? h.i_GetHex_Assaultmove_Attacking(this, false, false)
                    ?? h.i_GetHexAdjacentToEnemy(this, false);
            case FrontType.Attacking:
                return h.i_GetHex_AdjacentToBrokenEnemys(this, false, false)
                    ?? h.i_GetHex_With_Or_Adjacent_EMPTY_VPL(this, false)
                    ?? h.i_GetHexCanFireAtEnemys_Attacking(this, false)
                    ?? h.i_GetHex_AdjacentToHexCanFireAtEnemys(this, false)
                    ?? h.i_GetHex_Closer_To_Enemy_VPL(this, false)
                    ?? h.i_GetHex_In_Own_VPL(this, false)
                    ?? h.i_GetHex_TakeCover(this, false);
            case FrontType.DrawFire:
                return h.i_GetHexCanSeeAtEnemys(this)
                    ?? h.i_GetHex_AdjacentToHexCanFireAtEnemys(this, false)
                    ?? h.i_GetHex_Closer_To_Enemy_VPL(this, false)
                    ?? h.i_GetHex_Assaultmove_Attacking(this, false, false)
                    ?? h.i_GetHexAdjacentToEnemy(this, false);
            case FrontType.ReinforceAttacking:
                return h.i_GetHex_Closer_To_RFP(this)
                    ?? h.i_GetHex_CloserToFront(this)
                    ?? h.i_GetHex_Closer_To_Enemy_VPL(this, false);
            case FrontType.Retreating:
                return h.i_GetHex_BackUp_To_VPL(this)
                    ?? h.i_GetHex_Closer_To_RFP(this)
                    ?? h.i_GetHex_TakeCover(this, false);
            case FrontType.ReinforceDefending:
                return h.i_GetHex_In_Own_VPL(this, false)
                    ?? h.i_GetHex_Closer_To_RFP(this)
                    ?? h.i_GetHex_CloserToFront(this)
                    ?? h.i_GetHex_AdjacentToHexCanFireAtEnemys_OUT_OF_LOS(this, false);
            case FrontType.Undefined:
                return h.i_GetHex_CloserToFront(this);
            // Every other type, such as AllamoDefense or Defending, holds its VP area, then looks
            // for firing positions, then cover.
            default:
                return h.i_GetHex_In_Own_VPL(this, false)
                    ?? h.i_GetHex_AdjacentToHexCanFireAtEnemys_OUT_OF_LOS(this, bVP)
                    ?? h.i_GetHexCanFireAtEnemys(this, bVP)
                    ?? h.i_GetHex_TakeCover(this, bVP);
        }
    }

    private Hex VehicleHex(Hunter h, ref RoLoc r, ref ActionType at)
    {
        // r and at are passed through every method in turn, and the caller reads them after the
        // chain. VP capture is tried only by attacking or draw-fire fronts. Backing up to a VP is
        // tried only by defending fronts.
        return h.v_GetHex_UnarmedAwayFromFront(this, ref r, ref at)
            ?? h.v_GetHex_CloserToFront_Unload(this, ref r, ref at)
            ?? (bIsAttacking || bIsDrawFire ? h.v_GetHex_CaptureVP(this, ref r, ref at) : null)
            ?? h.v_GetHex_CanFireAtEnemyTank(this, ref r, ref at)
            ?? h.v_GetHex_CanFireAtEnemyInfantryPointBlank(this, ref r, ref at)
            ?? h.v_GetHex_CanFireAtEnemyInfantryTwoHexRange(this, ref r, ref at)
            ?? h.v_GetHex_CanFireAtEnemyInfantry(this, ref r, ref at)
            ?? h.v_GetHex_CanSeeAtEnemys(this, ref r, ref at)
            ?? h.v_GetHex_CanSeeAtnEnemysCanMoveTo(this, ref r, ref at)
            ?? (bIsDefending ? h.v_GetHex_Backup_to_VPL(this, ref r, ref at) : null)
            ?? h.v_GetHex_CloserToFront_NotOnFront(this, ref r, ref at)
            ?? h.v_GetHex_CloserToFront(this, ref r, ref at);
    }

    /// <summary>
    /// The best target of the lead hunter the activated counters can fire at: vehicles it can hurt
    /// first, then infantry hexes by the value of the enemy in them (Hex.nGetBPVInfantryForFire),
    /// nearer first. Without one the group gives up this fire.
    /// </summary>
    public Hex DecideHexToAttack(ref bool bMove, ref bool bAttack, ref bool bRotate, ref ActionType attackAction)
    {
        bMove = false;
        bRotate = false;
        attackAction = ActionType.none;
        Hunter h = m_LeadHunter;
        Hex hTarget = null;
        if (h != null)
        {
            List<Hex> aTarget = new List<Hex>();
            foreach (LOStoHex l in h.aFireAt_Vehicle)
            {
                // Vehicle targets score 100000 minus range: at range 3 that is 99997. They outrank
                // infantry hexes whose value stays roughly under 1000.
                l.m_LOSHex.nCompare = 100000 - l.nRange;
                aTarget.Add(l.m_LOSHex);
            }
            foreach (LOStoHex l in h.aFireAt_Infantry)
            {
                // A hex that is also a vehicle target keeps its vehicle score. nCompare is written
                // on the shared Hex object.
                if (aTarget.Contains(l.m_LOSHex))
                    continue;
                // Infantry score is hex value times 100 minus range: value 30 at range 4 gives
                // 2996, so value decides and range breaks ties.
                l.m_LOSHex.nCompare = l.m_LOSHex.nGetBPVInfantryForFire(m_Fraction, this) * 100 - l.nRange;
                aTarget.Add(l.m_LOSHex);
            }
            // Sorts by Hex's own ordering on the nCompare values just written.
            aTarget.Sort();
            foreach (Hex t in aTarget)
            {
                FireVehicle_Combination fvc = FireVehicle_Combination.Non;
                FireInfantry_Combination fic = FireInfantry_Combination.Non;
                if (world.activeCounter.bCanFireAt(t, ref fvc, ref fic, false))
                {
                    // For an infantry lead, LATW is considered only when the hex is also a vehicle
                    // target.
                    attackAction = h.bIsVehicle ? VehicleFireAction(fvc) : InfantryFireAction(fic, t, h.aFireAt_Vehicle.Exists(l => l.m_LOSHex == t));
                    // A target with no usable action is skipped, and the next one is tried.
                    if (attackAction != ActionType.none)
                    {
                        hTarget = t;
                        break;
                    }
                }
            }
        }
        // Every active hunter spends its fire chance, whether or not a target was found.
        foreach (Hunter a in m_aActive)
        {
            if (a.bCanAdvanceFire)
            {
                a.bCanAdvanceFire = false;
                a.bDidAdvanceFire = true;
            }
            if (a.bCanPrepFire)
            {
                a.bCanPrepFire = false;
                // A prep fire without a target becomes a refusal, which leaves the hunter free to
                // move.
                if (hTarget == null)
                    a.bNot_Want_PrepFire = true;
                else
                {
                    a.bDidPreFire = true;
                    // A prep fire uses up the hunter's movement for the phase.
                    a.bDidMove = true;
                }
            }
        }
        if (hTarget == null)
        {
            bAttack = false;
            return null;
        }
        h.SetLastAction(hTarget, "Fire " + attackAction.ToString(), this, HunterActionType.Fire, BehaviorType.Fire);
        bAttack = true;
        return hTarget;
    }

    /// <summary>
    /// Main gun first in the order Hunter rates a vehicle's shots, then the machine guns.
    /// </summary>
    private static ActionType VehicleFireAction(FireVehicle_Combination c)
    {
        // The first matching flag wins: HEAT together with BMG gives Fire_HEAT.
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.HEAT)) return ActionType.Fire_HEAT;
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.AP)) return ActionType.Fire_AP;
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.HE_Vehicle)) return ActionType.Fire_HE_Vehicle;
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.HE_Infantry)) return ActionType.Fire_HE_Infantry;
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.MTR)) return ActionType.Fire_MTR;
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.FT_Infantry)) return ActionType.Fire_FT_Infantry;
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.IFE)) return ActionType.Fire_IFE;
        List<ActionType> aMG = new List<ActionType>();
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.BMG)) aMG.Add(ActionType.Fire_BMG);
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.TMG)) aMG.Add(ActionType.Fire_TMG);
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.AAMG)) aMG.Add(ActionType.Fire_AAMG);
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.RMG)) aMG.Add(ActionType.Fire_RMG);
        if (c.HasFireVehicle_Combination(FireVehicle_Combination.PRC)) aMG.Add(ActionType.Fire_PRC);
        // Two or more machine guns fire together as Fire_MG; a lone TMG gives Fire_TMG.
        if (aMG.Count > 1) return ActionType.Fire_MG;
        if (aMG.Count == 1) return aMG[0];
        return ActionType.none;
    }

    /// <summary>
    /// Anti-tank weapons at vehicles, otherwise the stack's fire in the order the order pop-up offers
    /// it (adjacent, long, normal range), then mortar, machine gun and sniper.
    /// </summary>
    private ActionType InfantryFireAction(FireInfantry_Combination c, Hex t, bool bVehicleTarget)
    {
        if (bVehicleTarget && c.HasFireInfantry_Combination(FireInfantry_Combination.LATW))
        {
            // The outdoor LATW variant is used when the active counter's hex and its LATW firer
            // require it.
            if (Functions.bMustFireLATW_OutDoor(world.activeCounter.actualCounterHex, world.activeCounter.TheLATWFirer))
                return ActionType.Fire_LATW_OutDoor;
            return ActionType.Fire_LATW;
        }
        // The first match wins: flamethrower, then adjacent, long and normal range fire, then
        // mortar, machine gun and sniper.
        if (c.HasFireInfantry_Combination(FireInfantry_Combination.FT_Infantry)) return ActionType.Fire_FT_Infantry;
        if (c.HasFireInfantry_Combination(FireInfantry_Combination.Adjacent)) return ActionType.FireInfantryAdjacent;
        if (c.HasFireInfantry_Combination(FireInfantry_Combination.LongRange)) return ActionType.FireInfantryLonglRange;
        if (c.HasFireInfantry_Combination(FireInfantry_Combination.NormalRange)) return ActionType.FireInfantryNormalRange;
        if (c.HasFireInfantry_Combination(FireInfantry_Combination.MTR)) return ActionType.Fire_MTR;
        if (c.HasFireInfantry_Combination(FireInfantry_Combination.MG)) return ActionType.Fire_MG;
        if (c.HasFireInfantry_Combination(FireInfantry_Combination.Sniper)) return ActionType.Fire_Sniper;
        return ActionType.none;
    }

    /// <summary>
    /// The lead is marked rotated even when it wants no direction. In that case bRotate comes back
    /// false and undefined is returned.
    /// </summary>
    public VehicleDirection DecideDirectionToRotateTo(ref bool bMove, ref bool bAttack, ref bool bRotate)
    {
        bMove = false;
        bAttack = false;
        VehicleDirection d = VehicleDirection.undefined;
        Hunter h = m_LeadHunter;
        if (h != null)
        {
            d = h.WantRotateToDirection;
            h.bDidRotate = true;
            h.SetLastAction(null, "Rotate", this, HunterActionType.Rotate, BehaviorType.Rotate);
        }
        bRotate = d != VehicleDirection.undefined;
        return d;
    }
}
