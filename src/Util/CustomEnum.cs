/*
 * Gives classes derived from CustomEnum<T> or CustomFlag<T> enum-like behaviour. Each constructed
 * instance registers itself in static tables kept per T and takes the next number from a per-T
 * counter. It can then be found by number or name and converted implicitly to and from that
 * number. CustomEnum keeps a SIZE instance that is moved past each new member. CustomFlag turns
 * each number into one bit and keeps a NONE instance worth zero.
 */
using System.Collections.Generic;
using System.Reflection;

using Loading;

namespace Util
{
    public class CustomEnum<T> : INamed where T : CustomEnum<T>
    {
        private static T CreateSize()
        {
            // T's members are made first (when SIZE is what is reached first), so SIZE counts them.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            return ReflectionUtil.CreateEmpty<T>();
        }

        /// <summary>
        /// Reset the custom enum statics to refresh in editor after code update
        /// </summary>
        protected static void ResetCustomEnumStatics() {
            Typecaster_ = new List<T>();
            StringCast_ = new Dictionary<string, T>();
            NextVal_ = 0;
            // SIZE is cleared before a new one is created, so no constructor run during the
            // recreation can swap values with the old SIZE; members created earlier keep their
            // val_ but are no longer in the tables.
            ReflectionUtil.SetStaticVarByName<T, T>(null, "SIZE");
            ReflectionUtil.SetStaticVarByName<T, T>(CreateSize(), "SIZE");
        }
        
        private static List<T> Typecaster_ = new List<T>();
        private static Dictionary<string, T> StringCast_ = new Dictionary<string, T>();

        private static int NextVal_ = 0;

        public readonly string name_;
        /// <summary>
        /// The initializer runs before the constructor body, so an instance created while NextVal_
        /// is 2 already holds 2 there and leaves the counter at 3.
        /// </summary>
        public readonly int val_ = NextVal_++;
        public static readonly T SIZE = CreateSize();

        protected CustomEnum(string name)
        {
            T converted = this as T;
            
            Typecaster_.Add(converted);
            // Unnamed members are still numbered and reachable through Typecast, but they keep a
            // null name_ and are absent from Parse and GetNames; a repeated name makes
            // Dictionary.Add throw.
            if(name != null && name != "") {
                this.name_ = name;
                StringCast_.Add(name, converted);
            }

            if(SIZE != null) {
                // val_ is readonly, so reflection rewrites it: the new member takes SIZE's
                // previous value, and SIZE takes NextVal_-1, the highest value handed out so far;
                // SIZE is then moved to the end of Typecaster_.
                var enumValField = typeof(T).GetField("val_", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                enumValField.SetValue(this, SIZE.val_);
                enumValField.SetValue(SIZE, NextVal_-1);
                // fix indices in the caster
                Typecaster_.Remove(SIZE);
                Typecaster_.Add(SIZE);
            }
        }

        public string getName()
        {
            return name_;
        }

        public override string ToString() {
            return name_;
        }

        // Interface

        public static T Typecast(int i)
        {
            // Indexes the list directly; a number outside the registered range throws
            // ArgumentOutOfRangeException.
            return Typecaster_[i];
        }

        public static T Parse(string name)
        {
            // An unknown name throws KeyNotFoundException; TryParse is the form that reports
            // failure instead.
            return StringCast_[name];
        }

        public static bool TryParse(string name, out T res) {
            return StringCast_.TryGetValue(name, out res);
        }

        public static List<string> GetNames()
        {
            return new List<string>(StringCast_.Keys);
        }

        public static string GetName(T type)
        {
            return type.name_;
        }


        // Converters
        public static implicit operator int(CustomEnum<T> enumObj)
        {
            return enumObj.val_;
        }

        public static implicit operator CustomEnum<T>(int i)
        {
            return (CustomEnum<T>)Typecaster_[i];
        }

        public static implicit operator T(CustomEnum<T> enumObj)
        {
            return enumObj as T;
        }
    }

    // Flag utility
    public static class CustomFlagUtils {
        public static readonly string NONE_NAME = "NONE";
    }

    // Flag class
    public class CustomFlag<T> : INamed where T : CustomFlag<T>
    {
        private static T CreateNull()
        {
            T res = ReflectionUtil.CreateEmpty<T>();
            // set the name
            var flagField = typeof(T).GetField("flag_", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            var nameField = typeof(T).GetField("name_", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            // flag_ and name_ are readonly, so reflection sets them. NONE goes into StringCast_
            // only, so Parse("NONE") and GetNames find it, but Typecast(0), COUNT, GetInstances
            // and GetNamesOfFlag never include it.
            flagField.SetValue(res, 0u);
            nameField.SetValue(res, CustomFlagUtils.NONE_NAME);
            
            StringCast_.Add(res.name_, res);

            return res;
        }
        
        public static IReadOnlyCollection<T> GetInstances() {
            return Typecaster_.Values;
        }

        public static int COUNT {
            get {
                return Typecaster_.Values.Count;
            }
        }

        public static uint ALL {
            get {
                return AllFlags_;
            }
        }

        private static Dictionary<uint, T> Typecaster_ = new Dictionary<uint, T>();
        private static Dictionary<string, T> StringCast_ = new Dictionary<string, T>();

        private static int NextVal_ = 0;

        public readonly string name_;
        public readonly int index_ = NextVal_++;
        public readonly uint flag_;
        private static uint AllFlags_ = 0;
        /// <summary>
        /// Declared after the dictionaries and AllFlags_ because static initializers run in textual
        /// order and CreateNull writes into StringCast_.
        /// </summary>
        public static readonly T NONE = CreateNull();

        protected CustomFlag(string name)
        {
            // Indices 0, 1, 2 give flags 1, 2, 4. C# masks the shift count to five bits, so a 33rd
            // member would get bit 1 again and Typecaster_.Add would throw on the duplicate key.
            flag_ = 1U << index_;
            T converted = this as T;
            // An unnamed flag still uses a bit and counts in ALL, but it cannot be looked up.
            if(name != null && name != "") {
                this.name_ = name;
                Typecaster_.Add(converted.flag_, converted);
                StringCast_.Add(name_, converted);
            }

            // The bits are distinct, so adding equals OR-ing: flags 1, 2 and 4 make ALL 7.
            AllFlags_ += flag_;
        }

        public string getName()
        {
            return name_;
        }

        public override string ToString() {
            return name_;
        }

        // Interface

        public static T Typecast(uint i)
        {
            return Typecaster_[i];
        }

        public static T Parse(string name)
        {
            return StringCast_[name];
        }

        public static List<string> GetNames()
        {
            return new List<string>(StringCast_.Keys);
        }

        public static string GetName(T type)
        {
            return type.name_;
        }


        // Converters
        public static implicit operator uint(CustomFlag<T> flagObj)
        {
            return flagObj.flag_;
        }

        public static implicit operator CustomFlag<T>(uint i)
        {
            // Only a single member's exact flag is found; a combined value such as 5 throws
            // KeyNotFoundException.
            return (CustomFlag<T>)Typecaster_[i];
        }

        public static implicit operator T(CustomFlag<T> flagObj)
        {
            return flagObj as T;
        }

        // flag utils
        public static uint GetFlagFromNames(List<string> flagNames) {
            uint flagRes = 0u;
            foreach(string flagName in flagNames) {
                // Each parsed member converts to its flag_: with A = 1 and C = 4, ["A", "C"] gives
                // 5. "NONE" adds nothing, an empty list gives 0, and an unknown name throws.
                flagRes |= Parse(flagName);
            }
            return flagRes;
        }

        public static List<string> GetNamesOfFlag(uint flag)
        {
            var flagNames = new List<string>();
            foreach (T flagObj in GetInstances()) {
                // For flag 5, this lists the members holding bits 1 and 4, in the dictionary's
                // enumeration order; a flag of 0 yields an empty list.
                if((flagObj & flag) != 0u) {
                    flagNames.Add(flagObj.getName());
                }
            }
            return flagNames;
        }
    }
}
