using Util;

using UnityEngine;

namespace Movement {
	/**
	 * A movement target that may contain more information than a simple position.
	 */
	public interface IMoveTarget : IFreeable {
		bool hasReached(Vector2 pos);
		bool overridesOrientation(Vector2 currPos, float moveDist);
		Vector2 getTargetAtDist(Vector2 currPos, ref float moveDist);
		Vector2 getTargetPosition();
		Vector2 getEntryTangent();
		float getEntryTolerance();
	}
}
