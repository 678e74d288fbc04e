/*
 * Builds one smooth curve through a list of points by chaining Bezier pieces, one per pair of
 * neighbouring points. The constructor drops near-duplicate neighbours and places control points
 * so that the pieces meeting at a point share a tangent direction. It then stores each piece's
 * share of the total estimated length, which getValue and getTangent use to send a global t to the
 * right piece.
 */
namespace Math {
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Util;
    /// <summary>
    /// This class performs a curve intersecting all points provided between (but not including) begin and end.
    /// </summary>
    public class CurveCustom : Curve2D {
        private const float BEZIER_FACTOR = 0.85f;
        /// <summary>
        /// Squared-distance threshold below which neighbouring points count as duplicates.
        /// </summary>
        private const float MIN_ACCEPTABLE_VARIATION = 0.00001f;

        private List<ICurve2D> curves_ = new List<ICurve2D>();
        private List<float> curveRatios_ = new List<float>();
        private float totalLength_ = 0f;

        /// <summary>
        /// This constructor is only to stop archaic passing of continguous storage into a class.
        /// </summary>
        /// <param name="points"> This is copied. Please pass references into the constructor which then copy. 
        /// Why copy twice though?!? </param>
        public CurveCustom(params Vector2[] points) : this(new List<Vector2>(points)) {}


        /// <summary>
        /// Needs at least one point, since First() throws on an empty list. removeDuplicates edits
        /// the passed list in place; the params overload passes a fresh copy.
        /// </summary>
        public CurveCustom(List<Vector2> points) : base(points.First(), points.Last()){
            // Get rid of errors causing 0 length sections.
            removeDuplicates(points);

            int preprocessNum = points.Count;
            // One point gives a zero-length curve; two give a quadratic with its control at the
            // midpoint, which is a straight line.
            if (preprocessNum == 1) {
                curves_.Add(new Curve2DBezier(points.First(), points.First(), points.First()));
            } else if (preprocessNum == 2) {
                curves_.Add(new Curve2DBezier(points.First(), Vector2Util.MidPoint(points.First(), points.Last()), points.Last()));
            } else {
                // Course function Variables
                Vector2 A = points[0];
                Vector2 B = points[1];
                Vector2 forward = Vector2Util.DirTo(A, B);
                Vector2 C = points[2];
                Vector2 towardsFar = Vector2Util.DirTo(A, C);

                Vector2 inBetween;
                // The first piece is a quadratic from A to B. Its control lies on the
                // perpendicular bisector of AB and on the line through B along A-to-C, so the
                // piece arrives at B heading toward C. If GetIntersection returns false, the
                // midpoint is used instead.
                if (!Vector2Util.GetIntersection(Vector2Util.MidPoint(A, B),
                    Vector2Util.PerpCopy(forward),
                    B, towardsFar, out inBetween)) {
                    inBetween = Vector2Util.MidPoint(B, A);
                }

                ICurve2D newCurve = new Curve2DBezier(A, inBetween, B);
                curves_.Add(newCurve);

                forward = towardsFar;
                A = B;
                B = C;

                // Each middle piece is a cubic from points[i-2] to points[i-1]. Its controls sit
                // half the chord length out along the incoming direction and back along A-to-C. As
                // a result, the tangent at every interior point runs from the previous point to
                // the next one, and both pieces meeting there agree on it.
                for (int i = 3; i < preprocessNum; ++i) {
                    float minDist = Vector2Util.Dist(A, B) * 0.5f;
                    C = points[i];
                    towardsFar = Vector2Util.DirTo(A, C);

                    Vector2 ctrl1 = A + forward * minDist;
                    Vector2 ctrl2 = B - towardsFar * minDist;

                    newCurve = new Curve2DBezierCubic(A, ctrl1, ctrl2, B);
                    curves_.Add(newCurve);

                    forward = towardsFar;
                    A = B;
                    B = C;
                }

                // A is now the second-to-last point. The last quadratic runs from it to the final
                // point, with its control on the line through A along forward, so it starts in the
                // previous piece's end direction.
                B = A;
                C = points.Last();

                if(!Vector2Util.GetIntersection(Vector2Util.MidPoint(C,B), 
                                                Vector2Util.PerpCopy(Vector2Util.DirTo(C,B)), 
                                                A,
                                                forward,  out inBetween)) {
                    inBetween = Vector2Util.MidPoint(B, C);
                }

                newCurve = new Curve2DBezier(B, inBetween, C);
                curves_.Add(newCurve);
            }

            // Normalize Curve Lengths based on normalization constants.
            foreach (ICurve2D curve in curves_) {
                float length = curve.getApproxLength();
                totalLength_ += length;
                curveRatios_.Add(length);
            }

            // Turns lengths into shares that sum to one. With a zero total, as for a single point,
            // the shares stay zero and getValue returns end_ for any t >= 0.
            if (totalLength_ > 0) {
                preprocessNum = curveRatios_.Count;
                for (int i = 0; i < preprocessNum; ++i) {
                    curveRatios_[i] /= totalLength_;
                }
            }

	    }

        /// <summary>
        /// Only neighbours are compared, and the earlier point of a close pair is kept: (0,0),
        /// (0,0.001), (1,0) loses the middle point because its squared distance of 0.000001 is
        /// below the threshold.
        /// </summary>
        private void removeDuplicates(List<Vector2> points) {
            int realSize = points.Count;
            int i = 0;
            while (i < realSize - 1) {
                if (Vector2Util.DistSqrd(points[i], points[i + 1]) < MIN_ACCEPTABLE_VARIATION) {
                    points.RemoveAt(i + 1);
                    realSize--;
                } else {
                    ++i;
                }
            }
        }
        /// <summary>
        /// Given t, which is on range [0, 1], find normalized position on the custom curve
        /// </summary>
        /// <param name="t"> Curve position along entire x-axis.
        /// 
        /// THIS DOES NOT FINISH AT ONE, CAREFUL OF YOURSELF.
        /// </param>
        /// <returns></returns>
        public override Vector2 getValue(float t) {
            if (t < 0) {
                return start_;
            }

            int realSize = curveRatios_.Count;
            for (int i = 0; i < realSize; ++i) {
                float ratio = curveRatios_[i];
                // Subtracts each piece's share until t falls inside one, then rescales onto that
                // piece: with shares 0.25 and 0.75, t = 0.4 becomes 0.15 and reads the second
                // piece at 0.2. t = 1 falls through to end_.
                if (t < ratio) {
                    return curves_[i].getValue(t / ratio);
                } else {
                    t -= ratio;
                }
            }

            return end_;
        }

        /// <summary>
        /// Given t, which is on range [0, 1], find normalized tangent on the custom curve/
        /// </summary>
        /// <param name="t">Curve position along entire x-axis.</param>
        /// <returns></returns>
        public override Vector2 getTangent(float t) {
            // Before the start and past the last piece, the end tangents of the first and last
            // pieces are used.
            if (t < 0) {
                return curves_.First().getTangent(0);
            }

            int realSize = curveRatios_.Count;
            for (int i = 0; i < realSize; ++i) {
                float ratio = curveRatios_[i];
                if (t < ratio) {
                    return curves_[i].getTangent(t / ratio);
                } else {
                    t -= ratio;
                }
            }

            return curves_.Last().getTangent(1);
        }

        /// <summary>
        /// Don't let a user edit inside a list that they passed as read_only.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<ICurve2D> getCurves() {
            // Returns the live internal list typed as read-only, with pieces ordered from the
            // first point to the last.
            return curves_;
        }
    }
}
