// Tests of Mover: it reaches its target.
using Movement;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class MovementTests {
		[Fact]
		public void MoverReachesItsTarget() {
			Mover mover = new Mover(new Vector2(0, 0), 10, 20, 180);
			Vector2 target = new Vector2(10, 5);
			mover.setTargetPos(target);
			// The loop ends on an exact match with the target or after 200 steps of 0.05 s, which
			// is 10 s; the assert needs exact equality.
			for (int i = 0; i < 200 && mover.getPosition() != target; i++) {
				mover.update(0.05f);
			}
			Assert.Equal(target, mover.getPosition());
		}
	}
}
