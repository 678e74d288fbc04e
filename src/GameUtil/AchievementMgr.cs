/*
 * Unlocks the game's achievements on Steam. Each achievement is an AchievementRequirement tree loaded
 * from data, and the id of its root is the achievement's Steam name. Once Steam's stats have come in,
 * update unlocks, through SteamWrapper, every achievement not unlocked yet whose tree is complete;
 * lockAllAchievements locks them all on Steam and resets the trees.
 */
using System.Collections.Generic;
using Loading;
using UnityEngine;
using Util;

namespace GameUtil
{
    public class AchievementMgr : LoadableDataObject
    {
        private static List<Loadable> GetLoadables()
        {
            List<Loadable> list = new List<Loadable>();
            list.Add(LoadableList.CreateInstance<AchievementRequirement>("Achievements", new List<AchievementRequirement>(), SetAchievements));
            return list;
        }

        private static void SetAchievements(object target, List<AchievementRequirement> achievements)
        {
            Achievements_ = achievements;
            foreach (AchievementRequirement achievement in achievements)
            {
                achievement.init();
            }
        }

        private static List<AchievementRequirement> Achievements_ = new List<AchievementRequirement>();

        public static AchievementMgr Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new AchievementMgr();
                }
                return InstanceRef_;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
            Achievements_ = new List<AchievementRequirement>();
        }

        private static AchievementMgr InstanceRef_;

        /// <summary>Names of the achievements known to be unlocked on Steam.</summary>
        private readonly HashSet<string> unlocked_ = new HashSet<string>();
        private bool hasStats_;

        private AchievementMgr()
        {
            SteamWrapper.Instance_.addAchievementStatsListener(onAchievementStats);
        }

        internal List<AchievementRequirement> getAchievements()
        {
            return Achievements_;
        }

        /// <summary>The first flag tells whether the stats arrived; the unlocked ones are read then.</summary>
        private void onAchievementStats(bool received, bool alreadyReceived)
        {
            hasStats_ = received;
            unlocked_.Clear();
            foreach (AchievementRequirement achievement in Achievements_)
            {
                if (SteamWrapper.Instance_.isAchievementUnlocked(achievement.getId()))
                {
                    unlocked_.Add(achievement.getId());
                }
            }
        }

        public void update(float elapsedTime)
        {
            if (!hasStats_)
            {
                return;
            }
            foreach (AchievementRequirement achievement in Achievements_)
            {
                if (!unlocked_.Contains(achievement.getId()) && achievement.isComplete())
                {
                    SteamWrapper.Instance_.setAchievementUnlocked(achievement.getId());
                    unlocked_.Add(achievement.getId());
                }
            }
        }

        public void lockAllAchievements()
        {
            SteamWrapper.Instance_.resetAllStats(true);
            foreach (AchievementRequirement achievement in Achievements_)
            {
                achievement.reset();
            }
            unlocked_.Clear();
        }
    }
}
