/*
 * Stand-in for Steamworks.NET's SteamAPI and its callback machinery. Nothing talks to a Steam client:
 * the stand-in keeps its state in memory (SteamStandIn) and queues every callback and call result;
 * SteamAPI.RunCallbacks hands them to the registered Callback<T> and CallResult<T> objects, as Steam
 * does once a frame.
 */
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static bool Initialized_;

        public static bool Init()
        {
            Initialized_ = true;
            return true;
        }

        internal static bool IsInitialized()
        {
            return Initialized_;
        }

        /// <summary>Delivers every queued callback, then every finished call result that has a CallResult set on it.</summary>
        public static void RunCallbacks()
        {
            List<object> callbacks = new List<object>(PendingCallbacks_);
            PendingCallbacks_.Clear();
            foreach (object callbackInfo in callbacks)
            {
                foreach (ICallbackDispatcher c in new List<ICallbackDispatcher>(Callbacks_))
                {
                    c.dispatch(callbackInfo);
                }
            }

            List<KeyValuePair<ulong, PendingResult>> results = new List<KeyValuePair<ulong, PendingResult>>(PendingResults_);
            foreach (KeyValuePair<ulong, PendingResult> r in results)
            {
                ICallResultDispatcher callResult;
                if (BoundResults_.TryGetValue(r.Key, out callResult))
                {
                    PendingResults_.Remove(r.Key);
                    BoundResults_.Remove(r.Key);
                    callResult.dispatch(r.Value.result_, r.Value.ioFailure_);
                }
            }
        }

        internal interface ICallbackDispatcher
        {
            void dispatch(object callbackInfo);
        }

        internal interface ICallResultDispatcher
        {
            void dispatch(object result, bool ioFailure);
        }

        private struct PendingResult
        {
            public object result_;
            public bool ioFailure_;
        }

        internal static readonly List<ICallbackDispatcher> Callbacks_ = new List<ICallbackDispatcher>();
        private static readonly List<object> PendingCallbacks_ = new List<object>();
        private static readonly Dictionary<ulong, PendingResult> PendingResults_ = new Dictionary<ulong, PendingResult>();
        internal static readonly Dictionary<ulong, ICallResultDispatcher> BoundResults_ = new Dictionary<ulong, ICallResultDispatcher>();
        private static ulong NextCall_ = 1;

        internal static void QueueCallback(object callbackInfo)
        {
            PendingCallbacks_.Add(callbackInfo);
        }

        /// <summary>Starts an asynchronous call whose result is ready for the next RunCallbacks; ioFailure when offline.</summary>
        internal static SteamAPICall_t QueueResult(object result)
        {
            SteamAPICall_t handle = new SteamAPICall_t(NextCall_++);
            PendingResults_[handle.m_SteamAPICall] = new PendingResult { result_ = result, ioFailure_ = !SteamStandIn.Online_ };
            return handle;
        }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    public sealed class Callback<T> : SteamAPI.ICallbackDispatcher
    {
        private readonly Action<T> func_;

        private Callback(Action<T> func)
        {
            func_ = func;
        }

        public static Callback<T> Create(Action<T> func)
        {
            Callback<T> c = new Callback<T>(func);
            SteamAPI.Callbacks_.Add(c);
            return c;
        }

        void SteamAPI.ICallbackDispatcher.dispatch(object callbackInfo)
        {
            if (callbackInfo is T)
            {
                func_((T)callbackInfo);
            }
        }
    }

    public sealed class CallResult<T> : SteamAPI.ICallResultDispatcher
    {
        private readonly Action<T, bool> func_;
        private ulong handle_;

        private CallResult(Action<T, bool> func)
        {
            func_ = func;
        }

        public static CallResult<T> Create(Action<T, bool> func)
        {
            return new CallResult<T>(func);
        }

        /// <summary>Routes the result of that call to this object's function; a call set before it is dropped.</summary>
        public void Set(SteamAPICall_t handle)
        {
            SteamAPI.BoundResults_.Remove(handle_);
            handle_ = handle.m_SteamAPICall;
            SteamAPI.BoundResults_[handle_] = this;
        }

        void SteamAPI.ICallResultDispatcher.dispatch(object result, bool ioFailure)
        {
            func_((T)result, ioFailure);
        }
    }
}
