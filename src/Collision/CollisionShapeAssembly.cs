/*
 * Treats several child shapes as one compound shape. pos_ is the mean of the children's centers,
 * and r_ is the largest distance from that mean to a child's center plus that child's radius. Hit
 * tests prefilter with this bounding circle and succeed if any child hits. Overlap keeps the
 * largest child overlap, while spans and bounds merge all children. Moving, rotating and scaling
 * update every child around the shared center. The constructors clone their input, whereas reset
 * adopts the given shapes and empties the list they came in.
 */
using System;
using System.Collections.Generic;
using Loading;
using UnityEngine;
using Math;
using Util;

namespace Collision {
    
    public class CollisionShapeAssembly : CollisionShape {

        /// <summary>
        /// Children are owned by the assembly and moved, rotated and scaled by it.
        /// </summary>
        protected List<CollisionShape> shapes_ = new();

        private CollisionShapeAssembly() { }
        public CollisionShapeAssembly(params CollisionShape[] shapes) : this(new List<CollisionShape>(shapes)) { }

        /// <summary>
        /// Example: children at (0,0) and (4,0), each with radius 1, give pos_ (2,0) and r_ 2 + 1 =
        /// 3. An empty list divides by a zero count, leaving pos_ NaN. The radius loop reads the
        /// originals, which have the same centers as the clones.
        /// </summary>
        public CollisionShapeAssembly(List<CollisionShape> shapes) {
            pos_.x = 0;
            pos_.y = 0;
            int n = shapes.Count;
            for (int i = 0; i < n; ++i) {
                CollisionShape shape = shapes[i];
                shape = shape.Clone() as CollisionShape;
                shapes_.Add(shape);
                pos_ += shape.pos_;
            }
            pos_ /= n;
            r_ = 0;
            for (int i = 0; i < n; ++i) {
                CollisionShape shape = shapes[i];
                Dist_.x = shape.pos_.x - pos_.x;
                Dist_.y = shape.pos_.y - pos_.y;
                float len = Dist_.magnitude;
                len += shape.r_;
                if (len > r_) {
                    r_ = len;
                }
            }
        }

        /// <summary>
        /// Deep copy: each child is cloned, so the copies share no child objects.
        /// </summary>
        public CollisionShapeAssembly(CollisionShapeAssembly o) : base(o) {
            int n = o.shapes_.Count;
            for (int i = 0; i < n; ++i) {
                CollisionShape shape = o.shapes_[i];
                shapes_.Add(shape.Clone() as CollisionShape);
            }
        }

        /// <summary>
        /// The loaded "Shapes" list goes to reset, so the assembly adopts those instances without
        /// cloning them.
        /// </summary>
        static List<Loadable> GetLoadableParams() {
            List<Loadable> res = new List<Loadable>();
            res.Add(LoadableList.CreateInstance<CollisionShape>("Shapes", null, SetShapes));
            return res;
        }
        static void SetShapes(object target, List<CollisionShape> shapes) {
            (target as CollisionShapeAssembly).reset(shapes);
        }

        public List<CollisionShape> getShapesRef() {
            return ListUtil.Clone(shapes_);
        }
        /// <summary>
        /// Exposes the live list as read-only; callers cannot add or remove children, but they get
        /// the same child objects.
        /// </summary>
        public IReadOnlyList<CollisionShape> getShapes() {
            return shapes_;
        }
        public int getShapeCount() {
            return shapes_.Count;
        }

        /// <summary>
        /// Unlike the constructor, the shapes are added without cloning, and the caller's list is
        /// cleared at the end, so it is empty after the call. The center and bounding radius are
        /// recomputed as in the constructor, and an empty list again leaves pos_ NaN. scale_ and
        /// orientation_ keep their previous values.
        /// </summary>
        public void reset(List<CollisionShape> shapeRefs) {
            shapes_.Clear();
            pos_ = Vector2Util.ZERO;
            foreach (CollisionShape shape in shapeRefs) {
                shapes_.Add(shape);
                pos_ += shape.pos_;
            }

            pos_ /= shapeRefs.Count;
            r_ = 0;
            foreach (CollisionShape shape in shapeRefs) {
                Dist_ = shape.pos_ - pos_;
                float dist = Dist_.magnitude;
                dist += shape.r_;
                if (dist > r_) {
                    r_ = dist;
                }
            }

            shapeRefs.Clear();
        }

        /// <summary>
        /// Static scratch vector shared by every instance and used only inside the constructor and
        /// reset loops.
        /// </summary>
        static Vector2 Dist_;

        /// <summary>
        /// Widens the first child's interval with each later child's minimum and maximum; at least
        /// one child is required, since shapes_[0] is read unconditionally.
        /// </summary>
        internal override Vector2 getSpan(Vector2 axis) {
            Vector2 res = shapes_[0].getSpan(axis);
            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                Vector2 span = shapes_[i].getSpan(axis);
                if (span.x < res.x) {
                    res.x = span.x;
                }
                if (span.y > res.y) {
                    res.y = span.y;
                }
            }
            return res;
        }

        /// <summary>
        /// Only after the assembly's bounding circle passes are children tried, each with its own
        /// full test including its own circle check. The first hit ends the loop.
        /// </summary>
        public override bool collidesWith(CollisionShape o) {
            float rSum = r_ + o.r_;
            float xDiff = pos_.x - o.pos_.x;
            float yDiff = pos_.y - o.pos_.y;
            if (xDiff * xDiff + yDiff * yDiff < rSum * rSum) {
                int n = shapes_.Count;
                for (int i = 0; i < n; ++i) {
                    if (shapes_[i].collidesWith(o)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reached when the other shape dispatches to this assembly; each child restarts dispatch
        /// with collidesWith, so it reaches the routine for its own type.
        /// </summary>
        internal override bool collidesWithCircle(CollisionCircle o) {
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                if (shapes_[i].collidesWith(o)) {
                    return true;
                }
            }
            return false;
        }

        internal override bool collidesWithPoly(CollisionPoly o) {
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                if (shapes_[i].collidesWith(o)) {
                    return true;
                }
            }
            return false;
        }

        internal override bool collidesWithRay(CollisionRay o) {
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                if (shapes_[i].collidesWith(o)) {
                    return true;
                }
            }
            return false;
        }

        internal override bool collidesWithTriangle(CollisionTriangle o) {
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                if (shapes_[i].collidesWith(o)) {
                    return true;
                }
            }
            return false;
        }

        internal override bool collidesWithPoint(CollisionPoint o) {
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                if (shapes_[i].collidesWith(o)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the largest child overlap and its axis. The first child writes its axis straight
        /// into outAxis, and later children use a local axis copied out only when larger. Example:
        /// overlaps 0.2, 0.5 and 0.1 return 0.5 with the second child's axis.
        /// </summary>
        public override float getOverlap(CollisionShape o, ref Vector2 outAxis) {
            float res = shapes_[0].getOverlap(o, ref outAxis);
            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                Vector2 axis = Vector2.zero;
                float overlap = shapes_[i].getOverlap(o, ref axis);
                if (overlap > res) {
                    res = overlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }
            return res;
        }

        /// <summary>
        /// Same maximum selection as getOverlap. The first child goes through its generic
        /// getOverlap, while later children call the circle-specific method directly.
        /// </summary>
        internal override float getOverlapWithCircle(CollisionCircle o, ref Vector2 outAxis) {
            float res = shapes_[0].getOverlap(o, ref outAxis);
            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                Vector2 axis = Vector2.zero;
                float overlap = shapes_[i].getOverlapWithCircle(o, ref axis);
                if (overlap > res) {
                    res = overlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }
            return res;
        }

        internal override float getOverlapWithPoly(CollisionPoly o, ref Vector2 outAxis) {
            float res = shapes_[0].getOverlap(o, ref outAxis);
            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                Vector2 axis = Vector2.zero;
                float overlap = shapes_[i].getOverlapWithPoly(o, ref axis);
                if (overlap > res) {
                    res = overlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }
            return res;
        }

        internal override float getOverlapWithRay(CollisionRay o, ref Vector2 outAxis) {
            float res = shapes_[0].getOverlap(o, ref outAxis);
            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                Vector2 axis = Vector2.zero;
                float overlap = shapes_[i].getOverlapWithRay(o, ref axis);
                if (overlap > res) {
                    res = overlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }
            return res;
        }

        internal override float getOverlapWithTriangle(CollisionTriangle o, ref Vector2 outAxis) {
            float res = shapes_[0].getOverlap(o, ref outAxis);
            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                Vector2 axis = Vector2.zero;
                float overlap = shapes_[i].getOverlapWithTriangle(o, ref axis);
                if (overlap > res) {
                    res = overlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }
            return res;
        }

        internal override float getOverlapWithPoint(CollisionPoint o, ref Vector2 outAxis) {
            float res = shapes_[0].getOverlap(o, ref outAxis);
            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                Vector2 axis = Vector2.zero;
                float overlap = shapes_[i].getOverlapWithPoint(o, ref axis);
                if (overlap > res) {
                    res = overlap;
                    outAxis.x = axis.x;
                    outAxis.y = axis.y;
                }
            }
            return res;
        }

        /// <summary>
        /// Each child is turned about its own center, then its center is rotated about the
        /// assembly's pos_ by the same angle. A child at distance d from pos_ stays at distance d,
        /// so r_ and pos_ need no update.
        /// </summary>
        public override void rotateRad(float angle) {
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                CollisionShape shape = shapes_[i];
                shape.rotateRad(angle);
                Vector2 dist = shape.getPosition() - pos_;
                dist = Vector2Util.RotateRadCopy(dist, angle) + pos_;
                shape.moveTo(dist);
            }
            orientation_ += angle;
        }

        /// <summary>
        /// Children receive the absolute scale, while their offsets from pos_ and r_ grow by the
        /// relative factor. Example: scale_ 1 to 2 moves a child offset (1,0) to (2,0) and r_ 3 to
        /// 6. scale_ must be non-zero.
        /// </summary>
        public override void setScaleUniform(float scale) {
            float factor = scale / scale_;
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                CollisionShape shape = shapes_[i];
                shape.setScaleUniform(scale);
                Vector2 dist = shape.getPosition() - pos_;
                dist *= factor;
                dist += pos_;
                shape.moveTo(dist);
            }
            r_ *= factor;
            scale_ = scale;
        }

        /// <summary>
        /// Union of all child boxes, built by keeping the smallest left and bottom and the largest
        /// right and top.
        /// </summary>
        public override AABBox getBounds() {
            AABBox res = shapes_[0].getBounds();
            float x0 = res.l_;
            float x1 = res.r_;
            float y0 = res.b_;
            float y1 = res.t_;

            int n = shapes_.Count;
            for (int i = 1; i < n; ++i) {
                res = shapes_[i].getBounds();
                if (res.l_ < x0) {
                    x0 = res.l_;
                }
                if (res.r_ > x1) {
                    x1 = res.r_;
                }
                if (res.b_ < y0) {
                    y0 = res.b_;
                }
                if (res.t_ > y1) {
                    y1 = res.t_;
                }
            }

            return new AABBox(x0, x1, y0, y1);
        }

        /// <summary>
        /// Overridden because moveTo below calls move; the base move calls moveTo, which would
        /// recurse. Children and pos_ shift by the same amount, so offsets are kept.
        /// </summary>
        public override void move(Vector2 dist) {
            int n = shapes_.Count;
            for (int i = 0; i < n; ++i) {
                shapes_[i].move(dist);
            }
            pos_ += dist;
        }
        public override void moveTo(Vector2 pos) {
            move(pos - pos_);
        }

        /// <summary>
        /// No moment of inertia is defined for assemblies; callers get NotSupportedException.
        /// </summary>
        public override float computeMomentOfInertia() {
            throw new NotSupportedException();
        }

        public override object Clone() {
            return new CollisionShapeAssembly(this);
        }

        /// <summary>
        /// Outlines are only available per child through getShapes().
        /// </summary>
        public override List<Vector2> getRelativeOutlinePoints() {
            throw new Exception("CollisionShapeAssemblys cannot produce outlines.  " +
                                "Use getShapes() and get outlines for each of it's " +
                                "shapes instead.  Take care that these shapes aren't " +
                                "Assemblies themselves.");
        }
    
    }

}
