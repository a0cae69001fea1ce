// Stand-in for SteamLeaderboardsMain of the TorsaNex Steam package (Steam leaderboards); Steam itself is not rebuilt.
// Each board is a local file, StubEngine.PersistentDataPath/steam-leaderboards/<board>.json (sort method, display type,
// one entry a user). Uploads keep each user's best score as the board's sort method says; downloads rank the stored
// entries by that sort method. Attached data (UGC) is a remote-storage file. Every answer comes on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Steamworks;
using TorsaNex.Steam.Data;

namespace TorsaNex.Steam
{
    /// <summary>
    /// Each call works straight on disk: the board is read and deserialized anew inside the queued
    /// action, and UploadScore writes it back at once, so nothing is cached between calls. A new
    /// board takes its sort method and display type from the first upload, and the short
    /// UploadScore overload passes descending, numeric and no attached data. Attached data is
    /// stored under the user ID, an underscore, then the UGC file name or else the board name, plus
    /// ".ugc", so user 7 on board "time" gets 7_time.ugc. Failures come back as IsError and
    /// ErrorMessage on the callback's arguments.
    /// </summary>
    public class SteamLeaderboardsMain : SteamMainBase<SteamLeaderboardsMain>
    {
        class Board
        {
            public ELeaderboardSortMethod Sort { get; set; }
            public ELeaderboardDisplayType Display { get; set; }
            public List<Entry> Entries { get; set; } = new List<Entry>();
        }

        class Entry
        {
            public ulong UserId { get; set; }
            public string UserName { get; set; }
            public int Score { get; set; }
            public string UGCFileName { get; set; }
        }

        static Board Load(string p_name)
        {
            string file = StandInStore.BoardFile(p_name);
            return File.Exists(file) ? JsonSerializer.Deserialize<Board>(File.ReadAllText(file)) : null;
        }

        static bool Ascending(Board p_board) { return p_board.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending; }

        public void UploadScore(string p_leaderboardName, int p_score, Action<LeaderboardsUploadedScoreEventArgs> p_onUploadedScore)
        {
            UploadScore(p_leaderboardName, p_score, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric, "", "", p_onUploadedScore);
        }

        /// <summary>Makes the board with this sort method and display type if it is new; keeps the user's best score; attaches p_UGCData if given.</summary>
        public void UploadScore(string p_leaderboardName, int p_score, ELeaderboardSortMethod p_sortMethod, ELeaderboardDisplayType p_displayType, string p_UGCFileName, string p_UGCData, Action<LeaderboardsUploadedScoreEventArgs> p_onUploadedScore)
        {
            NextFrame(() =>
            {
                var args = new LeaderboardsUploadedScoreEventArgs { LeaderboardName = p_leaderboardName, ScoreString = p_score.ToString() };
                string error = NotRunningError();
                if (error == "" && string.IsNullOrEmpty(p_leaderboardName)) error = "UploadScore: no leaderboard name.";
                if (error != "")
                {
                    args.IsError = true;
                    args.ErrorMessage = error;
                    Log(error);
                }
                else
                {
                    Board board = Load(p_leaderboardName) ?? new Board { Sort = p_sortMethod, Display = p_displayType };
                    ulong user = UserId;
                    Entry entry = board.Entries.Find(e => e.UserId == user);
                    string ugc = entry != null ? entry.UGCFileName : "";
                    if (!string.IsNullOrEmpty(p_UGCData))
                    {
                        ugc = user + "_" + (string.IsNullOrEmpty(p_UGCFileName) ? p_leaderboardName : p_UGCFileName) + ".ugc";
                        byte[] data = Encoding.UTF8.GetBytes(p_UGCData);
                        SteamRemoteStorage.FileWrite(ugc, data, data.Length);
                    }
                    bool better = entry == null || (Ascending(board) ? p_score < entry.Score : p_score > entry.Score);
                    if (better)
                    {
                        // An improved score goes behind the older equal ones.
                        board.Entries.Remove(entry);
                        entry = new Entry { UserId = user, Score = p_score };
                        board.Entries.Add(entry);
                    }
                    entry.UserName = SteamFriends.GetPersonaName();
                    entry.UGCFileName = ugc;
                    File.WriteAllText(StandInStore.BoardFile(p_leaderboardName), JsonSerializer.Serialize(board));
                    Log("UploadScore " + p_score + " on " + p_leaderboardName + (better ? " (new best)" : " (best kept: " + entry.Score + ")"));
                }
                p_onUploadedScore?.Invoke(args);
            });
        }

        /// <summary>The user's entry and p_range entries above and below it (empty if the user has no score).</summary>
        public void DownloadScoresAroundUser(string p_leaderboardName, int p_range, Action<LeaderboardsDownloadedScoresEventArgs> p_onDownloadedScores)
        {
            DownloadScores(new LeaderboardsDownloadScoresRequest
            {
                LeaderboardName = p_leaderboardName, ScoreSource = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser,
                RangeStart = -p_range, RangeEnd = p_range, OnDownloadedScores = p_onDownloadedScores
            });
        }

        /// <summary>Global: ranks RangeStart..RangeEnd (from 1); around user: offsets from the user's rank.</summary>
        public void DownloadScores(LeaderboardsDownloadScoresRequest p_request)
        {
            NextFrame(() =>
            {
                string name = p_request.LeaderboardName;
                string error = NotRunningError();
                Board board = error == "" ? Load(name) : null;
                if (error == "" && board == null) error = "DownloadScores: leaderboard '" + name + "' not found.";
                LeaderboardsDownloadedScoresEventArgs args;
                if (error != "")
                {
                    Log(error);
                    args = new LeaderboardsDownloadedScoresEventArgs(new EventArgsBase { IsError = true, ErrorMessage = error });
                }
                else
                {
                    List<Entry> ranked = (Ascending(board) ? board.Entries.OrderBy(e => e.Score) : board.Entries.OrderByDescending(e => e.Score)).ToList();
                    int first = p_request.RangeStart - 1, last = p_request.RangeEnd - 1;
                    if (p_request.ScoreSource == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                    {
                        ulong user = UserId;
                        int own = ranked.FindIndex(e => e.UserId == user);
                        first = own < 0 ? 0 : own + p_request.RangeStart;
                        last = own < 0 ? -1 : own + p_request.RangeEnd;
                    }
                    p_request.DownloadedScores.Clear();
                    for (int i = Math.Max(first, 0); i <= Math.Min(last, ranked.Count - 1); i++)
                    {
                        Entry e = ranked[i];
                        p_request.DownloadedScores.Add(new LeaderboardsScoreEntry
                        {
                            LeaderboardName = name, GlobalRank = i + 1, SteamId = e.UserId, UserName = e.UserName,
                            Score = e.Score, ScoreString = e.Score.ToString(), UGCFileName = e.UGCFileName ?? ""
                        });
                    }
                    args = new LeaderboardsDownloadedScoresEventArgs(name, p_request.DownloadedScores);
                    Log("DownloadScores " + name + ": " + args.Scores.Count + " entries");
                }
                p_request.OnDownloadedScores?.Invoke(args);
            });
        }

        public void DownloadScoreUGCData(LeaderboardsScoreEntry p_entry, Action<LeaderboardsDownloadedUGCDataEventArgs> p_onDownloadedUGCData)
        {
            NextFrame(() =>
            {
                string error = NotRunningError();
                string file = p_entry != null ? p_entry.UGCFileName : "";
                if (error == "" && (string.IsNullOrEmpty(file) || !File.Exists(StandInStore.RemoteFile(file))))
                    error = "DownloadScoreUGCData: the score has no attached data.";
                if (error != "")
                {
                    Log(error);
                    p_onDownloadedUGCData?.Invoke(new LeaderboardsDownloadedUGCDataEventArgs(new EventArgsBase { IsError = true, ErrorMessage = error }));
                    return;
                }
                var ugc = new DownloadedUGCDataEventArgs { Name = file, SizeInBytes = (int)new FileInfo(StandInStore.RemoteFile(file)).Length };
                ugc.SteamNative = new DownloadedUGCDataEventArgs.SteamNativeData(StandInStore.UGCHandle(file), SteamUtils.GetAppID(), file, p_entry.SteamId);
                p_onDownloadedUGCData?.Invoke(new LeaderboardsDownloadedUGCDataEventArgs(p_entry, ugc));
            });
        }
    }
}
