/*
 * Represents an axis-aligned 2D rectangle as four public float edges (left, right, bottom, top),
 * with derived corners, center, size and extents, and with overlap and containment tests, point
 * clamping, growing, shrinking, moving, scaling and snapping. Most mutators edit the fields
 * directly. The center, extents, width and height setters rebuild edges around the current center,
 * so the order of setter calls decides the final box. Nothing keeps l_ <= r_ or b_ <= t_ except
 * CreateAABBox, which orders two corners. ToString writes the bottom-left then the top-right
 * corner, FromString reads that layout back, and toInt converts to AABBoxInt.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Math
{
    /// <summary>
    /// A mutable value type, so assigning or passing a box copies its four edges, and a mutator
    /// called on a copy leaves the source unchanged.
    /// </summary>
    public struct AABBox : IArea, ICloneable, IMoveable
    {
        //------------------------- Static Members -------------------------//
        public static AABBox ZERO
        {
            // Each static box is built fresh on every read, so mutating the returned value never
            // alters later reads.
            get { return new AABBox(0.0f, 0.0f, 0.0f, 0.0f); }
        }

        /// <summary>
        /// Left lies above right and bottom above top, so collidesWith returns false whether this
        /// box is the receiver or the argument. Merging a finite box or point into it yields
        /// exactly that box or point, which makes it a starting value for accumulating bounds.
        /// </summary>
        public static AABBox UNCOLLIDABLE
        {
            get { return new AABBox(Single.MaxValue, Single.MinValue, Single.MaxValue, Single.MinValue); }
        }

        /// <summary>
        /// Spans the full float range on both axes, so contains and containsPos accept anything
        /// strictly inside those limits.
        /// </summary>
        public static AABBox UNLIMITED
        {
            get { return new AABBox(Single.MinValue, Single.MaxValue, Single.MinValue, Single.MaxValue); }
        }


        //-------------------------- Properties ----------------------------//
        public Vector2 center_
        {
            // Midpoint of each axis; edges (0, 4, 0, 2) give (2, 1).
            get { return new Vector2((l_ + r_) * 0.5f, (b_ + t_) * 0.5f); }
            // Shifts all four edges by the same offset and keeps the size. Moving (0, 4, 0, 2) to
            // center (5, 5) gives xDiff -3 and yDiff -4, so the edges become (3, 7, 4, 6).
            set
            {
                float xDiff = (l_ + r_) * 0.5f - value.x;
                float yDiff = (b_ + t_) * 0.5f - value.y;

                l_ -= xDiff;
                r_ -= xDiff;
                b_ -= yDiff;
                t_ -= yDiff;
            }
        }

        /// <summary>
        /// The setter reads the current center before overwriting any edge, then places the edges
        /// half the value on each side of it, so the center stays fixed while the size changes.
        /// </summary>
        public Vector2 extents_
        {
            get { return new Vector2(width_ * 0.5f, height_ * 0.5f); }
            set
            {
                Vector2 curCenter = center_;

                l_ = curCenter.x - value.x;
                r_ = curCenter.x + value.x;
                b_ = curCenter.y - value.y;
                t_ = curCenter.y + value.y;
            }
        }

        /// <summary>
        /// The setter assigns width_ and then height_, and each keeps the center on its own axis.
        /// </summary>
        public Vector2 dims_
        {
            get { return new Vector2(width_, height_); }
            set
            {
                width_ = value.x;
                height_ = value.y;
            }
        }

        public Vector2 topLeft_       { get { return new Vector2(l_, t_); } }
        public Vector2 topRight_      { get { return new Vector2(r_, t_); } }
        public Vector2 bottomLeft_    { get { return new Vector2(l_, b_); } }
        public Vector2 bottomRight_   { get { return new Vector2(r_, b_); } }
        public Vector2 centerLeft_    { get { return new Vector2(l_, (b_ + t_) * 0.5f); } }
        public Vector2 centerRight_   { get { return new Vector2(r_, (b_ + t_) * 0.5f); } }
        public Vector2 topCenter_     { get { return new Vector2((l_ + r_) * 0.5f, t_); } }
        public Vector2 bottomCenter_  { get { return new Vector2((l_ + r_) * 0.5f, b_); } }
        public float centerX_         { get { return (l_ + r_) * 0.5f; } }
        public float centerY_         { get { return (t_ + b_) * 0.5f; } }

        /// <summary>
        /// The getter is negative when l_ exceeds r_. The setter keeps the horizontal center and
        /// puts half the value on each side, so width 6 around center 2 gives edges -1 and 5; a
        /// negative value swaps which edge is larger.
        /// </summary>
        public float width_
        {
            get { return r_ - l_; }
            set
            {
                float extent = value * 0.5f;
                float center = (l_ + r_) * 0.5f;

                l_ = center - extent;
                r_ = center + extent;
            }
        }

        /// <summary>
        /// Same rules as width_ on the vertical axis: bottom and top go half the value below and
        /// above the kept vertical center.
        /// </summary>
        public float height_
        {
            get { return t_ - b_; }
            set
            {
                float extent = value * 0.5f;
                float center = (b_ + t_) * 0.5f;

                b_ = center - extent;
                t_ = center + extent;
            }
        }

        //--------------------------- Members ------------------------------//
        public float l_, r_, b_, t_;

        //-------------------------- Constructors --------------------------//
        public AABBox(float left, float right, float bottom, float top)
        {
            // Stores the edges as given without reordering; use CreateAABBox when the corners may
            // come in either order.
            l_ = left;
            r_ = right;
            b_ = bottom;
            t_ = top;
        }

        /// <summary>
        /// With centeredOnZero the box spans minus to plus half of each size, so width 4 and height
        /// 2 give (-2, 2, -1, 1). Otherwise the bottom-left corner sits on the origin and the box
        /// spans (0, width, 0, height).
        /// </summary>
        public AABBox(float width, float height, bool centeredOnZero)
        {
            if (centeredOnZero)
            {
                width *= 0.5f;
                height *= 0.5f;

                l_ = -width;
                r_ = width;
                b_ = -height;
                t_ = height;
            }
            else
            {
                l_ = 0.0f;
                r_ = width;
                b_ = 0.0f;
                t_ = height;
            }
        }

        /// <summary>
        /// Anchors the bottom-left corner at the origin by passing false to the three-argument
        /// constructor.
        /// </summary>
        public AABBox(float width, float height)
            : this(width, height, false) 
        {

        }

        /// <summary>
        /// extents are half-sizes, so center (2, 1) with extents (2, 1) gives edges (0, 4, 0, 2).
        /// </summary>
        public AABBox(Vector2 center, Vector2 extents)
        {
            l_ = center.x - extents.x;
            r_ = center.x + extents.x;
            b_ = center.y - extents.y;
            t_ = center.y + extents.y;
        }

        /// <summary>
        /// xMin and xMax become left and right, and yMin and yMax become bottom and top.
        /// </summary>
        public AABBox(Rect rect)
            : this(rect.xMin, rect.xMax, rect.yMin, rect.yMax)
        {
        }

        /// <summary>
        /// The Vector3 center and extents convert implicitly to Vector2, so z is dropped and only
        /// the x-y footprint remains.
        /// </summary>
        public AABBox(Bounds bounds)
            : this(bounds.center, bounds.extents)
        {
        }

        public static AABBox CreateIntAABBox(float left, float right, float bottom, float top)
        {
            // Each edge is rounded on its own, so it moves by at most half a unit and each size
            // can change by up to one unit.
            return new AABBox(Mathf.Round(left), Mathf.Round(right),
                    Mathf.Round(bottom), Mathf.Round(top));
        }

        public static AABBox CreateAABBox(Vector2 vert1, Vector2 vert2)
        {
            // Starts from a zero box and overwrites all four edges, putting the smaller coordinate
            // of each axis in l_ or b_. Corners (3, 1) and (1, 4) give (1, 3, 1, 4). Equal
            // coordinates take the else branch, which stores the same value on both sides.
            AABBox tmpBox = new AABBox();
            if (vert1.x < vert2.x)
            {
                tmpBox.l_ = vert1.x;
                tmpBox.r_ = vert2.x;
            }
            else
            {
                tmpBox.l_ = vert2.x;
                tmpBox.r_ = vert1.x;
            }

            if (vert1.y < vert2.y)
            {
                tmpBox.b_ = vert1.y;
                tmpBox.t_ = vert2.y;
            }
            else
            {
                tmpBox.b_ = vert2.y;
                tmpBox.t_ = vert1.y;
            }
            return tmpBox;
        }

        public static implicit operator Rect(AABBox aabb)
        {
            // Rect takes a position plus a size, so l_ and b_ become x and y; because the
            // conversion is implicit, a box can be passed wherever a Rect is expected.
            return new Rect(aabb.l_, aabb.b_, aabb.width_, aabb.height_);
        }

        public static bool operator ==(AABBox left, AABBox right)
        {
            // Uses exact float equality, so boxes that differ only by rounding error are unequal,
            // and a NaN edge makes a box unequal even to itself.
            return ((left.l_ == right.l_) && (left.r_ == right.r_) &&
                    (left.b_ == right.b_) && (left.t_ == right.t_));
        }

        public static bool operator !=(AABBox left, AABBox right)
        {
            // The exact negation of ==, so any pair of boxes is either equal or unequal under the
            // two operators.
            return ((left.l_ != right.l_) || (left.r_ != right.r_) ||
                    (left.b_ != right.b_) || (left.t_ != right.t_));
        }

        public override bool Equals(object obj)
        {
            // Anything that is not a boxed AABBox is unequal, including an AABBoxInt with the same
            // numbers.
            if (obj == null || (GetType() != obj.GetType()))
            {
                return false;
            }

            AABBox box = (AABBox)obj;
            return ((box.l_ == l_) && (box.r_ == r_) && (box.b_ == b_) && (box.t_ == t_));
        }

        public override int GetHashCode()
        {
            // Folds the four edge hashes together with seed 17 and multiplier 29, in the same l_,
            // r_, b_, t_ order that equality uses.
            int hash = 17;
            hash = hash * 29 + l_.GetHashCode();
            hash = hash * 29 + r_.GetHashCode();
            hash = hash * 29 + b_.GetHashCode();
            hash = hash * 29 + t_.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Same assignments as the four-float constructor, for reusing an existing box.
        /// </summary>
        public void reset(float left, float right, float bottom, float top)
        {
            l_ = left;
            r_ = right;
            b_ = bottom;
            t_ = top;
        }

        public void reset(Vector2 center, Vector2 extents)
        {
            // Same as the center-and-extents constructor: extents are half-sizes.
            l_ = center.x - extents.x;
            r_ = center.x + extents.x;
            b_ = center.y - extents.y;
            t_ = center.y + extents.y;
        }

        //-------------------------- Methods -------------------------------//
        public bool collidesWith(AABBox o)
        {
            // Strict comparisons mean that boxes which only share an edge do not collide. For x
            // ranges 0..1 and 1..2, r_ > o.l_ fails because 1 > 1 is false.
            return ((l_ < o.r_) && (r_ > o.l_) &&
                    (b_ < o.t_) && (t_ > o.b_));
        }

        public bool contains(AABBox o)
        {
            // Every edge of o must lie strictly inside, so a box never contains itself or any box
            // that shares one of its edges.
            return (l_ < o.l_ && r_ > o.r_) && (b_ < o.b_ && t_ > o.t_);
        }

        public bool containsPos(Vector2 pos)
        {
            // Open interior test: a point exactly on an edge or a corner returns false.
            return (pos.x > l_ && pos.x < r_) && 
                   (pos.y > b_ && pos.y < t_);
        }

        /** Includes all edges
         */
        public bool containsPosWithEdge(Vector2 pos)
        {
            // Corners count as inside, but for an inverted box, where l_ exceeds r_, no point
            // passes.
            return (pos.x >= l_ && pos.x <= r_) &&
                   (pos.y >= b_ && pos.y <= t_);
        }

        /** Includes edges when top and border are equal to left and bottom respectively
         */
        public bool containsPosPartialEdges(Vector2 pos)
        {
            // Half-open on each axis. When boxes tile a plane, a point on a shared edge belongs
            // only to the box to its right or above it: for x edges 0..1 and 1..2, x = 1 falls
            // only in the second box.
            return (pos.x >= l_ && pos.x < r_) &&
                   (pos.y >= b_ && pos.y < t_);
        }

        public float getRadius()
        {
            // Half the diagonal, which is the distance from the center to any corner. A 6 by 8 box
            // gives halves 3 and 4 and radius 5.
            float halfWidth = (r_ - l_) * 0.5f;
            float halfHeight = (t_ - b_) * 0.5f;

            return Mathf.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
        }

        public void clampPos(ref Vector2 pos)
        {
            // Clamps each axis on its own onto the closed box, so an outside point ends on an edge
            // or a corner. The left and bottom checks run first, which decides the result for an
            // inverted box.
            if (pos.x < l_) { pos.x = l_; }
            else if (pos.x > r_) { pos.x = r_; }

            if (pos.y < b_) { pos.y = b_; }
            else if (pos.y > t_) { pos.y = t_; }
        }

        public Vector2 clampPosCopy(Vector2 pos)
        {
            // Same clamp as clampPos, applied to the by-value copy of pos and returned, so the
            // caller's vector is untouched.
            if (pos.x < l_) { pos.x = l_; }
            else if (pos.x > r_) { pos.x = r_; }

            if (pos.y < b_) { pos.y = b_; }
            else if (pos.y > t_) { pos.y = t_; }

            return pos;
        }

        public void clampPosInside(ref Vector2 pos)
        {
            // Clamps to a box shrunk by the factor 0.99999 about the center. A clamped point then
            // lands just inside the edges, where containsPos accepts it, rather than on them: a
            // box from 0 to 10 gives limits 0.00005 and 9.99995.
            var curCenter = center_;
            float tinyAdjust = 0.99999f;

            float halfWidth = width_ * tinyAdjust * 0.5f;
            float left = curCenter.x - halfWidth;
            float right;
            // right is computed only when the point is not already left of the box, because a
            // point cannot be outside on both sides.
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
            // Same shrunken-box clamp as clampPosInside, applied to the copy of pos and returned.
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
        public void merge(AABBox o)
        {
            // Each edge only moves outward, so merging a box that already lies inside this one
            // changes nothing.
            if (l_ > o.l_) { l_ = o.l_; }
            if (r_ < o.r_) { r_ = o.r_;}
            if (b_ > o.b_) { b_ = o.b_; }
            if (t_ < o.t_) { t_ = o.t_; }
        }

        public void merge(Vector2 o)
        {
            // Grows just enough to reach the point, which may end up on an edge:
            // containsPosWithEdge counts it there, but containsPos does not.
            if (l_ > o.x) { l_ = o.x; }
            if (r_ < o.x) { r_ = o.x; }
            if (b_ > o.y) { b_ = o.y; }
            if (t_ < o.y) { t_ = o.y; }
        }

        public void mergeExtents(Vector2 extents)
        {
            // Only widens, never narrows, and resizes through width_ and height_, so the center
            // stays put; width 2 with extents.x 3 becomes width 6.
            if (width_ < extents.x * 2.0f)
            {
                width_ = extents.x * 2.0f;
            }
            if (height_ < extents.y * 2.0f)
            {
                height_ = extents.y * 2.0f;
            }
        }

        /** Moves the area by the given distance, (distx, disty)
         */
        public void move(Vector2 dist)
        {
            // Adds the same offset to both edges of an axis, so the size is kept apart from float
            // rounding.
            l_ += dist.x;
            r_ += dist.x;
            b_ += dist.y;
            t_ += dist.y;
        }

        /** Moves the area to be centered on the given position
         */
        public void moveTo(Vector2 pos)
        {
            // Same shift as the center_ setter: every edge moves by the gap between the old center
            // and pos.
            var originalCenter = center_;
            float xDiff = originalCenter.x - pos.x;
            float yDiff = originalCenter.y - pos.y;

            l_ -= xDiff;
            r_ -= xDiff;
            b_ -= yDiff;
            t_ -= yDiff;
        }

        public Vector2 getPosition()
        {
            // The center is the position that moveTo places.
            return center_;
        }

        /// @brief Eroding the area by val reduces the current area by val in each direction 
        /// (top, left, right, bottom), effectively scaling down the AABBox.
        public void erode(float val)
        {
            // Each axis narrows by twice val. Once val exceeds half the size the box inverts:
            // width 4 eroded by 3 leaves l_ at 3 and r_ at 1.
            l_ += val;
            r_ -= val;
            b_ += val;
            t_ -= val;
        }

        public void erode(Vector2 val)
        {
            // val.x trims left and right, and val.y trims bottom and top.
            l_ += val.x;
            r_ -= val.x;
            b_ += val.y;
            t_ -= val.y;
        }

        public void erode(AABBox padding)
        {
            // Each padding edge is an inset for its matching side, with positive values pulling
            // that side inward, so padding (1, 2, 0, 0) moves l_ right by 1 and r_ left by 2.
            l_ += padding.l_;
            r_ -= padding.r_;
            b_ += padding.b_;
            t_ -= padding.t_;
        }

        /// @brief Dialating the area by val increases the current area by val in each direction 
        /// (top, left, right, bottom), effectively scaling up the AABBox.
        public void dialate(float val)
        {
            // A negative val insets the sides instead, just as erode would with the positive
            // value.
            l_ -= val;
            r_ += val;
            b_ -= val;
            t_ += val;
        }

        public void dialate(Vector2 val)
        {
            // val.x widens left and right, and val.y widens bottom and top.
            l_ -= val.x;
            r_ += val.x;
            b_ -= val.y;
            t_ += val.y;
        }

        public void dialate(AABBox padding)
        {
            // Each padding edge is an outward margin for its matching side, so padding (1, 2, 0,
            // 0) moves l_ left by 1 and r_ right by 2.
            l_ -= padding.l_;
            r_ += padding.r_;
            b_ -= padding.b_;
            t_ += padding.t_;
        }

        public void scale(float ratio)
        {
            // Shifts a copy so the center sits at the origin, multiplies every edge, shifts back
            // and writes the result into this box. (0, 4, 0, 2) with ratio 2 becomes (-2, 6, -1,
            // 3). A negative ratio leaves l_ above r_.
            var curCenter = center_;
            AABBox newBox = this;

            newBox.l_ -= curCenter.x;
            newBox.r_ -= curCenter.x;
            newBox.b_ -= curCenter.y;
            newBox.t_ -= curCenter.y;

            newBox.l_ *= ratio;
            newBox.r_ *= ratio;
            newBox.b_ *= ratio;
            newBox.t_ *= ratio;

            newBox.l_ += curCenter.x;
            newBox.r_ += curCenter.x;
            newBox.b_ += curCenter.y;
            newBox.t_ += curCenter.y;

            l_ = newBox.l_;
            r_ = newBox.r_;
            b_ = newBox.b_;
            t_ = newBox.t_;
        }

        public void scale(float ratio, bool centered)
        {
            // With centered true this matches scale(float). With false each edge is multiplied
            // directly about the world origin, so the box moves as well as resizes: x edges 2..4
            // with ratio 2 become 4..8.
            if (centered)
            {
                var curCenter = center_;
                AABBox newBox = this;

                newBox.l_ -= curCenter.x;
                newBox.r_ -= curCenter.x;
                newBox.b_ -= curCenter.y;
                newBox.t_ -= curCenter.y;

                newBox.l_ *= ratio;
                newBox.r_ *= ratio;
                newBox.b_ *= ratio;
                newBox.t_ *= ratio;

                newBox.l_ += curCenter.x;
                newBox.r_ += curCenter.x;
                newBox.b_ += curCenter.y;
                newBox.t_ += curCenter.y;

                l_ = newBox.l_;
                r_ = newBox.r_;
                b_ = newBox.b_;
                t_ = newBox.t_;
            }
            else
            {
                l_ *= ratio;
                r_ *= ratio;
                b_ *= ratio;
                t_ *= ratio;
            }
        }

        /** Doesn't take center location into account
         */
        public void scaleFromOrigin(float ratio)
        {
            // Ratio 0.5 turns y edges 4..6 into 2..3, which halves the height and also moves the
            // box toward the origin.
            l_ *= ratio;
            r_ *= ratio;
            b_ *= ratio;
            t_ *= ratio;
        }

        public void scale(float ratioX, float ratioY)
        {
            // Same center-preserving scale as scale(float), with ratioX applied to left and right
            // and ratioY applied to bottom and top.
            var curCenter = center_;
            AABBox newBox = this;

            newBox.l_ -= curCenter.x;
            newBox.r_ -= curCenter.x;
            newBox.b_ -= curCenter.y;
            newBox.t_ -= curCenter.y;

            newBox.l_ *= ratioX;
            newBox.r_ *= ratioX;
            newBox.b_ *= ratioY;
            newBox.t_ *= ratioY;

            newBox.l_ += curCenter.x;
            newBox.r_ += curCenter.x;
            newBox.b_ += curCenter.y;
            newBox.t_ += curCenter.y;

            l_ = newBox.l_;
            r_ = newBox.r_;
            b_ = newBox.b_;
            t_ = newBox.t_;
        }

        public void scale(Vector2 scale)
        {
            // scale.x is applied to the horizontal edges and scale.y to the vertical ones, about
            // the current center.
            var curCenter = center_;
            AABBox newBox = this;

            newBox.l_ -= curCenter.x;
            newBox.r_ -= curCenter.x;
            newBox.b_ -= curCenter.y;
            newBox.t_ -= curCenter.y;

            newBox.l_ *= scale.x;
            newBox.r_ *= scale.x;
            newBox.b_ *= scale.y;
            newBox.t_ *= scale.y;

            newBox.l_ += curCenter.x;
            newBox.r_ += curCenter.x;
            newBox.b_ += curCenter.y;
            newBox.t_ += curCenter.y;

            l_ = newBox.l_;
            r_ = newBox.r_;
            b_ = newBox.b_;
            t_ = newBox.t_;
        }

        public void floor()
        {
            // Each edge is floored on its own, so the size can change: x edges 0.2..2.7 become
            // 0..2, shrinking the width from 2.5 to 2.
            l_ = Mathf.Floor(l_);
            r_ = Mathf.Floor(r_);
            t_ = Mathf.Floor(t_);
            b_ = Mathf.Floor(b_);
        }

        public void ceil()
        {
            // Each edge moves up or right by less than one unit, independently of the others.
            l_ = Mathf.Ceil(l_);
            r_ = Mathf.Ceil(r_);
            t_ = Mathf.Ceil(t_);
            b_ = Mathf.Ceil(b_);
        }

        public void round()
        {
            // Each edge is rounded to the nearest integer independently, so the size may change by
            // up to one unit per axis.
            l_ = Mathf.Round(l_);
            r_ = Mathf.Round(r_);
            t_ = Mathf.Round(t_);
            b_ = Mathf.Round(b_);
        }

        public AABBoxInt toInt()
        {
            // Sends the left and bottom edges through MathUtil.FloorToInt and the right and top
            // edges through MathUtil.CeilToInt, then builds the AABBoxInt in l, r, b, t order.
            return new AABBoxInt(MathUtil.FloorToInt(l_), MathUtil.CeilToInt(r_),
                    MathUtil.FloorToInt(b_), MathUtil.CeilToInt(t_));
        }

        //------------------------------ Cloning ---------------------------//
        public object Clone()
        {
            // MemberwiseClone copies the four value fields; the result is returned boxed as
            // object, so callers cast it back to AABBox.
            return (AABBox)MemberwiseClone();
        }

        //------------------------------ To string methods ---------------------------//
        public override string ToString()
        {
            // A negative precision selects the default float formatting.
            return ToString(-1);
        }

        public string ToString(int precision)
        {
            // Zero or more uses the fixed-point format F followed by the count, so precision 2
            // prints (0, 4, 0, 2) as [(0.00, 0.00) - (4.00, 2.00)]. Either way the bottom-left
            // corner comes first.
            if (precision < 0)
            {
                return "[(" + l_.ToString() + ", " + b_.ToString() + ") - (" +
                    r_.ToString() + ", " + t_.ToString() + ")]";
            }
            else
            {
                string precisionString = "F" + precision.ToString();
                return "[(" + l_.ToString(precisionString) + ", " + b_.ToString(precisionString) + ") - (" +
                    r_.ToString(precisionString) + ", " + t_.ToString(precisionString) + ")]";
            }
        }

        //---------------------------- From string methods ---------------------------//
        public static AABBox FromString(string data)
        {
            // Reads the ToString layout: splits on ' - ', drops the leading bracket of the first
            // part and the trailing bracket of the second, and passes (l, b) and (r, t) to
            // Vector2Util.FromString. Text without the separator throws IndexOutOfRangeException
            // at vertsStr[1].
            var vertsStr = Regex.Split(data, " - ");
            string firstVertStr = vertsStr[0];
            string secondVertStr = vertsStr[1];
            firstVertStr = firstVertStr.Substring(1);
            secondVertStr = secondVertStr.Substring(0, secondVertStr.Length - 1);
            Vector2 firstVert = Vector2Util.FromString(firstVertStr);
            Vector2 secondVert = Vector2Util.FromString(secondVertStr);
            // The first corner supplies left and bottom and the second supplies right and top,
            // with no reordering.
            return new AABBox(firstVert.x, secondVert.x, firstVert.y, secondVert.y);
        }

        public static AABBox Parse(string data)
        {
            // Alias for FromString.
            return AABBox.FromString(data);
        }
    }
}
