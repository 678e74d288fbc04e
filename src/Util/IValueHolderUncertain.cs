using System.Collections.Generic;

namespace Util {
	/**
	 * An interface for objects that hold zero or more value objects.
	 */
	public interface IValueHolderUncertain<T> {
		bool tryGetValues(List<T> outValues);
	}
}
