namespace Util {
	/**
	 * Interface for an object pool.
	 */
	public interface Pool<T> : ICountedResetable where T : class, IFreeable {
		T create();
		void free(T instance);
	}
}
