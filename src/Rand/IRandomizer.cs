/*
 * Value holder that collects candidate values with chance weights, defaulting to one, and exposes
 * them.
 */
using System.Collections.Generic;

using Util;

namespace Rand {
	public interface IRandomizer<T> : IValueHolder<T> {
		void addValue(T val, float chance = 1);
		void addValue(IRandomValue<T> val);
		IReadOnlyList<IRandomValue<T>> getValues();
	}
}
