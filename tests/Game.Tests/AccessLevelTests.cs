using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class AccessLevelTests
    {
        [Fact]
        public void SteamIdsMapToAccessLevels()
        {
            using var game = new TestGame(steam: true);
            new GameObject("SteamManager").AddComponent<SteamManager>();
            var held = new GameObject("World");
            held.SetActive(false);
            var world = held.AddComponent<World>();

            // A listed tester signed in to Steam: SetToVersion builds the list first, then finds the ID in it.
            SteamUser.StandInSetUser(76561190000000004UL);
            Assert.Equal(GameAccessLevel.Developer, world.SetToVersion());
            Assert.True(world.bIsDeveloper);
            Assert.Equal("76561190000000004Tester 04", PlayerPrefs.GetString("Developer"));

            string name = "";
            var playTest = typeof(World).GetField("m_bIsSteamPlayTest", BindingFlags.Instance | BindingFlags.NonPublic);
            playTest.SetValue(world, true);
            Assert.Equal(GameAccessLevel.NotallowedToPlay, world.FindPlaytester("76561198000000999", ref name));
            playTest.SetValue(world, false);
            Assert.Equal(GameAccessLevel.SteamVersion, world.FindPlaytester("76561198000000999", ref name));
            Assert.Equal(GameAccessLevel.NotallowedToPlay, world.FindPlaytester("", ref name));
        }
    }
}
