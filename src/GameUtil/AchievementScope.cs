/*
 * A fixed set of two achievement scopes, Global and Game; the private constructor stops any other
 * instance from being created.
 */
using System;
using Util;

namespace GameUtil 
{
    public sealed class AchievementScope : CustomEnum<AchievementScope>
    {
        public static readonly AchievementScope GLOBAL = new AchievementScope("Global");
        public static readonly AchievementScope GAME = new AchievementScope("Game");

        private AchievementScope(String name) : base(name) { }
    }
}
