namespace Util {
	/**
	 * A named interface.
	 */
	public interface INamed {
		string getName();
	}
}
