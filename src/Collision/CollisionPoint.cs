/*
 * Models a collision point with zero radius. Collision tests use double dispatch. collidesWith
 * first rejects the other shape by distance against that shape's radius, then calls the other
 * shape's collidesWithPoint(this), and the typed collidesWithX and getOverlapWithX methods hand
 * the exact work to CollisionAlgorithms. Rotation and scale are only recorded in orientation_ and
 * scale_, because a point has no extent to transform.
 */
namespace Collision {

    using UnityEngine;
    using System.Collections.Generic;

	/**
	 * Represents a single point.
	 */
	public class CollisionPoint : CollisionShape {

		/// <summary>
		/// One shared instance at the origin, built through the public constructor with radius 0.
		/// </summary>
		public static readonly CollisionPoint ZERO = new CollisionPoint(Math.Vector2Util.ZERO);

		private CollisionPoint():
		base(Math.Vector2Util.ZERO, 0.0f) {}

        /**
	     * The complete constructor requires a starting position.
	     */
        public CollisionPoint(Vector2 pos) :
		base(pos, 0.0f) {}
		
		public CollisionPoint(CollisionPoint o) :
		base(o) {}
		

		private static List<Loading.Loadable> GetLoadableParams() {
			List<Loading.Loadable> _params = new List<Loading.Loadable>();

			_params.Add(Loading.LoadableVector2.CreateInstance("Position",
				Math.Vector2Util.ZERO,
				SetPos));
			return _params;
		}
		/// <summary>
		/// Setter used by the loader for the "Position" parameter; it writes pos_ directly and
		/// touches nothing else.
		/// </summary>
		static void SetPos(System.Object target, Vector2 pos) {
			(target as CollisionPoint).pos_ = pos;
		}

		/// <summary>
		/// Sets the position component by component, then returns scale and orientation to the
		/// identity values 1 and 0.
		/// </summary>
		public void reset(Vector2 pos) {
			pos_.x = pos.x;
			pos_.y = pos.y;
			scale_ = 1.0f;
			orientation_ = 0.0f;
		}
		
		override internal Vector2 getSpan(Vector2 axis) {
			// A point projects to a span of zero width, for example pos_ (2,3) on axis (1,0) gives
			// (2,2).
			float proj = pos_.x*axis.x + pos_.y*axis.y;
			return new Vector2(proj, proj);
		}
		
		override public bool collidesWith(CollisionShape o) {
			float dx = pos_.x - o.pos_.x;
			float dy = pos_.y - o.pos_.y;
			// The exact test runs only when the point lies strictly inside the other shape's
			// bounding radius. For example, a point at (3,4) against a shape at the origin with r_
			// 5 gives 25, which is not less than 25, so the result is false without a call to
			// collidesWithPoint.
			return dx*dx + dy*dy < (o.r_*o.r_) && o.collidesWithPoint(this);
		}

		override internal bool collidesWithCircle(CollisionCircle o) {
			return true;
		}

		override internal bool collidesWithPoly(CollisionPoly o) {
			return CollisionAlgorithms.CheckPolyPoint(o, this);
		}
		
		override internal bool collidesWithRay(CollisionRay o) {
			return CollisionAlgorithms.CheckRayPoint(o, this);
		}
		override internal bool collidesWithTriangle(CollisionTriangle o) {
			return CollisionAlgorithms.CheckTrianglePoint(o, this);
		}
		
		override internal bool collidesWithPoint(CollisionPoint o) {
			return true;
		}
		
		override public float getOverlap(CollisionShape o, ref Vector2 outAxis) {
			return o.getOverlapWithPoint(this, ref outAxis);
		}
		
		override internal float getOverlapWithCircle(CollisionCircle o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapCirclePoint(o, this, ref outAxis);
		}
		
		override internal float getOverlapWithPoly(CollisionPoly o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapPolyPoint(o, this, ref outAxis);
		}
		
		override internal float getOverlapWithRay(CollisionRay o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapRayPoint(o, this, ref outAxis);
		}
		override internal float getOverlapWithTriangle(CollisionTriangle o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapTrianglePoint(o, this, ref outAxis);
		}
		
		override internal float getOverlapWithPoint(CollisionPoint o, ref Vector2 outAxis) {
			return CollisionAlgorithms.OverlapPointPoint(this, o, ref outAxis);
		}
		
		/// <summary>
		/// Only the angle is accumulated, because there are no vertices or axes to rotate.
		/// </summary>
		override public void rotateRad(float angle) {
			orientation_ += angle;
		}
		
		override public void setScaleUniform(float scale) {
			scale_ = scale;
		}
		
		override public void moveTo(Vector2 pos) {
			pos_ = pos;
		}
		
		override public Math.AABBox getBounds() {
			// The box collapses to the single position, with left equal to right and bottom equal
			// to top.
			return new Math.AABBox(pos_.x, pos_.x, pos_.y, pos_.y);
		}

		override public float computeMomentOfInertia() {
			return 0.0f;
		}

		override public System.Object Clone() {
			return new CollisionPoint(this);
		}

        /// <summary>
        /// Returns two copies of the relative origin, that is, the point itself given relative to
        /// pos_.
        /// </summary>
        public override List<Vector2> getRelativeOutlinePoints() {
			List<Vector2> outline = new List<Vector2>();
			outline.Add(Math.Vector2Util.ZERO);
			outline.Add(Math.Vector2Util.ZERO);
			return outline;
		}

	}
}
