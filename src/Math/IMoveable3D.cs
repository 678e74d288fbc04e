/*
 * Object with a 3D position that moves by an offset or to a point.
 */
using UnityEngine;

namespace Math {
	public interface IMoveable3D {
		Vector3 getPosition3D();
		void move3D(Vector3 dist);
		void moveTo3D(Vector3 pos);
	}
}
