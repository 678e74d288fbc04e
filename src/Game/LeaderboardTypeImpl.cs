/*
 * One of the game's leaderboards, named as on Steam; LeaderboardType lists them.
 */
using Util;

namespace Game
{
    public sealed class LeaderboardTypeImpl : CustomEnum<LeaderboardTypeImpl>
    {
        public LeaderboardTypeImpl(string name) : base(name) { }
    }
}
