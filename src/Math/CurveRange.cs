/*
 * A search window for the closest-point search, stored as its start and the step between its
 * subdivisions + 1 evenly spaced samples.
 */
namespace Math {
    public struct CurveRange
    {
        public float start_;
        public float subdivisionSize_;
        public CurveRange(float startTime, float endTime, int subdivisions)
        {
            start_ = startTime;
            subdivisionSize_ = (endTime - startTime) / subdivisions;
        }
    }
}
