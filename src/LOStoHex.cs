/*
 * Holds one precomputed line-of-sight record from a shooter hex to a target hex and totals the
 * hindrance along it. The constructor parses the record's text fields into a direction case,
 * range, case number, slope direction, the target hex and an ordered list of hexes the line passes
 * through, all resolved through the HexField passed in. GetHindrance walks that list and appends
 * letters for orchards, terrain, wrecks, vehicles and smoke to a string. It sets flags for walls,
 * bocage and hedges found on the closing hexsides, and returns the length of that string.
 * GetHindranceWalTEM wraps it, adding the target hex's terrain modifier and merging wall and
 * bocage into one flag. Records sort by nCompare, largest first.
 */
using UnityEngine;
using System.Collections.Generic;

public class LOStoHex : System.IComparable<LOStoHex>
{
    /// <summary>
    /// Sort key read only by CompareTo; hidden from the Unity inspector but still public, so
    /// callers set it before sorting.
    /// </summary>
    [HideInInspector]
    public float nCompare;
    /// <summary>
    /// Compares that against this rather than the reverse, so List.Sort orders records by
    /// descending nCompare: keys 2, 5, 3 sort to 5, 3, 2.
    /// </summary>
    public int CompareTo(LOStoHex that)
    {
        return that.nCompare.CompareTo(nCompare);
    }

    /// <summary>
    /// At most one of these flags is set, from the first character of the direction code.
    /// bCenterCase selects the paired-hex walk in GetHindrance, and bStraightCase turns on the road
    /// check in the other walk.
    /// </summary>
    bool bStraightCase = false;
    bool bCenterCase = false;
    bool bAdjacentCase = false;
    /// <summary>
    /// Both are filled with int.TryParse, so text that is not a whole number leaves 0. m_nCase is
    /// also passed to Hex.GetBothRoadsOnStraightCase on straight-case lines.
    /// </summary>
    int m_nRange = 0;
    int m_nCase = 0;
    public int nRange { get { return m_nRange; } }
    public int nCase {  get { return m_nCase; } }
    /// <summary>
    /// Target hex, from the dotted three-part coordinate; GetHindrance reads its level and hexsides
    /// and GetHindranceWalTEM its terrain modifier.
    /// </summary>
    public Hex m_LOSHex;
    public bool bHasEnemies = false;
    /// <summary>
    /// Slope of the line, from the first character of sUpDown; any character other than '0', '1' or
    /// '2' leaves the enum's default value.
    /// </summary>
    private Types.LOSUpDown m_updown;
    public Types.LOSUpDown updown { get { return m_updown; } }

    /// <summary>
    /// Hexes listed in the line text, kept in that order. GetHindrance depends on the order: the
    /// center case reads the list in groups of three, and the other case merges neighbouring
    /// entries at equal distance from the shooter.
    /// </summary>
    List<Hex> aHexBetweenTarget = new List<Hex>();

    /// <summary>
    /// Builds the record from text fields. sDirCode and sUpDown must be non-empty because their
    /// first character is read. sLOStoHex is x.y.z and goes through three-argument getHex; sLine is
    /// a comma list of x.y pairs that goes through two-argument getHex. Any number that fails to
    /// parse becomes 0.
    /// </summary>
    public LOStoHex(string sDirCode, string sLOStoHex, string sLine, string sRange, string sCase, string sUpDown, HexField hf)
    {
        int.TryParse(sRange, out m_nRange);
        int.TryParse(sCase, out m_nCase);

        // 'A', 'S' and 'C' each set one flag; 'O' and any other letter leave all three false,
        // which sends GetHindrance down the distance-grouping walk.
        switch (sDirCode[0])
        {
            case 'A':
                bAdjacentCase = true;
                break;

            case 'S':
                bStraightCase = true;
                break;

            case 'C':
                bCenterCase = true;
                break;

            case 'O': // middle case and non adjacent case
                break;
        }
        switch (sUpDown[0])
        {
            case '0':
                m_updown = Types.LOSUpDown.flat;
                break;

            case '1':
                m_updown = Types.LOSUpDown.up;
                break;

            case '2':
                m_updown = Types.LOSUpDown.down;
                break;
        }
        // Example: "4.7.2" gives getHex(4, 7, 2); the text needs at least three dot-separated
        // parts.
        string[] hexcoords = sLOStoHex.Split('.');
        int x, y, z;
        int.TryParse(hexcoords[0], out x);
        int.TryParse(hexcoords[1], out y);
        int.TryParse(hexcoords[2], out z);
        m_LOSHex = hf.getHex(x, y, z);
        // A line with no dot carries no coordinates, so the list stays empty and GetHindrance
        // finds nothing between the hexes.
        if (!sLine.Contains("."))
        {
            return;
        }
        // Example: "3.4,3.5" adds getHex(3, 4) then getHex(3, 5); any third part in an entry is
        // ignored.
        hexcoords = sLine.Split(',');
        foreach (string oneHex in hexcoords)
        {
            string[] coords = oneHex.Split('.');
            int.TryParse(coords[0], out x);
            int.TryParse(coords[1], out y);
            aHexBetweenTarget.Add(hf.getHex(x, y));
        }
    }
    
    /// <summary>
    /// Returns the line's hindrance plus the target hex's terrain modifier, e.g. 2 hindrance and a
    /// modifier of 1 give 3. The hedge flag and letter string from GetHindrance are discarded, and
    /// bWallBocage is overwritten: true if a wall or bocage hexside was found.
    /// </summary>
    public int GetHindranceWalTEM(Hex fromHex, ref bool bWallBocage)
    {
        bool w = false;
        bool b = false;
        bool h = false;
        string sh = "";
        int nRet = GetHindrance(fromHex, ref w, ref b, ref h, ref sh) + m_LOSHex.getTerrainDRM();
        bWallBocage = b || w;
        
        return nRet;
    }

    /// <summary>
    /// Totals hindrance from fromHex to the target. The ref flags are only ever set to true here,
    /// never cleared, so callers start them false; sHindrance is appended to, not replaced, and the
    /// returned count is its final length.
    /// </summary>
    public int GetHindrance(Hex fromHex, ref bool bWall, ref bool bBocage, ref bool bHedge, ref string sHindrance)
    {
        int nFromHexLVL = fromHex.UnitLevel;
        Hex toHex = m_LOSHex;
        int nToHexLVL = toHex.UnitLevel;
        int n2Bottom = 0;
        int nLOSLVL = 0;
        int n2Bottom_Orchard = 0;
        int nLOSLVL_Orchard = 0;
        // Lower of the two endpoint levels; the orchard test on flat-enough lines measures each
        // hex's level from it.
        int nRearBottomLVL = Mathf.Min(nToHexLVL, nFromHexLVL);
        int nBetweenHexesNum = aHexBetweenTarget.Count;
        bool bOkFlat = false;

        // n2Bottom is the climb between the endpoints. Going up from level 1 to level 3 gives 2;
        // when the lower end's level is negative the two levels are added instead, so from -1 up
        // to 2 gives 1. A climb of 2 or less counts as flat enough for the orchard test.
        switch (m_updown)
        {
            case Types.LOSUpDown.flat:
                n2Bottom = 0;
                bOkFlat = true;
                break;

            case Types.LOSUpDown.up:
                if (nFromHexLVL >= 0)
                {
                    n2Bottom = nToHexLVL - nFromHexLVL;
                }
                else
                {
                    n2Bottom = nToHexLVL + nFromHexLVL;
                }
                bOkFlat = n2Bottom <= 2;
                break;

            case Types.LOSUpDown.down:
                if (nToHexLVL >= 0)
                {
                    n2Bottom = nFromHexLVL - nToHexLVL;
                }
                else
                {
                    n2Bottom = nFromHexLVL + nToHexLVL;
                }
                bOkFlat = n2Bottom <= 2;
                break;
        }

        // A climb of 0 or 1 gives threshold -1, a climb of 2 gives 0, and a negative climb matches
        // no case and keeps 0. Steeper lines use each endpoint's level minus 2 for the orchard
        // checks instead.
        if (bOkFlat == true)
        {
            switch (n2Bottom)
            {
                case 0:
                    nLOSLVL = -1;
                    break;
                case 1:
                    nLOSLVL = -1;
                    break;
                case 2:
                    nLOSLVL = 0;
                    break;
            }
        }
        else
        {
            // Example: from level 0 up to level 3 climbs 3, so an orchard counts only in the first
            // listed hex (or first pair in the center case) at level -2 or higher, or in the last
            // listed hex at level 1 or higher.
            nLOSLVL_Orchard = nFromHexLVL - 2;
            n2Bottom_Orchard = nToHexLVL - 2;
        }

        int nHindrance = 0;
        bool bOK = false;
        // Center-case lines list hexes in triples: positions one and two are a side-by-side pair,
        // the third a single hex. Each pair adds only its heavier side and each third hex its own
        // letters. Example: side one "O" and side two "GS" add "GS".
        if (bCenterCase == true)
        {
            Hex SidePlus1 = null;
            Hex SidePlus2 = null;
            int numHindrance1 = 0;
            int numHindrance2 = 0;
            string strHin1 = "";
            string strHin2 = "";
            int i = 0, z = 0;
            foreach (Hex oneHex in aHexBetweenTarget)
            {
                // Example: endpoints at levels 0 and 2 climb 2, giving threshold 0, so an orchard
                // at level 0 passes and one at level -1 does not.
                bOK = (oneHex.UnitLevel - nRearBottomLVL) >= nLOSLVL;
                i += 1;
                // z runs 1, 2, 3 and resets, so a hex's place in the list fixes its role; i counts
                // every hex for the first and last orchard checks.
                switch (++z)
                {
                    case 3:
                        z = 0;
                        if (oneHex.terrainType == Types.TerrainType.Orchard)
                        {
                            if (bOkFlat == true)
                            {
                                if (bOK)
                                {
                                    sHindrance += "O";
                                    nHindrance += 1;
                                }
                            }
                        }
                        // Terrain, wreck and vehicle letters count only on flat lines where the
                        // hex sits at the shooter's level; smoke counts on any line.
                        if (m_updown == Types.LOSUpDown.flat
                        && fromHex.UnitLevel == oneHex.UnitLevel)
                        {
                            switch (oneHex.terrainType)
                            {
                                case Types.TerrainType.Rock:
                                    sHindrance += "R";
                                    nHindrance += 1;
                                    break;

                                case Types.TerrainType.Grain:
                                    sHindrance += "G";
                                    nHindrance += 1;
                                    break;

                                case Types.TerrainType.Marsh:
                                    sHindrance += "M";
                                    nHindrance += 1;
                                    break;

                                case Types.TerrainType.GraveYard:
                                    sHindrance += "Y";
                                    nHindrance += 1;
                                    break;

                                case Types.TerrainType.Brush:
                                    sHindrance += "B";
                                    nHindrance += 1;
                                    break;

                                case Types.TerrainType.Debris:
                                    sHindrance += "D";
                                    nHindrance += 1;
                                    break;

                                case Types.TerrainType.WaterObstacle:
                                    sHindrance += "D";
                                    nHindrance += 1;
                                    break;

                                case Types.TerrainType.Cactus:
                                    sHindrance += "F";
                                    nHindrance += 1;
                                    break;
                            }
                            if (oneHex.nHindranceWrecks > 0)
                            {
                                nHindrance += oneHex.nHindranceWrecks;
                                sHindrance += oneHex.sGetWreckHindrance();
                            }
                            // In the single hex a vehicle counts only if it is not a gun, has not
                            // moved to a new hex and its engine is not started; the paired hexes
                            // drop the engine condition.
                            if (oneHex.TheVehicleInHex != null
                                && oneHex.TheVehicleInHex.bIsVehicleNotGun
                                && oneHex.TheVehicleInHex.bHasMovedToNewHex == false
                                && oneHex.TheVehicleInHex.bIsEngineStarted == false)
                            {
                                nHindrance += 1;
                                sHindrance += oneHex.sGetVehicleHindrance();
                            }

                        }
                        // Each smoke level adds one "S", so smoke level 2 adds "SS" and 2 points.
                        if (oneHex.bSmoke)
                        {
                            for (int sCount = 0; sCount < oneHex.nSmokeLevel; sCount++)
                            {
                                sHindrance += "S";
                                nHindrance += 1;
                            }
                        }
                        break;

                    case 1:
                        // Overwritten on every triple, so after the loop only the last pair's
                        // hexsides are checked.
                        SidePlus1 = oneHex;
                        strHin1 = "";
                        numHindrance1 = 0;
                        // On flat-enough lines the orchard needs bOK; on steeper lines it counts
                        // only if this is the first listed hex at or above the shooter's level
                        // minus 2, or the last listed hex at or above the target's level minus 2.
                        if (oneHex.terrainType == Types.TerrainType.Orchard)
                        {
                            if (bOkFlat == true)
                            {
                                if (bOK)
                                {
                                    strHin1 += "O";
                                    numHindrance1 += 1;
                                }
                            }
                            else if ((i == 1 && oneHex.UnitLevel >= nLOSLVL_Orchard) || ((i == nBetweenHexesNum || nBetweenHexesNum == -1) && oneHex.UnitLevel >= n2Bottom_Orchard))
                            {
                                strHin1 += "O";
                                numHindrance1 += 1;
                            }
                        }
                        if (m_updown == Types.LOSUpDown.flat
                        && fromHex.UnitLevel == oneHex.UnitLevel)
                        {
                            switch (oneHex.terrainType)
                            {
                                case Types.TerrainType.Rock:
                                    strHin1 += "R";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Grain:
                                    strHin1 += "G";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Marsh:
                                    strHin1 += "M";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.GraveYard:
                                    strHin1 += "Y";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Brush:
                                    strHin1 += "B";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Debris:
                                    strHin1 += "D";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.WaterObstacle:
                                    strHin1 += "D";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Cactus:
                                    strHin1 += "F";
                                    numHindrance1 += 1;
                                    break;
                            }
                            if (oneHex.nHindranceWrecks > 0)
                            {
                                numHindrance1 += oneHex.nHindranceWrecks;
                                strHin1 += oneHex.sGetWreckHindrance();
                            }
                            if (oneHex.TheVehicleInHex != null
                            && oneHex.TheVehicleInHex.bIsVehicleNotGun
                            && oneHex.TheVehicleInHex.bHasMovedToNewHex == false)
                            {
                                numHindrance1 += 1;
                                strHin1 += oneHex.sGetVehicleHindrance();
                            }

                        }
                        if (oneHex.bSmoke)
                        {
                            for (int sCount = 0; sCount < oneHex.nSmokeLevel; sCount++)
                            {
                                strHin1 += "S";
                                numHindrance1 += 1;
                            }
                        }
                        // Side one's points reach the total now, but its letters wait for the
                        // comparison at position two.
                        if (numHindrance1 > 0)
                        {
                            nHindrance += numHindrance1;
                        }
                        break;

                    case 2:
                        SidePlus2 = oneHex;
                        strHin2 = "";
                        numHindrance2 = 0;
                        // Same orchard rule as side one, except the first-pair test uses i == 2
                        // because this is the second listed hex.
                        if (oneHex.terrainType == Types.TerrainType.Orchard)
                        {
                            if (bOkFlat == true & bOK)
                            {
                                strHin2 += "O";
                                numHindrance2 += 1;
                            }
                            else if (bOkFlat == false && ((i == 2 && oneHex.UnitLevel >= nLOSLVL_Orchard) || ((i == nBetweenHexesNum || nBetweenHexesNum == -1) && oneHex.UnitLevel >= n2Bottom_Orchard)))
                            {
                                strHin2 += "O";
                                numHindrance2 += 1;
                            }
                        }
                        if (m_updown == Types.LOSUpDown.flat
                        && fromHex.UnitLevel == oneHex.UnitLevel)
                        {
                            switch (oneHex.terrainType)
                            {
                                case Types.TerrainType.Rock:
                                    strHin2 += "R";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Grain:
                                    strHin2 += "G";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Marsh:
                                    strHin2 += "M";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.GraveYard:
                                    strHin2 += "Y";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Brush:
                                    strHin2 += "B";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Debris:
                                    strHin2 += "D";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.WaterObstacle:
                                    strHin2 += "D";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Cactus:
                                    strHin2 += "F";
                                    numHindrance2 += 1;
                                    break;
                            }
                            if (oneHex.nHindranceWrecks > 0)
                            {
                                numHindrance2 += oneHex.nHindranceWrecks;
                                strHin2 += oneHex.sGetWreckHindrance();
                            }
                            if (oneHex.TheVehicleInHex != null
                                && oneHex.TheVehicleInHex.bIsVehicleNotGun
                                && oneHex.TheVehicleInHex.bHasMovedToNewHex == false)
                            {
                                numHindrance2 += 1;
                                strHin2 += oneHex.sGetVehicleHindrance();
                            }

                        }
                        if (oneHex.bSmoke)
                        {
                            for (int sCount = 0; sCount < oneHex.nSmokeLevel; sCount++)
                            {
                                strHin2 += "S";
                                numHindrance2 += 1;
                            }
                        }
                        // Keeps the side with more points, and a tie takes side two: one point
                        // each appends side two's letters.
                        if (numHindrance1 > numHindrance2)
                        {
                            sHindrance += strHin1;
                            nHindrance += numHindrance1;
                        }
                        else
                        {
                            sHindrance += strHin2;
                            nHindrance += numHindrance2;
                        }
                        break;
                }
            }
            // Checks the hexsides from each side of the last pair to the target and between the
            // two sides. A center-case list needs at least two hexes so both sides are set here.
            Types.HexSideType hse = SidePlus1.getHexSideToHex(toHex);
            if (hse == Types.HexSideType.Wall) bWall = true;
            if (hse == Types.HexSideType.Bocage) bBocage = true;
            if (hse == Types.HexSideType.Hedge) bHedge = true;
            hse = SidePlus2.getHexSideToHex(toHex);
            if (hse == Types.HexSideType.Wall) bWall = true;
            if (hse == Types.HexSideType.Bocage) bBocage = true;
            if (hse == Types.HexSideType.Hedge) bHedge = true;
            hse = SidePlus1.getHexSideToHex(SidePlus2);
            if (hse == Types.HexSideType.Wall) bWall = true;
            if (hse == Types.HexSideType.Bocage) bBocage = true;
            if (hse == Types.HexSideType.Hedge) bHedge = true;
        }
        else
        {
            // Other lines group consecutive hexes at the same distance from fromHex. The first hex
            // of a group builds strHin1, and a later hex builds strHin2 and replaces the group
            // result when it has more points than that first hex. Ties keep the first. A group's
            // result is appended when the next distance begins and once more after the loop.
            int hexDist = -1;
            int hexOldDist = -1;
            Hex toSide = null;
            int numHindrance1 = 0;
            int numHindrance2 = 0;
            string strHin1 = "";
            string strHin2 = "";
            string strHin_for_returnValue = "";
            int numHindrance = 0;
            bool bOnStraightRoad = false;
            int count = 0;
            foreach (Hex oneHex in aHexBetweenTarget)
            {
                count++;
                bOK = (oneHex.UnitLevel - nRearBottomLVL) >= nLOSLVL;
                bOnStraightRoad = false;
                if (bStraightCase == true)
                {
                    // On a straight line, a hex that carries both roads for this case number skips
                    // its orchard and terrain letters; wrecks, vehicles and smoke still count.
                    bOnStraightRoad = oneHex.GetBothRoadsOnStraightCase(m_nCase);
                }
                toSide = oneHex;
                // Example: hexes at distances 1, 2, 2, 3 form groups {1}, {2, 2} and {3}, so the
                // two distance-2 hexes yield one result.
                hexDist = myFunctions.Functions.hexDistance(fromHex, oneHex);
                if (hexDist != hexOldDist)
                {
                    hexOldDist = hexDist;
                    // Commits the previous group before the reset; on the first hex both values
                    // are still empty and zero.
                    sHindrance += strHin_for_returnValue;
                    nHindrance += numHindrance;
                    strHin1 = "";
                    numHindrance1 = 0;
                    if (oneHex.terrainType == Types.TerrainType.Orchard && !bOnStraightRoad)
                    {
                        if (bOkFlat == true)
                        {
                            if (bOK)
                            {
                                strHin1 += "O";
                                numHindrance1 += 1;
                            }
                        }
                        else if ((count == 1 && oneHex.UnitLevel >= nLOSLVL_Orchard) || (count == nBetweenHexesNum && oneHex.UnitLevel >= n2Bottom_Orchard))
                        {
                            strHin1 += "O";
                            numHindrance1 += 1;
                        }
                    }
                    if (m_updown == Types.LOSUpDown.flat
                    && fromHex.UnitLevel == oneHex.UnitLevel)
                    {
                        if (!bOnStraightRoad)
                        {
                            switch (oneHex.terrainType)
                            {
                                case Types.TerrainType.Rock:
                                    strHin1 += "R";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Grain:
                                    strHin1 += "G";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Marsh:
                                    strHin1 += "M";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.GraveYard:
                                    strHin1 += "Y";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Brush:
                                    strHin1 += "B";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Debris:
                                    strHin1 += "D";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.WaterObstacle:
                                    strHin1 += "D";
                                    numHindrance1 += 1;
                                    break;

                                case Types.TerrainType.Cactus:
                                    strHin1 += "F";
                                    numHindrance1 += 1;
                                    break;

                            }
                        }
                        if (oneHex.nHindranceWrecks > 0)
                        {
                            numHindrance1 += oneHex.nHindranceWrecks;
                            strHin1 += oneHex.sGetWreckHindrance();
                        }
                        if (oneHex.TheVehicleInHex != null
                        && oneHex.TheVehicleInHex.bIsVehicleNotGun
                        && oneHex.TheVehicleInHex.bHasMovedToNewHex == false)
                        {
                            numHindrance1 += 1;
                            strHin1 += oneHex.sGetVehicleHindrance();
                        }

                    }
                    if (oneHex.bSmoke)
                    {
                        for (int sCount = 0; sCount < oneHex.nSmokeLevel; sCount++)
                        {
                            strHin1 += "S";
                            numHindrance1 += 1;
                        }
                    }
                    // The first hex's result stands for the group until a later hex at the same
                    // distance beats it.
                    strHin_for_returnValue = strHin1;
                    numHindrance = numHindrance1;
                }
                else
                {
                    strHin2 = "";
                    numHindrance2 = 0;
                    if (oneHex.terrainType == Types.TerrainType.Orchard && !bOnStraightRoad)
                    {
                        if (bOkFlat == true)
                        {
                            if (bOK)
                            {
                                strHin2 += "O";
                                numHindrance2 += 1;
                            }
                        }
                        else if ((count == 1 && oneHex.UnitLevel >= nLOSLVL_Orchard) || (count == nBetweenHexesNum && oneHex.UnitLevel >= n2Bottom_Orchard))
                        {
                            strHin2 += "O";
                            numHindrance2 += 1;
                        }
                    }
                    if (m_updown == Types.LOSUpDown.flat
                    && fromHex.UnitLevel == oneHex.UnitLevel)
                    {
                        if (!bOnStraightRoad)
                        {
                            switch (oneHex.terrainType)
                            {
                                case Types.TerrainType.Rock:
                                    strHin2 += "R";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Grain:
                                    strHin2 += "G";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Marsh:
                                    strHin2 += "M";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.GraveYard:
                                    strHin2 += "Y";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Brush:
                                    strHin2 += "B";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Debris:
                                    strHin2 += "D";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.WaterObstacle:
                                    strHin2 += "D";
                                    numHindrance2 += 1;
                                    break;

                                case Types.TerrainType.Cactus:
                                    strHin2 += "F";
                                    numHindrance2 += 1;
                                    break;

                            }
                        }
                        if (oneHex.nHindranceWrecks > 0)
                        {
                            numHindrance2 += oneHex.nHindranceWrecks;
                            strHin2 += oneHex.sGetWreckHindrance();
                        }
                        if (oneHex.TheVehicleInHex != null
                        && oneHex.TheVehicleInHex.bIsVehicleNotGun
                        && oneHex.TheVehicleInHex.bHasMovedToNewHex == false)
                        {
                            numHindrance2 += 1;
                            strHin2 += oneHex.sGetVehicleHindrance();
                        }

                    }
                    if (oneHex.bSmoke)
                    {
                        for (int sCount = 0; sCount < oneHex.nSmokeLevel; sCount++)
                        {
                            strHin2 += "S";
                            numHindrance2 += 1;
                        }
                    }
                    // Compares against the group's first hex; equal points keep the first hex's
                    // letters.
                    if (numHindrance1 < numHindrance2)
                    {
                        strHin_for_returnValue = strHin2;
                        numHindrance = numHindrance2;
                    }
                }
            }
            // Appends the final group, which no distance change commits inside the loop.
            sHindrance += strHin_for_returnValue;
            nHindrance += numHindrance;
            // toSide is the last listed hex, and only its hexside to the target sets the wall,
            // bocage and hedge flags; an empty list sets none.
            if (toSide != null)
            {
                Types.HexSideType hse = toSide.getHexSideToHex(toHex);
                if (hse == Types.HexSideType.Wall) bWall = true;
                if (hse == Types.HexSideType.Bocage) bBocage = true;
                if (hse == Types.HexSideType.Hedge) bHedge = true;
            }
        }
        // The letter string is the authority. The center path's early add of side one is
        // corrected here, so every letter counts one. This assumes the wreck and vehicle helpers
        // return one letter per point.
        if (nHindrance != sHindrance.Length)
        {
            nHindrance = sHindrance.Length;
        }
        return nHindrance;
    }

    public int GetSmokeHindrance()
    {
        int nSmoke = 0;
        foreach (Hex oneHex in aHexBetweenTarget)
        {
        }
        return nSmoke;
    }


}
