using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One fire-result table (RES Calc_immune, Calc_not_immune_inexperienced,
/// Calc_not_immune_not_inexperienced): each line a CalcResult, grouped into one ResultChunk per
/// theIFT firepower column. Asked for a target counter and its stack's leader, it looks up the
/// row of the column's firepower, the DRM and the target's state. The leader's DRM is folded into
/// the morale (a -1 leader checks like one more morale), and DRM and morale are held inside the
/// range the table has, as ResultChunk holds FP and DRM at their top.
/// </summary>
public class ResultReader
{
    readonly string m_sResourceName;
    readonly Dictionary<int, ResultChunk> m_dChunks = new Dictionary<int, ResultChunk>();
    bool m_bDebug;
    int m_nMinDRM, m_nMaxDRM, m_nMinMoral, m_nMaxMoral;

    public Types.FormatResultLineType FormatResultLineType = Types.FormatResultLineType.Short;

    public ResultReader(string sResourceName)
    {
        m_sResourceName = sResourceName;
    }

    public void ReadResource()
    {
        TextAsset ta = Resources.Load<TextAsset>(m_sResourceName);
        if (ta == null)
        {
            Debug.LogWarning("Result table not found: " + m_sResourceName);
            return;
        }
        ReadLines(ta.text.Split('\n'));
    }

    /// <summary>
    /// Parses the table lines (CR and blank lines ignored) into the chunks.
    /// </summary>
    public void ReadLines(IEnumerable<string> aLines)
    {
        m_dChunks.Clear();
        m_nMinDRM = m_nMinMoral = int.MaxValue;
        m_nMaxDRM = m_nMaxMoral = int.MinValue;
        foreach (string sRaw in aLines)
        {
            string s = sRaw.Replace("\r", "").Trim();
            if (s == "") continue;
            CalcResult r = new CalcResult(s);
            ResultChunk chunk;
            if (!m_dChunks.TryGetValue(r.nFP_Chunk, out chunk))
            {
                chunk = new ResultChunk(r.nFP_Chunk);
                chunk.SetDebugResultChunk(m_bDebug);
                m_dChunks.Add(r.nFP_Chunk, chunk);
            }
            chunk.Add(r);
            m_nMinDRM = Mathf.Min(m_nMinDRM, r.nDRM);
            m_nMaxDRM = Mathf.Max(m_nMaxDRM, r.nDRM);
            m_nMinMoral = Mathf.Min(m_nMinMoral, r.nMoral);
            m_nMaxMoral = Mathf.Max(m_nMaxMoral, r.nMoral);
        }
    }

    public void SetDebugResultChunk(bool bOn)
    {
        m_bDebug = bOn;
        foreach (ResultChunk chunk in m_dChunks.Values)
        {
            chunk.SetDebugResultChunk(bOn);
        }
    }

    /// <summary>
    /// The row for fFP, nDRM and morale nMoral of a target; null below 1 FP or when the table has
    /// no chunk for the column (ResultChunk logs rows it lacks).
    /// </summary>
    CalcResult AskRow(float fFP, int nDRM, bool bIsSMC, bool bIsHero, int nMoral, bool bIsBroken)
    {
        if (fFP < 1 || m_dChunks.Count == 0) return null;
        ResultChunk chunk;
        if (!m_dChunks.TryGetValue(theTable.getFirePowerColumn(fFP), out chunk)) return null;
        nDRM = Mathf.Clamp(nDRM, m_nMinDRM, m_nMaxDRM);
        nMoral = Mathf.Clamp(nMoral, m_nMinMoral, m_nMaxMoral);
        return chunk.AskResult(theTable.fColumnFirePower(fFP), nDRM, bIsSMC, bIsHero, 0, 0, nMoral, bIsBroken, false);
    }

    CalcResult AskRow(float fFP, int nDRM, Counter c, Counter cLeader)
    {
        if (c == null || !c.bIsInfantry) return null;
        int nLeaderDRM = 0;
        if (cLeader != null && cLeader != c && !c.bIsLeader)
        {
            nLeaderDRM = theTable.GetLeaderDRM(cLeader, null);
        }
        return AskRow(fFP, nDRM, c.bIsSMC, c.bIsHero, c.pInfantry.nMoral - nLeaderDRM, c.pInfantry.bIsBroken_OR_Desperate);
    }

    static float fChance(CalcResult r, Counter c)
    {
        return r.fGetAllPercent(c.pInfantry.bIsPinned, c.pInfantry.bIsBroken_OR_Desperate, c.pInfantry.bIsWounded, c.pInfantry.bIsHalfSquadCrew);
    }

    /// <summary>
    /// Chance that fire of fFP at nDRM changes c: results it already has (pinned, broken) do not
    /// count, and a half squad or crew counts its reduction as eliminated.
    /// </summary>
    public float Ask(float fFP, int nDRM, Counter c, Counter cLeader)
    {
        CalcResult r = AskRow(fFP, nDRM, c, cLeader);
        return r == null ? 0 : fChance(r, c);
    }

    /// <summary>
    /// The result line for c: its chance, then by FormatResultLineType the likeliest result
    /// (Short) or every result (Long); VeryShort and area fire show the chance only. Results the
    /// target already has are left out when bSomeNotGoodOrder.
    /// </summary>
    public string Ask(float fFP, int nDRM, Counter c, Counter cLeader, bool bSomeNotGoodOrder, bool bArea)
    {
        CalcResult r = AskRow(fFP, nDRM, c, cLeader);
        if (r == null) return theTable.PercentToString(0);
        bool bPin = bSomeNotGoodOrder && c.pInfantry.bIsPinned;
        bool bBroken = bSomeNotGoodOrder && c.pInfantry.bIsBroken_OR_Desperate;
        bool bHalf = c.pInfantry.bIsHalfSquadCrew;
        string s = theTable.PercentToString(r.fGetAllPercent(bPin, bBroken, false, bHalf));
        if (bArea || FormatResultLineType == Types.FormatResultLineType.VeryShort) return s;
        if (FormatResultLineType == Types.FormatResultLineType.Long) return s + r.sResultLine();
        Types.AimingDialogResutlType[] aTypes = { Types.AimingDialogResutlType.KIA, Types.AimingDialogResutlType.Halfsquaded, Types.AimingDialogResutlType.Broken_Desperate, Types.AimingDialogResutlType.Pin, Types.AimingDialogResutlType.Wounded };
        string[] aNames = { "KIA", "K", "B", "P", "W" };
        for (int i = 0; i < aTypes.Length; i++)
        {
            if (r.bIsBiggest(aTypes[i], bPin, bBroken, false, bHalf)) return s + aNames[i] + " ";
        }
        return s;
    }

    /// <summary>
    /// Chance of a good order MMC of morale nMoral without leader to be broken, reduced or
    /// eliminated.
    /// </summary>
    public float AllNotPinPercent(float fFP, int nDRM, int nMoral)
    {
        CalcResult r = AskRow(fFP, nDRM, false, false, nMoral, false);
        return r == null ? 0 : r.fAllNotPinPercent;
    }
}
