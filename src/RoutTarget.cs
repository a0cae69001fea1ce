/*
 * Picks where a counter making a RoutType move should head. It spreads the ring from the counter's
 * hex and keeps the closest reachable woods, building, trench or scrub hexes that are not
 * overstacked. For each such hex it builds a RoutPath along the ring's infantry path. Init must
 * run first to create the ring. The paths are scored by interdicted hexes and overstacking, then
 * sorted, and the first path's HexInSix is returned, while every path's target and HexInSix are
 * appended to the caller's lists.
 */
using System.Collections.Generic;
using UnityEngine;
using static myFunctions.Functions;

public class RoutTarget
{
    private Ring theRing;
    public Hex actualCounterHex;
    private int m_RoutPointsLeft;
    private int m_MovementPointsLeft;
    private Types.Fraction m_Fraction;
    private Types.MovementType m_MovementType = Types.MovementType.RoutType;
    private List<Hex> aRoutTargets = new List<Hex>();
    public List<Hex> aSixMP_Targets = new List<Hex>();
    public List<RoutPath> aRoutPath = new List<RoutPath>();
    private int nSMCs, nMMCs;
    public bool bAnchored { get => theRing.bAnchored; }

    public void Init(World world, HexField _hexField)
    {
        theRing = new Ring(world, _hexField, 30);
    }

    public  Hex GetFarAway_RoutTargets(Counter c, List<Hex> aFarAwayMovemtPath, List<Hex> aFarRoutTargets, List<Hex> aFarRoutTargets_in_6)
    {
        // The internal lists are cleared on each call, but the caller's lists are only appended
        // to.
        aRoutTargets.Clear();
        aSixMP_Targets.Clear();

        m_Fraction = c.Fraction;
        // The counter counts as one SMC or one MMC in the overstacking checks.
        if (c.bIsSMC) { nSMCs = 1; nMMCs = 0; } else { nSMCs = 0; nMMCs = 1; };

        m_MovementPointsLeft = 58; //Full Movement is 60 MPs
        // With 58 MPs this gives 58 - 12 = 46, the budget GetRoutPath_with_6_Mps compares node MPs
        // against.
        m_RoutPointsLeft = m_MovementPointsLeft - 12; //Rout-MPs

        theRing.SetCounter(c);
        actualCounterHex = c.actualCounterHex;

        m_MovementType = Types.MovementType.RoutType;
        theRing.spreadBig(actualCounterHex, m_MovementPointsLeft, m_MovementType, false, false, nMMCs, nSMCs);
        List<RingNode> allNodes = theRing.getReachableNode();
        List<RingNode> r = new List<RingNode>();
        foreach (RingNode rn in allNodes)
        {
            if (rn.AnchorHex.bWoodsOrBuildingOrTrenchOrScrub)
            {
                if( !rn.AnchorHex.bOverstacked(m_Fraction, nSMCs, nMMCs))
                {
                    r.Add(rn);
                }
               
            }
        }
        if (r.Count > 0)
        {
            foreach (RingNode rn2 in myFunctions.Functions.GetClosestRingNodes(r))
            {
                aRoutTargets.Add(rn2.AnchorHex);
            }
        }

        aRoutPath.Clear();
        //Calculate the Rout-Path to target
        foreach (Hex h in aRoutTargets)
        {
            RoutPath routPath = this.GetRoutPath_with_6_Mps(h);
            if (routPath != null)
            {
                aRoutPath.Add(routPath);
                aFarRoutTargets.Add(routPath.RoutTarget);
                aFarRoutTargets_in_6.Add(routPath.HexInSix);
            }
        }
        if (aRoutPath.Count > 0)
        {
            foreach (RoutPath routPath in aRoutPath)
            {
                // The score is 1000, minus 10 per interdicted hex, minus 1 if overstacked: two
                // interdicted hexes plus overstacking give 1000 - 20 - 1 = 979.
                routPath.nCompare = 1000;
                routPath.nCompare += routPath.nHexInterdicted * -10;
                if (routPath.bOverstacked) { routPath.nCompare --;
                }
            }
            // Ordered by RoutPath's own comparison; the path that comes first supplies the result.
            aRoutPath.Sort();
            return aRoutPath[0].HexInSix;
        }

        // Reached when no candidate hex or no path was found.
        return null;
    }

    /// <summary>
    /// Returns null when getPathInfantry returns a negative value or the path is empty. Otherwise
    /// it walks the ring's aHexNodePath in reverse and adds each hex whose node MPs exceed
    /// m_RoutPointsLeft to aRoutPathToHexInSix, making that hex the HexInSix. The first node at or
    /// below the budget ends the walk. bCanReachTarget ends true only if the last hex added is
    /// Target.
    /// </summary>
    private RoutPath GetRoutPath_with_6_Mps(Hex Target)
    {
        ////The Target is the Target for Movement: Woods, Building, Trench or Scrub

        int nLastMP = this.theRing.getPathInfantry(Target, actualCounterHex);
        if (nLastMP > -1)
        {
            RoutPath routPath = new RoutPath();
            routPath.RoutTarget = Target;

            List<RingNode> a = this.theRing.aHexNodePath;
            // A reversed copy, so the ring's aHexNodePath keeps its own order.
            List<RingNode> b = new List<RingNode>(); b.AddRange(a); b.Reverse();
            if (a.Count == 0)
            {
                return null;
            }
            int n = 0;
            Hex h = null;
            string s = (nLastMP / 2).ToString() + " " + (m_RoutPointsLeft / 2).ToString() + System.Environment.NewLine;

            foreach (RingNode rn in b)
            {
                n = rn.MPs;
                // Example: with a budget of 46, nodes with MPs 52, 48 and 44 add the first two
                // hexes and stop at the third.
                if (n <= m_RoutPointsLeft)
                {
                    //This is the hex in 6
                    routPath.GetLastNotOverstacked(m_Fraction, nSMCs, nMMCs);

                    return routPath;
                }
                else
                {
                    h = rn.AnchorHex;
                    routPath.aRoutPathToHexInSix.Add(h);
                    routPath.HexInSix = h;
                    routPath.bCanReachTarget = (h == Target);
                    if (h.bInterdictedByEnemy(m_Fraction))
                    {
                        routPath.nHexInterdicted++;
                    }
                    s += h.sName + " " + (n / 2).ToString() + System.Environment.NewLine;
                }
            }
            routPath.GetLastNotOverstacked(m_Fraction, nSMCs, nMMCs);
            return routPath;
        }
        return null;
    }

    
}
