/*
 * Extension methods for any ICurve2D: endpoints found by evaluating at 0 and 1, a sample count
 * scaled to the estimated length, and a closed outline polygon offset half the width to each side.
 * The outline samples the curve at that count of equal t steps and mitres each joint between
 * chords.
 */
using UnityEngine;
using System.Collections.Generic;
using Util;

namespace Math {
    /// <summary>
    /// Utility functions for ICurve2D
    /// </summary>
    public static class CurveUtil {
        private const float MINIMUM_CURVE_LENGTH = 0.5f;
        private const int MINIMUM_CURVE_PRECISION = 2;
        private const float CURVE_PRECISION_MULTIPLIER = 0.25f;
        private const int MAXIMUM_CURVE_PRECISION = 200;

        /// <summary>
        /// Attempt to find a default precision that also has some semantic connection to
        /// the length of a curve to help provide a reasonable amount of data to perform
        /// computational opperations on.
        /// </summary>
        /// <param name="curve">An arbitrary ICurve.</param>
        /// <returns>A modest estimate for precision, defaults to two</returns>
        public static int getDefaultPrecision(this ICurve2D curve) {
            // Lengths up to 0.5 get 2. Longer ones get a quarter of the length plus one, capped at
            // 200, truncated and never below 2: length 10 gives 3.5, so 3, and length 1000 gives
            // 251, capped to 200.
            float length = curve.getApproxLength();
            int precision = MINIMUM_CURVE_PRECISION;
            if (length > MINIMUM_CURVE_LENGTH) {
                precision = Mathf.Max(MINIMUM_CURVE_PRECISION, (int)MathUtil.MinCopy(CURVE_PRECISION_MULTIPLIER * length + 1, MAXIMUM_CURVE_PRECISION));
            }
            return precision;
        }

        /// <summary>
        /// Get the ending point of a given curve
        /// </summary>
        /// <param name="curve">Arbitrary 2D curve</param>
        /// <returns>End of curve's value.</returns>
        public static Vector2 getEnd(this ICurve2D curve) {
            return curve.getValue(1f);
        }

        /// <summary>
        /// Get the starting point of a given curve
        /// </summary>
        /// <param name="curve">Arbitrary 2D curve</param>
        /// <returns>Start of curve's value.</returns>
        public static Vector2 getStart(this ICurve2D curve) {
            return curve.getValue(0);
        }

        /// <summary>
        /// Get the outline of what a curve would look like if it had a width.
        /// Could be used for motor paths with set hallways for error, etc...
        /// </summary>
        /// <param name="curve">Curve to offset.</param>
        /// <param name="width">Distance in 2D space to be offset from curve.</param>
        /// <param name="precision">How many total sections are on one end of the curve. Total vertices reported is (precision + 1)*2</param>
        /// <returns></returns>
        public static List<Vector2> getCurvePolygonOutline(this ICurve2D curve,
                float width, int precision = 0) {
            // A precision of zero or below means getDefaultPrecision is used.
            if (precision <= 0) {
                precision = curve.getDefaultPrecision();
            }
            // Just an efficiency compared to our previous code
            // Our library is flawed in the sense that most lists (or arrays) are initialized wth a size that gets erased.
            // This just saves us from that frivolous movement.
            int pointNum = 2 * precision + 2;
            // The indexed writes below need the list to already hold 2 * precision + 2 entries.
            // One side fills from the front and the other from the back: with precision 2 the loop
            // writes 0 and 5, then 1 and 4, and the end pair fills 2 and 3, forming one loop
            // around the curve.
            List<Vector2> points = Util.ListUtil.Create(pointNum, Vector2Util.ZERO);
            pointNum--; // Decrement to prevent unnecessary calculations in the for a loop.

            float halfWidth = 0.5f * width;
            float timeInterval = 1.0f / precision;
            Vector2 lastPerp = default(Vector2);
            Vector2 diffVector = default(Vector2); // Junk Initialization.
            Vector2 lastPos = curve.getValue(0);
            // Create hallway, we will miss the last two triangles, so lets finish those off after
            for (int i = 0; i < precision; ++i) {
                Vector2 currentPos = curve.getValue((i + 1) * timeInterval);
                diffVector = currentPos - lastPos;

                diffVector.Normalize();

                // currentPerp is actually (1.0 / Mathf.Sin(halfAngle))*currentPerp, which is crazy nice!
                // Takes advantage of geometric identities and sinusoid identities!
                Vector2 currentPerp = diffVector + lastPerp;
                // lastPerp holds the previous chord's direction, zero on the first pass, so the
                // normalized sum bisects the two chords. If the chords point exactly opposite
                // ways, the sum is zero, stays zero after Normalize, and both outline points land
                // on the curve.
                currentPerp.Normalize();
                float dotPerps = Vector2Util.Dot(diffVector,currentPerp); 

                // The dot product is the cosine of half the turn, and dividing by it keeps each
                // side half the width from both chords. Going straight gives 1 and an offset of
                // halfWidth; a 90 degree turn gives about 0.707 and an offset of about 1.414 times
                // halfWidth.
                if (dotPerps > 0) {
                    currentPerp *= halfWidth / dotPerps;
                } else if (dotPerps < 0) {
                    currentPerp *= halfWidth / -dotPerps;
                } else { // picked no rotation
                    currentPerp *= halfWidth;
                }

                currentPerp = Vector2Util.PerpCopy(currentPerp);

                // CCW is Clockwise on the unity ortho game camera, grid is left-handed in 2D.
                points[i] = lastPos - currentPerp;
                points[pointNum - i] = lastPos + currentPerp;

                // Holds a direction along the curve, not a perpendicular, for the next joint's
                // bisector.
                lastPerp = diffVector;
                lastPos = currentPos;
            }
            // Performing what we missed out on last loop. Failed to find simple way to do this
            lastPerp *= 0.5f * width;
            // The final sample has no next chord, so it is offset exactly half the width
            // perpendicular to the last chord, with no mitre.
            lastPerp = Vector2Util.PerpCopy(lastPerp);

            points[precision] = lastPos - lastPerp;
            points[precision + 1] = lastPos + lastPerp;

            return points;
        }
    }
}
