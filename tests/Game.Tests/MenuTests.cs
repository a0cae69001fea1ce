/*
 * Drives the main scene's menus by calling their button handlers directly. Several tests restart
 * with StubEngine.Reset and TestGame.Load, then check what survived the restart through
 * PlayerPrefs or files. OwnLocalizationFolder builds a mirror of the project root in which only
 * the localization files are real copies. It must run before Load so the game reads and writes
 * translations there.
 */
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class MenuTests
    {
        // A project root of the test's own whose Resources/Localization is a copy: the game writes its translation file there.
        static void OwnLocalizationFolder()
        {
            var assets = Path.Combine(StubEngine.ProjectRoot, "Assets");
            // The mirror lives under persistentDataPath, so it belongs to this test's data folder.
            var root = Path.Combine(Application.persistentDataPath, "root", "Assets");
            Directory.CreateDirectory(Path.Combine(root, "Resources", "Localization"));
            // Everything in Assets except Resources is linked, and inside Resources everything
            // except Localization is linked. The localization files alone are copied, so writes to
            // them never reach the shipped files.
            foreach (var e in new DirectoryInfo(assets).GetFileSystemInfos())
                if (e.Name != "Resources") Link(Path.Combine(root, e.Name), e);
            foreach (var e in new DirectoryInfo(Path.Combine(assets, "Resources")).GetFileSystemInfos())
                if (e.Name != "Localization") Link(Path.Combine(root, "Resources", e.Name), e);
            foreach (var f in Directory.GetFiles(Path.Combine(assets, "Resources", "Localization")))
                File.Copy(f, Path.Combine(root, "Resources", "Localization", Path.GetFileName(f)));
            // Points the engine at the mirror's root folder, the parent of its Assets.
            StubEngine.ProjectRoot = Path.GetDirectoryName(root);
        }

        static void Link(string at, FileSystemInfo e)
        {
            // A directory needs a directory link and a file needs a file link, so the call is
            // chosen by the entry's type.
            if (e is DirectoryInfo) Directory.CreateSymbolicLink(at, e.FullName); else File.CreateSymbolicLink(at, e.FullName);
        }

        // UI size and graphics level set on the options screen and left with Continue are applied by World.Start's LoadOptions.
        [Fact]
        public void OptionsLeftWithContinueAreAppliedAtNextStart()
        {
            using var game = new TestGame(steam: true);
            var world = TestGame.Load("main");
            var options = world.GameUI.PanelOptionsDialog;
            world.GameUI.PanelMainMenuUI.ButtonOptionsClick();
            options.ButtonGraphicsClick();
            // The value is set first and then its change handler is called, as a user's slider
            // move would run them.
            options.ThemaGraphicOptions.SliderQuality.value = 2;
            options.ThemaGraphicOptions.SliderQualityChange();
            options.ButtonUIClick();
            options.panelUI_Options.SliderUI_Size.value = 1.25f;
            options.panelUI_Options.SliderUI_Size_Change();
            options.ButtonContinueClick();

            // The quality level is forced to 0 after the reset, so the expected level 2 can only
            // come from the saved options being applied at load.
            StubEngine.Reset();
            QualitySettings.SetQualityLevel(0);
            world = TestGame.Load("main");
            options = world.GameUI.PanelOptionsDialog;
            Assert.Equal(1.25f, options.panelUI_Options.CanvasScaler.scaleFactor);
            Assert.Equal(2f, options.ThemaGraphicOptions.SliderQuality.value);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            // The test expects quality level 2 to count as a low quality level.
            Assert.True(world.bQualityLevel_Low);
        }

        // With German saved, the start reads the shipped German file: a gathered label and a text the code asks for are translated.
        [Fact]
        public void GermanFileTranslatesAtStart()
        {
            using var game = new TestGame(steam: true);
            OwnLocalizationFolder();
            // The language is stored as an int and saved before Load, so the start picks it up.
            PlayerPrefs.SetInt("Language", (int)Types.Language.German);
            PlayerPrefs.Save();
            var world = TestGame.Load("main");
            Assert.Equal(Types.Language.German, world.Localization.SelectedLanguage);
            Assert.Equal("Schwierigkeit", world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Difficulty"));
            // This text is set by the code, not gathered from a label, so it checks the code-side
            // lookup as well.
            Assert.Equal("70 Meter", world.GameUI.PanelOptionsDialog.ThemaGraphicOptions.Text_DistanceValue.text);
        }

        // The shipped bootcamp, chosen on the Play screen's tutorial tab: its advisor panel opens at the start and the end panel
        // after the first movement phase, as its Tutorial line says.
        [Fact]
        public void BootcampFromPlayScreenShowsAdvisorAndEnds()
        {
            using var game = new TestGame(steam: true);
            game.OwnStreamingAssets();
            var world = TestGame.Load("main");
            var ui = world.GameUI;
            ui.PanelMainMenuUI.ButtonPlayPreviewClick();
            ui.PanelPlayGame.Button_Tutorial_Infantry_Click();
            Assert.Equal("Bootcamp - Advancing", ui.PanelPlayGame.TMP_Scenario_Name.text);
            ui.PanelPlayGame.Button_Play_Click();
            // Frames are run so the scenario loads; continuing past the victory dialog and running
            // 1500 more frames reaches the first turn.
            StubEngine.RunFrames(300);
            ui.PanelLoadVictoryDialog.ButtonContinueNextScenario();
            StubEngine.RunFrames(1500);
            Assert.True(world.ScenarioLoader.bIsTutorial);
            Assert.True(ui.PanelAdvisor.gameObject.activeSelf);
            Assert.Equal("Advancing", ui.PanelAdvisor.TitelText.text);
            ui.PanelAdvisor.ButtonContinueClick();
            // Closing the advisor must not show the end panel yet; it appears only after the turn
            // ends and frames run.
            Assert.False(ui.PanelTutorialEnd.gameObject.activeSelf);
            ui.ButtonEndTurnClick();
            StubEngine.RunFrames(200);
            Assert.True(ui.PanelTutorialEnd.gameObject.activeSelf);
            Assert.Equal("Well done. You moved your squad.", ui.PanelTutorialEnd.TMP_Description.text);
        }

        // A translation typed into the translator and saved is written to the file Localization reads, and is there at the next start.
        [Fact]
        public void TranslatorSaveIsReadAtNextStart()
        {
            using var game = new TestGame(steam: true);
            OwnLocalizationFolder();
            PlayerPrefs.SetInt("Language", (int)Types.Language.German);
            PlayerPrefs.Save();
            var world = TestGame.Load("main");
            world.GameUI.PanelMainMenuUI.ButtonTranslateClick();
            var tool = world.GameUI.PanelTranslate;
            tool.InputFieldNumber.text = "5";
            tool.GetJumpTo();
            // The item's source text is read now, so after the restart its translation can be
            // looked up by that text.
            var item = world.Localization.GetLocalizationItem(5);
            tool.TMP_InputField.text = "Betäubt";
            tool.TM_InputTextChange();
            tool.ButtonOkClick();
            Assert.False(tool.gameObject.activeSelf);

            // After the reset, the translation can only come from the file that the translator
            // wrote into the copied folder.
            StubEngine.Reset();
            world = TestGame.Load("main");
            Assert.Equal("Betäubt", world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, item.sText));
            world.GameUI.PanelMainMenuUI.ButtonTranslateClick();
            Assert.Equal("#5", world.GameUI.PanelTranslate.TMP_Number.text);
            Assert.Equal("Betäubt", world.GameUI.PanelTranslate.TMP_Translation.text);
        }
    }
}
