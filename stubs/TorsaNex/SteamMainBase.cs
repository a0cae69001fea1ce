// Stand-in for SteamMainBase<T> of the TorsaNex Steam package: the lazily made singleton behind SteamWorkshopMain and
// SteamLeaderboardsMain (it exists without Steam too). Steam itself is not rebuilt; answers come on the next frame.
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

namespace TorsaNex.Steam
{
    public abstract class SteamMainBase<T> where T : SteamMainBase<T>, new()
    {
        static T s_instance;
        readonly List<Action> m_nextFrame = new List<Action>();

        public static T Instance { get { return s_instance ?? (s_instance = new T()); } }

        public bool IsDebugLogEnabled { get; set; }

        /// <summary>Runs the action on the next frame (StubEngine.FrameHook).</summary>
        protected void NextFrame(Action p_action)
        {
            m_nextFrame.Add(p_action);
            StubEngine.FrameHook -= RunQueued;
            StubEngine.FrameHook += RunQueued;
        }

        void RunQueued()
        {
            StubEngine.FrameHook -= RunQueued;
            Action[] actions = m_nextFrame.ToArray();
            m_nextFrame.Clear();
            foreach (Action a in actions) a();
        }

        /// <summary>"" when Steam runs, else the error text.</summary>
        protected string NotRunningError()
        {
            return SteamManager.Initialized ? "" : GetType().Name + ": Steam is not running.";
        }

        protected void Log(string p_text)
        {
            if (IsDebugLogEnabled) Debug.Log(GetType().Name + ": " + p_text);
        }

        protected static ulong UserId { get { return SteamUser.GetSteamID().m_SteamID; } }
    }
}
