/*
 * Object with a 2D position that moves by an offset or to a point.
 */
using UnityEngine;

namespace Math {
	public interface IMoveable {
		Vector2 getPosition();
		void move(Vector2 dist);
		void moveTo(Vector2 pos);
	}
}
