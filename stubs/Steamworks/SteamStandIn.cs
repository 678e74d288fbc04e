/*
 * The in-memory state behind the Steamworks stand-in: the app's achievements, leaderboards and cloud
 * files for the one local user, and whether the network is up. The player and the tests open and
 * close the overlay, take the network down and make boards exist through the public statics here.
 */
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamStandIn
    {
        internal static readonly uint APP_ID = 1;
        internal static readonly int LOCAL_USER = 1;

        internal static bool Online_ = true;
        /// <summary>Achievement API names in the order they became known, and whether each is achieved.</summary>
        internal static readonly List<string> AchievementNames_ = new List<string>();
        internal static readonly Dictionary<string, bool> Achieved_ = new Dictionary<string, bool>();
        /// <summary>Achievements set or cleared since the last StoreStats.</summary>
        internal static readonly List<string> ChangedAchievements_ = new List<string>();
        internal static readonly Dictionary<string, SteamLeaderboard_t> LeaderboardHandles_ = new Dictionary<string, SteamLeaderboard_t>();
        /// <summary>Per board handle, each user's score.</summary>
        internal static readonly Dictionary<ulong, Dictionary<int, int>> Leaderboards_ = new Dictionary<ulong, Dictionary<int, int>>();
        /// <summary>Downloaded entry sets, by the handle given out for them.</summary>
        internal static readonly Dictionary<ulong, List<LeaderboardEntry_t>> Downloads_ = new Dictionary<ulong, List<LeaderboardEntry_t>>();
        internal static ulong NextDownload_ = 1;
        internal static readonly Dictionary<string, byte[]> CloudFiles_ = new Dictionary<string, byte[]>();

        /// <summary>Opens or closes the overlay; the game hears of it on the next RunCallbacks.</summary>
        public static void SetOverlay(bool active)
        {
            SteamAPI.QueueCallback(new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });
        }

        /// <summary>While offline, every asynchronous call completes with an IO failure.</summary>
        public static void SetOnline(bool online)
        {
            Online_ = online;
        }

        /// <summary>Makes a board exist on the app, as its Steamworks settings would.</summary>
        public static void CreateLeaderboard(string name)
        {
            if (!LeaderboardHandles_.ContainsKey(name))
            {
                SteamLeaderboard_t handle = new SteamLeaderboard_t((ulong)LeaderboardHandles_.Count + 1);
                LeaderboardHandles_[name] = handle;
                Leaderboards_[handle.m_SteamLeaderboard] = new Dictionary<int, int>();
            }
        }

        /// <summary>Users of a board from best (highest) score to worst.</summary>
        internal static List<KeyValuePair<int, int>> Ranked(SteamLeaderboard_t board)
        {
            List<KeyValuePair<int, int>> ranked = new List<KeyValuePair<int, int>>(Leaderboards_[board.m_SteamLeaderboard]);
            ranked.Sort((a, b) => b.Value.CompareTo(a.Value));
            return ranked;
        }
    }
}
