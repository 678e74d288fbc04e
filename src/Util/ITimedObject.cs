namespace Util {
	/**
	 * An interface for objects that plan to finish in a set amount of time (like cooldowns).
	 */
	public interface ITimedObject : IFinishable {
		float getUnusedTime();
	}
}
