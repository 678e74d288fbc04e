/*
 * Joins two curves over one parameter range: t below transferPoint_ is rescaled onto the first
 * curve and the rest onto the second, and tangents follow the same split. The base endpoints come
 * from the first curve at 0 and the second at 1.
 */
using UnityEngine;
using Util;

namespace Math {
    /// <summary>
    /// Curve made as the combination of two curves.
    /// </summary>
    public class CurveCombiner : Curve2D {
        private ICurve2D first_;
        private ICurve2D second_;
        private float transferPoint_;
        private float invTransferPoint_; // Saves 2 (in function!) subtractions per normalized read of data.

        /// <summary>
        /// Combines two curves together.
        /// </summary>
        /// <param name="first">The first curve.</param>
        /// <param name="second">The second curve.</param>
        /// <param name="transferPoint">The transition time</param>
        public CurveCombiner(ICurve2D first, ICurve2D second, float transferPoint = 0.5f) 
            : base(first.getStart(), second.getEnd())
        {
            first_ = first;
            second_ = second;
            transferPoint_ = transferPoint;
            invTransferPoint_ = 1 -transferPoint_;
        }

        public override Vector2 getValue(float t) {
            // With transferPoint 0.5, t = 0.25 reads first at 0.5 and t = 0.75 reads second at
            // 0.5. transferPoint must lie strictly between 0 and 1, or one branch divides by zero.
            if (t < transferPoint_) {
                return first_.getValue(t / transferPoint_);
            }

            return second_.getValue((t - transferPoint_)/ invTransferPoint_);
        }

        public override Vector2 getTangent(float t) {
            if (t < transferPoint_) {
                return first_.getTangent(t / transferPoint_);
            }

            return second_.getTangent((t - transferPoint_) / invTransferPoint_);
        }
    }
}
