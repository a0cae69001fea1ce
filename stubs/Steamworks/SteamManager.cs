// Stand-in for the SteamManager script (Steamworks.NET's scene component that starts Steam); Steam itself is not rebuilt.
// The main scene holds an active SteamManager; Steam counts as running (Initialized) once it has woken up, as when the
// Steam client answers SteamAPI.Init. Only a test's own call (StandInSetClientRunning(false)) has a SteamManager wake
// with no Steam client, which leaves it uninitialized.
// Like the script it stands in for, the first one lives across scene loads and later ones remove themselves.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    static bool s_clientRunning = true;
    bool m_bInitialized;

    public static bool Initialized { get { return s_instance != null && s_instance.m_bInitialized; } }

    /// <summary>Tests only: whether the Steam client runs when a SteamManager wakes (it does unless a test says otherwise).</summary>
    public static void StandInSetClientRunning(bool running) { s_clientRunning = running; }

    void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = s_clientRunning;
    }

    void OnDestroy()
    {
        if (s_instance == this) s_instance = null;
    }
}
