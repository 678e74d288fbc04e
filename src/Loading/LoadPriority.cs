/*
 * Defines five named LoadPriority values, declared in order from EARLIEST to LATEST, each handing
 * its name string to the CustomEnum base. The class is not sealed and its constructor is public.
 */
using Util;

namespace Loading
{
    public class LoadPriority : CustomEnum<LoadPriority>
    {
        public static readonly LoadPriority EARLIEST = new LoadPriority("Earliest");
        public static readonly LoadPriority EARLY = new LoadPriority("Early");
        public static readonly LoadPriority DEFAULT = new LoadPriority("Default");
        public static readonly LoadPriority LATE = new LoadPriority("Late");
        public static readonly LoadPriority LATEST = new LoadPriority("Latest");

        public LoadPriority (string name) : base(name)
        {}
    }
}
