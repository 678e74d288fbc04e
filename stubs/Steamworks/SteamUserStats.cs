/*
 * Stand-in for Steamworks.NET's SteamUserStats: the local user's achievements and the app's
 * leaderboards, kept in SteamStandIn. Stats replies come as callbacks and leaderboard replies as call
 * results, both delivered by SteamAPI.RunCallbacks.
 */
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            if (!SteamAPI.IsInitialized())
            {
                return false;
            }
            SteamAPI.QueueCallback(new UserStatsReceived_t { m_nGameID = SteamStandIn.APP_ID, m_eResult = SteamStandIn.Online_ ? EResult.k_EResultOK : EResult.k_EResultFail });
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            return SteamStandIn.Achieved_.TryGetValue(name, out achieved);
        }

        /// <summary>Empty: the stand-in's achievements have no display texts.</summary>
        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            return "";
        }

        public static string GetAchievementName(uint index)
        {
            return index < SteamStandIn.AchievementNames_.Count ? SteamStandIn.AchievementNames_[(int)index] : "";
        }

        /// <summary>Unlocks locally; StoreStats sends it. An unknown name becomes a new achievement.</summary>
        public static bool SetAchievement(string name)
        {
            // Steam's SetAchievement returns false for a name the app does not define, rather than
            // adding it as this stub does.
            if (!SteamStandIn.Achieved_.ContainsKey(name))
            {
                SteamStandIn.AchievementNames_.Add(name);
            }
            SteamStandIn.Achieved_[name] = true;
            SteamStandIn.ChangedAchievements_.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.IsInitialized())
            {
                return false;
            }
            SteamAPI.QueueCallback(new UserStatsStored_t { m_nGameID = SteamStandIn.APP_ID, m_eResult = EResult.k_EResultOK });
            foreach (string name in SteamStandIn.ChangedAchievements_)
            {
                SteamAPI.QueueCallback(new UserAchievementStored_t { m_nGameID = SteamStandIn.APP_ID });
            }
            SteamStandIn.ChangedAchievements_.Clear();
            return true;
        }

        /// <summary>Locks every achievement too when achievementsToo is set.</summary>
        public static bool ResetAllStats(bool achievementsToo)
        {
            if (achievementsToo)
            {
                foreach (string name in SteamStandIn.AchievementNames_)
                {
                    SteamStandIn.Achieved_[name] = false;
                }
            }
            return true;
        }

        public static SteamAPICall_t FindLeaderboard(string name)
        {
            // Offline, the call fails with an IO failure and carries no board.
            SteamLeaderboard_t handle = default;
            bool found = SteamStandIn.Online_ && SteamStandIn.LeaderboardHandles_.TryGetValue(name, out handle);
            return SteamAPI.QueueResult(new LeaderboardFindResult_t { m_hSteamLeaderboard = handle, m_bLeaderboardFound = (byte)(found ? 1 : 0) });
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t board)
        {
            Dictionary<int, int> scores;
            return SteamStandIn.Leaderboards_.TryGetValue(board.m_SteamLeaderboard, out scores) ? scores.Count : 0;
        }

        /// <summary>
        /// GlobalAroundUser gives the entries from rangeStart to rangeEnd places around the user's own,
        /// none if the user has no entry.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t board, ELeaderboardDataRequest request, int rangeStart, int rangeEnd)
        {
            // The request argument is never read, so every download is built as entries around the
            // user, whatever type is passed.
            List<KeyValuePair<int, int>> ranked = SteamStandIn.Ranked(board);
            int user = ranked.FindIndex(e => e.Key == SteamStandIn.LOCAL_USER);
            int first = user < 0 ? 0 : user + rangeStart;
            int last = user < 0 ? -1 : user + rangeEnd;
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            for (int i = System.Math.Max(first, 0); i <= last && i < ranked.Count; i++)
            {
                entries.Add(new LeaderboardEntry_t { m_nGlobalRank = i + 1, m_nScore = ranked[i].Value });
            }
            SteamLeaderboardEntries_t entriesHandle = new SteamLeaderboardEntries_t(SteamStandIn.NextDownload_++);
            SteamStandIn.Downloads_[entriesHandle.m_SteamLeaderboardEntries] = entries;
            return SteamAPI.QueueResult(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = entriesHandle, m_cEntryCount = entries.Count });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t entries, int index, out LeaderboardEntry_t entry, int[] details, int detailsMax)
        {
            List<LeaderboardEntry_t> list;
            // The details and detailsMax arguments are ignored and details is never filled,
            // whereas Steam copies the entry's stored details into it.
            if (SteamStandIn.Downloads_.TryGetValue(entries.m_SteamLeaderboardEntries, out list) && index >= 0 && index < list.Count)
            {
                entry = list[index];
                return true;
            }
            entry = new LeaderboardEntry_t();
            return false;
        }

        /// <summary>KeepBest (the only method here) leaves a better (higher) stored score in place. Offline, nothing is stored.</summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t board, ELeaderboardUploadScoreMethod method, int score, int[] details, int detailsCount)
        {
            Dictionary<int, int> scores;
            // The method and details arguments are ignored, whereas Steam stores up to
            // detailsCount details with the score.
            bool success = SteamStandIn.Online_ && SteamStandIn.Leaderboards_.TryGetValue(board.m_SteamLeaderboard, out scores);
            if (success)
            {
                scores = SteamStandIn.Leaderboards_[board.m_SteamLeaderboard];
                int old;
                if (!scores.TryGetValue(SteamStandIn.LOCAL_USER, out old) || score > old)
                {
                    scores[SteamStandIn.LOCAL_USER] = score;
                }
            }
            return SteamAPI.QueueResult(new LeaderboardScoreUploaded_t { m_bSuccess = (byte)(success ? 1 : 0) });
        }
    }
}
