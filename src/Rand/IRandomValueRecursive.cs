using Util;

namespace Rand {
	/**
	 * A possibility of an IRandomizerRecursive, with the chance it is picked; picked, it gives zero
	 * or more values (it may itself be a randomizer).
	 */
	public interface IRandomValueRecursive<T> : IPossibility, IValueHolderUncertain<T> {
	}
}
