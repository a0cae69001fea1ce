/*
 * Answers fire, sight, rout and movement questions about one hex for a counter or side by scanning
 * two data sets: aLOStoHex, the hexes in line of sight with their range and case, and the per-side
 * AreaInfo lists aAreaAllied and aAreaAxis, indexed by counter ID, whose entries give that
 * counter's range, visibility and fire options toward this hex plus the counter's own hex in
 * fromHex. Side-wide sight totals are kept in m_nAlliedCanSee and m_nAxisCanSee, which SetCanSee
 * raises and SetCanNotSee lowers on every hex in the LOS list, so the two calls must be paired for
 * the same counter and the same LOS list. GetFireDirections fills m_aDirectionPercent, which
 * GetRoloc_fVehicleToHit_Percent then reads, so it has to run first. Fog display helpers walk the
 * same LOS list and do nothing during the rout phase.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Hex : System.IComparable<Hex>
{
    // --------------------
    // Fire Arc 

    private void CanNotFire(Types.Fraction f, bool bNormalRange)
    {
        // Lowers the fire totals of the given side by one, and the normal-range totals as well
        // when bNormalRange is set; a fraction that is neither Allied nor Axis leaves every total
        // unchanged.
        if (f == Types.Fraction.Allied)
        {
            m_nAlliedCanFire--;
            if (bNormalRange == true) m_nAlliedCanFireNormalRange--;
        }
        else
        {
            if (f == Types.Fraction.Axis)
            {
                m_nAxisCanFire--;
                if (bNormalRange == true) m_nAxisCanFireNormalRange--;
            }
        }
    }

    public int getClosestKnownEnemyRange(Types.Fraction f)
    {
        // 9999 is returned when no LOS hex holds an enemy counter, so a caller comparing it
        // against a real range always sees it as out of reach.
        int nRange = 9999;
        // Scans the LOS list rather than the AreaInfo lists, so only enemies standing in hexes
        // this hex can trace LOS to are counted, whatever their own view of this hex is.
        foreach (LOStoHex l in aLOStoHex)
        {
            if (l.m_LOSHex.bHasEnemyCounters(f) == true)
            {
                if (l.nRange < nRange)
                    nRange = l.nRange;
            }
        }
        return nRange;
    }


    /// <summary>
    /// Gives the smallest range to any LOS hex holding enemy infantry that is not in melee and that
    /// the counter can fire at, reading the counter's own AreaInfo in the target hex (its side's
    /// list, at its ID). When nothing qualifies the method returns false and _nRange is set to
    /// int.MaxValue. For example, valid targets at ranges 6 and 2 give true with _nRange 2.
    /// </summary>
    public bool bCanFireAtEnemy(Counter c, ref int _nRange)
    {
        bool bCanFire = false;
        Types.Fraction f = c.Fraction;
        int id = c.ID;
        AreaInfo ai;
        int nRange = int.MaxValue;

        string sDebugText = c.sDebugName + " bCanFireAtEnemy " + System.Environment.NewLine;

        foreach (LOStoHex l in aLOStoHex)
        {
            Hex h = l.m_LOSHex;
            // Only infantry makes a hex a target here; a hex holding only enemy vehicles is
            // skipped.
            if (h.bHasEnemyInfantry(f) == true)
            {
                if (h.m_bIsMelee == false)
                {
                    if (f == Types.Fraction.Allied)
                    {
                        ai = h.aAreaAllied[id];
                    }
                    else
                    {
                        ai = h.aAreaAxis[id];
                    }
                    // bCanFireAt belongs to the firing counter's entry in the target hex, so the
                    // side chooses the list: Allied reads aAreaAllied and every other fraction
                    // reads aAreaAxis.
                    if (ai.bCanFireAt == true)
                    {
                        sDebugText += l.m_LOSHex.sName + System.Environment.NewLine;
                        bCanFire = true;
                        if (l.nRange < nRange)
                        {
                            nRange = l.nRange;
                        }
                    }
                }
            }
        }

        _nRange = nRange;
        return bCanFire;
    }

    /// <summary>
    /// Returns true as soon as one weapon or ammunition option in the counter's AreaInfo fits the
    /// enemy in this hex. Against infantry the machine-gun, flame, gun, mortar and infantry-HE
    /// options count. If none of them applies, the enemy-vehicle test still runs. Melee hexes
    /// always give false.
    /// </summary>
    public bool bCanFire_GUN_BMG_TMG_RMG_PRC_MRT_IFE(Counter c)
    {

        if (m_bIsMelee == true)
        {
            return false;
        }
        Types.Fraction f = c.Fraction;
        int id = c.ID;

        AreaInfo ai;
        if (f == Types.Fraction.Allied)
        {
            ai = aAreaAllied[id];
        }
        else
        {
            ai = aAreaAxis[id];
        }

        // Every later test depends on this flag, so an entry that cannot fire returns false
        // whatever weapons it lists.
        if (ai.bCanFireAt == true)
        {
            if (bHasEnemyInfantry(f) == true)
            {
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.PRC) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.RMG) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.BMG) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.TMG) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.IFE) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Infantry) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.MTR) == true)
                {
                    return true;
                }
            }
            // Reached both when no infantry is present and when infantry is present but no
            // infantry-capable option matched, so a hex holding both kinds still gets its vehicle
            // test.
            if (bHasEnemyVehicle(f) == true)
            {
                // Vehicle targets past range 24 are refused before any anti-vehicle option is
                // checked. For example, HEAT at range 25 gives false while the same HEAT at range
                // 24 gives true.
                if (ai.nRange > 24)
                {
                    return false;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HEAT) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.AP) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Vehicle) == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Works like bCanFire_GUN_BMG_TMG_RMG_PRC_MRT_IFE, but the IFE, infantry HE, mortar, HEAT, AP
    /// and vehicle HE options only count when the counter's bMustIntensive_Fire_MA is false. The
    /// PRC, RMG, BMG and TMG options count either way. Unlike that method, there is no range-24
    /// cut-off for vehicle targets.
    /// </summary>
    public bool bCanFire_GUN_BMG_TMG_RMG_PRC_MRT_IFE_NotIntensive(Counter c)
    {
        if (m_bIsMelee == true)
        {
            return false;
        }

        Types.Fraction f = c.Fraction;
        int id = c.ID;

        AreaInfo ai;
        if (f == Types.Fraction.Allied)
        {
            ai = aAreaAllied[id];
        }
        else
        {
            ai = aAreaAxis[id];
        }

        if (ai.bCanFireAt == true)
        {
            if (bHasEnemyInfantry(f) == true)
            {
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.PRC) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.RMG) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.BMG) == true)
                {
                    return true;
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.TMG) == true)
                {
                    return true;
                }

                // From here on each option is gated on bMustIntensive_Fire_MA, so a counter with
                // that flag set can only get true through the four options checked above.
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.IFE) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Infantry) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.MTR) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
            }
            // No range limit is applied to vehicle targets here, so AP at range 30 still gives
            // true when intensive fire is not required.
            if (bHasEnemyVehicle(f) == true)
            {
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HEAT) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.AP) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Vehicle) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A narrower form of the not-intensive check that ignores every machine-gun, flame and IFE
    /// option. Only infantry HE and mortar against infantry, and HEAT, AP and vehicle HE against
    /// vehicles, can give true, and then only when bMustIntensive_Fire_MA is false.
    /// </summary>
    public bool bCanFire_GUN_NotIntensive(Counter c)
    {
        if (m_bIsMelee == true)
        {
            return false;
        }

        Types.Fraction f = c.Fraction;
        int id = c.ID;

        AreaInfo ai;
        if (f == Types.Fraction.Allied)
        {
            ai = aAreaAllied[id];
        }
        else
        {
            ai = aAreaAxis[id];
        }

        if (ai.bCanFireAt == true)
        {
            if (bHasEnemyInfantry(f) == true)
            {
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Infantry) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.MTR) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
            }
            if (bHasEnemyVehicle(f) == true)
            {
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HEAT) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.AP) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
                if (myFunctions.Functions.HasFireVehicle_Combination(ai.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Vehicle) == true)
                {
                    if (c.bMustIntensive_Fire_MA == false)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Looks at the enemy side's entries on this hex (aAreaAxis for Allied, aAreaAllied for Axis)
    /// and keeps non-vehicle ones whose range lies in [_nMinRange, _nRange] inclusive, whose hex is
    /// not in melee and whose TEM/hindrance DRM is at most 3. nClosestRange and nTargetsInWoods are
    /// reset at the start, but nTargets is added onto whatever value the caller passes in. A
    /// fraction other than the two sides leaves nClosestRange at int.MaxValue and returns false.
    /// </summary>
    public bool bCanFire_Mortar_AtEnemyAtRange(Types.Fraction f, int _nMinRange, int _nRange, ref int nClosestRange, ref int nTargetsInWoods, ref int nTargets)
    {
        nClosestRange = int.MaxValue;
        nTargetsInWoods = 0;

        if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bIsVehicle == false)
                {
                    // For example, with _nMinRange 3 and _nRange 12, entries at ranges 2, 5 and 13
                    // leave only range 5. A DRM of 4 drops the entry even when it is in range.
                    if (ai.nRange <= _nRange && ai.nRange >= _nMinRange && ai.fromHex.bIsMelee == false && ai.nTemHindranceDRM <= 3)
                    {
                        if (ai.nRange < nClosestRange)
                        {
                            nClosestRange = ai.nRange;
                        }
                        // Each counter entry is counted on its own, so two enemy counters sharing
                        // one wooded hex add 2 to both nTargetsInWoods and nTargets.
                        if (ai.fromHex.bWoodsBirchsScrub == true)
                        {
                            nTargetsInWoods++;
                        }
                        nTargets++;
                    }
                }
            }
        }
        else if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bIsVehicle == false)
                {
                    if (ai.nRange <= _nRange && ai.nRange >= _nMinRange && ai.fromHex.bIsMelee == false && ai.nTemHindranceDRM <= 3)
                    {
                        if (ai.nRange < nClosestRange)
                        {
                            nClosestRange = ai.nRange;
                        }
                        if (ai.fromHex.bWoodsBirchsScrub == true)
                        {
                            nTargetsInWoods++;
                        }
                        nTargets++;
                    }
                }
            }
        }

        // int.MaxValue is the "nothing found" marker, so any accepted entry, even one at range 0
        // when _nMinRange allows it, makes the result true.
        return nClosestRange < int.MaxValue;
    }

    /// <summary>
    /// Same target test as bCanFireAtEnemy, except that only LOS hexes within the counter's
    /// nNormalRange (inclusive) are considered and no range is reported back. For example, with
    /// nNormalRange 4, a valid target at range 5 is ignored.
    /// </summary>
    public bool bCanFireAtEnemyNormalRange(Counter c)
    {
        bool bCanFire = false;
        Types.Fraction f = c.Fraction;
        int id = c.ID;
        AreaInfo ai;

        string sDebugText = c.sDebugName + " bCanFireAtEnemy " + System.Environment.NewLine;

        foreach (LOStoHex l in aLOStoHex)
        {
            Hex h = l.m_LOSHex;
            if (l.nRange <= c.nNormalRange)
            {
                if (h.bHasEnemyInfantry(f) == true)
                {
                    if (h.m_bIsMelee == false)
                    {
                        if (f == Types.Fraction.Allied)
                        {
                            ai = h.aAreaAllied[id];
                        }
                        else
                        {
                            ai = h.aAreaAxis[id];
                        }
                        if (ai.bCanFireAt == true)
                        {
                            sDebugText += l.m_LOSHex.sName + System.Environment.NewLine;
                            bCanFire = true;
                        }
                    }
                }
            }

        }

        return bCanFire;
    }

    /// <summary>
    /// Returns true on the first enemy entry on this hex that could be engaged. Infantry qualifies
    /// at a positive range up to _nRange with no melee and a DRM of 3 or less. A vehicle qualifies
    /// only when bHasLATW is set, at range 1 to 3 with no melee, and no DRM limit is applied to it.
    /// Any fraction other than Allied or Axis gives false.
    /// </summary>
    public bool bCanFireAtEnemyAtRange(Types.Fraction f, int _nRange, bool bHasLATW)
    {

        if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bIsVehicle == false)
                {
                    if (ai.nRange <= _nRange && ai.nRange > 0 && ai.fromHex.bIsMelee == false && ai.nTemHindranceDRM <= 3)
                    {
                        return true;
                    }
                }
                else
                {
                    if (bHasLATW == true)
                    {
                        // The vehicle range of 3 is fixed and independent of _nRange, so _nRange 8
                        // with a vehicle at range 4 still gives false for that entry.
                        if (ai.nRange <= 3 && ai.nRange > 0 && ai.fromHex.bIsMelee == false)
                        {
                            return true;
                        }

                    }
                }

            }
        }
        else if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bIsVehicle == false)
                {
                    if (ai.nRange <= _nRange && ai.nRange > 0 && ai.fromHex.bIsMelee == false && ai.nTemHindranceDRM <= 3)
                    {
                        return true;
                    }
                }
                else
                {
                    if (bHasLATW == true)
                    {
                        if (ai.nRange <= 3 && ai.nRange > 0 && ai.fromHex.bIsMelee == false)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Vehicle-only counterpart of the infantry branch above: any enemy vehicle entry at a positive
    /// range up to _nRange whose hex is not in melee gives true, with no DRM or visibility
    /// condition.
    /// </summary>
    public bool bCanFire_At_Enemy_Tank_AtRange(Types.Fraction f, int _nRange)
    {

        if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bIsVehicle == true)
                {
                    if (ai.nRange <= _nRange && ai.nRange > 0 && ai.fromHex.bIsMelee == false)
                    {
                        return true;
                    }
                }
            }
        }
        else if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bIsVehicle == true)
                {
                    if (ai.nRange <= _nRange && ai.nRange > 0 && ai.fromHex.bIsMelee == false)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Smallest positive range among all enemy entries on this hex, whether or not they can see it
    /// or are armed; 9999 when there are none or when the fraction is neither side. Entries at
    /// range 0 are skipped.
    /// </summary>
    public int nRangeToEnemy(Types.Fraction f)
    {
        int nRange = 9999;

        if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.nRange <= nRange && ai.nRange > 0)
                {
                    nRange = ai.nRange;
                }
            }
        }
        else if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.nRange <= nRange && ai.nRange > 0)
                {
                    nRange = ai.nRange;
                }
            }
        }
        return nRange;
    }

    public int nClosestRangeToHex(List<Hex> aEnemyHexCanSee)
    {
        // An empty list gives 0, not 9999, so callers cannot tell "no hexes" apart from a distance
        // of zero by this value alone.
        if (aEnemyHexCanSee.Count == 0) return 0;
        int nRange = 9999;
        int nActRange = 0;
        foreach (Hex h in aEnemyHexCanSee)
        {
            nActRange = myFunctions.Functions.hexDistance(this, h);
            if (nActRange < nRange)
            {
                nRange = nActRange;
            }
        }
        return nRange;
    }

    /// <summary>
    /// Runs two passes over the enemy entries on this hex. The first finds the smallest positive
    /// range among armed enemies that can see the hex. The second adds the hex of every such entry
    /// at exactly that range to the caller's list, which is cleared first. For example, armed
    /// watchers at ranges 5, 3 and 3 give 3, and both range-3 hexes are added. The same hex can
    /// appear twice when two counters share it.
    /// </summary>
    public int nRangeToEnemyCanSee(Types.Fraction f, List<Hex> aEnemyHexCanSee)
    {
        aEnemyHexCanSee.Clear();
        int nRange = 9999;
        if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange <= nRange && ai.nRange > 0)
                    {
                        if (ai.bUnArmed == false)
                        {
                            nRange = ai.nRange;
                        }
                    }
                }
            }

            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange == nRange)
                    {
                        if (ai.bUnArmed == false)
                        {
                            aEnemyHexCanSee.Add(ai.fromHex);
                        }
                    }
                }
            }
            // With no armed watcher the first pass leaves 9999, the second pass finds nothing at
            // that range, and the result is turned into 0. A caller can therefore test the list
            // count or a result of 0.
            if (aEnemyHexCanSee.Count == 0)
            {
                nRange = 0;
            }
        }
        else if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange <= nRange && ai.nRange > 0)
                    {
                        if (ai.bUnArmed == false)
                        {
                            nRange = ai.nRange;
                        }
                    }
                }
            }
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange == nRange)
                    {
                        if (ai.bUnArmed == false)
                        {
                            aEnemyHexCanSee.Add(ai.fromHex);
                        }
                    }
                }
            }
            if (aEnemyHexCanSee.Count == 0)
            {
                nRange = 0;
            }
        }
        return nRange;
    }

    /// <summary>
    /// Collects the distinct hexes of armed enemy counters that can see this hex at range _nRange
    /// or less. Range 0 is not excluded here. Axis reads the Allied entries, and every other
    /// fraction, not only Allied, reads the Axis entries.
    /// </summary>
    public List<Hex> GetEnemyHexCanSeeFromAtRange(Types.Fraction f, int _nRange)
    {
        Hex hex = null;
        List<Hex> aHexs = new List<Hex>();
        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange <= _nRange)
                    {
                        if (ai.bUnArmed == false)
                        {
                            hex = ai.fromHex;
                            // List.Contains is a linear scan, so removing duplicates costs time
                            // proportional to the hexes already gathered; many counters in one hex
                            // still yield that hex once.
                            if (aHexs.Contains(hex) == false)
                            {
                                aHexs.Add(hex);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange <= _nRange)
                    {
                        if (ai.bUnArmed == false)
                        {
                            hex = ai.fromHex;
                            if (aHexs.Contains(hex) == false)
                            {
                                aHexs.Add(hex);
                            }
                        }
                    }
                }
            }
        }
        return aHexs;
    }

    /// <summary>
    /// Same as GetEnemyHexCanSeeFromAtRange but limited to entries flagged as vehicles.
    /// </summary>
    public List<Hex> GetEnemyHex_Tank_CanSeeFromAtRange(Types.Fraction f, int _nRange)
    {
        Hex hex = null;
        List<Hex> aHexs = new List<Hex>();
        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bIsVehicle == true)
                {
                    if (ai.bCanSeeAt == true)
                    {
                        if (ai.nRange <= _nRange)
                        {
                            if (ai.bUnArmed == false)
                            {
                                hex = ai.fromHex;
                                if (aHexs.Contains(hex) == false)
                                {
                                    aHexs.Add(hex);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bIsVehicle == true)
                {
                    if (ai.bCanSeeAt == true)
                    {
                        if (ai.nRange <= _nRange)
                        {
                            if (ai.bUnArmed == false)
                            {
                                hex = ai.fromHex;
                                if (aHexs.Contains(hex) == false)
                                {
                                    aHexs.Add(hex);
                                }
                            }
                        }
                    }
                }
            }
        }
        return aHexs;
    }

    /// <summary>
    /// True when any armed enemy counter sees this hex at range _nRange or less. The loop runs to
    /// the end instead of stopping early, which does not change the result.
    /// </summary>
    public bool bCanSeeEnemyFromAtRange(Types.Fraction f, int _nRange)
    {
        bool bAnswer = false;
        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange <= _nRange)
                    {
                        if (ai.bUnArmed == false)
                        {
                            bAnswer = true;
                        }
                    }
                }
            }
        }
        else
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.nRange <= _nRange)
                    {
                        if (ai.bUnArmed == false)
                        {
                            bAnswer = true;
                        }
                    }
                }
            }
        }
        return bAnswer;
    }


    /// <summary>
    /// Infantry-only form of bCanSeeEnemyFromAtRange: vehicle entries are skipped.
    /// </summary>
    public bool bCanSeeEnemyInfantryFromAtRange(Types.Fraction f, int _nRange)
    {
        bool bAnswer = false;

        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.bIsVehicle == false)
                    {
                        if (ai.nRange <= _nRange)
                        {
                            if (ai.bUnArmed == false)
                            {
                                bAnswer = true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bCanSeeAt == true)
                {
                    if (ai.bIsVehicle == false)
                    {
                        if (ai.nRange <= _nRange)
                        {
                            if (ai.bUnArmed == false)
                            {
                                bAnswer = true;
                            }
                        }
                    }
                }
            }
        }
        return bAnswer;
    }

    /// <summary>
    /// Reads the running sight totals kept by SetCanSee and SetCanNotSee rather than scanning
    /// entries, so the answer is only as current as those paired calls; other fractions give false.
    /// </summary>
    public bool bEnemy_CanSeeAt(Types.Fraction f)
    {
        if (f == Types.Fraction.Allied)
        {
            return m_nAxisCanSee > 0;
        }
        else
        {
            if (f == Types.Fraction.Axis)
            {
                return m_nAlliedCanSee > 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns how many enemy counters currently count this hex as seen, from the same totals; 0
    /// for a fraction that is neither side.
    /// </summary>
    public int nEnemy_CanSeeAt(Types.Fraction f)
    {
        if (f == Types.Fraction.Allied)
        {
            return m_nAxisCanSee;
        }
        else
        {
            if (f == Types.Fraction.Axis)
            {
                return m_nAlliedCanSee;
            }
        }
        return 0;
    }

    public bool bAxisSeen { get { return m_nAxisCanSee > 0; } }
    public bool bAlliedSeen { get { return m_nAlliedCanSee > 0; } }

    public int nAxisCanSee
    {
        get
        {
            return m_nAxisCanSee;
        }
    }

    public int nAlliedCanSee
    {
        get
        {
            return m_nAlliedCanSee;
        }
    }

    /// <summary>
    /// For a counter standing in this hex, raises its side's sight total on every hex in the LOS
    /// list. On the way, it strips concealment from a concealed, non-HIP enemy vehicle in a seen
    /// hex when that hex is not concealment terrain and the line from the counter's actual hex is
    /// clear. Clear means zero hindrance, no wall, bocage or hedge, and no high-ground advantage.
    /// </summary>
    private void SetCanSee(Counter c)
    {
        Types.Fraction f = c.Fraction;

        foreach (LOStoHex l in aLOStoHex)
        {
            Counter cv = l.m_LOSHex.TheVehicleInHex;
            if (cv != null)
            {
                if (cv.Fraction != f)
                {
                    if (cv.bConcealed == true)
                    {
                        if (cv.bHIP == false)
                        {
                            if (l.m_LOSHex.bConcealmentTerrain == false)
                            {
                                // goto c counter hex, get hindrances to the found hex
                                bool _bWall = false;
                                bool _bHedge = false;
                                bool _bBocage = false;
                                string _sHindrance = "";
                                bool bHighAdvantage = false;
                                // The hindrance is measured from the counter's actualCounterHex,
                                // not from this hex, with an undefined action type so that
                                // adjacent hexside walls, hedges and bocage are also reported.
                                int _nLos = c.actualCounterHex.GetHindranceTo(l.m_LOSHex, ref _bWall, ref _bHedge, ref _bBocage, ref _sHindrance, ref bHighAdvantage, Types.ActionType.undefinded);

                                if (_nLos == 0) // So no Los Hindrance
                                {
                                    if (_bWall == false)
                                    {
                                        if (_bBocage == false)
                                        {
                                            if (_bHedge == false)
                                            {
                                                if (bHighAdvantage == false)
                                                {
                                                    // ConcealmentLoss and the status text are applied
                                                    // every time the conditions hold during the scan;
                                                    // any one blocking flag keeps the vehicle concealed.
                                                    cv.ConcealmentLoss();
                                                    cv.SetStatus("Concealment Los on SetCanSee");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The Allied branch skips and logs an LOS entry with no hex. The Axis branch has no
            // such check, so every entry is expected to hold a hex.
            if (f == Types.Fraction.Allied)
            {
                if (l.m_LOSHex == null)
                {
                    Debug.Log("No LOS Hex in LOS of " + this.sName);
                }
                else
                {
                    l.m_LOSHex.m_nAlliedCanSee++;
                }
            }
            else
            {
                if (f == Types.Fraction.Axis)
                {
                    l.m_LOSHex.m_nAxisCanSee++;
                }
            }
        }
    }

    /// <summary>
    /// Undoes SetCanSee by lowering the same side's totals over the same LOS list; the list must
    /// not change between the two calls, or the totals drift away from the real count.
    /// </summary>
    private void SetCanNotSee(Counter c)
    {
        Types.Fraction f = c.Fraction;

        foreach (LOStoHex l in aLOStoHex)
        {
            if (f == Types.Fraction.Allied)
            {
                l.m_LOSHex.m_nAlliedCanSee--;
            }
            else
            {
                if (f == Types.Fraction.Axis)
                {
                    l.m_LOSHex.m_nAxisCanSee--;
                }
            }
        }
    }

    /// <summary>
    /// Sums, over LOS hexes within range 24, the enemy infantry move-to values and enemy tank
    /// see-and-move values of those hexes. nCanSeeAt_nEnemy_TankCan_MoveTo ends up equal to this
    /// hex's own enemy-tank value, because it is reset to 0 just before.
    /// </summary>
    public void GetSeeAtEnemyCanMoveto(Types.Fraction f)
    {

        nCanSeeAt_nEnemy_InfantryCanMoveTo = 0;
        nCanSeeAt_nEnemy_TankCan_SeeAt_MoveTo = 0f;
        nCanSeeAt_nEnemy_TankCan_MoveTo = 0f;

        foreach (LOStoHex l in aLOStoHex)
        {
            if (l.nRange <= 24)
            {
                nCanSeeAt_nEnemy_InfantryCanMoveTo += l.m_LOSHex.nEnemy_InfantryCanMoveTo;
                nCanSeeAt_nEnemy_TankCan_SeeAt_MoveTo += l.m_LOSHex.fEnemy_TankCanMoveTo(f);
                // Each qualifying LOS hex rewrites all six facing entries. After the loop, the
                // entries hold the running tank total at the last qualifying hex for the facings
                // whose front covers that hex's case, and 0 for the rest.
                for (int i = 0; i < 6; i++)
                {
                    fEnemyTankCanMoveToCase[i] = 0f;
                    if (l.nCase != 0)
                    {
                        if (myFunctions.Functions.bCaseIsInFrontFaceing((Types.VehicleDirection)i, l.nCase) == true)
                        {
                            fEnemyTankCanMoveToCase[i] = nCanSeeAt_nEnemy_TankCan_SeeAt_MoveTo;
                        }
                    }
                }
            }
        }
        nCanSeeAt_nEnemy_TankCan_MoveTo += fEnemy_TankCanMoveTo(f);
    }

    /// <summary>
    /// Returns the single hexside index as "&gt;i&lt;" when exactly one of the six sides is a wall
    /// or bocage, for example side 3 alone gives "&gt;3&lt;". When two or more sides qualify, or
    /// none, it returns an empty string.
    /// </summary>
    public string sDebugWallDirection()
    {
        string sDirection = "";
        int nNumber = 0;
        for (int i = 0; i < 6; i++)
        {
            Types.HexSideType hexSide = getHexSide(i);
            if (hexSide == Types.HexSideType.Bocage || hexSide == Types.HexSideType.Wall)
            {
                sDirection = ">" + i.ToString() + "<";
                nNumber++;
            }
        }

        if (nNumber == 1)
        {
            return sDirection;
        }
        return "";
    }

    /// <summary>
    /// Fills m_aDirectionPercent with the highest vehicle to-hit percent coming from each
    /// direction. Only enemy entries that see this hex within _nRange with a positive percent are
    /// used. The enemy's case is reversed to point from this hex back toward the firer, then mapped
    /// to a main direction and, when the case falls on a corner, a second direction. Both receive
    /// the value.
    /// </summary>
    public void GetFireDirections(Types.Fraction f, int _nRange)
    {
        List<AreaInfo> aAreaScreen = null;

        if (f == Types.Fraction.Axis)
        {
            aAreaScreen = aAreaAllied;
        }
        else
        {
            aAreaScreen = aAreaAxis;
        }

        // The reset lets repeated calls for different ranges or sides start from scratch rather
        // than keep earlier maxima.
        foreach (Types.DirectionPercent d in m_aDirectionPercent)
        {
            d.Reset();
        }

        foreach (AreaInfo ai in aAreaScreen)
        {
            if (ai.bCanSeeAt == true)
            {
                if (ai.nRange <= _nRange)
                {
                    if (ai.fVehicleToHit_Percent > 0)
                    {
                        int nInvertCase = myFunctions.Functions.ReverseCase(ai.nCase);
                        Types.VehicleDirection bConnerDirection = Types.VehicleDirection.undefined;
                        Types.VehicleDirection bDirection = myFunctions.Functions.CaseToVehicleDirection(nInvertCase, ref bConnerDirection);

                        if (bDirection != Types.VehicleDirection.undefined)
                        {
                            Types.DirectionPercent dp = m_aDirectionPercent[(int)bDirection];
                            // Only the maximum is kept: two firers from the same direction at 30
                            // and 55 percent leave 55.
                            if (dp.fPercent < ai.fVehicleToHit_Percent)
                            {
                                dp.fPercent = ai.fVehicleToHit_Percent;
                            }
                        }

                        if (bConnerDirection != Types.VehicleDirection.undefined)
                        {
                            Types.DirectionPercent dp = m_aDirectionPercent[(int)bConnerDirection];
                            if (dp.fPercent < ai.fVehicleToHit_Percent)
                            {
                                dp.fPercent = ai.fVehicleToHit_Percent;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Read after GetFireDirections; it returns that method's stored maximum for the RoLoc's
    /// vehicle direction, or whatever the reset left there when no firer covers it.
    /// </summary>
    public float GetRoloc_fVehicleToHit_Percent(RoLoc r)
    {
        return m_aDirectionPercent[(int)r.vehicleDirection].fPercent;
    }

    /// <summary>
    /// Distinct hexes of enemy counters that can see this hex at any range, armed or not; Axis
    /// reads the Allied entries and any other fraction reads the Axis entries.
    /// </summary>
    public List<Hex> GetEnemyHexCanSeeFrom(Types.Fraction f)
    {
        Hex hex = null;
        List<Hex> aHexs = new List<Hex>();
        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo ai in aAreaAllied)
            {
                if (ai.bCanSeeAt == true)
                {
                    hex = ai.fromHex;
                    if (aHexs.Contains(hex) == false)
                    {
                        aHexs.Add(hex);
                    }
                }
            }
        }
        else
        {
            foreach (AreaInfo ai in aAreaAxis)
            {
                if (ai.bCanSeeAt == true)
                {
                    hex = ai.fromHex;
                    if (aHexs.Contains(hex) == false)
                    {
                        aHexs.Add(hex);
                    }
                }
            }
        }
        return aHexs;
    }

    /// <summary>
    /// Counts LOS hexes holding enemy counters from this hex's side of the line, which can differ
    /// from the hexes whose counters see this hex as reported by GetEnemyHexCanSeeFrom.
    /// </summary>
    public int GetNumberOfEnemyHexCanSeeFrom(Types.Fraction f)
    {
        int nNumber = 0;
        foreach (LOStoHex l in aLOStoHex)
        {
            if (l.m_LOSHex.bHasEnemyCounters(f))
            {
                nNumber++;
            }
        }

        return nNumber;
    }

    /// <summary>
    /// Compares this hex with the move target there, entry by entry, over enemy counters that see
    /// both hexes. If any such counter's hex (taken from there's entry) is farther from there than
    /// from this hex, the result is false. For example, an enemy at distance 4 from here and 5 from
    /// there gives false. Both hexes' lists are indexed by this hex's count, so they must be the
    /// same length.
    /// </summary>
    public bool GetRoutAbleOnTheMove(Types.Fraction f, Hex there)
    {
        int nRange = 0;
        Hex bHex = null;
        bool bOk = true;
        if (f == Types.Fraction.Axis)
        {
            for (int i = 0; i < aAreaAllied.Count; i++)
            {
                // Once one entry fails, later entries are skipped, though the loop still runs to
                // the end.
                if (bOk == true)
                {
                    if (aAreaAllied[i].bCanSeeAt == true)
                    {
                        if (there.aAreaAllied[i].bCanSeeAt == true)
                        {
                            bHex = there.aAreaAllied[i].fromHex;
                            nRange = myFunctions.Functions.hexDistance(this, bHex);
                            int nDistance = myFunctions.Functions.hexDistance(there, bHex);
                            if (nDistance > nRange)
                            {
                                bOk = false;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < aAreaAxis.Count; i++)
            {
                if (bOk == true)
                {
                    if (aAreaAxis[i].bCanSeeAt == true)
                    {
                        if (there.aAreaAxis[i].bCanSeeAt == true)
                        {
                            bHex = there.aAreaAxis[i].fromHex;
                            nRange = myFunctions.Functions.hexDistance(this, bHex);
                            int nDistance = myFunctions.Functions.hexDistance(there, bHex);
                            if (nDistance > nRange)
                            {
                                bOk = false;
                            }
                        }
                    }
                }
            }
        }
        return bOk;
    }

    /// <summary>
    /// Treats this hex as a destination and actualCounterHex as the start. For each enemy counter
    /// that sees the start hex, the destination must not be closer to that counter's hex than the
    /// start is; for example, 3 from the destination against 4 from the start gives false. The loop
    /// length comes from this hex's list while actualCounterHex's list is indexed, so both must
    /// hold entries for the same counters.
    /// </summary>
    public bool GetRoutAbleStart(Types.Fraction f, Hex actualCounterHex, bool bIsSMC)
    {
        int nRange = 0;
        Hex bHex = null;
        bool bOk = true;
        if (f == Types.Fraction.Axis)
        {
            if (bOk == true)
            {
                for (int i = 0; i < aAreaAllied.Count; i++)
                {
                    if (actualCounterHex.aAreaAllied[i].bCanSeeAt == true)
                    {
                        bHex = actualCounterHex.aAreaAllied[i].fromHex;
                        nRange = myFunctions.Functions.hexDistance(actualCounterHex, bHex);
                        int nDistance = myFunctions.Functions.hexDistance(this, bHex);
                        if (nDistance < nRange)
                        {
                            bOk = false;
                        }
                    }
                }
            }
        }
        else
        {
            if (bOk == true)
            {
                for (int i = 0; i < aAreaAxis.Count; i++)
                {
                    if (actualCounterHex.aAreaAxis[i].bCanSeeAt == true)
                    {
                        bHex = actualCounterHex.aAreaAxis[i].fromHex;
                        nRange = myFunctions.Functions.hexDistance(actualCounterHex, bHex);
                        int nDistance = myFunctions.Functions.hexDistance(this, bHex);
                        if (nDistance < nRange)
                        {
                            bOk = false;
                        }
                    }
                }
            }
        }
        return bOk;
    }

    /// <summary>
    /// Allows the move into this hex only when no enemy is adjacent, it would not fill the stack
    /// and it does not bring the unit closer to any enemy that sees the start hex. Only the Axis
    /// branch applies the stacking test: 2 SMCs already present block an SMC, and 3 MMCs block an
    /// MMC.
    /// </summary>
    public bool GetLowCrallAble(Types.Fraction f, Hex actualCounterHex, bool bIsSMC)
    {
        int nRange = 0;
        Hex bHex = null;
        bool bOk = true;
        if (bAdjacentEnemys(f))
        {
            bOk = false;
        }
        if (f == Types.Fraction.Axis)
        {
            if (bOk == true)
            {
                if (bIsSMC == true)
                {
                    // An exact comparison is used, so the block applies at a count of exactly 2
                    // SMCs or 3 MMCs; a hex already above those counts passes this test.
                    if (nSMCs(f) == 2)
                    {
                        bOk = false;
                    }
                }
                else
                {
                    if (nMMCs(f) == 3)
                    {
                        bOk = false;
                    }
                }
            }
            if (bOk == true)
            {
                for (int i = 0; i < aAreaAllied.Count; i++)
                {
                    if (actualCounterHex.aAreaAllied[i].bCanSeeAt == true)
                    {
                        bHex = actualCounterHex.aAreaAllied[i].fromHex;
                        nRange = myFunctions.Functions.hexDistance(actualCounterHex, bHex);
                        int nDistance = myFunctions.Functions.hexDistance(this, bHex);
                        if (nDistance < nRange)
                        {
                            bOk = false;
                        }
                    }
                }
            }
        }
        else
        {
            if (bOk == true)
            {
                for (int i = 0; i < aAreaAxis.Count; i++)
                {
                    if (actualCounterHex.aAreaAxis[i].bCanSeeAt == true)
                    {
                        bHex = actualCounterHex.aAreaAxis[i].fromHex;
                        nRange = myFunctions.Functions.hexDistance(actualCounterHex, bHex);
                        int nDistance = myFunctions.Functions.hexDistance(this, bHex);
                        if (nDistance < nRange)
                        {
                            bOk = false;
                        }
                    }
                }
            }
        }

        return bOk;
    }

    /// <summary>
    /// The only condition applied is that this hex is adjacent to the counter's current hex.
    /// </summary>
    public bool GetAdvanceAble(Types.Fraction f, Hex actualCounterHex, Counter _theCounter)
    {
        bool bOk = true;
        if (bIsAdjacent(actualCounterHex) == false)
        {
            bOk = false;
        }
        return bOk;
    }

    /// <summary>
    /// Limits are 2 SMCs and 3 MMCs per side in a hex, each checked only when that kind is being
    /// added. For example, adding 1 SMC to 2 already present gives 3 &gt; 2, so true, while adding
    /// 0 SMCs never fails even if the hex is already above the limit.
    /// </summary>
    public bool bOverstacked(Types.Fraction f, int _nSMCs, int _nMMCs)
    {
        if (_nSMCs > 0)
        {
            if ((_nSMCs + nSMCs(f)) > 2)
            {
                return true;
            }
        }
        if (_nMMCs > 0)
        {
            if ((_nMMCs + nMMCs(f)) > 3)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fog off means the hex is currently shown as visible by the fog helpers below.
    /// </summary>
    public bool bInLOS
    {
        get
        {
            return m_bFogOn == false;
        }
    }

    /// <summary>
    /// Always returns 0, so any caller adding it gets no modifier.
    /// </summary>
    public int nGetLOSToHexDRM()
    {
        return 0;
    }

    /// <summary>
    /// The LOStoHex constructor parses the raw strings. No duplicate check is made, so
    /// GetHindranceTo uses the first entry found for a target hex.
    /// </summary>
    public void AddLOStoHex(string sLOSCode, string sLOsToHex, string sLine, string sRange, string sCase, string sUpDown, HexField hf)
    {
        LOStoHex losHex = new LOStoHex(sLOSCode, sLOsToHex, sLine, sRange, sCase, sUpDown, hf);
        aLOStoHex.Add(losHex);
    }

    /// <summary>
    /// Returns the hindrance value of the LOS entry whose hex is hTarget, and fills the wall,
    /// bocage, hedge, text and high-ground outputs. A target not in the LOS list gives 0, the same
    /// as an unhindered line, and leaves the flags untouched.
    /// </summary>
    public int GetHindranceTo(Hex hTarget, ref bool bWall, ref bool bBocage, ref bool bHedge, ref string sHindrance, ref bool bHighAdvantage, Types.ActionType MoveActionType)
    {
        sHindrance = "";

        foreach (LOStoHex losHex in aLOStoHex)
        {
            if (losHex.m_LOSHex == hTarget)
            {
                // High advantage is only ever set here, never cleared, so callers must initialise
                // it to false: an upward line to a target with terrain DRM 0 sets it.
                if (losHex.updown == Types.LOSUpDown.up)
                {
                    if (hTarget.getTerrainDRM() == 0)
                    {
                        bHighAdvantage = true;
                    }
                }
                int nLosHindrance = losHex.GetHindrance(this, ref bWall, ref bBocage, ref bHedge, ref sHindrance);
                // For adjacent targets with an undefined action type, this hex's own hexside
                // toward the target is added to the flags, on top of whatever the LOS entry
                // reported; move actions skip this step.
                if (losHex.nRange == 1)
                {
                    if (MoveActionType == Types.ActionType.undefinded)
                    {
                        Types.HexSideType myHexSide = getHexSideToHex(hTarget);
                        if (myHexSide == Types.HexSideType.Wall)
                        {
                            bWall = true;
                        }
                        if (myHexSide == Types.HexSideType.Bocage)
                        {
                            bBocage = true;
                        }
                        if (myHexSide == Types.HexSideType.Hedge)
                        {
                            bHedge = true;
                        }
                    }
                }
                return nLosHindrance;
            }
        }
        return 0;
    }

    public void HideFogLOSHex(World world)
    {
        // During the rout phase the fog display is left alone, so the helpers below do nothing
        // then.
        if (world.Phase == Types.Phase.RoutPhase)
        {
            return;
        }

        foreach (LOStoHex losHex in aLOStoHex)
        {
            if (losHex.m_LOSHex != null)
            {
                losHex.m_LOSHex.HideFog();
            }

        }
    }

    public void ShowFogLOSHex(World world)
    {
        if (world.Phase == Types.Phase.RoutPhase)
        {
            return;
        }

        foreach (LOStoHex losHex in aLOStoHex)
        {
            if (losHex.m_LOSHex != null)
            {
                losHex.m_LOSHex.ShowFog();
            }

        }
    }

    public void ShowLOSHex(World world)
    {
        if (world.Phase == Types.Phase.RoutPhase)
        {
            return;
        }
        // Fogs every hex on the map first, then clears fog only on hexes in this hex's LOS list,
        // so after the call only those hexes read bInLOS true.
        foreach (Hex allHex in world.HexFieldStra.getAllHex(true))
        {
            allHex.ShowFog();
        }
        foreach (LOStoHex losHex in aLOStoHex)
        {
            if (losHex.m_LOSHex != null)
            {
                losHex.m_LOSHex.HideFog();
            }

        }
    }

    private void DebugFog(string sSource)
    {
    }
}
