// Tests of the Math jobs: AABBox overlap and containment, Range/RangeI, Bezier value and length, arc-length walks, Triangulate, culture-free parsing.
using System.Collections.Generic;
using System.Globalization;
using Math;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class MathTests {
		[Fact]
		public void AABBoxOverlapAndContainment() {
			// A box that only shares the edge value 10 with this one does not collide with it, and
			// a box that sticks out of it is not contained.
			AABBox box = new AABBox(0, 10, 0, 10);
			Assert.True(box.collidesWith(new AABBox(5, 15, 5, 15)));
			Assert.False(box.collidesWith(new AABBox(10, 20, 0, 10)));
			Assert.True(box.contains(new AABBox(1, 9, 1, 9)));
			Assert.False(box.contains(new AABBox(5, 15, 5, 15)));
			Assert.True(box.containsPos(new Vector2(3, 7)));
			Assert.False(box.containsPos(new Vector2(3, 11)));
		}

		[Fact]
		public void RangesMapRatiosAndClamp() {
			// With start 2 and end 6: getValue(0.25) is 2 + 0.25 * 4 = 3, getRatio(5) is (5 - 2) /
			// 4 = 0.75, and getBoundedValue(1.5) caps the ratio at 1, which gives 6.
			Range range = new Range(2, 6);
			Assert.Equal(3f, range.getValue(0.25f));
			Assert.Equal(0.75f, range.getRatio(5));
			Assert.Equal(6f, range.clamp(7));
			Assert.Equal(6f, range.getBoundedValue(1.5f));

			RangeI rangeI = new RangeI(0, 10);
			// 0.34 of 10 is 3.4, and the expected integer result is 3.
			Assert.Equal(3, rangeI.getValue(0.34f));
			Assert.Equal(0, rangeI.clamp(-4));
			Assert.False(rangeI.inBounds(11));
		}

		[Fact]
		public void BezierGivesValueAndLength() {
			// B(t) = (10t, 20t(1-t)); its arc length is 14.789
			Curve2DBezier curve = new Curve2DBezier(new Vector2(0, 0), new Vector2(5, 10), new Vector2(10, 0));
			// At t = 0.5 the weights are 0.25, 0.5 and 0.25: x is 0.5 * 5 + 0.25 * 10 = 5 and y is
			// 0.5 * 10 = 5.
			Assert.Equal(new Vector2(5, 5), curve.getValue(0.5f));
			Assert.InRange(curve.getApproxLength(), 14.7f, 14.79f);
		}

		[Fact]
		public void NormalizedValueAndTangentFollowArcLength() {
			Curve2DLinear line = new Curve2DLinear(new Vector2(0, 0), new Vector2(16, 0));
			// The line is 16 long, so half its length lands at (8, 0).
			Assert.Equal(new Vector2(8, 0), line.getNormalizedValue(0.5f));

			// Halfway along a symmetric arch the curve runs level
			Curve2DBezier arch = new Curve2DBezier(new Vector2(0, 0), new Vector2(5, 10), new Vector2(10, 0));
			Assert.InRange(Vector2.Angle(arch.getNormalizedTangent(0.5f), new Vector2(1, 0)), 0f, 2f);
		}

		[Fact]
		public void TriangulateCutsConcavePolygonIntoInsideTriangles() {
			// An arrow head: its notch (2,1) makes it concave; its area is 6
			List<Vector2> points = new List<Vector2> { new Vector2(0, 0), new Vector2(2, 1), new Vector2(4, 0), new Vector2(2, 4) };
			// Four points give two triangles, so six indices. The area is the outer triangle
			// (0,0), (4,0), (2,4), whose area is 8, minus the notch triangle (0,0), (2,1), (4,0),
			// whose area is 2, giving 6.
			int[] indices = PolygonUtil.Triangulate(points);
			Assert.Equal(6, indices.Length);
			float area = 0;
			for (int i = 0; i < indices.Length; i += 3) {
				area += Mathf.Abs(PolygonUtil.ComputeArea(new List<Vector2> { points[indices[i]], points[indices[i + 1]], points[indices[i + 2]] }));
			}
			Assert.Equal(6f, area, 3);
		}

		[Fact]
		public void VectorsParseWhateverTheMachineCulture() {
			CultureInfo previous = CultureInfo.CurrentCulture;
			CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = ".";
			// The same comma-decimal culture as in the loading test; the finally block restores
			// the previous culture even if an assert fails.
			CultureInfo.CurrentCulture = comma;
			try {
				Assert.Equal(new Vector2(1.5f, -2f), Vector2Util.FromString("(1.5, -2)"));
				Assert.Equal(2.5f, Range.Parse("[0.5, 2.5]").end_);
			} finally {
				CultureInfo.CurrentCulture = previous;
			}
		}
	}
}
