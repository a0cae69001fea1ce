// Stand-in for the SteamManager script (Steamworks.NET's scene component that starts Steam); Steam itself is not rebuilt.
// Steam counts as running (Initialized) only while an active SteamManager has woken up and env GAME_STEAM=1 is set;
// by default it is not running and the scenes hold no active SteamManager (the player creates one when StandInRunning).
// Like the script it stands in for, the first one lives across scene loads and later ones remove themselves.
using System;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    /// <summary>The player's option: env GAME_STEAM=1 means "Steam is running".</summary>
    public static bool StandInRunning { get { return Environment.GetEnvironmentVariable("GAME_STEAM") == "1"; } }

    public static bool Initialized { get { return s_instance != null && s_instance.m_bInitialized; } }

    void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = StandInRunning;
    }

    void OnDestroy()
    {
        if (s_instance == this) s_instance = null;
    }
}
