/*
 * Builds a concave polygon by triangulating its outline into CollisionTriangle pieces. The pieces
 * are held in the inherited shapes_ list and keep the absolute coordinates of the input points.
 * points_ keeps the outline relative to the centroid pos_ so that getRelativeOutlinePoints can
 * return it. r_ becomes a bounding radius that encloses every triangle. Scaling and rotation first
 * call the base class and then apply the same change to points_, so the outline stays in step with
 * the triangles.
 */
namespace Collision {

    using UnityEngine;
    using System.Collections.Generic;

	/**
	 * A freeform 2D shape that consists of multiple triangles.
	 */
	public class CollisionPolyConcave : CollisionShapeAssembly {

		protected List<Vector2> points_ = new List<Vector2>();

		public static List<Loading.Loadable> GetLoadableParams() {
			List<Loading.Loadable> _params = new List<Loading.Loadable>();
			
			_params.Add(Loading.LoadableList.CreateInstance<UnityEngine.Vector2>("Points",
				null,
				SetPoints));
				
			return _params;
		}
		static void SetPoints(System.Object target, List<Vector2> points) {
			(target as CollisionPolyConcave).reset(points);
		}
		public CollisionPolyConcave():
		base(new CollisionShape[]{}) {}
		
        public CollisionPolyConcave(System.Collections.Generic.IReadOnlyList<Vector2> points):
		base(new CollisionShape[]{}) {
			pos_ = Math.PolygonUtil.ComputeCentroid(points);
			Util.ListUtil.Append(points_, points);
			
			// Triangulate returns vertex indices in groups of three, and each group becomes one
			// triangle built from the original absolute points.
			int[] indices = Math.PolygonUtil.Triangulate(points);
			
			int n = indices.Length;
			for (int i = 0; i < n; i += 3) {
				CollisionTriangle t = new CollisionTriangle(points[indices[i]], points[indices[i+1]], points[indices[i+2]]);
				shapes_.Add(t);
			}
			
			// Recalculate radius
			
			n = shapes_.Count;

			r_ = 0.0f;
			// The radius is the largest value of a triangle's centre distance from pos_ plus that
			// triangle's own radius. For example, a triangle centred 2 away with r_ 1.5 gives 3.5,
			// so the circle encloses the whole triangle and not just its centre.
			for (int i = 0; i < n; ++i) {
				CollisionShape s = shapes_[i];
				
				// Centroid distance
				float dist = Math.Vector2Util.Dist(s.pos_, pos_);
				
				// Add on shape radius
				dist += s.r_;
				
				if (dist > r_) {
					r_ = dist;
				}
			}
			
			// The outline is shifted to be relative to the centroid only after the radius loop.
			// The triangles were built from the absolute points, so they are not affected.
			n = points_.Count;
			for (int i = 0; i < n; ++i) {
				points_[i] -= pos_;
			}
		}
		
        public CollisionPolyConcave(Math.ICurve2D curve, float width, int precision = 0):
        this(Math.CurveUtil.getCurvePolygonOutline(curve, width, precision)) {}


		public CollisionPolyConcave(CollisionPolyConcave o) :
		base(o) {
			points_.AddRange(o.points_);
		}
		
        /**
         * A complex CollisionPolyConcave should never be called with this method, but simple
         * versions may allow it as an optimization to avoid allocation.
         */
        public void reset(System.Collections.Generic.IReadOnlyList<Vector2> points) {
			// Both lists are cleared, so reset replaces the shape rather than appending triangles
			// to the old ones.
			points_.Clear();
			shapes_.Clear();

			// The new points are taken as given, so the scale and rotation state returns to the
			// identity.
			scale_ = 1.0f;
			orientation_ = 0.0f;
			pos_ = Math.PolygonUtil.ComputeCentroid(points);
			points_.AddRange(points);

			int[] indices = Math.PolygonUtil.Triangulate(points);
			
			int n = indices.Length;
			for (int i = 0; i < n; i += 3) {
				CollisionTriangle t = new CollisionTriangle(points[indices[i]], points[indices[i+1]], points[indices[i+2]]);
				shapes_.Add(t);
			}

			// Recalculate radius

			n = shapes_.Count;

			r_ = 0.0f;
			for (int i = 0; i < n; ++i) {
				var s = shapes_[i];
				
				// Centroid distance
				float dist = Math.Vector2Util.Dist(s.pos_, pos_);
				
				// Add on shape radius
				dist += s.r_;
				
				if (dist > r_) {
					r_ = dist;
				}
			}

			n = points_.Count;
			for (int i = 0; i < n; ++i) {
				points_[i] -= pos_;
			}
		}


        override public void setScaleUniform(float scale) {
			if (scale != scale_) {
				// The change is the ratio to the current scale, so going from 2 to 3 multiplies
				// each outline point by 1.5. A repeated call with the same scale does nothing.
				float scale_change = scale / scale_;

				base.setScaleUniform(scale);

				int n = points_.Count;
				for (int i = 0; i < n; ++i) {
					Vector2 pt = points_[i];
					points_[i] = pt * scale_change;
				}
			}
		}
		
		override public void rotateRad(float angle) {
			base.rotateRad(angle);
			
			// The outline points are rotated counter-clockwise by the same angle about the
			// relative origin, which is pos_, matching the rotation that base.rotateRad was given.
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
		}
		
		override public List<Vector2> getRelativeOutlinePoints() {
			return new List<Vector2>(points_);
		}

		override public System.Object Clone() {
			return new CollisionPolyConcave(this);
		}

	}
}
