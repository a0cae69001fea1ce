/*
 * A map is built in the map editor scene, saved to a file and loaded back into the same HexField,
 * and every ground hex must then match its state from before the save. Use drives the editor the
 * way the mouse does: it picks a tool, hovers a point inside a hex and applies the tool there.
 * Snapshot turns each hex into one line of text, so a single array comparison checks the whole
 * map.
 */
using System.Globalization;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class MapLoaderTests
    {
        // A map edited in the map editor (hill, woods, building, road, wall, hedge), saved through SaveFromHexField and
        // loaded back through LoadFromTextFile, has every hex as before: terrain, elevation, hexsides and the objects on it.
        [Fact]
        public void SavedMapLoadsBackTheSame()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            Assert.True(Scenes.Load("MapCreator"));
            var edit = (WorldMapEdit)Commands.Live("WorldMapEdit");
            var loader = edit.MapLoader;
            // Creates a 14 by 12 European map with no water; the three false flags are passed as
            // they stand.
            edit.createNewMap(14, 12, 0, "Round Trip", false, false, false, Types.ScenarioTheater.European);
            // Two elevation tools are applied to the same hex, and the assertion below expects a
            // Hill_2 tile somewhere on the map.
            Use(edit, "ElevationUp_3", 4, 5);
            Use(edit, "ElevationUp", 4, 5);
            Use(edit, "Woods_3", 9, 7);
            Use(edit, "2_Stone House", 7, 2);
            // Applies Dirt toward side 1 of column 6, rows 1 through 9, so the road tiles are
            // chained across nine hexes.
            for (int z = 1; z < 10; z++) Use(edit, "Dirt", 6, z, 1);
            Use(edit, "Wall", 2, 9, 0);
            Use(edit, "Hedge", 11, 2, 1);
            var before = Snapshot(loader.HexField);
            Assert.Contains(before, s => s.Contains("Hill_2"));
            Assert.Contains(before, s => s.Contains("StoneBuilding"));

            // The save and load use the same HexField, so the second snapshot reads the hexes that
            // the load rewrote.
            loader.SaveFromHexField(loader.HexField, "Round Trip.map");
            loader.LoadFromTextFile(loader.HexField, "Round Trip.map");
            Assert.Equal(before, Snapshot(loader.HexField));
        }

        // As MapEdit does for the mouse over the hex (toward side d when given): the tool is chosen, hovered, clicked.
        static void Use(WorldMapEdit edit, string tool, int s, int z, int d = -1)
        {
            // Searches inactive children too, and Single throws unless exactly one toggle has the
            // tool's name.
            edit.SetActiveEditScrollToggle(((Component)Commands.Live("PanelMainEditMap")).GetComponentsInChildren<EditScrollToggle>(true).Single(t => t.name == "EditScrollToggle_" + tool));
            var h = edit.MapLoader.HexField.getHex(s, z);
            // With no side, the hex centre is used; otherwise the point lies 60% of the way from
            // the flat centre to the midpoint of edge d, so d=1 uses drawPoints 1 and 2.
            var p = d < 0 ? h.getCenter() : Vector3.Lerp(h.centerFlat, (h.drawPoints[d] + h.drawPoints[d + 1]) / 2f, 0.6f);
            edit.HooverHex(h, p, true);
            edit.ChangeTerrain(h, p);
        }

        /// <summary>
        /// One line per ground hex, in getAllGroundHex order; missing walls, tiles or buildings
        /// join as empty text.
        /// </summary>
        static string[] Snapshot(HexField field) => field.getAllGroundHex().Select(h => string.Join(" ", h.sName, h.terrainType, h.Elevation, h.BuildingElevation,
            h.NOhexSide, h.OhexSide, h.SOhexSide, h.SWhexSide, h.WhexSide, h.NWhexSide,
            h.NO_WallHedge?.name, h.O_WallHedge?.name, h.SO_WallHedge?.name, h.Hill_Tile?.sName, h.Road_Tile_Flat?.sName, h.Road_Tile_Hill?.sName, h.Road_Tile_Valley?.sName,
            h.m_BuildingRoot?.sGetBuildingRootValues(),
            string.Join(",", h.aTrees.Select(t => t.treeType + " " + t.nID + " " + F(t.transform.position.x) + " " + F(t.transform.position.z) + " " + F(t.fEulerRotation))))).ToArray();

        /// <summary>
        /// Positions are rounded to two decimals with a fixed culture, so 3.14159 gives "3.14" in
        /// any locale and small float drift does not fail the match.
        /// </summary>
        static string F(float f) => f.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
