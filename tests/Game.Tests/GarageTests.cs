using Player;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class GarageTests
    {
        // A list entry switched on puts its vehicle on its side's spot and the info panel shows its values
        // (PaK_40 in Assets/Units.txt: January 1942 to May 1945); the opened compare tool sets it against the Allied one.
        [Fact]
        public void PickedUnitIsShownAndCompared()
        {
            using var game = new TestGame(steam: true);
            Assert.True(Scenes.Load("Garage"));
            var garage = (PanelMainGarage)Commands.Live("PanelMainGarage");
            var entry = (UnitScrollContentToggle)Commands.Live("UnitScrollContentToggle[PaK 40]");

            entry.SetOn();

            Assert.Same(entry.pEditTank, garage.DisplayTank_Axis);
            Assert.True(entry.pEditTank.gameObject.activeSelf);
            Assert.Equal("Jan 1942 - May 1945", garage.PanelUnitInfo.TextDate.text);
            Assert.Equal("PaK 40", garage.PanelUnitInfo.InfoUnitScrollContentToggle.VehicleValuesDisplay.TMP_Name.text);
            garage.PanelSliderRange.ButtonDownClick();
            Assert.Contains("%", garage.PanelCompareTool.TextRightTank.text);
            Assert.Contains("%", garage.PanelCompareTool.TextLeftTank.text);
        }
    }
}
