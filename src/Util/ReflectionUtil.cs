/*
 * Reflection helpers for finding subclasses and implementers of a type, resolving types by name,
 * reading and writing fields by name, looking up methods and closed generic methods or types,
 * invoking methods, creating instances, and walking members up the base-type chain. Most lookups
 * go through a private static dictionary keyed by type, name or signature. Each dictionary is
 * filled on first request and never cleared, so repeat calls skip the reflection scan; field and
 * method misses are cached as null as well. The Invoke overloads borrow argument arrays from
 * ArrayUtil and hand them back after each call.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace Util
{
    public static class ReflectionUtil
    {
        /// <summary>
        /// Returns every type below the given one. For an interface that means every type
        /// assignable to it, including derived interfaces; for a class, every class inheriting from
        /// it at any depth. Types TypeUtil counts as user-defined use a one-time scan of the
        /// executing assembly only and receive the cache's own list, which callers must not change.
        /// Other types scan every loaded assembly and receive a fresh list.
        /// </summary>
        public static IReadOnlyList<Type> GetSubclasses(this Type type)
        {
            if (TypeUtil.IsUserDefinedType(type))
            {
                if (!UserSubclassesCached_)
                {
                    // The flag is set before the scan, so the scan runs at most once per app
                    // domain, even when it finds nothing for the requested type.
                    UserSubclassesCached_ = true;
                    // Each type is registered under all its interfaces and every base type, so one
                    // pass fills the entries for all ancestors at once.
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        CacheSubclassOfType(types[i]);
                    }
                }

                List<Type> ret;
                // A user-defined type that nothing derives from has no entry and gets a new empty
                // list instead.
                return SubclassCache_.TryGetValue(type, out ret) ? ret : new List<Type>();
            }

            // Non-user types answered earlier, or filled in as ancestors during the user-assembly
            // scan, are served from the cache as a copy.
            if (SubclassCache_.ContainsKey(type))
            {
                return new List<Type>(SubclassCache_[type]);
            }

            List<Type> subclassCollector = new List<Type>();

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            int l = assemblies.Length;
            // IsAssignableFrom also matches the interface itself; that match is dropped after the
            // loops.
            if (type.IsInterface)
            {
                for (int i = 0; i < l; i++)
                {
                    Type[] assemblyTypes = assemblies[i].GetTypes();
                    for (int j = 0; j < assemblyTypes.Length; j++)
                    {
                        Type currType = assemblyTypes[j];
                        if (type.IsAssignableFrom(currType))
                        {
                            subclassCollector.Add(currType);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < l; i++)
                {
                    Type[] assemblyTypes = assemblies[i].GetTypes();
                    for (int j = 0; j < assemblyTypes.Length; j++)
                    {
                        Type currType = assemblyTypes[j];
                        // IsSubclassOf excludes the type itself and matches classes at any depth
                        // below it.
                        if (currType.IsSubclassOf(type))
                        {
                            subclassCollector.Add(currType);
                        }
                    }
                }
            }

            // Drops the queried type, which the interface branch collects because a type is
            // assignable to itself.
            subclassCollector.Remove(type);
            // The cache keeps its own copy, so the caller may change the returned list without
            // touching the cache.
            SubclassCache_[type] = new List<Type>(subclassCollector);
            return subclassCollector;
        }

        /// <summary>
        /// Adds the type to the cache list of each interface it implements, including inherited
        /// ones, and of every class on its base chain up to System.Object. Example: for C : B with
        /// B : A, C is added under B, A and System.Object. The single guarded scan in GetSubclasses
        /// is the only caller, so no type is added twice.
        /// </summary>
        private static void CacheSubclassOfType(Type type)
        {
            List<Type> curr;

            Type[] interfaces = type.GetInterfaces();
            for (int i = 0, l = interfaces.Length; i < l; i++)
            {
                Type iface = interfaces[i];
                if (SubclassCache_.ContainsKey(iface))
                {
                    curr = SubclassCache_[iface];
                }
                else
                {
                    curr = new List<Type>();
                    SubclassCache_.Add(iface, curr);
                }

                curr.Add(type);
            }

            // An interface has no base type, so for an interface only the loop above applies.
            for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (SubclassCache_.ContainsKey(baseType))
                {
                    curr = SubclassCache_[baseType];
                }
                else
                {
                    curr = new List<Type>();
                    SubclassCache_.Add(baseType, curr);
                }

                curr.Add(type);
            }
        }

        /// <summary>
        /// Returns only types one level below. For a class, these are types whose BaseType is
        /// exactly it. For an interface, these are implementers whose own base type does not also
        /// implement it, so a class that gets the interface only by inheritance is left out.
        /// Results cover all loaded assemblies, are cached per type and are handed out as copies.
        /// </summary>
        public static List<Type> GetDirectSubclasses(this Type type)
        {
            if (DirectSubclassCache_.ContainsKey(type))
            {
                return new List<Type>(DirectSubclassCache_[type]);
            }

            List<Type> subclassCollector;

            if (type.IsInterface)
            {
                subclassCollector = new List<Type>(AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly => assembly.GetTypes(), (assembly, aType) => new { assembly, aType })
                    .Where(a => a.aType != type && type.IsAssignableFrom(a.aType) && !type.IsAssignableFrom(a.aType.BaseType))
                    .Select(a => a.aType));
            }
            else
            {
                subclassCollector = new List<Type>(AppDomain.CurrentDomain.GetAssemblies()
                   .SelectMany(assembly => assembly.GetTypes(), (assembly, aType) => new { assembly, aType })
                   .Where(a => a.aType.BaseType == type)
                   .Select(a => a.aType));
            }


            DirectSubclassCache_[type] = new List<Type>(subclassCollector);
            return subclassCollector;
        }

        /// <summary>
        /// Looks a type up by Type.FullName. The map is rebuilt while it is still empty, and in the
        /// editor on every miss, so assemblies loaded since the last build are found. In a player,
        /// a miss after the first build returns null without rescanning.
        /// </summary>
        public static Type GetTypeFromFullName(string name)
        {
            if ((Application.isEditor && !FullNameToClass_.ContainsKey(name)) || FullNameToClass_.Count == 0)
            {
                InitiateNameToTypeMaps();
            }

            if (FullNameToClass_.ContainsKey(name))
            {
                return FullNameToClass_[name];
            }

            return null;
        }

        public static Type GetTypeFromCondensedName(string condensedName)
        {
            // Names known to TypeUtil take priority. Otherwise the name is tried as a full name in
            // the same map GetTypeFromFullName uses, under the same rebuild rule.
            if (TypeUtil.HasTypeWithCondensedName(condensedName))
            {
                return TypeUtil.GetTypeFromCondensedName(condensedName);
            }
            if ((Application.isEditor && !FullNameToClass_.ContainsKey(condensedName)) || FullNameToClass_.Count == 0)
            {
                // Logged as an error each time the rebuild happens on this path, because it scans
                // every loaded assembly.
                Debug.LogError("Had to initialize Name to Type map for " + condensedName);
                InitiateNameToTypeMaps();
            }

            if (FullNameToClass_.ContainsKey(condensedName))
            {
                return FullNameToClass_[condensedName];
            }

            return null;
        }

        /// <summary>
        /// Adds every type of every loaded assembly under its FullName. The first type seen for a
        /// name keeps it, so a full name shared across assemblies resolves to whichever assembly
        /// GetAssemblies lists earlier. Existing entries are left alone, which lets editor rebuilds
        /// only add. The scan is timed under the profiler key passed to the start and stop calls.
        /// </summary>
        private static void InitiateNameToTypeMaps()
        {
            TimeProfiler.Instance_.startProfileWatch("typeMap");
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            for (int a = 0, l1 = assemblies.Length; a < l1; a++)
            {
                Assembly assembly = assemblies[a];
                Type[] types = assembly.GetTypes();

                for (int i = 0, l = types.Length; i < l; i++)
                {
                    Type type = types[i];

                    if (!FullNameToClass_.ContainsKey(type.FullName))
                    {
                        FullNameToClass_.Add(type.FullName, type);
                    }
                }
            }
            TimeProfiler.Instance_.stopProfileWatch("typeMap");
        }

        /// <summary>
        /// Finds the field on the object's runtime type, not on ValueType. The search covers public
        /// and non-public, instance and static fields up the base chain. If no field has that name,
        /// null is cached and SetValue on it throws NullReferenceException.
        /// </summary>
        public static void SetVarByName<ValueType>(object target, ValueType value, string varName)
        {
            FieldInfo field = GetCachedFieldInfo(target.GetType(), varName);
            field.SetValue(target, value);
        }
        /// <summary>
        /// Passes null as the target, so the named field must be static.
        /// </summary>
        public static void SetStaticVarByName<TargetType, ValueType>(ValueType value, string varName)
        {
            FieldInfo field = GetCachedFieldInfo(typeof(TargetType), varName);
            field.SetValue(null, value);
        }
        public static ValueType GetStaticVarByName<TargetType, ValueType>(string varName)
        {
            Type tgtType = typeof(TargetType);
            FieldInfo field = GetCachedFieldInfo(tgtType, varName);

            // Unboxing to the wrong ValueType throws InvalidCastException; for example, a boxed
            // int cannot be read as long.
            return (ValueType)field.GetValue(null);
        }
        public static object GetStaticVarByName(Type tgtType, string varName)
        {
            FieldInfo field = GetCachedFieldInfo(tgtType, varName);
            return field.GetValue(null);
        }
        /// <summary>
        /// Two-level cache, keyed by type and then field name. GetDeepField is used because
        /// GetField with FlattenHierarchy does not return private fields declared on base classes.
        /// </summary>
        private static FieldInfo GetCachedFieldInfo(Type tgtType, string varName)
        {
            Dictionary<string, FieldInfo> TargetCache;
            if (FieldCache_.ContainsKey(tgtType))
            {
                TargetCache = FieldCache_[tgtType];
            }
            else
            {
                TargetCache = new Dictionary<string, FieldInfo>();
                FieldCache_[tgtType] = TargetCache;
            }

            if (!TargetCache.ContainsKey(varName))
            {
                // A null result is stored too, so a missing field is searched for only once per
                // type and name.
                TargetCache[varName] = GetDeepField(tgtType, varName, ALL_FLAGS);
            }

            return TargetCache[varName];
        }

        /// <summary>
        /// Finds a method by name and optional parameter types using ALL_FLAGS, caching the result
        /// per holder type, name and signature key. With no types it calls GetMethod(name, flags),
        /// which throws AmbiguousMatchException if several overloads share the name. Missing
        /// methods are cached as null.
        /// </summary>
        public static MethodInfo GetAnyMethod(this Type methodHolder, string methodName, params Type[] methodTypes)
        {
            Dictionary<string, Dictionary<string, MethodInfo>> holderMethodCache;
            if (MethodCache_.ContainsKey(methodHolder))
            {
                holderMethodCache = MethodCache_[methodHolder];
            }
            else
            {
                holderMethodCache = new Dictionary<string, Dictionary<string, MethodInfo>>();
                MethodCache_[methodHolder] = holderMethodCache;
            }

            Dictionary<string, MethodInfo> typeMethodCache;
            if (holderMethodCache.ContainsKey(methodName))
            {
                typeMethodCache = holderMethodCache[methodName];
            }
            else
            {
                typeMethodCache = new Dictionary<string, MethodInfo>();
                holderMethodCache[methodName] = typeMethodCache;
            }

            // Example: the parameter types (int, string) give the key
            // "System.Int32,System.String".
            string typeKey = GetMultiTypeKey(methodTypes);
            if (!typeMethodCache.ContainsKey(typeKey))
            {
                if (methodTypes.Length != 0)
                {
                    typeMethodCache[typeKey] = methodHolder.GetMethod(methodName, ALL_FLAGS, null, methodTypes, null);
                }
                else
                {
                    typeMethodCache[typeKey] = methodHolder.GetMethod(methodName, ALL_FLAGS);
                }
            }

            return typeMethodCache[typeKey];
        }
        /// <summary>
        /// Joins the full names with commas in order, so (A, B) and (B, A) give different keys. An
        /// empty list gives NO_METHODS_KEY.
        /// </summary>
        private static string GetMultiTypeKey(params Type[] methodTypes)
        {
            if (methodTypes.Length == 0)
            {
                return NO_METHODS_KEY;
            }

            StringBuilder sb = new StringBuilder(methodTypes[0].FullName);
            for (int i = 1, l = methodTypes.Length; i < l; i++)
            {
                sb.Append(',').Append(methodTypes[i].FullName);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Closes a generic method definition over one type argument. The result is cached per open
        /// method and argument, so MakeGenericMethod runs once per pair.
        /// </summary>
        public static MethodInfo MakeGeneric(this MethodInfo info, Type genericT)
        {
            Dictionary<Type, MethodInfo> infoCache;
            if (GenericMethodCache_.ContainsKey(info))
            {
                infoCache = GenericMethodCache_[info];
            }
            else
            {
                infoCache = new Dictionary<Type, MethodInfo>();
                GenericMethodCache_[info] = infoCache;
            }

            if (!infoCache.ContainsKey(genericT))
            {
                MethodInfo genericInfo = info.MakeGenericMethod(genericT);
                infoCache[genericT] = genericInfo;
                return genericInfo;
            }
            return infoCache[genericT];
        }
        /// <summary>
        /// The two-argument form is keyed by the comma-joined full names of both arguments, in the
        /// order given.
        /// </summary>
        public static MethodInfo MakeGeneric(this MethodInfo info, Type firstGenericT, Type secondGenericT)
        {
            Dictionary<string, MethodInfo> infoCache;
            if (MultiGenericMethodCache_.ContainsKey(info))
            {
                infoCache = MultiGenericMethodCache_[info];
            }
            else
            {
                infoCache = new Dictionary<string, MethodInfo>();
                MultiGenericMethodCache_[info] = infoCache;
            }

            string methodKey = GetMultiTypeKey(firstGenericT, secondGenericT);

            if (!infoCache.ContainsKey(methodKey))
            {
                MethodInfo genericInfo = info.MakeGenericMethod(firstGenericT, secondGenericT);
                infoCache[methodKey] = genericInfo;
                return genericInfo;
            }
            return infoCache[methodKey];
        }

        /// <summary>
        /// Closes an open generic type over one argument, cached per pair; for example,
        /// typeof(List&lt;&gt;) with int gives List&lt;int&gt;. baseType must be a generic type
        /// definition with one parameter.
        /// </summary>
        public static Type MakeGeneric(this Type baseType, Type genericT)
        {
            Dictionary<Type, Type> infoCache;
            if (GenericTypeCache_.ContainsKey(baseType))
            {
                infoCache = GenericTypeCache_[baseType];
            }
            else
            {
                infoCache = new Dictionary<Type, Type>();
                GenericTypeCache_[baseType] = infoCache;
            }

            if (!infoCache.ContainsKey(genericT))
            {
                Type genericType = baseType.MakeGenericType(genericT);
                infoCache[genericT] = genericType;
                return genericType;
            }
            return infoCache[genericT];
        }

        /// <summary>
        /// Inside this extension, info.Invoke(obj, parameters) binds to the instance method
        /// MethodBase.Invoke, which C# prefers over extensions, so this method does not call
        /// itself.
        /// </summary>
        public static object Invoke(this MethodInfo info, object obj, params object[] parameters)
        {
            return info.Invoke(obj, parameters);
        }
        public static object Invoke(this MethodInfo info, object obj)
        {
            // MethodBase.Invoke takes a null argument array for a parameterless method.
            return info.Invoke(obj, null);
        }
        /// <summary>
        /// The fixed-arity overloads ask ArrayUtil for an array of the needed length, fill it,
        /// invoke, then free it. The invoked method must be finished with the array before it is
        /// freed.
        /// </summary>
        public static object Invoke(this MethodInfo info, object obj, object param1)
        {
            object[] paras = ArrayUtil.GetCachedObjArray(1);
            paras[0] = param1;
            var val = info.Invoke(obj, paras);
            ArrayUtil.free(paras);
            return val;
        }
        public static object Invoke(this MethodInfo info, object obj, object param1, object param2)
        {
            object[] paras = ArrayUtil.GetCachedObjArray(2);
            paras[0] = param1;
            paras[1] = param2;
            var val = info.Invoke(obj, paras);
            ArrayUtil.free(paras);
            return val;
        }
        public static object Invoke(this MethodInfo info, object obj, object param1, object param2, object param3)
        {
            object[] paras = ArrayUtil.GetCachedObjArray(3);
            paras[0] = param1;
            paras[1] = param2;
            paras[2] = param3;
            var val = info.Invoke(obj, paras);
            ArrayUtil.free(paras);
            return val;
        }
        public static object Invoke(this MethodInfo info, object obj, object param1, object param2, object param3, object param4)
        {
            object[] paras = ArrayUtil.GetCachedObjArray(4);
            paras[0] = param1;
            paras[1] = param2;
            paras[2] = param3;
            paras[3] = param4;
            var val = info.Invoke(obj, paras);
            ArrayUtil.free(paras);
            return val;
        }
        public static object Invoke(this MethodInfo info, object obj, object param1, object param2, object param3, object param4, object param5)
        {
            object[] paras = ArrayUtil.GetCachedObjArray(5);
            paras[0] = param1;
            paras[1] = param2;
            paras[2] = param3;
            paras[3] = param4;
            paras[4] = param5;
            var val = info.Invoke(obj, paras);
            ArrayUtil.free(paras);
            return val;
        }

        public static object CreateDefault(this Type objType)
        {
            // Calls the parameterless instance constructor, public or not. GetConstructor returns
            // null when there is none, and calling Invoke on that null throws
            // NullReferenceException.
            return objType.GetConstructor(PUBLIC_FLAGS, null, Type.EmptyTypes, null).Invoke(null);
        }

        public static T CreateDefault<T>()
        {
            return (T)CreateDefault(typeof(T));
        }

        /// <summary>
        /// Builds an instance through the first constructor GetConstructors reports, giving each
        /// parameter its default: value types get a default instance (0 for int, false for bool)
        /// and reference types get null. Reflection fixes no constructor order, so which
        /// constructor comes first is not guaranteed. A type with no instance constructor makes the
        /// [0] index throw.
        /// </summary>
        public static T CreateEmpty<T>()
        {
            ConstructorInfo info = typeof(T).GetConstructors(PUBLIC_FLAGS)[0];
            ParameterInfo[] paramInf = info.GetParameters();

            List<object> nullParams = new List<object>();
            foreach (ParameterInfo param in paramInf)
            {
                if (param.ParameterType.IsValueType)
                {
                    nullParams.Add(Activator.CreateInstance(param.ParameterType));
                }
                else
                {
                    nullParams.Add(null);
                }
            }

            object val;
            // An empty argument list is passed to the constructor as null.
            if (nullParams.Count > 0)
            {
                val = info.Invoke(nullParams.ToArray());
            }
            else
            {
                val = info.Invoke(null);
            }
                return (T)val;
        }

        /// <summary>
        /// Returns the fields of the type and all its bases, with base-class fields first; for C :
        /// B, B's declared fields come before C's. The default flags take instance fields of any
        /// visibility.
        /// </summary>
        public static List<FieldInfo> GetDeepFields(this Type type)
        {
            return GetDeepFields(type, PUBLIC_FLAGS);
        }
        public static List<FieldInfo> GetDeepFields(this Type type, BindingFlags flags)
        {
            // DeclaredOnly makes each level report only its own fields, so inherited fields are
            // not repeated once per subclass.
            return GetDeepFieldsHelper(type, flags | BindingFlags.DeclaredOnly);
        }
        private static List<FieldInfo> GetDeepFieldsHelper(this Type type, BindingFlags flags)
        {
            List<FieldInfo> infos;
            if (type.BaseType == null)
            {
                infos = new List<FieldInfo>();
            }
            else
            {
                infos = GetDeepFieldsHelper(type.BaseType, flags);
            }

            infos.AddRange(type.GetFields(flags));
            return infos;
        }
        public static FieldInfo GetDeepField(this Type type, string name)
        {
            return GetDeepField(type, name, PUBLIC_FLAGS);
        }
        /// <summary>
        /// Unlike the list version, this adds no DeclaredOnly. Each level's GetField may also see
        /// inherited public fields, and the search walks up only while the result is null.
        /// </summary>
        public static FieldInfo GetDeepField(this Type type, string name, BindingFlags flags)
        {
            return GetDeepFieldHelper(type, name, flags);
        }
        private static FieldInfo GetDeepFieldHelper(this Type type, string name, BindingFlags flags)
        {
            FieldInfo info = type.GetField(name, flags);
            if (info == null && type.BaseType != null)
            {
                info = GetDeepFieldHelper(type.BaseType, name, flags);
            }

            return info;
        }

        public static List<MemberInfo> GetDeepMembers(this Type type)
        {
            return GetDeepMembers(type, PUBLIC_FLAGS);
        }
        public static List<MemberInfo> GetDeepMembers(this Type type, BindingFlags flags)
        {
            return GetDeepMembersHelper(type, flags | BindingFlags.DeclaredOnly);
        }
        private static List<MemberInfo> GetDeepMembersHelper(this Type type, BindingFlags flags)
        {
            List<MemberInfo> infos;
            if (type.BaseType == null)
            {
                infos = new List<MemberInfo>();
            }
            else
            {
                infos = GetDeepMembersHelper(type.BaseType, flags);
            }

            infos.AddRange(type.GetMembers(flags));
            return infos;
        }

        public static MemberInfo[] GetDeepMember(this Type type, string name)
        {
            return GetDeepMember(type, name, PUBLIC_FLAGS);
        }
        public static MemberInfo[] GetDeepMember(this Type type, string name, BindingFlags flags)
        {
            // DeclaredOnly limits each step to one class, so the result holds only the same-named
            // members of the nearest class that declares any. For example, it returns that class's
            // overloads but not same-named members further up.
            return GetDeepMemberHelper(type, name, flags | BindingFlags.DeclaredOnly);
        }
        private static MemberInfo[] GetDeepMemberHelper(this Type type, string name, BindingFlags flags)
        {
            MemberInfo[] info = type.GetMember(name, flags);
            // GetMember signals no match with an empty array, so the length test is what moves the
            // search to the base type.
            if ((info == null || info.Length == 0) && type.BaseType != null)
            {
                info = GetDeepMemberHelper(type.BaseType, name, flags);
            }

            return info;
        }

        public static List<MethodInfo> GetDeepMethods(this Type type)
        {
            return GetDeepMethods(type, PUBLIC_FLAGS);
        }
        public static List<MethodInfo> GetDeepMethods(this Type type, BindingFlags flags)
        {
            return GetDeepMethodsHelper(type, flags | BindingFlags.DeclaredOnly);
        }
        private static List<MethodInfo> GetDeepMethodsHelper(this Type type, BindingFlags flags)
        {
            List<MethodInfo> infos;
            if (type.BaseType == null)
            {
                infos = new List<MethodInfo>();
            }
            else
            {
                infos = GetDeepMethodsHelper(type.BaseType, flags);
            }

            infos.AddRange(type.GetMethods(flags));
            return infos;
        }
        public static MethodInfo GetDeepMethod(this Type type, string name)
        {
            return GetDeepMethod(type, name, PUBLIC_FLAGS);
        }
        public static MethodInfo GetDeepMethod(this Type type, string name, BindingFlags flags)
        {
            // With DeclaredOnly, each class is checked alone, nearest first. A class declaring
            // several overloads of the name makes GetMethod throw AmbiguousMatchException instead
            // of moving up.
            return GetDeepMethodHelper(type, name, flags | BindingFlags.DeclaredOnly);
        }
        private static MethodInfo GetDeepMethodHelper(this Type type, string name, BindingFlags flags)
        {
            MethodInfo info = type.GetMethod(name, flags);
            if (info == null && type.BaseType != null)
            {
                info = GetDeepMethodHelper(type.BaseType, name, flags);
            }

            return info;
        }

        public static List<PropertyInfo> GetDeepProperties(this Type type)
        {
            return GetDeepProperties(type, PUBLIC_FLAGS);
        }
        public static List<PropertyInfo> GetDeepProperties(this Type type, BindingFlags flags)
        {
            return GetDeepPropertiesHelper(type, flags | BindingFlags.DeclaredOnly);
        }
        private static List<PropertyInfo> GetDeepPropertiesHelper(this Type type, BindingFlags flags)
        {
            List<PropertyInfo> infos;
            if (type.BaseType == null)
            {
                infos = new List<PropertyInfo>();
            }
            else
            {
                infos = GetDeepPropertiesHelper(type.BaseType, flags);
            }

            infos.AddRange(type.GetProperties(flags));
            return infos;
        }
        public static PropertyInfo GetDeepProperty(this Type type, string name)
        {
            return GetDeepProperty(type, name, PUBLIC_FLAGS);
        }
        public static PropertyInfo GetDeepProperty(this Type type, string name, BindingFlags flags)
        {
            // No DeclaredOnly here, as in GetDeepField, so GetProperty may already find an
            // inherited public property at the first level.
            return GetDeepPropertyHelper(type, name, flags);
        }
        private static PropertyInfo GetDeepPropertyHelper(this Type type, string name, BindingFlags flags)
        {
            PropertyInfo info = type.GetProperty(name, flags);
            if (info == null && type.BaseType != null)
            {
                info = GetDeepPropertyHelper(type.BaseType, name, flags);
            }

            return info;
        }
        public static bool IsList(this Type type)
        {
            // True only for List<T> itself; arrays, IList<T> and classes deriving from List<T>
            // give false.
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }
        public static bool IsArrayOf(this Type type, Type containedType)
        {
            // The element type only needs to be assignable to containedType; for example, string[]
            // counts as an array of object.
            return type.IsArray && containedType.IsAssignableFrom(type.GetElementType());
        }

        public static Type GetArrayElementType(this Type type)
        {
            // Returns null for types that are not arrays, pointers or by-ref types.
            return type.GetElementType();
        }

        public static bool IsListOf<T>(this Type type)
        {
            if (IsList(type))
            {
                // IsList ensures exactly one generic argument, so Single cannot throw here.
                Type genType = type.GetGenericArguments().Single();
                return typeof(T).IsAssignableFrom(genType);
            }

            return false;
        }
        public static bool IsListOf(this Type type, Type containedType)
        {
            if (IsList(type))
            {
                Type genType = type.GetGenericArguments().Single();
                return containedType.IsAssignableFrom(genType);
            }

            return false;
        }
        public static Type GetListElementType(this Type type)
        {
            // Unguarded: a non-generic type, or one with several generic arguments, makes Single
            // throw InvalidOperationException.
            return type.GetGenericArguments().Single();
        }

        public static bool isUserDefined(this Type type)
        {
            // Compares with the assembly that holds this class, the same assembly GetSubclasses
            // scans for user-defined types.
            return type.Assembly == Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// FlattenHierarchy adds public and protected static members of base classes but not
        /// private ones. Lookups with these flags see both static and instance members.
        /// </summary>
        public static readonly BindingFlags ALL_FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Covers instance members of any visibility and excludes static ones.
        /// </summary>
        private const BindingFlags PUBLIC_FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Maps each type to its subclasses or implementers. None of these caches is ever cleared,
        /// so each entry reflects the assemblies loaded when it was built.
        /// </summary>
        private static readonly Dictionary<Type, List<Type>> SubclassCache_ = new Dictionary<Type, List<Type>>();
        private static bool UserSubclassesCached_ = false;
        private static readonly Dictionary<Type, List<Type>> DirectSubclassCache_ = new Dictionary<Type, List<Type>>();
        /// <summary>
        /// Keyed by Type.FullName and filled only by InitiateNameToTypeMaps.
        /// </summary>
        private static readonly Dictionary<string, Type> FullNameToClass_ = new Dictionary<string, Type>();

        private static readonly Dictionary<Type, Dictionary<string, FieldInfo>> FieldCache_ = new Dictionary<Type, Dictionary<string, FieldInfo>>();

        /// <summary>
        /// Keyed by holder type, then method name, then the signature key from GetMultiTypeKey.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, Dictionary<string, MethodInfo>>> MethodCache_ = new Dictionary<Type, Dictionary<string, Dictionary<string, MethodInfo>>>();
        private static readonly Dictionary<MethodInfo, Dictionary<Type, MethodInfo>> GenericMethodCache_ = new Dictionary<MethodInfo, Dictionary<Type, MethodInfo>>();
        private static readonly Dictionary<MethodInfo, Dictionary<string, MethodInfo>> MultiGenericMethodCache_ = new Dictionary<MethodInfo, Dictionary<string, MethodInfo>>();

        private static readonly Dictionary<Type, Dictionary<Type, Type>> GenericTypeCache_ = new Dictionary<Type, Dictionary<Type, Type>>();

        /// <summary>
        /// Signature key used when no parameter types are given, kept apart from the comma-joined
        /// name lists.
        /// </summary>
        private static readonly string NO_METHODS_KEY = "~";
    }
}
