using Util;

namespace Rand {
	/**
	 * A value that an IRandomizer can pick, with the chance it is picked.
	 */
	public interface IRandomValue<T> : IPossibility, IValueHolder<T> {
	}
}
