/*
 * ScriptableObject whose serialized public fields hold replay settings: the path of a log file to
 * replay and a playback speed multiplier, both reached through LogUtil.
 */
using UnityEngine;

namespace Util
{
    public class ReplayInfo : ScriptableObject
    {
        static string DEFAULT_LOG_FILE = "";
        public string targetFilePath_ = DEFAULT_LOG_FILE;

        public int speedMultiplier_ = 1;

        public bool canLoadLogFile()
        {
            return targetFilePath_ != DEFAULT_LOG_FILE;
        }

        /// <summary>
        /// Reads the file at the stored path through FileUtil, then clears the path before
        /// returning the contents.
        /// </summary>
        public string loadLogFileAndReset()
        {
            string logFileContents = FileUtil.ReadFileContent(targetFilePath_);
            targetFilePath_ = "";
            return logFileContents;
        }

        public int getSpeedMultiplier()
        {
            return speedMultiplier_;
        }

        public void setSpeedMultiplier(int multiplier)
        {
            speedMultiplier_ = multiplier;
        }
    }
}
