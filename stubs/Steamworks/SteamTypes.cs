/*
 * Stand-in for the Steamworks.NET handles, enums and callback structs that the game reads: the
 * fields are the ones Steam fills in, with Steam's names.
 */
namespace Steamworks
{
    /// <summary>
    /// Only two of Steam's result codes are defined here; Steamworks.NET's EResult has many more,
    /// and these two keep Steam's values.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }

        public static bool operator ==(SteamLeaderboard_t a, SteamLeaderboard_t b)
        {
            return a.m_SteamLeaderboard == b.m_SteamLeaderboard;
        }

        public static bool operator !=(SteamLeaderboard_t a, SteamLeaderboard_t b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is SteamLeaderboard_t && this == (SteamLeaderboard_t)other;
        }

        public override int GetHashCode()
        {
            return m_SteamLeaderboard.GetHashCode();
        }
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;

        public SteamLeaderboardEntries_t(ulong value)
        {
            m_SteamLeaderboardEntries = value;
        }
    }

    /// <summary>
    /// Steam's entry also carries the user's id, a detail count and a UGC handle; this stub holds
    /// only the rank and the score.
    /// </summary>
    public struct LeaderboardEntry_t
    {
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
    }
}
