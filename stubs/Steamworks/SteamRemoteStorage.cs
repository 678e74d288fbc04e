/*
 * Stand-in for Steamworks.NET's SteamRemoteStorage (Steam Cloud): files kept in memory by name, with
 * the cloud enabled for the app and the account.
 */
using System;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        public static bool IsCloudEnabledForApp()
        {
            return true;
        }

        public static bool IsCloudEnabledForAccount()
        {
            return true;
        }

        public static bool FileExists(string file)
        {
            return SteamStandIn.CloudFiles_.ContainsKey(file);
        }

        public static int GetFileSize(string file)
        {
            byte[] data;
            return SteamStandIn.CloudFiles_.TryGetValue(file, out data) ? data.Length : 0;
        }

        /// <summary>Copies up to cubDataToRead bytes of the file into pvData; returns the count read.</summary>
        public static int FileRead(string file, byte[] pvData, int cubDataToRead)
        {
            byte[] data;
            if (!SteamStandIn.CloudFiles_.TryGetValue(file, out data))
            {
                return 0;
            }
            int count = Math.Min(cubDataToRead, data.Length);
            Array.Copy(data, pvData, count);
            return count;
        }

        public static bool FileWrite(string file, byte[] pvData, int cubData)
        {
            byte[] data = new byte[cubData];
            Array.Copy(pvData, data, cubData);
            SteamStandIn.CloudFiles_[file] = data;
            return true;
        }

        public static SteamAPICall_t FileWriteAsync(string file, byte[] pvData, uint cubData)
        {
            FileWrite(file, pvData, (int)cubData);
            return new SteamAPICall_t(0);
        }
    }
}
