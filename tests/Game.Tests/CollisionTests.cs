// Tests of the collision shapes (collide or not, overlap, placement away from the origin, collider outline) and of CollisionTree.
using System.Collections.Generic;
using Collision;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class CollisionTests {
		/// <summary>
		/// A bare CollidableObject subclass, giving CollisionTree a concrete type to hold.
		/// </summary>
		private class Body : CollidableObject<Body> {
			public Body(CollisionShape shape) : base(shape) {}
		}

		/// <summary>
		/// A concave outline: the vertex (2,1) dents the bottom edge, so (2,2) lies inside while
		/// (2,0.5), under the dent, lies outside though within the bounds.
		/// </summary>
		private static readonly Vector2[] Arrow = { new Vector2(0, 0), new Vector2(2, 1), new Vector2(4, 0), new Vector2(2, 4) };

		[Fact]
		public void ShapesCollideOrNot() {
			CollisionShape circle = new CollisionCircle(new Vector2(0, 0), 2);
			// The asserts fit a box spanning -1 to 1 on both axes around (0,0): (0.5,0.5) is
			// inside, (1.5,0) outside, and a box at (1.5,0.2) spans 0.5 to 2.5, overlapping this
			// one by 0.5.
			CollisionShape box = new CollisionPoly(new Vector2(0, 0), new Vector2(1, 1));
			CollisionShape triangle = new CollisionTriangle(new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 4));
			CollisionShape ray = new CollisionRay(new Vector2(-5, 0), new Vector2(5, 0));
			CollisionShape arrow = new CollisionPolyConcave(Arrow);
			CollisionShape assembly = new CollisionShapeAssembly(new CollisionCircle(new Vector2(0, 0), 1), new CollisionCircle(new Vector2(6, 0), 1));

			// Circle centres 3 apart with radii 2 and 2 touch since 3 < 4; at 5 apart they do not.
			Assert.True(circle.collidesWith(new CollisionCircle(new Vector2(3, 0), 2)));
			Assert.False(circle.collidesWith(new CollisionCircle(new Vector2(5, 0), 2)));
			Assert.True(box.collidesWith(new CollisionPoint(new Vector2(0.5f, 0.5f))));
			Assert.False(box.collidesWith(new CollisionPoint(new Vector2(1.5f, 0))));
			// The segment along y = 0 passes 1 from the centre (0,1), inside radius 2, but 3 from
			// (0,3).
			Assert.True(ray.collidesWith(new CollisionCircle(new Vector2(0, 1), 2)));
			Assert.False(ray.collidesWith(new CollisionCircle(new Vector2(0, 3), 2)));
			Assert.True(triangle.collidesWith(new CollisionPoint(new Vector2(1, 1))));
			// (3,3) gives x + y = 6, beyond the hypotenuse x + y = 4; the circle there is 2/√2 ≈
			// 1.41 from that edge, more than its radius 0.5.
			Assert.False(triangle.collidesWith(new CollisionPoint(new Vector2(3, 3))));
			Assert.False(triangle.collidesWith(new CollisionCircle(new Vector2(3, 3), 0.5f)));
			// The box around (3,3) with half-size 1.5 reaches the corner (1.5,1.5), where x + y =
			// 3 lies inside the triangle.
			Assert.True(triangle.collidesWith(new CollisionPoly(new Vector2(3, 3), new Vector2(1.5f, 1.5f))));
			Assert.True(arrow.collidesWith(new CollisionPoint(new Vector2(2, 2))));
			Assert.False(arrow.collidesWith(new CollisionPoint(new Vector2(2, 0.5f))));
			// (6.5,0) lies in the second circle; (3,0) lies in the gap between the two.
			Assert.True(assembly.collidesWith(new CollisionPoint(new Vector2(6.5f, 0))));
			Assert.False(assembly.collidesWith(new CollisionPoint(new Vector2(3, 0))));
		}

		[Fact]
		public void ShapesReportTheirOverlap() {
			Vector2 axis = Vector2.zero;
			CollisionShape box = new CollisionPoly(new Vector2(0, 0), new Vector2(1, 1));
			// The overlap is the depth of penetration, 2 + 2 - 3 = 1, along the x axis joining the
			// centres; Abs is taken because the test does not fix the axis's sign.
			Assert.Equal(1f, new CollisionCircle(new Vector2(0, 0), 2).getOverlap(new CollisionCircle(new Vector2(3, 0), 2), ref axis), 4);
			Assert.Equal(1f, Mathf.Abs(axis.x), 4);
			Assert.Equal(0.5f, box.getOverlap(new CollisionPoly(new Vector2(1.5f, 0.2f), new Vector2(1, 1)), ref axis), 4);
			Assert.Equal(1f, Mathf.Abs(axis.x), 4);
			// A circle past the end of a ray overlaps it from the end point (5,0)
			Assert.Equal(3f - Mathf.Sqrt(5f), new CollisionCircle(new Vector2(7, 1), 3).getOverlap(new CollisionRay(new Vector2(-5, 0), new Vector2(5, 0)), ref axis), 4);
			// The axis runs from the circle's centre (7,1) toward the end point (5,0), along
			// (-2,-1); the depth is 3 - √5 ≈ 0.764.
			Assert.Equal(new Vector2(-2, -1).normalized.x, axis.x, 4);
			CollisionShape triangle = new CollisionTriangle(new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 4));
			// The box around (2,-0.75) reaches up to y = 0.25, 0.25 past the triangle's bottom
			// edge y = 0, so the axis is vertical.
			Assert.Equal(0.25f, triangle.getOverlap(new CollisionPoly(new Vector2(2, -0.75f), new Vector2(1, 1)), ref axis), 4);
			Assert.Equal(1f, Mathf.Abs(axis.y), 4);
			// An assembly within an assembly gives the axis of its deepest shape
			CollisionShape nested = new CollisionShapeAssembly(new CollisionCircle(new Vector2(20, 20), 1),
				new CollisionShapeAssembly(new CollisionCircle(new Vector2(3, 0), 2), new CollisionCircle(new Vector2(0, 3.5f), 2)));
			// The inner circles overlap the probe by 2 + 2 - 3 = 1 along x and by 2 + 2 - 3.5 =
			// 0.5 along y, the one at (20,20) not at all, so depth 1 and the x axis win in either
			// argument order.
			Assert.Equal(1f, nested.getOverlap(new CollisionCircle(new Vector2(0, 0), 2), ref axis), 4);
			Assert.Equal(1f, Mathf.Abs(axis.x), 4);
			Assert.Equal(1f, new CollisionCircle(new Vector2(0, 0), 2).getOverlap(nested, ref axis), 4);
			Assert.Equal(1f, Mathf.Abs(axis.x), 4);
		}

		[Fact]
		public void ShapesAwayFromTheOriginMeasureFromTheirPosition() {
			CollisionRay ray = new CollisionRay(new Vector2(10, 0), new Vector2(20, 0));
			// Points are tested against the segment from (10,0) to (20,0) itself, so (15,0) hits
			// and (15,1), one unit off, misses.
			Assert.True(ray.collidesWith(new CollisionPoint(new Vector2(15, 0))));
			Assert.False(ray.collidesWith(new CollisionPoint(new Vector2(15, 1))));
			// The bounds span x from 10 to 20 and y from 0 to 2, the ends of the ray.
			Assert.Equal(new Math.AABBox(10, 20, 0, 2), new CollisionRay(new Vector2(10, 0), new Vector2(20, 2)).getBounds());

			// Both edge axes overlap, but the corner (102,102) is 1.03 away from the circle's centre
			CollisionShape box = new CollisionPoly(new Vector2(101, 101), new Vector2(1, 1));
			Assert.False(new CollisionCircle(new Vector2(102.95f, 102.4f), 1).collidesWith(box));
			// From (102.7,102.4) the corner is √0.65 ≈ 0.81 away, inside radius 1, so this circle
			// collides.
			Assert.True(new CollisionCircle(new Vector2(102.7f, 102.4f), 1).collidesWith(box));
		}

		[Fact]
		public void ColliderPolygonKeepsItsOutline() {
			// The collider's first path is set to the Arrow outline, so the shape read from it
			// must match CollisionPolyConcave above: 4 outline points and the same inside and
			// outside points.
			GameObject obj = new GameObject("collider", typeof(PolygonCollider2D));
			obj.GetComponent<PolygonCollider2D>().SetPath(0, Arrow);
			CollisionPolyConcaveFromCollider2D shape = new CollisionPolyConcaveFromCollider2D(obj.GetComponent<PolygonCollider2D>());
			Assert.Equal(4, shape.getRelativeOutlinePoints().Count);
			Assert.True(shape.collidesWith(new CollisionPoint(new Vector2(2, 2))));
			Assert.False(shape.collidesWith(new CollisionPoint(new Vector2(2, 0.5f))));
		}

		[Fact]
		public void CollisionTreeFindsPairsAndObjectsTouchingAShape() {
			CollisionTree<Body> tree = new CollisionTree<Body>(true);
			// a and b are 1.5 apart with radii 1 and 1, so they touch; c, at x = 10, touches
			// neither.
			Body a = new Body(new CollisionCircle(new Vector2(0, 0), 1));
			Body b = new Body(new CollisionCircle(new Vector2(1.5f, 0), 1));
			Body c = new Body(new CollisionCircle(new Vector2(10, 0), 1));
			tree.addObject(a);
			tree.addObject(b);
			tree.addObject(c);

			List<string> pairs = new List<string>();
			// The lambda names a pair the same whichever way round it arrives, so a single "ab"
			// also shows the pair is reported once.
			tree.onCollisionsSelf((l, r) => pairs.Add(l == a || r == a ? (l == b || r == b ? "ab" : "ac") : "bc"));
			Assert.Equal(new[] { "ab" }, pairs);
			List<Body> hits = new List<Body>();
			// The point (10.5,0) lies inside c only.
			tree.onCollisions(new CollisionPoint(new Vector2(10.5f, 0)), hits.Add);
			Assert.Equal(new[] { c }, hits);

			// Moving and removing objects updates the pairs
			c.moveTo(new Vector2(0, 1.5f));
			// c now sits at (0,1.5), 1.5 from a, so the two touch; with b gone from the broadphase
			// "ac" is the only pair and nothing is left at (10.5,0).
			b.removeFromBroadphase();
			pairs.Clear();
			tree.onCollisionsSelf((l, r) => pairs.Add(l == a || r == a ? (l == b || r == b ? "ab" : "ac") : "bc"));
			Assert.Equal(new[] { "ac" }, pairs);
			Assert.False(tree.hasCollision(new CollisionPoint(new Vector2(10.5f, 0))));
		}
	}
}
