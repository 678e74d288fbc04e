/*
 * Two closed value sets built on CustomEnum: the outcome of showing an ad (success, skipped or
 * failed) and the kind of ad (skippable, commercial or reward). Private constructors limit each
 * set to the instances declared here.
 */
using System;
using Util;

namespace GameUtil 
{
    public sealed class AdResult : CustomEnum<AdResult>
    {
        public static readonly AdResult SUCCESS = new AdResult("Success");
        public static readonly AdResult SKIPPED = new AdResult("Skipped");
        public static readonly AdResult FAILED = new AdResult("Failed");

        private AdResult(String name) : base(name) { }
    }

    public sealed class AdType : CustomEnum<AdType>
    {
        public static readonly AdType SKIPPABLE = new AdType("Skippable");
        public static readonly AdType COMMERCIAL = new AdType("Commercial");
        public static readonly AdType REWARD = new AdType("Reward");

        private AdType(String name) : base(name) { }
    }
}
