/*
 * Times the commercials between plays. init says whether this build shows ads at all, how long to
 * wait before the first and how long between the next ones; update counts that time down. This build
 * links no ad network, so an ad that comes due cannot be shown and ends as AdResult.FAILED, and the
 * next one is tried an interval later.
 */
using UnityEngine;

namespace GameUtil
{
    public class AdMgr
    {
        public static AdMgr Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new AdMgr();
                }
                return InstanceRef_;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
        }

        private static AdMgr InstanceRef_;

        private bool adSupported_;
        private float timeToAd_;
        private float adInterval_;

        private AdMgr() { }

        public void init(bool adSupported, float firstAdDelay, float adInterval)
        {
            adSupported_ = adSupported;
            timeToAd_ = firstAdDelay;
            adInterval_ = adInterval;
        }

        public void update(float elapsedTime)
        {
            if (!adSupported_)
            {
                return;
            }
            timeToAd_ -= elapsedTime;
            if (timeToAd_ <= 0f)
            {
                showAd(AdType.COMMERCIAL);
                timeToAd_ = adInterval_;
            }
        }

        private AdResult showAd(AdType type)
        {
            return AdResult.FAILED;
        }
    }
}
