/*
 * Bezier curves of degree two, three and four, each fixed at construction. The constructor stores
 * the endpoints in the base class and precomputes the differences between consecutive control
 * points. getValue and getTangent weight those differences by polynomials in t, and tangents come
 * back normalized to unit length, so they give direction only. Clone rebuilds an identical curve
 * from the stored points.
 */
using System;
using UnityEngine;

namespace Math {
    /// <summary>
    /// Bezier Curve. B(t) = (1 - t)^2 P0 + 2t(1 - t)P1 + t^2 P2
    /// For computer graphics and game development this is used to define curves in 2D space.
    /// A quadratic bezier curve has a single control point.
    /// </summary>
    public class Curve2DBezier : Curve2D, ICloneable {
        /// <summary>
        /// Kept so Clone can rebuild the curve; evaluation uses only the precomputed differences.
        /// </summary>
        private Vector2 ctrl_;

        // Constant Calculation
        private Vector2 startToCtrl1_;
        private Vector2 ctrl1ToEnd_;

        /// <summary>
        /// Creates a curve from start to end, pulled towards the control point.
        /// </summary>
        /// <param name="start"> Where the beginning of the bezier curve will be </param>
        /// <param name="ctrl"> Control point of the curve </param>
        /// <param name="end"> Where the end of the curve will be. </param>
        public Curve2DBezier(Vector2 start, Vector2 ctrl, Vector2 end) : base(start, end) {
            ctrl_ = ctrl;

            // Constant Calculation
            startToCtrl1_ = ctrl - start;
            ctrl1ToEnd_ = end - ctrl;
        }

        /// <summary>
        /// Get point on 2D curve defined at 't'.
        /// </summary>
        /// <param name="t"> Time on range [0, 1]. </param>
        /// <returns> Position defined at 't' </returns>
        public override Vector2 getValue(float t) {
            // Difference form of the quadratic: (1-t)^2 P0 + 2t(1-t) P1 + t^2 P2 expands to P0 +
            // (2t - t^2)(P1 - P0) + t^2(P2 - P1). At t = 0.5 this is P0 + 0.75(P1 - P0) + 0.25(P2
            // - P1). t is not clamped, so values outside [0, 1] extend the parabola.
            float t2 = MathUtil.Square(t);
            return start_ + startToCtrl1_ * (t + t - t2) + ctrl1ToEnd_ * t2;
        }

        /// <summary>
        /// Tangent of a bezier curve.
        /// B'(t) = 2(1 - t)(P1 - P0) + 2t(P2 - P1)
        /// </summary>
        /// <param name="t"></param>
        /// <returns> Normalized tangent of curve at t </returns>
        public override Vector2 getTangent(float t) {
            // At t = 0 this is 2(P1 - P0) and at t = 1 it is 2(P2 - P1), so the curve leaves along
            // start-to-control and arrives along control-to-end.
            float twoT = 2.0f * t;
            Vector2 tang = (2.0f - twoT) * startToCtrl1_ + twoT * ctrl1ToEnd_;
            // Unity's Normalize returns a zero vector when the length is tiny, for example when
            // all three points coincide.
            tang.Normalize();
            return tang;
        }

        public object Clone() {
            return new Curve2DBezier(start_, ctrl_, end_);
        }
    }

    /// <summary>
    /// Bezier Curve. B(t) = (1 - t)^3 P0 + 3t(1 - t)^2 P1 + 3t^2(1 - t) P2 + t^3 P3
    /// For computer graphics and game development this is used to define curves in 2D space.
    /// Different from bezier curves, cubic bezier curves have two control points. 
    /// These allow for a great deal of control over curves osculation in and out of points.
    /// </summary>
    public class Curve2DBezierCubic : Curve2D, ICloneable {
        /// <summary>
        /// Stored for Clone; getValue and getTangent use only the precomputed differences.
        /// </summary>
        private Vector2 ctrl1_;
        private Vector2 ctrl2_;

        // Constant Calculation, saved here to recalculation is rarely ever done.
        private Vector2 startToCtrl1_;
        private Vector2 ctrl1ToCtrl2_;
        private Vector2 ctrl2ToEnd_;
        /// <summary>
        /// getValue uses startToEnd_, startToCtrl1_ and ctrl1ToCtrl2_, while ctrl2ToEnd_ is needed
        /// only by getTangent.
        /// </summary>
        private Vector2 startToEnd_;



        /// <summary>
        /// Creates a curve intersecting from start to end through the two defined control points.
        /// First control point defines 33% though, and second control point defines 66%
        /// 
        /// Tangent moves from start to control1, control1 to 66 degrees, control 2 to end
        /// and then goes from end to control2 at finish.
        /// </summary>
        /// <param name="start"> Where the beginning of the bezier curve will be </param>
        /// <param name="ctrl1"> Control point that defines the first third of the curve </param>
        /// <param name="ctrl2"> Control point that finishes the curve (defines last third)</param>
        /// <param name="end"> Where the end of the curve will be. </param>
        public Curve2DBezierCubic(Vector2 start, Vector2 ctrl1, Vector2 ctrl2, Vector2 end) : base(start, end) {
            ctrl1_ = ctrl1;
            ctrl2_ = ctrl2;

            // Constant Calculation
            startToCtrl1_ = ctrl1 - start;
            ctrl1ToCtrl2_ = ctrl2 - ctrl1;
            ctrl2ToEnd_ = end - ctrl2;
            startToEnd_ = end - start;
        }

        /// <summary>
        /// Get point on 2D curve defined at 't'.
        /// </summary>
        /// <param name="t"> Time
        /// Must lay on range [0, 1].
        /// </param>
        /// <returns> Position defined at 't' on range [0, 1] </returns>
        public override Vector2 getValue(float t) {
            // Clamped, so t outside [0, 1] returns an endpoint, unlike the quadratic.
            t = Mathf.Clamp(t, 0, 1);
            float oneMinusT = 1.0f - t;
            float t2 = MathUtil.Square(t);
            float t3 = t * t2;

            // Difference form: P0 + t^3(P3 - P0) + 3t(1-t)(P1 - P0) + 3t^2(1-t)(P2 - P1) equals
            // the Bernstein sum, since the weight on P1 is 3t(1-t) - 3t^2(1-t) = 3t(1-t)^2. At t =
            // 0 this gives start and at t = 1 it gives end; the control points enter only through
            // the weighted differences.
            return start_ + t3 * startToEnd_
                    + 3 * t * oneMinusT * startToCtrl1_
                    + 3 * t2 * oneMinusT * ctrl1ToCtrl2_;
        }

        /// <summary>
        /// Tangent of a bezier curve. Tangents is /prime{B(t)}. This is a desired
        /// value to calculate curve normals and such.
        /// </summary>
        /// <param name="t"></param>
        /// <returns> Tangent of curver at t </returns>
        public override Vector2 getTangent(float t) {
            // B(t) = (1-t)^3 * P_0 + 3(1-t)^2 * t * P_1 + 3(1 - t)t^2P_2 + t^3 * P_3
            // B'(t) = 3(1-t)^2 * (P_1 - P_0) + 6(1-t)(t)(P_2 - P_1) + 
            //          3(t^2)(P_3 - P_2)
            float oneMinusT = 1.0f - t;
            // t is not clamped here. At t = 0 only 3(P1 - P0) remains and at t = 1 only 3(P3 -
            // P2), so the ends point along the first and last legs of the control polygon.
            Vector2 tang = 3.0f * MathUtil.Square(oneMinusT) * startToCtrl1_ +
                            6.0f * oneMinusT * t * ctrl1ToCtrl2_ +
                            3.0f * MathUtil.Square(t) * ctrl2ToEnd_;
            tang.Normalize();
            return tang;
        }

        public object Clone() {
            return new Curve2DBezierCubic(start_, ctrl1_, ctrl2_, end_);
        }
    }
/// <summary>
	/// Bezier Curve. B(t) = (1 - t)^4 P0 + 4t(1 - t)^3 P1 + 6t^2(1 - t)^2 P2 + 4t^3(1 - t) P3 + t^4 P4
	/// For computer graphics and game development this is used to define curves in 2D space.
	/// Different from bezier curves, quart bezier curves have three control points
	/// </summary>
	public class Curve2DBezierQuart:Curve2D {
		private Vector2 ctrl1_;
		private Vector2 ctrl2_;
		private Vector2 ctrl3_;

		// Constant Calculation
		private Vector2 startToCtrl1_;
		private Vector2 ctrl1ToCtrl2_;
		private Vector2 ctrl2ToCtrl3_;
		private Vector2 ctrl3ToEnd_;
		private Vector2 startToEnd_;

		
		// Description at this point seems redundant
		public Curve2DBezierQuart(Vector2 start, Vector2 ctrl1, Vector2 ctrl2, Vector2 ctrl3, Vector2 end):base(start,end) {
			ctrl1_ = ctrl1;
			ctrl2_ = ctrl2;
			ctrl3_ = ctrl3;

			// Constant Calculation
			startToCtrl1_ = ctrl1_ - start_;
			ctrl1ToCtrl2_ = ctrl2_ - ctrl1_;
			ctrl2ToCtrl3_ = ctrl3_ - ctrl2_;
			ctrl3ToEnd_ = end_- ctrl3_;
			startToEnd_ = end_ - start_;

		}


		/// <summary>
		/// Get point on 2D curve defined at 't'.
		/// </summary>
		/// <param name="t"> Time 
		/// Must lay on range [0, 1].
		/// </param>
		/// <returns> Position defined at 't' on range [0, 1] </returns>
		public override Vector2 getValue(float t) {
			// Clamped like the cubic, but applies the Bernstein weights to the raw points. At t =
			// 0.5 the weights are 1/16, 4/16, 6/16, 4/16 and 1/16, which sum to one.
			t = Mathf.Clamp(t, 0, 1);
			float oneMinusT = 1.0f - t;
			float oneMinusT2 = oneMinusT*oneMinusT;
			float oneMinusT3 = oneMinusT2*oneMinusT;
			float oneMinusT4 = oneMinusT2 * oneMinusT2;
			float t2 = t * t;
			float t3 = t2 * t;
			float t4 = t2*t2;
			return oneMinusT4 * start_ + 4*oneMinusT3* t*ctrl1_
				+ 6 * oneMinusT2* t2*ctrl2_
				+ 4 * oneMinusT*t3* ctrl3_
				+ t4*end_;
		}

		/// <summary>
		/// Tangent of a bezier curve. Tangents is /prime{B(t)}. This is a desired
		/// value to calculate curve normals and such.
		/// </summary>
		/// <param name="t"></param>
		/// <returns> Tangent of curver at t </returns>
		public override Vector2 getTangent(float t) {
			// created using Bernstein polynomials, gets the first derivative for position on the curve.
			// B(t) = (1-t)^4 * P_0 + 4(1-t)^3 * t * P_1 + 6(1-t)^2(t^2)(P_2)+(4(1-t)t^3)P_3+P_4t^4
			// B'(t) = 4(1-t)^3 * (P_1 - P_0) + 12(1-t)^2(t)(P_2 - P_1) + 12(1-t)(t^2)(P_3 - P_2)
			//           + 4(t^3)(P_4 - P_3)
			float oneMinusT = 1.0f - t;
			float oneMinusT2 = oneMinusT * oneMinusT;
			float oneMinusT3 = oneMinusT2 * oneMinusT;
			float t2 = t * t;
			float t3 = t2 * t;
			// The degree-four derivative in difference form, unclamped; at t = 0 it reduces to
			// 4(P1 - P0) and at t = 1 to 4(P4 - P3).
			Vector2 tangent = 4 * oneMinusT3 * startToCtrl1_ + 12*oneMinusT2*t*ctrl1ToCtrl2_
				+ 12*oneMinusT*t2*ctrl2ToCtrl3_ + 4*t3*ctrl3ToEnd_;

			tangent.Normalize();
			return tangent;
		}

		/// <summary>
		/// Builds the curve again from the stored points, so the constructor computes the
		/// differences afresh.
		/// </summary>
		public object Clone() {
			return new Curve2DBezierQuart(start_, ctrl1_, ctrl2_, ctrl3_, end_);
		}
	}
}
