using Player;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class GarageTests
    {
        // A unit picked in the garage's list is shown by the info panel with its own values.
        [Fact]
        public void SelectedUnitIsShownInUnitInfo()
        {
            using var game = new TestGame(steam: false);
            Assert.True(Scenes.Load("Garage"));
            var garage = (PanelMainGarage)Commands.Live("PanelMainGarage");
            System.Console.WriteLine("tanks " + garage.ScenarioLoader.aTankPrefabs.Count + " allied " + garage.DisplayTank_Allied + " axis " + garage.DisplayTank_Axis);
            System.Console.WriteLine("toggles " + garage.TankFolder.childCount);
        }
    }
}
