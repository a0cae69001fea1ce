/*
 * Pairs one leaderboard score entry with downloaded user-generated content, reusing
 * DownloadedUGCDataEventArgs for the file data and error state.
 */
using UnityEngine;

namespace TorsaNex.Steam.Data
{
    public class LeaderboardsDownloadedUGCDataEventArgs : DownloadedUGCDataEventArgs
    {
        public LeaderboardsScoreEntry LeaderboardsScoreEntry { get; set; }

        public LeaderboardsDownloadedUGCDataEventArgs(LeaderboardsScoreEntry p_leaderboardsScoreEntry, DownloadedUGCDataEventArgs p_UGCargs)
        {
            this.LeaderboardsScoreEntry = p_leaderboardsScoreEntry;
            // The implicit base constructor first creates an empty SteamNativeData, which CopyFrom
            // then replaces with the one from p_UGCargs.
            base.CopyFrom(p_UGCargs);
        }

        /// <summary>
        /// Leaves LeaderboardsScoreEntry null.
        /// </summary>
        public LeaderboardsDownloadedUGCDataEventArgs(EventArgsBase p_errorEventArgs) : base(p_errorEventArgs)
        {
        }
    }
}
