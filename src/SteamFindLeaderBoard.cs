/*
 * Asks Steam for a leaderboard by name and logs the asynchronous reply.
 */
using Steamworks;
using UnityEngine;



public class SteamFindLeaderBoard : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one pending call result.
    /// </summary>
    static CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();

    private bool bFound;

    public void Find(string _sName)
    {
        bFound = false;

        SteamAPICall_t r = SteamUserStats.FindLeaderboard(_sName);
        m_findResult.Set(r, OnLeaderboardFindResult);
    }

    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound.ToString() + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard.ToString());

        // Marks only that the reply arrived; whether a board exists is just logged.
        bFound = true;
    }
}
