/*
 * Ragdoll obstacle contract: a moveable, freeable object that accepts uniform scaling.
 */
using Math;

using Util;

namespace Ragdoll {
	public interface RagdollObstacle : IMoveable, IFreeable {
		void setScaleUniform(float scale);
	}
}
