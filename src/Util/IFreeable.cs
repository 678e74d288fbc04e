namespace Util {
	/**
	 * An interface to free memory in an object.
	 */
	public interface IFreeable {
		void free();
	}
}
