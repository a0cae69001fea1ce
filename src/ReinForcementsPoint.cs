/*
 * Keeps one faction's reinforcement entry point on the strategic hex map: an infantry hex and a
 * vehicle hex copied from a map sector. Init adds the point to the silent service's shared list,
 * uses its list position as ID and picks its role; IDs 0, 1 and 2 become Center, Left and Right.
 * FindPoint sorts the sectors and copies the hexes of the sector at this role's position, falling
 * back to the field's center hex for infantry. SetPoint and the SetCluster methods then spread the
 * shared infantry and vehicle rings from those hexes and tag the rings with this point. Init must
 * run first, since the other methods read the fields it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReinForcementsPoint
{
	private World world;
    private Hex m_ReinfInfantryHex;
    private Hex m_ReinfVehicleHex;
    public Hex ReinfVehicleHex { get { return m_ReinfVehicleHex; } }
    public Hex ReinfInfantryHex { get { return m_ReinfInfantryHex; } }
    public Types.ReinforcementPointType ReinforcementPointType { get { return m_reinforcementPointType; } }
    public bool bIsCenterLeftRight { get { return m_reinforcementPointType == Types.ReinforcementPointType.Center || m_reinforcementPointType == Types.ReinforcementPointType.Left || m_reinforcementPointType == Types.ReinforcementPointType.Right; } }
    /// <summary>
    /// Reads the infantry hex's name, so it is only usable while bIsSet is true.
    /// </summary>
    public string sName { get { return m_reinforcementPointType.ToString() + " " + m_ReinfInfantryHex.sName; } }
    private Types.ReinforcementPointType m_reinforcementPointType = Types.ReinforcementPointType.Undefinde;
    private int m_ID;
    public int nID { get { return m_ID; } }
    private Types.Fraction m_Fraction;
    private HexField HexField;
    private SectorManager SectorManager;
    private SilentService m_silentService;
    private Ring theInfantryRing;
    private Ring theVehicleRing;
    /// <summary>
    /// Only the infantry hex counts here; a point with a vehicle hex but no infantry hex reports
    /// false.
    /// </summary>
    public bool bIsSet { get { return m_ReinfInfantryHex != null; } }
    private Cluster m_Cluster;
    public Cluster Cluster { get { return m_Cluster; } }

    public void Init(World _world, Types.Fraction _fraction, Cluster _cluster)
    {
        world = _world;
        HexField = world.HexFieldStra;
        m_Fraction = _fraction;
        m_Cluster = _cluster;
        SectorManager = world.MapStrategic.silentService.SectorManager;
        m_silentService = world.MapStrategic.silentService;
        theInfantryRing = m_silentService.theInfantryRing;
        theVehicleRing = m_silentService.theVehicleRing;
        // The ID is the list count taken before Add, so it equals this point's index in
        // aReinForcementsPoints: the first point gets 0, the second 1, and so on.
        m_ID = m_silentService.aReinForcementsPoints.Count;
        m_silentService.aReinForcementsPoints.Add(this);
        world.HexFieldStra.createRangeInfo(m_ID);
        m_ReinfInfantryHex = null;
        // The faction type is only a default. The switch below overrides it for IDs 0 to 2, so the
        // third registered point (ID 2) becomes Right for either faction, while ID 3 keeps
        // Human_Cluster or AI_Cluster.
        if (m_Fraction == world.getHumanPlayerFraction())
			m_reinforcementPointType = Types.ReinforcementPointType.Human_Cluster;
		else
			m_reinforcementPointType = Types.ReinforcementPointType.AI_Cluster;
        switch (m_ID)
        {
            case 0: m_reinforcementPointType = Types.ReinforcementPointType.Center; break;
            case 1: m_reinforcementPointType = Types.ReinforcementPointType.Left; break;
            case 2: m_reinforcementPointType = Types.ReinforcementPointType.Right; break;
            default: break;
        }
    }

    public void SetPoint()
    {
        if (m_ReinfInfantryHex != null)
        {
            // Both rings come from the shared silent service, so the faction is set on a ring
            // before each spread.
            theInfantryRing.SetFraction(m_Fraction);
            theInfantryRing.spreadBig(m_ReinfInfantryHex, 160, Types.MovementType.InfantryType, false, false, 0, 0);
            theInfantryRing.SetReinforecementsPoint(this, Types.MovementType.InfantryType);
        }
        if (m_ReinfVehicleHex != null)
        {
            theVehicleRing.SetFraction(m_Fraction);
            theVehicleRing.spreadBig(m_ReinfVehicleHex, 160, Types.MovementType.TankType, true, false, 0, 0);
            theVehicleRing.SetReinforecementsPoint(this, Types.MovementType.TankType);
        }
    }

    /// <summary>
    /// Only h's sector is used, and both of its hexes are copied. Only the infantry ring is spread
    /// here; without an infantry hex, the vehicle ring is tagged with this point instead, with no
    /// spread.
    /// </summary>
    public void SetClusterPointInfantry(Hex h)
    {
        Sector s = h.Sector;
        m_ReinfInfantryHex = s.ReinfInfantryHex;
        m_ReinfVehicleHex = s.ReinfVehicleHex;

        if (m_ReinfInfantryHex != null)
        {
            theInfantryRing.SetFraction(m_Fraction);
            theInfantryRing.spreadBig(m_ReinfInfantryHex, 160, Types.MovementType.InfantryType, false, false, 0, 0);
            theInfantryRing.SetReinforecementsPoint(this, Types.MovementType.InfantryType);
        }
        else
            theVehicleRing.SetReinforecementsPoint(this, Types.MovementType.TankType);
    }

    /// <summary>
    /// Reads the vehicle hex copied by SetClusterPointInfantry, so call it afterwards.
    /// </summary>
    public void SetClusterPointVehicle()
    {
        if (m_ReinfVehicleHex != null)
        {
            theVehicleRing.SetFraction(m_Fraction);
            theVehicleRing.spreadBig(m_ReinfVehicleHex, 160, Types.MovementType.TankType, true, false, 0, 0);
            theVehicleRing.SetReinforecementsPoint(this, Types.MovementType.TankType);
        }
        else
        {
            theInfantryRing.SetReinforecementsPoint(this, Types.MovementType.InfantryType);
            Debug.Log(m_reinforcementPointType.ToString() + " not set");
        }
    }

    public void FindPoint(List<ReinForcementsPoint> aReinForcementsPoints)
	{
        // Defending heat is copied into nCompare right before Sort. The switch then reads
        // positions 0, 1 and 2 of the sorted list, so Right needs at least three sectors.
        foreach (Sector s in SectorManager.aSector)
			s.nCompare = s.fDefendingHeat;
		SectorManager.aSector.Sort();

        // Only the infantry hex is cleared. For example, if Left finds aSector[1] at heat 0,
        // infantry falls back to the center hex and the vehicle hex keeps its earlier value.
        m_ReinfInfantryHex = null;
        switch (m_reinforcementPointType)
		{
			case Types.ReinforcementPointType.Center: 
                if (SectorManager.aSector[0].fDefendingHeat > 0f)
                {
                    m_ReinfInfantryHex = SectorManager.aSector[0].ReinfInfantryHex;
                    m_ReinfVehicleHex = SectorManager.aSector[0].ReinfVehicleHex;
                }
                break;
			case Types.ReinforcementPointType.Left: 
                if (SectorManager.aSector[1].fDefendingHeat > 0f)
                {
                    m_ReinfInfantryHex = SectorManager.aSector[1].ReinfInfantryHex;
                    m_ReinfVehicleHex = SectorManager.aSector[1].ReinfVehicleHex;
                }
                break;
			case Types.ReinforcementPointType.Right: 
                if (SectorManager.aSector[2].fDefendingHeat > 0f)
                {
                    m_ReinfInfantryHex = SectorManager.aSector[2].ReinfInfantryHex;
                    m_ReinfVehicleHex = SectorManager.aSector[2].ReinfVehicleHex;
                }
                break;
        }
        // Cluster types match no case and always end here, as does any role whose sector has no
        // heat.
        if (m_ReinfInfantryHex == null)
        {
            m_ReinfInfantryHex = HexField.centerHex;
        }
    }
}
