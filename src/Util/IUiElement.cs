/*
 * UI element with bounds and position that reports minimum size and lays out within allocated
 * bounds.
 */
using Math;

using UnityEngine;

namespace Util {
	public interface IUiElement : IBounded, IMoveable {
		Vector2 getMinDims();

		void updateLayout(AABBox allocatedBounds);
	}
}
