using System.IO;
using System.Linq;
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
    }
}
