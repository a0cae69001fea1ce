using System;
using System.IO;
using System.Linq;
using Player;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>One test's engine: a fresh state, its own data folder; steam: the scene's SteamManager finds Steam running
    /// (the ordinary buyer) or, false, no Steam client (SteamManager.StandInSetClientRunning); undone on Dispose.</summary>
    sealed class TestGame : IDisposable
    {
        readonly string data, oldRoot;

        public TestGame(bool steam)
        {
            oldRoot = StubEngine.ProjectRoot;
            data = Directory.CreateTempSubdirectory("gamedata").FullName;
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            SteamManager.StandInSetClientRunning(steam);
            StubEngine.PersistentDataPath = data;
            StubEngine.Reset();
        }

        /// <summary>A project root of the test's own (StreamingAssets: the project's folders, no files; the rest of Assets the project's), for files the test writes.</summary>
        public string OwnStreamingAssets()
        {
            var root = Path.Combine(data, "root");
            var sa = Path.Combine(oldRoot, "Assets", "StreamingAssets");
            foreach (var dir in Directory.GetDirectories(sa, "*", SearchOption.AllDirectories).Append(sa))
                Directory.CreateDirectory(Path.Combine(root, "Assets", "StreamingAssets", Path.GetRelativePath(sa, dir)));
            foreach (var entry in new DirectoryInfo(Path.Combine(oldRoot, "Assets")).GetFileSystemInfos())
                if (entry.Name != "StreamingAssets")
                {
                    var link = Path.Combine(root, "Assets", entry.Name);
                    if (entry is DirectoryInfo) Directory.CreateSymbolicLink(link, entry.FullName); else File.CreateSymbolicLink(link, entry.FullName);
                }
            StubEngine.ProjectRoot = root;
            return Application.streamingAssetsPath;
        }

        /// <summary>Loads a scene as the player does and returns its live World.</summary>
        public static World Load(string scene)
        {
            Assert.True(Scenes.Load(scene));
            return (World)Commands.Live("World");
        }

        /// <summary>Runs the player's commands; none may fail.</summary>
        public static void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                var output = new StringWriter();
                Commands.Execute(command, output);
                Assert.DoesNotContain("error:", output.ToString());
            }
        }

        public void Dispose()
        {
            StubEngine.Reset();
            StubEngine.ProjectRoot = oldRoot;
            SteamManager.StandInSetClientRunning(true);
            SteamUser.StandInSetUser(SteamUser.DefaultUserId);
            Directory.Delete(data, true);
        }
    }
}
