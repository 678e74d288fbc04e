/*
 * Shared helpers for the loading system: JSON key constants, default asset paths, and reflection
 * lookups of a type's static GetLoadables, GetLoadableParams, GetLoadBehavior and GetLoadPriority
 * methods. Most lookups are cached per type in static dictionaries on first request. A comparison
 * orders data-object types for loading. CreateLoadable picks a loadable class for a value type
 * through LoadableCreator<T>, whose Instance_ is chosen once per T, either from a fixed table or
 * by type traits. After that choice, each call only dispatches to the creator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Util;
using Math;
using System.Reflection;
using System.Linq;

namespace Loading {
	
		public static class LoadableUtil {

			/// <summary>
			/// Per type, the list from the first GetLoadables call; every later cached request
			/// returns that same list object.
			/// </summary>
			static readonly Dictionary<Type, List<Loadable>> LoadablesCache_ = new Dictionary<Type, List<Loadable>>();
			
			/// <summary>
			/// Per type, the list from the first GetLoadableParams call, shared in the same way.
			/// </summary>
			static readonly Dictionary<Type, List<Loadable>> LoadableParamsCache_ = new Dictionary<Type, List<Loadable>>();
			/// <summary>
			/// Cached load behavior per type, filled by GetLoadBehavior.
			/// </summary>
			static readonly Dictionary<Type, LoadBehavior> LoadBehaviorCache_ = new Dictionary<Type, LoadBehavior>();
			/// <summary>
			/// Cached load priority per type, filled by GetLoadPriority.
			/// </summary>
			static readonly Dictionary<Type, LoadPriority> LoadPriorityCache_ = new Dictionary<Type, LoadPriority>();
			/// <summary>
			/// Cached results of IsLoadableSubclassedObject, keyed by the type asked about.
			/// </summary>
			static readonly Dictionary<Type, bool> IsLoadableSubclassedCache_ = new Dictionary<Type, bool>();

			/// <summary>
			/// Short keys read back by the FromJson methods, such as N for the name and P for the
			/// value. Renaming one means existing saved JSON is no longer found under the new key.
			/// </summary>
			public const string NAME_KEY = "N";
			public const string PARAM_KEY = "P";
			public const string DEFAULT_KEY = "D";
			public const string TYPE_KEY = "T";
			public const string LIBRARY_KEY = "Lib";
			public const string FOLDOUT_KEY = "F";
			public const string LOADABLE_KEY = "L";
			public const string VALUE_KEY = "V";
			public const string CLASS_KEY = "C";
			public const string EXISTED_KEY = "E";
			
			/// <summary>
			/// Builds the path from the short type name, e.g. Foo gives
			/// Assets/Resources/Data/Foo.asset. Types with the same name in different namespaces
			/// therefore share a path.
			/// </summary>
			public static string GetDefaultAssetPath<T>() where T : LoadableDataObject {
				return "Assets/Resources/Data/" + typeof(T).Name + ".asset";
			}
			
			public static string GetDefaultAssetPath(this Type objType) {
				return "Assets/Resources/Data/" + objType.Name + ".asset";
			}
			
			/// <summary>
			/// Same folder, with Json.txt appended to the type name, e.g. Foo gives
			/// Assets/Resources/Data/FooJson.txt.
			/// </summary>
			public static string GetDefaultJsonPath(this Type objType) {
				return "Assets/Resources/Data/" + objType.Name + "Json.txt";
			}

			/// <summary>
			/// Invokes the type's static GetLoadables with no arguments on every call and builds
			/// nothing itself. The result is null if the method returns anything other than a
			/// List&lt;Loadable&gt;.
			/// </summary>
			public static List<Loadable> GetLoadables(this Type objType) {
				return objType.GetAnyMethod("GetLoadables").Invoke(null, ArrayUtil.EMPTY_OBJECT_LIST) as List<Loadable>;
			}

			/// <summary>
			/// Calls GetLoadables only once per type and hands out the stored list, so all callers
			/// share one list and see each other's changes to it.
			/// </summary>
			public static IReadOnlyList<Loadable> GetCachedLoadables(this Type objType) {
				if(LoadablesCache_.ContainsKey(objType)) {
					return LoadablesCache_[objType];
				}
				else {
					List<Loadable> list_ = GetLoadables(objType);
					LoadablesCache_.Add(objType, list_);
					return list_;
				}
			}

			/// <summary>
			/// Same reflective call as GetLoadables, but for GetLoadableParams, timed under a
			/// profiler label that includes the type name.
			/// </summary>
			public static List<Loadable> GetLoadableParams(this Type objType) {
				TimeProfiler.Start("GetLoadables - " + objType.Name);
				List<Loadable> list = objType.GetAnyMethod("GetLoadableParams").Invoke(null, ArrayUtil.EMPTY_OBJECT_LIST) as List<Loadable>;
				TimeProfiler.Stop("GetLoadables - " + objType.Name);
				return list;
			}

			/// <summary>
			/// Caches GetLoadableParams per type exactly as GetCachedLoadables does for
			/// GetLoadables.
			/// </summary>
			public static IReadOnlyList<Loadable> GetCachedLoadableParams(this Type objType) {
				if(LoadableParamsCache_.ContainsKey(objType)) {
					return LoadableParamsCache_[objType];
				}
				else {
					List<Loadable> list_ = GetLoadableParams(objType);
					LoadableParamsCache_.Add(objType, list_);
					return list_;
				}
			}

			/// <summary>
			/// Builds a load callback by binding varName as the last argument of
			/// ReflectionUtil.SetVarByName, so the result only needs the target object and the
			/// value.
			/// </summary>
			public static Action<object, ValueType> SetVarByNameCallback<ValueType>(string varName) {
				return FunctionUtil.BindLast(new Action<object, ValueType, string>(ReflectionUtil.SetVarByName<ValueType>), varName);
			}
			
			/// <summary>
			/// True only for types assignable to LoadableDataObject that also expose a GetLoadables
			/// method.
			/// </summary>
			public static bool IsLoadableDataObject(this Type type) {
				return typeof(LoadableDataObject).IsAssignableFrom(type) && type.GetAnyMethod("GetLoadables") != null;
			}

			/// <summary>
			/// Calls the type's static GetLoadBehavior once and caches the answer. Types without
			/// that method get LoadBehavior.NORMAL, which is cached too.
			/// </summary>
			public static LoadBehavior GetLoadBehavior(this Type type) {
				LoadBehavior loadBehavior;
				if(LoadBehaviorCache_.ContainsKey(type)) {
					loadBehavior = LoadBehaviorCache_[type];
				}
				else {
					var methodInfo = type.GetAnyMethod("GetLoadBehavior");
					if(methodInfo == null) {
						loadBehavior = LoadBehavior.NORMAL;
					}
					else {
						loadBehavior = methodInfo.Invoke(null) as LoadBehavior;
					}
					LoadBehaviorCache_[type] = loadBehavior;
				}

				return loadBehavior;
			}

			/// <summary>
			/// Works like GetLoadBehavior, with LoadPriority.DEFAULT for types that have no
			/// GetLoadPriority method.
			/// </summary>
			public static LoadPriority GetLoadPriority(this Type type) {
				LoadPriority loadPriority = LoadPriority.DEFAULT;
				if(LoadPriorityCache_.ContainsKey(type)) {
					loadPriority = LoadPriorityCache_[type];
				}
				else {
					var methodInfo = type.GetAnyMethod("GetLoadPriority");
					if(methodInfo != null) {
						loadPriority = methodInfo.Invoke(null, null) as LoadPriority;
					}
					LoadPriorityCache_[type] = loadPriority;
				}
				
				return loadPriority;
			}

			static readonly Dictionary<Type, bool> IsLoadableObjectCache = new Dictionary<Type, bool>();
			/// <summary>
			/// A type counts as a loadable object exactly when a GetLoadableParams method is found
			/// on it; the answer is cached per type.
			/// </summary>
			public static bool IsLoadableObject(this Type type) {
				if(IsLoadableObjectCache.ContainsKey(type)) {
					return IsLoadableObjectCache[type];
				}
				else {
					bool result = type.GetAnyMethod("GetLoadableParams") != null;
					IsLoadableObjectCache.Add(type, result);
					return result;
				}
			}

			/// <summary>
			/// Scans every type in the asked type's own assembly for a subclass, or for an
			/// interface an implementer, that is loadable itself or has loadable descendants,
			/// recursing down the hierarchy. The scan is costly, so each exit path stops the
			/// profiler label it started.
			/// </summary>
			public static bool IsLoadableSubclassedObject(this Type type) {
				TimeProfiler.Start("IsLoadableSubclassedObject");
				if(IsLoadableSubclassedCache_.ContainsKey(type)) {
					TimeProfiler.Stop("IsLoadableSubclassedObject");
					return IsLoadableSubclassedCache_[type];
				}
				else if(type.IsInterface) {
					foreach(var other_type in type.Assembly.GetTypes()) {
						if(type.IsAssignableFrom(other_type) && other_type != type) {
							if(IsLoadableObject(other_type) || IsLoadableSubclassedObject(other_type)) {
								IsLoadableSubclassedCache_.Add(type, true);
								TimeProfiler.Stop("IsLoadableSubclassedObject");
								return true;
							}
						}
					}
					TimeProfiler.Stop("IsLoadableSubclassedObject");
					return false;
				}
				else {
					// For classes, the first subclass found that is loadable, directly or through
					// its own subclasses, ends the scan with true.
					foreach(var other_type in type.Assembly.GetTypes()) {
						if(other_type.IsSubclassOf(type)) {
							if(IsLoadableObject(other_type) || IsLoadableSubclassedObject(other_type)) {
								IsLoadableSubclassedCache_.Add(type, true);
								TimeProfiler.Stop("IsLoadableSubclassedObject");
								return true;
							}
						}
					}

					IsLoadableSubclassedCache_.Add(type, false);
					TimeProfiler.Stop("IsLoadableSubclassedObject");
					return false;
				}
			}

			/// <summary>
			/// Orders types by load behavior value first, then load priority value, then type name.
			/// For example, two types with the same behavior and equal priority sort alphabetically
			/// by name.
			/// </summary>
			public static int CompareLoadableDataObject(Type lhs, Type rhs) {
				LoadBehavior leftBehavior = lhs.GetLoadBehavior();
				LoadBehavior rightBehavior = rhs.GetLoadBehavior();
				if(leftBehavior == rightBehavior) {
					LoadPriority leftLoadPriority = lhs.GetLoadPriority();
					LoadPriority rightLoadPriority = rhs.GetLoadPriority();
					if(leftLoadPriority == rightLoadPriority) {
						return lhs.Name.CompareTo(rhs.Name);
					}
					else {
						return leftLoadPriority.val_.CompareTo(rightLoadPriority.val_);
					}
				}
				else {
					return leftBehavior.val_.CompareTo(rightBehavior.val_);
				}
			}

			/// <summary>
			/// Common shape of every creator, so CreateLoadable can dispatch without knowing which
			/// loadable class it gets.
			/// </summary>
			private interface ILoadableCreator<LoadableT> {
				Loadable CreateLoadable(string name, LoadableT defaultVal, Action<object, LoadableT> loadCallback);
			}

			/// <summary>
			/// Holds one creator per T in a static readonly field, so the selection below runs once
			/// for each T, and later calls reuse that creator.
			/// </summary>
			private class LoadableCreator<LoadableT> {
				/// <summary>
				/// Checks in this order: an exact entry in BaseLoadableCreators_, a C# enum, a
				/// loadable or loadable-subclassed type, a CustomEnum, a CustomFlag, then a List.
				/// The first match wins, and a type that matches none gets null.
				/// </summary>
				private static ILoadableCreator<LoadableT> CreateLoadableCreator() {
					var loadableType = typeof(LoadableT);
					if(BaseLoadableCreators_.ContainsKey(loadableType)) {
						return BaseLoadableCreators_[loadableType] as ILoadableCreator<LoadableT>;
					}
					else if(loadableType.IsEnum) {
						return new LoadableCreatorEnum<LoadableT>();
					}
					else if(loadableType.IsLoadableObject() || loadableType.IsLoadableSubclassedObject()) {
						return new LoadableCreatorLoadable<LoadableT>();
					}
					else if(loadableType.IsSubclassOfRawGeneric(typeof(CustomEnum<>))) {
						// The creator class constrains its parameter to CustomEnum of itself, so
						// it is built at runtime with MakeGenericType instead of being named with
						// LoadableT.
						return ReflectionUtil.CreateDefault(typeof(LoadableCreatorCustomEnum<>).MakeGenericType(loadableType)) as ILoadableCreator<LoadableT>;
					}
					else if(loadableType.IsSubclassOfRawGeneric(typeof(CustomFlag<>))) {
						return ReflectionUtil.CreateDefault(typeof(LoadableCreatorCustomFlag<>).MakeGenericType(loadableType)) as ILoadableCreator<LoadableT>;
					}
					else if(loadableType.IsList()) {
						Type elementType = loadableType.GetListElementType();
						// The list creator is generic over the element type, e.g. List<float>
						// builds LoadableCreatorList<float>, which implements
						// ILoadableCreator<List<float>>.
						return ReflectionUtil.CreateDefault(typeof(LoadableCreatorList<>).MakeGenericType(elementType)) as ILoadableCreator<LoadableT>;
					}
					else {
						return null;
					}
				}

				public static readonly ILoadableCreator<LoadableT> Instance_ = CreateLoadableCreator();
			}

			private class LoadableCreatorList<T> : ILoadableCreator<List<T>> {
				public Loadable CreateLoadable(string name, List<T> defaultVal, Action<object, List<T>> loadCallback) {
					return LoadableList.CreateInstance<T>(name, defaultVal, loadCallback);
				}
			}
			private class LoadableCreatorCustomFlag<CustomFlagT> : ILoadableCreator<CustomFlagT> where CustomFlagT : CustomFlag<CustomFlagT> {
				public Loadable CreateLoadable(string name, CustomFlagT defaultVal, Action<object, CustomFlagT> loadCallback) {
					return LoadableCustomFlag.CreateInstance<CustomFlagT>(name, defaultVal, loadCallback, false);
				}
			}

			private class LoadableCreatorCustomEnum<CustomFlagT> : ILoadableCreator<CustomFlagT> where CustomFlagT : CustomEnum<CustomFlagT> {
				public Loadable CreateLoadable(string name, CustomFlagT defaultVal, Action<object, CustomFlagT> loadCallback) {
					return LoadableCustomEnum.CreateInstance<CustomFlagT>(name, defaultVal, loadCallback, false);
				}
			}

			/// <summary>
			/// Passes only the name and callback on to LoadableObject.CreateInstance; defaultVal is
			/// not used here.
			/// </summary>
			private class LoadableCreatorLoadable<ObjT> : ILoadableCreator<ObjT> {
				public Loadable CreateLoadable(string name, ObjT defaultVal, Action<object, ObjT> loadCallback) {
					return LoadableObject.CreateInstance<ObjT>(name, loadCallback);
				}
			}
			
			private class LoadableCreatorEnum<EnumT> : ILoadableCreator<EnumT> {
				public Loadable CreateLoadable(string name, EnumT defaultVal, Action<object, EnumT> loadCallback) {
					return LoadableEnum.CreateInstance<EnumT>(name, defaultVal, loadCallback);
				}
			}

			private class LoadableCreatorBool : ILoadableCreator<bool> {
				public Loadable CreateLoadable(string name, bool defaultVal, Action<object, bool> loadCallback) {
					return LoadableBool.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorInt : ILoadableCreator<int> {
				public Loadable CreateLoadable(string name, int defaultVal, Action<object, int> loadCallback) {
					return LoadableInt.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorUint : ILoadableCreator<uint> {
				public Loadable CreateLoadable(string name, uint defaultVal, Action<object, uint> loadCallback) {
					return LoadableUint.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorFloat : ILoadableCreator<float> {
				public Loadable CreateLoadable(string name, float defaultVal, Action<object, float> loadCallback) {
					return LoadableFloat.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorDouble : ILoadableCreator<double> {
				public Loadable CreateLoadable(string name, double defaultVal, Action<object, double> loadCallback) {
					return LoadableDouble.CreateInstance(name, defaultVal, loadCallback);
				}
			}

			private class LoadableCreatorColor : ILoadableCreator<Color> {
				public Loadable CreateLoadable(string name, Color defaultVal, Action<object, Color> loadCallback) {
					return LoadableColor.CreateInstance(name, defaultVal, loadCallback);
				}
			}

			private class LoadableCreatorString : ILoadableCreator<string> {
				public Loadable CreateLoadable(string name, string defaultVal, Action<object, string> loadCallback) {
					return LoadableString.CreateInstance(name, defaultVal, loadCallback);
				}
			}

			private class LoadableCreatorRange : ILoadableCreator<Math.Range> {
				public Loadable CreateLoadable(string name, Math.Range defaultVal, Action<object, Math.Range> loadCallback) {
					return LoadableRange.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorAABBox : ILoadableCreator<AABBox> {
				public Loadable CreateLoadable(string name, AABBox defaultVal, Action<object, AABBox> loadCallback) {
					return LoadableAABBox.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorVector2 : ILoadableCreator<Vector2> {
				public Loadable CreateLoadable(string name, Vector2 defaultVal, Action<object, Vector2> loadCallback) {
					return LoadableVector2.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			
			private class LoadableCreatorVector3 : ILoadableCreator<Vector3> {
				public Loadable CreateLoadable(string name, Vector3 defaultVal, Action<object, Vector3> loadCallback) {
					return LoadableVector3.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			
			private class LoadableCreatorVector4 : ILoadableCreator<Vector4> {
				public Loadable CreateLoadable(string name, Vector4 defaultVal, Action<object, Vector4> loadCallback) {
					return LoadableVector4.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorGameObject : ILoadableCreator<GameObject> {
				public Loadable CreateLoadable(string name, GameObject defaultVal, Action<object, GameObject> loadCallback) {
					return LoadableGameObject.CreateInstance(name, defaultVal, loadCallback);
				}
			}
			
			private class LoadableCreatorMaterial : ILoadableCreator<Material> {
				public Loadable CreateLoadable(string name, Material defaultVal, Action<object, Material> loadCallback) {
					return LoadableMaterial.CreateInstance(name, defaultVal, loadCallback);
				}
			}

			private class LoadableCreatorAudioClip : ILoadableCreator<AudioClip> {
				public Loadable CreateLoadable(string name, AudioClip defaultVal, Action<object, AudioClip> loadCallback) {
					return LoadableAudioClip.CreateInstance(name, defaultVal, loadCallback);
				}
			}

			
			/// <summary>
			/// Exact-type table consulted first when a creator is chosen, so a listed type never
			/// reaches the enum, object or list checks. Entries are stored as object and cast back
			/// to ILoadableCreator&lt;T&gt; on lookup.
			/// </summary>
			static readonly Dictionary<Type, object> BaseLoadableCreators_ = new Dictionary<Type, object> {
				{ typeof(bool), new LoadableCreatorBool() },
				{ typeof(int), new LoadableCreatorInt() },
				{ typeof(uint), new LoadableCreatorUint() },
				{ typeof(float), new LoadableCreatorFloat() },
				{ typeof(double), new LoadableCreatorDouble() },
				{ typeof(Color), new LoadableCreatorColor() },
				{ typeof(string), new LoadableCreatorString() },
				{ typeof(Math.Range), new LoadableCreatorRange() },
				{ typeof(AABBox), new LoadableCreatorAABBox() },
				{ typeof(Vector2), new LoadableCreatorVector2() },
				{ typeof(Vector3), new LoadableCreatorVector3() },
				{ typeof(Vector4), new LoadableCreatorVector4() },
				{ typeof(GameObject), new LoadableCreatorGameObject() },
				{ typeof(Material), new LoadableCreatorMaterial() },
				{ typeof(AudioClip), new LoadableCreatorAudioClip() }
			};

			/// <summary>
			/// When no creator matched T, Instance_ is null, and this call throws a
			/// NullReferenceException.
			/// </summary>
			public static Loadable CreateLoadable<T>(string loadParamName, T defaultVal, Action<object, T> loadCallback) {
				return LoadableCreator<T>.Instance_.CreateLoadable(loadParamName, defaultVal, loadCallback);
			}
			
			/// <summary>
			/// Returns a new list of clones of each item in the same order; an empty input gives an
			/// empty list.
			/// </summary>
			public static List<Loadable> CloneAsLoadable(this IReadOnlyList<Loadable> list) {
				List<Loadable> cloneList = new List<Loadable>();
				list.CloneAsLoadableInto(cloneList);
				return cloneList;
			}

			/// <summary>
			/// Appends a clone of each item to the end of the destination, keeping the order and
			/// leaving entries already in the destination in place.
			/// </summary>
			public static void CloneAsLoadableInto(this IReadOnlyList<Loadable> from, IList<Loadable> to) {
				int fromCount = from.Count;
				for(int i = 0; i < fromCount; ++i) {
					to.Add(from[i].CloneAsLoadable());
				}
			}
		}
}
