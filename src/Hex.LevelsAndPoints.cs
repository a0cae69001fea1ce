/*
 * Places each hex vertically and links its extra building stories. It also builds the hex's
 * outline geometry and answers occupancy questions from its counter lists. makePoints must run
 * first, because it allocates the draw arrays that LiftPoints and FlatPoints change in place and
 * fixes the flat height that FlatPoints returns to. createUpperLevels resets the height, applies
 * an elevation lift and sets the unit and line-of-sight levels. For Building_2 and Building_3 it
 * also creates upper-story Hex objects chained through hUp/hDown. getNeighboursForUpperLevels and
 * getRowHouseHexsides then read those chains, including neighbours' chains, so those must already
 * be built. The counter queries need createCounterLists to have run, and the area queries index
 * aAreaAllied/aAreaAxis by counter ID.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;
using myFunctions;

public partial class Hex : IComparable<Hex>
{
    /// <summary>
    /// Acts only on a Depression hex when bWater is set. FlatPoints runs first, so the lift is
    /// absolute rather than added to earlier lifts, and calling this twice leaves the same height.
    /// All three branches set both levels to 0; only a bridge ends up above the flat height.
    /// </summary>
    public void Level_Up_Water(bool bWater)
    {
        if(bWater && Elevation == Types.ElevationType.Depression){
            FlatPoints();

            // A bridge sits 0.3 above the flat height, while the other branches drop to 0.98 below
            // it.
            if (terrainType == Types.TerrainType.Bridge)
            {
                m_UnitLevel = 0;
				m_nBlockingLOSLevel = 0;
                LiftPoints(0.3f);
            }
            else if ((terrainType == Types.TerrainType.Marsh)||
                (terrainType == Types.TerrainType.ShallowWater) ||
                (terrainType == Types.TerrainType.WaterObstacle)
                )
            {
                m_UnitLevel = 0;
                m_nBlockingLOSLevel = 0;
                LiftPoints(-0.98f); // - offset Marsh ist ein Standard Terrain und muss um den Offset des Terrains tiefer gelegt werden
            }
            else
            {
                m_UnitLevel = 0;
                m_nBlockingLOSLevel = 0;
                LiftPoints(-0.98f); // - offset
            }
        }
    }

    /// <summary>
    /// The lower counterpart of Level_Up_Water, applied under the same Depression and bWater
    /// condition. Flattening first makes the -2.435 drop absolute, and a unit level of -1 marks the
    /// hex as below ground.
    /// </summary>
    public void Level_Down_Water(bool bWater)
    {
        if (bWater && (Elevation == Types.ElevationType.Depression))
        {
            FlatPoints();
            LiftPoints(-2.435f); // Terrain ist eine Wanne also wird - OFFSET aufaddiert

            m_UnitLevel = -1;
            m_nBlockingLOSLevel = -1;
        }
    }

    /// <summary>
    /// Rebuilds this hex's height, levels and upper-story chain from Elevation, BuildingElevation
    /// and terrainType. Run it again after any of those change. Any earlier upper-story hexes are
    /// unlinked and replaced by new objects. So neighbour links that getNeighboursForUpperLevels
    /// made to the old objects must be rebuilt afterwards.
    /// </summary>
    public void createUpperLevels(bool bMapEdit)
    {
        // first make sure that all links are broken (so they can be garbage collected)...
        if (hUp != null && hUp != m_hexField.NullHex)
        {
            // Only two levels of the old chain are cut, which matches the most this method builds
            // (Building_3 adds two hexes above).
            if (hUp.hUp != null && hUp.hUp != m_hexField.NullHex)
            {
                hUp.hUp = null;
            }
            hUp = null;
        }
        hUp = m_hexField.NullHex;
        hDown = m_hexField.NullHex;

        // now rebuild everything

        FlatPoints(); // Ebenen immer zurücksetzen und dann auffüllen

        // Each case gives a unit level and a blocking level that start out equal; the building and
        // terrain steps below then raise only the blocking level. The Hill_2 to Hill_4 literals
        // are 2, 3 and 4 times the 2.435 used for depressions.
        switch (Elevation)
		{
		case (Types.ElevationType.Depression):

            // Outside map editing, bridges and the wet terrain types keep a Depression at level 0.
            // In the editor every Depression is lowered to -1, whatever its terrain.
            if (!bMapEdit)
            {
                if (terrainType == Types.TerrainType.Bridge)
                {
                    m_UnitLevel = 0;
                    m_nBlockingLOSLevel = 0;
                    LiftPoints(0.3f);
                }
                else if ((terrainType == Types.TerrainType.Marsh) ||
                    (terrainType == Types.TerrainType.ShallowWater) ||
                    (terrainType == Types.TerrainType.WaterObstacle)
                    )
                {
                    m_UnitLevel = 0;
                    m_nBlockingLOSLevel = 0;
                    LiftPoints(-0.98f); // - Offset Marsh ist Standardterrain
                }
                else
                {
                    LiftPoints(-2.435f); // - Offset
                    m_UnitLevel = -1;
                    m_nBlockingLOSLevel = -1;
                }
            }
            else
            {
                LiftPoints(-2.435f); // - Offset
                m_UnitLevel = -1;
                m_nBlockingLOSLevel = -1;
            }
			break;
		case (Types.ElevationType.Zero):
			m_UnitLevel = 0;
			m_nBlockingLOSLevel = 0;
			break;

		case (Types.ElevationType.Hill_1):
			LiftPoints(fHillHeight);
			m_UnitLevel = 1;
			m_nBlockingLOSLevel = 1;
			break;
		case (Types.ElevationType.Hill_2):
			LiftPoints(4.87f);
			m_UnitLevel = 2;
			m_nBlockingLOSLevel = 2;
			break;
		case (Types.ElevationType.Hill_3):
			LiftPoints(7.305f);
			m_UnitLevel = 3;
			m_nBlockingLOSLevel = 3;
			break;		
		case (Types.ElevationType.Hill_4):
			LiftPoints(9.74f);
			m_UnitLevel = 4;
			m_nBlockingLOSLevel = 4;
			break;
		}
		// Building floors raise line-of-sight blocking by the number of floors but never change
		// m_UnitLevel. Example: Hill_1 with Building_2 gives unit level 1 and blocking level 1 + 2
		// = 3. The upper hex created below gets unit level 2 and blocking level 3.
		switch (BuildingElevation)
		{
		case (Types.BuildingElevationType.Building_1):
                // hex is the upper floor, downlink is there, uplink must be NilHex (which it is)
                m_nBlockingLOSLevel++;
                LiftPoints(fBuildingFloorHeight);
			break;
		case (Types.BuildingElevationType.Building_2):
                // this is the second floor, downlink is already set
                m_nBlockingLOSLevel+=2;
                hDown = m_hexField.NullHex; // set downlink to Nil
                // The upper hex shares this hex's S and Z. Without createCounterLists it would
                // fail on the first counter query, since those read the lists without null checks.
                Hex h = new Hex(S, Z, m_hexField, 1, m_UnitLevel + 1);
                h.createCounterLists();
                // makePoints(this) takes this hex's centre after the elevation lift but before the
                // floor lift on the line below. So the upper hex's flat base is the ground hex's
                // elevated centre, and only the first-level height is added on top.
                h.makePoints(this);
                h.LiftPoints(fBuildingFirstLevelHeight); // der erste Level ist immer unter der Decke des zweiten
                hUp = h;
                h.hUp = m_hexField.NullHex; // uplink is Nil
                h.hDown = this;	// downlink is THIS hex
                h.terrainType = this.terrainType;
                h.Elevation = this.Elevation;
                h.BuildingElevation = this.BuildingElevation;
                h.m_nBlockingLOSLevel = m_nBlockingLOSLevel;
                // This floor lift runs after the upper hex copied the centre, so the ground hex's
                // raised drawing does not shift the upper story.
                LiftPoints(fBuildingFloorHeight);
			break;
		case (Types.BuildingElevationType.Building_3):
                // this is the third floor, downlink is already set
                m_nBlockingLOSLevel+=3;
                hDown = m_hexField.NullHex; // set downlink to Nil
                Hex h1 = new Hex(S, Z, m_hexField, 1, m_UnitLevel + 1);
                h1.createCounterLists();
                h1.makePoints(this);
                h1.LiftPoints(fBuildingFirstLevelHeight); // der erste Level ist immer unter der Decke des zweiten
                hUp = h1;
                h1.hDown = this;	// downlink is THIS hex
                h1.terrainType = this.terrainType;
                h1.Elevation = this.Elevation;
                h1.BuildingElevation = this.BuildingElevation;
                h1.m_nBlockingLOSLevel = m_nBlockingLOSLevel;

                // The second upper story is chained above h1, so walking hUp from the ground hex
                // visits h1, then h2, then NullHex. h1 and h2 both copy the blocking level as it
                // stands here, before the terrain bonus below is added.
                Hex h2 = new Hex(S, Z, m_hexField, 2, m_UnitLevel + 2);
                h2.createCounterLists();
                h2.makePoints(this);
                h2.LiftPoints(fBuildingSecondLevelHeight); // der zweite Level ist immer 4 Meter über der Decke des ersten Level, aber immer unterhalb des Bodens, des dritten
                h1.hUp = h2;
                h2.hDown = h1;	
                h2.hUp = m_hexField.NullHex; // uplink is Nil
		        h2.terrainType = this.terrainType;
                h2.Elevation = this.Elevation;
                h2.BuildingElevation = this.BuildingElevation;
                h2.m_nBlockingLOSLevel = m_nBlockingLOSLevel;
                LiftPoints(fBuildingFloorHeight);

			break;
		}
        // Vegetation bonuses are added after the upper stories copied the blocking level, so they
        // raise only the ground hex. For example, Woods on Hill_1 with no building gives 1 + 2 =
        // 3.
        if (terrainType == Types.TerrainType.Birchs)
        {
            m_nBlockingLOSLevel++;
        }
        else if (terrainType == Types.TerrainType.Scrub)
        {
            m_nBlockingLOSLevel++;
        }
        else if (terrainType == Types.TerrainType.Woods)
        {
            m_nBlockingLOSLevel+=2;
        }
        else if (terrainType == Types.TerrainType.Blocked)
        {
            // Blocked overwrites, rather than adds to, whatever the elevation and building steps
            // produced.
            m_nBlockingLOSLevel = 10;
        }
    }

    /// <summary>
    /// Links the six neighbour slots of each upper story only to neighbours with exactly the same
    /// BuildingElevation, with no hall check. Every other direction becomes NullHex.
    /// </summary>
    public void old_getNeighboursForUpperLevels() // finally linking all neighbours until Nil or a different Upper-level is reached...
    {
        switch (this.BuildingElevation)
        {
            case Types.BuildingElevationType.Building_1:
                break;
            case Types.BuildingElevationType.Building_2:
                {
                    for (int i = 0; i < 6; i++)
                    {
						Hex hF = getHexByN(i);
                        if (hF.BuildingElevation == Types.BuildingElevationType.Building_2)
                        {
                            hUp.setHexByN(i, hF.hUp);
                        }
                        else
                        {
                            hUp.setHexByN(i, m_hexField.NullHex);
                        }
                    }

                }

                break;
            case Types.BuildingElevationType.Building_3:
                {
                    for (int i = 0; i < 6; i++)
                    {
						Hex hF = getHexByN(i);
                        if (hF.BuildingElevation == Types.BuildingElevationType.Building_3)
                        {
                            hUp.setHexByN(i, hF.hUp);
                        }
                        else
                        {
                            hUp.setHexByN(i, m_hexField.NullHex);
                        }
                    }
                    for (int i = 0; i < 6; i++)
                    {
						Hex hF = getHexByN(i);
                        if (hF.BuildingElevation == Types.BuildingElevationType.Building_3)
                        {
                            hUp.hUp.setHexByN(i, hF.hUp.hUp);
                        }
                        else
                        {
                            hUp.hUp.setHexByN(i, m_hexField.NullHex);
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Run this on ground hexes after createUpperLevels has built every hex's chain, because it
    /// reads hF.hUp from neighbours. It only writes this hex's upper stories' slots, so a two-way
    /// link needs the neighbour to run too. A Building_2 or Building_3 first story may link to a
    /// first story of either kind. A second story links only to Building_3 neighbours.
    /// </summary>
    public void getNeighboursForUpperLevels() // finally linking all neighbours until Nil or a different Upper-level is reached...
    {
        switch (this.BuildingElevation)
        {
            case Types.BuildingElevationType.Building_1:
                break;
            case Types.BuildingElevationType.Building_2:
                {
                    for (int i = 0; i < 6; i++)
                    {
                        Hex hF = getHexByN(i);
                        if (hF.BuildingElevation == Types.BuildingElevationType.Building_2 ||
                            hF.BuildingElevation == Types.BuildingElevationType.Building_3
                            )
                        {
                            // A neighbour whose upper hex has bIsHall set is not linked; that
                            // direction gets NullHex instead.
                            if (!hF.hUp.bIsHall)
                            {
                                hUp.setHexByN(i, hF.hUp);
                            }
                            else
                            {
                                hUp.setHexByN(i, m_hexField.NullHex);
                            }
                        }
                        else
                        {
                            hUp.setHexByN(i, m_hexField.NullHex);
                        }
                    }
                    // If this hex's own upper story is a hall, all six of its slots are cleared,
                    // overriding what the loop above set.
                    if (hUp.bIsHall)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            Hex hF = getHexByN(i);
                            hUp.setHexByN(i, m_hexField.NullHex);
                        }
                    }
                }

                break;
            case Types.BuildingElevationType.Building_3:
                {
                    for (int i = 0; i < 6; i++)
                    {
                        Hex hF = getHexByN(i);
                        if (hF.BuildingElevation == Types.BuildingElevationType.Building_3 ||
                            hF.BuildingElevation == Types.BuildingElevationType.Building_2)
                        {
                            if (!hF.hUp.bIsHall)
                            {
                                hUp.setHexByN(i, hF.hUp);
                            }
                            else
                            {
                                hUp.setHexByN(i, m_hexField.NullHex);
                            }
                        }
                        else
                        {
                            hUp.setHexByN(i, m_hexField.NullHex);
                        }
                    }
                    // Only Building_3 neighbours have a second upper story, so only they can
                    // supply hF.hUp.hUp.
                    for (int i = 0; i < 6; i++)
                    {
                        Hex hF = getHexByN(i);
                        if (hF.BuildingElevation == Types.BuildingElevationType.Building_3)
                        {
                            if (!hF.hUp.hUp.bIsHall)
                            {
                                hUp.hUp.setHexByN(i, hF.hUp.hUp);
                            }
                            else
                            {
                                hUp.hUp.setHexByN(i, m_hexField.NullHex);
                            }
                        }
                        else
                        {
                            hUp.hUp.setHexByN(i, m_hexField.NullHex);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Copies the six hexside types of a story-0 row-house hex up to each existing upper story.
    /// This gives the upper floors the same walls. Copying stops at the first link whose bIsNullHex
    /// is set.
    /// </summary>
    public void getRowHouseHexsides()
    {
        if (bIsRowHouse)
        {
            if (m_StoryLevel == 0)
            {
                if (!hUp.bIsNullHex)
                {
                    for (int y = 0; y < 6; y++)
                    {
                        Types.HexSideType rem = getHexSide(y);
                        hUp.setHexSide(y, rem);
                    }
                    if (!hUp.hUp.bIsNullHex)
                    {
                        for (int y = 0; y < 6; y++)
                        {
                            Types.HexSideType rem = getHexSide(y);
                            hUp.hUp.setHexSide(y, rem);
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the shared edge under both hexes. This hex's SW, W and NW side fields are read from
    /// the matching side fields of hSW, hW and hNW, so those neighbours must be non-null and have
    /// their own sides set.
    /// </summary>
    public void findNeighboursHexsides()
    {
        SWhexSide = hSW.NOhexSide;
        WhexSide = hW.OhexSide;
        NWhexSide = hNW.SOhexSide;
    }

    /// <summary>
    /// Even-odd ray-casting test in the x/z plane; y is ignored. Each edge that spans p.z and
    /// crosses it to the right of p.x toggles inside, so one crossing means inside and two mean
    /// outside. It uses m_Points, which LiftPoints never moves.
    /// </summary>
    public bool PointInHex(Vector3 p)
    {
		int j = m_Points.Length - 1;
		bool inside = false;
		for (int i = 0; i < m_Points.Length; j = i++)
		{
			// The z-range check comes first and && short-circuits, so the division only runs when
			// the two corners differ in z and the divisor is never zero.
			if (((m_Points[i].z <= p.z && p.z < m_Points[j].z) || (m_Points[j].z <= p.z && p.z < m_Points[i].z)) &&
				(p.x < (m_Points[j].x - m_Points[i].x) * (p.z - m_Points[i].z) / (m_Points[j].z - m_Points[i].z) + m_Points[i].x))
				inside = !inside;
		}
		return inside;
    }

    public Vector3[] drawPoints
    {
        get { return m_DrawPoints; }
    }
    public Vector3[] InnerDrawPoints
    {
        get { return m_InnerDrawPoints; }
    }

    public Vector3[] Points
    {
        get { return m_Points; }
    }
    public Vector3 center
    {
        get { return m_center; }
    }

    public Vector3 centerFlat
    {
        get { return m_centerFlat; }
    }
    /// <summary>
    /// Places this hex's outline at another hex's current, possibly lifted, centre. The call in
    /// createUpperLevels uses it to stack upper stories over a ground hex.
    /// </summary>
    public void makePoints(Hex h)
    {
        makePoints(h.m_center.x, h.m_center.y, h.m_center.z, m_hexField.TheHexEdges);
    }

	/// <summary>
	/// Sets the centre, the flat reference centre and the gizmo centre, then the six corners and
	/// the draw outlines. m_Points is written element by element, so it must already hold at least
	/// six entries. Calling this again resets any earlier lifts.
	/// </summary>
	public void makePoints (float hx, float hy, float hz, theHexEdges theHexEdges)
    {
        Vector3 offset = new Vector3();

        m_center = new Vector3(hx, hy, hz);

        m_centerFlat = new Vector3(hx, hy, hz);

        m_GizmoCenter = new Vector3(hx, hy + GizmoHeight, hz);


        // The offsets put the template's centerRight corner at the centre's z and half its
        // template x to the right of centre. For example, centerRight.x = 10 lands that corner at
        // m_center.x + 5.
        offset.x = m_center.x - theHexEdges.centerRight.x / 2;
        offset.z = m_center.z - theHexEdges.centerRight.z;
        offset.y = hy;

        // Corner indices run around the hex: 0 topLeft, 1 topRight, 2 centerRight, 3 bottomRight,
        // 4 bottomLeft, 5 centerLeft.
        m_Points[0].x = theHexEdges.topLeft.x + offset.x;
        m_Points[0].z = theHexEdges.topLeft.z + offset.z;
        m_Points[0].y = hy;

        m_Points[1].x = theHexEdges.topRight.x + offset.x;
        m_Points[1].z = theHexEdges.topRight.z + offset.z;
        m_Points[1].y = hy;

        m_Points[5].x = theHexEdges.centerLeft.x + offset.x;
        m_Points[5].z = theHexEdges.centerLeft.z + offset.z;
        m_Points[5].y = hy;

        m_Points[2].x = theHexEdges.centerRight.x + offset.x;
        m_Points[2].z = theHexEdges.centerRight.z + offset.z;
        m_Points[2].y = hy;

        m_Points[4].x = theHexEdges.bottomLeft.x + offset.x;
        m_Points[4].z = theHexEdges.bottomLeft.z + offset.z;
        m_Points[4].y = hy;

        m_Points[3].x = theHexEdges.bottomRight.x + offset.x;
        m_Points[3].z = theHexEdges.bottomRight.z + offset.z;
        m_Points[3].y = hy;

        Vector3 heightOffset = new Vector3(0, 0.8f, 0);
        // The draw outline takes the corners in reverse order starting at 2 (2, 1, 0, 5, 4, 3),
        // raised 0.8. The seventh entry repeats the first, so the polyline closes.
        m_DrawPoints = new Vector3[7];
        m_DrawPoints[0] = m_Points[2] + heightOffset;
        m_DrawPoints[1] = m_Points[1] + heightOffset;
        m_DrawPoints[2] = m_Points[0] + heightOffset;
        m_DrawPoints[3] = m_Points[5] + heightOffset;
        m_DrawPoints[4] = m_Points[4] + heightOffset;
        m_DrawPoints[5] = m_Points[3] + heightOffset;
        m_DrawPoints[6] = m_DrawPoints[0]; // closing point, same as the first

        m_InnerDrawPoints = new Vector3[7];

        // Each inner point is the midpoint between an outline point and the centre, so it lies
        // halfway to the edge. Entry 6 matches entry 0 because the outline's entry 6 repeats entry
        // 0.
        int nenner = 0;
        foreach (Vector3 vP in m_DrawPoints)
        {
            Vector3 vY = (m_DrawPoints[nenner] + m_center) / 2;
            m_InnerDrawPoints[nenner] = vY;
            nenner++;
        }
	}


    /// <summary>
    /// Shifts the centre and both draw outlines by y, adding to any earlier lift. m_Points and
    /// m_centerFlat stay put, so FlatPoints can undo the lifts and PointInHex keeps working at the
    /// base height.
    /// </summary>
    public void LiftPoints(float y)
    {
		Vector3 heightOffset = new Vector3(0, y, 0);
		m_center = m_center + heightOffset;
		for (int i = 0; i < m_DrawPoints.Length; i++)
		{
			m_DrawPoints[i] = m_DrawPoints[i] + heightOffset;
		}
        for (int i = 0; i < m_InnerDrawPoints.Length; i++)
        {
            m_InnerDrawPoints[i] = m_InnerDrawPoints[i] + heightOffset;
        }
    }

    /// <summary>
    /// Puts the centre and every draw and inner point back at m_centerFlat.y. Callers do this
    /// before LiftPoints so that heights are set absolutely, not accumulated.
    /// </summary>
    void FlatPoints()
    {
        m_center.y = m_centerFlat.y;
        for (int i = 0; i < m_DrawPoints.Length; i++)
        {
            m_DrawPoints[i].y = m_centerFlat.y;
        }
        for (int i = 0; i < m_InnerDrawPoints.Length; i++)
        {
            m_InnerDrawPoints[i].y = m_centerFlat.y;
        }
    }

    /// <summary>
    /// Picks a point up to 6 units from the current centre in x and z. The result is passed through
    /// Functions.GetNavMeshPosition before it is returned.
    /// </summary>
    public Vector3 getRandomFlatPoint()
    {
        Vector3 p = new Vector3(m_center.x, m_center.y, m_center.z);
        Vector2 rPos = UnityEngine.Random.insideUnitCircle * 6;
        p.x = p.x + rPos.x;
        p.z = p.z + rPos.y;
        p = Functions.GetNavMeshPosition(p);
        return p;
    }

    /// <summary>
    /// Adds Functions.GetRandomPointInRing(fMin, fMax) to the current centre and passes the sum
    /// through Functions.GetNavMeshPosition.
    /// </summary>
    public Vector3 getRandomFlatPointOnRing(float fMin, float fMax)
    {
        Vector3 result = Functions.GetNavMeshPosition(new Vector3(m_center.x, m_center.y, m_center.z) + Functions.GetRandomPointInRing(fMin, fMax));
        return result;
    }    

    /// <summary>
    /// Picks an outline corner and returns a point part way from the centre toward it. How far
    /// depends on the hex's contents and terrain.
    /// </summary>
    public Vector3 getRandomInnerPoint()
    {
        int randomPoint = -1;
        // Unity's integer Random.Range excludes the upper bound, so the corner is 0 to 5. Looping
        // until it differs from nLastPoint means two calls in a row never return the same corner.
        do
        {
            randomPoint = UnityEngine.Random.Range(0, 6);
        } while (randomPoint == nLastPoint);
        nLastPoint = randomPoint;
        Vector3 v6 = m_DrawPoints[randomPoint];

        // With a vehicle in the hex the point is three quarters of the way to the corner: v2 is
        // the midpoint, and averaging v6 and v2 gives 0.75.
        if (bVehicleInHex)
        {
            Vector3 v2 = (v6 + m_center) / 2;
            return (v6 + v2) / 2;
        }
        else if (terrainType == Types.TerrainType.StoneBuilding)
        {
            // v2 is 0.5 of the way and v4 is 0.25, so the result is 0.375 of the way toward the
            // corner. Every other case returns the 0.5 midpoint.
            Vector3 v2 = (v6 + m_center) / 2;
            Vector3 v4 = (v2 + m_center) / 2;
            return (v2 + v4) / 2;
        }
        else return (v6 + m_center) / 2;
    }

    /// <summary>
    /// Returns the point three quarters of the way from the centre to outline point n. n may be 0
    /// to 6, since entry 6 repeats entry 0.
    /// </summary>
    public Vector3 getInnerPointQuarterToEdge(int n)
    {
        Vector3 v6 = m_DrawPoints[n];
        Vector3 v2 = (v6 + m_center) / 2;
        return (v6 + v2) / 2;
    }

    /// <summary>
    /// Returns the midpoint between the centre and outline point n, the same position as
    /// m_InnerDrawPoints[n] while both arrays have been lifted together.
    /// </summary>
    public Vector3 getInnerPointHalfToEdge(int n)
    {
        Vector3 v2 = (m_DrawPoints[n] + m_center) / 2;
        return v2;
    }

    public void ShowInnerHex(World world)
    {
        List<Vector3> circlepoints = new List<Vector3>();
        circlepoints.Add(m_InnerDrawPoints[0]);
        circlepoints.Add(m_InnerDrawPoints[1]);
        circlepoints.Add(m_InnerDrawPoints[2]);
        circlepoints.Add(m_InnerDrawPoints[3]);
        circlepoints.Add(m_InnerDrawPoints[4]);
        circlepoints.Add(m_InnerDrawPoints[5]);
        circlepoints.Add(m_InnerDrawPoints[0]);
    }

    /// <summary>
    /// Appends three segments as separate start/end pairs (0-1, 1-2, 2-3), which is line-list
    /// format, and returns that segment count.
    /// </summary>
    public int AddPoints(ref List<Vector3> aList)
    {
            aList.Add(m_DrawPoints[0]);
            aList.Add(m_DrawPoints[1]);
            aList.Add(m_DrawPoints[1]);
            aList.Add(m_DrawPoints[2]);
            aList.Add(m_DrawPoints[2]);
            aList.Add(m_DrawPoints[3]);

        return 3;
    }

    /// <summary>
    /// Appends the whole outline as a closed strip of seven points and returns six, the number of
    /// segments.
    /// </summary>
    public int AddPoints6(ref List<Vector3> aList)
    {
        aList.Add(m_DrawPoints[0]);
        aList.Add(m_DrawPoints[1]);
        aList.Add(m_DrawPoints[2]);
        aList.Add(m_DrawPoints[3]);
        aList.Add(m_DrawPoints[4]);
        aList.Add(m_DrawPoints[5]);
        aList.Add(m_DrawPoints[0]);

        return 6;
    }

    #region preConditions

    public void DebugDraw()
    {
        Debug.DrawLine(m_Points[1], m_Points[2]);
        Debug.DrawLine(m_Points[2], m_Points[3]);
        Debug.DrawLine(m_Points[3], m_Points[4]);
        Debug.DrawLine(m_Points[4], m_Points[5]);
        Debug.DrawLine(m_Points[5], m_Points[0]);
    }

    /// <summary>
    /// Draws the closed outline from m_Points, which LiftPoints never moves, so the gizmo stays at
    /// the base height whatever the elevation.
    /// </summary>
    public void GizmoDraw(Types.DesignMode _designMode)
    {
            Gizmos.DrawLine(m_Points[0], m_Points[1]);
            Gizmos.DrawLine(m_Points[1], m_Points[2]);
            Gizmos.DrawLine(m_Points[2], m_Points[3]);
            Gizmos.DrawLine(m_Points[3], m_Points[4]);
            Gizmos.DrawLine(m_Points[4], m_Points[5]);
            Gizmos.DrawLine(m_Points[5], m_Points[0]);
    }

    /// <summary>
    /// Midpoint of two points in x and z, with y fixed at the gizmo height set by makePoints.
    /// </summary>
    private Vector3 CenterVector3(Vector3 p1, Vector3 p2)
    {
        Vector3 result = new Vector3(p1.x / 2 + p2.x / 2, m_GizmoCenter.y, p1.z / 2 + p2.z / 2);
        return result;
    }
    #endregion

    #region Counters and Border Area Informations

    /// <summary>
    /// Requires createCounterLists to have run, since the list is read without a null check.
    /// </summary>
    public bool bHasUnpossessedSmallWeapons { get { return aUnpossessedSmallWeapons.Count > 0; } }

    /// <summary>
    /// Creates empty counter lists. Every query below reads these lists without null checks, so
    /// this must run before them; createUpperLevels calls it for each upper story it creates.
    /// </summary>
    public void createCounterLists()
    {
        aAxisCounter = new List<Counter>();
        aAlliedCounter = new List<Counter>();
        aNeutralCounter = new List<Counter>();
        aWrecks = new List<Counter>();
        aUnpossessedSmallWeapons = new List<pSmallWeapon>();
    }

    /// <summary>
    /// Empties the lists in place rather than replacing them, null-checking each so it also works
    /// on a hex that never got its lists. It also zeroes the wreck hindrance count and resets all
    /// area info, including the movement-point part.
    /// </summary>
    public void CleanUp()
    {
        if(aLOStoHex != null) aLOStoHex.Clear();
        if (aAxisCounter != null) aAxisCounter.Clear();
        if (aAlliedCounter != null) aAlliedCounter.Clear();
        if (aNeutralCounter != null) aNeutralCounter.Clear();
        if (aWrecks != null) aWrecks.Clear();
        nHindranceWrecks = 0;

        ResetAreaInfo();
        ResetAreaInfo_MP();
    }

    public void CleanUpArea(Counter c)
    {
        ResetAreaInfo(c);
        ResetAreaInfo_MP(c);
    }

    public void ResetAreaInfo()
    {
        m_nAxisCanFire = 0;
        m_nAlliedCanFire = 0;
        if(aAreaAllied != null) foreach (AreaInfo area in aAreaAllied) area.Reset();
        if(aAreaAxis != null) foreach (AreaInfo area in aAreaAxis) area.Reset();
    }

    /// <summary>
    /// Picks the AreaInfo from c's faction array at index c.ID. Any faction other than Allied,
    /// Neutral included, goes to aAreaAxis, and c.ID must be a valid index there.
    /// </summary>
    public void ResetAreaInfo(Counter c)
    {
        AreaInfo a;
        if (c.Fraction == Types.Fraction.Allied)
        {
            a = aAreaAllied[c.ID];
        }
        else
        {
            a = aAreaAxis[c.ID];
        }
        a.Reset();
    }

    public void ResetAreaInfo_MP()
    {
        if (aAreaAllied != null) foreach (AreaInfo area in aAreaAllied) area.Reset_MP();
        if (aAreaAxis != null) foreach (AreaInfo area in aAreaAxis) area.Reset_MP();
    }

    public void ResetAreaInfo_MP(Counter c)
    {
        AreaInfo a;
        if (c.Fraction == Types.Fraction.Allied)
        {
            a = aAreaAllied[c.ID];
        }
        else
        {
            a = aAreaAxis[c.ID];
        }
        a.Reset_MP();
    }

    public void Set_MPsLeft(Counter c, int _nMPs)
    {
        AreaInfo a;
        if (c.Fraction == Types.Fraction.Allied)
        {
            a = aAreaAllied[c.ID];
        }
        else
        {
            a = aAreaAxis[c.ID];
        }
        a.Set_MPsLeft(c, _nMPs);
    }

    /// <summary>
    /// Returns the most movement points left among enemy area entries that can stop and whose tank
    /// has bCanFire_MA set. For example, qualifying entries with 3 and 5 give 5. No qualifying
    /// entry, or a Neutral faction, gives 0.
    /// </summary>
    public int nGet_Enemy_MPsLeft(Types.Fraction f)
    {
        int result = 0;
        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo a in aAreaAllied)
            {
                // pTank is read only when bCanStop is true, because && short-circuits. So any
                // entry that can stop must have a tank.
                if(a.bCanStop && a.theCounter.pTank.bCanFire_MA)
                if (a.nMPsLeft > result) result = a.nMPsLeft;
            }
        }
        else if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo a in aAreaAxis)
            {
                if (a.bCanStop && a.theCounter.pTank.bCanFire_MA)
                    if (a.nMPsLeft > result) result = a.nMPsLeft;
            }
        }
        return result;
    }

    /// <summary>
    /// Despite the inline note, this returns the sum of fMoveCompare over qualifying enemy entries,
    /// not an average. For example, 0.5 and 0.25 give 0.75.
    /// </summary>
    public float fEnemy_TankCanMoveTo(Types.Fraction f)
    {
        float result = 0f;
        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo a in aAreaAllied)
            {
                if (a.bCanStop && a.theCounter.pTank.bCanFire_MA)
                {
                    result += a.fMoveCompare; // average numbers for moves into the area
                }
            }
        }
        else if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo a in aAreaAxis)
            {
                if (a.bCanStop && a.theCounter.pTank.bCanFire_MA)
                {
                    result += a.fMoveCompare; // average numbers for moves into the area
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true at the first enemy entry that can stop and whose tank has bCanFire_MA set.
    /// Entries are filtered exactly as in the two methods above.
    /// </summary>
    public bool bEnemyTankCanStop_and_Fire(Types.Fraction f)
    {
        if (f == Types.Fraction.Axis)
        {
            foreach (AreaInfo a in aAreaAllied)
            {
                if (a.bCanStop && a.theCounter.pTank.bCanFire_MA)
                {
                    return true;
                }
            }
        }
        else if (f == Types.Fraction.Allied)
        {
            foreach (AreaInfo a in aAreaAxis)
            {
                if (a.bCanStop && a.theCounter.pTank.bCanFire_MA)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Counts only the Axis and Allied lists; neutral counters and wrecks do not make a hex
    /// occupied.
    /// </summary>
    public bool bNoCounters { get { return (aAxisCounter.Count + aAlliedCounter.Count == 0); } }

    /// <summary>
    /// As bHasCounters, but a hex whose PositionHex renderer is enabled also counts as occupied.
    /// </summary>
    public bool bHasCounterOrActiveCage()
    {
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
            return true;
        // An enabled PositionHex renderer counts as being occupied.
        if (this.PositionHex != null && this.PositionHex.bRendererEnabled) return true; // if here are Banana Cages

        return false;
    }
    public bool bHasCounters { get { return aAxisCounter.Count + aAlliedCounter.Count > 0; } }

    public bool bHasFriendly_Infantry_And_Vehicle(Types.Fraction f)
    {
        // All the bVehicleInHex-gated queries return false when that flag is clear, even if
        // matching counters are listed. This one also does not check which side the vehicle
        // belongs to. For a Neutral faction the switch has no case and the result is false.
        if (!bVehicleInHex) return false;
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsInfantry)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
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

    // gun who can be pushed through the hex
    public bool bHasFriendly_Gun_whatCanBePushed(Types.Fraction f)
    {
        // A push-able gun counts only when bVehicleInHex is also set.
        if (!bVehicleInHex) return false;
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bCanBePushed)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
                    {
                        if (c.bCanBePushed)
                        {
                            return true;
                        }
                    }
                    break;
            }
        }
        return false;
    }

    // all gun, not only who can be pushed through the hex, CI
    public bool bHasFriendly_Gun(Types.Fraction f)
    {
        // Unlike the push-able check above, this is not gated on bVehicleInHex.
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsGun)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
                    {
                        if (c.bIsGun)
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
    /// Vehicles that are not guns, from the given side, and only when bVehicleInHex is set.
    /// </summary>
    public bool bHasFriendly_VehicleNotGun(Types.Fraction f)
    {
        if (!bVehicleInHex) return false;
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsVehicleNotGun)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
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

    public bool bHasFriendly_Vehicle(Types.Fraction f)
	{
        if (!bVehicleInHex) return false;
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
		{
			switch(f){
			case Types.Fraction.Allied:
					foreach (Counter c in aAlliedCounter)
					{
						if (c.bIsVehicle)
						{
							return true;
						}
					}
				break;
			case Types.Fraction.Axis:
					foreach (Counter c in aAxisCounter)
					{
						if (c.bIsVehicle)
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
    /// The loop is the same as bHasFriendly_Vehicle, so both give the same result for the same hex.
    /// </summary>
    public bool bHasFriendly_Vehicle_Not_Held_InMelee(Types.Fraction f)
    {
        if (!bVehicleInHex) return false;
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsVehicle)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
                    {
                        if (c.bIsVehicle)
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
    /// Checks both sides: true if any Axis or Allied counter is infantry.
    /// </summary>
    public bool bHasInfantry { 	get 
		{ 
            if (aAxisCounter.Count + aAlliedCounter.Count > 0)
            {
				foreach (Counter c in aAxisCounter)
				{
					if (c.bIsInfantry)
					{
                        return true;
					}
				}
				foreach (Counter c in aAlliedCounter)
				{
					if (c.bIsInfantry)
					{
                        return true;
					}
				}
			}
            return false;
        } 
    }
	public bool bHasGun { 	get 
		{ 
            if (aAxisCounter.Count + aAlliedCounter.Count > 0)
            {
				foreach (Counter c in aAxisCounter)
				{
					if (c.bIsGun)
					{
                        return true;
					}
				}
				foreach (Counter c in aAlliedCounter)
				{
					if (c.bIsGun)
					{
                        return true;
					}
				}
			}
            return false;
        } 
    }

    /// <summary>
    /// True if any counter on either side is a non-gun vehicle whose tank is unarmoured; pTank is
    /// read only after bIsVehicleNotGun passes.
    /// </summary>
    public bool bHasUnarmored
    {
        get
        {
            if (aAxisCounter.Count + aAlliedCounter.Count > 0)
            {
                foreach (Counter c in aAxisCounter)
                {
                    if (c.bIsVehicleNotGun && c.pTank.bUnArmored)
                    {
                        return true;
                    }
                }
                foreach (Counter c in aAlliedCounter)
                {
                    if (c.bIsVehicleNotGun && c.pTank.bUnArmored)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
	/// <summary>
	/// True when a gun is present with no free infantry beside it. Infantry manning a gun does not
	/// count as free.
	/// </summary>
	public bool bHasLoneGun
	{
		get
		{
            if (aAxisCounter.Count + aAlliedCounter.Count > 0)
            {
				// stack and gunInStack carry across both sides. Once a gun is found, free infantry
				// on the other side also clears stack, and an Allied gun sets stack true again
				// after Axis infantry cleared it. For example, Axis gun plus free Axis squad, then
				// a lone Allied gun, returns true.
				bool stack = false;
				bool gunInStack = false;
				foreach (Counter c in aAxisCounter)
                {
					if(c.bIsGun)
                    {
						stack=true;
						gunInStack=true;
					}
				}
                if (gunInStack)
                {
                    foreach (Counter c in aAxisCounter)
                    {
                        if (c.bIsInfantry && !c.bIsManningGun)
                        {
                            stack = false;
                        }
                    }
                }
                foreach (Counter c in aAlliedCounter)
                {
                    if (c.bIsGun)
                    {
                        stack = true;
                        gunInStack = true;
                    }
                }
                if (gunInStack)
                {
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsInfantry && !c.bIsManningGun)
                        {
                            stack = false;
                        }
                    }
                }
                return stack;
			}
			return false;
		}
	}

	/// <summary>
	/// Allied wins if both sides have counters. A hex holding only neutral counters, or none,
	/// reports Neutral.
	/// </summary>
	public Types.Fraction Fraction
	{
		get
		{
			if (aAlliedCounter.Count > 0)
			{
				return Types.Fraction.Allied;
			}
			if (aAxisCounter.Count > 0)
			{
				return Types.Fraction.Axis;
			}
			return Types.Fraction.Neutral;
		}
	}
	public bool bHasFriendlyInfantry(Types.Fraction f)
    {
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsInfantry)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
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
    /// Counts infantry of the given side only if it is not manning a gun.
    /// </summary>
    public bool bHasFriendlyInfantryNotGun(Types.Fraction f)
    {
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsInfantry && !c.bIsManningGun)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
                    {
                        if (c.bIsInfantry && !c.bIsManningGun)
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
    /// As bHasFriendlyInfantryNotGun, but the infantry must also have bIsMMC set.
    /// </summary>
    public bool bHasFriendlyMMCNotGun(Types.Fraction f)
    {
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAlliedCounter)
                    {
                        if (c.bIsInfantry && c.bIsMMC && !c.bIsManningGun)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAxisCounter)
                    {
                        if (c.bIsInfantry && c.bIsMMC && !c.bIsManningGun)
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
    /// The side is inverted: for Allied it searches the Axis list and for Axis the Allied list.
    /// Neutral always returns false.
    /// </summary>
    public bool bHasEnemyInfantry(Types.Fraction f)
    {
        if (aAxisCounter.Count + aAlliedCounter.Count > 0)
        {
            switch (f)
            {
                case Types.Fraction.Allied:
                    foreach (Counter c in aAxisCounter)
                    {
                        if (c.bIsInfantry)
                        {
                            return true;
                        }
                    }
                    break;
                case Types.Fraction.Axis:
                    foreach (Counter c in aAlliedCounter)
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

    #endregion Counters and Border Area Informations

}
