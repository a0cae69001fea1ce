using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The map editor as a person uses it from the main menu: clicks, keys and the mouse over hexes.
    [Collection("StubEngine")]
    public class MapEditorTests
    {
        // A new ocean map is made and grain put on two of its hexes, then saved: the draft is an ocean map holding the grain.
        // A new desert map is made (its ground in the desert look) and shifted: the follow-up map holds its sand moved.
        [Fact]
        public void OceanAndDesertMapsAreMadeEditedAndShifted()
        {
            using var game = new TestGame(steam: true);
            var sa = game.OwnStreamingAssets();
            TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.EditMap", "frames 10");
            NewMap("Coast", "type PanelNewMapDialog.SliderWaterOnOff 2", "click PanelNewMapDialog.SliderWaterOnOffChange");
            TestGame.Run("click PanelMainEditMap.ToggleTerrain", "click EditScrollToggle[EditScrollToggle_Grain].SetOn",
                "hex 6 6 1", "key Mouse0", "hex 6 7 1", "key Mouse0", "click PanelMainEditMap.SaveMap");
            var coast = File.ReadAllLines(Path.Combine(sa, "Maps/Draft/Coast.map"));
            Assert.Equal("1", coast[0].Split(';')[6]);
            Assert.Equal(new[] { "Hex;6;6", "Hex;6;7" }, Hexes(coast, Types.TerrainType.Grain));

            // The desert theatre sets the water slider back to none (the scene calls its handler then).
            NewMap("Dunes", "type PanelNewMapDialog.SliderTheater 1", "click PanelNewMapDialog.SliderTheaterChange", "click PanelNewMapDialog.SliderWaterOnOffChange");
            var edit = (WorldMapEdit)Commands.Live("WorldMapEdit");
            Assert.Equal(1f, edit.MapLoader.HexField.getHex(5, 5).Hill_Tile.GetComponent<MeshRenderer>().material.GetVector("_Variation").z);
            TestGame.Run("click PanelMainEditMap.ToggleTerrain", "click EditScrollToggle[EditScrollToggle_Beach].SetOn", "hex 5 5", "key Mouse0",
                "click PanelMainEditMap.SaveMap", "click PanelMainEditMap.ShiftMap", "type PanelShiftMapDialog.ToggleRight true",
                "click PanelShiftMapDialog.ToggleRightClick", "type PanelShiftMapDialog.MapShiftBy_Slider 2",
                "click PanelShiftMapDialog.MapShiftBy_Slider_Change", "click PanelShiftMapDialog.ButtonShiftMapClick");
            Assert.Equal(new[] { "Hex;5;3" }, Hexes(File.ReadAllLines(Path.Combine(sa, "Maps/Draft/Dunes_1.map")), Types.TerrainType.Beach));
        }

        // A railway over three hexes and two deco pieces (a mast where it is put, a centre piece) are placed, saved and load back.
        [Fact]
        public void RailwayAndDecoAreSavedAndLoadBack()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.EditMap", "frames 10");
            NewMap("Junction");
            TestGame.Run("type PanelMainEditMap.mToggleViewRoadBridges true", "click PanelMainEditMap.ToggleRoadBridges", "click EditScrollToggle[EditScrollToggle_Railway_Straight].SetOn",
                "hex 4 5 0", "key Mouse0", "hex 5 5 0", "key Mouse0", "hex 6 5 0", "key Mouse0",
                "type PanelMainEditMap.mToggleViewDeco true", "click PanelMainEditMap.ToggleDeco", "hex 8 8", "key Mouse0",
                "click \"EditScrollToggle[EditScrollToggle_2_Well].SetOn\"", "hex 9 8", "key Mouse0", "click PanelMainEditMap.SaveMap",
                "click PanelMainEditMap.LoadMap", "click TextScrollContentToggle[Junction].SetOn", "click PanelLoadMapDialog.LoadMap");
            var field = ((WorldMapEdit)Commands.Live("WorldMapEdit")).MapLoader.HexField;
            Assert.All(new[] { 4, 5, 6 }, s => Assert.True(field.getHex(s, 5).bHasRailroad));
            Assert.Equal(new[] { "0 Mast", "2 Center" }, new[] { field.getHex(8, 8), field.getHex(9, 8) }.SelectMany(h => h.aDekos).Select(d => d.nID + " " + d.dekoType));
        }

        // The editor's keys: R turns the building about to be placed, Tab takes the roofs off, H twice writes the map's picture,
        // which the load dialog shows.
        [Fact]
        public void EditorKeysTurnBuildingsShowLevelsAndTakeThePicture()
        {
            using var game = new TestGame(steam: true);
            var sa = game.OwnStreamingAssets();
            TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.EditMap", "frames 10");
            NewMap("Village");
            TestGame.Run("type PanelMainEditMap.mToggleBuildings true", "click PanelMainEditMap.ToggleBuildings",
                "click \"EditScrollToggle[EditScrollToggle_2_Stone House].SetOn\"", "hex 5 5", "key Mouse0");
            var loader = ((WorldMapEdit)Commands.Live("WorldMapEdit")).MapLoader;
            int facing = loader.aBuildingRoots.Single().nBuidlingDirection;
            TestGame.Run("key R", "key Mouse0");
            Assert.Equal((facing + 1) % 6, loader.aBuildingRoots.Single().nBuidlingDirection);
            TestGame.Run("key Tab");
            Assert.All(loader.aBuildings, b => Assert.Equal(b.BuildingLevel != Types.BuildingLevelType.Roof, b.MeshRenderer.enabled));
            TestGame.Run("key H", "frames 1", "key H", "frames 5", "click PanelMainEditMap.SaveMap");
            Assert.True(File.Exists(Path.Combine(sa, "Pictures/Village MAP.png")));
            TestGame.Run("click PanelMainEditMap.LoadMap", "click TextScrollContentToggle[Village].SetOn");
            Assert.True(((PanelLoadMapDialog)Commands.Live("PanelLoadMapDialog")).MapImage.enabled);
        }

        // A path is put on a side; a right click over a trench (no side to take there) leaves the path's side to be taken off.
        [Fact]
        public void PathIsTakenOffAfterARightClickOverATrench()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.EditMap", "frames 10");
            NewMap("Lanes");
            TestGame.Run("click PanelMainEditMap.ToggleTerrain", "click EditScrollToggle[EditScrollToggle_Trench].SetOn", "hex 8 8", "key Mouse0",
                "type PanelMainEditMap.mToggleViewRoadBridges true", "click PanelMainEditMap.ToggleRoadBridges",
                "click EditScrollToggle[EditScrollToggle_Path].SetOn", "hex 5 5 1", "key Mouse0");
            var hex = ((WorldMapEdit)Commands.Live("WorldMapEdit")).MapLoader.HexField.getHex(5, 5);
            Assert.Equal(Types.HexSideType.Path, hex.OhexSide);
            TestGame.Run("hex 8 8 1", "key Mouse1", "frames 1", "hex 5 5 1", "key Mouse1", "frames 1");
            Assert.Equal(Types.HexSideType.none, hex.OhexSide);
        }

        // Two walls are put on a hex's sides; a right click over a side of a trench (no wall may stand there) takes neither off.
        [Fact]
        public void RightClickOverATrenchLeavesTheWallsElsewhere()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.EditMap", "frames 10");
            NewMap("Walls");
            TestGame.Run("click PanelMainEditMap.ToggleTerrain", "click EditScrollToggle[EditScrollToggle_Trench].SetOn", "hex 8 8", "key Mouse0",
                "type PanelMainEditMap.mToggleWallHedges true", "click PanelMainEditMap.ToggleWallHedges", "click EditScrollToggle[EditScrollToggle_Wall].SetOn",
                "hex 5 5 0", "key Mouse0", "hex 5 5 1", "key Mouse0", "hex 5 5 0", "frames 1", "hex 8 8 1", "key Mouse1", "frames 1");
            var hex = ((WorldMapEdit)Commands.Live("WorldMapEdit")).MapLoader.HexField.getHex(5, 5);
            Assert.Equal(new[] { Types.HexSideType.Wall, Types.HexSideType.Wall }, new[] { hex.NOhexSide, hex.OhexSide });
        }

        // The hexes of a draft's lines with that terrain, as "Hex;S;Z".
        static string[] Hexes(string[] lines, Types.TerrainType t) =>
            lines.Where(l => l.StartsWith("Hex;") && l.Split(';')[3] == ((int)t).ToString()).Select(l => string.Join(";", l.Split(';').Take(3))).ToArray();

        static void NewMap(string name, params string[] options)
        {
            TestGame.Run("click PanelMainEditMap.NewMap", "type PanelNewMapDialog.MapNameInput " + name, "click PanelNewMapDialog.MapNameCheck");
            TestGame.Run(options);
            TestGame.Run("click PanelNewMapDialog.ButtonNewMapClick", "frames 3");
        }

        // The map editor's shift dialog proposes the follow-up name of a map ending in a number: Road_12 becomes Road_13.
        [Fact]
        public void ShiftedMapIsNamedWithTheNextNumber()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.EditMap", "frames 10", "click PanelMainEditMap.NewMap", "type PanelNewMapDialog.MapNameInput Road_12",
                "click PanelNewMapDialog.MapNameCheck", "click PanelNewMapDialog.ButtonNewMapClick", "frames 3", "click PanelMainEditMap.SaveMap",
                "click PanelMainEditMap.ShiftMap");
            Assert.Equal("Road_13", ((PanelShiftMapDialog)Commands.Live("PanelShiftMapDialog")).MapNameInput.text);
        }
    }
}
