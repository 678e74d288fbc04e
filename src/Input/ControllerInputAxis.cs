/*
 * Gives one half of an analog axis button-like states. It compares each new reading with the
 * previous one against the shared press and release thresholds, and only the crossing of a
 * threshold changes state.
 */
using UnityEngine;

namespace Input {

    public class ControllerInputAxis : ControllerInput {

        private bool positive_;
        private float lastAxisVal_;

        public ControllerInputAxis(string inputIdentifier, bool positive) : base(inputIdentifier) {
            positive_ = positive;
        }

        /// <summary>
        /// Press is checked first, then release. Without a crossing, PRESSED settles to DOWN and
        /// RELEASED to UP, so each edge state lasts exactly one poll.
        /// </summary>
        public override void update() {
            float axisVal = UnityEngine.Input.GetAxis(identifier_);

            if (wasPressed(axisVal)) {
                state_ = InputState.PRESSED;
            } else if (wasReleased(axisVal)) {
                state_ = InputState.RELEASED;
            } else if (state_ == InputState.PRESSED) {
                state_ = InputState.DOWN;
            } else if (state_ == InputState.RELEASED) {
                state_ = InputState.UP;
            }

            // Stored after the checks, because wasPressed and wasReleased need the previous
            // reading.
            lastAxisVal_ = axisVal;
        }

        private bool wasPressed(float newAxisVal) {
            if (positive_) {
                // Example with the default thresholds on the positive half: a reading of 0.4 then
                // 0.8 gives PRESSED. A following 0.6 gives DOWN, and then 0.3 gives RELEASED
                // because the last reading 0.6 was at least 0.5.
                return lastAxisVal_ < AXIS_PRESSED_THRESHOLD &&
                        newAxisVal >= AXIS_PRESSED_THRESHOLD;
            }

            // The negative half mirrors the test using negated thresholds, e.g. a reading of -0.4
            // then -0.8 presses.
            return lastAxisVal_ > -AXIS_PRESSED_THRESHOLD &&
                    newAxisVal <= -AXIS_PRESSED_THRESHOLD;
        }

        private bool wasReleased(float newAxisVal) {
            if (positive_) {
                return lastAxisVal_ >= AXIS_RELEASED_THRESHOLD &&
                        newAxisVal < AXIS_RELEASED_THRESHOLD;
            }

            return lastAxisVal_ <= -AXIS_RELEASED_THRESHOLD &&
                    newAxisVal > -AXIS_RELEASED_THRESHOLD;
        }

        /// <summary>
        /// Returns the full signed reading from the last poll, not a value clipped to this input's
        /// half.
        /// </summary>
        public override float getAxis() {
            return lastAxisVal_;
        }
    }
}
