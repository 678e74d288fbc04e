/*
 * Object scaled separately on x and y, set from two floats or a vector.
 */
using UnityEngine;

namespace Math {
	public interface IScalable {
		void setScale(float scaleX, float scaleY);
		void setScale(Vector2 scale);
		Vector2 getScale();
	}
}
