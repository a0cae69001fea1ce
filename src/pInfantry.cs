/*
 * Holds one infantry unit's carried small weapons in slots A, B and C, its morale status, and the
 * array of Soldier objects that show and animate it. Weapon queries filter the slots by kind (MTR,
 * LATW, FT, DC, MG) and feed CanFireAt, which ORs capability flags together, and the
 * Get_*_FirePower methods, which rank weapons and list the MGs that FireAt later uses to pick
 * which soldiers shoot. TakeDamage turns an IFT result and a head-of-battle result into status
 * changes, swaps of the InfantryValuesInput record, per-soldier damage and silent weapon loss, and
 * AnimateDamage displays the outcome. Init binds the counter, world and flag, and
 * SetInfantryValuesInput supplies the values record, so both must run before most members are
 * used. Rally attempts are limited to one per round, and StartRally resets that limit.
 */
using Cinemachine;
using myFunctions;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
/// <summary>
/// Weapons are kept packed toward slot A. PickUp fills the first empty slot. Every drop method that
/// clears a slot either clears all of them or calls RearangeSmallWeapons, so a filled slot does not
/// follow an empty one once those calls return.
/// </summary>
public class pInfantry : MonoBehaviour
{
    
    /// <summary>
    /// When true, TakeDamage logs each ELR replacement of the values record; the replacement itself
    /// happens either way.
    /// </summary>
    private bool bDebugELR = false;
     
    private int m_nSmallWeapon;
    /// <summary>
    /// The three weapon slots. Many queries below scan them in the order A, B, C and return the
    /// first match, so slot order decides ties between otherwise equal weapons.
    /// </summary>
    private pSmallWeapon m_SmallWeapon_A;
    private pSmallWeapon m_SmallWeapon_B;
    private pSmallWeapon m_SmallWeapon_C;
    /// <summary>
    /// The flag object created in Init. Paths, hiding, status refreshes and damage flyers are
    /// routed through it, so it must exist before SetPath, HideSoldiers, ShowSoldiers,
    /// SetStatusInfantry or AnimateDamage run.
    /// </summary>
    private Flag m_Flag;

    public pSmallWeapon SmallWeapon_A
    {
        get { return m_SmallWeapon_A; }
    }
    public pSmallWeapon SmallWeapon_B
    {
        get { return m_SmallWeapon_B; }
    }
    public pSmallWeapon SmallWeapon_C
    {
        get { return m_SmallWeapon_C; }
    }

    /// <summary>
    /// Passes the moved-to-new-hex mark to every carried weapon; empty slots are skipped.
    /// </summary>
    public void Set_SmallWeapons_ToHasMovedToNewHex()
    {
        if (m_SmallWeapon_A != null) { m_SmallWeapon_A.SetToHasMovedToNewHex(); }
        if (m_SmallWeapon_B != null) { m_SmallWeapon_B.SetToHasMovedToNewHex(); }
        if (m_SmallWeapon_C != null) { m_SmallWeapon_C.SetToHasMovedToNewHex(); }
    }
    /// <summary>
    /// The reset counterpart of the method above. It touches only occupied slots and clears both
    /// the moved and the fired state of each weapon.
    /// </summary>
    public void Set_SmallWeapons_ToHas_NotMoved()
    {
        if (m_SmallWeapon_A != null) { m_SmallWeapon_A.SetToHas_NotMoved_NotFired(); }
        if (m_SmallWeapon_B != null) { m_SmallWeapon_B.SetToHas_NotMoved_NotFired(); }
        if (m_SmallWeapon_C != null) { m_SmallWeapon_C.SetToHas_NotMoved_NotFired(); }
    }
    /// <summary>
    /// Marks every carried weapon as fired, not only the weapon that was actually used.
    /// </summary>
    public void Set_SmallWeapons_ToHas_Fired()
    {
        if (m_SmallWeapon_A != null) { m_SmallWeapon_A.setWeaponsTo_Has_Fired(); }
        if (m_SmallWeapon_B != null) { m_SmallWeapon_B.setWeaponsTo_Has_Fired(); }
        if (m_SmallWeapon_C != null) { m_SmallWeapon_C.setWeaponsTo_Has_Fired(); }
    }

    /// <summary>
    /// Returns the first MTR in slot order that can fire and whose band from nMinRange to
    /// nNormalRange includes nRange; candidates are not ranked. Example: an MTR with nMinRange 2
    /// and nNormalRange 6 is chosen for range 4 but not for range 1 or 7. Null means no MTR fits.
    /// </summary>
    public pSmallWeapon getBestMTR(int nRange)
    {
        List<pSmallWeapon> aRet = GetMTRs();
        foreach (pSmallWeapon sw in aRet)
        {
            if (sw.bCanFire)
            {
                if ((nRange <= sw.nNormalRange) && (nRange >= sw.nMinRange))
                {
                    return sw;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Picks the MTR with the largest nGunCaliber. The comparison is strictly greater, so on a tie
    /// the earlier slot wins, and an MTR with a caliber of 0 or less is never chosen. With no MTR
    /// the result is null. Firing state and malfunction are not checked.
    /// </summary>
    public pSmallWeapon getBiggestMTR()
    {
        List<pSmallWeapon> aRet = GetMTRs();
        int nBiggest = 0;
        pSmallWeapon swRet = null;
        foreach (pSmallWeapon sw in aRet)
        {
            if (sw.nGunCaliber > nBiggest)
            {
                nBiggest = sw.nGunCaliber;
                swRet = sw;
            }
        }
        return swRet;
    }
    /// <summary>
    /// True as soon as any slot holds an MTR, whatever its condition. bMTR_notMalfunctioned and
    /// bCanFireMTR add the condition and range tests.
    /// </summary>
    public bool bHasMTR
    {
        get
        {
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsMTR)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsMTR)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsMTR)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// A unit in a building hex never counts as having a usable MTR, and the weapons are not even
    /// looked at. Otherwise the result is true if any MTR is neither malfunctioned nor destroyed;
    /// whether it can fire this turn is not tested.
    /// </summary>
    public bool bMTR_notMalfunctioned()
    {
        if(theCounter.actualCounterHex.bIsBuilding) { return false; }
        List<pSmallWeapon> aRet = GetMTRs();
        foreach (pSmallWeapon sw in aRet)
        {
            if (!sw.bis_malfunction && !sw.bis_destroid_SW) { return true; }
        }
        return false;
    }
    /// <summary>
    /// CanFireAt uses this as a range gate before it calls GetMTR_FireInfantry_Combination. It is
    /// false in a building hex, and otherwise true if some MTR that can fire covers nRange, with
    /// both ends of the band inclusive.
    /// </summary>
    public bool bCanFireMTR(int nRange)
    {
        if (theCounter.actualCounterHex.bIsBuilding) { return false; }
        List<pSmallWeapon> aRet = GetMTRs();
        foreach (pSmallWeapon sw in aRet)
        {
            if (sw.bCanFire)
            {
                if ((sw.nMinRange <= nRange) && (sw.nNormalRange >= nRange)) { return true; }
            }
        }
        return false;
    }
    /// <summary>
    /// Same test as bCanFireMTR with one more condition: the MTR must have smoke. Example: a firing
    /// MTR with smoke and a band of 2 to 6 gives true for ranges 2 and 6 and false for range 1.
    /// </summary>
    public bool bCanFireMTR_Smoke(int nRange)
    {
        if (theCounter.actualCounterHex.bIsBuilding) { return false; }
        List<pSmallWeapon> aRet = GetMTRs();
        foreach (pSmallWeapon sw in aRet)
        {
            if (sw.bCanFire)
            {
                if (sw.bHasSmoke)
                {
                    if ((sw.nMinRange <= nRange) && (sw.nNormalRange >= nRange)) { return true; }
                }
                
            }
        }
        return false;
    }
    /// <summary>
    /// Public list of carried MTRs in slot order. A new list is built on each call, so callers can
    /// add to or remove from it without changing the slots.
    /// </summary>
    public List<pSmallWeapon> GetMTRs()
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsMTR)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsMTR)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsMTR)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }
    //--------------------------------------------------------------------------------------------------
    // Latw 
    public pSmallWeapon getBestLATW(int nRange)
    {
        // Chooses an LATW for nRange. A candidate must be able to fire and must reach nRange
        // within its nNormalRange. A single candidate is returned directly. With several, each
        // receives its nAPBasic_To_Kill value at this range in nCompare, the list is sorted with
        // the weapon's own comparison, and the first entry is returned. Null when no LATW is
        // carried or none qualifies.
        List<pSmallWeapon> aAll = GetLATWs();
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (aAll.Count == 0)
        {
            return null;
        }
        foreach (pSmallWeapon sw in aAll)
        {
            if (sw.bCanFire)
            {
                if (nRange <= sw.nNormalRange)
                {
                    aRet.Add(sw);
                }
            }
        }
        // This shortcut skips the nAPBasic_To_Kill calls when there is only one candidate and so
        // nothing to rank.
        if (aRet.Count == 1) { return aRet[0]; }
        foreach(pSmallWeapon sw in aRet)
        {
            // nCompare is a field on the weapon itself, so the value written here stays on the
            // weapon after this method returns.
            sw.nCompare = sw.nAPBasic_To_Kill(nRange);
        }
        aRet.Sort();
       
        if (aRet.Count>0) { return aRet[0]; }
        return null;
    }
    /// <summary>
    /// True when any slot holds an LATW, usable or not.
    /// </summary>
    public bool bHasLATW
    {
        get
        {

            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsLATW)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsLATW)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsLATW)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// False while the counter is loaded, which also blocks the LATW flags in CanFireAt. Otherwise
    /// true if any LATW can fire; range is not tested here.
    /// </summary>
    public bool bCanFireLATW
    {
        get
        {
            if (theCounter.bIsLoaded){ return false; }
            List<pSmallWeapon> aLATWs = GetLATWs();
            foreach (pSmallWeapon sw in aLATWs)
            {
                if (sw.bCanFire)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// True only when at least one LATW is carried and every LATW that can fire is an ATR. LATWs
    /// that cannot fire are ignored, so a unit whose only firing LATW is an ATR gives true, and so
    /// does a unit whose LATWs all cannot fire. No LATW at all, or a loaded counter, gives false.
    /// </summary>
    public bool bCanFirerLATW_ATR_only
    {
        get
        {
            bool bRet = true;
            if (theCounter.bIsLoaded) { return false; }
            List<pSmallWeapon> aLATWs = GetLATWs();
            if (aLATWs.Count > 0)
            {
                foreach (pSmallWeapon sw in aLATWs)
                {
                    if (sw.bCanFire)
                    {
                        if (sw.bIsATR == false)
                        {
                            bRet = false;
                        }
                    }
                }
                return bRet;
            }
            return false;
        }
    }

    /// <summary>
    /// Private LATW filter in slot order. The LATW queries and GetLATW_FireInfantry_Combination use
    /// it.
    /// </summary>
    private List<pSmallWeapon> GetLATWs()
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsLATW)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsLATW)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsLATW)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }

    //--------------------------------------------------------------------------------------------------
    // FT
    public pSmallWeapon getBestFT(int nRange)
    {
        // Returns the first FT in slot order that can fire and reaches nRange within nLongRange.
        // The MTR and LATW choices use nNormalRange instead. Null if none fits.
        List<pSmallWeapon> aISWs= GetFTs();
        pSmallWeapon ret=null;
        foreach (pSmallWeapon psw in aISWs)
        {
            if (psw.bCanFire)
            {
                if (nRange <= psw.nLongRange)
                {
                    return psw;
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// True when any slot holds an FT, whatever its condition.
    /// </summary>
    public bool bHasFT
    {
        get
        {
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsFT)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsFT)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsFT)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// A loaded or pinned unit cannot use an FT. Get_FT_FireInfantry_Combination repeats the pinned
    /// test, so it holds even when that method is called directly.
    /// </summary>
    public bool bCanFireFT
    {
        get
        {
            if (theCounter.bIsLoaded) { return false; }
            List<pSmallWeapon> aFTs = GetFTs();
            if (bIsPinned)
            {
                return false;
            }
            foreach (pSmallWeapon sw in aFTs)
            {
                if (sw.bCanFire)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Private FT filter in slot order, shared by the FT queries and
    /// Get_FT_FireInfantry_Combination.
    /// </summary>
    private List<pSmallWeapon> GetFTs()
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsFT)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsFT)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsFT)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }
    //-------------------
    public float Get_FT_FirePower(ref pSmallWeapon pFT, Types.ActionType FireActionType, int nRange, int _nClosestKnownEnemyRange, bool _bMovedToNewHex, bool _bIsPinned, bool _bIsLoaded_in_Truck,
                            bool _bIsLoaded, bool _bIsFirstFire, ref String sFirerFireDescription, bool bWithFireDescription)
    {
        // Computes FT firepower at nRange and reports the weapon chosen. A loaded unit returns 0
        // at once. Candidates come from GetFTsLongRangeActive. Each candidate receives its own
        // GetFirePower result in nCompare, the list is sorted, and the first entry's firepower is
        // computed again and returned. Only a positive result overwrites pFT and appends the two
        // FT sprite tags to the description, so on 0 the caller's pFT stays as it was passed in.
        if (_bIsLoaded) { return (0.0f); }
        float nRet = 0;// eigenlich überflüssig
        List<pSmallWeapon> a = GetFTsLongRangeActive(nRange, _bIsFirstFire);
        if(a.Count == 0)
        {
            return (0.0f);
        }
        foreach (pSmallWeapon sw in a)
        {
            sw.nCompare = sw.GetFirePower(nRange, _nClosestKnownEnemyRange, _bMovedToNewHex, _bIsPinned, _bIsLoaded_in_Truck, _bIsLoaded);
        }
        // After the sort, only the first element is used; the other candidates add nothing to the
        // result.
        a.Sort();
        nRet = a[0].GetFirePower(nRange, _nClosestKnownEnemyRange, _bMovedToNewHex, _bIsPinned, _bIsLoaded_in_Truck, _bIsLoaded);
        if (nRet > 0)
        {
            pFT = a[0];
            if (bWithFireDescription)
            {
                sFirerFireDescription += "<sprite=" + (int)Types.FireSymbolType.FT_Barrel_Left + ">" + "<sprite=" + (int)Types.FireSymbolType.FT_Barrel_Right + ">";
            }
        }
        return nRet;
    }
    /// <summary>
    /// On the first fire, any FT whose nLongRange reaches nRange qualifies. On later fire, only
    /// weapons with bIsActive set qualify. The range test is inclusive: nLongRange 2 accepts range
    /// 2.
    /// </summary>
    private List<pSmallWeapon> GetFTsLongRangeActive(int nRange, bool _bIsFirstFire)
    {
        if (_bIsFirstFire)
        {
            List<pSmallWeapon> aRet1 = new List<pSmallWeapon>();
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsFT && m_SmallWeapon_A.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_A);
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsFT && m_SmallWeapon_B.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_B);
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsFT && m_SmallWeapon_C.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_C);
                }
            }
            return aRet1;
        }
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsFT && m_SmallWeapon_A.bIsActive && m_SmallWeapon_A.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsFT && m_SmallWeapon_B.bIsActive && m_SmallWeapon_B.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsFT && m_SmallWeapon_C.bIsActive && m_SmallWeapon_C.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }
    /// <summary>
    /// Same type and range filter as GetFTsLongRangeActive, without the active or first-fire
    /// distinction.
    /// </summary>
    private List<pSmallWeapon> GetFTsLongRange(int nRange)
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsFT && m_SmallWeapon_A.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsFT && m_SmallWeapon_B.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsFT && m_SmallWeapon_C.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }

    //--------------------------------------------------------------------------------------------------
    // DC
    public pSmallWeapon getBestDC(int nRange)
    {
        // DC counterpart of getBestFT: the first DC in slot order that can fire and reaches nRange
        // within nLongRange, or null.
        List<pSmallWeapon> aDCs = GetDCs();
        pSmallWeapon ret = null;
        foreach (pSmallWeapon sw in aDCs)
        {
            if (sw.bCanFire)
            {
                if (nRange <= sw.nLongRange)
                {
                    return sw;
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// True when any slot holds a DC, whatever its condition.
    /// </summary>
    public bool bHasDC
    {
        get
        {
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsDC)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsDC)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsDC)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Unlike bCanFireFT, there is no loaded or pinned test here. Get_DC_FireInfantry_Combination
    /// makes its own pinned test when CanFireAt goes on to call it.
    /// </summary>
    public bool bCanFireDC
    {
        get
        {            
            List<pSmallWeapon> aDCs = GetDCs();
            foreach (pSmallWeapon sw in aDCs)
            {
                if (sw.bCanFire)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Private DC filter in slot order.
    /// </summary>
    private List<pSmallWeapon> GetDCs()
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsDC)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsDC)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsDC)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }
    //-------------------
    public float Get_DC_FirePower(ref pSmallWeapon pDC, Types.ActionType FireActionType, int nRange, int _nClosestKnownEnemyRange, bool _bMovedToNewHex, bool _bIsPinned, bool _bIsLoaded_in_Truck,
                            bool _bIsLoaded, bool _bIsFirstFire, ref String sFirerFireDescription, bool bWithFireDescription)
    {
        // DC counterpart of Get_FT_FirePower. It uses the same rank, sort and recompute steps and
        // appends a single TNT sprite. There is no early exit for a loaded unit, so _bIsLoaded
        // reaches only GetFirePower. An empty candidate list is logged before 0 is returned, and
        // pDC changes only on a positive result.
        List<pSmallWeapon> a = GetDCsLongRangeActive(nRange, _bIsFirstFire);
        if (a.Count == 0)
        {
            Debug.Log("no DC ");
            return (0.0f);
        }
        foreach (pSmallWeapon sw in a)
        {
            sw.nCompare = sw.GetFirePower(nRange, _nClosestKnownEnemyRange, _bMovedToNewHex, _bIsPinned, _bIsLoaded_in_Truck, _bIsLoaded);
        }
        a.Sort();
        float nRet = a[0].GetFirePower(nRange, _nClosestKnownEnemyRange, _bMovedToNewHex, _bIsPinned, _bIsLoaded_in_Truck, _bIsLoaded);
        if (nRet > 0)
        {
            pDC = a[0];
            if (bWithFireDescription)
            {
                sFirerFireDescription += "<sprite=" + (int)Types.FireSymbolType.TNT + ">";
            }
        }
        return nRet;
    }
    /// <summary>
    /// Same filter as GetFTsLongRangeActive, applied to DCs: on the first fire, type and range
    /// only; afterwards, bIsActive is also required.
    /// </summary>
    private List<pSmallWeapon> GetDCsLongRangeActive(int nRange, bool _bIsFirstFire)
    {
        if (_bIsFirstFire)
        {
            List<pSmallWeapon> aRet1 = new List<pSmallWeapon>();
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsDC && m_SmallWeapon_A.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_A);
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsDC && m_SmallWeapon_B.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_B);
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsDC && m_SmallWeapon_C.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_C);
                }
            }
            return aRet1;
        }
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsDC && m_SmallWeapon_A.bIsActive && m_SmallWeapon_A.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsDC && m_SmallWeapon_B.bIsActive && m_SmallWeapon_B.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsDC && m_SmallWeapon_C.bIsActive && m_SmallWeapon_C.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }
    /// <summary>
    /// Type and range filter for DCs, with no active or first-fire distinction.
    /// </summary>
    private List<pSmallWeapon> GetDCsLongRange(int nRange)
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsDC && m_SmallWeapon_A.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsDC && m_SmallWeapon_B.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsDC && m_SmallWeapon_C.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }

    /// <summary>
    /// True if any carried MG can fire, whatever the range. CanFireAt uses it as a gate before the
    /// per-range test in GetMG_FireInfantry_Combination.
    /// </summary>
    public bool bCanFireMG
    {
        get
        {
            List<pSmallWeapon> aMGs = GetMGs();
            foreach (pSmallWeapon sw in aMGs)
            {
                if (sw.bCanFire)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Longest nLongRange among carried MGs, whatever their condition; 0 when no MG is carried.
    /// Example: MGs with long ranges 6 and 8 give 8.
    /// </summary>
    public int nGetMG_LongRange()
    {
        List<pSmallWeapon> aRet = GetMGs();
        int nLong = 0;
        foreach (pSmallWeapon sw in aRet)
        {
            if(sw.nLongRange> nLong)
            {
                nLong = sw.nLongRange;
            }
        }
        return nLong;
    }
    /// <summary>
    /// True if any MMG, HMG or MTR is carried that is not malfunctioned. Unlike
    /// bMTR_notMalfunctioned, the destroyed state and a building hex are not considered.
    /// </summary>
    public bool bHasMMG_HMG_MTR_notMalfunction
    {
        get
        {
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsMMG_HMG_MTR)
                {
                    if (!m_SmallWeapon_A.bis_malfunction)
                    {
                        return true;
                    }
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsMMG_HMG_MTR)
                {
                    if (!m_SmallWeapon_B.bis_malfunction)
                    {
                        return true;
                    }
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsMMG_HMG_MTR)
                {
                    if (!m_SmallWeapon_C.bis_malfunction)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// LMG version of the check above: true if any LMG is carried that is not malfunctioned.
    /// </summary>
    public bool bHasLMG_notMalfunction
    {
        get
        {
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsLMG)
                {
                    if (!m_SmallWeapon_A.bis_malfunction)
                    {
                        return true;
                    }
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsLMG)
                {
                    if (!m_SmallWeapon_B.bis_malfunction)
                    {
                        return true;
                    }
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsLMG)
                {
                    if (!m_SmallWeapon_C.bis_malfunction)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Sums MG firepower and records which MGs contribute. Candidates come from
    /// GetMGsLongRangeActive and are already sorted. An SMC, half-squad or crew uses only the first
    /// candidate. A squad walks the list and adds every MG with positive firepower until two have
    /// counted. Each contributing MG is added to _aMGs when that list is given; FireAt reads it
    /// later to choose the MG soldiers who shoot. Example: a squad whose sorted candidates give 2,
    /// 0 and 4 returns 6. A unit of none of these sizes returns 0.
    /// </summary>
    public float Get_MG_FirePower(Types.ActionType FireActionType, int nRange, int _nClosestKnownEnemyRange, bool _bMovedToNewHex, bool _bIsPinned, bool _bIsLoaded_in_Truck, bool _bIsLoaded, bool _bIsFirstFire, 
                            ref String sFirerFireDescription, bool bWithFireDescription, List<pSmallWeapon> _aMGs)
    {
        float nRet = 0;
        List<pSmallWeapon> aMGs = GetMGsLongRangeActive(nRange, _bIsFirstFire);
        if (aMGs.Count == 0)
        {
            return (0.0f);
        }
        // The SMC branch and the half-squad/crew branch act the same way. A first weapon that
        // yields 0 adds nothing, is not recorded, and no second weapon is tried.
        if (bIsSMC)
        {
            nRet = aMGs[0].GetFirePower(nRange, _nClosestKnownEnemyRange, _bMovedToNewHex, _bIsPinned, _bIsLoaded_in_Truck, _bIsLoaded);
            if (nRet >0)
            {
                if(_aMGs != null)
                {
                    _aMGs.Add(aMGs[0]);
                }
                if (bWithFireDescription)
                {
                    
                    sFirerFireDescription += aMGs[0].sNameSprite;
                }
            }
        }
        else if (bIsHalfSquadCrew)
        {
            nRet = aMGs[0].GetFirePower(nRange, _nClosestKnownEnemyRange, _bMovedToNewHex, _bIsPinned, _bIsLoaded_in_Truck, _bIsLoaded);
            if (nRet > 0)
            {
                if(_aMGs != null)
                {
                    _aMGs.Add(aMGs[0]);
                }
                if (bWithFireDescription)
                {
                    
                    sFirerFireDescription += aMGs[0].sNameSprite;
                }
            }
        }
        else if (bIsSquad)
        {
            int nSW = 0;
            float n = 0;
            foreach (pSmallWeapon sw in aMGs)
            {
               
                n = sw.GetFirePower(nRange, _nClosestKnownEnemyRange, _bMovedToNewHex, _bIsPinned, _bIsLoaded_in_Truck, _bIsLoaded);
                if (n > 0)
                {
                    nRet += n;
                    nSW++;
                    if (bWithFireDescription)
                    {
                        
                        sFirerFireDescription += sw.sNameSprite;
                    }
                    if (_aMGs != null)
                    {
                        _aMGs.Add(sw);
                    }
                }
                // The count is checked after each weapon, and only positive results raise nSW, so
                // an MG that yields 0 does not use up one of the two places.
                if (nSW == 2) { break; }
            }
        }
        return nRet;
    }


    /// <summary>
    /// ORs the MG flag into the caller's combination when any MG can fire at nRange by its own
    /// bCanFire_MG_AtRange; with bActiveOnly, only active MGs are considered. Existing flags are
    /// kept, and no flag is ever cleared by these combination methods.
    /// </summary>
    public void GetMG_FireInfantry_Combination(int nRange, ref Types.FireInfantry_Combination _FireInfantry_Combination, bool bActiveOnly)
    {
        List<pSmallWeapon> aMGs = GetMGs();
        foreach (pSmallWeapon sw in aMGs)
        {
            if (bActiveOnly)
            {
                if (sw.bIsActive)
                {
                    if (sw.bCanFire_MG_AtRange(nRange))
                    {
                        _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.MG;
                    }
                }
            }
            else
            {
                if (sw.bCanFire_MG_AtRange(nRange))
                {
                    _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.MG;
                }
            }
        }
    }
    /// <summary>
    /// LATW counterpart of the MG method above, testing bCanFire_LATW_AtRange and setting the LATW
    /// flag.
    /// </summary>
    public void GetLATW_FireInfantry_Combination(int nRange, ref Types.FireInfantry_Combination _FireInfantry_Combination, bool bActiveOnly)
    {
        List<pSmallWeapon> aLATWs = GetLATWs();
        foreach (pSmallWeapon sw in aLATWs)
        {
            if (bActiveOnly)
            {
                if (sw.bIsActive)
                {
                    if (sw.bCanFire_LATW_AtRange(nRange))
                    {
                        _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.LATW;
                    }
                }
            }
            else
            {
                if (sw.bCanFire_LATW_AtRange(nRange))
                {
                    _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.LATW;
                }
            }
        }
    }
    /// <summary>
    /// A pinned unit adds nothing. FT_Infantry is set only when the target includes infantry.
    /// CanFireAt calls this for any target other than Non, so for a Tank target the combination
    /// comes back unchanged.
    /// </summary>
    public void Get_FT_FireInfantry_Combination(Types.TargetType targetType, int nRange, ref Types.FireInfantry_Combination _FireInfantry_Combination, bool bActiveOnly)
    {        
        List<pSmallWeapon> aFTs = GetFTs();
        if (bIsPinned)
        {
            return;
        }
        foreach (pSmallWeapon sw in aFTs)
        {
            if (bActiveOnly)
            {
                if (sw.bIsActive)
                {
                    if (sw.bCanFire_FT_AtRange(nRange))
                    {
                        if (targetType == Types.TargetType.Infantry || targetType == Types.TargetType.InfantryAndTank)
                        {
                            _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.FT_Infantry;
                        }
                    }
                }
            }
            else
            {
                if (sw.bCanFire_FT_AtRange(nRange))
                {
                    if (targetType == Types.TargetType.Infantry || targetType == Types.TargetType.InfantryAndTank)
                    {
                        _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.FT_Infantry;
                    }
                }
            }
        }
    }
    /// <summary>
    /// DC version of the FT method. It makes the same pinned and target-type tests, checks
    /// bCanFire_DC_AtRange, and sets DC_Infantry.
    /// </summary>
    public void Get_DC_FireInfantry_Combination(Types.TargetType targetType, int nRange, ref Types.FireInfantry_Combination _FireInfantry_Combination, bool bActiveOnly)
    {
        List<pSmallWeapon> aDCs = GetDCs();
        if (bIsPinned)
        {
            return;
        }
        foreach (pSmallWeapon sw in aDCs)
        {
            if (bActiveOnly)
            {
                if (sw.bIsActive)
                {
                    if (sw.bCanFire_DC_AtRange(nRange))
                    {
                        if (targetType == Types.TargetType.Infantry || targetType == Types.TargetType.InfantryAndTank)
                        {
                            _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.DC_Infantry;
                        }
                    }
                }
            }
            else
            {
                if (sw.bCanFire_DC_AtRange(nRange))
                {
                    if (targetType == Types.TargetType.Infantry || targetType == Types.TargetType.InfantryAndTank)
                    {
                        _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.DC_Infantry;
                    }
                }
            }
        }
    }
    /// <summary>
    /// MTR version. Range is tested by each weapon's bCanFire_MTR_AtRange, and the building-hex
    /// test is left to bCanFireMTR in CanFireAt.
    /// </summary>
    public void GetMTR_FireInfantry_Combination(int nRange, ref Types.FireInfantry_Combination _FireInfantry_Combination, bool bActiveOnly)
    {
        List<pSmallWeapon> aMTRs = GetMTRs();
        foreach (pSmallWeapon sw in aMTRs)
        {
            if (bActiveOnly)
            {
                if (sw.bIsActive)
                {
                    if (sw.bCanFire_MTR_AtRange(nRange))
                    {
                        _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.MTR;
                    }
                }
            }
            else
            {
                if (sw.bCanFire_MTR_AtRange(nRange))
                {
                    _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.MTR;
                }
            }
        }
    }
    /// <summary>
    /// A unit in water adds no smoke flag at all. Otherwise the same MTR must pass both its MTR
    /// range test and its smoke range test. Example: an MTR that can fire at 4 but has no smoke in
    /// reach at 4 adds nothing.
    /// </summary>
    public void GetMTR_Smoke_FireInfantry_Combination(int nRange, ref Types.FireInfantry_Combination _FireInfantry_Combination, bool bActiveOnly, bool bIsInWater)
    {
        List<pSmallWeapon> aMTRs = GetMTRs();
        if (bIsInWater) { return; }
        foreach (pSmallWeapon sw in aMTRs)
        {
            
            if (bActiveOnly)
            {
                if (sw.bIsActive)
                {
                    if (sw.bCanFire_MTR_AtRange(nRange))
                    {
                        if(sw.bCanFire_Smoke_AtRange(nRange))
                        {
                            _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.Smoke;
                        }                        
                    }
                }
            }
            else
            {
                if (sw.bCanFire_MTR_AtRange(nRange))
                {
                    if (sw.bCanFire_Smoke_AtRange(nRange))
                    {
                        _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.Smoke;
                    }
                }
            }

            
        }
    }
    //-------------------------------------------

    public List<pSmallWeapon> GetSmallWeapons()
    {
        // All carried weapons in slot order, as a new list. bDropForRout iterates such a copy
        // while DropOneSmallWeapon changes only the slots.
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            aRet.Add(m_SmallWeapon_A);
        }
        if (m_SmallWeapon_B != null)
        {
            aRet.Add(m_SmallWeapon_B);
        }
        if (m_SmallWeapon_C != null)
        {
            aRet.Add(m_SmallWeapon_C);
        }
        return aRet;
    }
    /// <summary>
    /// Private MG filter in slot order, the base for the MG range, combination and just-fired
    /// queries.
    /// </summary>
    private List<pSmallWeapon> GetMGs()
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsMG)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsMG)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsMG)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }
  

    /// <summary>
    /// Returns MGs that can fire and whose nLongRange reaches nRange; after the first fire they
    /// must also be active. Each candidate's nCompare is set to the unit's inherent nFirePower
    /// before the list is sorted. That is the same value for every MG. Get_MG_FirePower takes its
    /// first entry, or its first two for a squad, from the resulting order.
    /// </summary>
    private List<pSmallWeapon> GetMGsLongRangeActive(int nRange, bool _bIsFirstFire)
    {
        if (_bIsFirstFire)
        {
            List<pSmallWeapon> aRet1 = new List<pSmallWeapon>();
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsMG && m_SmallWeapon_A.bCanFire && (m_SmallWeapon_A.nLongRange >= nRange))
                {
                    aRet1.Add(m_SmallWeapon_A);
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsMG && m_SmallWeapon_B.bCanFire && (m_SmallWeapon_B.nLongRange >= nRange))
                {
                    aRet1.Add(m_SmallWeapon_B);
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsMG && m_SmallWeapon_C.bCanFire && (m_SmallWeapon_C.nLongRange >= nRange))
                {
                    aRet1.Add(m_SmallWeapon_C);
                }
            }
            foreach (pSmallWeapon sw in aRet1)
            {
                sw.nCompare = nFirePower;
            }
           
            aRet1.Sort();
            return aRet1;
        }
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsMG && m_SmallWeapon_A.bCanFire && m_SmallWeapon_A.bIsActive && (m_SmallWeapon_A.nLongRange >= nRange))
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsMG && m_SmallWeapon_B.bCanFire && m_SmallWeapon_B.bIsActive && (m_SmallWeapon_B.nLongRange >= nRange))
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsMG && m_SmallWeapon_C.bCanFire && m_SmallWeapon_C.bIsActive && (m_SmallWeapon_C.nLongRange >= nRange))
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }

        // SortBy_nFirePower
        foreach (pSmallWeapon sw in aRet)
        {
            sw.nCompare = nFirePower;
        }

        aRet.Sort();
        return aRet;
    }
    /// <summary>
    /// Unsorted variant of the filter above. It tests type and range, and bIsActive after the first
    /// fire, without the bCanFire test.
    /// </summary>
    private List<pSmallWeapon> old_GetMGsLongRangeActive(int nRange, bool _bIsFirstFire)
    {
        if (_bIsFirstFire)
        {
            List<pSmallWeapon> aRet1 = new List<pSmallWeapon>();
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsMG && m_SmallWeapon_A.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_A);
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsMG && m_SmallWeapon_B.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_B);
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsMG && m_SmallWeapon_C.nLongRange >= nRange)
                {
                    aRet1.Add(m_SmallWeapon_C);
                }
            }
            return aRet1;
        }
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsMG && m_SmallWeapon_A.bIsActive && m_SmallWeapon_A.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_A);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsMG && m_SmallWeapon_B.bIsActive && m_SmallWeapon_B.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_B);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsMG && m_SmallWeapon_C.bIsActive && m_SmallWeapon_C.nLongRange >= nRange)
            {
                aRet.Add(m_SmallWeapon_C);
            }
        }
        return aRet;
    }

    /// <summary>
    /// A unit with no weapons returns false at once. Otherwise true if any MG passes
    /// bCanFire_MG_AtRange at nRange, active or not.
    /// </summary>
    public bool bCanFireMG_at_Range(int nRange)
    {
        if (!bHasSmallWeapons)
        {
            return false;
        }
        List<pSmallWeapon> aMGs = GetMGs();
        foreach (pSmallWeapon sw in aMGs)
        {
            if (sw.bCanFire_MG_AtRange(nRange))
            {
                return true;
            }
        }
        return false;
    }
    //----------------------------------------------repair SW
    public bool bCanRepair
    {
        // True when any carried weapon reports bCanRepair; TryRepair uses the same per-weapon
        // test.
        get
        {
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bCanRepair)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bCanRepair)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bCanRepair)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Gives every repairable weapon one attempt through bTryRepair, passing the centre of the
    /// counter's current hex and the world. The boolean each attempt returns is not used here.
    /// </summary>
    public void TryRepair()
    {
        Vector3 pHex = theCounter.actualCounterHex.center;
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bCanRepair)
            {
                m_SmallWeapon_A.bTryRepair(pHex, world);
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bCanRepair)
            {
                m_SmallWeapon_B.bTryRepair(pHex, world);
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bCanRepair)
            {
                m_SmallWeapon_C.bTryRepair(pHex, world);
            }
        }

    }
    //
    // weapons---------------------------------------------------------
    //
    public bool PickUpFromGround(pSmallWeapon sw, Hex h)
    {
        // The weapon is taken off the hex's list of unpossessed weapons before PickUp assigns it a
        // slot, and then the flag status is refreshed. False means bCanPickUp refused, and the hex
        // is left unchanged.
        if (bCanPickUp(sw))
        {
            
            h.RemoveUnpossessedSmallWeapon(sw);
            PickUp(sw);
            SetStatusInfantry("PickUpFromGround");
            return true;
        }
        return false;
    }
    public void PickUp(pSmallWeapon sw)
    {
        // PickUp needs the counter set in Init; without it the call only logs a warning.
        if (m_theCounter == null)
        {
            Debug.LogWarning("m_theCounter==null in PickUpOneSmallWeapon");
            return;
        }
        // bCanPickUp is checked again, so a direct call is held to the same limits. The weapon
        // goes into the first empty slot, and that slot index (0, 1 or 2) tells
        // PickUpOneSmallWeapon which soldier carries it. If no slot is free, nothing happens.
        if (bCanPickUp(sw))
        {
            if (m_SmallWeapon_A == null)
            {
                m_SmallWeapon_A = sw;
                PickUpOneSmallWeapon(sw, 0);
                return;
            }
            if (m_SmallWeapon_B == null)
            {
                m_SmallWeapon_B = sw;
                PickUpOneSmallWeapon(sw, 1);
                return;
            }
            if (m_SmallWeapon_C == null)
            {
                m_SmallWeapon_C = sw;
                PickUpOneSmallWeapon(sw, 2);
                return;
            }
        }
    }
    /// <summary>
    /// Maps a slot index to the soldier who carries the weapon. An SMC always uses soldier 0. A
    /// half-squad or crew moves slot 2 to soldier 1. A squad uses the index as it is. So aSoldier
    /// needs at least one, two or three entries for these sizes. The weapon is parented to that
    /// soldier, placed at the soldier's position and bound through GrabBySoldier, and the soldier
    /// is shown.
    /// </summary>
    private void PickUpOneSmallWeapon(pSmallWeapon sw, int n)
    {
        if (bIsSMC)
        {
            n = 0;
        }
        if (bIsHalfSquadCrew)
        {
            if (n == 2) { n = 1; }
        }
        Soldier s = aSoldier[n];
        sw.transform.parent = s.transform;
        sw.transform.position = Vector3.zero;
        sw.transform.position = s.transform.position;        
        sw.GrabBySoldier(m_theCounter, s);
        s.Show();
    }
    /// <summary>
    /// Calls Dismantle on each carried weapon but leaves every weapon in its slot.
    /// </summary>
    public void DismantleAllSmallWeapons()
    {
        if (m_SmallWeapon_A != null)
        {
            m_SmallWeapon_A.Dismantle();
        }
        if (m_SmallWeapon_B != null)
        {
            m_SmallWeapon_B.Dismantle();
        }
        if (m_SmallWeapon_C != null)
        {
            m_SmallWeapon_C.Dismantle();
        }
    }
    public void DropOneSmallWeapon(pSmallWeapon sw)
    {
        // A weapon that is in none of the slots leads to the early return below, with no side
        // effects.
        if (m_SmallWeapon_A == sw)
        {
            DropOneSW(m_SmallWeapon_A);
            m_SmallWeapon_A = null;
        }
        else if (m_SmallWeapon_B == sw)
        {
            DropOneSW(m_SmallWeapon_B);
            m_SmallWeapon_B = null;
        }
        else if (m_SmallWeapon_C == sw)
        {
            DropOneSW(m_SmallWeapon_C);
            m_SmallWeapon_C = null;
        }
        else
        {
            return;
        }
        // After a drop, the slots are packed, the soldiers are placed again in the current hex,
        // and the flag status is refreshed.
        RearangeSmallWeapons();
        ReorderInHex(theCounter.actualCounterHex);
        SetStatusInfantry("DropOneSmallWeapon");
        
    }
    /// <summary>
    /// Records the weapon in the world's destroyed list. Without a counter, the weapon is not
    /// recorded anywhere.
    /// </summary>
    private void AddToDestroyedWeapons(pSmallWeapon sw)
    {
        if (theCounter != null)
        {
            theCounter.world.aDestroyedWeapons.Add(sw);
        }
    }
    /// <summary>
    /// Removes a weapon without dropping it to the hex. It is recorded as destroyed and hidden,
    /// cleared from whichever slot holds it, and the slots are packed. A null argument returns at
    /// once; TakeDamage passes each soldier's result straight in, so a null there does nothing.
    /// Unlike DropOneSmallWeapon, soldier positions and flag status are not refreshed.
    /// </summary>
    public void DropOneSmallWeaponSilentDestroy(pSmallWeapon sw)
    {
        if (sw == null)
        {
            return;
        }
        AddToDestroyedWeapons(sw);
        sw.Hide();
        if (m_SmallWeapon_A == sw)
        {
            m_SmallWeapon_A = null;
        }
        else if (m_SmallWeapon_B == sw)
        {
            m_SmallWeapon_B = null;
        }
        else if (m_SmallWeapon_C == sw)
        {
            m_SmallWeapon_C = null;
        }
        
        RearangeSmallWeapons();
    }
    /// <summary>
    /// Destroys every carried weapon in the same way as the method above. All slots end empty, so
    /// no packing is needed.
    /// </summary>
    public void DropAllSmallWeaponSilentDestroy()
    {
        if (m_SmallWeapon_A != null)
        {
            AddToDestroyedWeapons(m_SmallWeapon_A);
            m_SmallWeapon_A.Hide();
            m_SmallWeapon_A = null;
        }
        if (m_SmallWeapon_B != null)
        {
            AddToDestroyedWeapons(m_SmallWeapon_B);
            m_SmallWeapon_B.Hide();
            m_SmallWeapon_B = null;
        }
        if (m_SmallWeapon_C != null)
        {
            AddToDestroyedWeapons(m_SmallWeapon_C);
            m_SmallWeapon_C.Hide();
            m_SmallWeapon_C = null;
        }
        
    }
    /// <summary>
    /// Drops only weapons marked active, keeps the rest, then packs the slots and places the
    /// soldiers again. Example: A active, B inactive and C active leaves B's weapon in slot A.
    /// </summary>
    public void DropActiveSmallWeapons()
    {
        
        if (m_SmallWeapon_A != null)
        {            
            if (m_SmallWeapon_A.bIsActive)
            {
                DropOneSW(m_SmallWeapon_A);
                m_SmallWeapon_A = null;
            }            
        }
        if (m_SmallWeapon_B != null)
        {            
            if (m_SmallWeapon_B.bIsActive)
            {
                DropOneSW(m_SmallWeapon_B);
                m_SmallWeapon_B = null;
            }
            
        }
        if (m_SmallWeapon_C != null)
        {            
            if(m_SmallWeapon_C.bIsActive)
            {
                DropOneSW(m_SmallWeapon_C);
                m_SmallWeapon_C = null;
            }            
        }
        RearangeSmallWeapons();
        ReorderInHex(theCounter.actualCounterHex);
        SetStatusInfantry("DropActiveSmallWeapons");
        
    }
    /// <summary>
    /// Drops everything to the current hex. Unlike DropActiveSmallWeapons, it does not place
    /// soldiers again or refresh the flag.
    /// </summary>
    public void DropAllSmallWeapons()
    {
        if (m_SmallWeapon_A != null)
        {
            DropOneSW(m_SmallWeapon_A);
            m_SmallWeapon_A = null;
        }
        if (m_SmallWeapon_B != null)
        {
            DropOneSW(m_SmallWeapon_B);
            m_SmallWeapon_B = null;
        }
        if (m_SmallWeapon_C != null)
        {
            DropOneSW(m_SmallWeapon_C);
            m_SmallWeapon_C = null;
        }
        RearangeSmallWeapons();
        
    }
    /// <summary>
    /// Each carried weapon is either dropped to the hex or hidden, decided by a random bool. Hidden
    /// weapons are not added to the destroyed list. All slots end empty.
    /// </summary>
    public void DropOrDestroyRandomAllSmallWeapons()
    {
        if (m_SmallWeapon_A != null)
        {
            if (myFunctions.Functions.getRandomBool())
            {
                DropOneSW(m_SmallWeapon_A);
            }
            else
            {
                m_SmallWeapon_A.Hide();
            }
            m_SmallWeapon_A = null;
        }
        if (m_SmallWeapon_B != null)
        {
            if (myFunctions.Functions.getRandomBool())
            {
                DropOneSW(m_SmallWeapon_B);
            }
            else
            {
                m_SmallWeapon_B.Hide();
            }
            m_SmallWeapon_B = null;
        }
        if (m_SmallWeapon_C != null)
        {
            if (myFunctions.Functions.getRandomBool())
            {
                DropOneSW(m_SmallWeapon_C);
            }
            else
            {
                m_SmallWeapon_C.Hide();
            }
            m_SmallWeapon_C = null;
        }
        RearangeSmallWeapons();
    }

    /// <summary>
    /// Dropping an MTR also makes the counter release its target through DeAquireTartget. The
    /// weapon is then placed in the counter's current hex.
    /// </summary>
    private void DropOneSW(pSmallWeapon sw)
    {
        if (sw.bIsMTR)
        {
            theCounter.DeAquireTartget();            
        }
        sw.Drop(theCounter.actualCounterHex);        
    }
    
    /// <summary>
    /// Packs the slots and keeps their order: occupied slots are collected, all three are cleared,
    /// and they are refilled from A. Example: A empty, B holding x and C holding y ends as A x, B
    /// y, C empty. A weapon's slot letter can therefore change after any drop.
    /// </summary>
    private void RearangeSmallWeapons()
    {
        List<pSmallWeapon> aPSW = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            aPSW.Add(m_SmallWeapon_A);
        }
        if (m_SmallWeapon_B != null)
        {
            aPSW.Add(m_SmallWeapon_B);
        }
        if (m_SmallWeapon_C != null)
        {
            aPSW.Add(m_SmallWeapon_C);
        }

        m_SmallWeapon_A = null;
        m_SmallWeapon_B = null;
        m_SmallWeapon_C = null;

        foreach (pSmallWeapon sw in aPSW)
        {
            if (m_SmallWeapon_A == null)
            {
                m_SmallWeapon_A = sw;
            }
            else if (m_SmallWeapon_B == null)
            {
                m_SmallWeapon_B = sw;
            }
            else if (m_SmallWeapon_C == null)
            {
                m_SmallWeapon_C = sw;
            }
        }
    }
    /// <summary>
    /// Sums nBaseValue of every carried weapon that is not malfunctioned; the destroyed state is
    /// not checked. Example: working weapons worth 2 and 3 plus a malfunctioned one worth 4 give 5.
    /// </summary>
    public int getSmallWeaponsBPV() // for Rout
    {
        int bpv = 0;
        List<pSmallWeapon> aSWs = new List<pSmallWeapon>();
        if (m_SmallWeapon_A != null)
        {
            aSWs.Add(m_SmallWeapon_A);
        }
        if (m_SmallWeapon_B != null)
        {
            aSWs.Add(m_SmallWeapon_B);
        }
        if (m_SmallWeapon_C != null)
        {
            aSWs.Add(m_SmallWeapon_C);
        }
        foreach (pSmallWeapon sw in aSWs)
        {
            if (!sw.bis_malfunction)
            {
                bpv += sw.nBaseValue;
            }
        }
        return bpv;
    }
    /// <summary>
    /// True only when all three slots are filled; bCanPickUp then refuses any pickup.
    /// </summary>
    private bool bAllPickedUp
    {
        get
        {
            if (m_SmallWeapon_A != null && m_SmallWeapon_B != null && m_SmallWeapon_C != null)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// True if at least one slot is filled. bCanFireMG_at_Range and CanFireAt use it as a first
    /// gate.
    /// </summary>
    public bool bHasSmallWeapons
    {
        get
        {
            if (m_SmallWeapon_A != null || m_SmallWeapon_B != null || m_SmallWeapon_C != null)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// True if any carried weapon has bIsActive set.
    /// </summary>
    public bool bHasActiveSmallWeapons
    {
        get
        {
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsActive)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsActive)
                {
                    return true;
                }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsActive)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Number of filled slots, 0 to 3.
    /// </summary>
    public int nPickedUpSmallWeapons
    {
        get
        {
            int n = 0;
            if (m_SmallWeapon_A != null) { n++; }
            if (m_SmallWeapon_B != null) { n++; }
            if (m_SmallWeapon_C != null) { n++; }
            return n;
        }
    }
    /// <summary>
    /// Sum of nPP over carried weapons. bCanPickUp compares it with nPP_MaxCapacity, and
    /// DropSWsAboveThree keeps dropping while it exceeds 3.
    /// </summary>
    public int nPickedUpPP
    {
        get
        {
            int n = 0;
            if (m_SmallWeapon_A != null) { n += m_SmallWeapon_A.nPP; }
            if (m_SmallWeapon_B != null) { n += m_SmallWeapon_B.nPP; }
            if (m_SmallWeapon_C != null) { n += m_SmallWeapon_C.nPP; }
            return n;
        }
    }
    /// <summary>
    /// Brings the carried nPP total down to 3 or less through fourteen guarded calls to
    /// bDropForRout, each dropping at most one weapon. Malfunctioned weapons go first: thresholds
    /// 4, 3, 2 and 1, two tries each. Working weapons follow: thresholds 4, 3 and 2, two tries
    /// each. The total is checked again before every call, so dropping stops as soon as it is 3 or
    /// less. Example: a working 4 and a working 2 (total 6) pass all malfunction tries, then the
    /// first working try drops the 4 and leaves 2.
    /// </summary>
    public void DropSWsAboveThree()
    {
        if (nPickedUpPP > 3)
        {
            bDropForRout(4, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(4, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(3, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(3, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(2, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(2, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(1, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(1, true);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(4, false);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(4, false);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(3, false);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(3, false);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(2, false);
        }
        if (nPickedUpPP > 3)
        {
            bDropForRout(2, false);
        }
    }
    /// <summary>
    /// Drops the first weapon in slot order whose PP is at least nMinPP and whose malfunction
    /// state matches bMalfunctionOnly.
    /// </summary>
    private void bDropForRout(int nMinPP, bool bMalfunctionOnly)
    {
        // The guard repeats the caller's test, so a direct call also does nothing once the total
        // is 3 or less.
        if (nPickedUpPP > 3)
        {

            List<pSmallWeapon> aPSW = GetSmallWeapons();
            foreach (pSmallWeapon sw in aPSW)
            {
                // The threshold is a minimum: with nMinPP 4, a weapon with nPP 5 qualifies too.
                // The first match in slot order is the one dropped.
                if (sw.nPP >= nMinPP)
                {
                    if (sw.bis_malfunction == bMalfunctionOnly)
                    {
                        DropOneSmallWeapon(sw);
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Counts carried weapons marked bIsBig; bCanPickUp makes its own inline count instead of
    /// reading this.
    /// </summary>
    private int nPickedUpBigSWs
    {
        get
        {
            int n = 0;
            if (m_SmallWeapon_A != null)
            {
                if (m_SmallWeapon_A.bIsBig) { n++; }
            }
            if (m_SmallWeapon_B != null)
            {
                if (m_SmallWeapon_B.bIsBig) { n++; }
            }
            if (m_SmallWeapon_C != null)
            {
                if (m_SmallWeapon_C.bIsBig) { n++; }
            }
            return n;
        }
    }
    /// <summary>
    /// Counts carried weapons that are not bIsBig.
    /// </summary>
    private int nPickedUpSmallSWs
    {
        get
        {
            int n = 0;
            if (m_SmallWeapon_A != null)
            {
                if (!m_SmallWeapon_A.bIsBig) { n++; }
            }
            if (m_SmallWeapon_B != null)
            {
                if (!m_SmallWeapon_B.bIsBig) { n++; }
            }
            if (m_SmallWeapon_C != null)
            {
                if (!m_SmallWeapon_C.bIsBig) { n++; }
            }
            return n;
        }
    }
    /// <summary>
    /// A sniper can carry 0 nPP, any other SMC at most 2, and every other unit at most 10. Snipers
    /// are also SMCs, so the SMC branch is skipped for them and the sniper value wins.
    /// </summary>
    public int nPP_MaxCapacity
    {
        get
        {
            if (!bIsSniper)
            {
                if (bIsSMC)
                {
                    return 2;
                }
            }
            if (bIsSniper)
            {
                return 0;
            }
            return 10;
        }
    }
    /// <summary>
    /// How many big weapons a unit may carry: 0 for an SMC, 1 for a half-squad or crew, 2
    /// otherwise.
    /// </summary>
    public int nMaxBig_SW_Capacity
    {
        get
        {
            if (bIsSMC)
            {
                return 0;
            }
            if (bIsHalfSquadCrew)
            {
                return 1;
            }
            return 2;
        }
    }
    /// <summary>
    /// bCanPickUp compares the number of all carried weapons, big ones included, with this limit: 0
    /// for a sniper, 1 for another SMC, 2 for a half-squad or crew, and 3 otherwise.
    /// </summary>
    public int nSmall_SW_Capacity
    {
        get
        {

            if (!bIsSniper)
            {
                if (bIsSMC)
                {
                    return 1;
                }
            }
            if (bIsSniper)
            {
                return 0;
            }
            if (bIsHalfSquadCrew)
            {
                return 2;
            }
            return 3;
        }
    }
    /// <summary>
    /// Checks in order: not manning a gun, the weapon is unpossessed, a slot is free, total nPP
    /// stays within nPP_MaxCapacity, the big-weapon count stays within nMaxBig_SW_Capacity, and the
    /// total weapon count stays within nSmall_SW_Capacity. Example: a squad carrying a big weapon
    /// with nPP 3 and a small one with nPP 2 may take a big weapon with nPP 4, since 5 + 4 = 9 is
    /// at most 10, 2 big is at most 2, and 3 weapons is at most 3. An SMC is refused any big
    /// weapon, because its big limit is 0.
    /// </summary>
    public bool bCanPickUp(pSmallWeapon sw)
    {
        if (theCounter.bIsManningGun) { return false; }
        if (!sw.bIsUnpossessed)
        {
            return false;
        }
        if (bAllPickedUp)
        {
            return false;
        }
        if (nPickedUpPP + sw.nPP > nPP_MaxCapacity)
        {
            return false;
        }
        // The carried weapons are counted here by size; the weapon being considered is added as
        // the 1 in the tests below.
        int nBig = 0;
        int nSmall = 0;
        if (m_SmallWeapon_A != null)
        {
            if (m_SmallWeapon_A.bIsBig)
            {
                nBig++;
            }
            else
            {
                nSmall++;
            }
        }
        if (m_SmallWeapon_B != null)
        {
            if (m_SmallWeapon_B.bIsBig)
            {
                nBig++;
            }
            else
            {
                nSmall++;
            }
        }
        if (m_SmallWeapon_C != null)
        {
            if (m_SmallWeapon_C.bIsBig)
            {
                nBig++;
            }
            else
            {
                nSmall++;
            }
        }
        if (sw.bIsBig)
        {
            if ((1 + nBig) > nMaxBig_SW_Capacity)
            {
                return false;
            }
        }
        if ((1 + nSmall + nBig) > nSmall_SW_Capacity)
        {
            return false;
        }
        return true;
    }
    //--------------------------------------------
    public bool bCanFireSniper(int _nRange)
    {
        // Only snipers qualify. The counter's sniper firepower is requested without a description
        // (the string is not used afterwards), and only a result of exactly 1 counts as able to
        // fire.
        if (!bIsSniper)
        {
            return false;
        }
        string s = "";
        if(m_theCounter.Get_Sniper_FirePower(Types.ActionType.Fire_Sniper, _nRange, ref s, false) == 1)
        {
            return true;
        }
        return false;
    }
    //
    // Leader names
    //-------------------------------
    public void SetRandomLeaderName()
    {
        // Draws a name from the pool of the counter's nationality and applies it through
        // SetLeaderName, which also updates the counter's display name. Without a counter, it only
        // logs.
        if (theCounter != null)
        {
            m_sLeaderNameInput = getRandomLeaderName(theCounter.m_Nationality);
            SetLeaderName(m_sLeaderNameInput);
        }
        else
        {
            Debug.Log("No Counter in SetRandomLeaderName" + sDebugName);
        }
    }
    /// <summary>
    /// Name pools per nationality used by getRandomLeaderName. Each entry carries the rank prefix
    /// that appears in the display name.
    /// </summary>
    static string[] aGermanNames ={ "Mj.Müller", "Mj.Schmidt", "Col.Schneider",
        "Col.Fischer","Cpt.Weber","Cpt.Meyer","Cpt.Wagner","Cpt.Becker","1Lt.Schulz","1Lt.Hoffmann","1Lt.Schaefer","1Lt.Koch",
        "1Lt.Bauer","2Lt.Richter","2Lt.Klein","2Lt.Wolf","2Lt.Schroeder","2Lt.Neumann","Sgt.Schwarz","Sgt.Zimmermann","Sgt.Braun",
        "Sgt.Krueger","Sgt.Hofmann","Cpl.Hartmann","Cpl.Lange","Cpl.Schmitt","Cpl.Werner","Cpl.Schmitz","Pfc.Krause","Pfc.Meier","Pfc.Lehmann"
, "Col.Kuhlschrank" };


    static string[] aRussianNames ={ "Cpl.Abakumov", "Mj.Antonev", "Col.Balakin", "Sgt.Bukin",
        "Sgt.Baranovsky","1Lt.Vasilyev","Cpt.Voronov","Galyorkin","1Lt.Gurvanov","Cpl.Glazkov","Col.Demidov","Col.Dunayevsky",
        "Cpt.Yolkin","1Lt.Zarkov","Sgt.Zhutov","Cpt.Zinchenko","Mj.Izyomov","Pfc.Ivolgin","Col.Khalblukov","2Lt.Korzakhov",
        "1Lt.Kraznov","2Lt.Leonidov","Cpl.Lagoshin","Cpt.Martyushev","1Lt.Merkushev","Sgt.Nikitin","2Lt.Osminen","Cpt.Petrenko",
        "Cpl.Puzakov","Cpt.Razkazov","2Lt.Rybakov","Sgt.Semyanov","Mj.Stepashin","Col.Tereschenko","2Lt.Teplyashin","1Lt.Urbanovsky",
        "Sgt.Fedoseyev","Cpl.Khloponin","2Lt.Tsvetnov","Pfc.Cherkusov","2Lt.Shabunin","Cpl.Shurygin","Sgt.Shchukin","2Lt.Galyorkin"};


    static string[] aAmericanNames ={ "Mj.Smith", "Mj.Johnson", "Col.Williams", "Col.Brown",
        "Mj.Jones", "Cpt.Miller", "Cpt.Davis", "Cpt.Garcia", "Cpt.Rodriguez", "1Lt.Wilson", "1Lt.Martinez", "1Lt.Anderson",
        "1Lt.Taylor", "1Lt.Thomas", "2Lt.Hernandez", "2Lt.Moore", "2Lt.Martin", "2Lt.Jackson", "2Lt.Thompson", "Sgt.White",
        "Sgt.Lopez", "Sgt.Lee", "Sgt.Gonzalez", "Sgt.Harris", "Sgt.Clark", "Sgt.Lewis", "Cpl.Robinson", "Cpl.Walker", "Cpl.Perez",
        "Cpl.Hall", "Cpl.Young", "Pfc.Allen", "Pfc.Sanchez", "Pfc.Wright", "Col.King", "Sgt.Scott", "Mj.Green", "1Lt.Baker", "2Lt.Adams",
        "Cpl.Nelson", "Sgt.Hill", "Col.Ramirez", "Pfc.Campbell", "Sgt.Mitchell", "2Lt.Roberts", "1Lt.Carter", "Sgt/Phillips",
        "Cpl.Evans", "2Lt.Turner", "Cpl.Torres", "Sgt.Parker", "Sgt.Collins", "1Lt.Edwards", "2Lt.Stewart", "Sgt.Flores", "Cpt.Morris",
        "Sgt.Murphy", "Col.Rivera", "Cpl.Cook", "1Lt.Rogers", "2Lt.Morgan", "Cpt.Peterson","Sgt.Cooper","Sgt.Phillips"};

    /// <summary>
    /// Anchor hexes of the current path. SetPath rebuilds this list and hands the same list
    /// instance to every soldier.
    /// </summary>
    private List<Hex> aHexPath = new List<Hex>();
    
    /// <summary>
    /// Nation set in the Inspector; Fraction maps it. Leader names are drawn from the counter's
    /// m_Nationality, not from this field.
    /// </summary>
    [Header("Nation")]
    public Types.Nationality Nationality = Types.Nationality.Russian;
    /// <summary>
    /// Picks an index with myFunctions.Functions.getRandomRange and returns that pool entry. A
    /// nationality without a pool returns an empty string.
    /// </summary>
    private static string getRandomLeaderName(Types.Nationality nat)
    {
        switch (nat)
        {
            case Types.Nationality.German:
                {
                    int nA = myFunctions.Functions.getRandomRange(aGermanNames.Length - 1);
                    return aGermanNames[nA];
                }
            case Types.Nationality.Russian:
                {
                    int nA = myFunctions.Functions.getRandomRange(aRussianNames.Length - 1);
                    return aRussianNames[nA];
                }
            case Types.Nationality.American:
                {
                    int nA = myFunctions.Functions.getRandomRange(aAmericanNames.Length - 1);
                    return aAmericanNames[nA];
                }
        }
        return "";
    }
    /// <summary>
    /// Stops audio on every soldier in any phase.
    /// </summary>
    public void AudioStop()
    {
        foreach (Soldier s in aSoldier)
        {
            s.AudioStop();
        }
    }
    /// <summary>
    /// During the rout phase the soldiers' audio is left as it is; otherwise every soldier
    /// activates it.
    /// </summary>
    public void ActivateAudio()
    {
        if (world.Phase == Types.Phase.RoutPhase) { return; }
        foreach (Soldier s in aSoldier)
        {
            s.ActivateAudio();
        }
    }
    /// <summary>
    /// Mirrors ActivateAudio, including the rout-phase exception.
    /// </summary>
    public void DeActivateAudio()
    {
        if (world.Phase == Types.Phase.RoutPhase) { return; }
        foreach (Soldier s in aSoldier)
        {
            s.DeActivateAudio();
        }
    }
    public Flag Flag
    {
        get { return m_Flag; }
    }
    /// <summary>
    /// Reads entry 0, so aSoldier must not be empty.
    /// </summary>
    public Transform FirstSoldierPositionTransform
    {
        get { return aSoldier[0].transform; }
    }
    public Counter theCounter
    {
        get { return m_theCounter; }
    }
    /// <summary>
    /// True only when every soldier reports moving. One idle soldier gives false, and an empty
    /// array gives true. TestSoldiers instead counts the moving soldiers.
    /// </summary>
    public bool bMoving
    {
        get
        {
            foreach (Soldier s in aSoldier)
            {
                if(!s.bMoving)
                {
                    return false;
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Activated in Start.
    /// </summary>
    public GameObject root;
    /// <summary>
    /// Soldier indices matter. Init numbers the soldiers by position in this array,
    /// PickUpOneSmallWeapon picks carriers by index, and FirstSoldierPositionTransform uses entry
    /// 0.
    /// </summary>
    public Soldier[] aSoldier;  
    /// <summary>
    /// Set in Init; the audio, firing, flyer and rally code read it.
    /// </summary>
    private World world;
    private Counter m_theCounter;
    /// <summary>
    /// Values record for the unit's current type. TakeDamage may replace it with the half-squad,
    /// ELR or battle-hardened successor, so every property that reads it changes after such a hit.
    /// </summary>
    private InfantryValuesInput m_InfantryValuesInput;
    private string m_sLeaderNameInput;
    //--------------------------- SesupInfantryInfo
    private Types.InfantryStatus m_InfantryStatus;
    /// <summary>
    /// Adds 1 to nMoral and selects the fanatic values in Moral.
    /// </summary>
    private bool m_bisFanatic;
    /// <summary>
    /// Takes 1 off nMoral.
    /// </summary>
    private bool m_bIsWounded;
    

    //----------------------
    private bool m_bHidden = false;
    /// <summary>
    /// Refreshed from the active counter by InsertBulletInfo on every FireAt, and passed to each
    /// soldier's fire call.
    /// </summary>
    private DisplayContainer m_DisplayContainer;
    /// <summary>
    /// Last results passed to TakeDamage.
    /// </summary>
    private Types.IFTResult tempIFTResult;
    private Types.HeadOfBattleResult tempHeadOfBattleResult;
    /// <summary>
    /// Sends the stop animation to every soldier.
    /// </summary>
    public void StopSoldiers()
    {
        foreach (Soldier s in aSoldier)
        {
            s.SetAnimStop();
        }
    }
    public void UnloadWarp()
    {
        foreach (Soldier s in aSoldier)
        {
            s.UnloadWarp();
        }
    }
    public void CheckNavMesh()
    {
        foreach (Soldier s in aSoldier)
        {
            s.CheckNavMesh();
        }
    }
    /// <summary>
    /// Counts living soldiers whose position number is -1, meaning they have no place in the hex,
    /// and logs each one. Killed soldiers are ignored.
    /// </summary>
    public int CheckPositionnumber()
    {
        int iRet = 0;
        foreach (Soldier s in aSoldier)
        {
            if (s.nPositionNumber == -1 && !s.bKilled)
            {
                iRet++;
                Debug.Log("No Position "+ s.sName);
            }
        }
        return iRet;
    }
    /// <summary>
    /// Number of soldiers not marked killed.
    /// </summary>
    public int nSoldiers()
    {
        int n = 0;
        foreach (Soldier s in aSoldier)
        {
            if (!s.bKilled)
            {
                n++;
            }
        }
        return n;
    }
    
    /// <summary>
    /// German units are Axis; every other nationality, including ones added later, is Allied.
    /// </summary>
    public Types.Fraction Fraction
    {
        get
        {
            if (Nationality == Types.Nationality.German)
            {
                return Types.Fraction.Axis;
            }
            return Types.Fraction.Allied;
        }
    }
    /// <summary>
    /// Chooses one of four ProbaType values, fanatic or not, front side or back side. The back side
    /// applies only while the unit is Broken or BrokenDesperate, so a pinned unit uses the front
    /// value.
    /// </summary>
    public Types.ProbaType Moral
    {
        get
        {
            if (m_bisFanatic)
            {
                if (!bIsBroken_OR_Desperate)
                {
                    return m_InfantryValuesInput.INF_Fanatic_Moral;
                }
                return m_InfantryValuesInput.INF_Fanatic_Moral_BackSide;
            }
            if (!bIsBroken_OR_Desperate)
            {
                return m_InfantryValuesInput.INF_Moral;
            }
            return m_InfantryValuesInput.BackSideMoral;
        }

    }
    public Sprite Normal_Sprite
    {
        get { return m_InfantryValuesInput.Stand_Sprite; }
    }
    public Sprite Broken_Sprite
    {
        get { return m_InfantryValuesInput.Kneeing_Sprite; }
    }
    public Types.FlagSymbolType FlagSymbolType
    {
        get { return m_InfantryValuesInput.FlagSymbolType; }
    }
    /// <summary>
    /// Without a values record it logs and returns LeaderType.Zero.
    /// </summary>
    public Types.LeaderType LeaderType
    {
        get
        {
            if (m_InfantryValuesInput != null)
            {
                return m_InfantryValuesInput.LeaderType;
            }
            else
            {
                Debug.Log(" m_InfantryValuesInput null ");
                return Types.LeaderType.Zero;
            }
        }
    }
    /// <summary>
    /// True only for the Leader size. Without a values record it logs and returns true, and bIsSMC
    /// does the same, so an unset unit is handled as a single-man counter.
    /// </summary>
    public bool bIsLeader
    {
        get
        {
            if (m_InfantryValuesInput != null)
            {
                if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Leader)
                {
                    return true;
                }
                return false;
            }
            else
            {
                Debug.Log(" m_InfantryValuesInput null ");
                return true;
            }
        }
    }
    /// <summary>
    /// Leader, Hero and Sniper sizes count as SMC. This affects weapon capacity, MG firepower, CCV
    /// and the damage branch in TakeDamage.
    /// </summary>
    public bool bIsSMC
    {
        get
        {
            if (m_InfantryValuesInput != null)
            {
                if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Leader)
                {
                    return true;
                }
                if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Hero)
                {
                    return true;
                }
                if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Sniper)
                {
                    return true;
                }
                return false;
            }
            else
            {
                Debug.Log(" m_InfantryValuesInput null ");
                return true;
            }
        }
    }
    /// <summary>
    /// Unlike bIsLeader and bIsSMC, this and bIsSniper read the values record without a null check.
    /// </summary>
    public bool bIsHero
    {
        get
        {
            if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Hero)
            {
                return true;
            }
            return false;
        }
    }
    public bool bIsSniper
    {
        get
        {
            if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Sniper)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Stores the name and copies it to the counter's display name, but only when a counter is
    /// already bound.
    /// </summary>
    public void SetLeaderName(string s)
    {
        m_sLeaderNameInput = s;
        if (m_theCounter != null)
        {
            m_theCounter.sDisplayName = s;
        }
    }
    public string sLeaderName
    {
        get { return m_sLeaderNameInput; }
    }
    public int nLeaderDRM
    {
        get { return m_InfantryValuesInput.nLeaderDRM; }
    }
    public int nSniperDRM
    {
        get { return m_InfantryValuesInput.nSniperDRM; }
    }
    public bool bInexperienced
    {
        get { return m_InfantryValuesInput.bInexperienced; }
    }
    /// <summary>
    /// True only for the Squad size. A squad reduced by TakeDamage reads false afterwards because
    /// its record has been replaced.
    /// </summary>
    public bool bIsSquad
    {
        get
        {
            if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Squad)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Groups HalfSquad and Crew, which share weapon capacity, MG firepower and escort rules;
    /// bIsHalfSquad and bIsCrew separate them.
    /// </summary>
    public bool bIsHalfSquadCrew
    {
        get
        {
            if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.HalfSquad ||
                m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Crew)
            {
                return true;
            }
            return false;
        }
    }
    public bool bIsHalfSquad
    {
        get
        {
            if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.HalfSquad)
            {
                return true;
            }
            return false;
        }
    }
    public bool bIsCrew
    {
        get
        {
            if (m_InfantryValuesInput.InfantrySize == Types.InfantrySize.Crew)
            {
                return true;
            }
            return false;
        }
    }
    public Types.InfantrySize InfantrySize
    {
        get { return m_InfantryValuesInput.InfantrySize; }
    }
    public Types.InfantryQuality InfantryQuality
    {
        get { return m_InfantryValuesInput.InfantryQuality; }
    }
    /// <summary>
    /// Inherent firepower from the values record. GetMGsLongRangeActive also uses it as every MG's
    /// sort key.
    /// </summary>
    public int nFirePower
    {
        get { return m_InfantryValuesInput.nFirePower; }
    }
    public String sInfantryQuality
    {
        get { return m_InfantryValuesInput.sInfantryQuality; }
    }
    public bool bAssaultFire
    {
        get { return m_InfantryValuesInput.AssaultFire; }
    }
    
    /// <summary>
    /// Only BrokenDesperate steps back to Broken; every other status is left as it is.
    /// </summary>
    public void LoseDesperation()
    {
        if (m_InfantryStatus == Types.InfantryStatus.BrokenDesperate)
        {
            m_InfantryStatus = Types.InfantryStatus.Broken;
        }
    }
    /// <summary>
    /// Sets BrokenDesperate from any status, GoodOrder included, and refreshes the counter.
    /// </summary>
    public void setDesperate()
    {
        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
        m_theCounter.SetStatus("setDesperate");
    }
    /// <summary>
    /// Sets Pinned from any status, then has the counter lose concealment and run SetTiStopped
    /// before the status refresh.
    /// </summary>
    public void setPinned()
    {
        m_InfantryStatus = Types.InfantryStatus.Pinned;
        // Concealment endet
        theCounter.ConcealmentLoss();
        theCounter.SetTiStopped();
        m_theCounter.SetStatus("setPinned");
    }
    /// <summary>
    /// Copies status, wounded and fanatic state from the setup position. An empty leader name keeps
    /// the name already set, for example one drawn in Init.
    /// </summary>
    public void SetUpInfantry(SetupPosition setupPosition)
    {
        m_InfantryStatus = setupPosition.InfantryStatus;
        m_bIsWounded = setupPosition.bIsWounded;
        m_bisFanatic = setupPosition.bIsFanatic;
        if (setupPosition.sLeaderName != "")
        {
            SetLeaderName(setupPosition.sLeaderName);
        }
        
    }


    public Types.InfantryStatus InfantryStatus
    {
        get { return m_InfantryStatus; }
    }
    public bool bIsBrokenDesperate
    {
        get
        {
            if (m_InfantryStatus == Types.InfantryStatus.BrokenDesperate)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Both broken states count. Moral, nMoral, nCCV and nEscort_DRM all branch on this.
    /// </summary>
    public bool bIsBroken_OR_Desperate
    {
        get
        {
            if (m_InfantryStatus == Types.InfantryStatus.BrokenDesperate)
            {
                return true;
            }
            if (m_InfantryStatus == Types.InfantryStatus.Broken)
            {
                return true;
            }
            return false;
        }
    }
    public bool bIsBroken
    {
        get
        {
            if (m_InfantryStatus == Types.InfantryStatus.Broken)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Heroes are not affected. Broken goes to GoodOrder, and any other status, including Pinned,
    /// BrokenDesperate or KIA, becomes Broken.
    /// </summary>
    public void ToggleBroken()
    {
        if (bIsHero) { return; }
        if (m_InfantryStatus == Types.InfantryStatus.Broken)
        {
            m_InfantryStatus = Types.InfantryStatus.GoodOrder;
        }
        else {
            m_InfantryStatus = Types.InfantryStatus.Broken;
        }
    }
    /// <summary>
    /// Flips the fanatic mark; heroes are not affected.
    /// </summary>
    public void ToggleFanatic()
    {
        if (bIsHero) { return;  }
        if (m_bisFanatic)
        {
            m_bisFanatic = false;
        }
        else
        {
            m_bisFanatic = true;
        }
    }
    public bool bIsPinned
    {
        get
        {
            if (m_InfantryStatus == Types.InfantryStatus.Pinned)
            {
                return true;
            }
            return false;
        }
    }
    public bool bisFanatic
    {
        get { return m_bisFanatic; }
    }
    public bool bIsKIAed
    {
        get
        {
            if (m_InfantryStatus == Types.InfantryStatus.KIA)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Changes only the status. The soldiers are left as they are; KillSoldiers also kills and
    /// deactivates them.
    /// </summary>
    public void SetToIsKIAed()
    {
        m_InfantryStatus = Types.InfantryStatus.KIA;
    }
    public bool bIsWounded
    {
        get { return m_bIsWounded; }
    }
    /// <summary>
    /// Starts from the back-side value when the unit is broken and from the front-side value
    /// otherwise, subtracts 1 when wounded, adds 1 when fanatic, and caps the result at 10 with no
    /// lower bound. Example: front 8, wounded and fanatic gives 8; front 10 and fanatic gives 11,
    /// capped to 10.
    /// </summary>
    public int nMoral
    {
        get
        {
            int nRet = 0;
            if (bIsBroken_OR_Desperate)
            {
                nRet = m_InfantryValuesInput.nBackSideMoral;
            }
            else {
                nRet = m_InfantryValuesInput.nFrontSideMoral;
            }
            if (bIsWounded)
            {
                nRet--;
            }
            if (bisFanatic)
            {
                nRet++;
            }
            if (nRet >= 10) { nRet = 10; }
            return nRet;
        }
    }
    /// <summary>
    /// A broken unit gives 0. Otherwise the base is 5 for a squad, 3 for a half-squad or crew and 2
    /// for an SMC, less 1 if inexperienced and 1 if pinned. Example: an inexperienced, pinned
    /// half-squad gives 3 - 1 - 1 = 1.
    /// </summary>
    public int nCCV
    {
        get
        {
            int nRet = 0;
            if (!bIsBroken_OR_Desperate)
            {
                if (bIsSquad)
                {
                    nRet = 5;
                }
                else if (bIsHalfSquad)
                {
                    nRet = 3;
                }
                else if (bIsCrew)
                {
                    nRet = 3;
                }
                else if (bIsSMC)
                {
                    nRet = 2;
                }

                if (bInexperienced)
                {
                    nRet = nRet - 1;
                }
                if (bIsPinned)
                {
                    nRet = nRet - 1;
                }
            }
            return nRet;
        }
    }
    /// <summary>
    /// 2 for a squad and 1 for a half-squad or crew, only while the unit is neither pinned, broken
    /// nor KIA; SMCs and impaired units give 0.
    /// </summary>
    public int nEscort_DRM
    {
        get
        {
            int nRet = 0;
            if (!bIsPinned && !bIsBroken_OR_Desperate && !bIsKIAed)
            {
                if (bIsSquad)
                {
                    nRet = 2;
                }
                if (bIsHalfSquadCrew)
                {
                    nRet = 1;
                }
            }
            return nRet;
        }
    }
    /// <summary>
    /// Builds a log label from size, morale (plus leader DRM for leaders), bracketed status words
    /// and the values key. The rally methods and error logs use it.
    /// </summary>
    public String sDebugName
    {
        get
        {
            String sNameRet = "";
            sNameRet = InfantrySize.ToString();
            if (bIsLeader)
            {
                sNameRet += " (" + nMoral.ToString() + " " + nLeaderDRM.ToString() + ") ";
            }
            else
            {
                sNameRet += " (" + nMoral.ToString() + ") ";
            }

            if (bIsBroken_OR_Desperate || bIsPinned || bIsWounded)
            {
                sNameRet += " (";
                if (bIsBrokenDesperate)
                {
                    sNameRet += "Broken !!";
                }
                if (bIsBroken)
                {
                    sNameRet += "Broken !";
                }
                if (bIsPinned)
                {
                    sNameRet += "Pinned";
                }
                if (bIsWounded)
                {
                    sNameRet += " Wounded";

                }
                sNameRet += ") ";

            }
            sNameRet += m_InfantryValuesInput.sKey;
            return sNameRet;
        }
    }
    /// <summary>
    /// Must run before most properties are read, since many of them use the record without a null
    /// check.
    /// </summary>
    public void SetInfantryValuesInput(InfantryValuesInput iv)
    {
        m_InfantryValuesInput = iv;
    }
    public String sKey
    {
        get { return m_InfantryValuesInput.sKey; }
    }

    private void Start()
    {
        // Makes the visual root active when the component starts.
        root.SetActive(true);
    }
    /// <summary>
    /// Binds the unit to its counter and world and builds its flag. The leader name is chosen
    /// before m_theCounter is assigned, so SetLeaderName cannot reach the counter yet and the
    /// display name is written to c directly. Non-leaders show sInfantryQuality instead.
    /// m_theCounter must be assigned before m_Flag.Init, which reads theCounter.Fraction.
    /// </summary>
    public void Init( Counter c,  World _world, Types.Fraction f, Hex _startGameHex)
    {
        // init soldier
        if (c.bIsLeader)
        {
            m_sLeaderNameInput = getRandomLeaderName(c.m_Nationality);
            SetLeaderName(m_sLeaderNameInput);
            c.sDisplayName = m_sLeaderNameInput;
        }
        else
        {
            c.sDisplayName = sInfantryQuality;
        }
        m_theCounter = c;
        world = _world;
        m_Flag = Instantiate(world.FlagPrefab, transform.position, transform.rotation);
        m_Flag.transform.parent = transform;
        m_Flag.Init(m_theCounter, world, theCounter.Fraction);
        int n = 0;
        foreach (Soldier s in aSoldier)
        {            
            s.Init(n, c, world);
            n++;

            // n is incremented before this line, so soldier indices passed to Soldier.Init start
            // at 0 while avoidance priorities start at 41. Example: three soldiers get indices 0,
            // 1, 2 and priorities 41, 42, 43.
            s.avoidancePriority = 40 + n;
        }
    }

    /// <summary>
    /// Shows hidden soldiers first, turns the ring nodes into anchor hexes, and returns how many
    /// soldiers accepted the path. The flag follows the ring-node list itself. aHexPath is cleared
    /// and refilled on every call.
    /// </summary>
    public int  SetPath(List<RingNode> _aHexNodePath, Types.ActionType actionType, int nCounter, Counter _LeadCounter)
    {
        aHexPath.Clear();
        if (m_bHidden) { ShowSoldiers(); }
        foreach (RingNode r in _aHexNodePath)
        {
            aHexPath.Add(r.AnchorHex);
        }
        int nRet = 0;
        foreach (Soldier s in aSoldier)
        {
            if (s.SetPath(aHexPath, actionType, nCounter, _LeadCounter))
            {
                nRet++;
            }
        }
        m_Flag.SetPath(_aHexNodePath);
        return nRet;
    }
    /// <summary>
    /// This and the four placement methods after it forward to every soldier in aSoldier, killed
    /// ones included. The Warp variants call the soldiers' warp versions.
    /// </summary>
    public void ReorderInHex(Hex h)
    {
        foreach (Soldier s in aSoldier)
        {
            s.ReorderInHex(h);
        }
    }
    public void RallyPosInHex(Hex h)
    {
        foreach (Soldier s in aSoldier)
        {
            s.RallyPos(h);
        }
    } 
    public void ReorderWarpInHex(Hex h)
    {
        foreach (Soldier s in aSoldier)
        {
            s.ReorderWarpInHex(h);
        }
    }
    public void RallyPosWarpInHex(Hex h)
    {
        foreach (Soldier s in aSoldier)
        {
            s.RallyPosWarp(h);
        }
    }
    public void UnsetPosInHex(Hex h)
    {
        foreach (Soldier s in aSoldier)
        {
            s.UnsetPosInHex(h);
        }
    }
    /// <summary>
    /// Number of soldiers currently moving; bMoving instead requires all of them.
    /// </summary>
    public int TestSoldiers()
    {
        int nRet = 0;
        foreach (Soldier s in aSoldier)
        {
            if (s.bMoving)
            {
                nRet++;
            }
        }
        return nRet;
    }
    
    public bool bHidden
    {
        get { return m_bHidden; }        
    }
    /// <summary>
    /// Hides every soldier and the flag and records the hidden state, which SetPath reads to show
    /// them again.
    /// </summary>
    public void HideSoldiers()
    {
        m_bHidden = true;
        foreach (Soldier s in aSoldier)
        {
            s.Hide();
        }
        m_Flag.Hide();
    }
    /// <summary>
    /// Reverses HideSoldiers for every soldier and the flag.
    /// </summary>
    public void ShowSoldiers()
    {
        m_bHidden = false;
        foreach (Soldier s in aSoldier)
        {
            s.Show();
        }
        m_Flag.Show();
    }
    /// <summary>
    /// Builds the fire options against a target type at nRange as OR-ed flags. Tank and
    /// InfantryAndTank targets may add LATW. Infantry targets add MTR, MG and DC from weapons, plus
    /// either Sniper or one inherent range flag for the unit itself. Smoke is tested for every
    /// target type, even Non, and FT for every target except Non. Each weapon group is gated by its
    /// own check first, and bActiveSWsOnly limits weapon flags to active weapons.
    /// </summary>
    public Types.FireInfantry_Combination CanFireAt(int nRange, Types.TargetType targetType, bool bCanSquadFire, bool bActiveSWsOnly, bool bIsInWater)
    {
        Types.FireInfantry_Combination _FireInfantry_Combination = Types.FireInfantry_Combination.Non;

        if (targetType == Types.TargetType.Tank || targetType == Types.TargetType.InfantryAndTank)
        {
            if (bHasSmallWeapons)
            {
                if (bCanFireLATW)
                {
                    GetLATW_FireInfantry_Combination(nRange, ref _FireInfantry_Combination, bActiveSWsOnly);
                }
            }
        }
        if (targetType == Types.TargetType.Infantry || targetType == Types.TargetType.InfantryAndTank)
        {
            if (bHasSmallWeapons)
            {
                if (bCanFireMTR(nRange))
                {
                    GetMTR_FireInfantry_Combination(nRange, ref _FireInfantry_Combination, bActiveSWsOnly);
                }
            }
            if (bHasSmallWeapons)
            {
                if (bCanFireMG)
                {
                    GetMG_FireInfantry_Combination(nRange, ref _FireInfantry_Combination, bActiveSWsOnly);
                }
            }
            if (bHasSmallWeapons)
            {
                if (bCanFireDC)
                {
                    Get_DC_FireInfantry_Combination(targetType, nRange, ref _FireInfantry_Combination, bActiveSWsOnly);
                }
            }
            if (bIsSniper)
            {
                if (bCanFireSniper(nRange))
                {
                    _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.Sniper;
                }
            }
            else if (!bIsSniper && !bIsLeader && bCanSquadFire)
            {
                // Inherent fire needs bCanSquadFire and is never added for leaders or snipers.
                // Example: with nNormalRange 4 and nLongRange 8, range 1 gives Adjacent, 3 gives
                // NormalRange, 6 gives LongRange, and 9 adds nothing.
                if (nRange == 1)
                {
                    _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.Adjacent;
                }
                else if (nRange <= m_InfantryValuesInput.nNormalRange)
                {
                    _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.NormalRange;
                }
                else if (nRange <= m_InfantryValuesInput.nLongRange)
                {
                    _FireInfantry_Combination = _FireInfantry_Combination | Types.FireInfantry_Combination.LongRange;
                }
            }
        }
        #region Smoke
        // Smoke depends only on a firing MTR covering nRange; the water test and the smoke range
        // test happen inside the called method.
        if (bHasSmallWeapons)
        {
            if (bCanFireMTR(nRange))
            {
                GetMTR_Smoke_FireInfantry_Combination(nRange, ref _FireInfantry_Combination, bActiveSWsOnly, bIsInWater);
            }
        }
        #endregion
        // FT is tested for Tank targets too, but the called method adds its flag only when the
        // target includes infantry.
        if (targetType != Types.TargetType.Non)
        {
            if (bHasSmallWeapons)
            {
                if (bCanFireFT)
                {
                    Get_FT_FireInfantry_Combination(targetType, nRange, ref _FireInfantry_Combination, bActiveSWsOnly);
                }
            }
        }
        return _FireInfantry_Combination;
    }
    public int nLongRange
    {
        get {
            return m_InfantryValuesInput.nLongRange;
        }
    }
    public int nNormalRange
    {
        get { return m_InfantryValuesInput.nNormalRange; }
    }
    
    /// <summary>
    /// Takes the display container from the world's active counter; a null container is only
    /// logged.
    /// </summary>
    private void InsertBulletInfo()
    {
       m_DisplayContainer =  world.activeCounter.actualDisplayContainer;
        if (m_DisplayContainer == null) Debug.Log ("pInfantry m_DisplayContainer==null");
        
    }
    /// <summary>
    /// Has the soldiers play a fire action and returns a count. LATW, MTR, smoke, FT and DC actions
    /// are fired only by the first soldier holding the given weapon, and the count is that
    /// soldier's return value. Any other action is inherent or MG fire. MG soldiers whose weapon is
    /// in _aMGs fire with its index there, and each adds 1 to the count. Soldiers without a weapon,
    /// or holding a DC, fire with inherent firepower unless they are leaders.
    /// </summary>
    public int FireAt(Hex h, int nDiceA, int nDiceB, int nRange, Types.ActionType actionType, pSmallWeapon pSmallWeapon, 
        bool bIsFirstFire, ref bool bFireInherentFP, List<pSmallWeapon> _aMGs)
    {
        InsertBulletInfo();
        int nRet = 0;
        
        

        if (actionType == Types.ActionType.Fire_LATW || actionType == Types.ActionType.Fire_LATW_OutDoor)
        {
            foreach (Soldier s in aSoldier)
            {
                if (s.pSmallWeapon == pSmallWeapon)
                {

                    nRet += s.FireSoldierAt(h, nDiceA, nDiceB, actionType, bIsFirstFire, m_DisplayContainer);
                    break;
                }
            }
        }
        else if (actionType == Types.ActionType.Fire_MTR || actionType == Types.ActionType.Fire_Smoke)
        {
            foreach (Soldier s in aSoldier)
            {
                if (s.pSmallWeapon == pSmallWeapon)
                {
                    nRet += s.FireSoldierAt(h, nDiceA, nDiceB, actionType, bIsFirstFire, m_DisplayContainer);
                    break;
                }
            }
        }
        else if (actionType == Types.ActionType.Fire_FT_Infantry || actionType == Types.ActionType.Fire_FT_Vehicle)
        {
            foreach (Soldier s in aSoldier)
            {
                if (s.pSmallWeapon == pSmallWeapon)
                {
                    nRet += s.FireSoldierAt(h, nDiceA, nDiceB, actionType, bIsFirstFire, m_DisplayContainer);
                    break;
                }
            }
        }
        else if (actionType == Types.ActionType.Fire_DC)
        {
            foreach (Soldier s in aSoldier)
            {
                if (s.pSmallWeapon == pSmallWeapon)
                {
                    nRet += s.FireSoldier_DC_At(h, pSmallWeapon, m_DisplayContainer);
                    break;
                }
            }
        }
        else
        {
            int n = 0;
            // bFireInherentFP is set here for non-MG actions within nLongRange and is never
            // cleared in this method, so a true passed in stays true even for Fire_MG or an
            // out-of-range shot.
            if (actionType != Types.ActionType.Fire_MG)
            {
                if (nRange <= nLongRange)
                {
                    bFireInherentFP = true;
                }
            }
            
            foreach (Soldier s in aSoldier)
            {
                
                // DC holders join the inherent group here, since Fire_DC is handled by the
                // separate branch above.
                if (s.pSmallWeapon == null || s.pSmallWeapon.bIsDC)
                {
                    if (!s.bIsLeader)
                    {
                        if (bFireInherentFP)
                        {
                            s.FireSoldierAt(h, nDiceA, nDiceB, actionType, bIsFirstFire, m_DisplayContainer);
                            n++;
                        }
                    }
                    
                }
                else if (s.pSmallWeapon.bIsMG)
                {
                    if (_aMGs != null)
                    {
                        if (_aMGs.Contains(s.pSmallWeapon))
                        {
                            // The index is the MG's position in _aMGs, in the order
                            // Get_MG_FirePower added it.
                            int nIndex = _aMGs.IndexOf(s.pSmallWeapon);
                            nRet++;
                            s.FireSoldierAt(h, nDiceA, nDiceB, actionType, bIsFirstFire, m_DisplayContainer, nIndex);
                            n++;
                        }
                    }
                }
                
            }
            // manch mal haben Crews nur Bazooka etc..
            if (bFireInherentFP)
            {
                // When inherent fire is on but no soldier fired, every soldier fires, leaders and
                // weapon holders included. These calls do not add to the returned count.
                if (n == 0)
                {
                    foreach (Soldier s in aSoldier)
                    {
                        s.FireSoldierAt(h, nDiceA, nDiceB, actionType, bIsFirstFire, m_DisplayContainer);
                    }
                }
            }
        }
        return nRet;
    }
    /// <summary>
    /// Returns the MGs marked bJustFired and clears the mark on each. A second call returns an
    /// empty list until some MG is marked again.
    /// </summary>
    public List<pSmallWeapon> getMGs_JustFired()
    {
        List<pSmallWeapon> aRet = new List<pSmallWeapon>();
        List<pSmallWeapon> aMGs = GetMGs();
        foreach (pSmallWeapon sw in aMGs)
        {
            if (sw.bJustFired)
            {
                aRet.Add(sw);
                sw.bJustFired = false;
            }
        }
        return aRet;
    }
    /// <summary>
    /// Checks the values record: a missing main record is logged as an error, and a missing
    /// battle-hardening or ELR successor is noted with the record's key.
    /// </summary>
    public void Test()
    {
        if (m_InfantryValuesInput == null)
        {
            Debug.LogError("m_InfantryValuesInput == null" + base.name);
            return;
        }
        if (m_InfantryValuesInput.BattleHardening_InfantryValuesInput == null)
        {
            Debug.Log("BattleHardening_InfantryValuesInput == null " + m_InfantryValuesInput.sKey+" "+ m_InfantryValuesInput.bMustGoFanatic);
        }
        if (m_InfantryValuesInput.ELR_InfantryValuesInput == null)
        {
            Debug.Log("ELR_InfantryValuesInput == null " + m_InfantryValuesInput.sKey + " " + m_InfantryValuesInput.bMustDisrupt);
        }
    }
    /// <summary>
    /// Applies one IFT result and one head-of-battle result, in this order: status and values
    /// record, then head-of-battle effects, then per-soldier damage with silent loss of any weapon
    /// a soldier returns, then CVP and bullet info for the active counter. The dice style is fixed
    /// at entry from the size before damage: MMC squads take the crew-style branch, and other MMCs
    /// the normal one. bKed reports whether a squad was reduced to a half-squad.
    /// </summary>
    public void TakeDamage(Types.IFTResult ir, Types.HeadOfBattleResult hr, ref bool bKed, Types.IFT_Source iFT_Source, bool bCriticalHit)
    {
        tempHeadOfBattleResult = hr;
        tempIFTResult = ir;
        bKed = false;
        bool bKiaed = false;
        bool bUseNormalDice = false;
        bool bUseCRewStyleDice = false;
        // This runs before the switch, so a squad reduced to a half-squad below still takes the
        // crew-style branch.
        if (theCounter.bIsMMC)
        {
            if (bIsSquad)
            {
                bUseCRewStyleDice = true;
            }
            else
            {
                bUseNormalDice = true;
            }
        }
        // EnterStatus lets the cases compare with the status before this hit, so a unit already
        // Broken that takes a further result becomes BrokenDesperate.
        Types.InfantryStatus EnterStatus = m_InfantryStatus;
        pSmallWeapon SWtakeDamage;
        switch (ir)
        {
            case Types.IFTResult.NoEffect:
            case Types.IFTResult.Miss:            
            case Types.IFTResult.NotShow:
                {
                    // A broken unit that is fired on again without effect still becomes
                    // BrokenDesperate.
                    if (EnterStatus == Types.InfantryStatus.Broken)
                    {
                        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                    }
                }
                break;  
            case Types.IFTResult.Pins:
                {
                    // Pinned replaces the status, but a unit that entered Broken becomes
                    // BrokenDesperate instead. Example: GoodOrder becomes Pinned; Broken becomes
                    // BrokenDesperate.
                    m_InfantryStatus = Types.InfantryStatus.Pinned;
                    if (EnterStatus == Types.InfantryStatus.Broken)
                    {
                        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                    }
                }
                break;

            case Types.IFTResult.UnBreaks:
                {
                    // UnBreaks restores GoodOrder from any status.
                    m_InfantryStatus = Types.InfantryStatus.GoodOrder;
                }
                break;
            case Types.IFTResult.Breaks:
                {
                    // Breaks goes straight to BrokenDesperate, not to Broken.
                    m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                    theCounter.Un_Ti();
                }
                break;
            case Types.IFTResult.KIAed:
                {
                    // A crew manning a gun is taken off the gun before it is marked KIA.
                    if (theCounter.bIsManningGun)
                    {
                        theCounter.Crew_UnManGun();
                    }
                    bKiaed = true;
                    m_InfantryStatus = Types.InfantryStatus.KIA;
                }
                break;
            case Types.IFTResult.Wounds:
                {
                    // A leader or sniper that entered Broken becomes BrokenDesperate. A hero
                    // returns to GoodOrder unless it entered KIA. Every unit hit by this result
                    // gets the wounded mark, which lowers nMoral by 1.
                    if (bIsLeader || bIsSniper)
                    {
                        if (EnterStatus == Types.InfantryStatus.Broken)
                        {
                            m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                        }
                    }
                    if (bIsHero)
                    {
                        if (EnterStatus != Types.InfantryStatus.KIA)
                        {
                            m_InfantryStatus = Types.InfantryStatus.GoodOrder;
                        }
                    }

                    m_bIsWounded = true;
                    theCounter.Un_Ti();
                }
                break;
            case Types.IFTResult.WoundsBroken:
                {
                    // A leader or sniper not already KIA becomes BrokenDesperate. Other sizes keep
                    // their status and only get the wounded mark.
                    if (bIsLeader || bIsSniper)
                    {
                        if (EnterStatus != Types.InfantryStatus.KIA)
                        {
                            m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                        }

                    }
                    m_bIsWounded = true;
                    theCounter.Un_Ti();
                }
                break;
            case Types.IFTResult.Ked:
                {
                    // A squad is replaced by its half-squad record and keeps its status. Other
                    // non-SMC units are killed. SMCs keep their status and their record.
                    if (bIsSquad)
                    {
                        m_InfantryValuesInput = m_InfantryValuesInput.HalfSquadInfantryValuesInput;
                        bKed = true;
                    }
                    else if (!bIsSMC)
                    {
                        m_InfantryStatus = Types.InfantryStatus.KIA;
                        bKiaed = true;
                    }
                    // This check runs after a possible KIA. A killed unit stays KIA, and a
                    // surviving unit that entered Broken ends up BrokenDesperate.
                    if (!bKiaed && EnterStatus == Types.InfantryStatus.Broken)
                    {
                        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                    }
                    theCounter.Un_Ti();
                }
                break;
            case Types.IFTResult.KedBroken:
                {
                    // A squad becomes a BrokenDesperate half-squad. Any other unit just becomes
                    // BrokenDesperate, and an error is logged unless it is a leader.
                    if (bIsSquad)
                    {
                        m_InfantryValuesInput = m_InfantryValuesInput.HalfSquadInfantryValuesInput;
                        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                        bKed = true;
                    }
                    else
                    {
                        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                        if (!bIsLeader)
                        {
                            Debug.LogError("KedBroken a Halfsquad in TakeDamage " + m_InfantryValuesInput.sKey);
                        }
                    }
                    theCounter.Un_Ti();
                }
                break;
            case Types.IFTResult.KedBrokenELR:
                {
                    // Same size handling as KedBroken, followed by the ELR replacement below.
                    if (bIsSquad)
                    {
                        m_InfantryValuesInput = m_InfantryValuesInput.HalfSquadInfantryValuesInput;
                        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                        bKed = true;
                    }
                    else
                    {
                        m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                        if (!bIsLeader)
                        {
                            Debug.LogError("KedBrokenELR a Halfsquad in TakeDamage " + m_InfantryValuesInput.sKey);
                        }
                    }
                    // Unless bMustDisrupt is set, the record is replaced by its ELR successor. For
                    // a squad, this reads the successor from the half-squad record installed just
                    // above.
                    if (!m_InfantryValuesInput.bMustDisrupt)
                    {
                        if (m_InfantryValuesInput.ELR_InfantryValuesInput == null)
                        {
                            Debug.Log("No ELR_InfantryValuesInput ! " + m_InfantryValuesInput.sKey);
                        }
                        else
                        {
                            String s = m_InfantryValuesInput.sKey;
                            m_InfantryValuesInput = m_InfantryValuesInput.ELR_InfantryValuesInput;
                            s += " KedBrokenELR replace by " + m_InfantryValuesInput.sKey;
                            if (bDebugELR)
                            {
                                Debug.Log(s);
                            }
                        }
                    }
                    theCounter.Un_Ti();
                }
                break;
            case Types.IFTResult.BreaksELR:
                {
                    // Breaks the unit like Breaks, then applies the same ELR replacement; a
                    // missing successor is only logged.
                    m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                    theCounter.Un_Ti();
                    if (!m_InfantryValuesInput.bMustDisrupt)
                    {
                        if (m_InfantryValuesInput.ELR_InfantryValuesInput == null)
                        {
                            Debug.Log("No ELR_InfantryValuesInput ! " + m_InfantryValuesInput.sKey);
                        }
                        else
                        {
                            String s = m_InfantryValuesInput.sKey;
                            m_InfantryValuesInput = m_InfantryValuesInput.ELR_InfantryValuesInput ;
                            s += " BreaksELR replace by " + m_InfantryValuesInput.sKey;
                            if (bDebugELR)
                            {
                                Debug.Log(s);
                            }
                        }
                    }
                }
                break;
            case Types.IFTResult.WoundsBrokenELR:
                {
                    // Breaks and wounds the unit and applies the ELR replacement. A missing
                    // successor is logged as an error here, not as a note.
                    theCounter.Un_Ti();
                    m_InfantryStatus = Types.InfantryStatus.BrokenDesperate;
                    m_bIsWounded = true;
                    if (!m_InfantryValuesInput.bMustDisrupt)
                    {
                        if (m_InfantryValuesInput.ELR_InfantryValuesInput == null)
                        {
                            Debug.LogError("No ELR_InfantryValuesInput ! " + m_InfantryValuesInput.sKey);
                        }
                        else
                        {
                            String s = m_InfantryValuesInput.sKey;
                            m_InfantryValuesInput = m_InfantryValuesInput.ELR_InfantryValuesInput;
                            s += " WoundsBrokenELR replace by " + m_InfantryValuesInput.sKey;
                            if (bDebugELR)
                            {
                                Debug.Log(s);
                            }
                        }
                    }
                }
                break;
        }

        // Hero asks the owning player to create a hero in the current hex. BattleHardening_Hero
        // does that after hardening. Berserk, Surrender and NoEffect change nothing here.
        switch (hr)
        {
            case Types.HeadOfBattleResult.Hero:
                {

                    theCounter.owningPlayer.HeroCreation(theCounter.actualCounterHex, theCounter);
                }
                break;
            case Types.HeadOfBattleResult.BattleHardening_Hero:
                {
                    
                    // Unless bMustGoFanatic is set, the record is replaced by its battle-hardened
                    // version; otherwise the unit becomes fanatic, which adds 1 to nMoral.
                    if (!m_InfantryValuesInput.bMustGoFanatic)
                    {
                        m_InfantryValuesInput = m_InfantryValuesInput.BattleHardening_InfantryValuesInput;
                    }
                    else
                    {
                        m_bisFanatic = true;
                    }
                    theCounter.owningPlayer.HeroCreation(theCounter.actualCounterHex, theCounter);
                }
                break;
            case Types.HeadOfBattleResult.BattleHardening:
                {
                    if (!m_InfantryValuesInput.bMustGoFanatic)
                    {
                        m_InfantryValuesInput = m_InfantryValuesInput.BattleHardening_InfantryValuesInput;
                    }
                    else
                    {
                        m_bisFanatic = true;
                    }
                }
                break;
            case Types.HeadOfBattleResult.NoEffect:
                {
                }
                break;
            case Types.HeadOfBattleResult.Berserk:
                {
                }
                break;
            case Types.HeadOfBattleResult.Surrender:
                {
                }
                break;
        }
        SWtakeDamage = null;
        // Crew-style branch, taken by an SMC or a squad at entry: every soldier gets the same IFT
        // result, and soldiers killed by interdiction are marked for it.
        if (bIsSMC | bUseCRewStyleDice )
        {
            foreach (Soldier s in aSoldier)
            {
                SWtakeDamage = s.TakeDamage(ir, hr);
                DropOneSmallWeaponSilentDestroy(SWtakeDamage);
                if (iFT_Source == Types.IFT_Source.Interdiction)
                {
                    if (s.bKilled)
                    {
                        s.SetInterdictionDeath();
                    }
                }
            }
            
        }
        else if (bUseNormalDice)
        {
            // With bKed set, soldiers numbered 2 and up are killed and the others break. Under
            // interdiction the lower-numbered soldiers are left untouched.
            if (bKed)
            {
                foreach (Soldier s in aSoldier)
                {
                    if (s.nSoldierNumber >= 2)
                    {
                        SWtakeDamage = s.TakeDamage(Types.IFTResult.KIAed, hr);
                        DropOneSmallWeaponSilentDestroy(SWtakeDamage);
                        if (iFT_Source == Types.IFT_Source.Interdiction)
                        {
                            if (s.bKilled)
                            {
                                s.SetInterdictionDeath();
                            }
                        }

                    }
                    else
                    {
                        if (iFT_Source != Types.IFT_Source.Interdiction)
                        {
                            SWtakeDamage = s.TakeDamage(Types.IFTResult.Breaks, hr);
                            DropOneSmallWeaponSilentDestroy(SWtakeDamage);
                        }
                    }
                }
            }
            else
            {
                // Without bKed, every soldier gets the unit's IFT result.
                foreach (Soldier s in aSoldier)
                {
                    SWtakeDamage = s.TakeDamage(ir, hr);
                    DropOneSmallWeaponSilentDestroy(SWtakeDamage);
                }
            }
            
        }

        // CVP is computed only when the unit ends KIA or was reduced, through the counter's own
        // calculation with the four dice and loss flags; otherwise 0 is passed on.
        int nCVP_vom_Kill = 0;
        if (bIsKIAed | bKed)
        {
            nCVP_vom_Kill = theCounter.calc_CVP_Infantry(bUseNormalDice, bUseCRewStyleDice, bKiaed, bKed);   
        }
        // Passes the results, source, critical-hit flag and CVP to the active counter's bullet
        // info.
        world.activeCounter.setBulletInfo_For_Infantry(this, ir, hr, iFT_Source, bCriticalHit, nCVP_vom_Kill);
    }
    /// <summary>
    /// Shows a damage result: a flyer for the main result, the CVP display, a flyer for the
    /// head-of-battle result, soldier animations, and a pending bail-out.
    /// </summary>
    public void AnimateDamage(Types.IFTResult _DR_IFTResult, Types.HeadOfBattleResult _DR_HeadOfBattleResult, int i, 
        Types.IFT_Source _iFT_Source, bool bCriticalHit, int _nCVP)
    {
        int nV = 0;
        // NotShow suppresses only the main flyer; CVP, head-of-battle and animations still run.
        if (_DR_IFTResult != Types.IFTResult.NotShow)
        {
            ResultFlyer Fl = world.CreateResultFlyer(theCounter.actualCounterHex, ref nV);
            
            Fl.bIsFireEffect = true;
            // A unit loaded in a vehicle sends its flyer to the vehicle's flag position rather
            // than its own flag.
            if (theCounter.bIsLoadedInVehicle)
            {
                Fl.FlyToTarget(_DR_IFTResult, bCriticalHit, this, theCounter.TheVehicleLoadedIn.FlagPosition, nV, 0.41f);
            }
            else
            {
                Fl.FlyToTarget(_DR_IFTResult, bCriticalHit, this, m_Flag.transform.position, nV, 0.41f);
            }
        }
        // CVP
        if (_nCVP > 0)
        {
            theCounter.ShowCVPs(_nCVP, false);
        }
        // after main result !        
        if (_DR_HeadOfBattleResult != Types.HeadOfBattleResult.NoEffect)
        {
            // nV is passed by reference to both CreateResultFlyer calls, so the second flyer
            // receives the value as updated by the first call. The head-of-battle flyer always
            // aims at the unit's own flag.
            ResultFlyer Fl = world.CreateResultFlyer(theCounter.actualCounterHex, ref nV);
            Fl.FlyToTarget(_DR_HeadOfBattleResult, bCriticalHit, this, m_Flag.transform.position, nV, 0.61f);
        }
        // Free soldiers always animate. A gun crew animates only when killed or reduced; otherwise
        // the manned gun refreshes its status. A unit loaded in a vehicle does not animate.
        if (!theCounter.bIsManningGun && !theCounter.bIsLoadedInVehicle)
        {
            foreach (Soldier s in aSoldier)
            {
                s.AnimateDamage();
            }
        }
        else if (theCounter.bIsManningGun)
        {
            if (_DR_IFTResult == Types.IFTResult.KIAed || _DR_IFTResult ==Types.IFTResult.Ked)
            {
                foreach (Soldier s in aSoldier)
                {
                    s.AnimateDamage();
                }
            }
            else
            {
                theCounter.theGunManned.SetStatus("AnimateDamage theGunManned");
            }
        }
        // The bail-out request is consumed before it is checked, so it fires at most once even
        // when the unit is not loaded or the vehicle has no riders.
        if (m_bMustBailOut)
        {
            m_bMustBailOut = false;
            if (theCounter.bIsLoaded)
            {
                if (theCounter.TheVehicleLoadedIn.bHasLoadedRiders)
                {
                    theCounter.TheVehicleLoadedIn.BailOut(theCounter);
                }
            }
        }
        m_theCounter.SetStatus("DR AnimateDamage");
    }
    private bool m_bMustBailOut;
    /// <summary>
    /// Set elsewhere to request a bail-out, which AnimateDamage then carries out.
    /// </summary>
    public bool bMustBailOut
    {
        get { return m_bMustBailOut; }
        set { m_bMustBailOut = value; }
    }
    #region not used
    public void not_used_AnimateDamage(Types.IFTResult DR_IFTResult, Types.HeadOfBattleResult DR_HeadOfBattleResult)
    {
        
    }
    public void not_used_AnimateDamage()
    {
    }
    #endregion
    /// <summary>
    /// Returns true only if the unit was pinned and is now in GoodOrder.
    /// </summary>
    public bool UnPin()
    {
        if(m_InfantryStatus == Types.InfantryStatus.Pinned)
        {
            m_InfantryStatus = Types.InfantryStatus.GoodOrder;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Limits rally attempts to one per round. StartRally clears it. SelfRally refuses a second
    /// try, while RallyByLeader only logs and rolls again.
    /// </summary>
    private bool bHasTriedRally = false;
    public void StartRally()
    {
        bHasTriedRally = false;
    }
    /// <summary>
    /// Rolls 2d6 against nMoral. The sum of dice, rally DRM and a penalty of 4 for BrokenDesperate
    /// must not exceed nMoral, and an MMC also rallies on a roll of 2. Example: nMoral 7, DRM -1
    /// and BrokenDesperate with a roll of 4 gives 4 + 4 - 1 = 7, which rallies. A flyer shows the
    /// outcome, n counts attempts for flyer placement, and sDebug collects one line per attempt.
    /// </summary>
    public bool SelfRally(ref int nDice, ref int n, ref string sDebug)
    {
        if (bHasTriedRally)
        {
            Debug.Log("bDebugHasTriedRally");
            return false;
        }
        bHasTriedRally = true;
        Counter LeaderConcealed = null;
       // GetRallyDRM is asked with true here and with false in RallyByLeader; the concealed leader
       // it returns is not used in this method.
       int nDRM = m_theCounter.actualCounterHex.GetRallyDRM(m_theCounter.Fraction,true, ref LeaderConcealed);
        nDice = myFunctions.Functions.Dice2x6();
        Types.RallyType r = Types.RallyType.Undefinde;
        int nBrokenDesperate = 0;
        if (bIsBrokenDesperate) { nBrokenDesperate = 4; }
        
        // The roll of 2 for MMCs succeeds whatever the modifiers are.
        if ((nDice + nBrokenDesperate + nDRM <= nMoral) || (m_theCounter.bIsMMC && nDice == 2))
        {
            n = n + 1;
            r = Types.RallyType.Rallied;
            Rally();
            Vector3 v = theCounter.actualCounterHex.getRandomFlatPoint();
            world.CreateResultFlyer(v).FlyToTarget(r, null, theCounter, v, n);
            sDebug = sDebug + r + theCounter.sDebugName +System.Environment.NewLine;

            return true;
        }
        n = n + 1;
        r = Types.RallyType.Failed;
        Vector3 VF = theCounter.actualCounterHex.getRandomFlatPoint();
        world.CreateResultFlyer(VF).FlyToTarget(r, null, theCounter, VF, n);
        sDebug = sDebug + r + theCounter.sDebugName + System.Environment.NewLine;

        return false;
    }
    /// <summary>
    /// Same roll as SelfRally with the leader-based DRM, but with no automatic success on 2. A
    /// concealed leader taking part loses concealment whether the rally succeeds or fails. The
    /// result shown depends on whether a leader was found: RalliedByLeader or SelfRally on success,
    /// FailedByLeader or Failed on failure.
    /// </summary>
    public bool RallyByLeader(ref int _n, ref string sDebug)
    {
        if (bHasTriedRally)
        {
            Debug.LogError("bDebugHasTriedRally");
        }
        
        bHasTriedRally = true;
        Types.RallyType r = Types.RallyType.Undefinde;
        Counter LeaderConcealed = null;
        int nDRM = m_theCounter.actualCounterHex.GetRallyDRM(m_theCounter.Fraction, false, ref LeaderConcealed);
        if (LeaderConcealed != null)
        {
            LeaderConcealed.ConcealmentLoss();
        }        
        int nDice = myFunctions.Functions.Dice2x6();

        int nBrokenDesperate = 0;
        if (bIsBrokenDesperate) { nBrokenDesperate = 4; }

        int nV = 0; // sonst geht es übereinander. warum??
        if ((nDice + nBrokenDesperate + nDRM <= nMoral))
        {
            _n = _n + 1;
            Rally();
            ResultFlyer r0 = world.CreateResultFlyer(theCounter.actualCounterHex, ref nV);
            if (LeaderConcealed!= null)
            {
                r = Types.RallyType.RalliedByLeader;
            }
            else
            {
                r = Types.RallyType.SelfRally;
            }
            r0.FlyToTarget(r, LeaderConcealed, theCounter, theCounter.actualCounterHex.getRandomFlatPoint(), nV);
            sDebug = sDebug + r + theCounter.sDebugName + System.Environment.NewLine;
            return true;
        }
        _n = _n + 1;
        ResultFlyer r1 = world.CreateResultFlyer(theCounter.actualCounterHex, ref nV);
        r = Types.RallyType.FailedByLeader;
        if (LeaderConcealed != null)
        {
            r = Types.RallyType.FailedByLeader;
        }
        else
        {
            r = Types.RallyType.Failed;
        }
        r1.FlyToTarget(r, LeaderConcealed, theCounter, theCounter.actualCounterHex.getRandomFlatPoint(), nV);
        sDebug = sDebug + r + theCounter.sDebugName + System.Environment.NewLine;
        return false;
    }
    /// <summary>
    /// Sets GoodOrder from any status, Pinned included, and lets every soldier play its rally.
    /// </summary>
    private void Rally()
    {
        m_InfantryStatus = Types.InfantryStatus.GoodOrder;
        foreach (Soldier s in aSoldier)
        {
            s.Rally();
        }
    }
    /// <summary>
    /// Marks the unit KIA, kills every soldier and deactivates their game objects; the weapons in
    /// the slots stay.
    /// </summary>
    public void KillSoldiers()
    {

        m_InfantryStatus = Types.InfantryStatus.KIA;
        foreach (Soldier s in aSoldier)
        {
            s.KillSoldier();
            s.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Forwards a status refresh to the flag; the string names the caller.
    /// </summary>
    public void SetStatusInfantry(String sSource)
    {
        m_Flag.SetStatus(sSource);
    }
    /// <summary>
    /// CVP for losing this unit: 2 for a squad, crew or sniper, 1 for a half-squad, 0 for a hero,
    /// and 1 for a leader plus the size of a negative leader DRM. Example: a leader with DRM -2
    /// gives 1 + 2 = 3; a leader with DRM +1 gives 1.
    /// </summary>
    public int calc_CVP_Infantry()
    {
        //CVP
        int nRet = 0;
        if (bIsSquad)
        {
            nRet = 2;
        }
        else if (bIsCrew)
        {
            nRet = 2;
        }
        else if (bIsHalfSquad)
        {
            nRet = 1;
        }
        else if (bIsHero)
        {
            nRet = 0;
        }
        else if (bIsSniper)
        {
            nRet = 2;
        }
        else if (bIsLeader)
        {
            nRet = 1;
            if(nLeaderDRM < 0)
            {
                nRet += nLeaderDRM * -1;
            }
        }
        return nRet;
    }
}
