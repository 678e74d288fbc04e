using UnityEngine;

namespace Movement {
	/**
	 * A movement target positioned at t-values along an orbit reference.
	 */
	public interface IOrbitTarget {
		float getSuitableEntryT(Vector2 from, float entryTolerance = 15);
		Vector2 getOrbitPosition(float t);
		Math.ICurve2D getOrbitRef();
		Vector2 getOrbitTangent(float t);
	}
}
