using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class CampaignTests
    {
        // A campaign saved by CampaignLoader and loaded back has the same scenarios, and saving it again writes the same SE lines.
        [Fact]
        public void SavedCampaignLoadsBackWithTheSameScenarios()
        {
            using var game = new TestGame(steam: true);
            var sa = game.OwnStreamingAssets();
            var world = TestGame.Load("main");
            world.GameUI.PanelMainMenuUI.ButtonEditCampaignClick();
            var loader = world.CampaignLoader;
            Assert.True(loader.CreateCampaign("Round Trip", true, Types.Nationality.American));
            loader.aScenarios.Add(new Types.ScenarioDescription { sScenarioName = "First", sFileName = "First.scen", sDate = "Jun 6 1944",
                sMapFileName = "Coast.final", TransitionToNextScenarioType = Types.TransitionToNextScenarioType.Transition_OnlyLeaders });
            loader.aScenarios.Add(new Types.ScenarioDescription { sScenarioName = "Second", sFileName = "Second.scen", sDate = "Jun 7 1944",
                sMapFileName = "Coast_1.final", bIsShiftedMap = true, sShiftedFromMapFileName = "Coast.final",
                TransitionToNextScenarioType = Types.TransitionToNextScenarioType.Transition_NoUnits });
            var saved = loader.aScenarios.ToList();
            loader.SaveCampaignToFile();
            var file = Path.Combine(sa, "Scenarios", "Campaign", "Round Trip.camp");
            var lines = File.ReadAllLines(file).Where(l => l.StartsWith("SE;")).ToArray();
            Assert.Equal(2, lines.Length);

            loader.LoadCampaignFromFile("Round Trip");
            Assert.True(loader.bHasCampaignLoaded);
            Assert.Equal(Types.Nationality.American, loader.AlliedNation);
            Assert.True(loader.bPlayAsAxisFraction);
            Assert.Equal(saved.Select(s => (s.sScenarioName, s.sFileName, s.TransitionToNextScenarioType, s.sDate, s.bIsShiftedMap, s.sMapFileName, s.sShiftedFromMapFileName)),
                loader.aScenarios.Select(s => (s.sScenarioName, s.sFileName, s.TransitionToNextScenarioType, s.sDate, s.bIsShiftedMap, s.sMapFileName, s.sShiftedFromMapFileName)));
            loader.SaveCampaignToFile();
            Assert.Equal(lines, File.ReadAllLines(file).Where(l => l.StartsWith("SE;")));
        }

        // The sample campaign, chosen in the load dialog, starts with Sample Clash 2; resigned there, Sample Clash follows. The
        // Russians of the first (two T-34s and a squad with its leader on the map, a squad still waiting at the turn-2
        // arrow) come into the second besides its own (seven on the map, a T-34 at its arrow for turn 2): those off the new
        // map by its arrow, the waiting squad again for turn 2.
        [Fact]
        public void CampaignScenarioEndedBringsItsSurvivorsIntoTheNext()
        {
            using var game = new TestGame(steam: true);
            var world = PlayTests.LoadSample(game, "Sample Campaign", bCampaign: true);
            Assert.Equal("Sample Clash 2", world.ScenarioLoader.sScenarioName);
            var survivors = Russians(world, 0);
            Assert.Equal(new[] { "T34_M43", "T34_M43", "pLeaderRussian", "pSquadRussian", "pSquadRussian" }, survivors);
            Assert.Equal(new[] { "pSquadRussian" }, Russians(world, 2));

            TestGame.Run("click GameUI.ButtonResignClick", "click PanelResignDialog.ButtonResignClick");
            for (int i = 0; i < 300 && world.ScenarioLoader.sScenarioName == "Sample Clash 2"; i++) StubEngine.RunFrame();
            PlayTests.WaitForStart(world);
            Assert.Equal("Sample Clash", world.ScenarioLoader.sScenarioName);
            var own = new[] { "45mm_PTP_obr_42", "T34_M43", "T34_M43", "pHalfSquadRussian", "pHalfSquadRussian", "pLeaderRussian", "pSquadRussian", "pSquadRussian" };
            Assert.Equal(own.Concat(survivors).OrderBy(s => s, System.StringComparer.Ordinal), Russians(world, 0));
            Assert.Equal(new[] { "T34_M43", "pSquadRussian" }, Russians(world, 2));
        }

        // The sample campaign's first scenario, autosaved on turn 1 and continued from the main menu after a restart, is played
        // in the campaign again: the autosave's header names it.
        [Fact]
        public void CampaignAutosaveContinuedAfterARestartIsInTheCampaign()
        {
            using var game = new TestGame(steam: true);
            PlayTests.LoadSample(game, "Sample Campaign", bCampaign: true);
            TestGame.Run("click PanelLoadVictoryDialog.ButtonContinueNextScenario", "frames 100");
            StubEngine.Reset();
            var world = TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.ButtonContinueClick");
            PlayTests.WaitForStart(world);
            Assert.Equal("Sample Clash 2", world.ScenarioLoader.sScenarioName);
            Assert.True(world.CampaignLoader.bCampaignStarted);
            Assert.Equal("Sample Campaign", world.CampaignLoader.sCampaignName);
        }

        // The Russians on the map and waiting at an arrow (nTurn 0), or those waiting for turn nTurn, by name.
        static List<string> Russians(World world, int nTurn)
        {
            var waiting = world.ScenarioLoader.aReinForcementArrow.SelectMany(a => a.aSetupPosition)
                .Where(p => p.Nationality == Types.Nationality.Russian && (nTurn == 0 || p.nTurnETA == nTurn)).Select(p => p.sInfantryPrefabName + p.sTankPrefabName);
            var onMap = world.aCounterList.Where(c => nTurn == 0 && c.m_Nationality == Types.Nationality.Russian).Select(c => c.name.Split('(')[0].Replace("Allied ", ""));
            return onMap.Concat(waiting).OrderBy(s => s, System.StringComparer.Ordinal).ToList();
        }
    }
}
