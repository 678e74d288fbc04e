/*
 * Fills a concave collision shape from the first PolygonCollider2D found on a GameObject or its
 * children. Each collider path with at least three points becomes its own CollisionPolyConcave,
 * and shorter paths are logged as errors and skipped. The pieces go to the inherited reset
 * overload that takes shapes. The outline in points_ is then appended from each piece's relative
 * outline, moved into this shape's frame. Path points are scaled only by the transform's local x
 * scale.
 */
namespace Collision {

    using UnityEngine;
    using System.Collections.Generic;
	
	/**
	 * Actually loads the [concave] polygon data from a
	 * polygon collider found in any of the GameObject's children
	 */
	public class CollisionPolyConcaveFromCollider2D : CollisionPolyConcave {

		///////////////////////////////////////////////////////////////////////
		/// Is Loadable
		public static List<Loading.Loadable> GetLoadableParams() {
			List<Loading.Loadable> _params = new List<Loading.Loadable>();
			
			_params.Add(Loading.LoadableGameObject.CreateInstance("GameObject",
				null,
				SetFromCollider2D));
				
			return _params;
		}
		static void SetFromCollider2D(System.Object target, GameObject obj) {
			if (obj != null) {
				// If obj is null or no PolygonCollider2D is found, the target is left unchanged.
				Collider2D collider = obj.GetComponentInChildren<PolygonCollider2D>();
				if (collider != null) {
					(target as CollisionPolyConcaveFromCollider2D).reset(collider as PolygonCollider2D);
				}
			}
		}
		///////////////////////////////////////////////////////////////////////
		public CollisionPolyConcaveFromCollider2D() {}
		
		public CollisionPolyConcaveFromCollider2D(PolygonCollider2D collider2D) {
			reset(collider2D);
		}
		
		public CollisionPolyConcaveFromCollider2D(CollisionPolyConcaveFromCollider2D o) :
		base(o) {}
		
		private void reset(PolygonCollider2D collider) {
			float scale = collider.transform.localScale.x;
			// Known issue; doesn't work if scale x != scale y
			
			// Initialize all polygons
			
			List<CollisionShape> shapes = new List<CollisionShape>();
			
			// At scale 1 the path array is passed straight to the constructor. Otherwise the path
			// is copied into a list and each point is multiplied, so (1,0.5) at scale 2 becomes
			// (2,1).
			if (scale == 1) {
				int pathCount = collider.pathCount;
				for (int i = 0; i < pathCount; ++i) {
					if (collider.GetPath(i).Length < 3) {
						Debug.LogError(string.Format("{0}'s poly collider has polygon w/ less than 3 points at path number {1}", Util.GameObjectUtil.getPathString(collider.gameObject), i));
					}
					else {
						CollisionPolyConcave shape = new CollisionPolyConcave(collider.GetPath(i));
						shapes.Add(shape);
					}
				}
			}
			else {
				int pathCount = collider.pathCount;
				for (int i = 0; i < pathCount; ++i) {
					var points = new List<Vector2>(collider.GetPath(i));
					int n = points.Count;
					if (n < 3) {
						Debug.LogError(string.Format("{0}'s poly collider has polygon w/ less than 3 points at path number {1}", Util.GameObjectUtil.getPathString(collider.gameObject), i));
					}
					else {
						for (int j = 0; j < n; ++j) {
							points[j] *= scale;
						}
						var shape = new CollisionPolyConcave(points);
						shapes.Add(shape);
					}
				}
			}
			
			
			
			base.reset(shapes);

			// The outline is the paths' points, relative to the centre
			foreach (CollisionShape shape in shapes_) {
				foreach (Vector2 pt in shape.getRelativeOutlinePoints()) {
					// pt is relative to the piece's centroid. Adding the piece's pos_ gives
					// collider coordinates, and subtracting this shape's pos_ makes the point
					// relative to the whole assembly.
					points_.Add(pt + shape.pos_ - pos_);
				}
			}
		}
		
		override public System.Object Clone() {
			return new CollisionPolyConcaveFromCollider2D(this);
		}
	}
}
