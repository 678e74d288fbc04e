using Math;

namespace Input {

    /**
     * A utility which tracks when an action triggers based on its repeat timing (i.e. how long it's held before
     * the action is repeated an it's repeat frequency).
     */
    public class ActionRepeater {

        private float initialWait_;
        private float repeatTime_;

        private float elapsedTime_ = 0;
        private bool repeated_     = false;

        public ActionRepeater(float initialWait, float repeatTime) {
            initialWait_ = initialWait;
            repeatTime_  = repeatTime;
        }

        public void update(float elapsedTime) {
            int oldRepeatCounts = getRepeatCounts();
            elapsedTime_ += elapsedTime;
            repeated_ = getRepeatCounts() > oldRepeatCounts;
        }

        public bool repeated() {
            return repeated_;
        }

        public void reset() {
            elapsedTime_ = 0;
            repeated_    = false;
        }

        private int getRepeatCounts() {
            if (elapsedTime_ < initialWait_) {
                return 0;
            }

            float newElapsedTime = elapsedTime_ - initialWait_;
            return 1 + MathUtil.FloorToInt(newElapsedTime / repeatTime_);
        }
    }
}
