/*
 * Uncertain value holder that exposes its recursive random values as a read-only list.
 */
using System.Collections.Generic;

using Util;

namespace Rand {
	public interface IRandomizerRecursive<T> : IValueHolderUncertain<T> {
		IReadOnlyList<IRandomValueRecursive<T>> getValues();
	}
}
