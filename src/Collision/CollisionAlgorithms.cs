/*
 * Tests and measures overlap between 2D collision shapes with the separating axis method. Each
 * shape's extent on an axis is a span stored in a Vector2 as (min, max), and two shapes are apart
 * as soon as one axis shows disjoint spans. The Check methods return false at the first separating
 * axis and true when none is found. The Overlap methods keep the smallest span overlap seen and
 * write its axis into outAxis. Polygons and triangles bring precomputed axes and spans, while
 * circles and rays are projected on the fly. Every method shares the static scratch vectors SPAN
 * and DIST and fills them before each read.
 */
using Math;
using System;
using UnityEngine;

namespace Collision
{
    public static class CollisionAlgorithms
    {
        /// <summary>
        /// Shared internal point instance placed at the origin.
        /// </summary>
        internal static CollisionPoint IAREA_POINT = new CollisionPoint(Vector2Util.ZERO);

        /// <summary>
        /// Scratch span reused by every method that projects a circle or point. Each use overwrites
        /// both components before Seperated or GetOverlap reads it, so no value carries over
        /// between calls.
        /// </summary>
        private static Vector2 SPAN = new Vector2();
        /// <summary>
        /// Scratch offset vector for the ray methods. Like SPAN, it is written in full before it is
        /// read.
        /// </summary>
        private static Vector2 DIST = new Vector2();

        /// <summary>
        /// Returns true when the spans (x = min, y = max) share no point; spans that only touch
        /// count as overlapping. For (0, 2) and (2, 5), neither 0 &gt; 5 nor 2 &gt; 2 holds, so
        /// they are not separated. For (0, 2) and (3, 5) they are, since 3 &gt; 2.
        /// </summary>
        public static bool Seperated(Vector2 spanA, Vector2 spanB)
        {
            return spanA.x > spanB.y || spanB.x > spanA.y;
        }

        /// <summary>
        /// Returns how far the spans overlap, as the smaller of the two cross distances; a negative
        /// result is the gap between disjoint spans. For A = (0, 4) and B = (3, 6): 6 - 0 = 6 and 4
        /// - 3 = 1, so the result is 1. For A = (0, 2) and B = (3, 5) it is 2 - 3 = -1.
        /// </summary>
        public static float GetOverlap(Vector2 spanA, Vector2 spanB)
        {
            float overlapA = spanB.y - spanA.x;
            float overlapB = spanA.y - spanB.x;
            return overlapA < overlapB ? overlapA : overlapB;
        }

        /// <summary>
        /// Projects the circle's centre on each axis and widens it by the radius, first on the
        /// polygon's own axes and then on the axis toward its closest vertex. The vertex axis
        /// catches a circle lying off a corner that no edge axis separates.
        /// </summary>
        public static bool CheckCirclePoly(CollisionCircle lhs, CollisionPoly rhs)
        {
            // axes_ and spans_ are read in step, so spans_[i] must be the polygon's span on
            // axes_[i] and the list must hold at least as many entries. A polygon with no axes
            // goes straight to the vertex test.
            for (int i = 0, n = rhs.axes_.Count; i < n; ++i)
            {
                var axis = rhs.axes_[i];
                var rhsSpan = rhs.spans_[i];
                var d = Vector2Util.Dot(lhs.pos_, axis);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                if (Seperated(rhsSpan, SPAN))
                {
                    return false;
                }
            }

            {
                // The vertex axis depends on where the circle is, so the polygon's span on it
                // cannot be precomputed and is asked for here.
                var axis = rhs.getClosestVertexAxis(lhs.pos_);
                var rhsSpan = rhs.getSpan(axis);
                var d = Vector2Util.Dot(lhs.pos_, axis);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                if (Seperated(rhsSpan, SPAN))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Treats the ray as a segment. The circle's centre is projected onto it, the projection is
        /// clamped to the segment's ends, and the squared distance to that point is compared with
        /// the squared radius.
        /// </summary>
        public static bool CheckCircleRay(CollisionCircle lhs, CollisionRay rhs)
        {
            // DIST is the centre measured from the segment's start, which is the ray's offset p1_
            // added to its position pos_.
            DIST.x = lhs.pos_.x - rhs.p1_.x - rhs.pos_.x;
            DIST.y = lhs.pos_.y - rhs.p1_.y - rhs.pos_.y;
            var proj = Vector2Util.Dot(DIST, rhs.dir_);
            // Clamping to 0 and length_ turns the infinite line into the segment, so a circle
            // beyond either end is measured to that end point.
            if (proj < 0)
            {
                proj = 0;
            }
            else if (proj > rhs.length_)
            {
                proj = rhs.length_;
            }

            // DIST now runs from the closest point on the segment to the centre. Example: start
            // (0, 0), dir_ (1, 0), length_ 10 and a circle at (12, 1) with r_ 3 give proj 12,
            // clamped to 10. DIST becomes (2, 1), and 5 < 9, so they collide.
            DIST.x -= rhs.dir_.x * proj;
            DIST.y -= rhs.dir_.y * proj;
            // The comparison is strict, so a circle that only touches the segment does not
            // collide.
            return DIST.sqrMagnitude < lhs.r_ * lhs.r_;
        }

        /// <summary>
        /// Runs the same test as CheckCirclePoly, with the triangle's three fixed edge axes written
        /// out one by one and the closest-vertex axis last.
        /// </summary>
        public static bool CheckCircleTriangle(CollisionCircle lhs, CollisionTriangle rhs)
        {
            {
                var d = Vector2Util.Dot(lhs.pos_, rhs.axisAB_);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                if (Seperated(rhs.spanAB_, SPAN))
                {
                    return false;
                }
            }

            {
                var d = Vector2Util.Dot(lhs.pos_, rhs.axisBC_);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                if (Seperated(rhs.spanBC_, SPAN))
                {
                    return false;
                }
            }

            {
                var d = Vector2Util.Dot(lhs.pos_, rhs.axisCA_);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                if (Seperated(rhs.spanCA_, SPAN))
                {
                    return false;
                }
            }

            {
                // As for polygons, this last axis is found from the circle's position.
                var axis = rhs.getClosestVertexAxis(lhs.pos_);
                var rhsSpan = rhs.getSpan(axis);
                var d = Vector2Util.Dot(lhs.pos_, axis);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                if (Seperated(rhsSpan, SPAN))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares each polygon's precomputed spans with the other polygon's span on the same
        /// axis, over lhs axes first and then rhs axes. Returns true only if no axis separates
        /// them, so two polygons with no axes count as colliding.
        /// </summary>
        public static bool CheckPolyPoly(CollisionPoly lhs, CollisionPoly rhs)
        {
            {
                var n = lhs.axes_.Count;
                for (var i = 0; i < n; i++)
                {
                    var axis = lhs.axes_[i];
                    var span = lhs.spans_[i];
                    var rhsSpan = rhs.getSpan(axis);
                    if (Seperated(span, rhsSpan))
                    {
                        return false;
                    }
                }
            }

            {
                var n = rhs.axes_.Count;
                for (var i = 0; i < n; i++)
                {
                    var axis = rhs.axes_[i];
                    var span = rhs.spans_[i];
                    var lhsSpan = lhs.getSpan(axis);
                    if (Seperated(span, lhsSpan))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the ray's single stored axis_ with its precomputed span_ first, then every
        /// polygon axis, projecting the ray on demand.
        /// </summary>
        public static bool CheckPolyRay(CollisionPoly lhs, CollisionRay rhs)
        {
            {
                // Despite its name, this local holds the polygon's span on the ray's axis.
                var axis = lhs.getSpan(rhs.axis_);
                if (Seperated(rhs.span_, axis))
                {
                    return false;
                }
            }

            for (int j = 0, n = lhs.axes_.Count; j < n; j++)
            {
                var axis = lhs.axes_[j];
                var span = lhs.spans_[j];
                var rhsSpan = rhs.getSpan(axis);
                if (Seperated(span, rhsSpan))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the triangle's three edge axes with their stored spans, then each polygon axis.
        /// </summary>
        public static bool CheckPolyTriangle(CollisionPoly lhs, CollisionTriangle rhs)
        {
            {
                var axis = lhs.getSpan(rhs.axisAB_);
                if (Seperated(rhs.spanAB_, axis))
                {
                    return false;
                }
            }

            {
                var axis = lhs.getSpan(rhs.axisBC_);
                if (Seperated(rhs.spanBC_, axis))
                {
                    return false;
                }
            }

            {
                var axis = lhs.getSpan(rhs.axisCA_);
                if (Seperated(rhs.spanCA_, axis))
                {
                    return false;
                }
            }

            for (int j = 0, n = lhs.axes_.Count; j < n; j++)
            {
                var axis = lhs.axes_[j];
                var span = lhs.spans_[j];
                var rhsSpan = rhs.getSpan(axis);
                if (Seperated(span, rhsSpan))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// On each polygon axis the point projects to a zero-width span [d, d]. That span must fall
        /// inside the polygon's span, ends included.
        /// </summary>
        public static bool CheckPolyPoint(CollisionPoly lhs, CollisionPoint rhs)
        {
            for (int j = 0, n = lhs.axes_.Count; j < n; j++)
            {
                var axisX = lhs.axes_[j];
                var span = lhs.spans_[j];
                SPAN.x = SPAN.y = Vector2Util.Dot(rhs.pos_, axisX);
                if (Seperated(span, SPAN))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks each ray's own axis, comparing its stored span_ with the other ray's span there.
        /// These two axes decide the result.
        /// </summary>
        public static bool CheckRayRay(CollisionRay lhs, CollisionRay rhs)
        {
            {
                var axis = rhs.getSpan(lhs.axis_);
                if (Seperated(lhs.span_, axis))
                {
                    return false;
                }
            }

            {
                var axis = lhs.getSpan(rhs.axis_);
                if (Seperated(rhs.span_, axis))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the projections out inline. The ray is taken as centred on pos_ and reaching r_
        /// along dir_ both ways, so on a triangle axis it covers projC ± |projD|. After the three
        /// triangle axes, the triangle's points are projected on the ray's axis_ and offset by the
        /// triangle's position.
        /// </summary>
        public static bool CheckRayTriangle(CollisionRay lhs, CollisionTriangle rhs)
        {
            {
                // projC is the projection of the ray's centre and projD its half-length along this
                // axis; projD can have either sign.
                var projC = lhs.pos_.x * rhs.axisAB_.x + lhs.pos_.y * rhs.axisAB_.y;
                var projD = lhs.dir_.x * rhs.axisAB_.x + lhs.dir_.y * rhs.axisAB_.y;
                projD *= lhs.r_;
                // The branch picks the form in which the ray's span is [projC - |projD|, projC +
                // |projD|]. Example: projC 5 and projD -2 give [3, 7]. A triangle span (8, 10) has
                // 8 > 7, so the test fails. Spans whose ends touch still collide.
                if (projD < 0)
                {
                    if (rhs.spanAB_.x > projC - projD || projC + projD > rhs.spanAB_.y)
                    {
                        return false;
                    }
                }
                else
                {
                    if (rhs.spanAB_.x > projC + projD || projC - projD > rhs.spanAB_.y)
                    {
                        return false;
                    }
                }
            }

            {
                var projC = lhs.pos_.x * rhs.axisBC_.x + lhs.pos_.y * rhs.axisBC_.y;
                var projD = lhs.dir_.x * rhs.axisBC_.x + lhs.dir_.y * rhs.axisBC_.y;
                projD *= lhs.r_;
                if (projD < 0)
                {
                    if (rhs.spanBC_.x > projC - projD || projC + projD > rhs.spanBC_.y)
                    {
                        return false;
                    }
                }
                else
                {
                    if (rhs.spanBC_.x > projC + projD || projC - projD > rhs.spanBC_.y)
                    {
                        return false;
                    }
                }
            }

            {
                var projC = lhs.pos_.x * rhs.axisCA_.x + lhs.pos_.y * rhs.axisCA_.y;
                var projD = lhs.dir_.x * rhs.axisCA_.x + lhs.dir_.y * rhs.axisCA_.y;
                projD *= lhs.r_;
                if (projD < 0)
                {
                    if (rhs.spanCA_.x > projC - projD || projC + projD > rhs.spanCA_.y)
                    {
                        return false;
                    }
                }
                else
                {
                    if (rhs.spanCA_.x > projC + projD || projC - projD > rhs.spanCA_.y)
                    {
                        return false;
                    }
                }
            }

            {
                // Builds the triangle's span on the ray's axis from its three points. The else-if
                // is enough, because a value below the running minimum cannot also exceed the
                // running maximum.
                var projP = rhs.pointA_.x * lhs.axis_.x + rhs.pointA_.y * lhs.axis_.y;
                var projLo = projP;
                var projHi = projP;
                projP = rhs.pointB_.x * lhs.axis_.x + rhs.pointB_.y * lhs.axis_.y;
                if (projP < projLo)
                {
                    projLo = projP;
                }
                else if (projP > projHi)
                {
                    projHi = projP;
                }
                projP = rhs.pointC_.x * lhs.axis_.x + rhs.pointC_.y * lhs.axis_.y;
                if (projP < projLo)
                {
                    projLo = projP;
                }
                else if (projP > projHi)
                {
                    projHi = projP;
                }
                // Adding the projection of the triangle's position moves the span into the same
                // frame as lhs.span_.
                var offset = rhs.pos_.x * lhs.axis_.x + rhs.pos_.y * lhs.axis_.y;
                projLo += offset;
                projHi += offset;
                if (lhs.span_.x > projHi || projLo > lhs.span_.y)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the same tests as CheckRayTriangle, but spans that merely touch, or overlap by 1e-9
        /// or less, count as separated. Only a strict overlap returns true.
        /// </summary>
        public static bool CheckRayTriangleExclusive(CollisionRay lhs, CollisionTriangle rhs)
        {
            {
                var projC = lhs.pos_.x * rhs.axisAB_.x + lhs.pos_.y * rhs.axisAB_.y;
                var projD = lhs.dir_.x * rhs.axisAB_.x + lhs.dir_.y * rhs.axisAB_.y;
                projD *= lhs.r_;
                const double eps = 1e-9;
                if (projD < 0)
                {
                    // Each difference is the gap between the spans, and a gap of -eps or more
                    // separates. Example: spanAB_.x equal to projC - projD gives 0 >= -1e-9 and
                    // returns false, where CheckRayTriangle would report a collision.
                    if (rhs.spanAB_.x - projC + projD >= -eps || projC + projD - rhs.spanAB_.y >= -eps)
                    {
                        return false;
                    }
                }
                else
                {
                    if (rhs.spanAB_.x - projC - projD >= -eps || projC - projD - rhs.spanAB_.y >= -eps)
                    {
                        return false;
                    }
                }
            }

            {
                var projC = lhs.pos_.x * rhs.axisBC_.x + lhs.pos_.y * rhs.axisBC_.y;
                var projD = lhs.dir_.x * rhs.axisBC_.x + lhs.dir_.y * rhs.axisBC_.y;
                projD *= lhs.r_;
                const double eps = 1e-9;
                if (projD < 0)
                {
                    if (rhs.spanBC_.x - projC + projD >= -eps || projC + projD - rhs.spanBC_.y >= -eps)
                    {
                        return false;
                    }
                }
                else
                {
                    if (rhs.spanBC_.x - projC - projD >= -eps || projC - projD - rhs.spanBC_.y >= -eps)
                    {
                        return false;
                    }
                }
            }

            {
                var projC = lhs.pos_.x * rhs.axisCA_.x + lhs.pos_.y * rhs.axisCA_.y;
                var projD = lhs.dir_.x * rhs.axisCA_.x + lhs.dir_.y * rhs.axisCA_.y;
                projD *= lhs.r_;
                const double eps = 1e-9;
                if (projD < 0)
                {
                    if (rhs.spanCA_.x - projC + projD >= -eps || projC + projD - rhs.spanCA_.y >= -eps)
                    {
                        return false;
                    }
                }
                else
                {
                    if (rhs.spanCA_.x - projC - projD >= -eps || projC - projD - rhs.spanCA_.y >= -eps)
                    {
                        return false;
                    }
                }
            }

            {
                var projP = rhs.pointA_.x * lhs.axis_.x + rhs.pointA_.y * lhs.axis_.y;
                var projLo = projP;
                var projHi = projP;
                projP = rhs.pointB_.x * lhs.axis_.x + rhs.pointB_.y * lhs.axis_.y;
                if (projP < projLo)
                {
                    projLo = projP;
                }
                else if (projP > projHi)
                {
                    projHi = projP;
                }
                projP = rhs.pointC_.x * lhs.axis_.x + rhs.pointC_.y * lhs.axis_.y;
                if (projP < projLo)
                {
                    projLo = projP;
                }
                else if (projP > projHi)
                {
                    projHi = projP;
                }
                var offset = rhs.pos_.x * lhs.axis_.x + rhs.pos_.y * lhs.axis_.y;
                projLo += offset;
                projHi += offset;
                // The same tolerance applies on the ray's own axis.
                const double eps = 1e-9;
                if (lhs.span_.x - projHi >= -eps || projLo - lhs.span_.y >= -eps)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The point must project exactly onto the ray's stored span_.x on axis_, and then fall
        /// strictly between the segment's ends.
        /// </summary>
        public static bool CheckRayPoint(CollisionRay lhs, CollisionPoint rhs)
        {
            var proj = Vector2Util.Dot(rhs.pos_, lhs.axis_);
            // This comparison is exact, with no tolerance.
            if (proj != lhs.span_.x)
            {
                return false;
            }
            DIST.x = rhs.pos_.x - lhs.p1_.x - lhs.pos_.x;
            DIST.y = rhs.pos_.y - lhs.p1_.y - lhs.pos_.y;
            proj = Vector2Util.Dot(DIST, lhs.dir_);
            // Both ends are excluded: a point at the start (proj 0) or at the end (proj length_)
            // does not collide.
            return proj > 0 && proj < lhs.length_;
        }

        /// <summary>
        /// Checks all six edge axes, comparing each triangle's stored spans with the other
        /// triangle's span on the same axis.
        /// </summary>
        public static bool CheckTriangleTriangle(CollisionTriangle lhs, CollisionTriangle rhs)
        {
            {
                var lhsSpan = lhs.getSpan(rhs.axisAB_);
                if (Seperated(rhs.spanAB_, lhsSpan))
                {
                    return false;
                }
            }

            {
                var lhsSpan = lhs.getSpan(rhs.axisBC_);
                if (Seperated(rhs.spanBC_, lhsSpan))
                {
                    return false;
                }
            }

            {
                var lhsSpan = lhs.getSpan(rhs.axisCA_);
                if (Seperated(rhs.spanCA_, lhsSpan))
                {
                    return false;
                }
            }

            {
                var rhsSpan = rhs.getSpan(lhs.axisAB_);
                if (Seperated(lhs.spanAB_, rhsSpan))
                {
                    return false;
                }
            }

            {
                var rhsSpan = rhs.getSpan(lhs.axisBC_);
                if (Seperated(lhs.spanBC_, rhsSpan))
                {
                    return false;
                }
            }

            {
                var rhsSpan = rhs.getSpan(lhs.axisCA_);
                if (Seperated(lhs.spanCA_, rhsSpan))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Projects the point on the three edge axes and requires each projection to lie within the
        /// stored span, ends included.
        /// </summary>
        public static bool CheckTrianglePoint(CollisionTriangle lhs, CollisionPoint rhs)
        {
            var proj = Vector2Util.Dot(rhs.pos_, lhs.axisAB_);
            if (lhs.spanAB_.x > proj || proj > lhs.spanAB_.y)
            {
                return false;
            }
            proj = Vector2Util.Dot(rhs.pos_, lhs.axisBC_);
            if (lhs.spanBC_.x > proj || proj > lhs.spanBC_.y)
            {
                return false;
            }
            proj = Vector2Util.Dot(rhs.pos_, lhs.axisCA_);
            if (lhs.spanCA_.x > proj || proj > lhs.spanCA_.y)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the sum of the radii minus the distance between centres, which is positive when
        /// the circles overlap. outAxis becomes the unit vector from rhs's centre to lhs's.
        /// Example: centres (0, 0) and (3, 0), both with r_ 2, give outAxis (-1, 0) and 4 - 3 = 1.
        /// </summary>
        public static float OverlapCircleCircle(CollisionCircle lhs, CollisionCircle rhs, ref Vector2 outAxis)
        {
            outAxis.x = lhs.pos_.x - rhs.pos_.x;
            outAxis.y = lhs.pos_.y - rhs.pos_.y;
            // The length must be taken before normalizing, since Normalize rewrites outAxis in
            // place.
            var dist = outAxis.magnitude;
            /* Normalize outAxis */
            outAxis.Normalize();

            return lhs.r_ + rhs.r_ - dist;
        }

        /// <summary>
        /// Finds the polygon axis with the smallest overlap against the circle's span, starting
        /// from axis 0. The polygon therefore needs at least one axis, or indexing [0] throws.
        /// Unlike CheckCirclePoly, only the polygon's own axes take part.
        /// </summary>
        public static float OverlapCirclePoly(CollisionCircle lhs, CollisionPoly rhs, ref Vector2 outAxis)
        {
            var axis = rhs.axes_[0];
            var rhsSpan = rhs.spans_[0];
            var d = Vector2Util.Dot(lhs.pos_, axis);
            SPAN.x = d - lhs.r_;
            SPAN.y = d + lhs.r_;
            var overlap = GetOverlap(rhsSpan, SPAN);
            outAxis.x = axis.x;
            outAxis.y = axis.y;

            for (int i = 1, n = rhs.axes_.Count; i < n; ++i)
            {
                axis = rhs.axes_[i];
                rhsSpan = rhs.spans_[i];
                d = Vector2Util.Dot(lhs.pos_, axis);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                var newOverlap = GetOverlap(rhsSpan, SPAN);
                // The strict less-than keeps the earliest axis on ties.
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }

            return overlap;
        }

        /// <summary>
        /// Returns the radius minus the distance from the circle's centre to the closest point on
        /// the segment, with outAxis the unit vector from the centre toward that point. With the
        /// CheckCircleRay example, outAxis starts as (-2, -1), the distance is √5 ≈ 2.24, and the
        /// result is ≈ 0.76.
        /// </summary>
        public static float OverlapCircleRay(CollisionCircle lhs, CollisionRay rhs, ref Vector2 outAxis)
        {
            DIST.x = lhs.pos_.x - rhs.pos_.x - rhs.p1_.x;
            DIST.y = lhs.pos_.y - rhs.pos_.y - rhs.p1_.y;
            var proj = Vector2Util.Dot(DIST, rhs.dir_);
            if (proj < 0)
            {
                proj = 0;
            }
            else if (proj > rhs.length_)
            {
                proj = rhs.length_;
            }
            outAxis.x = rhs.dir_.x * proj - DIST.x;
            outAxis.y = rhs.dir_.y * proj - DIST.y;
            var dist = outAxis.magnitude;
            /* Normalize outAxis */
            outAxis.Normalize();
            return lhs.r_ - dist;
        }

        /// <summary>
        /// Takes the smallest overlap over the triangle's three edge axes, starting with AB. The
        /// closest-vertex axis used by CheckCircleTriangle is not part of this.
        /// </summary>
        public static float OverlapCircleTriangle(CollisionCircle lhs, CollisionTriangle rhs, ref Vector2 outAxis)
        {
            {
                var d = Vector2Util.Dot(lhs.pos_, rhs.axisAB_);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                var overlap = GetOverlap(rhs.spanAB_, SPAN);
                outAxis.x = rhs.axisAB_.x;
                outAxis.y = rhs.axisAB_.y;

                d = Vector2Util.Dot(lhs.pos_, rhs.axisBC_);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                var newOverlap = GetOverlap(rhs.spanBC_, SPAN);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisBC_.x;
                    outAxis.y = rhs.axisBC_.y;
                }

                d = Vector2Util.Dot(lhs.pos_, rhs.axisCA_);
                SPAN.x = d - lhs.r_;
                SPAN.y = d + lhs.r_;
                newOverlap = GetOverlap(rhs.spanCA_, SPAN);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisCA_.x;
                    outAxis.y = rhs.axisCA_.y;
                }

                return overlap;
            }
        }

        /// <summary>
        /// Returns the radius minus the distance from the circle's centre to the point, with
        /// outAxis pointing from the point to the centre.
        /// </summary>
        public static float OverlapCirclePoint(CollisionCircle lhs, CollisionPoint rhs, ref Vector2 outAxis)
        {
            outAxis.x = lhs.pos_.x - rhs.pos_.x;
            outAxis.y = lhs.pos_.y - rhs.pos_.y;
            var dist = outAxis.magnitude;
            /* Normalize outAxis */
            outAxis.Normalize();

            return lhs.r_ - dist;
        }

        /// <summary>
        /// Starts from lhs axis 0, scans the rest of lhs's axes, then all of rhs's, keeping the
        /// smallest overlap and its axis. lhs must have at least one axis.
        /// </summary>
        public static float OverlapPolyPoly(CollisionPoly lhs, CollisionPoly rhs, ref Vector2 outAxis)
        {
            var axis = lhs.axes_[0];
            var lhsSpan = lhs.spans_[0];
            var rhsSpan = rhs.getSpan(axis);
            var overlap = GetOverlap(lhsSpan, rhsSpan);
            outAxis.x = axis.x;
            outAxis.y = axis.y;

            int j;
            {
                int n = lhs.axes_.Count;
                for (j = 1; j < n; ++j)
                {
                    axis = lhs.axes_[j];
                    lhsSpan = lhs.spans_[j];
                    rhsSpan = rhs.getSpan(axis);
                    var newOverlap = GetOverlap(lhsSpan, rhsSpan);
                    if (newOverlap < overlap)
                    {
                        overlap = newOverlap;
                        outAxis.x = axis.x;
                        outAxis.y = axis.y;
                    }
                }
            }

            {
                int n = rhs.axes_.Count;
                for (j = 0; j < n; ++j)
                {
                    axis = rhs.axes_[j];
                    rhsSpan = rhs.spans_[j];
                    lhsSpan = lhs.getSpan(axis);
                    // GetOverlap gives the same value whichever way round its spans are passed, so
                    // the argument order here does not change the result.
                    var newOverlap = GetOverlap(rhsSpan, lhsSpan);
                    if (newOverlap < overlap)
                    {
                        overlap = newOverlap;
                        outAxis.x = axis.x;
                        outAxis.y = axis.y;
                    }
                }
            }

            return overlap;
        }

        /// <summary>
        /// Starts from the ray's own axis, then keeps any polygon axis with a smaller overlap.
        /// </summary>
        public static float OverlapPolyRay(CollisionPoly lhs, CollisionRay rhs, ref Vector2 outAxis)
        {
            var lhsSpan = lhs.getSpan(rhs.axis_);
            var overlap = GetOverlap(rhs.span_, lhsSpan);
            outAxis.x = rhs.axis_.x;
            outAxis.y = rhs.axis_.y;

            for (int j = 0, n = lhs.axes_.Count; j < n; ++j)
            {
                var axis = lhs.axes_[j];
                var span = lhs.spans_[j];
                var rhsSpan = rhs.getSpan(axis);
                var newOverlap = GetOverlap(span, rhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }

            return overlap;
        }

        /// <summary>
        /// Starts from triangle axis AB, then tries BC and CA, then every polygon axis, keeping the
        /// smallest overlap.
        /// </summary>
        public static float OverlapPolyTriangle(CollisionPoly lhs, CollisionTriangle rhs, ref Vector2 outAxis)
        {
            var lhsSpan = lhs.getSpan(rhs.axisAB_);
            var overlap = GetOverlap(rhs.spanAB_, lhsSpan);
            outAxis.x = rhs.axisAB_.x;
            outAxis.y = rhs.axisAB_.y;

            {
                lhsSpan = lhs.getSpan(rhs.axisBC_);
                var newOverlap = GetOverlap(rhs.spanBC_, lhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisBC_.x;
                    outAxis.y = rhs.axisBC_.y;
                }
            }

            {
                lhsSpan = lhs.getSpan(rhs.axisCA_);
                var newOverlap = GetOverlap(rhs.spanCA_, lhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisCA_.x;
                    outAxis.y = rhs.axisCA_.y;
                }
            }

            for (int j = 0, n = lhs.axes_.Count; j < n; ++j)
            {
                var axis = lhs.axes_[j];
                var span = lhs.spans_[j];
                var rhsSpan = rhs.getSpan(axis);
                var newOverlap = GetOverlap(span, rhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }

            return overlap;
        }

        /// <summary>
        /// Takes the smallest overlap between each polygon span and the point's zero-width
        /// projection. Axis 0 seeds the result, so the polygon needs at least one axis.
        /// </summary>
        public static float OverlapPolyPoint(CollisionPoly lhs, CollisionPoint rhs, ref Vector2 outAxis)
        {
            var axis = lhs.axes_[0];
            var span = lhs.spans_[0];
            SPAN.x = SPAN.y = Vector2Util.Dot(rhs.pos_, axis);
            var overlap = GetOverlap(span, SPAN);
            outAxis.x = axis.x;
            outAxis.y = axis.y;

            for (int n = lhs.axes_.Count, j = 1; j < n; ++j)
            {
                axis = lhs.axes_[j];
                span = lhs.spans_[j];
                SPAN.x = SPAN.y = Vector2Util.Dot(rhs.pos_, axis);
                var newOverlap = GetOverlap(span, SPAN);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }

            return overlap;
        }

        /// <summary>
        /// Compares the overlap on each ray's own axis and returns the smaller. Despite its name,
        /// rhsOverlap is measured on lhs's axis. Because the test is strict, the rhs axis wins on a
        /// tie.
        /// </summary>
        public static float OverlapRayRay(CollisionRay lhs, CollisionRay rhs, ref Vector2 outAxis)
        {
            var rhsSpan = rhs.getSpan(lhs.axis_);
            var rhsOverlap = GetOverlap(lhs.span_, rhsSpan);
            var lhsSpan = lhs.getSpan(rhs.axis_);
            var lhsOverlap = GetOverlap(rhs.span_, lhsSpan);
            if (rhsOverlap < lhsOverlap)
            {
                outAxis.x = lhs.axis_.x;
                outAxis.y = lhs.axis_.y;
                return rhsOverlap;
            }
            outAxis.x = rhs.axis_.x;
            outAxis.y = rhs.axis_.y;
            return lhsOverlap;
        }

        /// <summary>
        /// Starts from the overlap on the ray's axis. outAxis is first written in the AB block,
        /// which picks either AB or the ray's axis, so every path leaves it set.
        /// </summary>
        public static float OverlapRayTriangle(CollisionRay lhs, CollisionTriangle rhs, ref Vector2 outAxis)
        {
            var rhsSpan = rhs.getSpan(lhs.axis_);
            var overlap = GetOverlap(lhs.span_, rhsSpan);

            {
                var lhsSpan = lhs.getSpan(rhs.axisAB_);
                var newOverlap = GetOverlap(rhs.spanAB_, lhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisAB_.x;
                    outAxis.y = rhs.axisAB_.y;
                }
                else
                {
                    outAxis.x = lhs.axis_.x;
                    outAxis.y = lhs.axis_.y;
                }
            }

            {
                var lhsSpan = lhs.getSpan(rhs.axisBC_);
                var newOverlap = GetOverlap(rhs.spanBC_, lhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisBC_.x;
                    outAxis.y = rhs.axisBC_.y;
                }
            }

            {
                var lhsSpan = lhs.getSpan(rhs.axisCA_);
                var newOverlap = GetOverlap(rhs.spanCA_, lhsSpan);
                if (newOverlap < overlap)
                {
                    // The CA block returns straight away instead of updating overlap; the result
                    // equals taking the minimum.
                    outAxis.x = rhs.axisCA_.x;
                    outAxis.y = rhs.axisCA_.y;
                    return newOverlap;
                }
            }

            return overlap;
        }

        /// <summary>
        /// Computes no geometry: the result is always 0, along the ray's axis.
        /// </summary>
        public static float OverlapRayPoint(CollisionRay lhs, CollisionPoint rhs, ref Vector2 outAxis)
        {
            outAxis.x = lhs.axis_.x;
            outAxis.y = lhs.axis_.y;
            return 0;
        }

        /// <summary>
        /// Searches all six axes for the smallest overlap, lhs axes first. As in
        /// OverlapRayTriangle, the second block sets outAxis on both branches and the last block
        /// returns early.
        /// </summary>
        public static float OverlapTriangleTriangle(CollisionTriangle lhs, CollisionTriangle rhs, ref Vector2 outAxis)
        {
            var rhsSpan = rhs.getSpan(lhs.axisAB_);
            var overlap = GetOverlap(lhs.spanAB_, rhsSpan);

            {
                rhsSpan = rhs.getSpan(lhs.axisBC_);
                var newOverlap = GetOverlap(lhs.spanBC_, rhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = lhs.axisBC_.x;
                    outAxis.y = lhs.axisBC_.y;
                }
                else
                {
                    outAxis.x = lhs.axisAB_.x;
                    outAxis.y = lhs.axisAB_.y;
                }
            }

            {
                rhsSpan = rhs.getSpan(lhs.axisCA_);
                var newOverlap = GetOverlap(lhs.spanCA_, rhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = lhs.axisCA_.x;
                    outAxis.y = lhs.axisCA_.y;
                }
            }

            {
                var lhsSpan = lhs.getSpan(rhs.axisAB_);
                var newOverlap = GetOverlap(rhs.spanAB_, lhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisAB_.x;
                    outAxis.y = rhs.axisAB_.y;
                }
            }

            {
                var lhsSpan = lhs.getSpan(rhs.axisBC_);
                var newOverlap = GetOverlap(rhs.spanBC_, lhsSpan);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = rhs.axisBC_.x;
                    outAxis.y = rhs.axisBC_.y;
                }
            }

            {
                var lhsSpan = lhs.getSpan(rhs.axisCA_);
                var newOverlap = GetOverlap(rhs.spanCA_, lhsSpan);
                if (newOverlap < overlap)
                {
                    outAxis.x = rhs.axisCA_.x;
                    outAxis.y = rhs.axisCA_.y;
                    return newOverlap;
                }
            }

            return overlap;
        }

        /// <summary>
        /// Takes the smallest overlap of the point's zero-width projection with the three edge
        /// spans, setting outAxis and returning early in the same way as OverlapRayTriangle.
        /// </summary>
        public static float OverlapTrianglePoint(CollisionTriangle lhs, CollisionPoint rhs, ref Vector2 outAxis)
        {
            SPAN.x = SPAN.y = Vector2Util.Dot(rhs.pos_, lhs.axisAB_);
            var overlap = GetOverlap(lhs.spanAB_, SPAN);

            {
                SPAN.x = SPAN.y = Vector2Util.Dot(rhs.pos_, lhs.axisBC_);
                var newOverlap = GetOverlap(lhs.spanBC_, SPAN);
                if (newOverlap < overlap)
                {
                    overlap = newOverlap;
                    outAxis.x = lhs.axisBC_.x;
                    outAxis.y = lhs.axisBC_.y;
                }
                else
                {
                    outAxis.x = lhs.axisAB_.x;
                    outAxis.y = lhs.axisAB_.y;
                }
            }

            {
                SPAN.x = SPAN.y = Vector2Util.Dot(rhs.pos_, lhs.axisCA_);
                var newOverlap = GetOverlap(lhs.spanCA_, SPAN);
                if (newOverlap < overlap)
                {
                    outAxis.x = lhs.axisCA_.x;
                    outAxis.y = lhs.axisCA_.y;
                    return newOverlap;
                }
            }

            return overlap;
        }

        /// <summary>
        /// Returns 0 with the fixed axis (1, 0) without reading either point.
        /// </summary>
        public static float OverlapPointPoint(CollisionPoint lhs, CollisionPoint rhs, ref Vector2 outAxis)
        {
            outAxis.x = 1.0f;
            outAxis.y = 0.0f;
            return 0.0f;
        }
    }
}
