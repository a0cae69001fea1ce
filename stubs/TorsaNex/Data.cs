// Stand-in for the data classes of the TorsaNex Steam workshop/leaderboard package (namespace TorsaNex.Steam.Data) that
// are not in src/TorsaNex/Steam/Data; only what the game's scripts and this stand-in use. Steam itself is not rebuilt.
using System.Collections.Generic;

namespace TorsaNex.Steam.Data
{
    /// <summary>An item to upload: a content folder with a name, description, tags and preview picture.</summary>
    public class WorkshopItemUpdate
    {
        /// <summary>0 for a new item; the stored item's ID when it updates one.</summary>
        public ulong PublishedFileId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ContentPath { get; set; }
        public string IconPath { get; set; }
        public string ChangeNote { get; set; }
        public List<string> Tags { get; set; } = new List<string>();
    }

    /// <summary>A published item; InstalledLocalFolder is its stored content folder.</summary>
    public class WorkshopItem
    {
        public ulong PublishedFileId { get; set; }
        public string Name { get; set; }
        public string OwnerName { get; set; }
        public string InstalledLocalFolder { get; set; }
    }

    public class WorkshopItemList
    {
        public List<WorkshopItem> Items { get; set; } = new List<WorkshopItem>();
    }

    public enum EWorkshopSource { PUBLIC, OWNED }

    public class WorkshopSortMode
    {
        public EWorkshopSource Source { get; private set; }
        public WorkshopSortMode(EWorkshopSource p_source) { Source = p_source; }
    }

    public class WorkshopItemUpdateEventArgs : EventArgsBase
    {
        public WorkshopItemUpdate Item { get; set; }
    }

    public class WorkshopItemEventArgs : EventArgsBase
    {
        public WorkshopItem Item { get; set; }
    }

    public class WorkshopItemListEventArgs : EventArgsBase
    {
        public WorkshopItemList ItemList { get; set; } = new WorkshopItemList();
    }

    public class LeaderboardsUploadedScoreEventArgs : EventArgsBase
    {
        public string LeaderboardName { get; set; }
        public string ScoreString { get; set; }
    }

    public class LeaderboardsScoreEntry
    {
        public string LeaderboardName { get; set; }
        public int GlobalRank { get; set; }
        public ulong SteamId { get; set; }
        public string UserName { get; set; }
        public int Score { get; set; }
        public string ScoreString { get; set; }
        /// <summary>Remote-storage file of the data attached to the score, or "".</summary>
        public string UGCFileName { get; set; }
    }
}
