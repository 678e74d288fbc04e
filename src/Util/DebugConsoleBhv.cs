/*
 * Takes debug messages from code that runs before (or apart from) the in-game console, such
 * as the data loader and the Steam callbacks. Each message is written to the
 * log. The behaviour sits on its own object, made on first use.
 */
using UnityEngine;

namespace Util
{
    public class DebugConsoleBhv : MonoBehaviour
    {
        public static DebugConsoleBhv Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new GameObject("DebugConsole").AddComponent<DebugConsoleBhv>();
                }
                return InstanceRef_;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
        }

        private static DebugConsoleBhv InstanceRef_;

        public void AddMessage(string message)
        {
            Debug.Log(message);
        }
    }
}
