namespace Math {
	public interface IBounded {
		//A 2D bounding box for a given object
		AABBox getBounds();
	}
}
