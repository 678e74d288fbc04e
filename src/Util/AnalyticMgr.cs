/*
 * Analytics events. No analytics service is part of the build, so an event is written to the log
 * with its values.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Util
{
    public class AnalyticMgr
    {
        /// <summary>
        /// Made on first use and kept until the reset hook below clears it.
        /// </summary>
        public static AnalyticMgr Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new AnalyticMgr();
                }
                return InstanceRef_;
            }
        }

        /// <summary>
        /// Unity runs this at play start, so an editor session without domain reload starts with no
        /// instance.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
        }

        private static AnalyticMgr InstanceRef_;

        public void sendCustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            // For example, event "end" with data {"score": 12} logs "Analytics event end
            // score=12"; null data logs only the name.
            StringBuilder sb = new StringBuilder("Analytics event ").Append(eventName);
            if (eventData != null)
            {
                // Pairs come in the dictionary's enumeration order.
                foreach (var pair in eventData)
                    sb.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            }
            Debug.Log(sb.ToString());
        }
    }
}
