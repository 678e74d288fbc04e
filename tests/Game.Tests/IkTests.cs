// Tests of CcdSystem: a chain bends towards a target within its joint limits.
using System.Collections.Generic;
using Ik;
using Math;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class IkTests {
		[Fact]
		public void CcdSystemBendsAChainTowardsATargetWithinItsLimits() {
			// Three joints of length 1 pointing along +x, each allowed to bend up to 60 degrees
			CcdSystem chain = new CcdSystem(new Vector2(0, 0), 0);
			for (int i = 0; i < 3; i++) {
				chain.addJoint(1, new Range(-60, 60));
			}
			Vector2 target = new Vector2(1, 2);
			chain.updateToTarget(target, 50);
			List<Vector2> points = chain.getPoints();
			Assert.Equal(4, points.Count);
			Assert.InRange(Vector2Util.Dist(points[3], target), 0f, 0.05f);

			// A target behind the root is out of reach: no joint bends past its limit
			chain.updateToTarget(new Vector2(-3, 0), 50);
			points = chain.getPoints();
			float heading = 0;
			for (int i = 1; i < points.Count; i++) {
				Assert.Equal(1f, Vector2Util.Dist(points[i - 1], points[i]), 3);
				float orientation = Vector2Util.GetOrientation(points[i] - points[i - 1]);
				Assert.InRange(Mathf.Abs(MathUtil.ClampedAngle(orientation - heading)), 0f, 60.01f);
				heading = orientation;
			}
		}
	}
}
