/*
 * Groups one side's Cluster objects into a battle and, for CPU battles, decides whether to attack
 * or defend. AddCluster links each cluster back to the battle. GetSituation then recomputes the
 * centre hex, the VictoryLocations reachable from the clusters' centre hexes and their MP counts,
 * and sets bDefendingStrategy. For attacking CPU battles it calls GetEnemies, which reads each
 * cluster's closestEnemyCluster and that cluster's Battle, so enemy battles and closest-enemy data
 * must already exist. It then compares strengths and reads the enemy battles' nMPsToOwnVPL, which
 * hold whatever their own last GetSituation left there.
 */
using System;
using System.Collections.Generic;
using Types;
using static myFunctions.Functions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using System.Xml.Schema;
using System.Security.Cryptography;
using vector3 = UnityEngine.Vector3;
public class Battle
{
    private World world;
    /// <summary>
    /// VictoryLocation list taken from world.flagSymbols at construction; GetSituation tests each
    /// entry against each cluster.
    /// </summary>
    private List<VictoryLocation> m_aVictoryLocation;
    private int m_nID;
    private bool m_bCPU;
    /// <summary>
    /// Set by GetSituation, where true means defend; Cluster.First_Analyse_FrontType reads it to
    /// choose its FrontType.
    /// </summary>
    public bool bDefendingStrategy;
    /// <summary>
    /// Largest MP count recorded by GetSituation from any cluster centre to a reachable
    /// VictoryLocation not of this battle's fraction; starts at 0.
    /// </summary>
    private int m_nMPsToEnemyVPL;
    private Hex m_CenterHex;
    /// <summary>
    /// Enemy total of nBaseValue over infantry counters not in melee and with
    /// bIsBroken_OR_Desperate_OR_StunShock false, filled by GetEnemies.
    /// </summary>
    private int m_nEnemyUnBrokenBPV;
    /// <summary>
    /// Same kind of total for this battle's own hunters, over all fronts.
    /// </summary>
    private int m_nOwnUnBrokenBPV;
    /// <summary>
    /// Own total limited to fronts whose sector is or borders a closest enemy sector;
    /// ReadyToAssault compares it with the enemy total.
    /// </summary>
    private int m_nOwnUnBrokenInAdjacentToEnemySectorsBPV;
    public int nID
    {
        get
        {
            return m_nID;
        }
    }
    public bool bCPU
    {
        get
        {
            return m_bCPU;
        }
    }

    public int nMPsToOwnVPL
    {
        get
        {
            return m_nMPsToOwnVPL;
        }
    }

    public int nMPsToEnemyVPL
    {
        get
        {
            return m_nMPsToEnemyVPL;
        }
    }
    public Hex CenterHex
    {
        get
        {
            return m_CenterHex;
        }
    }
    /// <summary>
    /// Clusters of this battle; add them through AddCluster so each cluster's Battle back-reference
    /// is set.
    /// </summary>
    public List<Cluster> m_aCluster = new List<Cluster>();
    /// <summary>
    /// VictoryLocations reachable from at least one cluster in the last GetSituation; rebuilt there
    /// and listed by sShortName.
    /// </summary>
    private List<VictoryLocation> m_aThisBattle_VictoryLocation = new List<VictoryLocation>();
    private Fraction m_Fraction = Fraction.Undefined;
    private Fraction m_EnemyFraction = Fraction.Undefined;
    /// <summary>
    /// Largest MP count to an own-fraction VictoryLocation; -1 until GetSituation records one, and
    /// int.MaxValue once a cluster sits in a qualifying Allamo sector.
    /// </summary>
    private int m_nMPsToOwnVPL = -1;
    /// <summary>
    /// These three lists are rebuilt by GetEnemies from the clusters' closest enemy clusters,
    /// without duplicates.
    /// </summary>
    private List<Sector> aClosestEnemySectors = new List<Sector>();
    private List<Battle> aClosestEnemyBattles = new List<Battle>();
    private List<Counter> aEnemyCounter = new List<Counter>();
    /// <summary>
    /// The ID is the number of battles already in _battles, so it matches this battle's index if
    /// the caller appends it next. For a CPU battle the own fraction is getCPUPlayerEnemyFraction
    /// and the enemy is the human fraction; for a human battle the two are swapped.
    /// </summary>
    public Battle(World _world, List<Battle> _battles, bool _bCPU)
    {
        m_bCPU = _bCPU;
        m_nID = _battles.Count;
        world = _world;
        m_aVictoryLocation = world.flagSymbols.aVictoryLocation;
        if (m_bCPU == true)
        {
            // i am the CPU
            m_EnemyFraction = world.getHumanPlayerFraction();
            m_Fraction = world.getCPUPlayerEnemyFraction();
        }
        else
        {
            m_EnemyFraction = world.getCPUPlayerEnemyFraction();
            m_Fraction = world.getHumanPlayerFraction();
        }
    }


    public bool bHasCluster(Cluster c)
    {
        return m_aCluster.Contains(c);
    }
    /// <summary>
    /// Ignores a cluster already here or already tied to any battle, so a cluster joins at most one
    /// battle through this method; the back-reference is set before the cluster is stored.
    /// </summary>
    public void AddCluster(Cluster c)
    {
        if (m_aCluster.Contains(c) || c.Battle != null)
            return;
        c.SetBattle(this);
        m_aCluster.Add(c);
    }
    /// <summary>
    /// Multi-line debug text: centre hex, side, strategy, ID and one line per cluster sName.
    /// </summary>
    public string sName
    {
        get
        {
            string s = "";
            if (m_CenterHex != null)
                s = m_CenterHex.sName + " ";
            if (m_bCPU)
                s += "CPU ";
            else
                s += "Human ";
            if (bDefendingStrategy)
                s += "Battel (" + m_nID.ToString() + ") Defending Clusters: " + m_aCluster.Count.ToString() + Environment.NewLine;
            else
                s += "Battel (" + m_nID.ToString() + ") Attacking Clusters: " + m_aCluster.Count.ToString() + Environment.NewLine;
            foreach (Cluster c in m_aCluster)
            {
                s += c.sName + Environment.NewLine;
            }
            return s;
        }
    }
    /// <summary>
    /// CPU battles also show the strategy word and each reachable VictoryLocation, or NO VPL when
    /// none was found.
    /// </summary>
    public string sShortName
    {
        get
        {
            string s = "";
            if (m_CenterHex != null)
                s = m_CenterHex.sName + " ";
            if (m_bCPU)
            {
                s += "CPU ";
                if (bDefendingStrategy)
                    s += "Defending";
                else
                    s += "Attacking";
            }
            else
                s += "Human ";
            if (bDefendingStrategy)
                s += "Battel (" + m_nID.ToString() + ") Defending Clusters: " + m_aCluster.Count.ToString() + Environment.NewLine;
            else
                s += "Battel (" + m_nID.ToString() + ") Attacking Clusters: " + m_aCluster.Count.ToString() + Environment.NewLine;
            if (bCPU == true)
            {
                if (m_aThisBattle_VictoryLocation.Count > 0)
                {
                    foreach (VictoryLocation vpl in m_aThisBattle_VictoryLocation)
                    {
                        s += " VPL " + vpl.sDebugName + Environment.NewLine;
                    }
                }
                else
                {
                    s += "NO VPL !!" + Environment.NewLine;
                }
            }
            foreach (Cluster c in m_aCluster)
            {
                s += c.sShortName + Environment.NewLine;
            }
            return s;
        }
    }

    /// <summary>
    /// Once set, blocks further updates of m_nMPsToOwnVPL in GetSituation and stops enemy battles
    /// from switching to defence against this battle.
    /// </summary>
    private bool bIsHumanAlamo = false;
    /// <summary>
    /// Run after the clusters are added and, for CPU battles, after the clusters' closest enemy
    /// clusters are found, since GetEnemies reads them.
    /// </summary>
    public void GetSituation()
    {
        // Null when there are no clusters.
        m_CenterHex = GetCenterHex(m_aCluster);
        m_aThisBattle_VictoryLocation.Clear();
        foreach (VictoryLocation vl in m_aVictoryLocation)
        {
            foreach (Cluster c in m_aCluster)
            {
                // Values below 0 are skipped entirely, so such a location neither counts toward
                // the MP maxima nor joins this battle's list.
                int nMPs = c.CenterHex.nGetMPs_to_this_VPL(vl);
                if (nMPs > -1)
                {
                    if (vl.Fraction == m_Fraction)
                    {
                        if (bIsHumanAlamo == false)
                        {
                            // Keeps the largest own-VPL MP count across clusters, e.g. 40 then 25
                            // leaves 40.
                            if (m_nMPsToOwnVPL < nMPs)
                            {
                                m_nMPsToOwnVPL = nMPs;
                            }
                        }
                        // A human cluster in a bIsAllamo sector, or any cluster in a
                        // bIsAllamoBorder sector, pins the value at int.MaxValue; the flag stops
                        // the test above from changing it later.
                        if ((bCPU == false && c.CenterHex.Sector.bIsAllamo == true )
                            || c.CenterHex.Sector.bIsAllamoBorder)
                        {
                            m_nMPsToOwnVPL = int.MaxValue;
                            bIsHumanAlamo = true;
                        }
                    }
                    else
                    {
                        // Keeps the largest MP count to any VictoryLocation not of this fraction.
                        if (m_nMPsToEnemyVPL < nMPs)
                        {
                            m_nMPsToEnemyVPL = nMPs;
                        }
                    }
                    if (m_aThisBattle_VictoryLocation.Contains(vl) == false)
                    {
                        m_aThisBattle_VictoryLocation.Add(vl);
                    }
                }
            }
        }
        // No reachable VictoryLocation means defend. Otherwise the last own or enemy location in
        // list order decides: [own, enemy] gives attack, [enemy, own] gives defence, and a
        // location of neither fraction changes nothing.
        bDefendingStrategy = false;
        if (m_aThisBattle_VictoryLocation.Count == 0)
        {
            bDefendingStrategy = true;
            if (bCPU == true)
            {
                if (world.bIsMe)
                    Debug.Log("No VPL");
            }
        }
        else
        {
            foreach (VictoryLocation vl in m_aThisBattle_VictoryLocation)
            {
                if (vl.Fraction == m_Fraction)
                {
                    bDefendingStrategy = true;
                }
                if (vl.Fraction == m_EnemyFraction)
                {
                    bDefendingStrategy = false;
                }
            }
        }
        if (bCPU == true)
        {
            if (bDefendingStrategy == false)
            {
                GetEnemies();
                // Own totals are reset here and recomputed from the current fronts after
                // GetEnemies has rebuilt the enemy sectors they are tested against.
                m_nOwnUnBrokenBPV = 0;
                m_nOwnUnBrokenInAdjacentToEnemySectorsBPV = 0;

                foreach (Cluster c in m_aCluster)
                {
                    foreach (Front f in c.aFronts)
                    {
                        bool bAdjacentToEnemy = false;
                        foreach (Sector s in aClosestEnemySectors)
                        {
                            if (s.bIsOrIsAdjacent(f.Sector))
                            {
                                bAdjacentToEnemy = true;
                            }
                        }
                        // A qualifying hunter always adds to the own total, and also to the
                        // adjacent total when its front's sector is or borders any closest enemy
                        // sector.
                        foreach (Hunter ho in f.aHunter)
                        {
                            if (ho.bIsInfantry && ho.bIsInMelee == false && ho.theCounter.bIsBroken_OR_Desperate_OR_StunShock == false)
                            {
                                m_nOwnUnBrokenBPV += ho.theCounter.nBaseValue;
                                if (bAdjacentToEnemy == true)
                                {
                                    m_nOwnUnBrokenInAdjacentToEnemySectorsBPV += ho.theCounter.nBaseValue;
                                }
                            }
                        }
                    }
                }
                if (world.bIsMe)
                    ReadyToAssault();
            }
            if (bDefendingStrategy == false)
            {
                // An attacking CPU battle switches to defence when its enemy-VPL MP count is under
                // 130 and above an enemy battle's own-VPL count, unless that battle's
                // bIsHumanAlamo is set; e.g. 100 against 80 defends, 100 against 120 keeps
                // attacking. An enemy battle that has not yet recorded a value still reports -1,
                // which any count from 0 to 129 exceeds.
                foreach (Battle b in aClosestEnemyBattles)
                {
                    if(m_nMPsToEnemyVPL < 130
                        && m_nMPsToEnemyVPL > b.nMPsToOwnVPL
                        && !b.bIsHumanAlamo)
                    {
                        bDefendingStrategy = true;
                    }
                    // 130 magic number
                }
            }
        }
    }
    /// <summary>
    /// For each own cluster whose closest enemy cluster belongs to a battle, that battle is added
    /// once, and all its fronts' sectors and aPlayerCounter entries are collected without
    /// duplicates. Clusters with no closest enemy, or whose enemy has no battle, add nothing,
    /// leaving the enemy total at 0 if none qualify.
    /// </summary>
    private void GetEnemies()
    {
        m_nEnemyUnBrokenBPV = 0;
        aClosestEnemyBattles.Clear();
        aClosestEnemySectors.Clear();
        aEnemyCounter.Clear();
        foreach (Cluster di in m_aCluster)
        {
            if (di.closestEnemyCluster != null && di.closestEnemyCluster.Battle != null)
            {
                Battle b = di.closestEnemyCluster.Battle;
                {
                    if (aClosestEnemyBattles.Contains(b) == false)
                    {
                        aClosestEnemyBattles.Add(b);
                        foreach (Cluster c in b.m_aCluster)
                        {
                            foreach (Front f in c.aFronts)
                            {
                                if (aClosestEnemySectors.Contains(f.Sector) == false)
                                {
                                    aClosestEnemySectors.Add(f.Sector);
                                }
                                foreach (Counter en in f.aPlayerCounter)
                                {
                                    if (aEnemyCounter.Contains(en) == false)
                                    {
                                        aEnemyCounter.Add(en);
                                        // Counted only on first sight, so a counter listed by two
                                        // fronts adds its nBaseValue once.
                                        if (en.bIsInfantry && en.bIsInMelee == false && en.bIsBroken_OR_Desperate_OR_StunShock == false)
                                        {
                                            m_nEnemyUnBrokenBPV += en.nBaseValue;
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

    /// <summary>
    /// Debug text: enemy counter count, this battle's short name, then each closest enemy battle's
    /// short name.
    /// </summary>
    public string sEnemyBattles
    {
        get
        {
            string s = "CPU Battle (" + m_nID.ToString() + ") Enemies: " + aEnemyCounter.Count.ToString() + " " + sShortName + Environment.NewLine;
            if (aClosestEnemyBattles.Count > 0)
            {
                foreach (Battle b in aClosestEnemyBattles)
                {
                    s += b.sShortName;
                }
            }
            else
            {
                s += " No Battles";
            }
            return s;
        }
    }

    /// <summary>
    /// The adjacent own total must exceed 1.7 times the enemy total: with an enemy total of 10, own
    /// 17 fails and 18 passes; with both at 0 it fails. The totals are those left by the last
    /// attacking CPU GetSituation.
    /// </summary>
    public bool ReadyToAssault()
    {
        if (m_nOwnUnBrokenInAdjacentToEnemySectorsBPV > m_nEnemyUnBrokenBPV * 1.7f)
            return true;
        return false;
    }
    /// <summary>
    /// Averages the clusters' centerFlat positions, then returns the centre hex of the cluster
    /// nearest that mean by squared distance; ties keep the earlier cluster. E.g. centres at x = 0,
    /// 0 and 6 give a mean of 2, so the first cluster's hex wins.
    /// </summary>
    private Hex GetCenterHex(List<Cluster> _aCluster)
    {
        if (_aCluster.Count == 0)
            return null;
        if (_aCluster.Count == 1)
        {
            return _aCluster[0].CenterHex;
        }
        Hex ret = null;
        Vector3 centerFlat = Vector3.zero;
        int nDiv = 0;
        foreach (Cluster c in _aCluster)
        {
            centerFlat += (c.CenterHex.centerFlat);
            nDiv++;
        }
        float dis = float.PositiveInfinity;
        Vector3 Center = centerFlat / nDiv;
        foreach (Cluster c in _aCluster)
        {
            float magnitude =
                (
                c.CenterHex.centerFlat - Center
                ).sqrMagnitude;
            if (magnitude < dis)
            {
                dis = magnitude;
                ret = c.CenterHex;
            }
        }
        return ret;
    }
}
