/*
 * Freeable dispatcher that registers and removes listeners receiving a T and a bool.
 */
using System;

namespace Util {
	public interface IEventDispatcher<T> : IFreeable {
		void addEventListener(Action<T, bool> listener);
		void removeEventListener(Action<T, bool> listener);
	}
}
