using System.Collections.Generic;

namespace Game {
	/**
	 * Constraints to validate an island position.
	 */
	public interface IConstraint {
		HashSet<Hex> gatherValid(IReadOnlyList<Landmark> landmarks, LandmarkTag constraintTag);
		bool isValidFrom(Hex startPos, LandmarkTag constraintTag);
	}
}
