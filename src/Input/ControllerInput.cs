/*
 * Base class for polled controller inputs. Each instance keeps an identifier string and the
 * InputState from its last poll, which subclasses refresh in update(). The class also holds static
 * axis thresholds shared by every instance. GetLoadables exposes them as loadable floats whose
 * callbacks write the static fields.
 */
using System.Collections.Generic;
using Loading;
using UnityEngine;

namespace Input {

    /**
	 * Wrapper for platform-dependent inputs.
	 */
    public abstract class ControllerInput : LoadableDataObject {

        protected string identifier_;
        /// <summary>
        /// Starts UP so an input that has never been polled reads as not held.
        /// </summary>
        protected InputState state_ = InputState.UP;

        public ControllerInput(string inputIdentifier) {
            identifier_ = inputIdentifier;
        }

        public InputState getState() {
            return state_;
        }

        public abstract void update();
        public abstract float getAxis();

        /// <summary>
        /// Static floats default to 0, so the thresholds stay 0 until the loadables' callbacks run.
        /// </summary>
        private static float PressedThreshold_;
        private static float ReleasedThreshold_;
        private static float RepeatTime_;

        public static float AXIS_PRESSED_THRESHOLD {
            get { return PressedThreshold_; }
        }
        
        public static float AXIS_RELEASED_THRESHOLD {
            get { return ReleasedThreshold_; }
        }

        public static List<Loadable> GetLoadables() {
            var loadables = new List<Loadable>();
            // Default press threshold 0.75 and release threshold 0.5. The gap between them means a
            // reading of 0.6 neither presses nor releases, which keeps a value near one edge from
            // toggling every frame. The callbacks ignore their target argument because the fields
            // are static.
            loadables.Add(LoadableFloat.CreateInstance("AxisPressedThreshold", 0.75f, SetAxisPressedThreshold));
            loadables.Add(LoadableFloat.CreateInstance("AxisReleasedThreshold", 0.5f, SetAxisReleasedThreshold));
            
            return loadables;
        }

        private static void SetAxisPressedThreshold(object target, float threshold) {
            PressedThreshold_ = threshold;
        }

        private static void SetAxisReleasedThreshold(object target, float threshold) {
            ReleasedThreshold_ = threshold;
        }
    }
}
