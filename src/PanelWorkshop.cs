/*
 * Looks up a Steam leaderboard by name and, once Steam answers, asks the shared
 * SteamLeaderboardsUI to download its scores. DisplayScores starts the asynchronous lookup, and
 * the callback only records the outcome in flags. LateUpdate acts on those flags in Unity's frame
 * loop, so the download starts on a later frame than the request.
 */
using myFunctions;
using System.Security.Policy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TorsaNex.Steam.UI;
using Steamworks;

public class PanelWorkshop : MonoBehaviour
{
    private bool bDebugWorkshop = false;

    public SteamLeaderboardsUI steamLeaderboardUI;
    /// <summary>
    /// Static, so one pending lookup is shared by all instances of this panel.
    /// </summary>
    private static CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();
    private string m_sLeaderBoardName = "";
    private bool bFound = false;
    private bool bRequestStarted = false;
    private bool bRequestCompleted = false;

    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// Each call records the new name and starts a fresh lookup; the result arrives through
    /// OnLeaderboardFindResult.
    /// </summary>
    public void DisplayScores(string _sName)
    {
        m_sLeaderBoardName = _sName;
        bFound = false;
        bRequestStarted = true;
        SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(m_sLeaderBoardName);
        m_findResult.Set(hSteamAPICall, OnLeaderboardFindResult);
    }

    /// <summary>
    /// On failure every flag is cleared, so LateUpdate never starts a download for that request.
    /// </summary>
    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        if (failure)
        {
            bRequestStarted = bRequestCompleted = bFound = false;
            if (bDebugWorkshop) Debug.Log("STEAM LEADERBOARDS: failure");
            return;
        }

        bFound = pCallback.m_bLeaderboardFound == 1;
        if (bFound == true)
        {
            if (bDebugWorkshop) Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
        }
        else
        {
            if (bDebugWorkshop) Debug.Log("STEAM LEADERBOARDS: Not Found - ");
        }

        // Set for both found and not-found answers; LateUpdate reacts to this flag.
        bRequestCompleted = true;
    }

    private void LateUpdate()
    {
        // The flags are cleared first, so each completed lookup triggers at most one download.
        // Nothing is downloaded while SteamLeaderboardsUI.Instance is null.
        if (bRequestStarted && bRequestCompleted)
        {
            bRequestStarted = bRequestCompleted = false;
            if (bDebugWorkshop) Debug.Log("found STEAM LEADERBOARDS: " + m_sLeaderBoardName);
            // provide the Steam leaderboard instance (and download scores of specific leaderboard)
            if (SteamLeaderboardsUI.Instance != null)
            {
                SteamLeaderboardsUI.Instance.DownloadScores(m_sLeaderBoardName);
                if (bDebugWorkshop) print("Show Score " + m_sLeaderBoardName + " ");
            }
        }
    }
}
