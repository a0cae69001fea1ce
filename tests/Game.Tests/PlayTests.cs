using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class PlayTests
    {
        // The sample scenario (made by the scenario editor on the sample map), loaded as the load dialog's OK does through
        // World.StartLoadingTheScenario, stands on the map as the file places it and is in the human's movement phase.
        [Fact]
        public void SampleScenarioLoadsItsCountersOnTheirHexes()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game);

            Assert.Equal(Types.Phase.PrepMovementPhase, world.Phase);
            Assert.Equal(1, world.nAktuelTurn);
            Assert.True(world.activePlayer.bHuman);
            Assert.Equal(Types.Fraction.Allied, world.activePlayer.Fraction);
            var at = world.aCounterList.Select(c => c.name.Split('(')[0].Trim() + "@" + c.actualCounterHex.sName).ToList();
            Assert.Equal(13, at.Count);
            Assert.Contains("Axis PzKpfw_IVH@8.3.0", at);
            Assert.Contains("Allied T34_M43@3.5.0", at);
            Assert.Contains("Allied 45mm_PTP_obr_42@2.8.0", at);
            Assert.Equal(3, world.HexFieldStra.getHex(3, 3).aAlliedCounter.Count);   // two squads and their leader
            Assert.Equal(2, world.HexFieldStra.getHex(6, 2).aAxisCounter.Count);
            Assert.All(world.aCounterList.Where(c => c.bIsInfantry && c.actualCounterHex.terrainType == Types.TerrainType.Clear),
                c => Assert.All(c.pInfantry.aSoldier, s => Assert.True(s.nPositionNumber >= 0)));
            // The turn-2 T-34 waits on its arrow.
            Assert.Single(world.ScenarioLoader.aReinForcementArrow);
            Assert.Equal("1.6.0", world.ScenarioLoader.aReinForcementArrow[0].setupHex.sName);
        }

        // End turn pressed in the human's movement phase runs the half turn in the game's order (the computer's defensive
        // fire in between) and hands the turn to the computer.
        [Fact]
        public void EndTurnRunsThePhasesInOrder()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game);
            var seen = new List<Types.Phase> { world.Phase };
            for (int i = 0; i < 3000 && !(world.Phase == Types.Phase.RallyPhase && world.activePlayer.bCPU); i++)
            {
                if (world.activePlayer.bHuman && world.GameUI.ButtonEndTurn.bInteractabel && i % 10 == 0)
                    Commands.Execute("click GameUI.ButtonEndTurnClick", TextWriter.Null);
                else StubEngine.RunFrame();
                if (world.Phase != seen[^1]) seen.Add(world.Phase);
            }
            Assert.Equal(new[] { Types.Phase.PrepMovementPhase, Types.Phase.DefensiveFirePhase, Types.Phase.RoutPhase, Types.Phase.AdvancePhase,
                Types.Phase.CloseCombatPhase, Types.Phase.EndTurnPhase, Types.Phase.RallyPhase }, seen);
            Assert.True(world.activePlayer.bCPU);
        }

        // The project's sample map and scenario in a data folder of the test's own, loaded from the main menu's scene.
        static World LoadSample(TestGame game)
        {
            var projectSA = Application.streamingAssetsPath;
            var sa = game.OwnStreamingAssets();
            foreach (var f in new[] { "Maps/Final/Sample Fields.final", "Scenarios/Single/Sample Clash.scen" })
                File.Copy(Path.Combine(projectSA, f), Path.Combine(sa, f));
            var world = TestGame.Load("main");
            world.StartLoadingTheScenario("Sample Clash.scen", false, Types.LoadScenarioDialogType.Load_Scenario, Types.ScenarioTypeToLoad.SingleScenario, false, false);
            for (int i = 0; i < 400 && !world.bStarted; i++) StubEngine.RunFrame();
            StubEngine.RunFrames(30);
            Assert.True(world.bStarted);
            return world;
        }
    }
}
