using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Tests that drive the engine stand-in share its static state: keep them in one collection.
    [Collection("StubEngine")]
    public class PlayerTests
    {
        [Fact]
        public void PlayerLoadsASceneShowsItAndQuits()
        {
            var data = Directory.CreateTempSubdirectory("gamedata").FullName;
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            StubEngine.PersistentDataPath = data;
            StubEngine.Reset();
            try
            {
                Assert.True(Scenes.Load("LoadingSceneExitGame"));
                var output = new StringWriter();
                Assert.True(Commands.Execute("show PanelLoading", output));
                Assert.Contains("PanelLoading active=True", output.ToString());
                Assert.Contains("m_SceneName = \"\"", output.ToString());
                Assert.Contains("LoadingProgress: Image", output.ToString());
                Assert.False(Commands.Execute("quit", output));
            }
            finally
            {
                StubEngine.Reset();
                Directory.Delete(data, true);
            }
        }
    }
}
