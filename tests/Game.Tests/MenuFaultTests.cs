using System;
using System.IO;
using System.Linq;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class MenuFaultTests
    {
        // A bootcamp played from the Play screen and quit brings the Play screen back with that tile shown and Play on,
        // and Play starts it again.
        [Fact]
        public void PlayScreenAfterAGameShowsTheLastTileAndPlaysItAgain()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            var world = TestGame.Load("main");
            var play = world.GameUI.PanelPlayGame;
            TestGame.Run("click PanelMainMenuUI.ButtonPlayPreviewClick", "click PanelPlayGame.Button_Tutorial_Infantry_Click", "click PanelPlayGame.Button_Play_Click");
            PlayTests.WaitForStart(world);
            TestGame.Run("click GameUI.ButtonQuitDuringGame", "click PanelExitDuringGame.ButtonQuitClick");

            Assert.True(play.gameObject.activeInHierarchy);
            Assert.Equal("Bootcamp - Advancing", play.TMP_Scenario_Name.text);
            Assert.True(play.Button_Play.interactable);
            TestGame.Run("click PanelPlayGame.Button_Play_Click");
            PlayTests.WaitForStart(world);
            Assert.Equal("Bootcamp - Advancing", world.ScenarioLoader.sScenarioName);
        }

        // After the load dialog's list was shown and a scenario played, the saved-turn list picks its autosave and loads it:
        // the earlier list's entry, gone, no longer answers (it named a file not in AutoSave and sent the player to the menu).
        [Fact]
        public void SavedTurnPickedAfterTheLoadDialogLoadsThatTurn()
        {
            using var game = new TestGame(steam: true);
            var project = Application.streamingAssetsPath;
            var sa = game.OwnStreamingAssets();
            foreach (var f in new[] { "Maps/Final/Sample Fields.final", "Scenarios/Single/Sample Clash.scen" })
                File.Copy(Path.Combine(project, f), Path.Combine(sa, f));
            var world = TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.ButtonPlaySoloClick", "click \"TextScrollContentToggle[Sample Clash].SetOn\"", "click PanelLoadScenarioDialog.LoadScenario");
            PlayTests.WaitForStart(world);
            TestGame.Run("click PanelLoadVictoryDialog.ButtonContinueNextScenario", "frames 100");
            Assert.True(File.Exists(Path.Combine(sa, "AutoSave", "Auto Save 1 Sample Clash.scen")));
            TestGame.Run("click GameUI.ButtonQuitDuringGame", "click PanelExitDuringGame.ButtonQuitClick",
                "click PanelMainMenuUI.ButtonPlaySaveGameClick", "click \"TextScrollContentToggle[1 Sample Clash].SetOn\"");

            var dialog = world.GameUI.PanelLoadScenarioDialog;
            Assert.True(dialog.gameObject.activeInHierarchy);
            Assert.False(world.GameUI.PanelMainMenu.gameObject.activeSelf);
            Assert.True(dialog.ButtonOk.interactable);
            TestGame.Run("click PanelLoadScenarioDialog.LoadScenario");
            PlayTests.WaitForStart(world);
            Assert.Equal("Auto Save 1 Sample Clash.scen", PlayerPrefs.GetString("LastScenarioLoad"));
        }

        // The scenario shown from the in-game menu is only a preview: the running game's arrow keeps its one waiting T-34.
        [Fact]
        public void ScenarioShownDuringTheGameLeavesItsReinforcements()
        {
            using var game = new TestGame(steam: true);
            var world = PlayTests.LoadSample(game, "Sample Clash");
            var arrow = world.ScenarioLoader.aReinForcementArrow.Single(a => a.aSetupPosition.Count > 0);
            Assert.Single(arrow.aSetupPosition);
            TestGame.Run("click GameUI.ButtonQuitDuringGame", "click PanelExitDuringGame.ButtonShowScenarioClick");
            Assert.Equal("Sample Clash", world.GameUI.PaneShowScenarioDialog.TMP_Scenario_Name.text);
            Assert.Single(arrow.aSetupPosition);
        }

        // The options screen: the master volume set there is the one the slider shows after a restart (with the UI size set
        // too), and "show in explorer" opens the save folder through the desktop's opener (here a stand-in xdg-open).
        [Fact]
        public void OptionsKeepTheMasterVolumeAndOpenTheSaveFolder()
        {
            using var game = new TestGame(steam: true);
            TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.ButtonOptionsClick", "click PanelOptionsDialog.ButtonAudioClick",
                "type AudioOptions.SliderMasterVolume -12", "click AudioOptions.SliderMasterVolumeChange",
                "click PanelOptionsDialog.ButtonUIClick", "type PanelUI_Options.SliderUI_Size 1.25", "click PanelUI_Options.SliderUI_Size_Change",
                "click PanelOptionsDialog.ButtonContinueClick");
            StubEngine.Reset();
            var world = TestGame.Load("main");
            Assert.Equal(-12f, world.GameUI.PanelOptionsDialog.ParagraphAudioOptions.SliderMasterVolume.value);
            Assert.Equal(1.25f, world.GameUI.PanelOptionsDialog.panelUI_Options.SliderUI_Size.value);

            var bin = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "bin")).FullName;
            var opened = Path.Combine(bin, "opened.txt");
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
            File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                TestGame.Run("click PanelMainMenuUI.ButtonOptionsClick", "click PanelOptionsDialog.ButtonAudioClick", "click AudioOptions.ButtonShowInExplorerClick");
                for (int i = 0; i < 100 && !(File.Exists(opened) && new FileInfo(opened).Length > 0); i++) Thread.Sleep(50);
                Assert.True(File.Exists(opened), "no folder opened");
                Assert.Equal(Application.persistentDataPath, File.ReadAllText(opened).Trim());
            }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
        }

        // The German tank of Sample Clash starts with its main armament malfunctioning (word 31), not destroyed (word 36): the
        // autosave at the first turn writes it so.
        [Fact]
        public void AutosaveKeepsAMalfunctioningGunNotDestroyed()
        {
            using var game = new TestGame(steam: true);
            var project = Application.streamingAssetsPath;
            var sa = game.OwnStreamingAssets();
            File.Copy(Path.Combine(project, "Maps/Final/Sample Fields.final"), Path.Combine(sa, "Maps/Final/Sample Fields.final"));
            File.WriteAllLines(Path.Combine(sa, "Scenarios/Single/Sample Clash.scen"), File.ReadAllLines(Path.Combine(project, "Scenarios/Single/Sample Clash.scen"))
                .Select(l => l.StartsWith("OV;8;3;PzKpfw_IVH;") ? string.Join(";", l.Split(';').Select((w, i) => i == 31 ? "1" : w)) : l));
            var world = TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.ButtonPlaySoloClick", "click \"TextScrollContentToggle[Sample Clash].SetOn\"", "click PanelLoadScenarioDialog.LoadScenario");
            PlayTests.WaitForStart(world);
            TestGame.Run("click PanelLoadVictoryDialog.ButtonContinueNextScenario", "frames 100");
            var tank = File.ReadAllLines(Path.Combine(sa, "AutoSave", "Auto Save 1 Sample Clash.scen")).Single(l => l.StartsWith("OV;8;3;PzKpfw_IVH;")).Split(';');
            Assert.Equal(("1", "0"), (tank[31], tank[36]));
        }
    }
}
