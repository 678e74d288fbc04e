/*
 * Keeps listeners of one event type and calls them in the order they were added when dispatch
 * runs. A listener added or removed during a dispatch takes effect from the next one.
 */
using System;
using System.Collections.Generic;

namespace Util
{
    public class EventDispatcher<T> : IEventDispatcher<T>
    {
        public void addEventListener(Action<T, bool> listener)
        {
            listeners_.Add(listener);
        }

        public void removeEventListener(Action<T, bool> listener)
        {
            listeners_.Remove(listener);
        }

        public void dispatch(T value, bool flag)
        {
            Action<T, bool>[] listeners = listeners_.ToArray();
            for (int i = 0; i < listeners.Length; ++i)
                listeners[i](value, flag);
        }

        public void free()
        {
            listeners_.Clear();
        }

        private readonly List<Action<T, bool>> listeners_ = new List<Action<T, bool>>();
    }
}
