/*
 * Builds a hex field in memory, sets terrain and hexsides through a callback, and checks what a
 * Ring computes from it. For infantry it checks reachable hexes, MPs left and paths; for an
 * armoured car it checks reach and paths; it also checks LOS lines. The LOS tests turn the ring's
 * lines into text and read that text back into a hex's LOS list, then query the list. Fence blocks
 * all six sides of a hex and Walk steps a fixed number of hexes in one direction.
 */
using System;
using System.Collections.Generic;
using Types;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Movement rings, paths and LOS lines on a small HexField built as the map loader builds it.
    // Ring MPs are doubled: clear costs 2, woods 4, a wall hexside 2 more. Hex compares by
    // its sort key, so membership is checked with List.Contains (reference), not Assert.Contains.
    [Collection("StubEngine")]
    public class RingTests
    {
        static HexField NewField(Action<HexField> terrain)
        {
            HexField hf = new HexField();
            hf.createHexfield(Vector3.zero, 3.42f, 24, 24, 1, false, false, null);
            // Links each hex to its neighbours. The terrain callbacks need these links, since they
            // reach hexes through hNO, hSW, hO and the like.
            hf.getNeigbours();
            terrain(hf);
            hf.createUpperLevels(false);
            return hf;
        }

        // Sets all six hexsides of h, on both sides.
        static void Fence(Hex h, HexSideType t)
        {
            h.NOhexSide = h.OhexSide = h.SOhexSide = h.SWhexSide = h.WhexSide = h.NWhexSide = t;
            // Each neighbour's facing side is set too (NO faces SW, O faces W, SO faces NW), so
            // the hexside is seen from either hex.
            h.hNO.SWhexSide = t; h.hO.WhexSide = t; h.hSO.NWhexSide = t;
            h.hSW.NOhexSide = t; h.hW.OhexSide = t; h.hNW.SOhexSide = t;
        }

        static Hex Walk(Hex h, Func<Hex, Hex> step, int n)
        {
            // Applies step n times; with n zero it returns h itself. For example, Walk(c, h =>
            // h.hW, 4) is the hex four hW steps from c.
            for (int i = 0; i < n; i++) h = step(h);
            return h;
        }

        [Fact]
        public void InfantryRingFollowsTerrainAndFindsPaths()
        {
            using var game = new TestGame(steam: true);
            Hex c = null, woods = null, walled = null, cliffed = null;
            HexField hf = NewField(f =>
            {
                c = f.getHex(10, 10);
                woods = c.hNO; woods.terrainType = TerrainType.Woods;
                walled = c.hSW.hSW; Fence(walled, HexSideType.Wall);
                cliffed = c.hO; Fence(cliffed, HexSideType.Cliff);
            });
            // With 8 MPs at 2 per open hex, four steps is the farthest reach, so edge is just in
            // reach and beyond is one hex past it.
            Hex edge = Walk(c, h => h.hW, 4), beyond = edge.hW;

            Ring ring = new Ring(hf, 9, RingUsageType.InfantryUsage);
            ring.SetFraction(Fraction.Allied);
            ring.spreadBig(c, 8, MovementType.InfantryType, false, false, 1, 0);
            List<Hex> reach = new List<Hex>();
            Assert.True(ring.getReachableHex(reach));
            Assert.True(reach.Contains(woods));
            Assert.True(reach.Contains(walled));
            Assert.True(reach.Contains(edge));
            // Although cliffed is next to c, a cliff on every side keeps infantry out.
            Assert.False(reach.Contains(cliffed));
            Assert.False(reach.Contains(beyond));
            // Every hex costs at least 2, so 8 MPs can never reach past distance 4.
            Assert.All(reach, h => Assert.InRange(myFunctions.Functions.hexDistance(c, h), 0, 4));

            // MPs left: open 8-2, woods 8-4, two hexes with a wall 8-2-4, four open hexes 0.
            Assert.Equal(6, ring.getPathInfantry(c.hW, c));
            Assert.Equal(4, ring.getPathInfantry(woods, c));
            Assert.Equal(2, ring.getPathInfantry(walled, c));
            // Each getPathInfantry call replaces aHexNodePath, so the path checked below is the
            // one to edge.
            Assert.Equal(0, ring.getPathInfantry(edge, c));
            // The path runs target first to the start, hex by adjacent hex.
            List<RingNode> path = ring.aHexNodePath;
            // Five nodes: edge, the three open hexes between, and c.
            Assert.Equal(5, path.Count);
            Assert.Same(edge, path[0].AnchorHex);
            Assert.Same(c, path[4].AnchorHex);
            for (int i = 1; i < path.Count; i++)
                Assert.True(path[i].AnchorHex.bIsAdjacent(path[i - 1].AnchorHex));

            Assert.Equal(-1, ring.getPathInfantry(cliffed, c));
            // A target out of reach returns -1 and leaves the path empty, not the path from the
            // call before.
            Assert.Empty(ring.aHexNodePath);
            Assert.Equal(-1, ring.getPathInfantry(beyond, c));
            Assert.Empty(ring.aHexNodePath);
        }

        // Entering a sangar costs as much as open ground.
        [Fact]
        public void InfantryPaysToEnterASangar()
        {
            using var game = new TestGame(steam: true);
            Hex c = null, sangar = null;
            HexField hf = NewField(f => { c = f.getHex(10, 10); sangar = c.hO; sangar.terrainType = TerrainType.Sangar; });

            Ring ring = new Ring(hf, 9, RingUsageType.InfantryUsage);
            ring.SetFraction(Fraction.Allied);
            ring.spreadBig(c, 8, MovementType.InfantryType, false, false, 1, 0);
            // 8 - 6 = 2, the cost of one clear hex.
            Assert.Equal(6, ring.getPathInfantry(sangar, c));
        }

        // An armoured car (6 per open hex) may not cross a wall; it drives round the walled hex.
        [Fact]
        public void VehicleRingDoesNotCrossWalls()
        {
            using var game = new TestGame(steam: true);
            Hex c = null, walled = null;
            HexField hf = NewField(f => { c = f.getHex(10, 10); walled = c.hO.hO; Fence(walled, HexSideType.Wall); });

            Ring ring = new Ring(hf, 12, RingUsageType.VehicleUsage);
            ring.SetFraction(Fraction.Allied);
            // The straight way c, c.hO, walled, walled.hO is cut at the wall, so walled.hO can
            // only be reached by a way round it.
            ring.spreadBig(c, 40, MovementType.ArmoredCarType, false, false, 0, 0);
            List<RoLoc> locs = new List<RoLoc>();
            List<Hex> reach = new List<Hex>();
            ring.getReachableRoLoc(locs, reach);
            Assert.True(reach.Contains(walled.hO));
            Assert.False(reach.Contains(walled));
            Assert.True(ring.getPathVehicle(walled.hO, VehicleDirection.undefined) >= 0);
            // As with infantry, the path lists the target first, so its last node is the start.
            Assert.Same(c, ring.aHexNodePath[ring.aHexNodePath.Count - 1].AnchorHex);
            Assert.True(ring.aHexNodePath.TrueForAll(n => n.AnchorHex != walled));
            // Walls on all six sides leave the walled hex itself with no path.
            Assert.Equal(-1, ring.getPathVehicle(walled, VehicleDirection.undefined));
        }

        [Fact]
        public void LosLinesAreReadBackWithWoodsHidingTheHexBehind()
        {
            using var game = new TestGame(steam: true);
            Hex c = null, woods = null;
            HexField hf = NewField(f => { c = f.getHex(10, 10); woods = c.hO.hO; woods.terrainType = TerrainType.Woods; });
            // The World component is made only to load the LOS value table from its resource file,
            // which the ring then takes.
            World world = new GameObject("World").AddComponent<World>();
            world.LoadLOSValuesFromResouceFile();
            Ring ring = new Ring(hf, 8, RingUsageType.LoadSaveLos);
            ring.loadLosValues(world.aLOSValues);

            // Read back as MapLoader reads the final map's LOS section.
            Hex from = null;
            // A line starting with H names the source hex by three numbers. Every other line is a
            // six-field entry added to the last hex named.
            foreach (string s in ring.getLOSListOfLists(c, 8).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] t = s.Split(';');
                if (t[0] == "H")
                    from = hf.getHex(int.Parse(t[1]), int.Parse(t[2]), int.Parse(t[3]));
                else
                    from.AddLOStoHex(t[0], t[1], t[2], t[3], t[4], t[5], hf);
            }
            // The H line named c, so every entry went into c's list.
            Assert.Same(c, from);
            bool Sees(Hex h) => c.aLOStoHex.Exists(l => l.m_LOSHex == h);
            Assert.True(Sees(c.hO));
            Assert.True(Sees(woods));
            // The woods two hO steps away is seen, but the hex two past it is not: the woods
            // blocks the line.
            Assert.False(Sees(woods.hO.hO));
            Assert.True(Sees(Walk(c, h => h.hW, 8)));
            // Range is the hex distance: four hW steps give 4.
            Assert.Equal(4, c.aLOStoHex.Find(l => l.m_LOSHex == Walk(c, h => h.hW, 4)).nRange);
        }

        // The line from 10.10 to 12.10 runs along the hexside between 11.10 and 11.11; the worse
        // side counts, here the water obstacle on side one.
        [Fact]
        public void HexsideLosLineCountsAWaterObstacleOnSideOne()
        {
            using var game = new TestGame(steam: true);
            Hex c = null, target = null;
            // Only 11.10 gets the water obstacle; 11.11, across the hexside, stays clear.
            HexField hf = NewField(f => { c = f.getHex(10, 10); target = f.getHex(12, 10); f.getHex(11, 10).terrainType = TerrainType.WaterObstacle; });
            World world = new GameObject("World").AddComponent<World>();
            world.LoadLOSValuesFromResouceFile();
            Ring ring = new Ring(hf, 8, RingUsageType.LoadSaveLos);
            ring.loadLosValues(world.aLOSValues);
            // H lines are skipped because the entries are added straight to c.
            foreach (string s in ring.getLOSListOfLists(c, 2).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] t = s.Split(';');
                if (t[0] != "H")
                    c.AddLOStoHex(t[0], t[1], t[2], t[3], t[4], t[5], hf);
            }

            bool wall = false, bocage = false, hedge = false;
            string sHindrance = "";
            // GetHindrance fills the flags and sHindrance by ref and returns the hindrance from
            // the worse side, here 1 with code D.
            Assert.Equal(1, c.aLOStoHex.Find(l => l.m_LOSHex == target).GetHindrance(c, ref wall, ref bocage, ref hedge, ref sHindrance));
            Assert.Equal("D", sHindrance);
        }
    }
}
