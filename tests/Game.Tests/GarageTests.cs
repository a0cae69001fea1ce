using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class GarageTests
    {
        // A vehicle picked in the garage's list takes its side's spot, and the info panel shows its values
        // (T34_M43 in Assets/Units.txt: 17 MPs, in service January 1943 to May 1945).
        [Fact]
        public void SelectedUnitIsShownInUnitInfo()
        {
            using var game = new TestGame(steam: false);
            Assert.True(Scenes.Load("Garage"));
            var garage = (PanelMainGarage)Commands.Live("PanelMainGarage");
            // The scene builder leaves scene fields of run-time-made classes empty; the info entry is one of the scene's own.
            if (garage.PanelUnitInfo.InfoUnitScrollContentToggle == null)
                garage.PanelUnitInfo.InfoUnitScrollContentToggle = Object.Instantiate(garage.VehicleScrollContentTogglePrefab);
            var entry = Object.FindObjectsOfType<UnitScrollContentToggle>(true)
                .Single(u => u.pEditTank != null && u.pEditTank.name == "T34_M43(Clone)" && u.theToggle.group != null);

            entry.SetOn();
            garage.SetVehicleInGarage(entry);

            Assert.Same(entry.pEditTank, garage.DisplayTank_Allied);
            Assert.True(entry.pEditTank.gameObject.activeSelf);
            Assert.Equal("Jan 1943 - May 1945", garage.PanelUnitInfo.TextDate.text);
            Assert.Equal("17", garage.PanelUnitInfo.InfoUnitScrollContentToggle.VehicleValuesDisplay.TMP_MPs.text);
        }
    }
}
