// Stand-in for the Steam API binding (namespace Steamworks, Steamworks.NET): only the members the game's scripts call.
// Steam (a sign-in service and server) is not rebuilt. Steam "runs" when SteamManager.Initialized is true (the scene's
// active SteamManager has woken up). The running user is an ordinary buyer: ID DefaultUserId (in no tester list of
// World.SetupPlaytsters) and app ID StandInAppId (not the playtest app).
// SteamUser.StandInSetUser and SteamManager.StandInSetClientRunning are for tests only: no start, setting or stand-in code calls them.
// Leaderboard boards live as files under StubEngine.PersistentDataPath/steam-leaderboards, remote-storage files under
// .../steam-remote; call results are answered on the next frame (StubEngine.FrameHook).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint id) { m_AppId = id; }
        public override string ToString() { return m_AppId.ToString(); }
    }

    public struct UGCHandle_t
    {
        public ulong m_UGCHandle;
        public UGCHandle_t(ulong h) { m_UGCHandle = h; }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong h) { m_SteamAPICall = h; }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong h) { m_SteamLeaderboard = h; }
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodNone = 0, k_ELeaderboardSortMethodAscending = 1, k_ELeaderboardSortMethodDescending = 2 }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNone = 0, k_ELeaderboardDisplayTypeNumeric = 1 }
    public enum EUGCReadAction { k_EUGCRead_ContinueReading = 1 }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1 }

    /// <summary>Answers one pending call with the result stored for it, on the next frame. A new Set replaces the pending one.</summary>
    public class CallResult<T>
    {
        SteamAPICall_t m_call;
        Action<T, bool> m_handler;

        public void Set(SteamAPICall_t call, Action<T, bool> handler)
        {
            m_call = call;
            m_handler = handler;
            StubEngine.FrameHook -= Answer;
            StubEngine.FrameHook += Answer;
        }

        void Answer()
        {
            StubEngine.FrameHook -= Answer;
            Action<T, bool> handler = m_handler;
            m_handler = null;
            bool known = StandInStore.TakeCall(m_call.m_SteamAPICall, out object result, out bool failure);
            if (handler != null)
                handler(known && result is T r ? r : default(T), !known || failure);
        }
    }

    public static class SteamUser
    {
        /// <summary>An ordinary user: not in the game's tester list.</summary>
        public const ulong DefaultUserId = 76561198000000123UL;
        static ulong s_userId = DefaultUserId;
        static string s_name = "Steam Player";

        /// <summary>Tests only: makes the stand-in's Steam user another one.</summary>
        public static void StandInSetUser(ulong id, string personaName = null)
        {
            s_userId = id;
            if (personaName != null) s_name = personaName;
        }

        internal static string PersonaName { get { return s_name; } }

        public static CSteamID GetSteamID()
        {
            StandInStore.RequireRunning();
            return new CSteamID(s_userId);
        }

        public static bool BLoggedOn() { return SteamManager.Initialized; }
    }

    public static class SteamFriends
    {
        /// <summary>The user's name; "" while Steam is not running (the game calls it then too, without try).</summary>
        public static string GetPersonaName() { return SteamManager.Initialized ? SteamUser.PersonaName : ""; }
    }

    public static class SteamUtils
    {
        /// <summary>An ordinary app ID (not the playtest app).</summary>
        public const uint StandInAppId = 100000;

        /// <summary>0 while Steam is not running.</summary>
        public static AppId_t GetAppID() { return new AppId_t(SteamManager.Initialized ? StandInAppId : 0); }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() { return SteamManager.Initialized; }

        /// <summary>Looks the board file up now; the CallResult set with the handle gets the answer next frame.</summary>
        public static SteamAPICall_t FindLeaderboard(string name)
        {
            var r = new LeaderboardFindResult_t();
            bool running = SteamManager.Initialized;
            if (running && File.Exists(StandInStore.BoardFile(name)))
            {
                r.m_bLeaderboardFound = 1;
                r.m_hSteamLeaderboard = new SteamLeaderboard_t(StandInStore.Hash(name));
            }
            return new SteamAPICall_t(StandInStore.AddCall(r, !running));
        }
    }

    public static class SteamRemoteStorage
    {
        /// <summary>Reads up to size bytes of the user's stored file into data; returns the count read (0 if absent).</summary>
        public static int FileRead(string file, byte[] data, int size)
        {
            string path = StandInStore.RemoteFile(file);
            if (!SteamManager.Initialized || !File.Exists(path)) return 0;
            using (FileStream fs = File.OpenRead(path))
                return fs.Read(data, 0, Math.Min(size, data.Length));
        }

        public static bool FileWrite(string file, byte[] data, int size)
        {
            if (!SteamManager.Initialized) return false;
            string path = StandInStore.RemoteFile(file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream fs = File.Create(path))
                fs.Write(data, 0, size);
            return true;
        }

        /// <summary>Reads up to size bytes from offset of the downloaded content behind the handle; returns the count read (0 if unknown).</summary>
        public static int UGCRead(UGCHandle_t content, byte[] data, int size, uint offset, EUGCReadAction action)
        {
            if (!SteamManager.Initialized || !StandInStore.TryUGCFile(content, out string path) || !File.Exists(path)) return 0;
            using (FileStream fs = File.OpenRead(path))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                return fs.Read(data, 0, Math.Min(size, data.Length));
            }
        }
    }

    /// <summary>The stand-in's own local storage and pending call results (not part of the Steam API).</summary>
    public static class StandInStore
    {
        static ulong s_nextCall = 1;
        static readonly Dictionary<ulong, KeyValuePair<object, bool>> s_calls = new Dictionary<ulong, KeyValuePair<object, bool>>();

        public static string Folder(string sub)
        {
            string dir = Path.Combine(StubEngine.PersistentDataPath, sub);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string BoardFile(string board) { return Path.Combine(Folder("steam-leaderboards"), SafeName(board) + ".json"); }
        public static string RemoteFile(string file) { return Path.Combine(Folder("steam-remote"), SafeName(file)); }

        static readonly Dictionary<ulong, string> s_ugc = new Dictionary<ulong, string>();

        /// <summary>The handle of a downloaded remote-storage file, for UGCRead.</summary>
        public static UGCHandle_t UGCHandle(string file)
        {
            ulong h = Hash(file);
            s_ugc[h] = RemoteFile(file);
            return new UGCHandle_t(h);
        }

        public static bool TryUGCFile(UGCHandle_t content, out string path) { return s_ugc.TryGetValue(content.m_UGCHandle, out path); }

        public static string SafeName(string s)
        {
            char[] c = (s ?? "").ToCharArray();
            char[] bad = Path.GetInvalidFileNameChars();
            for (int i = 0; i < c.Length; i++)
                if (Array.IndexOf(bad, c[i]) >= 0) c[i] = '_';
            return new string(c);
        }

        /// <summary>FNV-1a of a name: a stable nonzero handle.</summary>
        public static ulong Hash(string s)
        {
            ulong h = 14695981039346656037UL;
            foreach (char ch in s ?? "") { h ^= ch; h *= 1099511628211UL; }
            return h == 0 ? 1 : h;
        }

        public static void RequireRunning()
        {
            if (!SteamManager.Initialized) throw new InvalidOperationException("Steamworks is not initialized.");
        }

        internal static ulong AddCall(object result, bool failure)
        {
            ulong id = s_nextCall++;
            s_calls[id] = new KeyValuePair<object, bool>(result, failure);
            return id;
        }

        internal static bool TakeCall(ulong id, out object result, out bool failure)
        {
            bool known = s_calls.TryGetValue(id, out KeyValuePair<object, bool> r);
            s_calls.Remove(id);
            result = r.Key;
            failure = r.Value;
            return known;
        }
    }
}
