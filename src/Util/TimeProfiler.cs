/*
 * Named timing sections. Start and Stop (or startProfileWatch and stopProfileWatch) add the time
 * between them to the section's total; getTime gives the total in seconds and ToStrings one line
 * per section for the console.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;

namespace Util
{
    public class TimeProfiler
    {
        public static TimeProfiler Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new TimeProfiler();
                }
                return InstanceRef_;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
        }

        private static TimeProfiler InstanceRef_;

        public static void Start(string name)
        {
            Instance_.startProfileWatch(name);
        }

        public static void Stop(string name)
        {
            Instance_.stopProfileWatch(name);
        }

        public void startProfileWatch(string name)
        {
            Stopwatch watch;
            if (!watches_.TryGetValue(name, out watch))
            {
                watch = new Stopwatch();
                watches_.Add(name, watch);
                names_.Add(name);
            }
            watch.Start();
        }

        /** \brief Stopping a section that is not running does nothing */
        public void stopProfileWatch(string name)
        {
            Stopwatch watch;
            if (watches_.TryGetValue(name, out watch))
            {
                watch.Stop();
            }
        }

        /** \brief Total seconds spent in the section, 0 if it never ran */
        public double getTime(string name)
        {
            Stopwatch watch;
            return watches_.TryGetValue(name, out watch) ? watch.Elapsed.TotalSeconds : 0.0;
        }

        public List<string> ToStrings()
        {
            List<string> lines = new List<string>(names_.Count);
            foreach (string name in names_)
            {
                lines.Add(name + ": " + getTime(name).ToString("0.0000", CultureInfo.InvariantCulture) + "s");
            }
            return lines;
        }

        private readonly Dictionary<string, Stopwatch> watches_ = new Dictionary<string, Stopwatch>();
        private readonly List<string> names_ = new List<string>();
    }
}
