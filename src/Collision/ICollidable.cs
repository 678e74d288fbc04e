namespace Collision {
	/**
	 * A simple solid collider.
	 */
	public interface ICollidable : Math.IMoveable {
		bool collidesWithShape(CollisionShape shape);
	}
}
