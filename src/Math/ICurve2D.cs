/*
 * Contract for a 2D curve sampled by t, giving points, tangents and approximate lengths, with
 * optional uint precision for normalized sampling.
 */
using UnityEngine;

namespace Math {
	public interface ICurve2D {
		Vector2 getValue(float t);

		float getApproxLength();
		float getApproxLength(uint precision);

		Vector2 getTangent(float t);

		Vector2 getNormalizedValue(float t);
		Vector2 getNormalizedValue(float t, uint precision);

		Vector2 getNormalizedTangent(float t);
		Vector2 getNormalizedTangent(float t, uint precision);
	}
}
