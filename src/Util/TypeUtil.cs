/*
 * Type names as saved in data files and type lookups. A condensed name is the type's full name
 * without assembly details; a constructed generic type writes its arguments' condensed names in
 * brackets, e.g. "System.Collections.Generic.List`1[Game.Hex]". Names are cached both ways.
 * Also: the test for a type of this game's code, the raw generic subclass test, and the
 * singleton (Instance_) of a type such as a Library.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Util
{
    /// <summary>
    /// Caches condensed names both ways for the life of the process; FullNames_ is filled lazily by
    /// the first name that isn't already cached.
    /// </summary>
    public static class TypeUtil
    {
        public static string GetCondensedName(Type type)
        {
            string name;
            // A type first resolved by GetTypeFromCondensedName is also stored here, so it gets
            // that same name back without being rebuilt.
            if (TypeToName_.TryGetValue(type, out name))
                return name;

            // Only constructed generics get brackets; an open definition such as List`1 falls
            // through to its plain FullName. The recursion handles nesting, e.g.
            // Dictionary<string, List<int>> gives
            // "System.Collections.Generic.Dictionary`2[System.String,System.Collections.Generic.List`1[System.Int32]]".
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                StringBuilder sb = new StringBuilder(type.GetGenericTypeDefinition().FullName);
                sb.Append('[');
                Type[] args = type.GetGenericArguments();
                for (int i = 0; i < args.Length; ++i)
                {
                    if (i > 0)
                        sb.Append(',');
                    sb.Append(GetCondensedName(args[i]));
                }
                sb.Append(']');
                name = sb.ToString();
            }
            else
            {
                name = type.FullName;
            }

            // Storing both directions lets GetTypeFromCondensedName parse this name straight from
            // the cache, without a lookup.
            TypeToName_[type] = name;
            NameToType_[name] = type;
            return name;
        }

        public static bool HasTypeWithCondensedName(string condensedName)
        {
            return GetTypeFromCondensedName(condensedName) != null;
        }

        /** \brief The type saved under condensedName, or null */
        public static Type GetTypeFromCondensedName(string condensedName)
        {
            if (string.IsNullOrEmpty(condensedName))
                return null;

            Type type;
            if (NameToType_.TryGetValue(condensedName, out type))
                return type;

            // open > 0 needs a definition name before '['. The Substring call strips the outer
            // brackets: for "G`1[A]", open is 3 and it keeps "A".
            int open = condensedName.IndexOf('[');
            if (open > 0 && condensedName[condensedName.Length - 1] == ']')
            {
                Type definition = GetTypeFromCondensedName(condensedName.Substring(0, open));
                List<string> argNames = SplitArguments(condensedName.Substring(open + 1, condensedName.Length - open - 2));
                Type[] args = new Type[argNames.Count];
                for (int i = 0; i < args.Length; ++i)
                {
                    args[i] = GetTypeFromCondensedName(argNames[i]);
                    // One unresolvable argument makes the whole name fail, and nothing is cached.
                    if (args[i] == null)
                        return null;
                }
                // The definition must be open and take exactly as many arguments as were parsed,
                // so MakeGenericType gets a matching count.
                if (definition == null || !definition.IsGenericTypeDefinition || definition.GetGenericArguments().Length != args.Length)
                    return null;
                type = definition.MakeGenericType(args);
            }
            else
            {
                type = FindByFullName(condensedName);
            }

            // Only hits are cached; a name that fails is resolved again on every call, including
            // the per-assembly fallback in FindByFullName.
            if (type != null)
            {
                NameToType_[condensedName] = type;
                TypeToName_[type] = condensedName;
            }
            return type;
        }

        private static List<string> SplitArguments(string args)
        {
            List<string> result = new List<string>();
            // depth counts the open brackets, so a comma inside a nested argument doesn't split:
            // "A[B,C],D" gives "A[B,C]" and "D".
            int depth = 0, start = 0;
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == '[') ++depth;
                else if (args[i] == ']') --depth;
                else if (args[i] == ',' && depth == 0)
                {
                    result.Add(args.Substring(start, i - start));
                    start = i + 1;
                }
            }
            // The text after the last top-level comma is the final argument; empty input yields
            // one empty name, which resolves to null.
            result.Add(args.Substring(start));
            return result;
        }

        private static Type FindByFullName(string fullName)
        {
            if (FullNames_ == null)
            {
                // Built once, from the assemblies loaded at first use.
                FullNames_ = new Dictionary<string, Type>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                    {
                        // When two assemblies share a full name, the first one scanned wins.
                        if (t != null && t.FullName != null && !FullNames_.ContainsKey(t.FullName))
                            FullNames_.Add(t.FullName, t);
                    }
                }
            }
            Type type;
            if (FullNames_.TryGetValue(fullName, out type))
                return type;
            // An assembly loaded after the scan
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Types found here aren't added to FullNames_, but the caller caches them in
                // NameToType_.
                type = assembly.GetType(fullName);
                if (type != null)
                    return type;
            }
            return null;
        }

        /** \brief True for a type of this game's own code (not .NET or Unity) */
        public static bool IsUserDefinedType(Type type)
        {
            // True only for types compiled into the same assembly as TypeUtil.
            return type.Assembly == typeof(TypeUtil).Assembly;
        }

        /** \brief True when type derives from (or is) a constructed form of the open generic type */
        public static bool IsSubclassOfRawGeneric(this Type type, Type openGeneric)
        {
            // Follows base classes only, never interfaces. For class X : List<int>,
            // X.IsSubclassOfRawGeneric(typeof(List<>)) is true.
            for (Type curr = type; curr != null && curr != typeof(object); curr = curr.BaseType)
            {
                Type raw = curr.IsGenericType ? curr.GetGenericTypeDefinition() : curr;
                if (raw == openGeneric)
                    return true;
            }
            return false;
        }

        /** \brief The singleton held in type's static Instance_ field or property */
        public static object GetInstance(Type type)
        {
            // FlattenHierarchy also finds public and protected static members of base classes, but
            // not their private ones.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            FieldInfo field = type.GetField("Instance_", flags);
            // A field named Instance_ is read before a property of that name is looked up.
            if (field != null)
                return field.GetValue(null);
            PropertyInfo property = type.GetProperty("Instance_", flags);
            // For a lazy Instance_ property like those in this code, reading it creates the
            // singleton on first use.
            return property == null ? null : property.GetValue(null);
        }

        public static T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        private static readonly Dictionary<Type, string> TypeToName_ = new Dictionary<Type, string>();
        private static readonly Dictionary<string, Type> NameToType_ = new Dictionary<string, Type>();
        private static Dictionary<string, Type> FullNames_;
    }
}
