/*
 * Describes a downloaded Steam user-generated content file and reads its contents back when asked.
 * It carries a display name, a byte size and the raw Steam identifiers, and inherits an error flag
 * and message. GetBytes reads through SteamRemoteStorage using the stored handle and size,
 * GetContentString decodes that buffer as UTF-8, and CopyFrom takes over every field from another
 * instance.
 */
using UnityEngine;
using System.Text;
using Steamworks;

namespace TorsaNex.Steam.Data
{
    public class DownloadedUGCDataEventArgs : EventArgsBase
    {
        /// <summary>
        /// Plain holder for the Steam values; the parameterless constructor leaves every member at
        /// its default.
        /// </summary>
        public class SteamNativeData
        {
            public UGCHandle_t m_hFile { get; set; }
            public AppId_t m_nAppID { get; set; }
            public string m_pchFileName { get; set; }
            public ulong m_ulSteamIDOwner { get; set; }

            public SteamNativeData()
            {

            }

            public SteamNativeData(UGCHandle_t p_hFile, AppId_t p_nAppID, string p_pchFileName, ulong p_ulSteamIDOwner)
            {
                m_hFile = p_hFile;
                m_nAppID = p_nAppID;
                m_pchFileName = p_pchFileName;
                m_ulSteamIDOwner = p_ulSteamIDOwner;
            }
        }


        public string Name { get; set; }
        public int SizeInBytes { get; set; }
        public SteamNativeData SteamNative { get; set; }

        /// <summary>
        /// Reads by UGC handle, not by file name. A negative SizeInBytes throws when the buffer is
        /// created.
        /// </summary>
        public byte[] GetBytes()
        {
            var r = new byte[SizeInBytes];
            // Reads from offset 0 for SizeInBytes bytes; a short read only logs a warning, and the
            // buffer is still returned, with zeros past whatever was filled.
            if (SizeInBytes != SteamRemoteStorage.UGCRead(SteamNative.m_hFile, r, SizeInBytes, 0, EUGCReadAction.k_EUGCRead_ContinueReading))
            {
                Debug.LogWarning("DownloadedUGCDataEventArgs: GetBytes: inconsistent size of the UGC file. Returned data might be invalid!");
            }
            return r;
        }

        public string GetContentString()
        {
            // Each call reads the file again through GetBytes.
            return Encoding.UTF8.GetString(GetBytes());
        }

        public DownloadedUGCDataEventArgs()
        {
            // Keeps SteamNative non-null, so its members can be set right after construction.
            SteamNative = new SteamNativeData();
        }

        public DownloadedUGCDataEventArgs(EventArgsBase p_errorEventArgs) : base(p_errorEventArgs)
        {
            SteamNative = new SteamNativeData();
        }

        public void CopyFrom(DownloadedUGCDataEventArgs p_copyFromArgs)
        {
            Name = p_copyFromArgs.Name;
            SizeInBytes = p_copyFromArgs.SizeInBytes;
            // Shares the same SteamNativeData object instead of copying it, so later edits through
            // either instance show in both. A null argument throws.
            SteamNative = p_copyFromArgs.SteamNative;
            
            IsError = p_copyFromArgs.IsError;
            ErrorMessage = p_copyFromArgs.ErrorMessage;
        }
    }
}
