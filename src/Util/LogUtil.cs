/*
 * Wraps a single ReplayInfo asset, loaded from a fixed editor path, behind static calls. Callers
 * set a target log path and a speed multiplier, ask whether a log can be loaded, then load it,
 * which also clears the stored path. The character arrays and path strings are shared constants
 * for splitting log text and locating log files; none of the methods here use them.
 */
using UnityEngine;

namespace Util
{
    public static class LogUtil
    {
        public static readonly char[] LOG_INNER_DIVIDER = new char[] { '*' };
        public static readonly char[] LOG_RECORD_DIVIDER = new char[] { '~' };
        public static readonly char[] LOG_RECORD_TYPE_DIVIDER = new char[] { '_' };
        public static readonly char[] LOG_INPUT_SOURCE_DIVIDER = new char[] { '=' };
        public static readonly char[] LOG_MANAGER_DIVIDER = new char[] { '\n' };

        public static readonly string LOG_DIRECTORY_PATH = "Assets/Logs";
        public static readonly string LOG_EXTENSION = "rlog";

        static readonly string REPLAY_TARGET_PATH = "Assets/Editor/Replay/replayTarget.asset";

        private static ReplayInfo CachedInfo_;
        /// <summary>
        /// Loads the asset on first access and keeps it. If the load yields null, nothing is
        /// cached, so the load is tried again on the next access.
        /// </summary>
        private static ReplayInfo ReplayInfoInstance_
        {
            get
            {
                if (CachedInfo_ == null)
                {
                    CachedInfo_ = EditorUtilWrapper.LoadNecessaryAsset<ReplayInfo>(REPLAY_TARGET_PATH);
                }
                return CachedInfo_;
            }
        }

        public static void SetTargetLogFile(string targetLogPath)
        {
            ReplayInfoInstance_.targetFilePath_ = targetLogPath;
        }

        public static bool CanLoadLogFile()
        {
            // The editor check runs first and short-circuits, so outside the editor the asset is
            // never loaded here.
            return Application.isEditor && ReplayInfoInstance_.canLoadLogFile();
        }

        public static string LoadLogFileAndReset()
        {
            return ReplayInfoInstance_.loadLogFileAndReset();
        }

        public static void SetSpeedMultiplier(int multiplier)
        {
            ReplayInfoInstance_.setSpeedMultiplier(multiplier);
        }

        public static int GetSpeedMultiplier()
        {
            return ReplayInfoInstance_.getSpeedMultiplier();
        }
    }
}
