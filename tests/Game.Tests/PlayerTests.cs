using System.IO;
using Player;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class PlayerTests
    {
        [Fact]
        public void PlayerLoadsASceneShowsItAndQuits()
        {
            using var game = new TestGame(steam: true);
            Assert.True(Scenes.Load("LoadingSceneExitGame"));
            var output = new StringWriter();
            Assert.True(Commands.Execute("show PanelLoading", output));
            Assert.Contains("PanelLoading active=True", output.ToString());
            Assert.Contains("m_SceneName = \"\"", output.ToString());
            Assert.Contains("LoadingProgress: Image", output.ToString());
            Assert.False(Commands.Execute("quit", output));
        }
    }
}
