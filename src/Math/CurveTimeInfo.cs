/*
 * One sample from the closest-point search: its t, its squared distance to the target, and the
 * step of the window it came from.
 */
namespace Math {
    public struct CurveTimeInfo
    {
        /// <summary>
        /// Its MaxValue distance loses to any finite sample, and its step of 1 turns an unfilled
        /// slot into the whole range [0, 1].
        /// </summary>
        public static readonly CurveTimeInfo DEFAULT = new CurveTimeInfo(0, float.MaxValue, 1);
        /// <summary>
        /// Time that exists on a curve. Range normalized to be 0, 1 is the total range, where
        /// as time random greater than may exist for splines found.
        /// </summary>
        public float t_;
        /// <summary>
        /// Square of the distance this point is from the target point.
        /// </summary>
        public float sqrDist_;

        /// <summary>
        /// Size of the subdivison this time was sampled with.
        /// </summary>
        public float divisionSize_;

        public CurveTimeInfo(float t, float sqrDist, float divisionSize)
        {
            t_ = t;
            sqrDist_ = sqrDist;
            divisionSize_ = divisionSize;
        }

    }
}
