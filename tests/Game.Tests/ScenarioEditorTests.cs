using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class ScenarioEditorTests
    {
        // The shipped sample (made in the editor) is loaded in the editor, two units get a status there, it is saved through
        // ScenarioLoader.SaveScenarioToFile and loaded back through LoadScenarioFromFile: every unit, its hex and status and
        // every victory location come back the same.
        [Fact]
        public void SavedScenarioLoadsBackWithTheSameUnitsAndVictoryLocations()
        {
            using var game = new TestGame(steam: true);
            string project = Application.streamingAssetsPath;
            var sa = game.OwnStreamingAssets();
            foreach (var file in new[] { "Maps/Final/Sample Fields.final", "Scenarios/Single/Sample Clash.scen" })
                File.Copy(Path.Combine(project, file), Path.Combine(sa, file));
            TestGame.Load("ScenarioCreator");
            var edit = (WorldScenarioEdit)Commands.Live("WorldScenarioEdit");
            edit.StartLoadingTheScenario("Sample Clash.scen", Types.ScenarioTypeToLoad.SingleScenario);
            StubEngine.RunFrames(20);
            var broken = edit.MapLoader.HexField.getHex(4, 7);
            edit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Broken;
            edit.SetContent(broken, broken.centerFlat, Types.VehicleDirection.undefined);
            var immobile = edit.MapLoader.HexField.getHex(8, 3);
            edit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Immobilized;
            edit.SetContent(immobile, immobile.centerFlat, Types.VehicleDirection.undefined);
            var before = Content(edit);
            Assert.Contains(before, l => l.Contains("broken=True"));
            Assert.Contains(before, l => l.Contains("immobilized=True"));
            Assert.Contains(before, l => l.StartsWith("VL"));

            edit.ScenarioLoader.SaveScenarioToFile("Round Trip.scen", edit.MapLoader.sMapFileName, false);
            edit.StartLoadingTheScenario("Round Trip.scen", Types.ScenarioTypeToLoad.SingleScenario);
            StubEngine.RunFrames(20);

            Assert.Equal("Round Trip", edit.ScenarioLoader.sScenarioName);
            Assert.Equal(before, Content(edit));
        }

        // A victory location the file holds for no side ("Neutral", read as Undefined) loads in the editor with the rest of the
        // scenario: every unit and both locations.
        [Fact]
        public void NeutralVictoryLocationLoadsWithTheScenario()
        {
            using var game = new TestGame(steam: true);
            string project = Application.streamingAssetsPath;
            var sa = game.OwnStreamingAssets();
            File.Copy(Path.Combine(project, "Maps/Final/Sample Fields.final"), Path.Combine(sa, "Maps/Final/Sample Fields.final"));
            string scen = File.ReadAllText(Path.Combine(project, "Scenarios/Single/Sample Clash.scen"));
            File.WriteAllText(Path.Combine(sa, "Scenarios/Single/Sample Clash.scen"), scen.Replace("OP;7;2;0;German;20;German;", "OP;7;2;0;Neutral;20;Neutral;"));
            TestGame.Load("ScenarioCreator");
            var edit = (WorldScenarioEdit)Commands.Live("WorldScenarioEdit");
            edit.StartLoadingTheScenario("Sample Clash.scen", Types.ScenarioTypeToLoad.SingleScenario);
            StubEngine.RunFrames(20);

            var content = Content(edit);
            Assert.Equal(11, content.Count(l => !l.StartsWith("VL")));
            Assert.Contains("VL at 7,2 Undefined at start Undefined vp=20", content);
            Assert.Contains("VL at 8,4 German at start German vp=20", content);
        }

        // One line a unit on the map and a victory location, sorted.
        static string[] Content(WorldScenarioEdit edit)
        {
            var units = edit.World.aCounterList.Select(c =>
            {
                var h = c.actualCounterHex;
                string s = $"{c.name.Split('(')[0]} at {h.S},{h.Z},{h.StoryLevel}";
                if (c.bIsVehicle) s += $" dir={c.VCA_Direction} immobilized={c.bIsImmobilized}";
                if (c.bIsInfantry) s += $" broken={c.bIsBroken} fanatic={c.bIsFanatic} leader={c.pInfantry.sLeaderName}"
                    + " sw=" + string.Join(",", c.pInfantry.GetSmallWeapons().Select(w => w.name));
                return s;
            });
            var locations = edit.ScenarioLoader.FlagSymbols.aVictoryLocation.Select(v =>
                $"VL at {v.hSetupHex.S},{v.hSetupHex.Z} {v.Nationality} at start {v.At_Start_Nationality} vp={v.nVictoryPoints}");
            return units.Concat(locations).OrderBy(x => x).ToArray();
        }

        // Init with the ScenarioEdit field not assigned (as in a scene that leaves it empty) finds the scene's ScenarioEdit.
        [Fact]
        public void InitWithoutScenarioEditFieldFindsTheScenesOne()
        {
            using var game = new TestGame(steam: true);
            TestGame.Load("ScenarioCreator");
            var edit = (WorldScenarioEdit)Commands.Live("WorldScenarioEdit");
            var scenarioEdit = edit.ScenarioEdit;
            edit.Exit();
            edit.ScenarioEdit = null;

            edit.Init(edit.World);

            Assert.Same(scenarioEdit, edit.ScenarioEdit);
        }

        // The tank hex 8.3 is shown, then 3.3 holding four Russian squads (a scenario file may hold more than the editor
        // lets one place): the hatch click there must not act on the tank shown before.
        [Fact]
        public void HatchClickOnOverfullStackLeavesThePreviousTankAlone()
        {
            using var game = new TestGame(steam: true);
            string project = Application.streamingAssetsPath;
            var sa = game.OwnStreamingAssets();
            File.Copy(Path.Combine(project, "Maps/Final/Sample Fields.final"), Path.Combine(sa, "Maps/Final/Sample Fields.final"));
            string squad = "OI;3;3;0;pSquadRussian;R53;8;;0;0;0;0;0;Russian;0;;0;0;0;\n";
            File.WriteAllText(Path.Combine(sa, "Scenarios/Single/Overfull.scen"),
                File.ReadAllText(Path.Combine(project, "Scenarios/Single/Sample Clash.scen")) + squad.Replace(";8;", ";11;") + squad.Replace(";8;", ";12;"));
            TestGame.Load("ScenarioCreator");
            TestGame.Run("frames 10", "click PanelMainEditScenario.LoadScenario", "frames 5", "click \"TextScrollContentToggle[Overfull].SetOn\"",
                "click PanelLoadScenarioDialog.LoadScenario", "frames 40", "type PanelMainEditScenario.mToggleSW true", "click PanelMainEditScenario.ToggleSW");
            var edit = (WorldScenarioEdit)Commands.Live("WorldScenarioEdit");
            var tank = edit.MapLoader.HexField.getHex(8, 3).aGetCounter(Types.Fraction.Axis)[0];
            bool hatch = tank.bHatchIsOpen;
            TestGame.Run("hex 8 3", "key Mouse0", "frames 2", "hex 3 3", "key Mouse0", "frames 2", "click PanelUnits.OpenCloseHatchClick");

            Assert.False(edit.panelMainEditScenario.PanelUnits.ButtonOpenCloseHatch.gameObject.activeSelf);
            Assert.Equal(hatch, tank.bHatchIsOpen);
        }
    }
}
