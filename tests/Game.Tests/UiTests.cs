using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class UiTests
    {
        // The options screen of the main menu: a person turns music on, moves its slider and leaves; the next start shows it so.
        [Fact]
        public void OptionsScreenKeepsWidgetStateAcrossStarts()
        {
            using var game = new TestGame(steam: true);
            var world = TestGame.Load("main");
            var options = world.GameUI.PanelOptionsDialog;
            options.Init(world, true);
            var audio = options.ParagraphAudioOptions;
            audio.ToggleMusic.isOn = true;
            audio.ToggleMusicChange();
            audio.SliderMusic.value = -20f;
            audio.SliderMusicChange();
            audio.ToggleAmbient.isOn = false;
            audio.ToggleAmbientChange();
            options.ButtonContinueClick();

            Assert.False(options.gameObject.activeSelf);
            Assert.True(world.GameUI.PanelMainMenu.gameObject.activeSelf);
            Assert.Equal(-20f, PlayerPrefs.GetFloat("SliderMusic"));
            Assert.Equal(-20f, PlayerPrefs.GetFloat("MusicParm"));
            Assert.Equal(1, PlayerPrefs.GetInt("ToggleMusic"));
            Assert.Equal(-80f, PlayerPrefs.GetFloat("AmbientParm"));

            StubEngine.Reset();
            world = TestGame.Load("main");
            options = world.GameUI.PanelOptionsDialog;
            options.Init(world, true);
            audio = options.ParagraphAudioOptions;
            Assert.True(audio.ToggleMusic.isOn);
            Assert.Equal(-20f, audio.SliderMusic.value);
            Assert.True(audio.SliderMusic.interactable);
            Assert.False(audio.ToggleAmbient.isOn);
            Assert.False(audio.SliderAmbient.interactable);
        }
    }
}
