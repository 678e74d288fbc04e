/*
 * Read-only view of a mover's position, speed limits, acceleration and rotation values.
 */
using UnityEngine;

namespace Movement {
	public interface IReadOnlyMover {
		Vector2 getPosition();
		float getSpd();
		float getMaxSpd();
		float getAccel();
		float getOrientation();
		float getRotationSpd();
	}
}
