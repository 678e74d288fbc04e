/*
 * Turns an action into a console command: a function over the argument string typed after the
 * command name. The string is split on spaces, each piece is parsed to the action's parameter type,
 * and the action runs; the returned text is printed, empty when there is nothing to say.
 */
using System;
using Util;

namespace GameUtil
{
    public static class CommandLineable
    {
        public static Func<string, string> ToCommandLineable(this Action callback)
        {
            return arg => Run(arg, 0, a => callback());
        }

        public static Func<string, string> ToCommandLineable<T>(this Action<T> callback)
        {
            return arg => Run(arg, 1, a => callback(Parse<T>(a[0])));
        }

        public static Func<string, string> ToCommandLineable<T1, T2>(this Action<T1, T2> callback)
        {
            return arg => Run(arg, 2, a => callback(Parse<T1>(a[0]), Parse<T2>(a[1])));
        }

        public static Func<string, string> ToCommandLineable<T1, T2, T3>(this Action<T1, T2, T3> callback)
        {
            return arg => Run(arg, 3, a => callback(Parse<T1>(a[0]), Parse<T2>(a[1]), Parse<T3>(a[2])));
        }

        public static Func<string, string> ToCommandLineable<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> callback)
        {
            return arg => Run(arg, 4, a => callback(Parse<T1>(a[0]), Parse<T2>(a[1]), Parse<T3>(a[2]), Parse<T4>(a[3])));
        }

        public static Func<string, string> ToCommandLineable<T1, T2, T3, T4, T5>(this Action<T1, T2, T3, T4, T5> callback)
        {
            return arg => Run(arg, 5, a => callback(Parse<T1>(a[0]), Parse<T2>(a[1]), Parse<T3>(a[2]), Parse<T4>(a[3]), Parse<T5>(a[4])));
        }

        /// <summary>
        /// Calls invoke with exactly count arguments; a wrong count or an argument that does not parse
        /// gives the text to print instead.
        /// </summary>
        private static string Run(string arg, int count, Action<string[]> invoke)
        {
            string[] args = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length != count)
            {
                return "expected " + count + " argument(s), got " + args.Length;
            }
            try
            {
                invoke(args);
            }
            catch (FormatException e)
            {
                return e.Message;
            }
            return "";
        }

        private static T Parse<T>(string val)
        {
            T res;
            if (!GenericUtil.TryParse(val, out res))
            {
                throw new FormatException("cannot read " + val + " as " + typeof(T).Name);
            }
            return res;
        }
    }
}
