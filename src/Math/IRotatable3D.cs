/*
 * Object whose 3D rotation is read or set by quaternion, Euler angles, or look direction.
 */
using UnityEngine;

namespace Math {
	public interface IRotatable3D {
		Quaternion getRotation();
		Vector3 getEulerAngles();
		void setRotation(Quaternion rotation);
		void setEulerAngles(Vector3 eulerAngles);
		void setLookAt(Vector3 dir);
	}
}
