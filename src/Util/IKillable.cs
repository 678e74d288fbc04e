using System;

namespace Util {
	/**
	 * An interface for objects that react to death events.
	 */
	public interface IKillable<T> where T : IKillable<T> {
		void addDeathListener(Action<T, bool> callback);
		void removeDeathListener(Action<T, bool> callback);
	}
}
