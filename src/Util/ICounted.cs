namespace Util {
	/**
	 * An interface for counting how many objects have been created and are in use.
	 */
	public interface ICounted {
		int getTotalInstances();
		int getInstancesInUse();
	}
}
