/*
 * Answers occupancy questions for one map hex and also drives its ruin, fire and smoke state.
 * Counters sit in one list per side (aAxisCounter, aAlliedCounter, aNeutralCounter), and most
 * queries take the caller's own Types.Fraction. They then scan the opposing list for "enemy"
 * checks and the caller's list for "friendly" checks, so Allied reads aAxisCounter and Axis reads
 * aAlliedCounter. The adjacency checks combine these per-hex queries over getAdjacentMovableHex().
 * The edit and load toggles pass ruin changes on to the hex's tile, building and Deko objects.
 * Fire and smoke state is created lazily in one FlameBlazeSmoke object.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Hex : System.IComparable<Hex>
{
	/// <summary>
	/// True when an enemy counter could be hit as exposed personnel: infantry that is not manning a
	/// gun, or a vehicle carrying loaded riders. A Neutral caller matches no case and gets false.
	/// </summary>
	public bool bHasEnemyInfantryNotManningGun(Types.Fraction f)
    {
        // Fast exit for an empty hex, before either list is walked.
        if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0) return false;
        switch (f)
        {
            case Types.Fraction.Allied:
                {
                    foreach (Counter c in this.aAxisCounter)
                    {
                            if ((c.bIsInfantry && !c.bIsManningGun) || (c.bIsVehicle && c.bHasLoadedRiders)) return true;
                    }
                    break;
                }
            case Types.Fraction.Axis:
                {
                    foreach (Counter c in this.aAlliedCounter)
                    {
                            if ((c.bIsInfantry && !c.bIsManningGun) || (c.bIsVehicle && c.bHasLoadedRiders)) return true;
                    }
                    break;
                }
        }
        return false;
    }
    /// <summary>
    /// Works in two passes over the caller's own list. The first pass returns false as soon as any
    /// leader is found. Only then does the second pass look for infantry. So a squad with a leader
    /// gives false, a squad alone gives true, and a leader alone also gives false because no
    /// infantry is found.
    /// </summary>
    public bool bHasFriendlyInfantryNoLeader(Types.Fraction f)
    {
        if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0) return false;

		switch (f)
        {
            case Types.Fraction.Allied:
                {
                    foreach (Counter c in this.aAlliedCounter)
                    {
                        if (c.bIsLeader)
                        {
                            return false;
                        }
                    }
                    break;
                }
            case Types.Fraction.Axis:
                {
                    foreach (Counter c in this.aAxisCounter)
                    {
                        if (c.bIsLeader)
                        {
                            return false;
                        }
                    }
                    break;
                }
        }
        // This pass is reached only when the first pass found no leader.
        switch (f)
        {
            case Types.Fraction.Allied:
                {
                    foreach (Counter c in this.aAlliedCounter)
                    {
                        if (c.bIsInfantry)
                        {
                            return true;
                        }
                    }
                    break;
                }
            case Types.Fraction.Axis:
                {
                    foreach (Counter c in this.aAxisCounter)
                    {
                        if (c.bIsInfantry)
                        {
							return true;
						}
					}
                    break;
                }
        }
		return false;
	}
	/// <summary>
	/// Looks at both sides' lists regardless of fraction and stops at the first vehicle.
	/// </summary>
	public bool bHasVehicle
	{
			get
		{
			if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0)
				return false;
			foreach (Counter c in this.aAxisCounter)
			{
                if (c.bIsVehicle)
                {
                    return true;
                }
            }
			foreach(Counter c in this.aAlliedCounter)
			{
                if (c.bIsVehicle)
				{
					return true;
				}
            }
			return false;
		}
	}
	/// <summary>
	/// Unlike the list-based vehicle checks, this reads only the single m_TheVehicleInHex
	/// reference. It is true when that vehicle's Fraction is the opponent of the given one, and
	/// false when no vehicle is recorded or the caller is Neutral.
	/// </summary>
	public bool bHasEnemyVehicle(Types.Fraction fraction)
	{
        if(this.m_TheVehicleInHex == null) return false;
        switch (fraction)
		{
			case Types.Fraction.Allied:
				return (this.m_TheVehicleInHex.Fraction == Types.Fraction.Axis);
			case Types.Fraction.Axis:
				return (this.m_TheVehicleInHex.Fraction == Types.Fraction.Allied);
		}
        return false;
	}
    /// <summary>
    /// Scans the enemy list for a vehicle that is not hidden (bHIP false). getTargetTyp uses it to
    /// decide whether a Tank target exists.
    /// </summary>
    public bool bHasEnemy_NotHIP_Vehicle(Types.Fraction fraction)
    {
        if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0) return  false;
        switch (fraction)
        {
            case Types.Fraction.Allied:
                {
                    foreach (Counter c in this.aAxisCounter)
                    {
                        if (c.bIsVehicle && !c.bHIP)
                        {
                            return true;
                        }
                    }
                    break;
                }
            case Types.Fraction.Axis:
                {
                    foreach (Counter c in this.aAlliedCounter)
                    {
                        if (c.bIsVehicle && !c.bHIP)
                        {
                            return true;
                        }
                    }
                    break;
                }
        }
        return false;
    }
	/// <summary>
	/// True as soon as any enemy counter is a gun, is unarmored, or carries a PRC. The flags are
	/// ORed, so a counter needs only one of them.
	/// </summary>
	public bool bHasEnemy_Gun_UnArmored_PRC(Types.Fraction fraction)
	{
        if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0) return false;
        switch (fraction)
        {
            case Types.Fraction.Allied:
                {
                    foreach (Counter c in this.aAxisCounter)
                    {
                        if (c.bIsGun || c.bUnArmored || c.bHasPRC)
                        {
                            return true;
                        }
                    }
                    break;
                }
            case Types.Fraction.Axis:
                {
                    foreach (Counter c in this.aAlliedCounter)
                    {
                        if (c.bIsGun || c.bUnArmored || c.bHasPRC)
                        {
                            return true;
                        }
                    }
                    break;
                }
        }
        return false;
    }
    /// <summary>
    /// Enemy-side counterpart of bHasVehicleNotGun. It relies on the counter's own bIsVehicleNotGun
    /// flag.
    /// </summary>
    public bool bHasEnemyVehicleNotGun(Types.Fraction fraction)
    {
        if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0) return false;
        switch (fraction)
        {
            case Types.Fraction.Allied:
                {
                    foreach (Counter c in this.aAxisCounter)
                    {
                        if (c.bIsVehicleNotGun)
                        {
                            return true;
                        }
                    }
                    break;
                }
            case Types.Fraction.Axis:
                {
                    foreach (Counter c in this.aAlliedCounter)
                    {
                        if (c.bIsVehicleNotGun)
                        {
                            return true;
                        }
                    }
                    break;
                }
        }
        return false;
    }
    /// <summary>
    /// Same scan as bHasVehicle but counts only non-gun vehicles, from either side.
    /// </summary>
    public bool bHasVehicleNotGun()
	{
		{
			if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0)
				return false;
			foreach (Counter c in this.aAxisCounter)
			{
				if (c.bIsVehicleNotGun)
				{
					return true;
				}
			}
			foreach (Counter c in this.aAlliedCounter)
			{
				if (c.bIsVehicleNotGun)
				{
					return true;
				}
			}
			return false;
		}
	}
	public int nCounters()
	{
		return this.aAxisCounter.Count + this.aAlliedCounter.Count;
	}
	/// <summary>
	/// Counts every counter in the hex except c, comparing by reference. If c is not in the hex,
	/// the full count comes back. Example: two Allied counters including c plus one Axis counter
	/// gives 2.
	/// </summary>
	public int nCounterInHexNotThis(Counter c)
	{   int n = 0;
		if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0) return 0;
        foreach (Counter c2 in this.aAlliedCounter)
        {
            if (c2 != c) n++;
		}
        foreach (Counter c2 in this.aAxisCounter)
        {
			if (c2 != c) n++;
        }

		return n;
    }
	/// <summary>
	/// Returns the size of the caller's own list, which is 0 for Neutral.
	/// </summary>
	public int nFriendlyCounters(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return this.aAlliedCounter.Count;
            case Types.Fraction.Axis:
                return this.aAxisCounter.Count;
        }
        return 0;
    }
    /// <summary>
    /// The fraction comes from world.ActiveFraction, not from a parameter. The method is true when
    /// any counter of that side in this hex is held in world.activeCounter.
    /// </summary>
    public bool bHasActives(World world)
    {   Types.Fraction fraction = world.ActiveFraction;
        switch (fraction)
		{
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAlliedCounter)
                {   if (world.activeCounter.bHas(c))
					{	return true;
					}
                }
				break;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (world.activeCounter.bHas(c))
                    {
                        return true;
                    }
                }
                break;
		}
        return false;
    }
    /// <summary>
    /// A melee hex without a vehicle is never reported. Counters also count only while the human
    /// player is active. This is the one query that also checks aNeutralCounter, for a human player
    /// on the Neutral side.
    /// </summary>
    public bool bHasHumanPlayerCounters(World world)
    {
		if(this.bIsMelee && (this.TheVehicleInHex == null)) return false;
        if (!world.getHumanPlayer().bActive) return false;

        switch (world.getHumanPlayerFraction())
        {
            case Types.Fraction.Allied:
                return (this.aAlliedCounter.Count > 0);
            case Types.Fraction.Axis:
                return (this.aAxisCounter.Count > 0);
            case Types.Fraction.Neutral:
                return (this.aNeutralCounter.Count > 0);
        }
        return false;
    }
	/// <summary>
	/// Needs at least two counters of the active player's side. A Neutral active player gives
	/// false.
	/// </summary>
	public bool bHasMoreThanOneActivePlayerCounters(World world)
	{
		switch (world.activePlayer.Fraction)
		{
			case Types.Fraction.Allied:
				return (this.aAlliedCounter.Count > 1);
			case Types.Fraction.Axis:
				return (this.aAxisCounter.Count > 1);
		}
		return false;
	}
	public bool bHasFriendlyCounters(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return (this.aAlliedCounter.Count > 0);
            case Types.Fraction.Axis:
                return (this.aAxisCounter.Count > 0);
        }
        return false;
    }
	/// <summary>
	/// Neutral has no enemies here, so it gets false explicitly.
	/// </summary>
	public bool bHasEnemyCounters(Types.Fraction f)
	{
		switch (f)
		{
			case Types.Fraction.Allied:
				return (this.aAxisCounter.Count > 0);
			case Types.Fraction.Axis:
				return (this.aAlliedCounter.Count > 0);
			case Types.Fraction.Neutral:
				return false;
		}
		return false;
	}
	/// <summary>
	/// An enemy tank counts as alone when bHasEnemyInfantry reports no enemy infantry and the
	/// tracked vehicle is enemy. The pTank data of that vehicle must also not be unarmored. The
	/// null check on TheVehicleInHex comes before pTank is read.
	/// </summary>
	public bool bHasEnemyTankAlone(Types.Fraction f)
	{
		if (!bHasEnemyInfantry(f) && this.bHasEnemyVehicle(f) && (this.TheVehicleInHex != null) && !this.TheVehicleInHex.pTank.bUnArmored) // non unarmored Tank alone in Hex
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Same test as bHasEnemyTankAlone, but the vehicle must report bUnArmed_notTransporting.
	/// </summary>
	public bool bHasEnemyUnarmoredAlone(Types.Fraction f)
	{
		if (!bHasEnemyInfantry(f) && this.bHasEnemyVehicle(f) && (this.TheVehicleInHex != null) && this.TheVehicleInHex.bUnArmed_notTransporting) // unarmored alone in Hex
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// a records that unconcealed enemy infantry was found, and b records that any enemy infantry
	/// was found. The result is true only when infantry exists and none of it is unconcealed.
	/// Example: two concealed squads give true, and one concealed plus one unconcealed squad gives
	/// false. A hex with no enemy infantry gives false.
	/// </summary>
	public bool bAllEnemyInfantryConcealed(Types.Fraction f)
	{   bool a = false;
		bool b= false;
		switch (f)
		{
			case Types.Fraction.Allied:
				foreach (Counter c in this.aAxisCounter)
				{   if (c.bIsInfantry)
					{   b = true;
						if (!c.bConcealed)
						{	a = true;
							// This break leaves only the foreach, because the answer is already
							// false once one unconcealed infantry is seen.
							break;
						}
					}
				}
				break;
			case Types.Fraction.Axis:
				foreach (Counter c in this.aAlliedCounter)
				{
					if (c.bIsInfantry)
					{
						b = true;
						if (!c.bConcealed)
						{
							a = true;
							break;
						}
					}
				}
				break;
		}
		// `&` on two bools gives the same result as `&&`; both flags are already computed.
		if (!a & b)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Only hexes returned by getAdjacentMovableHex are checked, so neighbours that list leaves out
	/// are never seen as adjacent here.
	/// </summary>
	public bool bisAdjacentToEnemy(Types.Fraction f)
    {   List<Hex> h = this.getAdjacentMovableHex();
        foreach (Hex hex in h)
        {   if (hex.bHasEnemyCounters(f))
            {   return true;
            }
        }
        return false;
    }
    public bool bisAdjacentToFriendly(Types.Fraction f)
    {
        List<Hex> h = this.getAdjacentMovableHex();
        foreach (Hex hex in h)
        {
            if (hex.bHasFriendlyCounters(f))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// A neighbour counts when it holds enemies that are not all broken, desperate or stunned. An
    /// empty neighbour, or one with only broken enemies, is skipped.
    /// </summary>
    public bool bisAdjacentToUnBrokenEnemy(Types.Fraction f)
    {
		List<Hex> h = this.getAdjacentMovableHex();
        foreach (Hex hex in h)
        {
			if (hex.bHasEnemyCounters(f) && !hex.bAllEnemyInfantryBrokenOrLeaderNotVehicle(f))
            {
				return true;
            }

        }
        return false;
    }
    /// <summary>
    /// nHexHasCounters counts neighbours with any counters, and check counts those whose enemies
    /// are all broken or out of action. True requires at least one such neighbour and every
    /// occupied neighbour passing. Example: three occupied neighbours with two passing gives false.
    /// The helper returns false for a hex with no enemy counters, so a neighbour holding only
    /// friendly counters also makes this false.
    /// </summary>
    public bool bAllAdjacentEnemyInfantryBrokenOrLeader(Types.Fraction f)
    {
        List<Hex> h = this.getAdjacentMovableHex();
        bool b = false;
        int check = 0;
        int nHexHasCounters = 0;
        foreach (Hex hex in h)
        {   if (hex.bHasCounters)
            {
                nHexHasCounters++;
                if (hex.bAllEnemyInfantryBrokenOrLeaderNotVehicle(f))
                {
                    check++;
                    b = true;
                }
            }
        }
        // b guards the case with no occupied neighbours, where 0 == 0 would otherwise give true.
        if (b && nHexHasCounters == check)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Differs from bAllAdjacentEnemyInfantryBrokenOrLeader on empty input. When no neighbour has
    /// counters, this returns true instead of false.
    /// </summary>
    public bool bAllAdjacentEnemyInfantryCanNotCC(Types.Fraction f)
    {
        List<Hex> h = this.getAdjacentMovableHex();
        foreach (Hex hex in h)
        {
            if (hex.bHasCounters && !hex.bAllEnemyInfantryBrokenOrLeaderNotVehicle(f))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// False when the enemy list is empty. Otherwise false as soon as an MMC or non-gun vehicle is
    /// not broken, desperate or stun/shocked. Counters of any other kind, such as leaders or guns,
    /// never affect the result. A Neutral caller falls through to true.
    /// </summary>
    public bool bAllEnemyInfantryBrokenOrLeaderNotVehicle(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                if (aAxisCounter.Count == 0) return false;
                foreach (Counter cc in aAxisCounter)
                {
                    if (cc.bIsMMC && !cc.bIsBroken_OR_Desperate_OR_StunShock) return false;
                    if (cc.bIsVehicleNotGun && !cc.bIsBroken_OR_Desperate_OR_StunShock) return false;
                }
                break;
            case Types.Fraction.Axis:
                if (aAlliedCounter.Count == 0) return false;
                foreach (Counter cc in aAlliedCounter)
                {
                    if (cc.bIsMMC && !cc.bIsBroken_OR_Desperate_OR_StunShock) return false;
                    if (cc.bIsVehicleNotGun && !cc.bIsBroken_OR_Desperate_OR_StunShock) return false;
                }
                break;
            case Types.Fraction.Neutral:
                break;
        }
        return true;
    }
    /// <summary>
    /// Counts broken enemy infantry, using bIsBroken; nBrokenDesperateEnemys below uses
    /// bIsBrokenDesperate instead.
    /// </summary>
    public int nBrokenEnemys(Types.Fraction f)
    {   int n = 0;
        switch (f)
        {
            case Types.Fraction.Allied:
                if (aAxisCounter.Count == 0) return 0;
                foreach (Counter cc in aAxisCounter)
                {
                    if (cc.bIsInfantry && cc.bIsBroken) n++;
                }
                break;
            case Types.Fraction.Axis:
                if (aAlliedCounter.Count == 0) return 0;
                foreach (Counter cc in aAlliedCounter)
                {
                    if (cc.bIsInfantry && cc.bIsBroken) n++;
                }
                break;
        }
        return n;
    }
    public int nBrokenDesperateEnemys(Types.Fraction f)
    {
        int n = 0;
        switch (f)
        {
            case Types.Fraction.Allied:
                if (aAxisCounter.Count == 0) return 0;
                foreach (Counter cc in aAxisCounter)
                {
                    if (cc.bIsInfantry && cc.bIsBrokenDesperate) n++;
                }
                break;
            case Types.Fraction.Axis:
                if (aAlliedCounter.Count == 0) return 0;
                foreach (Counter cc in aAlliedCounter)
                {
                    if (cc.bIsInfantry && cc.bIsBrokenDesperate) n++;
                }
                break;
        }
        return n;
    }
    /// <summary>
    /// Returns the position of cc within its own side's list, for example 2 for the third Allied
    /// counter. The result is 0 for a Neutral counter or one not found, which cannot be told apart
    /// from the first position.
    /// </summary>
    public int NumberOfCounter(Counter cc)
    {
        int n = 0;
        Types.Fraction f = cc.Fraction;
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter cc2 in aAlliedCounter)
                {
                    if (cc2 == cc) return n;
                    n++;
                }
                break;
            case Types.Fraction.Axis:
                foreach (Counter cc2 in aAxisCounter)
                {
                    if (cc2 == cc) return n;
                    n++;
                }

                break;
            case Types.Fraction.Neutral:
                return 0;
        }

        return 0;
    }
    /// <summary>
    /// Walks each side's list and marks counters whose bIsKIAed is set. It returns true if any were
    /// found.
    /// </summary>
    public bool RemoveKIA()
    {   bool b = false;
        // Matches are gathered first and KillCounter is called after each scan ends, so no loop is
        // walking a side list while KillCounter acts on its counters.
        List<Counter> c = new();
        foreach (Counter cc in aAxisCounter)
        {
            if (cc.bIsKIAed)
            {   c.Add(cc);   b = true;}
        }
        foreach (Counter cc in c) { cc.KillCounter();}
        // The buffer is cleared so Axis counters are not killed a second time in the Allied pass.
        c.Clear();
        foreach (Counter cc in aAlliedCounter)
        {
            if (cc.bIsKIAed)
            {   c.Add(cc); b = true;}
        }
        foreach (Counter cc in c) { cc.KillCounter(); }
        return b;
    }
    /// <summary>
    /// Returns the hex's own enemy list rather than a new one, so any change the caller makes to it
    /// changes this hex. Neutral gets null, so callers must check for null.
    /// </summary>
    public List<Counter> aEnemyCounter(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return this.aAxisCounter;
            case Types.Fraction.Axis:
                return this.aAlliedCounter;
            case Types.Fraction.Neutral:
                return null;
        }
        return null;
    }
    /// <summary>
    /// True when any enemy counter has bIsFirstFireAt set.
    /// </summary>
    public bool bContainsEnemyFirstFireOn_Counter(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (c.bIsFirstFireAt) return  true;
                }
                break;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (c.bIsFirstFireAt) return  true;
                }
                break;
        }
        return  false;
    }
    /// <summary>
    /// Builds a new list of enemy counters already fired at in First Fire. The result is empty, not
    /// null, when none match; only a Neutral caller gets null.
    /// </summary>
    public List<Counter> aEnemyFirstFireOn_Counter(Types.Fraction f)
	{   List<Counter> h = new();
		switch (f)
        {
            case Types.Fraction.Allied:
                foreach(Counter c in this.aAxisCounter)
                {   if (c.bIsFirstFireAt) h.Add(c);
                }
                return h;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (c.bIsFirstFireAt) h.Add(c);
                }
                return h;
            case Types.Fraction.Neutral:
                return null;
		}
        return null;

    }
    /// <summary>
    /// Same filter with concealment also required.
    /// </summary>
    public List<Counter> aEnemyFirstFireOn_ConcealedCounter(Types.Fraction f)
    {
        List<Counter> h = new();
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (c.bIsFirstFireAt && c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (c.bIsFirstFireAt && c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Neutral:
                return null;
        }
        return null;

    }
    /// <summary>
    /// Like bContainsEnemyFirstFireOn_Counter but limited to infantry.
    /// </summary>
    public bool bContainsEnemyFirstFireOn_Infantry(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (c.bIsFirstFireAt && c.bIsInfantry) return  true;
                }
                break;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (c.bIsFirstFireAt && c.bIsInfantry) return  true;
                }
                break;
        }
        return  false;
    }
    /// <summary>
    /// Complement of aEnemyFirstFireOn_ConcealedCounter over first-fired counters.
    /// </summary>
    public List<Counter> aEnemyFirstFireOn_NonConcealedCounter(Types.Fraction f)
    {
        List<Counter> h = new();
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (c.bIsFirstFireAt && !c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (c.bIsFirstFireAt && !c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Neutral:
                return null;
        }
        return null;

    }
    /// <summary>
    /// Every visible enemy counter, in list order. Neutral gives null.
    /// </summary>
    public List<Counter> aEnemyNonConcealedCounter(Types.Fraction f)
    {
        List<Counter> h = new();
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (!c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (!c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Neutral:
                return null;
        }
        return null;

    }
    /// <summary>
    /// Every concealed enemy counter. Neutral gives null.
    /// </summary>
    public List<Counter> aEnemyConcealedCounter(Types.Fraction f)
	{   List<Counter> h = new();
		switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (c.bConcealed) h.Add(c);
                }
                return h;
            case Types.Fraction.Neutral:
                return null;
		}
        return null;

    }
	/// <summary>
	/// Visible enemy infantry that is free to act. Crews manning a gun are left out.
	/// </summary>
	public List<Counter> aEnemy_Non_Concealed_InfantryCounter_NotManningGun(Types.Fraction f)
    {
        List<Counter> h = new();
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (!c.bConcealed & c.bIsInfantry && !c.bIsManningGun) h.Add(c);
                }
                return h;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (!c.bConcealed & c.bIsInfantry && !c.bIsManningGun) h.Add(c);
                }
                return h;
            case Types.Fraction.Neutral:
                return null;
        }
        return null;

    }
	/// <summary>
	/// Concealed enemy infantry that is not manning a gun.
	/// </summary>
	public List<Counter> aEnemy_Concealed_InfantryCounter_NotManningGun(Types.Fraction f)
    {
        List<Counter> h = new();
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (Counter c in this.aAxisCounter)
                {
                    if (c.bConcealed & c.bIsInfantry && !c.bIsManningGun) h.Add(c);
                }
                return h;
            case Types.Fraction.Axis:
                foreach (Counter c in this.aAlliedCounter)
                {
                    if (c.bConcealed & c.bIsInfantry && !c.bIsManningGun) h.Add(c);
                }
                return h;
            case Types.Fraction.Neutral:
                return null;
        }
        return null;

    }

    /// <summary>
    /// nMoving == 0 gives false before any list is looked at. Otherwise the result is just whether
    /// the opposing list is non-empty.
    /// </summary>
    public bool bIsEnemyOccupied(Types.Fraction f, int nMoving)
    {   if (nMoving == 0) return  false;
        switch (f)
        {
            case Types.Fraction.Allied:
                return (aAxisCounter.Count>0);
            case Types.Fraction.Axis:
                return (aAlliedCounter.Count > 0);
            case Types.Fraction.Neutral:
                return false;
        }
        return  false;
    }
    /// <summary>
    /// Classifies what the caller's side can shoot at here. Melee and empty hexes give non.
    /// Infantry starts from visible enemy infantry and Tank from visible enemy vehicles.
    /// </summary>
    public Types.TargetType getTargetTyp(Types.Fraction f)
    {   if (this.m_bIsMelee) return Types.TargetType.non;
        if (aAlliedCounter.Count + aAxisCounter.Count == 0) return Types.TargetType.non;
        bool Infantry = this.nEnemy_NotHIP_Infantry(f) > 0;
		bool Tank = this.bHasEnemy_NotHIP_Vehicle( f);
		// With only vehicles visible, a vehicle still counts as an infantry target when it has
		// exposed people: an armored hull with an open hatch, a gun, riders or passengers, or an
		// unarmored vehicle. Example: one armored tank with its hatch open sets Infantry and keeps
		// Tank, so the result is InfantryAndTank. With the hatch closed the result is Tank.
		if (!Infantry & Tank)
		{ bool b = false;
			if (aAxisCounter.Count + aAlliedCounter.Count == 0) Infantry = false;
			else if (f == Types.Fraction.Allied)
			{
                foreach (Counter c in this.aAxisCounter)
                {
					if (c.bIsVehicle)
					{
						if ((!c.bUnArmored & c.bHatchIsOpen) || c.bIsGun || c.bHasLoadedRiders || c.bHasLoadedPassengers || c.bUnArmored) 
						{
							Infantry = true;
							// One exposed vehicle settles the flag, so the scan stops.
							break;
						}
					}
				}
			}
			else if (f == Types.Fraction.Axis)
			{
				foreach (Counter c in this.aAlliedCounter)
				{
					if (c.bIsVehicle)
					{
						if ((!c.bUnArmored & c.bHatchIsOpen) || c.bIsGun || c.bHasLoadedRiders || c.bHasLoadedPassengers || c.bUnArmored)

						{
							Infantry = true;
							break;
						}
					}
				}
			}
		}
		// This runs after the vehicle scan. A gun in the hex removes the Tank part, so an Infantry
		// flag from a gun vehicle still stands and the result drops to Infantry or non.
		if (this.bHasGun) Tank = false;  // guns in the open will become Kraut in the next Advancing FireStep
										//also exposing Tank to Infantry A7.204

		if (Infantry && Tank) return Types.TargetType.InfantryAndTank;
        if (Infantry) return Types.TargetType.Infantry;
        if (Tank) return Types.TargetType.Tank;
        return Types.TargetType.non;
    }
	/// <summary>
	/// Same exposed-vehicle test as in getTargetTyp except that unarmored vehicles alone do not
	/// count. It is true on the first match.
	/// </summary>
	public bool bHasEnemyVehicle_OpenHatch_or_Riders_or_isGun(Types.Fraction fraction)
	{
		if (this.aAxisCounter.Count + this.aAlliedCounter.Count == 0) return false;
		switch (fraction)
		{
			case Types.Fraction.Allied:
				{
					foreach (Counter c in this.aAxisCounter)
					{
						if (c.bIsVehicle)
						{
							if ((!c.bUnArmored & c.bHatchIsOpen) || c.bIsGun || c.bHasLoadedRiders || c.bHasLoadedPassengers)
							{
								return true;
							}
						}
					}
					break;
				}
			case Types.Fraction.Axis:
				{
					foreach (Counter c in this.aAlliedCounter)
					{
						if (c.bIsVehicle)
						{
							if ((!c.bUnArmored & c.bHatchIsOpen) || c.bIsGun || c.bHasLoadedRiders || c.bHasLoadedPassengers)
							{
								return true;
							}
						}
					}
					break;
				}
		}
		return false;
	}
	public bool bIsBorder
    {
        get
        {
            return m_bIsBorder;
        }
        set
        {
            this.m_bIsBorder = value;
        }
    }
	/// <summary>
	/// An arrow object being present is what marks the hex as a reinforcement entry point.
	/// </summary>
	public bool bHasReinForcementArrow
	{
		get
		{
			return (ReinForcementArrow != null);
		}
	}
	/// <summary>
	/// Likewise for exit arrows.
	/// </summary>
	public bool bHasExitArrow
	{
		get
		{
			return (ExitArrow != null);
		}
	}
	/// <summary>
	/// Bridges always toggle the tile's ruin image. Other hexes do so only when a tile exists and
	/// it is railroad. A building and every Deko are toggled independently of the tile.
	/// </summary>
	public void ToggleRuinInEditMode()
    {   
		if (this.terrainType == Types.TerrainType.Bridge)   // for bridges or railroad toggle the Ruin image
        {   
			this.Hex_Tile.ToggleRuinInEditMode();
        }
        else if (this.Hex_Tile)
            if (this.Hex_Tile.Hex_Tile_Type == Types.Hex_Tile_Type.Railroad)
            {   
				this.Hex_Tile.ToggleRuinInEditMode();
            }
        if (this.bIsBuilding) // swap DebrisBuildings in Edit mode
        {
            this.Building.ToggleRuinInEditMode();
        }
        foreach (Deko d in aDekos)
        {
            {   
				if (d.bIsPlane)
                {
                    d.ToggleRuinInEditMode();
                }
                else 
                    d.ToggleRuinInEditMode();
            }
        }
    }
    /// <summary>
    /// The nested ifs act as one AND over the 13 excluded terrain types, so fire is toggled only on
    /// terrain outside that list.
    /// </summary>
    public void ToggleFireInEditMode(World world)
    {   
		if (this.terrainType != Types.TerrainType.Bridge)
            if (this.terrainType != Types.TerrainType.Cliff)
                if (this.terrainType != Types.TerrainType.PlowedField)
                    if (this.terrainType != Types.TerrainType.Beach)
                        if (this.terrainType != Types.TerrainType.GraveYard)
                            if (this.terrainType != Types.TerrainType.Marsh)
                                if (this.terrainType != Types.TerrainType.ShallowWater)
                                    if (this.terrainType != Types.TerrainType.WaterObstacle)
                                        if (this.terrainType != Types.TerrainType.Rock)
                                            if (this.terrainType != Types.TerrainType.Water)
                                                if (this.terrainType != Types.TerrainType.Blocked)
													if (this.terrainType != Types.TerrainType.ShellHole)
														if (this.terrainType != Types.TerrainType.Hamada)

				{   if (FlameBlazeSmoke == null)
                    {
                        FlameBlazeSmoke = world.CreatFlameBlazeSmoke(this.center);
                        FlameBlazeSmoke.Init(this, Types.FireSmokeType.undefinde, world.nScenarioEC_DRM,Types.Fraction.Neutral);
                    }
                    if (FlameBlazeSmoke.bIsFlame)
                    {   FlameBlazeSmoke.StopFlameInEditMode();                               
                    }
                    else
                    {   FlameBlazeSmoke.StartFlameInEditMode();
                    }
                }
    }
    /// <summary>
    /// Same terrain exclusion and lazy creation as ToggleFireInEditMode, but it flips the blaze
    /// state instead of the flame state.
    /// </summary>
    public void ToggleBlazeInEditMode(World world)
    {   if (this.terrainType != Types.TerrainType.Bridge)
            if (this.terrainType != Types.TerrainType.Cliff)
                if (this.terrainType != Types.TerrainType.PlowedField)
                    if (this.terrainType != Types.TerrainType.Beach)
                        if (this.terrainType != Types.TerrainType.GraveYard)
                            if (this.terrainType != Types.TerrainType.Marsh)
                                if (this.terrainType != Types.TerrainType.ShallowWater)
                                    if (this.terrainType != Types.TerrainType.WaterObstacle)
                                        if (this.terrainType != Types.TerrainType.Rock)
                                            if (this.terrainType != Types.TerrainType.Water)
                                                if (this.terrainType != Types.TerrainType.Blocked)
													if (this.terrainType != Types.TerrainType.ShellHole)
														if (this.terrainType != Types.TerrainType.Hamada)

				{
                    if (FlameBlazeSmoke == null)
                    {
                        FlameBlazeSmoke = world.CreatFlameBlazeSmoke(this.center);
                        FlameBlazeSmoke.Init(this, Types.FireSmokeType.undefinde, world.nScenarioEC_DRM, Types.Fraction.Neutral);
                    }
                    if (FlameBlazeSmoke.bIsBlaze)
                    {
                        FlameBlazeSmoke.StopBlazeInEditMode();                        
                    }
                    else
                    {
                        FlameBlazeSmoke.StartBlazeInEditMode();
                    }
                }
    }
    /// <summary>
    /// Toggles the ruin look of plane Dekos only. ToggleDecoRuin below toggles every Deko.
    /// </summary>
    public void ToggleDecoPlane()
    {
        foreach (Deko d in aDekos)  
        {   if (d.bIsPlane)
                d.ToggleRuinInEditMode();
        }
    }
    public void ToggleDecoRuin()
    {
        foreach (Deko d in aDekos)
        {   d.ToggleRuinInEditMode();
        }
    }
    /// <summary>
    /// One-way switch to ruin, unlike the toggles.
    /// </summary>
    public void SwitchToDecoRuin()
    {
        foreach (Deko d in aDekos)
        {   d.SwitchToRuin();
        }
    }
    /// <summary>
    /// Load-time version of the ruin toggle. b records whether any tile or building was changed,
    /// and a log line names the hex when none was.
    /// </summary>
    public void ToggleRuinInLoad(bool bIsWorldScenarioEdit)
    {   bool b = false;
        if (this.terrainType == Types.TerrainType.Bridge)   // for bridges or railroad toggle the Ruin image
        {
            this.Hex_Tile.ToggleRuin();
            b = true;
        }
        else if (this.Hex_Tile)
            if (this.Hex_Tile.Hex_Tile_Type == Types.Hex_Tile_Type.Railroad)
            {
                this.Hex_Tile.ToggleRuin();
                b = true;
            }
        if (this.bIsBuilding) // swap DebrisBuildings in Load mode
        {   if (!bIsWorldScenarioEdit)
            {   if (this.StoryLevel != 0) this.terrainType = Types.TerrainType.Water;

			}
			this.Building.ToggleRuinInEditMode();
            b = true;
        }
        if (!b) Debug.Log("Load but not Set Ruin "+this.sName);
    }
    /// <summary>
    /// Later checks overwrite earlier ones. A building's ruin state replaces the tile result, and
    /// any ruined Deko forces true. Example: a ruined bridge tile in a hex whose building is intact
    /// reads false unless a Deko is ruined.
    /// </summary>
    public bool bIsRuin
    {   get
        { bool ruin = false;
            // Bridge and Water terrain read ruin from the tile, if it exists. Other terrain reads
            // it only when the tile is railroad.
            if (terrainType == Types.TerrainType.Bridge || terrainType == Types.TerrainType.Water)
            {   if (this.Hex_Tile!=null) ruin = this.Hex_Tile.bIsRuin();
            }
            else if (this.Hex_Tile != null)
                if (this.Hex_Tile.Hex_Tile_Type == Types.Hex_Tile_Type.Railroad)
                {
                    ruin = this.Hex_Tile.bIsRuin();
                }
            if (this.m_Building != null)
                ruin = this.Building.bIsRuin;
            if (this.aDekos.Count > 0)
            {
                foreach (Deko d in aDekos)
                {
                    if (d.bIsRuin)
                    {
                        ruin = true;
                    }
                }
            }
            return ruin;
        }
    }
    /// <summary>
    /// True on the first Deko flagged as debris terrain.
    /// </summary>
    public bool bHasDebrisDeko
    {   get
        {   if (this.aDekos.Count > 0)
            {
                foreach (Deko d in aDekos)
                {
                    if (d.bDebrisTerrain)
                    {   
                        return true;
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// m_bIsWire is recomputed from scratch on each call. It becomes true only when at least five
    /// Dekos are wire, so four wire Dekos leave the hex without wire.
    /// </summary>
    public void CheckTheWire()
    {
        if (aDekos.Count> 0)
        {
            int c = 0;
            foreach (Deko dd in this.aDekos)  // check all Dekos here
            {
                if (dd.bIsWire)
                {
                    c++;
                }
            }
            if (c >= 5)
            {
                m_bIsWire = true;
            }
            else
            {
                m_bIsWire = false;
            }
        }
        else
        {
            m_bIsWire = false;
        }
    }
    /// <summary>
    /// Stores the nID of the first debris Deko in m_nDekoDebris and returns that Deko. When there
    /// is none it returns null and leaves m_nDekoDebris as it was.
    /// </summary>
    public Deko Set_DebrisDeko_ID()
    {
        if (aDekos.Count > 0)
        {
            foreach (Deko d in aDekos)
            {
                if (d.bDebrisTerrain)
                {  
                    m_nDekoDebris = d.nID;
                    return d;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Each part is switched on its own test, so a hex can have its building, roof, rail or bridge
    /// tile, and all Dekos ruined in one call. The tile is destroyed through the same
    /// DestroyBridgeOrRailway call for both railroad and bridge.
    /// </summary>
    public void SwitchToRuin()
    {
        if (this.m_Building != null)
        {
            this.Building.SwitchToRuin();
            if (this.Building.Roof)
                this.Building.Roof.SwitchToRuin();
        }
        if (this.bHasRailroad)
        {
            this.Hex_Tile.DestroyBridgeOrRailway();
        }
        if (this.terrainType == Types.TerrainType.Bridge)
        {
            this.Hex_Tile.DestroyBridgeOrRailway();
        }
        if (this.aDekos.Count > 0)
        {
            foreach (Deko d in aDekos)
            {
                d.SwitchToRuin();
            }
        }
    }
	/// <summary>
	/// False while no FlameBlazeSmoke has been created.
	/// </summary>
	public bool bIsFlame
	{
		get
		{	return (FlameBlazeSmoke!=null && FlameBlazeSmoke.bIsFlame);
		}
	}
	public bool bIsBlaze
	{
		get
		{	return (FlameBlazeSmoke!=null && FlameBlazeSmoke.bIsBlaze);
		}
	}
    /// <summary>
    /// Smoke is read from GroundHex() rather than this hex. The result is 0 when there is no ground
    /// hex or it has no FlameBlazeSmoke.
    /// </summary>
    public int nSmokeLevel
    {
        get
        {   Hex h = GroundHex();
            if (h != null)
            {
                if (h.FlameBlazeSmoke != null)
                {
                    return h.FlameBlazeSmoke.nSmokeLevel;
                }
            }
            return 0;
        }
    }
	/// <summary>
	/// Same lookup as nSmokeLevel, reduced to whether any smoke level is above zero.
	/// </summary>
	public bool bSmoke
	{
		get
		{	Hex h = GroundHex();
			if (h != null)
			{
				if (h.FlameBlazeSmoke != null)
				{
					return (h.FlameBlazeSmoke.nSmokeLevel > 0);
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Replaces the reference without any cleanup of the previous FlameBlazeSmoke object.
	/// </summary>
	public void SetFlameBlazeSmoke(FlameBlazeSmoke f)
	{	this.FlameBlazeSmoke = f;
	}
	public FlameBlazeSmoke GetFlameBlazeSmoke()
	{	return this.FlameBlazeSmoke;
	}

}
