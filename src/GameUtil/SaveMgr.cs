/*
 * Keeps the achievements' progress in a Steam Cloud file. The first update once the achievements are
 * loaded reads the file back into their requirement trees; after that, each update writes the trees
 * again whenever what they hold has changed.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace GameUtil
{
    public class SaveMgr
    {
        private static readonly string SAVE_FILE = "achievements.json";

        public static SaveMgr Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new SaveMgr();
                }
                return InstanceRef_;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
        }

        private static SaveMgr InstanceRef_;

        private bool loaded_;
        /// <summary>The content last read or written.</summary>
        private string saved_ = "";

        private SaveMgr() { }

        public void update(float elapsedTime)
        {
            List<AchievementRequirement> achievements = AchievementMgr.Instance_.getAchievements();
            // Until the achievements are loaded and the cloud is usable, nothing is read or
            // written, and the read waits for the first update that passes this check.
            if (achievements.Count == 0 || !SteamWrapper.Instance_.canUseCloud())
            {
                return;
            }
            if (!loaded_)
            {
                // Set before reading, so the file is read only once per instance, even if reading
                // or parsing throws.
                loaded_ = true;
                if (SteamWrapper.Instance_.cloudFileExists(SAVE_FILE))
                {
                    // Keeping the file's text means that trees which serialize back to the same
                    // text cause no write.
                    saved_ = SteamWrapper.Instance_.getCloudFileContent(SAVE_FILE);
                    foreach (JsonNode data in Json.Parse(saved_).Children)
                    {
                        // Entries are matched to achievements by their ID; an entry with no match
                        // is skipped, and an achievement without an entry keeps its current state.
                        AchievementRequirement achievement = achievements.Find(a => a.getId() == (string)data["ID"]);
                        if (achievement != null)
                        {
                            achievement.deserialize(data);
                        }
                    }
                }
            }

            JsonArray progress = JsonArray.Create();
            foreach (AchievementRequirement achievement in achievements)
            {
                progress.Add(achievement.serialize());
            }
            string content = progress.ToString();
            // The trees are serialized on every update, but the file is written only on a change,
            // so cloud writes happen only when progress has moved.
            if (content != saved_)
            {
                SteamWrapper.Instance_.writeAsyncCloudFileContent(SAVE_FILE, content);
                // Recorded as soon as the asynchronous write starts, not when it completes.
                saved_ = content;
            }
        }
    }
}
