/*
 * Keeps a stack of states whose top is the active one: setting replaces the whole stack, pushing
 * pauses the current top, and popping exits it and resumes the one beneath. Each state receives
 * enter, exit, pause and resume hooks, and onChange runs after every change.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Util
{
    public class State
    {
        /// <summary>
        /// Internal wrappers let the machine trigger the protected hooks that subclasses override.
        /// </summary>
        internal void callEnter()
        {
            enter();
        }
        protected virtual void enter() { }
        internal void callExit()
        {
            exit();
        }
        protected virtual void exit() { }
        internal void callResume()
        {
            resume();
        }
        protected virtual void resume() { }
        internal void callPause()
        {
            pause();
        }
        protected virtual void pause() { }
    }
    public class StateMachine<T> where T : State
    {
        /// <summary>
        /// Mirrors the last list entry, or null when the stack is empty.
        /// </summary>
        private T top_ = default(T);
        protected readonly List<T> states_ = new List<T>();
        public T getState() { return top_; }
        protected virtual void onChange()
        {
        }
        public void setState(T state)
        {
            while (states_.Count > 0)
            {
                states_.Pop().callExit();
            }
            states_.Add(state);
            top_ = state;
            state.callEnter();
            onChange();
        }
        public void popState()
        {
            if (states_.Count > 0)
                states_.Pop().callExit();
            if (states_.Count > 0)
            {
                top_ = states_.Last();
                top_.callResume();
            }
            else
            {
                top_ = default(T);
            }
            onChange();
        }

        public void pushState(T state)
        {
            // Only pause when a state exists, since top_ is null on an empty stack.
            if (states_.Count > 0)
            {
                top_.callPause();
            }
            states_.Add(state);
            top_ = state;
            top_.callEnter();
            onChange();
        }
    }
}
