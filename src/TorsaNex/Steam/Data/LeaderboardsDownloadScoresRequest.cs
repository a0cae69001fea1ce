/*
 * Describes one leaderboard score download: which board, which score source, the rank range, and a
 * callback for the result.
 */
using System;
using System.Collections.Generic;
using Steamworks;

namespace TorsaNex.Steam.Data
{
    public class LeaderboardsDownloadScoresRequest
    {
        public string LeaderboardName { get; set; }
        public ELeaderboardDataRequest ScoreSource { get; set; }
        public int RangeStart { get; set; }
        public int RangeEnd { get; set; }
        /// <summary>
        /// Starts empty; the private setter fixes the list instance, but callers can still add to
        /// it or clear it.
        /// </summary>
        public List<LeaderboardsScoreEntry> DownloadedScores { get; private set; }

        /// <summary>
        /// Public delegate field, null until a caller assigns it.
        /// </summary>
        public Action<LeaderboardsDownloadedScoresEventArgs> OnDownloadedScores;

        public LeaderboardsDownloadScoresRequest()
        {
            DownloadedScores = new List<LeaderboardsScoreEntry>();
        }
    }
}
