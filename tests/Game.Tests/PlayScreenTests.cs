/*
 * Drives the main scene as a player would, to check that a built-in scenario's win survives a
 * restart. It opens the Play screen, picks a tile on the German tab, starts the scenario and ends
 * human turns until the victory panel shows. It then resets the stub engine, reloads the main
 * scene and reads the tiles again. Tile looks a live tile up by its scenario name through
 * Commands.Live, so the same lookup works before and after the reset.
 */
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class PlayScreenTests
    {
        // A built-in scenario clicked on its pairing's tab of the Play screen (open: branch 1), played and won is recorded as
        // won in the progress the Play screen keeps, and at the next start its tile shows the win.
        [Fact]
        public void BuiltInScenarioWonFromPlayScreenIsRecordedAsWon()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            var world = TestGame.Load("main");
            var ui = world.GameUI;
            ui.PanelMainMenuUI.ButtonPlayPreviewClick();
            ui.PanelPlayGame.Button_German_Click();
            var tile = Tile("Borisov Train Station");
            Assert.False(tile.bIsLocked);
            tile.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            Assert.Equal("Borisov Train Station", ui.PanelPlayGame.TMP_Scenario_Name.text);
            ui.PanelPlayGame.Button_Play_Click();
            StubEngine.RunFrames(300);
            ui.PanelLoadVictoryDialog.ButtonContinueNextScenario();
            // Runs at most 5000 frames. End Turn is pressed only on every tenth frame, and only
            // while the human holds the turn and the button is interactable, so the computer's
            // half and the animations get frames between presses.
            for (int i = 0; i < 5000 && !ui.PanelLoadVictoryDialog.PanelVictoryBackground.activeSelf; i++)
            {
                if (world.bStarted && world.activePlayer.bHuman && ui.ButtonEndTurn.bInteractabel && i % 10 == 0) ui.ButtonEndTurnClick();
                StubEngine.RunFrame();
            }
            Assert.True(ui.PanelLoadVictoryDialog.PanelVictoryBackground.activeSelf);
            Assert.True(UnLockScenarios.bScenarioWasWon("Borisov Train Station"));
            Assert.False(UnLockScenarios.bScenarioWasWon("Borisov Tanker School"));

            // The reload after Reset builds the tiles afresh, so the win checked below must come
            // from the recorded progress and not from the first run's objects.
            StubEngine.Reset();
            TestGame.Load("main").GameUI.PanelMainMenuUI.ButtonPlayPreviewClick();
            Assert.True(Tile("Borisov Train Station").bIsVictory);
            Assert.False(Tile("Borisov Tanker School").bIsVictory);
        }

        static ButtonPlayScenario Tile(string scenario) => (ButtonPlayScenario)Commands.Live("ButtonPlayScenario[ButtonPlayScenario " + scenario + "]");
    }
}
