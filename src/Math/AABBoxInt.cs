/*
 * Integer counterpart of AABBox: four public int edges with the same corner, containment,
 * clamping, merging, moving, eroding and dilating operations, plus toFloat to return to the float
 * box. Extents and the radius subtract edges as long, and width_ and height_ cap their long
 * difference at Int32.MaxValue, so spans as wide as UNLIMITED's do not wrap. Centers are
 * half-integers for odd sizes, so center-based results are floats, and moveTo rounds its offset to
 * whole units. ToString and FromString use the same bracketed corner layout as AABBox, without a
 * precision option.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Math
{
    /// <summary>
    /// Copied on assignment, so a mutator changes only the variable it is called on.
    /// </summary>
    public struct AABBoxInt
    {
        //------------------------- Static Members -------------------------//
        public static AABBoxInt ZERO
        {
            // Each static box is created anew on every read.
            get { return new AABBoxInt(0, 0, 0, 0); }
        }

        /// <summary>
        /// Inverted on both axes, so merging any box into it yields that box's edges.
        /// </summary>
        public static AABBoxInt UNCOLLIDABLE
        {
            get { return new AABBoxInt(Int32.MaxValue, Int32.MinValue, Int32.MaxValue, Int32.MinValue); }
        }

        /// <summary>
        /// Spans the whole int range. width_ and height_ report Int32.MaxValue for it because the
        /// long difference 4294967295 is capped.
        /// </summary>
        public static AABBoxInt UNLIMITED
        {
            get { return new AABBoxInt(Int32.MinValue, Int32.MaxValue, Int32.MinValue, Int32.MaxValue); }
        }


        //-------------------------- Properties ----------------------------//
        public Vector2 center_        { get { return new Vector2((l_ + r_) * 0.5f, (b_ + t_) * 0.5f); } }
        /// <summary>
        /// Subtracts as long so that a span wider than Int32.MaxValue stays positive before
        /// halving; a box from 0 to 3 has extent 1.5.
        /// </summary>
        public Vector2 extents_       { get { return new Vector2(((long)r_ - l_) * 0.5f, ((long)t_ - b_) * 0.5f); } }
        /// <summary>
        /// Built from width_ and height_, so it keeps their cap at Int32.MaxValue.
        /// </summary>
        public Vector2Int dims_          { get { return new Vector2Int(width_, height_); } }

        public Vector2Int topLeft_       { get { return new Vector2Int(l_, t_); } }
        public Vector2Int topRight_      { get { return new Vector2Int(r_, t_); } }
        public Vector2Int bottomLeft_    { get { return new Vector2Int(l_, b_); } }
        public Vector2Int bottomRight_   { get { return new Vector2Int(r_, b_); } }
        public Vector2 centerLeft_    { get { return new Vector2(l_, (b_ + t_) * 0.5f); } }
        public Vector2 centerRight_   { get { return new Vector2(r_, (b_ + t_) * 0.5f); } }
        public Vector2 topCenter_     { get { return new Vector2((l_ + r_) * 0.5f, t_); } }
        public Vector2 bottomCenter_  { get { return new Vector2((l_ + r_) * 0.5f, b_); } }

        /// <summary>
        /// Takes the difference as long and caps it at Int32.MaxValue before the int cast, so
        /// UNLIMITED gives 2147483647 instead of a wrapped value.
        /// </summary>
        public int width_             { get { return (int)System.Math.Min((long)r_ - l_, Int32.MaxValue); } }
        public int height_            { get { return (int)System.Math.Min((long)t_ - b_, Int32.MaxValue); } }
        public float centerX_         { get { return (l_ + r_) * 0.5f; } }
        public float centerY_         { get { return (t_ + b_) * 0.5f; } }

        //--------------------------- Members ------------------------------//
        public int l_, r_, b_, t_;

        //-------------------------- Constructors --------------------------//
        public AABBoxInt(int left, int right, int bottom, int top)
        {
            // Stores the edges as given; nothing orders them.
            l_ = left;
            r_ = right;
            b_ = bottom;
            t_ = top;
        }

        /// <summary>
        /// Places the bottom-left corner at the origin: (0, width, 0, height).
        /// </summary>
        public AABBoxInt(int width, int height)
        {
            l_ = 0;
            r_ = width;
            b_ = 0;
            t_ = height;
        }

        //------------------------- Operators for components -------------------------//
        public static bool operator ==(AABBoxInt left, AABBoxInt right)
        {
            // Exact integer comparison of all four edges.
            return ((left.l_ == right.l_) && (left.r_ == right.r_) &&
                    (left.b_ == right.b_) && (left.t_ == right.t_));
        }

        public static bool operator !=(AABBoxInt left, AABBoxInt right)
        {
            return ((left.l_ != right.l_) || (left.r_ != right.r_) ||
                    (left.b_ != right.b_) || (left.t_ != right.t_));
        }

        public override bool Equals(object obj)
        {
            // Only a boxed AABBoxInt can compare equal; a float AABBox with the same values
            // cannot.
            if (obj == null || (GetType() != obj.GetType()))
            {
                return false;
            }

            AABBoxInt box = (AABBoxInt)obj;
            return ((box.l_ == l_) && (box.r_ == r_) && (box.b_ == b_) && (box.t_ == t_));
        }

        public override int GetHashCode()
        {
            // Same 17 and 29 combination as AABBox, over the four int edges in equality order.
            int hash = 17;
            hash = hash * 29 + l_.GetHashCode();
            hash = hash * 29 + r_.GetHashCode();
            hash = hash * 29 + b_.GetHashCode();
            hash = hash * 29 + t_.GetHashCode();
            return hash;
        }

        public void reset(int left, int right, int bottom, int top)
        {
            // Assigns the four edges as given, matching the four-int constructor.
            l_ = left;
            r_ = right;
            b_ = bottom;
            t_ = top;
        }

        //---------------------------- Methods ---------------------------//
        public bool containsPos(Vector2 pos)
        {
            // The int edges are promoted to float for each comparison, and a point on an edge
            // returns false.
            return (pos.x > l_ && pos.x < r_) && 
                   (pos.y > b_ && pos.y < t_);
        }

        /** Includes all edges
         */
        public bool containsPosWithEdge(Vector2 pos)
        {
            // On an integer box this counts border grid points, such as (0, 0) for (0, 3, 0, 3).
            return (pos.x >= l_ && pos.x <= r_) &&
                   (pos.y >= b_ && pos.y <= t_);
        }

        /** Includes edges when top and border are equal to left and bottom respectively
         */
        public bool containsPosPartialEdges(Vector2 pos)
        {
            // For the unit box (2, 3, 5, 6), x from 2 up to but not including 3 passes, so
            // neighbouring unit boxes never both claim a point.
            return (pos.x >= l_ && pos.x < r_) &&
                   (pos.y >= b_ && pos.y < t_);
        }

        public float getRadius()
        {
            // Long subtraction keeps the half-sizes from wrapping before the diagonal is taken; a
            // 6 by 8 box gives radius 5.
            float halfWidth = ((long)r_ - l_) * 0.5f;
            float halfHeight = ((long)t_ - b_) * 0.5f;

            return Mathf.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
        }

        public void clampPos(ref Vector2 pos)
        {
            // Same per-axis clamp onto the closed box as AABBox.clampPos, writing the int edges
            // into the float vector.
            if (pos.x < l_) { pos.x = l_; }
            else if (pos.x > r_) { pos.x = r_; }

            if (pos.y < b_) { pos.y = b_; }
            else if (pos.y > t_) { pos.y = t_; }
        }

        public Vector2 clampPosCopy(Vector2 pos)
        {
            // Copy form of clampPos: the clamped copy is returned and the caller's vector stays
            // unchanged.
            if (pos.x < l_) { pos.x = l_; }
            else if (pos.x > r_) { pos.x = r_; }

            if (pos.y < b_) { pos.y = b_; }
            else if (pos.y > t_) { pos.y = t_; }

            return pos;
        }

        public void clampPosInside(ref Vector2 pos)
        {
            // Shrinks the clamp region by 0.99999 about the center, so a clamped point falls just
            // inside the integer edges; a box from 0 to 10 gives limits 0.00005 and 9.99995.
            var curCenter = center_;
            float tinyAdjust = 0.99999f;

            float halfWidth = width_ * tinyAdjust * 0.5f;
            float left = curCenter.x - halfWidth;
            float right;
            if (pos.x < left)
            {
                pos.x = left;
            }
            else
            {
                right = curCenter.x + halfWidth;
                if (pos.x > right)
                {
                    pos.x = right;
                }
            }

            float halfHeight = height_ * tinyAdjust * 0.5f;
            float bottom = curCenter.y - halfHeight;
            if (pos.y < bottom)
            {
                pos.y = bottom;
            }
            else
            {
                float top = curCenter.y + halfHeight;
                if (pos.y > top)
                {
                    pos.y = top;
                }
            }
        }

        public Vector2 clampPosInsideCopy(Vector2 pos)
        {
            // Same inset clamp as clampPosInside, applied to a copy that is returned.
            var curCenter = center_;
            float tinyAdjust = 0.99999f;

            float halfWidth = width_ * tinyAdjust * 0.5f;
            float left = curCenter.x - halfWidth;
            if (pos.x < left)
            {
                pos.x = left;
            }
            else
            {
                float right = curCenter.x + halfWidth;
                if (pos.x > right)
                {
                    pos.x = right;
                }
            }

            float halfHeight = height_ * tinyAdjust * 0.5f;
            float bottom = curCenter.y - halfHeight;
            if (pos.y < bottom)
            {
                pos.y = bottom;
            }
            else
            {
                float top = curCenter.y + halfHeight;
                if (pos.y > top)
                {
                    pos.y = top;
                }
            }

            return pos;
        }

        /** Merges given area with current area to make a larger area that encompasses both
         */
        public void merge(AABBoxInt o)
        {
            // Edges only move outward, so merging a box that is already inside changes nothing.
            if (l_ > o.l_) { l_ = o.l_; }
            if (r_ < o.r_) { r_ = o.r_; }
            if (b_ > o.b_) { b_ = o.b_; }
            if (t_ < o.t_) { t_ = o.t_; }
        }

        /** Moves the area by the given distance, (distx, disty)
         */
        public void move(Vector2Int dist)
        {
            // Adds the offset to both edges of each axis, so width and height are kept.
            l_ += dist.x;
            r_ += dist.x;
            b_ += dist.y;
            t_ += dist.y;
        }

        /** Moves the area to be centered on the given position
         */
        public void moveTo(Vector2Int pos)
        {
            // Shifts by the float gap from the current center to pos, after
            // Vector2Util.RoundToIntCopy turns it into whole units. A box of odd size has a
            // half-integer center, so on that axis it ends at least half a unit from an integer
            // pos.
            Vector2Int difference = Vector2Util.RoundToIntCopy((Vector2)pos - center_);

            l_ += difference.x;
            r_ += difference.x;
            b_ += difference.y;
            t_ += difference.y;
        }

        public void moveTo(Vector2 pos)
        {
            // originalCenter holds the rounded offset that is added to every edge, as in the
            // Vector2Int overload.
            var originalCenter = Vector2Util.RoundToIntCopy(pos - center_);

            l_ += originalCenter.x;
            r_ += originalCenter.x;
            b_ += originalCenter.y;
            t_ += originalCenter.y;
        }

        public Vector2 getPosition()
        {
            // The float center, which is a half-integer on any axis of odd size.
            return center_;
        }

        /// @brief Eroding the area by val reduces the current area by val in each direction 
        /// (top, left, right, bottom), effectively scaling down the AABBox.
        public void erode(int val)
        {
            // A positive val insets every side and narrows each axis by twice val; beyond half the
            // size the box inverts.
            l_ += val;
            r_ -= val;
            b_ += val;
            t_ -= val;
        }

        public void erode(Vector2Int val)
        {
            // val.x insets left and right, and val.y insets bottom and top.
            l_ += val.x;
            r_ -= val.x;
            b_ += val.y;
            t_ -= val.y;
        }

        public void erode(AABBoxInt padding)
        {
            // Each padding edge insets its matching side, with positive values moving that side
            // inward.
            l_ += padding.l_;
            r_ -= padding.r_;
            b_ += padding.b_;
            t_ -= padding.t_;
        }

        /// @brief Dialating the area by val increases the current area by val in each direction 
        /// (top, left, right, bottom), effectively scaling up the AABBox.
        public void dialate(int val)
        {
            // A negative val insets the sides instead, as erode would with the positive value.
            l_ -= val;
            r_ += val;
            b_ -= val;
            t_ += val;
        }

        public void dialate(Vector2Int val)
        {
            // val.x widens left and right, and val.y widens bottom and top.
            l_ -= val.x;
            r_ += val.x;
            b_ -= val.y;
            t_ += val.y;
        }

        public void dialate(AABBoxInt padding)
        {
            // Each padding edge is an outward margin for its matching side.
            l_ -= padding.l_;
            r_ += padding.r_;
            b_ -= padding.b_;
            t_ += padding.t_;
        }

        public AABBox toFloat()
        {
            // Converts each edge to float; integers beyond 16777216 in magnitude may round to the
            // nearest representable float.
            return new AABBox((float)l_, (float)r_, (float)b_, (float)t_);
        }

        //------------------------------ Cloning ---------------------------//
        public object Clone()
        {
            // Returns a boxed copy of the four int fields as object.
            return (AABBoxInt)MemberwiseClone();
        }

        //------------------------------ To string methods ---------------------------//
        public override string ToString()
        {
            // Writes the bottom-left corner first and then the top-right, in the layout FromString
            // reads.
            return "[(" + l_.ToString() + ", " + b_.ToString() + ") - (" +
                r_.ToString() + ", " + t_.ToString() + ")]";
        }

        //---------------------------- From string methods ---------------------------//
        public static AABBoxInt FromString(string data)
        {
            // Splits on ' - ', strips the outer brackets and passes (l, b) and (r, t) to
            // Vector2IntUtil.FromString, so the first corner gives left and bottom and the second
            // gives right and top. Text without the separator throws IndexOutOfRangeException at
            // vertsStr[1].
            var vertsStr = Regex.Split(data, " - ");
            string firstVertStr = vertsStr[0];
            string secondVertStr = vertsStr[1];
            firstVertStr = firstVertStr.Substring(1);
            secondVertStr = secondVertStr.Substring(0, secondVertStr.Length - 1);
            Vector2Int firstVert = Vector2IntUtil.FromString(firstVertStr);
            Vector2Int secondVert = Vector2IntUtil.FromString(secondVertStr);
            return new AABBoxInt(firstVert.x, secondVert.x, firstVert.y, secondVert.y);
        }

        public static AABBoxInt Parse(string data)
        {
            // Alias for FromString.
            return AABBoxInt.FromString(data);
        }
    }
}
