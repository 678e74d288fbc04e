/*
 * Cloneable, moveable area with a radius and a position containment test.
 */
using System;

using UnityEngine;

namespace Math {
	public interface IArea : ICloneable, IMoveable {
		float getRadius();

		bool containsPos(Vector2 pos);
	}
}
