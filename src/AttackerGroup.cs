/*
 * Holds one attacking group of infantry made from an MMC and an SMC, added through Add_MMC and
 * Add_SMC, and works out the group's combat value and modifier. Calc_Values must run before the
 * groups are sorted, because it sets nCompare, which CompareTo uses to order groups from highest
 * to lowest. The status properties read the member counters each time they are asked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackerGroup : IComparable<AttackerGroup>
{
    [HideInInspector] public int nCompare;
    [HideInInspector] public int nOrder;
    public bool bHasAttacked;
    /// <summary>
    /// The operands are swapped, so List.Sort puts the group with the highest nCompare first.
    /// </summary>
    public int CompareTo(AttackerGroup that)
    {
        return that.nCompare.CompareTo(this.nCompare);
    }

    public Counter MMC;
    public Counter SMC;
    public List<Counter> aInfantry = new List<Counter>();

    private int m_nCCV;
    public int nCCV { get { return m_nCCV; } }

    private int m_nDRM;
    public int nDRM { get { return m_nDRM; } }

    private int m_nLeaderDRM;
    public int nLeaderDRM { get { return m_nLeaderDRM; } }

    private int m_nHeroDRM;
    public int nHeroDRM { get { return m_nHeroDRM; } }

    /// <summary>
    /// Taken from the first counter added, so the group must hold at least one counter before this
    /// is read.
    /// </summary>
    public Types.Fraction Fraction
    {
        get
        {
            return aInfantry[0].Fraction;
        }
    }

    public void Add_MMC(Counter _MMC)
    {
        MMC = _MMC;
        aInfantry.Add(MMC);
    }
    public void Add_SMC(Counter _SMC)
    {
        SMC = _SMC;
        aInfantry.Add(SMC);
    }

    /// <summary>
    /// An MMC with positive CCV gives its own CCV, plus 1 and the SMC's leader DRM when an SMC with
    /// positive CCV joins it; an SMC alone gives only its CCV. A hero SMC subtracts 1 more.
    /// nCompare is CCV minus DRM, so a lower DRM ranks higher: MMC CCV 4 with a hero SMC of leader
    /// DRM -1 gives CCV 5, DRM -2 and nCompare 7.
    /// </summary>
    public int Calc_Values()
    {
        m_nCCV = 0;
        nCompare = 0;
        m_nDRM = 0;

        if (MMC != null && MMC.pInfantry.nCCV > 0)
        {
            m_nCCV += MMC.pInfantry.nCCV;
            if (SMC != null && SMC.pInfantry.nCCV > 0)
            {
                m_nCCV += 1;
                m_nDRM += SMC.nLeaderDRM;      // Bonus DRM aus Variante Leader + MMC  / Squad Bonus Chart
                m_nLeaderDRM = SMC.nLeaderDRM;
            }
        }
        else if (SMC != null && SMC.pInfantry.nCCV > 0)
        {
            m_nCCV += SMC.pInfantry.nCCV;
        }
        else
        {
            // Reached when neither counter has a positive CCV, in which case CCV, DRM and nCompare
            // stay 0.
            Debug.LogError(" Empty AttackerGroup");
        }

        if (SMC != null && SMC.pInfantry.nCCV > 0 && SMC.bIsHero)
        {
            m_nDRM -= 1;
            m_nHeroDRM = -1;
        }

        nCompare = m_nCCV + m_nDRM * -1;
        return m_nCCV;
    }

    /// <summary>
    /// True while the group has not attacked and at least one member is neither broken or desperate
    /// nor KIA.
    /// </summary>
    public bool bCanAttack
    {
        get
        {
            if (bHasAttacked) { return false; }

            foreach (Counter c in aInfantry)
            {
                if (c.pInfantry.bIsBroken_OR_Desperate == false && c.bIsKIAed == false)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// True only when every member is KIA, so an empty group counts as killed.
    /// </summary>
    public bool bKilled
    {
        get
        {
            foreach (Counter c in aInfantry)
            {
                if (c.bIsKIAed == false)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void Attack()
    {
        bHasAttacked = true;
    }

    public bool bConcealed()
    {
        foreach (Counter c in aInfantry)
        {
            if (c.bConcealed)
            {
                return true;
            }
        }
        return false;
    }

    public void DebugGroup()
    {
        string s = "AttackerGroup " + nOrder.ToString() + Environment.NewLine;
        if (MMC != null)
        {
            s += "MMC " + MMC.pInfantry.sKey +" " + MMC.pInfantry.nCCV.ToString() + Environment.NewLine;
        }
        if (SMC != null)
        {
            s += "SMC " + SMC.pInfantry.sKey + " " + SMC.pInfantry.nCCV.ToString() + Environment.NewLine;
        }
        s += "CCV " + m_nCCV.ToString() + " DRM " + m_nDRM.ToString();
        Debug.Log(s);
    }

}
