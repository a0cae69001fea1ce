// Stand-in for the UI scripts of the TorsaNex Steam package (namespace TorsaNex.Steam.UI): the leaderboard panel, the
// workshop browser, the upload panel and its popup. Steam itself is not rebuilt; these keep what they would show
// (no drawing) and get it from SteamLeaderboardsMain / SteamWorkshopMain.
using System;
using System.Collections.Generic;
using TorsaNex.Steam.Data;
using TorsaNex.uMyGUI;
using UnityEngine;

namespace TorsaNex.Steam.UI
{
    public class SteamLeaderboardsUI : MonoBehaviour
    {
        const int GlobalRanksShown = 30;

        public static SteamLeaderboardsUI Instance { get; private set; }

        /// <summary>What the panel shows: the board, its entries, or the error.</summary>
        public string LeaderboardName { get; private set; } = "";
        public List<LeaderboardsScoreEntry> Scores { get; private set; } = new List<LeaderboardsScoreEntry>();
        public string ErrorMessage { get; private set; } = "";

        void Awake() { Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        public static void UploadScore(string p_leaderboardName, int p_score, Action<LeaderboardsUploadedScoreEventArgs> p_onUploadedScore)
        {
            SteamLeaderboardsMain.Instance.UploadScore(p_leaderboardName, p_score, p_onUploadedScore);
        }

        /// <summary>Shows the top ranks of the board.</summary>
        public void DownloadScores(string p_leaderboardName)
        {
            SteamLeaderboardsMain.Instance.DownloadScores(new LeaderboardsDownloadScoresRequest
            {
                LeaderboardName = p_leaderboardName, ScoreSource = Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal,
                RangeStart = 1, RangeEnd = GlobalRanksShown, OnDownloadedScores = Show
            });
        }

        public void DownloadScoresAroundUser(string p_leaderboardName, int p_range)
        {
            SteamLeaderboardsMain.Instance.DownloadScoresAroundUser(p_leaderboardName, p_range, Show);
        }

        void Show(LeaderboardsDownloadedScoresEventArgs p_args)
        {
            LeaderboardName = p_args.LeaderboardName;
            Scores = p_args.Scores;
            ErrorMessage = p_args.IsError ? p_args.ErrorMessage : "";
        }
    }

    public class SteamWorkshopUIBrowse : MonoBehaviour
    {
        public static SteamWorkshopUIBrowse Instance { get; private set; }

        public event Action<WorkshopItemEventArgs> OnPlayButtonClick;

        /// <summary>The items of the loaded page, in the order shown.</summary>
        public List<WorkshopItem> Items { get; private set; } = new List<WorkshopItem>();
        public string ErrorMessage { get; private set; } = "";

        void Awake() { Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        public void LoadItems(int p_page)
        {
            SteamWorkshopMain.Instance.GetItemList(p_page, args =>
            {
                Items = args.IsError ? new List<WorkshopItem>() : args.ItemList.Items;
                ErrorMessage = args.IsError ? args.ErrorMessage : "";
            });
        }

        /// <summary>The play button of the item shown in row p_index.</summary>
        public void PlayButtonClick(int p_index)
        {
            if (p_index >= 0 && p_index < Items.Count)
                OnPlayButtonClick?.Invoke(new WorkshopItemEventArgs { Item = Items[p_index] });
        }
    }

    public class SteamWorkshopUIUpload
    {
        /// <summary>The item whose data the upload panel shows.</summary>
        public WorkshopItemUpdate ItemData { get; private set; }

        public void SetItemData(WorkshopItemUpdate p_itemData) { ItemData = p_itemData; }
    }

    public class SteamWorkshopPopupUpload : uMyGUI_PopupBase
    {
        public SteamWorkshopUIUpload UploadUI { get; } = new SteamWorkshopUIUpload();
    }
}
