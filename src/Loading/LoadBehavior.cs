/*
 * Defines four named LoadBehavior values, each passing its name string to the CustomEnum base.
 * Library.GetLoadBehavior returns LOAD_ALSO_IN_EDIT_MODE, and the public constructor allows
 * further values.
 */
using Util;

namespace Loading
{
    public sealed class LoadBehavior : CustomEnum<LoadBehavior>
    {
        public static readonly LoadBehavior LOAD_ALSO_IN_EDIT_MODE = new LoadBehavior("LoadAlsoInEditMode");
        public static readonly LoadBehavior NORMAL = new LoadBehavior("Normal");
        public static readonly LoadBehavior LOAD_IN_BACKGROUND = new LoadBehavior("LoadInBackground");
        public static readonly LoadBehavior LOAD_ONLY_IF_PLAYING_IN_EDITOR = new LoadBehavior("LoadOnlyIfPlayingInEditor");

        public LoadBehavior(string name) : base(name)
        {}
    }
}
