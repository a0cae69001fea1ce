// Stand-in for SteamWorkshopMain of the TorsaNex Steam package (Steam Workshop uploads, item lists, downloads); Steam
// itself is not rebuilt. Items are kept in a local folder, StubEngine.PersistentDataPath/steam-workshop/<id>/ with
// content/ (copy of the item's content folder), preview<ext> and item.json (title, description, tags, owner, source folder).
// An upload copies one file a frame (GetUploadProgress = bytes copied / total), then raises OnUploaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Steamworks;
using TorsaNex.Steam.Data;

namespace TorsaNex.Steam
{
    /// <summary>
    /// The new item ID is one more than the largest numeric folder name in the store, so the first
    /// item gets 1. An update reuses the folder named by PublishedFileId when its item.json exists
    /// and the same user owns it. Upload checks its input at once, empties the stored content copy,
    /// then steps through NextFrame until every file is copied. After that it writes item.json,
    /// sets PublishedFileId and raises OnUploaded. Meanwhile m_uploads holds the job, which both
    /// progress getters read, and listing, folder lookup and Download read item.json from disk on
    /// each call.
    /// </summary>
    public class SteamWorkshopMain : SteamMainBase<SteamWorkshopMain>
    {
        const int PageSize = 50;

        class StoredItem
        {
            public ulong Id { get; set; }
            public ulong OwnerId { get; set; }
            public string OwnerName { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string ChangeNote { get; set; }
            public List<string> Tags { get; set; }
            public string SourceFolder { get; set; }
            public string Preview { get; set; }
            public long UpdatedTicks { get; set; }
        }

        class UploadJob
        {
            public WorkshopItemUpdate Item;
            public StoredItem Stored;
            public string[] Files;
            public int Done;
            public long Copied, Total;
            public float Progress { get { return Total > 0 ? (float)((double)Copied / Total) : (Done >= Files.Length ? 1f : 0f); } }
        }

        readonly Dictionary<WorkshopItemUpdate, UploadJob> m_uploads = new Dictionary<WorkshopItemUpdate, UploadJob>();

        public event Action<WorkshopItemUpdateEventArgs> OnUploaded;

        public WorkshopSortMode Sorting { get; set; } = new WorkshopSortMode(EWorkshopSource.PUBLIC);

        static string Root { get { return StandInStore.Folder("steam-workshop"); } }
        static string ItemFolder(ulong p_id) { return Path.Combine(Root, p_id.ToString()); }
        static string ContentFolder(ulong p_id) { return Path.Combine(ItemFolder(p_id), "content"); }
        static string MetaFile(ulong p_id) { return Path.Combine(ItemFolder(p_id), "item.json"); }
        static string FullFolder(string p_path) { return Path.GetFullPath(p_path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }

        static List<StoredItem> StoredItems()
        {
            var list = new List<StoredItem>();
            foreach (string dir in Directory.GetDirectories(Root))
            {
                string meta = Path.Combine(dir, "item.json");
                if (File.Exists(meta)) list.Add(JsonSerializer.Deserialize<StoredItem>(File.ReadAllText(meta)));
            }
            return list;
        }

        static ulong NextId()
        {
            ulong max = 0;
            foreach (string dir in Directory.GetDirectories(Root))
                if (ulong.TryParse(Path.GetFileName(dir), out ulong id) && id > max) max = id;
            return max + 1;
        }

        public void Upload(WorkshopItemUpdate p_item)
        {
            string error = NotRunningError();
            if (error == "" && (p_item == null || string.IsNullOrEmpty(p_item.ContentPath) || !Directory.Exists(p_item.ContentPath)))
                error = "Upload: content folder not found.";
            if (error == "" && string.IsNullOrEmpty(p_item.Name))
                error = "Upload: the item has no name.";
            StoredItem stored = null;
            if (error == "")
            {
                if (p_item.PublishedFileId != 0 && File.Exists(MetaFile(p_item.PublishedFileId)))
                    stored = JsonSerializer.Deserialize<StoredItem>(File.ReadAllText(MetaFile(p_item.PublishedFileId)));
                if (stored != null && stored.OwnerId != UserId)
                    error = "Upload: the item belongs to another user.";
                else if (stored == null)
                    stored = new StoredItem { Id = NextId(), OwnerId = UserId };
            }
            if (error != "")
            {
                Log(error);
                NextFrame(() => OnUploaded?.Invoke(new WorkshopItemUpdateEventArgs { Item = p_item, IsError = true, ErrorMessage = error }));
                return;
            }

            string content = ContentFolder(stored.Id);
            if (Directory.Exists(content)) Directory.Delete(content, true);
            Directory.CreateDirectory(content);
            var job = new UploadJob { Item = p_item, Stored = stored, Files = Directory.GetFiles(p_item.ContentPath, "*", SearchOption.AllDirectories) };
            job.Total = job.Files.Sum(f => new FileInfo(f).Length);
            m_uploads[p_item] = job;
            Log("Upload started: " + p_item.Name + " as item " + stored.Id);
            NextFrame(() => Step(job));
        }

        void Step(UploadJob p_job)
        {
            if (p_job.Done < p_job.Files.Length)
            {
                string file = p_job.Files[p_job.Done];
                string target = Path.Combine(ContentFolder(p_job.Stored.Id), Path.GetRelativePath(p_job.Item.ContentPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
                p_job.Copied += new FileInfo(file).Length;
                p_job.Done++;
                NextFrame(() => Step(p_job));
                return;
            }

            WorkshopItemUpdate item = p_job.Item;
            StoredItem s = p_job.Stored;
            string folder = ItemFolder(s.Id);
            foreach (string old in Directory.GetFiles(folder, "preview*")) File.Delete(old);
            s.Preview = "";
            if (!string.IsNullOrEmpty(item.IconPath) && File.Exists(item.IconPath))
            {
                s.Preview = "preview" + Path.GetExtension(item.IconPath);
                File.Copy(item.IconPath, Path.Combine(folder, s.Preview), true);
            }
            s.OwnerName = SteamFriends.GetPersonaName();
            s.Name = item.Name;
            s.Description = item.Description ?? "";
            s.ChangeNote = item.ChangeNote ?? "";
            s.Tags = new List<string>(item.Tags ?? new List<string>());
            s.SourceFolder = FullFolder(item.ContentPath);
            s.UpdatedTicks = DateTime.UtcNow.Ticks;
            File.WriteAllText(MetaFile(s.Id), JsonSerializer.Serialize(s));
            item.PublishedFileId = s.Id;
            m_uploads.Remove(item);
            Log("Uploaded: " + item.Name + " as item " + s.Id);
            OnUploaded?.Invoke(new WorkshopItemUpdateEventArgs { Item = item });
        }

        public float GetUploadProgress(WorkshopItemUpdate p_item)
        {
            return p_item != null && m_uploads.TryGetValue(p_item, out UploadJob job) ? job.Progress : 0f;
        }

        /// <summary>The stored item this user uploaded from that folder, ready for an update; null if there is none.</summary>
        public WorkshopItemUpdate GetItemUpdateFromFolder(string p_folder)
        {
            if (NotRunningError() != "" || string.IsNullOrEmpty(p_folder) || !Directory.Exists(p_folder)) return null;
            string full = FullFolder(p_folder);
            ulong user = UserId;
            foreach (StoredItem s in StoredItems())
            {
                if (s.OwnerId != user || s.SourceFolder != full) continue;
                return new WorkshopItemUpdate
                {
                    PublishedFileId = s.Id, Name = s.Name, Description = s.Description, ContentPath = p_folder,
                    IconPath = s.Preview == "" ? "" : Path.Combine(ItemFolder(s.Id), s.Preview), ChangeNote = "", Tags = new List<string>(s.Tags)
                };
            }
            return null;
        }

        /// <summary>One page (from 1) of the stored items of the current source, newest first; answered on the next frame.</summary>
        public void GetItemList(int p_page, Action<WorkshopItemListEventArgs> p_onItemListLoaded)
        {
            NextFrame(() =>
            {
                var args = new WorkshopItemListEventArgs();
                string error = NotRunningError();
                if (error != "")
                {
                    args.IsError = true;
                    args.ErrorMessage = error;
                }
                else
                {
                    ulong user = UserId;
                    IEnumerable<StoredItem> items = StoredItems();
                    if (Sorting != null && Sorting.Source == EWorkshopSource.OWNED) items = items.Where(s => s.OwnerId == user);
                    foreach (StoredItem s in items.OrderByDescending(s => s.UpdatedTicks).ThenBy(s => s.Id).Skip((Math.Max(p_page, 1) - 1) * PageSize).Take(PageSize))
                        args.ItemList.Items.Add(new WorkshopItem { PublishedFileId = s.Id, Name = s.Name, OwnerName = s.OwnerName, InstalledLocalFolder = ContentFolder(s.Id) });
                }
                Log("Item list page " + p_page + ": " + (args.IsError ? args.ErrorMessage : args.ItemList.Items.Count + " items"));
                p_onItemListLoaded?.Invoke(args);
            });
        }

        /// <summary>Points the item at its stored copy; false if the store does not hold it.</summary>
        public bool Download(WorkshopItem p_item)
        {
            if (NotRunningError() != "" || p_item == null || !File.Exists(MetaFile(p_item.PublishedFileId))) return false;
            p_item.InstalledLocalFolder = ContentFolder(p_item.PublishedFileId);
            return true;
        }

        /// <summary>1 once the stored copy is complete; while it is being uploaded, that upload's progress.</summary>
        public float GetDownloadProgress(WorkshopItem p_item)
        {
            if (p_item == null) return 0f;
            foreach (UploadJob job in m_uploads.Values)
                if (job.Stored.Id == p_item.PublishedFileId) return job.Progress;
            return File.Exists(MetaFile(p_item.PublishedFileId)) && Directory.Exists(ContentFolder(p_item.PublishedFileId)) ? 1f : 0f;
        }
    }
}
