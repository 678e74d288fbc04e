/*
 * Holds a shared leaderboard identifier as a static field.
 */
using Util;

namespace Game
{
    public sealed class LeaderboardType
    {
        public LeaderboardType() { }
        public static LeaderboardTypeImpl SURVIVAL_01 = new LeaderboardTypeImpl("Survival_01");
    }
}
