/*
 * Represents a triangle for collision tests. It keeps its vertices relative to the centroid and
 * caches unit edge normals and world-space spans, so CollisionAlgorithms can run separating-axis
 * tests without re-projecting. Tests use double dispatch: collidesWith and getOverlap hand this
 * triangle to the other shape's triangle method, which picks the pair algorithm. Each transform
 * refreshes only what it changes. Rotation rebuilds axes and spans, while scaling and moving
 * rebuild spans alone.
 */
namespace Collision {

    using UnityEngine;
    using System.Collections.Generic;

	/**
	 * A triangle, the piece CollisionPolyConcave is cut into. Its points are kept relative to its
	 * centroid (pos_); its edge normals and the spans of the triangle on them are kept in world space.
	 */
	public class CollisionTriangle : CollisionShape {

		/** The vertices, relative to pos_. **/
		internal Vector2 pointA_, pointB_, pointC_;

		/** Unit normals of the edges AB, BC and CA. **/
		internal Vector2 axisAB_, axisBC_, axisCA_;

		/** (min, max) of the triangle projected on each edge normal, in world space. **/
		internal Vector2 spanAB_, spanBC_, spanCA_;

		/**
		 * Builds the triangle from three absolute points.
		 */
		public CollisionTriangle(Vector2 a, Vector2 b, Vector2 c) :
		base((a + b + c) / 3.0f, 0.0f) {
			// With a=(0,0), b=(3,0), c=(0,3) the centroid is (1,1), the relative points are
			// (-1,-1), (2,-1) and (-1,2), and r_ is the largest vertex distance, sqrt(5). That
			// radius is the bounding circle collidesWith uses.
			pointA_ = a - pos_;
			pointB_ = b - pos_;
			pointC_ = c - pos_;
			r_ = Mathf.Sqrt(Mathf.Max(pointA_.sqrMagnitude, Mathf.Max(pointB_.sqrMagnitude, pointC_.sqrMagnitude)));
			// Axes must exist before spans, since each span is the triangle projected on one of
			// them.
			computeAxes();
			computeSpans();
		}

		public CollisionTriangle(CollisionTriangle o) :
		base(o) {
			pointA_ = o.pointA_; pointB_ = o.pointB_; pointC_ = o.pointC_;
			axisAB_ = o.axisAB_; axisBC_ = o.axisBC_; axisCA_ = o.axisCA_;
			spanAB_ = o.spanAB_; spanBC_ = o.spanBC_; spanCA_ = o.spanCA_;
		}

		private void computeAxes() {
			// Each normal is a perpendicular of one edge. An edge whose two points coincide yields
			// a zero vector, which Unity's Normalize leaves at zero.
			axisAB_ = Math.Vector2Util.PerpCopy(pointB_ - pointA_);
			axisAB_.Normalize();
			axisBC_ = Math.Vector2Util.PerpCopy(pointC_ - pointB_);
			axisBC_.Normalize();
			axisCA_ = Math.Vector2Util.PerpCopy(pointA_ - pointC_);
			axisCA_.Normalize();
		}

		private void computeSpans() {
			spanAB_ = getSpan(axisAB_);
			spanBC_ = getSpan(axisBC_);
			spanCA_ = getSpan(axisCA_);
		}

		/// <summary>
		/// Projection is linear, so projecting the relative points and adding the projection of
		/// pos_ gives world values. With axis (1,0), pos (1,1) and relative x values -1, 2, -1, the
		/// span is (0, 3).
		/// </summary>
		override internal Vector2 getSpan(Vector2 axis) {
			float a = Math.Vector2Util.Dot(pointA_, axis);
			float b = Math.Vector2Util.Dot(pointB_, axis);
			float c = Math.Vector2Util.Dot(pointC_, axis);
			float offset = Math.Vector2Util.Dot(pos_, axis);
			return new Vector2(Mathf.Min(a, Mathf.Min(b, c)) + offset, Mathf.Max(a, Mathf.Max(b, c)) + offset);
		}

		/**
		 * The unit vector from pos to the closest vertex. Used in the SAT checks for circles.
		 */
		internal Vector2 getClosestVertexAxis(Vector2 pos) {
			Vector2 rel = pos - pos_;
			Vector2 closest = pointA_;
			// The strict comparison lets the earlier vertex win a tie, so A is kept when distances
			// are equal.
			if ((pointB_ - rel).sqrMagnitude < (closest - rel).sqrMagnitude) {
				closest = pointB_;
			}
			if ((pointC_ - rel).sqrMagnitude < (closest - rel).sqrMagnitude) {
				closest = pointC_;
			}
			// A pos lying exactly on the closest vertex gives a zero vector here, and Normalize
			// keeps it zero.
			Vector2 v = closest - rel;
			v.Normalize();
			return v;
		}

		override public bool collidesWith(CollisionShape o) {
			// This is a cheap reject on the two bounding circles, done with squared distances so
			// no square root is needed. Circles that only touch count as apart.
			float dist = r_ + o.r_;
			float dx = pos_.x - o.pos_.x;
			float dy = pos_.y - o.pos_.y;
			// The other shape's collidesWithTriangle chooses the exact algorithm for the pair.
			return dx*dx + dy*dy < dist*dist && o.collidesWithTriangle(this);
		}

		override internal bool collidesWithCircle(CollisionCircle o) {
			return CollisionAlgorithms.CheckCircleTriangle(o, this);
		}

		override internal bool collidesWithPoly(CollisionPoly o) {
			return CollisionAlgorithms.CheckPolyTriangle(o, this);
		}

		override internal bool collidesWithRay(CollisionRay o) {
			return CollisionAlgorithms.CheckRayTriangle(o, this);
		}

		override internal bool collidesWithTriangle(CollisionTriangle o) {
			return CollisionAlgorithms.CheckTriangleTriangle(this, o);
		}

		override internal bool collidesWithPoint(CollisionPoint o) {
			return CollisionAlgorithms.CheckTrianglePoint(this, o);
		}

		/// <summary>
		/// Dispatch goes through the other shape, as in collidesWith, so outAxis is whatever the
		/// chosen CollisionAlgorithms overlap function writes.
		/// </summary>
		override public float getOverlap(CollisionShape o, ref Vector2 outAxis) {
			return o.getOverlapWithTriangle(this, ref outAxis);
		}

		override internal float getOverlapWithCircle(CollisionCircle o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapCircleTriangle(o, this, ref outAxis);
		}

		override internal float getOverlapWithPoly(CollisionPoly o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapPolyTriangle(o, this, ref outAxis);
		}

		override internal float getOverlapWithRay(CollisionRay o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapRayTriangle(o, this, ref outAxis);
		}

		override internal float getOverlapWithTriangle(CollisionTriangle o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapTriangleTriangle(this, o, ref outAxis);
		}

		override internal float getOverlapWithPoint(CollisionPoint o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapTrianglePoint(this, o, ref outAxis);
		}

		/**
		 * CCW rotation about the centroid.
		 */
		override public void rotateRad(float angle) {
			// Only the relative points turn, so pos_ stays put. The normals turn with the edges,
			// so axes and then spans are rebuilt.
			orientation_ += angle;
			pointA_ = Math.Vector2Util.RotateRadCopy(pointA_, angle);
			pointB_ = Math.Vector2Util.RotateRadCopy(pointB_, angle);
			pointC_ = Math.Vector2Util.RotateRadCopy(pointC_, angle);
			computeAxes();
			computeSpans();
		}

		override public void setScaleUniform(float scale) {
			// The points are scaled by the ratio of new to current scale; from scale_ 2 to 3 they
			// grow by 1.5. The edge normals are left as they are.
			float scaleDelta = scale / scale_;
			pointA_ *= scaleDelta;
			pointB_ *= scaleDelta;
			pointC_ *= scaleDelta;
			r_ *= scaleDelta;
			scale_ = scale;
			computeSpans();
		}

		override public void moveTo(Vector2 pos) {
			// Points and axes are relative, so only the world-space spans depend on pos_.
			pos_ = pos;
			computeSpans();
		}

		/// <summary>
		/// The extremes of the relative coordinates are offset by pos_, and passed in the order x
		/// min, x max, y min, y max.
		/// </summary>
		override public Math.AABBox getBounds() {
			return new Math.AABBox(
				pos_.x + Mathf.Min(pointA_.x, Mathf.Min(pointB_.x, pointC_.x)),
				pos_.x + Mathf.Max(pointA_.x, Mathf.Max(pointB_.x, pointC_.x)),
				pos_.y + Mathf.Min(pointA_.y, Mathf.Min(pointB_.y, pointC_.y)),
				pos_.y + Mathf.Max(pointA_.y, Mathf.Max(pointB_.y, pointC_.y)));
		}

		override public float computeMomentOfInertia() {
			// Same sum over the edges as CollisionPoly, for three vertices
			float accumulator = 0.0f;
			// Starting prev at C pairs A with C first, which closes the outline. Because the
			// points are relative, the sum is taken about the centroid, and no mass or density
			// enters it.
			Vector2 prev = pointC_;
			foreach (Vector2 v in getRelativeOutlinePoints()) {
				accumulator += (v.sqrMagnitude + Math.Vector2Util.Dot(v, prev) + prev.sqrMagnitude) * Math.Vector2Util.Cross(v, prev);
				prev = v;
			}
			return accumulator / 12.0f;
		}

		/// <summary>
		/// All copied fields are Vector2 values, so the clone's points and caches do not follow
		/// later changes to this triangle.
		/// </summary>
		override public System.Object Clone() {
			return new CollisionTriangle(this);
		}

		/// <summary>
		/// Returns a new list on each call, holding the points relative to the centroid rather than
		/// world positions.
		/// </summary>
		public override List<Vector2> getRelativeOutlinePoints() {
			return new List<Vector2> { pointA_, pointB_, pointC_ };
		}
	}
}
