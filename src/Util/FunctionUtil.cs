/*
 * Partial application of delegates: fix the first or last arguments of an Action and get an
 * Action of the rest. DoNothing is an Action that does nothing.
 */
using System;

namespace Util
{
    public static class FunctionUtil
    {
        public static Action Bind<A>(Action<A> action, A a)
        {
            return () => action(a);
        }

        public static Action<A> BindLast<A, B>(Action<A, B> action, B b)
        {
            return (A a) => action(a, b);
        }

        public static Action<A, B> BindLast<A, B, C>(Action<A, B, C> action, C c)
        {
            return (A a, B b) => action(a, b, c);
        }

        public static Action<B, C> BindFirst<A, B, C>(Action<A, B, C> action, A a)
        {
            return (B b, C c) => action(a, b, c);
        }

        public static Action<C> BindFirst<A, B, C>(Action<A, B, C> action, A a, B b)
        {
            return (C c) => action(a, b, c);
        }

        public static Action<C, D> BindFirst<A, B, C, D>(Action<A, B, C, D> action, A a, B b)
        {
            return (C c, D d) => action(a, b, c, d);
        }

        public static void DoNothing()
        {
        }
    }
}
