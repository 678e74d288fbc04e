/*
 * Constants of the Util code. JSON_THREADSAFE makes the JSON node pools lock, since background
 * loading may parse JSON while the main thread builds nodes.
 */
using UnityEngine;

namespace Util
{
    public class UtilConstants
    {
        public static UtilConstants Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new UtilConstants();
                }
                return InstanceRef_;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
        }

        private static UtilConstants InstanceRef_;

        public readonly bool JSON_THREADSAFE = true;
    }
}
