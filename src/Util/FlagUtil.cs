/*
 * Converts between enum values or small integers and single-bit positions in a 32-bit flag mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Util {
    public static class FlagUtil
    {
        public static uint asFlag(this int val)
        {
            // Bit position becomes a mask, e.g. 3 gives 8; the shift uses only the count's low
            // five bits.
            return 1u << val;
        }

        public static uint asFlag<T>(this T enumVal)
        where T : Enum
        {
            return asFlag(Convert.ToInt32(enumVal));
        }

        public static IEnumerable<T> Values<T>() where T : Enum {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static List<T> toEnumList<T>(this uint flags) where T : Enum
        {
            var rtrn = new List<T>();
            var TType = typeof(T);
            // Bit i set adds the enum value whose underlying number is i, e.g. flags 5 gives
            // values 0 and 2.
            for (int i = 0; i < 32; i++)
            {
                if ((flags & 1) == 1)
                {
                    rtrn.Add((T)Enum.ToObject(TType, i));
                }
                flags >>= 1;
            }
            return rtrn;
        }
    }
}
