/*
 * Base class for parametric 2D curves: subclasses supply getValue and getTangent for t on [0, 1],
 * and every other operation here is built from those two calls plus the stored start_ and end_.
 * Length is estimated by adding up chords between evenly spaced samples, and that estimate drives
 * the arc-length walks in getNormalizedValue and getNormalizedTangent. getClosestT and
 * getClosestPoint run the same coarse-to-fine sampling search over CurveRange windows, keep
 * CurveTimeInfo candidates, and then finish each candidate with the bisection in
 * getClosestPointInRange. Every query evaluates the curve again; nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Util;
using UnityEngine;

namespace Math {
    /// <summary>
    /// Partial implementation for a 2D curve.
    ///    Contains basic functionality so that the child classes can be light weight.
    /// </summary>
    public abstract class Curve2D : ICurve2D {
        // Test to find how precise we need to be when creating the timeline
        public const uint DEFAULT_PRECISION = 16;

        /// <summary>
        /// getApproxLength and the normalized walks use these directly as the first and last sample
        /// points instead of calling getValue, so a subclass that moves its curve must update them
        /// along with its own fields.
        /// </summary>
        protected Vector2 start_;
        protected Vector2 end_;

        /// <summary>
        /// Assuming input is on range [0, 1] we will get a position
        /// along the spline this number represents.
        /// </summary>
        /// <param name="t">Assumes Zero to One input</param>
        /// <returns>Position on spline</returns>
        public abstract Vector2 getValue(float t);

        /// <summary>
        /// Asusmes Zero to One input. Find first differential of spline at that point.
        /// </summary>
        /// <param name="t"></param>
        /// <returns>First differetntial of spline</returns>
        public abstract Vector2 getTangent(float t);

        public Curve2D(Vector2 start, Vector2 end) {
            start_ = start;
            end_ = end;
        }

        /// <summary>
        /// DEFAULT VERSION FOR PRECISION exists because of the annoyance of using default parameters for base functions.
        /// </summary>
        /// <returns>Approximate length of this curve</returns>
        public virtual float getApproxLength() {
            // Uses 16 chords, so each call costs 15 getValue evaluations.
            return getApproxLength(DEFAULT_PRECISION);
        }

        /// <summary>
        /// Create rough estimate on length of a spline.
        /// </summary>
        /// <param name="precision">Controls accuracy</param>
        /// <returns>Rough estimate of length of spline</returns>
        public virtual float getApproxLength(uint precision) {
            // Perform a crude integration across the length of the spline.
            float length = 0;
            // Chord sum: start_ to getValue(1/precision), then each sample to the next, ending at
            // end_. With precision 4 the chords join start_, t = 0.25, 0.5, 0.75 and end_, which
            // gives precision chords. When start_ and end_ match getValue(0) and getValue(1), a
            // chord is never longer than its arc, so the estimate cannot exceed the true length.
            Vector2 lastPos = start_;
            // For precision 0 or 1 the loop never runs and the result is the straight distance
            // from start_ to end_. For a closed curve such as the circle, where start_ equals
            // end_, that distance is zero.
            for (float i = 1; i < precision; ++i) {
                Vector2 pos = getValue((i / precision));
                length += (pos - lastPos).magnitude;
                lastPos = pos;
            }
            length += (end_ - lastPos).magnitude;
            return length;
        }

        /// <summary>
        /// Uses a binary search to find the time (t) such that the position on the spline defined by t, is closest to
        /// the parameter point.
        /// </summary>
        /// <param name="point">What we are trying to get close to.</param>
        /// <param name="subdivisions">Number of divisions when examining points.</param>
        /// <param name="recursions">How many iterations of the algo are applied</param>
        /// <param name="subdivisionDivider">How many times we slice off  from the curve, per iteration.</param>
        /// <param name="bestOfToKeep">Number of candidates we keep to prevent from local minima.</param>
        /// <returns>Time (from 0 to 1)</returns>
        public virtual float getClosestT(Vector2 point, int subdivisions = 10, int recursions = 10,
                                         int subdivisionDivider = 1, int bestOfToKeep = 5) {
            // Candidates stay sorted by ascending squared distance, with the best at index 0. The
            // slots start as CurveTimeInfo.DEFAULT, so any real sample displaces them.
            // bestOfToKeep must be at least 1, or best.First() below throws.
            List<CurveTimeInfo> best = new List<CurveTimeInfo>();
            for (int i = 0; i < bestOfToKeep; ++i) {
                best.Add(CurveTimeInfo.DEFAULT);
            }
            List<CurveRange> nextRanges = new List<CurveRange>();
            List<CurveRange> currentExploreRanges = new List<CurveRange>();
            // The first pass covers the whole curve; with 10 subdivisions it samples t = 0, 0.1,
            // ..., 1.
            currentExploreRanges.Add(new CurveRange(0, 1f, subdivisions));
            for (int r = 0; r < recursions; ++r) {
                foreach (CurveRange range in currentExploreRanges) {
                    // The bound is inclusive, so each window is sampled at both ends, giving
                    // subdivisions + 1 points. Overlapping windows can feed the same t into
                    // several slots.
                    for (int i = 0; i <= subdivisions; ++i) {
                        float t = range.start_ + (i * range.subdivisionSize_);
                        Vector2 pos = getValue(t);
                        CurveTimeInfo timeInfo = new CurveTimeInfo(t, Vector2Util.DistSqrd(point, pos), range.subdivisionSize_);
                        // Insertion by carrying: when the sample beats slot j it takes that slot,
                        // and the entry it displaced moves on down the list. The order is kept and
                        // the worst entry falls off the end. Ties use <=, so a later equal sample
                        // goes ahead of an earlier one.
                        for (int j = 0; j < bestOfToKeep; ++j) {
                            if (timeInfo.sqrDist_ <= best[j].sqrDist_) {
                                CurveTimeInfo temp = best[j];
                                best[j] = timeInfo;
                                timeInfo = temp; // Next iteration
                            }
                        }
                    }
                }

                // Standard prep for next phase of loop, but even faster
                subdivisions = Mathf.Max(4, subdivisions / subdivisionDivider);
                // Each survivor becomes a window one sample step wide on either side, clamped to
                // [0, 1]. A candidate at t = 0.3 found with step 0.1 gives [0.2, 0.4], and with 10
                // subdivisions the next step is 0.02, so the window shrinks by a factor of
                // subdivisions / 2 each round. A slot still holding DEFAULT (t 0, step 1) becomes
                // the whole range again. A subdivisionDivider of 0 makes the integer division
                // above throw.
                nextRanges.Clear();
                foreach (CurveTimeInfo timeInfo in best) {
                    nextRanges.Add(new CurveRange(
                        Mathf.Max(0, timeInfo.t_ - timeInfo.divisionSize_), 
                        Mathf.Min(1, timeInfo.t_ + timeInfo.divisionSize_), 
                        subdivisions));
                }

                // Earlier rounds clear the slots so that each candidate's divisionSize_ is the
                // finest step that found it. The last round keeps its candidates for the
                // refinement after the loop.
                if (r < recursions - 1) {
                    for (int i = 0; i < bestOfToKeep; ++i) {
                        best[i] = CurveTimeInfo.DEFAULT;
                    }
                }

                // Simple list swap to save a new of list
                // Current range is dynamic size, and old current range is out of date
                // But we will be clearing it soon...
                List<CurveRange> swapper = currentExploreRanges;
                // After the swap, currentExploreRanges holds the windows just built and nextRanges
                // holds the old list, which the Clear above empties next round.
                currentExploreRanges = nextRanges;
                nextRanges = swapper;
            }

            // Close to exact answer, now we must check what represents the best sqrDist
            CurveTimeInfo bestTimeInfo = best.First();
            // Each candidate's window is bisected with getClosestPointInRange, and the candidate
            // whose refined point is nearest wins; its sampled t_ is returned. With recursions 0
            // every slot is DEFAULT, each window is [0, 1], and the result is 0.
            float bestDistSqrd = float.MaxValue;

            foreach (CurveTimeInfo timeInfo in best) {
                Vector2 closestPoint = getClosestPointInRange(point,
                    Mathf.Max(0, timeInfo.t_ - timeInfo.divisionSize_),
                    Mathf.Min(1, timeInfo.t_ + timeInfo.divisionSize_));
                float currentDist = Vector2Util.DistSqrd(closestPoint, point);
                if (currentDist < bestDistSqrd) {
                    bestTimeInfo = timeInfo;
                    bestDistSqrd = currentDist;
                }
            }

            return bestTimeInfo.t_;
        }
        
        /// <summary>
        /// Very expensive way to find closest point of this curve to an arbitrary point in 2D space.
        /// Could attempt to be exacting but we will go with close enough.
        /// </summary>
        /// <param name="point">Target point to be close to</param>
        /// <param name="subdivisions">How many subdivisions are checked with each iteration.</param>
        /// <param name="recursions">How many times we iterate in degredation fashion for closeness.</param>
        /// <param name="subdivisionDivider">When recursing we reduce our remaining subdivisions by this amount [1, subdivisions].</param>
        /// <param name="bestOfToKeep">Number of candidates we keep to prevent from local minima.</param>
        /// <returns></returns>
        public virtual Vector2 getClosestPoint(Vector2 point, int subdivisions = 10, int recursions = 10,
                                               int subdivisionDivider = 1, int bestOfToKeep = 5) {
            // Runs the same candidate search as getClosestT with the same parameters, but returns
            // the refined point itself instead of a t.
            List<CurveTimeInfo> best = new List<CurveTimeInfo>();
            for (int i = 0; i < bestOfToKeep; ++i) {
                best.Add(CurveTimeInfo.DEFAULT);
            }
            List<CurveRange> nextRanges = new List<CurveRange>();
            List<CurveRange> currentExploreRanges = new List<CurveRange>();
            currentExploreRanges.Add(new CurveRange(0, 1f, subdivisions));
            for (int r = 0; r < recursions; ++r) {
                foreach (CurveRange range in currentExploreRanges) {
                    for (int i = 0; i <= subdivisions; ++i) {
                        float t = range.start_ + (i * range.subdivisionSize_);
                        Vector2 pos = getValue(t);
                        CurveTimeInfo timeInfo = new CurveTimeInfo(t, Vector2Util.DistSqrd(point, pos), range.subdivisionSize_);
                        for (int j = 0; j < bestOfToKeep; ++j) {
                            if (timeInfo.sqrDist_ <= best[j].sqrDist_) {
                                CurveTimeInfo temp = best[j];
                                best[j] = timeInfo;
                                timeInfo = temp; // Next iteration
                            }
                        }
                    }
                }

                // Standard prep for next phase of loop, but even faster
                subdivisions = Mathf.Max(4, subdivisions / subdivisionDivider);
                nextRanges.Clear();
                foreach (CurveTimeInfo timeInfo in best) {
                    nextRanges.Add(new CurveRange( 
                        Mathf.Max(0, timeInfo.t_ - timeInfo.divisionSize_), 
                        Mathf.Min(1, timeInfo.t_ + timeInfo.divisionSize_), 
                        subdivisions));
                }

                if (r < recursions - 1) {
                    for (int i = 0; i < bestOfToKeep; ++i) {
                        best[ i] = CurveTimeInfo.DEFAULT;
                    }
                }

                // Simple list swap to save a new of list
                // Current range is dynamic size, and old current range is out of date
                // But we will be clearing it soon...
                List<CurveRange> swapper = currentExploreRanges;
                currentExploreRanges = nextRanges;
                nextRanges = swapper;
            }

            // Close to exact answer, now we must check what represents the best sqrDist
            Vector2 bestPoint = default(Vector2);
            float bestDistSqrd = float.MaxValue;

            // Keeps the nearest refined point; the strict < means the earliest candidate wins
            // ties.
            foreach (CurveTimeInfo timeInfo in best) {
                Vector2 closestPoint = getClosestPointInRange(point,
                    Mathf.Max(  0, timeInfo.t_ - timeInfo.divisionSize_),
                    Mathf.Min(  1, timeInfo.t_ + timeInfo.divisionSize_));
                float currentDist = Vector2Util.DistSqrd(closestPoint, point);
                if (currentDist  < bestDistSqrd) {
                    bestDistSqrd = currentDist;
                    bestPoint = closestPoint;
                }
            }

            return bestPoint;
        }

        /// <summary>
        /// Binary searches in an area for closest point.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        protected virtual Vector2 getClosestPointInRange(Vector2 point, float start, float end) {
            // Bisection on distance: it probes just below and just above the midpoint and keeps
            // the half whose probe is nearer to point. It therefore settles on a single minimum;
            // if the window holds several, it reaches one of them.
            float half = (start + end) * 0.5f;

            // Stops once the window is SMALL_EPSILON wide, which takes about 21 halvings for a
            // window 0.2 wide. A window already that narrow skips the loop, and the first midpoint
            // is evaluated.
            while (end - start > MathUtil.SMALL_EPSILON) {
                half = (end + start) * 0.5f;
                float min = Vector2Util.DistSqrd(getValue(half - MathUtil.SMALL_EPSILON), point);
                float max = Vector2Util.DistSqrd(getValue(half + MathUtil.SMALL_EPSILON), point);

                // Being closer just below the midpoint puts the minimum on the lower side, so the
                // upper half is dropped.
                if (min < max) {
                    end = half;
                } else {
                    start = half;
                }
            }

            return getValue(half);
            }

        /// <summary>
        /// Assuming input is between zero and one, figure out the point in normalized space.
        /// 
        /// E.G. t = 0.5f would mean the middle of this (possibly curved) line.
        /// E.G. t = 0.25f would mean the quarter distance (geometric) from the start of this line.
        /// </summary>
        /// <param name="t">Time one is interested in obtaining from line</param>
        /// <returns>Position of normalized spline</returns>
        public Vector2 getNormalizedValue(float t) {
            return getNormalizedValue(t, DEFAULT_PRECISION);
        }

        /// <summary>
        /// Maps t as a fraction of arc length, not of the curve's own parameter. The target
        /// distance is t times the chord-sum length, and chords of step 1/precision are walked
        /// until the running total passes it.
        /// </summary>
        public virtual Vector2 getNormalizedValue(float t, uint precision) {
            Vector2 val;
            float length = getApproxLength(precision);
            float goalPos = t * length;
            float currentT = 0;
            float lastPos = 0;
            float currentPos = length; // Initialiazing end condition
            float timeInterval = 1.0f / precision;
            Vector2 lastPoint = start_;
            // Stops at the first chord whose end passes goalPos. currentT is then that chord's end
            // parameter and lastPos is the distance covered before it; with precision 16 each step
            // adds 0.0625 to currentT.
            for (float i = 1; i <= precision; ++i) {
                currentT += timeInterval;
                Vector2 currentPoint = getValue(currentT);
                float dist = (currentPoint - lastPoint).magnitude;
                currentPos = lastPos + dist;
                if (currentPos > goalPos) {
                    break;
                }
                lastPos = currentPos;
                lastPoint = currentPoint;
            }

            // currentT ends the chord that passed goalPos; interpolate from the chord's start
            float newT = currentT - timeInterval + ((goalPos - lastPos) / (currentPos - lastPos)) * timeInterval;
            val = getValue(newT);

            return val;
        }

        public Vector2 getNormalizedTangent(float t) {
            return getNormalizedTangent(t, DEFAULT_PRECISION);
        }
        /// <summary>
        /// Runs a coarse chord walk like getNormalizedValue to find the sample where the running
        /// distance passes t times the length. It then walks a second set of precision steps across
        /// the step before that sample and returns the tangent at the step just before the distance
        /// is passed.
        /// </summary>
        public virtual Vector2 getNormalizedTangent(float t, uint precision) {
            float length = getApproxLength(precision);
            float goalPos = t * length;
            float currentT = 1;
            float lastPos = 0;
            float currentTInterval;
            Vector2 lastPoint = start_;
            // Here currentT counts samples from 1 to precision - 1; it is divided by precision
            // only after the loop.
            while (currentT < precision) {
                Vector2 currentPoint = getValue(currentT / precision);
                float dist = (currentPoint - lastPoint).magnitude;
                float currentPos = lastPos + dist;
                if (currentPos > goalPos) {
                    break;
                }
                lastPos = currentPos;
                lastPoint = currentPoint;
                ++currentT;
            }

            // The fine walk starts at lastPoint, the sample before the one that passed goalPos
            currentT = (currentT - 1) / precision;
            // Calculate Current Time Interval Smallest Divisions: one sample step in precision parts
            currentTInterval = 1.0f / precision / precision;

            for (uint i = 1; i <= precision; ++i) {
                Vector2 currentPoint = getValue(currentT + (i * currentTInterval));
                float dist = (currentPoint - lastPoint).magnitude;
                float currentPos = lastPos + dist;

                if (currentPos > goalPos) {
                    return getTangent(currentT + ((i - 1) * currentTInterval));
                }
                lastPos = currentPos;
                lastPoint = currentPoint;
            }

            // Reached when neither walk passes goalPos, so the tangent at the end of the curve is
            // returned.
            return getTangent(1f);
        }
    }
}
