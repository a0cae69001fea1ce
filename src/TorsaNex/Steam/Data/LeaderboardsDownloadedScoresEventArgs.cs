/*
 * Result of a leaderboard score download: the board name and its score entries, plus the inherited
 * error state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorsaNex.Steam.Data
{
    public class LeaderboardsDownloadedScoresEventArgs : EventArgsBase
    {
        public string LeaderboardName { get; set; }
        public List<LeaderboardsScoreEntry> Scores { get; set; }

        public LeaderboardsDownloadedScoresEventArgs() 
        {
            // The default and error constructors never leave the name or the list null.
            LeaderboardName = "";
            Scores = new List<LeaderboardsScoreEntry>();
        }

        public LeaderboardsDownloadedScoresEventArgs(string p_leaderboardName, List<LeaderboardsScoreEntry> p_scores)
        {
            // Stores the given list reference as is, so a null list stays null, and IsError stays
            // false.
            LeaderboardName = p_leaderboardName;
            Scores = p_scores;
        }

        public LeaderboardsDownloadedScoresEventArgs(EventArgsBase p_errorEventArgs) : base(p_errorEventArgs)
        {
            LeaderboardName = "";
            Scores = new List<LeaderboardsScoreEntry>();
        }
    }
}
