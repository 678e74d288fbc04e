/*
 * Defines a fixed set of ragdoll graphic quality levels. Each level carries a multiplier plus a
 * soft and a hard limit, and in every shown level the soft limit is below the hard one.
 */
namespace Ragdoll{
    public sealed class RagdollGraphicLevel : Util.CustomEnum<RagdollGraphicLevel> {
        internal float multiplier_;
        internal int softLimit_;
        internal int hardLimit_;

        public static readonly RagdollGraphicLevel NONE =
            new RagdollGraphicLevel("None", 0f, 0, 100);
        public static readonly RagdollGraphicLevel LOW =
            new RagdollGraphicLevel("Low"	, .5f, 250, 500);
        public static readonly RagdollGraphicLevel MID =
            new RagdollGraphicLevel("Mid"	, 1f, 1000, 1500);
        public static readonly RagdollGraphicLevel HIGH =
            new RagdollGraphicLevel("High"	, 3f, 3000, 4500);

        public RagdollGraphicLevel(
            string name,
            float multiplier,
            int softLimit,
            int hardLimit
        ) : base(name) {
            // A null name leaves the multiplier and both limits at their default of zero instead
            // of the given values.
            if(name != null) {
                multiplier_ = multiplier;
                softLimit_ = softLimit;
                hardLimit_ = hardLimit;
            }
        }
    }
}
