namespace Collision {

    using UnityEngine;
    using System.Collections.Generic;

	/**
	 * A convex polygon represented as a list of points.
	 */
	public class CollisionPoly : CollisionShape {

		public static readonly CollisionPoly UNLIMITED = new CollisionPoly(float.MinValue, float.MaxValue,
                                                                           float.MinValue, float.MaxValue);

		private Vector2 pivot_;
		
		/** The points defining the polygon vertices, relative to this polygon's position. **/
		internal List<Vector2> points_ = new List<Vector2>();
		
		/** The face normal at the i-th vertex of the polygon. **/
		internal List<Vector2> axes_ = new List<Vector2>();
		
		/** The projection of the points on the respective axis of the list. **/
		internal List<Vector2> projs_ = new List<Vector2>();
		
		/** The minimum and maximum values of the projections for spans. **/
		internal List<Vector2> spans_ = new List<Vector2>();
		

		private CollisionPoly():
		base(Math.Vector2Util.ZERO, 0.0f) {}

		public CollisionPoly(params UnityEngine.Vector2[] points) :
		this(points as System.Collections.Generic.IReadOnlyList<UnityEngine.Vector2>) {}

        /**
	     * The complete constructor requires only the points to be supplied.
	     */
        public CollisionPoly(System.Collections.Generic.IReadOnlyList<UnityEngine.Vector2> points) {
			// Currently hardcoded to assume mass center is also a pivot and center of rotation
			orientation_ = 0.0f;
			pos_ = Math.PolygonUtil.ComputeCentroid(points);
			pivot_ = pos_;

			r_ = 0.0f;
			float d = 0.0f;
			
			int numPts = points.Count;
			
			// Normal vars
			Vector2 edge;
			
			// Last point acts as previous point for loop below
			Vector2 pt = points[numPts-1];
			
			
			// Set up points, faces, normals
			for (int i = 0; i < numPts; ++i) {
				Vector2 prevPt = pt;
				pt = points[i];
				
				// Pseudo-position is centered around pivot (i.e. average of orthogonal dims along the boundaries)
				// This means rotating about pivot will require no repositioning because
				// it is at the 0,0 coordinate
				
				// Calculate point
				points_.Add(prevPt - pos_);
				
				// Update radius if point out is outside of it
				d = points_[i].sqrMagnitude;
				
				if (r_ < d) {
					r_ = d;
				}
				
				// Calculate the edge (in CCW order)
				edge = pt - prevPt;
				
				// Perpendicular calc
				edge = Math.Vector2Util.PerpCopy(edge);
				
				// Normalize
				edge.Normalize();
				
				axes_.Add(edge);
				
				spans_.Add(default(Vector2));
			}
			
			// r_ is currently |x|^2, sqrt to make it |x|
			r_ = Mathf.Sqrt(r_);
			
			computeProjections();
			computeSpans();
		}

        /**
         * Constructor for CollisionPoly that takes a rectangle width and height
         * and creates a rectangle with the specified center.
         * By default, pivotOnCenter is on. This means the points generated are 
         * corner points and the pivot on which they rotate and scale is on the
         * center of the rectangle.
         * 
         * \param pos : the center of the polygon
         * \param extents : the extents of the polygon (i.e. size / 2).
         */      
        public CollisionPoly(Vector2 pos, Vector2 extents) :
		this(pos, extents, true) {}
		
		public CollisionPoly(Vector2 pos, Vector2 extents, bool pivotOnCenter):
		base() {
			pos_ = pos;
			r_ = extents.magnitude;
			if (pivotOnCenter) {
				pivot_.x = 0;
				pivot_.y = 0;
			}
			else {
				pivot_.x = pos_.x;
				pivot_.y = pos_.y;
			}
			points_.Add(new Vector2(+extents.x, +extents.y));
			points_.Add(new Vector2(+extents.x, -extents.y));
			points_.Add(new Vector2(-extents.x, -extents.y));
			points_.Add(new Vector2(-extents.x, +extents.y));
			axes_.Add(Math.Vector2Util.UNIT_X);
			axes_.Add(Math.Vector2Util.UNIT_Y);
			projs_.Add(new Vector2(-extents.x, +extents.x));
			projs_.Add(new Vector2(-extents.y, +extents.y));
			spans_.Add(default(Vector2));
			spans_.Add(default(Vector2));
			computeSpans();
		}

        /**
         * Constructor for CollisionPoly that takes left, right, top and bottom
         * values to create an axis aligned bounding box. Essentially just
         * calls the center and extents constructor with a center of
         * (left+right/2, bottom+top/2) and corresponding extents.
         * Also allows a choice for where to put the pivot.
         * 
         * \param pivotOnCenter : true if pivot is on center, false if it is on 0,0
         * 
         */
        public CollisionPoly(float left, float right, float top, float bottom) :
        this(left, right, top, bottom, true) {}

		public CollisionPoly(float left, float right, float top, float bottom, bool pivotOnCenter) :
		this(new Vector2((left + right) * 0.5f, (top + bottom) * 0.5f), new Vector2((right - left) * 0.5f, (bottom - top) * 0.5f), pivotOnCenter) {}
		
		public CollisionPoly(Rect aabb) :
		this(aabb.xMin, aabb.xMax, aabb.yMin, aabb.yMax) {}

		public CollisionPoly(Math.AABBox aabb) :
		this(aabb.l_, aabb.r_, aabb.b_, aabb.t_) {}

		public CollisionPoly(Math.AABBoxInt aabb) :
		this(aabb.l_, aabb.r_, aabb.b_, aabb.t_) {}

		public CollisionPoly(CollisionPoly o) :
		base(o) {
			pivot_ = o.pivot_;
			points_.AddRange(o.points_);
			axes_.AddRange(o.axes_);
			projs_.AddRange(o.projs_);
			spans_.AddRange(o.spans_);
		}
		

		private static List<Loading.Loadable> GetLoadableParams() {
			List<Loading.Loadable> _params = new List<Loading.Loadable>();

			_params.Add(Loading.LoadableList.CreateInstance<UnityEngine.Vector2>("Points",
				null,
				SetPoints));
				
			return _params;
		}
		static void SetPoints(System.Object target, List<Vector2> points) {
			(target as CollisionPoly).reset(points);
		}
		
		public void reset(List<Vector2> points) {
			axes_.Clear();
			projs_.Clear();
			spans_.Clear();
			points_.Clear();
			
			// All rotations are zero-ed.
			scale_ = 1f;
			orientation_ = 0.0f;
			pos_ = Math.PolygonUtil.ComputeCentroid(points);
			pivot_ = pos_;

			r_ = 0.0f;
			float d = 0.0f;
			
			int numPts = points.Count;
			
			// Normal var
			Vector2 edge;
			
			// Last point acts as previous point for loop below
			Vector2 pt = Util.ListUtil.Last(points);
			
			
			// Set up points, faces, normals
			for (int i = 0; i < numPts; ++i) {
				Vector2 prevPt = pt;
				pt = points[i];
				
				// Pseudo-position is centered around pivot (i.e. average of orthogonal dims along the boundaries)
				// This means rotating about pivot will require no repositioning because
				// it is at the 0,0 coordinate
				
				// Calculate point
				points_.Add(prevPt - pos_);
				
				// Update radius if point out is outside of it
				d = points_[i].sqrMagnitude;
				
				if (r_ < d) {
					r_ = d;
				}
				
				// Calculate the edge (in CCW order)
				edge = pt - prevPt;
				
				// Perpendicular calc
				edge = Math.Vector2Util.PerpCopy(edge);
				
				// Normalize
				edge.Normalize();

				axes_.Add(edge);
				
				spans_.Add(default(Vector2));
			}

			// r_ is currently |x|^2, sqrt to make it |x|
			r_ = Mathf.Sqrt(r_);

			computeProjections();
			computeSpans();
		}


		public void reset(Math.AABBox aabb) {
			reset(aabb.l_, aabb.r_, aabb.b_, aabb.t_, true);
		}

		public void reset(float left, float right, float top, float bottom) {
			reset(left, right, top, bottom, true);
		}
		
        /**
         * Resets a polygon to represent a rectangle as determined by the left
         * right, top and bottom values. Also takes an option of whether to
         * put the pivot on the center or 0,0 (effectively the bottom left
         * corner after the transformation to x and y)
         * 
         * \param pivotOnCenter : if true, pivot will be in the center, else
         *  in 0,0.
         */       
		public void reset(float left, float right, float top, float bottom, bool pivotOnCenter) {
			axes_.Clear();
			projs_.Clear();
			spans_.Clear();
			points_.Clear();
			
			// All rotations are zero-ed.
			scale_ = 1.0f;
			orientation_ = 0.0f;
			
			pos_.x = (left + right) * 0.5f;
			pos_.y = (top + bottom) * 0.5f;
			if (pivotOnCenter) {
				pivot_.x = 0;
				pivot_.y = 0;
			}
			else {
				pivot_.x = pos_.x;
				pivot_.y = pos_.y;
			}

			left -= pos_.x;
			right -= pos_.x;
			top -= pos_.y;
			bottom -= pos_.y;
			points_.Add(new Vector2(left, top));
			points_.Add(new Vector2(left, bottom));
			points_.Add(new Vector2(right, bottom));
			points_.Add(new Vector2(right, top));
			axes_.Add(Math.Vector2Util.UNIT_X);
			axes_.Add(Math.Vector2Util.UNIT_Y);
			float dx = (right-left) * 0.5f, dy = (bottom-top) * 0.5f;
			r_ = dx*dx + dy*dy;
			r_ = Mathf.Sqrt(r_);
			projs_.Add(new Vector2(-dx, +dx));
			projs_.Add(new Vector2(-dy, +dy));
			spans_.Add(default(Vector2));
			spans_.Add(default(Vector2));
			computeSpans();
		}

		public void reset(Vector2 pos, Vector2 extents) {
			reset(pos, extents, true);
		}
		
		public void reset(Vector2 pos, Vector2 extents, bool pivotOnCenter) {
			axes_.Clear();
			projs_.Clear();
			spans_.Clear();
			points_.Clear();
			
			// All rotations are zero-ed.
			scale_ = 1.0f;
			orientation_ = 0.0f;
			
			pos_ = pos;

			r_ = extents.magnitude;
			if (pivotOnCenter) {
				pivot_.x = 0;
				pivot_.y = 0;
			}
			else {
				pivot_.x = pos_.x;
				pivot_.y = pos_.y;
			}
			points_.Add(new Vector2(+extents.x, +extents.y));
			points_.Add(new Vector2(+extents.x, -extents.y));
			points_.Add(new Vector2(-extents.x, -extents.y));
			points_.Add(new Vector2(-extents.x, +extents.y));
			axes_.Add(Math.Vector2Util.UNIT_X);
			axes_.Add(Math.Vector2Util.UNIT_Y);
			projs_.Add(new Vector2(-extents.x, +extents.x));
			projs_.Add(new Vector2(-extents.y, +extents.y));
			spans_.Add(default(Vector2));
			spans_.Add(default(Vector2));

			computeSpans();
		}


		private void computeProjections() {
			projs_.Clear();
			int numAxes = axes_.Count;
			
			int numPts;
			float proj;
			Vector2 axis, range;
			int i, j;
			
			for (i = 0; i < numAxes; ++i) {
				axis = axes_[i];
				proj = Math.Vector2Util.Dot(points_[0], axis);
				range = new Vector2(proj, proj);
				
				numPts = points_.Count;
				for (j = 1; j < numPts; ++j) {
					proj = Math.Vector2Util.Dot(points_[j], axis);
					if (proj < range.x) {
						range.x = proj;
					}
					else if (proj > range.y) {
						range.y = proj;
					}
				}
				
				
				this.projs_.Add(range);
			}
		}
		
		private void computeSpans() {
			int numAxes = spans_.Count;
			
			int i;
			float proj;
			Vector2 axis;
			Vector2 span;
			
			for (i = 0; i < numAxes; ++i) {
				axis = axes_[i];
				// NOTE: We use the raw projections here, because we need
				// the negative values to correctly represent the spanning box
				// IMPORTANT: As in the CollisionCircle class, projs_ are relative_to (0,0), NOT relative_to the center
				// of the polygon!
				// Therefore, the value denoting the center relative_to the polygon's actual center must be included
				// in computing the span. Use Dot since pos_ is already relative_to the center and we don't care
				// about the length, just the value of the angular (dot) product. This mimics the behavior of getSpan.
				proj = Math.Vector2Util.Dot(pos_, axis);

				span = projs_[i];
                spans_[i] = new Vector2(proj + span.x, proj + span.y);
            }
		}
		
		override internal Vector2 getSpan(Vector2 axis) {
			float proj, tmp;
			
			int n = points_.Count;
			
			proj = Math.Vector2Util.Dot(points_[0], axis);
			Vector2 range = new Vector2(proj, proj);
			
			int i;
			for (i = 1; i < n; ++i) {
				proj = Math.Vector2Util.Dot(points_[i], axis);
				if (proj < range.x) {
					range.x = proj;
				}
				else if (proj > range.y) {
					range.y = proj;
				}
			}
			
			tmp = Math.Vector2Util.Dot(pos_, axis);
			range.x += tmp;
			range.y += tmp;
			
			return range;
		}

        /**
	     * Gets the axis normal to the closest vertex on the boundary.
	     * Used in the SAT checks for circles.
	     */
        internal Vector2 getClosestVertexAxis(Vector2 pos) {
			float distSquared, minDistSquared = float.MaxValue;
			
			int minIndex = 0;
			
			int n = points_.Count;
			int i;
			for (i = 0; i < n; ++i) {
				distSquared = (points_[i] + pos_ - pos).sqrMagnitude;
				if (distSquared < minDistSquared) {
					minDistSquared = distSquared;
					minIndex = i;
				}
			}

            Vector2 v = points_[minIndex] + pos_ - pos;
            v.Normalize();
            return v;
		}
		

		override public bool collidesWith(CollisionShape o) {
			float dist = r_ + o.r_;
			float dx = pos_.x - o.pos_.x;
			float dy = pos_.y - o.pos_.y;
			return dx*dx + dy*dy < dist*dist && o.collidesWithPoly(this);
		}

		override internal bool collidesWithCircle(CollisionCircle o) {
			return CollisionAlgorithms.CheckCirclePoly(o, this);
		}

		override internal bool collidesWithPoly(CollisionPoly o) {
			return CollisionAlgorithms.CheckPolyPoly(this, o);
		}
		
		override internal bool collidesWithRay(CollisionRay o) {
			return CollisionAlgorithms.CheckPolyRay(this, o);
		}

		override internal bool collidesWithTriangle(CollisionTriangle o) {
			return CollisionAlgorithms.CheckPolyTriangle(this, o);
		}
		override internal bool collidesWithPoint(CollisionPoint o) {
			return CollisionAlgorithms.CheckPolyPoint(this, o);
		}
		
		override public float getOverlap(CollisionShape o, ref Vector2 outAxis) {
			return o.getOverlapWithPoly(this, ref outAxis);
		}
		
		override internal float getOverlapWithCircle(CollisionCircle o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapCirclePoly(o, this, ref outAxis);
		}

		override internal float getOverlapWithPoly(CollisionPoly o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapPolyPoly(this, o, ref outAxis);
		}
		
		override internal float getOverlapWithRay(CollisionRay o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapPolyRay(this, o, ref outAxis);
		}
		
		override internal float getOverlapWithTriangle(CollisionTriangle o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapPolyTriangle(this, o, ref outAxis);
		}
		
		override internal float getOverlapWithPoint(CollisionPoint o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapPolyPoint(this, o, ref outAxis);
		}
		
		/**
		 * CCW rotation.
		 */
		override public void rotateRad(float angle) {
			orientation_ += angle;
			
			float sin = Mathf.Sin(angle), cos = Mathf.Cos(angle);
			Vector2 pt = Math.Vector2Util.ZERO;
			
			// Rotate all points
			Vector2 ref_pt;
			int n = points_.Count;
			int i;
			for (i = 0; i < n; ++i) {
				ref_pt = points_[i];
				pt.x = ref_pt.x * cos - ref_pt.y * sin;
				pt.y = ref_pt.x * sin + ref_pt.y * cos;
				points_[i] = pt;
			}
			
			// Rotate all axes
			n = axes_.Count;
			for (i = 0; i < n; ++i) {
				ref_pt = axes_[i];
				pt.x = ref_pt.x * cos - ref_pt.y * sin;
				pt.y = ref_pt.x * sin + ref_pt.y * cos;
				axes_[i] = pt;
			}

			
			// Pivot offset
			pos_ -= pivot_;
			
			// Rotate pivot about the origin
			pt.x = pivot_.x * cos - pivot_.y * sin;
			pt.y = pivot_.x * sin + pivot_.y * cos;
			
			// Set new pivot
			pivot_ = pt;
			
			// Unpivot offset
			pos_ += pivot_;


			// Recompute spanning vectors
			computeSpans();
		}
		
		override public void setScaleUniform(float scale) {
			if (scale != scale_) {
				// We only want to scale the points relative_to the center of the
				// polygon.
				float scaleDelta = scale / scale_;
				
				int numPoints = points_.Count;
				for (int i = 0; i < numPoints; i++) {
					Vector2 pt = points_[i];
					points_[i] = pt * scaleDelta;
				}
				
				computeProjections();
				computeSpans();
				
				r_ *= scaleDelta;
				
				scale_ = scale;
			}
		}
		
		override public void moveTo(Vector2 pos) {
			pos_ = pos + pivot_;
			computeSpans();
		}

		override public void move(Vector2 dist) {
			pos_ += dist;
			computeSpans();
		}
		
		override public Vector2 getPosition() {
			// Editor position is the position minus the pivot.
			return pos_ - pivot_;
		}
		
		/**
	     * Creates an axis-aligned bounding box around the shape.
	     */
		override public Math.AABBox getBounds() {
			Vector2 pt = points_[0];
			float minX = pt.x, maxX = pt.x, minY = pt.y, maxY = pt.y;
			
            int n = points_.Count;
			for (int i = 1; i < n; ++i) {
				pt = points_[i];
				if (pt.x < minX) {
					minX = pt.x;
				}
				else if (pt.x > maxX) {
					maxX = pt.x;
				}
				if (pt.y < minY) {
					minY = pt.y;
				}
				else if (pt.y > maxY) {
					maxY = pt.y;
				}
			}

			return new Math.AABBox(pos_.x + minX, pos_.x + maxX, pos_.y + minY, pos_.y + maxY);
		}

        override public float computeMomentOfInertia() {
            float accumulator = 0.0f;

            int n = points_.Count;

            Vector2 v_prev = Util.ListUtil.Last(points_);
            
            for (int i = 0; i < n; ++i) {
                Vector2 v = points_[i];
                accumulator += (v.sqrMagnitude + Math.Vector2Util.Dot(v, v_prev) + v_prev.sqrMagnitude) * Math.Vector2Util.Cross(v, v_prev);
                v_prev = v;
            }

            return accumulator / 12.0f;
        }

		override public System.Object Clone() {
			return new CollisionPoly(this);
		}

        public override List<Vector2> getRelativeOutlinePoints() {
			var outline = new List<Vector2>();
			int n = points_.Count;
			for (int i = 0; i < n; ++i) {
				outline.Add(points_[i] + pivot_);
			}
			return outline;
		}

	}
}
