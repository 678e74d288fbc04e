namespace Math {
	public interface IRotatable {
		float getOrientation();

		// Set the direction of this object in degrees
		void setOrientation(float angleDeg);
	}
}
