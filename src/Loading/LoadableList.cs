/*
 * Wraps an ordered list of child Loadables that all share one element type, so a List<T> can be
 * edited, saved and loaded the same way as a single value. CreateInstance picks the Loadable
 * subclass for each element from T and stores both Type objects and their condensed names. The
 * Types may be null after free or JSON loading, and deserializeTypes rebuilds them from the names.
 * getValue, load and their iterative forms close a generic helper over valueType_ by reflection;
 * the helper builds a typed List<T> from the children's values and passes it to loadCallback_. The
 * editor GUI draws each child with move, add and delete buttons, and every edit keeps foldouts_
 * index-aligned with loadables_.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Loading {
	/**
	 * A LoadableList has the same structure as a List, but can hold Loadables instead of ordinary
	 * native C# values.
	 */
	public class LoadableList : Loadable {

		////////////////////////////////
		///		Static
		////////////////////////////////
		static GUIContent MOVE_DOWN_BTN_CONTENT = new GUIContent("▽", "move down");
		static GUIContent MOVE_UP_BTN_CONTENT = new GUIContent("△", "move up");
		static GUIContent ADD_BTN_CONTENT = new GUIContent("+", "add before");
		static GUIContent DEL_BTN_CONTENT = new GUIContent("-", "delete");
		/// <summary>
		/// Shared 20-pixel width for the four per-row buttons drawn by showButtons.
		/// </summary>
		static GUILayoutOption BTN_WIDTH = GUILayout.Width(20);

		/// <summary>
		/// Static and built lazily by InitButtonStyles, so all lists share one set of styles.
		/// </summary>
		static GUIStyle UpButtonStyle_;
		static GUIStyle DownButtonStyle_;
		static GUIStyle AddButtonStyle_;
		static GUIStyle DelButtonStyle_;

		/// <summary>
		/// Builds each style only while its field is still null, so repeated calls from showButtons
		/// cost only the null checks. Move-down uses the left mini button, move-up and add use
		/// middle pieces, and delete uses the right piece, so the four buttons draw as one joined
		/// strip; the content offsets shift the glyphs inside them.
		/// </summary>
		static void InitButtonStyles() {

			if (DownButtonStyle_ == null) {
				DownButtonStyle_ = new GUIStyle(Util.EditorUtilWrapper.miniButtonLeft);
				DownButtonStyle_.alignment = TextAnchor.MiddleCenter;
				DownButtonStyle_.contentOffset = new Vector2(2, 0);
			}

			if (UpButtonStyle_ == null) {
				UpButtonStyle_ = new GUIStyle(Util.EditorUtilWrapper.miniButtonMid);
				UpButtonStyle_.alignment = TextAnchor.MiddleCenter;
				UpButtonStyle_.contentOffset = new Vector2(1, 1);
			}

			if (AddButtonStyle_ == null) {
				AddButtonStyle_ = new GUIStyle(Util.EditorUtilWrapper.miniButtonMid);
				AddButtonStyle_.alignment = TextAnchor.MiddleCenter;
				AddButtonStyle_.contentOffset = Math.Vector2Util.NEG_UNIT_X;
			}

			if (DelButtonStyle_ == null) {
				DelButtonStyle_ = new GUIStyle(Util.EditorUtilWrapper.miniButtonRight);
				DelButtonStyle_.alignment = TextAnchor.MiddleCenter;
				DelButtonStyle_.contentOffset = Math.Vector2Util.NEG_UNIT_X*2;
			}
		}

		/// <summary>
		/// Instances come from this pool in CreateInstance, CloneAsLoadable and IterativeFromJson,
		/// and go back to it in free.
		/// </summary>
		static Util.Pool<LoadableList> Pool_ = Util.PoolMgr.CreatePool<LoadableList>(1, false);

		/**
		 * Creates a LoadableList that manipulates the given list.
		 * loadParamName is the name used for UI elements.
		 * defaultVal is the list used for initial values.
		 *	NOTE: it is important to keep this argument even if only T is used for the Loadable that is created.
		 *		This parameter is used to select the correct LoadableList::createInstance<T> to use.
		 * loadCallback is called when the list is loaded into the target.
		 */
		public static LoadableList CreateInstance<T>(string loadParamName,
			List<T> defaultVal, System.Action<object, List<T>> loadCallback) {
			// Selects the element Loadable type by testing T in order; the first match wins. If no
			// branch matches, ret stays null and the caller gets null.
			Util.TimeProfiler.Start("CreateInstance - LoadableList");
			
			LoadableList ret = null;
			
			Type type = typeof(T);
			if (type == typeof(bool)) {
				ret = CreateInstance<T, LoadableBool>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(int)) {
				ret = CreateInstance<T, LoadableInt>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(uint)) {
				ret = CreateInstance<T, LoadableUint>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(float)) {
				ret = CreateInstance<T, LoadableFloat>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(double)) {
				ret = CreateInstance<T, LoadableDouble>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(Color)) {
				ret = CreateInstance<T, LoadableColor>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(string)) {
				ret = CreateInstance<T, LoadableString>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(Math.Range)) {
				ret = CreateInstance<T, LoadableRange>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(Math.AABBox)) {
				ret = CreateInstance<T, LoadableAABBox>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(Vector2)) {
				ret = CreateInstance<T, LoadableVector2>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(Vector3)) {
				ret = CreateInstance<T, LoadableVector3>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(Vector4)) {
				ret = CreateInstance<T, LoadableVector4>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(GameObject)) {
				ret = CreateInstance<T, LoadableGameObject>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(Material)) {
				ret = CreateInstance<T, LoadableMaterial>(loadParamName, defaultVal, loadCallback);
			} else if (type == typeof(AudioClip)) {
				ret = CreateInstance<T, LoadableAudioClip>(loadParamName, defaultVal, loadCallback);
			} else if (type.IsEnum) {
				ret = CreateInstance<T, LoadableEnum>(loadParamName, defaultVal, loadCallback);
			} else if (LoadableUtil.IsLoadableSubclassedObject(type)) {
				ret = CreateInstance<T, LoadableObjectSuperclass>(loadParamName, defaultVal, loadCallback);
			} else if (LoadableUtil.IsLoadableObject(type)) {
				ret = CreateInstance<T, LoadableObjectBase>(loadParamName, defaultVal, loadCallback);
			} else if (Util.TypeUtil.IsSubclassOfRawGeneric(type, typeof(Util.CustomEnum<>))) {
				ret = CreateInstance<T, LoadableCustomEnum>(loadParamName, defaultVal, loadCallback);
			} else if (Util.TypeUtil.IsSubclassOfRawGeneric(type, typeof(Util.CustomFlag<>))) {
				ret = CreateInstance<T, LoadableCustomFlag>(loadParamName, defaultVal, loadCallback);
			}

			Util.TimeProfiler.Stop("CreateInstance - LoadableList");
			return ret;
		}

		public static LoadableList CreateInstance<T, LoadableType>(string loadParamName,
			List<T> defaultVal, System.Action<object, List<T>> loadCallback)
			where LoadableType : Loadable {
			Util.TimeProfiler.Start("CreateInstance - LoadableList");

			// The pooled instance gets every identifying field overwritten here; loadables_ was
			// emptied by free before the instance was returned to the pool.
			LoadableList ret = Pool_.create();
			ret.name_ = loadParamName;
			ret.valueType_ = typeof(T);
			ret.loadableType_ = typeof(LoadableType);
			// The condensed names are kept next to the Types because only the strings are written
			// to JSON; deserializeTypes uses them to recreate the Types.
			ret.typeAsString_ = Util.TypeUtil.GetCondensedName(ret.valueType_);
			ret.loadableAsString_ = Util.TypeUtil.GetCondensedName(typeof(LoadableType));
			ret.foldout_ = true;
			ret.loadCallback_ = loadCallback;
			
			// With no factory delegate, createNewLoadable chooses a reflection-based creator from
			// loadableType_.
			ret.createLoadable_ = null;
			if (defaultVal != null) {
				// A null defaultVal leaves the list empty. Because each creator names the new
				// child from loadables_.Count, which equals i during this loop, List<int>{3,5} in
				// a list named "Speeds" gives children "Speed 1" and "Speed 2".
				for (int i = 0, size = defaultVal.Count; i < size; ++i) {
					ret.loadables_.Add(ret.createNewLoadable(defaultVal[i]));
				}
			}
			Util.TimeProfiler.Stop("CreateInstance - LoadableList");
			return ret;

		}

		/// <summary>
		/// Starts empty; every element added later comes from the createLoadable delegate instead
		/// of from reflection on loadableType_.
		/// </summary>
		public static LoadableList CreateInstance<T, LoadableType>(string loadParamName,
			System.Action<object, List<T>> loadCallback,
			System.Func<string, LoadableType> createLoadable) {
			Util.TimeProfiler.Start("CreateInstance - LoadableList");

			LoadableList ret = Pool_.create();
			ret.name_ = loadParamName;
			ret.valueType_ = typeof(T);
			ret.loadableType_ = typeof(LoadableType);
			ret.typeAsString_ = Util.TypeUtil.GetCondensedName(ret.valueType_);
			ret.loadableAsString_ = Util.TypeUtil.GetCondensedName(typeof(LoadableType));
			ret.foldout_ = true;
			ret.loadCallback_ = loadCallback;
			ret.createLoadable_ = createLoadable;
			Util.TimeProfiler.Stop("CreateInstance - LoadableList");
			return ret;
		}

		public static LoadableList CreateInstance<T, LibraryT>(string loadParamName,
													System.Action<object, List<T>> loadCallback)
			where T : LibraryData<T>, new()
			where LibraryT : Library<LibraryT, T> {
			// Library data elements are created by LoadableLibraryData.CreateListInstance, passed
			// as the factory delegate.
			return CreateInstance<T, LoadableLibraryData>(loadParamName, loadCallback, LoadableLibraryData.CreateListInstance<LibraryT, T>);
		}

		/////////////////////////////
		///		End Static
		/////////////////////////////

		List<Loadable> loadables_ = new List<Loadable>();

		string typeAsString_;
		string loadableAsString_;

		/// <summary>
		/// Open state of the whole list in the editor; it is also written to JSON under "F".
		/// </summary>
		bool foldout_;
		/// <summary>
		/// One open flag per element, used only by the object-style display; it stays null until
		/// that display first draws.
		/// </summary>
		List<bool> foldouts_ = null;

		/// <summary>
		/// Both Types can be null after free, or after FromJson when not loading for the editor,
		/// until deserializeTypes runs.
		/// </summary>
		Type valueType_ = null;
		Type loadableType_ = null;

		/// <summary>
		/// Cleared at the start of each doOnGUI, so at most one row button changes the list per GUI
		/// pass.
		/// </summary>
		bool btnPressed_;

		//This is in the form System.Action<object, List<T>>, but it is stored as an object for serialization.
		object loadCallback_;

		//This delegate is in the form System.Func<string, LoadableType>, but is stored as an object for serialization.
		object createLoadable_;

		/// <summary>
		/// Empty name; the real name is assigned by CreateInstance or the JSON readers.
		/// </summary>
		public LoadableList()
			: base("") {
		}

		/// <summary>
		/// Frees and clears the children and drops the Types before returning this instance to the
		/// pool.
		/// </summary>
		public override void free() {
			Util.ListUtil.ClearAndFree<Loadable>(loadables_);
			valueType_ = null;
			loadableType_ = null;
			Pool_.free(this);
		}

		/// <summary>
		/// Takes a pooled instance and fills it from this one through init.
		/// </summary>
		public override Loadable CloneAsLoadable() {
			LoadableList ret = Pool_.create();
			ret.init(this);
			return ret;
		}

		/// <summary>
		/// The children are cloned into the new list, and foldouts_ is copied into a new List so
		/// the two lists can fold independently. The callback and factory delegates are shared by
		/// reference.
		/// </summary>
		protected void init(LoadableList o) {
			base.init(o);
			LoadableUtil.CloneAsLoadableInto(o.loadables_, loadables_);
			typeAsString_ = o.typeAsString_;
			loadableAsString_ = o.loadableAsString_;
			foldout_ = o.foldout_;
			foldouts_ = o.foldouts_ == null ? null : new List<bool>(o.foldouts_);
			valueType_ = o.valueType_;
			loadableType_ = o.loadableType_;
			btnPressed_ = o.btnPressed_;
			loadCallback_ = o.loadCallback_;
			createLoadable_ = o.createLoadable_;
		}

		/// <summary>
		/// Matches only on the element type name. On a match it takes the other list's callback,
		/// valueType_ and factory and keeps its own children.
		/// </summary>
		protected override bool doTryUpdateCallback(Loadable other) {
			LoadableList otherList = other as LoadableList;
			if (otherList.typeAsString_ == typeAsString_) {
				loadCallback_ = otherList.loadCallback_;
				valueType_ = otherList.valueType_;
				createLoadable_ = otherList.createLoadable_;
				return true;
			}
			return false;
		}

		////////////////////////////////
		///		Saving Functions
		////////////////////////////////
		/**
	 * Loads the value into the target object. Requires that target is of a compatible type.
	 */
		public override void load(object target) {
			// The element type is only known as a Type, so loadHelper is closed over valueType_ by
			// reflection and invoked on this with target.
			Util.ReflectionUtil.Invoke(
				Util.ReflectionUtil.MakeGeneric(Util.ReflectionUtil.GetAnyMethod(typeof(LoadableList), "loadHelper"), valueType_),
				this, target);
		}

		/// <summary>
		/// getValue returns a List&lt;T&gt; built from the children. The stored callback must be an
		/// Action&lt;object, List&lt;T&gt;&gt; for this same T.
		/// </summary>
		public void loadHelper<T>(object target) {
			List<T> val = getValue() as List<T>;

			//Invoke callback with typed list
			(loadCallback_ as System.Action<object, List<T>>)(target, val);
		}

		/// <summary>
		/// Yields once after resolving the method, then steps the typed helper and yields once per
		/// step, so the work can be spread over several calls.
		/// </summary>
		public override IEnumerator iterativeLoad(object target) {
			MethodInfo method = Util.ReflectionUtil.GetAnyMethod(typeof(LoadableList), "iterativeLoadHelper");
			MethodInfo typedGetValue = Util.ReflectionUtil.MakeGeneric(method, valueType_);
			yield return null;

			//This is done at runtime because it is serialized and we need to deserialize the type before making the call.
			IEnumerator helperLoad = Util.ReflectionUtil.Invoke(typedGetValue, this, target) as IEnumerator;
			while (helperLoad.MoveNext()) {
				yield return null;
			}
		}

		/// <summary>
		/// Drives iterativeGetValue to completion, then frees the reference holder before passing
		/// the finished list to the callback.
		/// </summary>
		public IEnumerator iterativeLoadHelper<T>(object target) {

			Util.Reference<object> valueRef = Util.Reference<object>.Create();
			IEnumerator val = iterativeGetValue(valueRef);
			while (val.MoveNext()) {
				yield return null;
			}

			//Invoke callback with typed list
			List<T> list = valueRef.value_ as List<T>;
			valueRef.free();
			(loadCallback_ as System.Action<object, List<T>>)(target, list);
		}

		public override object getValue() {

			// Uses the same reflection pattern as load: getValueHelper is closed over valueType_.
			return Util.ReflectionUtil.Invoke(
				Util.ReflectionUtil.MakeGeneric(Util.ReflectionUtil.GetAnyMethod(typeof(LoadableList), "getValueHelper"), valueType_),
				this);
		}
		/// <summary>
		/// Casts each child's value to T and keeps child order. A list with no children gives an
		/// empty List&lt;T&gt;.
		/// </summary>
		public object getValueHelper<T>() {

			List<T> list = new List<T>();

			foreach (Loadable l in loadables_) {
				T val = (T)l.getValue();
				list.Add(val);
			}

			return list;
		}

		public override IEnumerator iterativeGetValue(Util.Reference<object> returnValue) {

			//This is done at runtime because it is serialized and we need to deserialize the type before making the call.
			MethodInfo method = Util.ReflectionUtil.GetAnyMethod(typeof(LoadableList), "iterativeGetValueHelper",
																	new Type[] { typeof(Util.Reference<object>) });

			MethodInfo typedGetValue = Util.ReflectionUtil.MakeGeneric(method, valueType_);
			IEnumerator invoke = Util.ReflectionUtil.Invoke(typedGetValue, this, returnValue) as IEnumerator;
			while (invoke.MoveNext()) {
				yield return null;
			}
		}

		/// <summary>
		/// The list is stored in returnValue only after every child has finished.
		/// </summary>
		public IEnumerator iterativeGetValueHelper<T>(Util.Reference<object> returnValue) {
			
			List<T> list = new List<T>();
			// One holder is reused for all children to avoid allocating a holder per element.
			Util.Reference<object> itemValue = Util.Reference<object>.Create();

			foreach (Loadable l in loadables_) {
				IEnumerator retFn = l.iterativeGetValue(itemValue);
				while (retFn.MoveNext()) {
					yield return null;
				}
				// A child that yields no value adds default(T), for example 0 for int or null for
				// a class type.
				if (itemValue.value_ == null) {
					list.Add(default(T));
				} else {
					list.Add((T)itemValue.value_);
					// Clearing the holder after each item stops the next child from inheriting
					// this item's value if it sets nothing.
					itemValue.value_ = null;
				}
			}

			itemValue.free();
			returnValue.value_ = list;
		}

		/// <summary>
		/// Returns true only when both lists have the same count and each child is default against
		/// the child at the same index in defaultLoadable. A count mismatch, for example 3 children
		/// against 2, returns false without comparing any child. Two empty lists return true.
		/// </summary>
		public override bool isDefault(Loadable defaultLoadable) {
			LoadableList otherList = (LoadableList)defaultLoadable;
			int size = loadables_.Count;
			int i = 0;
			bool ret = size == otherList.loadables_.Count;
			while (ret && i < size) {
				Loadable elem = loadables_[i];
				Loadable otherElem = otherList.loadables_[i];
				ret = elem.isDefault(otherElem);

				i++;
			}
			return ret;
		}
		protected override bool doIsSameType(Loadable other) {
			// Compares element type names only, not the children.
			return ((other as LoadableList).typeAsString_ == typeAsString_);
		}
		/// <summary>
		/// Forwards the update to each child in list order.
		/// </summary>
		public override void updateLoadables() {
			for (int i = 0, size = loadables_.Count; i < size; ++i) {
				loadables_[i].updateLoadables();
			}
		}
		/// <summary>
		/// The size is taken once at the start. The profiler is stopped around each yield so that
		/// time spent paused is not counted.
		/// </summary>
		public override IEnumerator iterativeUpdateLoadables() {
			int size = loadables_.Count;
			int i = 0;
			while (i < size) {
				Util.TimeProfiler.Start("iterative update List");
				Loadable loadable = loadables_[i];
				IEnumerator enumerator = loadable.iterativeUpdateLoadables();
				while (enumerator.MoveNext()) {
					Util.TimeProfiler.Stop("iterative update List");
					yield return null;
					Util.TimeProfiler.Start("iterative update List");
				}
				Util.TimeProfiler.Stop("iterative update List");
				++i;
			}
		}
		////////////////////////////////

		////////////////////////////////
		///		Display and Update Functions
		////////////////////////////////
		protected override void doOnGUI() {
			// Types are restored first because loadableType_ is read below and may still be null
			// after a JSON load.
			deserializeTypes();
			btnPressed_ = false;

			foldout_ = Util.EditorUtilWrapper.Foldout(foldout_, name_);
			if (foldout_) {
				Util.EditorUtilWrapper.IncrementIndent();
				// Object-style elements get their own foldout row, while simple values are drawn
				// inline with their buttons.
				if (loadableType_.IsAssignableFrom(typeof(LoadableObjectBase))
					|| loadableType_.IsAssignableFrom(typeof(LoadableObjectSuperclass))) {
					showAsLoadableObjects();
				} else {
					showAsLoadables();
				}
				showAddElemButton();
				Util.EditorUtilWrapper.DecrementIndent();
			}

		}

		/////////////////////////////////////
		///		LoadableObject UI Functions
		/////////////////////////////////////
		private void showAsLoadableObjects() {

			// When the count no longer matches, for example after a JSON load or a clone, the
			// flags are rebuilt with every element open.
			if (foldouts_ == null || foldouts_.Count != loadables_.Count) {
				foldouts_ = Util.ListUtil.Create<bool>(loadables_.Count, true);
			}

			// Both lists are copied, so a button handler that inserts, removes or swaps items
			// during this loop does not change the sequence being drawn.
			List<bool> newFoldouts = new List<bool>(foldouts_);
			List<Loadable> copyList = new List<Loadable>(loadables_);
			for (int i = 0; i < copyList.Count; ++i) {
				Loadable loadable = copyList[i];

				Util.EditorUtilWrapper.BeginHorizontal();
				newFoldouts[i] = Util.EditorUtilWrapper.Foldout(newFoldouts[i], createElemName(i), true);
				showButtons(i);
				Util.EditorUtilWrapper.EndHorizontal();

				if (newFoldouts[i]) {
					Util.EditorUtilWrapper.IncrementIndent();
					loadable.OnGUI();
					Util.EditorUtilWrapper.DecrementIndent();
				}
			}

			//If the button was not pressed, update the foldouts
			//	otherwise, the foldouts will not be changed
			if (!btnPressed_)
				foldouts_ = newFoldouts;
		}

		/// <summary>
		/// Each child's own GUI and its four buttons share one horizontal row.
		/// </summary>
		private void showAsLoadables() {
			List<Loadable> copyList = new List<Loadable>(loadables_);
			for (int i = 0; i < copyList.Count; ++i) {
				Loadable loadable = copyList[i];

				Util.EditorUtilWrapper.BeginHorizontal();
				loadable.OnGUI();
				showButtons(i);
				Util.EditorUtilWrapper.EndHorizontal();
			}
		}

		/// <summary>
		/// Each GUILayout.Button call comes first in its condition, so all four buttons are drawn
		/// on every pass. The remaining checks only block the action: a second edit in the same
		/// pass, moving the last element down, or moving the first element up.
		/// </summary>
		private void showButtons(int i) {

			InitButtonStyles();

			if (GUILayout.Button(MOVE_DOWN_BTN_CONTENT, DownButtonStyle_, BTN_WIDTH) && !btnPressed_ && i < loadables_.Count - 1) {
				btnPressed_ = true;
				moveElemDown(i);
				resetLoadableNames();
			}
			if (GUILayout.Button(MOVE_UP_BTN_CONTENT, UpButtonStyle_, BTN_WIDTH) && !btnPressed_ && i > 0) {
				btnPressed_ = true;
				moveElemUp(i);
				resetLoadableNames();
			}

			if (GUILayout.Button(ADD_BTN_CONTENT, AddButtonStyle_, BTN_WIDTH) && !btnPressed_) {
				btnPressed_ = true;
				addElemBefore(i);
				resetLoadableNames();
			}
			if (GUILayout.Button(DEL_BTN_CONTENT, DelButtonStyle_, BTN_WIDTH) && !btnPressed_) {
				btnPressed_ = true;
				deleteElemAt(i);
				resetLoadableNames();
			}
		}

		private void showAddElemButton() {
			Util.EditorUtilWrapper.BeginHorizontal();
			// The label width plus 4 pixels lines the button up with the field column.
			GUILayout.Space(Util.EditorUtilWrapper.labelWidth + 4);
			if (GUILayout.Button(new GUIContent("Add to " + name_,
												"add a new element to the list"))) {
				addElemAtEnd();
			}
			Util.EditorUtilWrapper.EndHorizontal();
		}

		//After adding an element or re-ordering, we need to reset the names.
		private void resetLoadableNames() {
			// Skipped when loadableType_ is LoadableObject or one of its base types. Otherwise
			// each child is renamed by its current position.
			if (!loadableType_.IsAssignableFrom(typeof(LoadableObject))) {
				for (int i = 0, size = loadables_.Count; i < size; ++i) {
					loadables_[i].name_ = createElemName(i);
				}
			}
		}

		/// <summary>
		/// Uses an INamed element's own non-empty name when the index is inside the list. Otherwise
		/// "Element n" is used for an unnamed list, or the list name with one trailing "s" removed
		/// plus n. For example, "Waypoints" at index 0 gives "Waypoint 1", and "Data" at index 2
		/// gives "Data 3".
		/// </summary>
		private string createElemName(int index) {
			//Default value if this is not an INamedType type.
			if(loadables_.Count > index && typeof(Util.INamed).IsAssignableFrom(valueType_)) {
				string elemName = (loadables_[index].getValue() as Util.INamed).getName();
				if (!Util.StringUtil.IsEmptyOrNull(elemName)) return elemName;
			}

			if (Util.StringUtil.IsEmptyOrNull(name_)) {
				return "Element " + (index + 1);
			} else {
				if (name_.EndsWith("s")) {
					return name_.Substring(0, name_.Length - 1) + " " + (index + 1);
				} else {
					return name_ + " " + (index + 1);
				}
			}
		}

		/// <summary>
		/// The caller has already checked that index + 1 exists. The foldout flags are swapped
		/// together with the items, so an open element stays open.
		/// </summary>
		private void moveElemDown(int index) {
			Loadable temp = loadables_[index];
			loadables_[index] = loadables_[index + 1];
			loadables_[index + 1] = temp;
			
			if (foldouts_ != null) {
				bool t = foldouts_[index];
				foldouts_[index] = foldouts_[index + 1];
				foldouts_[index + 1] = t;
			}
		}

		/// <summary>
		/// This mirrors moveElemDown; the caller has already checked that index is greater than 0.
		/// </summary>
		private void moveElemUp(int index) {
			Loadable temp = loadables_[index];
			loadables_[index] = loadables_[index - 1];
			loadables_[index - 1] = temp;
			
			if (foldouts_ != null) {
				bool t = foldouts_[index];
				foldouts_[index] = foldouts_[index - 1];
				foldouts_[index - 1] = t;
			}
		}

		/// <summary>
		/// The new element is named for the end position, because the creators use
		/// loadables_.Count; resetLoadableNames in showButtons then renames every element by
		/// position. The new element starts open.
		/// </summary>
		private void addElemBefore(int index) {
			Loadable l = createNewLoadable();
			loadables_.Insert(index, l);
			if(foldouts_ != null) {
				foldouts_.Insert(index, true);
			}
			
		}

		private void addElemAtEnd() {
			Loadable l = createNewLoadable();
			loadables_.Add(l);
			if (foldouts_ != null) {
				foldouts_.Add(true);
			}
			
		}
		/// <summary>
		/// Removes the matching foldout flag as well, so later indices stay aligned.
		/// </summary>
		private void deleteElemAt(int index) {
			Loadable l = loadables_[index];
			loadables_.RemoveAt(index);
			
			if (foldouts_ != null) {
				foldouts_.RemoveAt(index);
			}
		}
		private Loadable createNewLoadable() {
			// A null default means each creator falls back to its own starting value.
			return createNewLoadable(null);
		}
		private Loadable createNewLoadable(object defaultVal) {
			// The Types must be present before they are used in the checks below and passed to
			// MakeGeneric.
			deserializeTypes();
			MethodInfo method;

			if (createLoadable_ != null) {
				method = Util.ReflectionUtil.GetAnyMethod(GetType(), "createCustomLoadable");
				// A factory delegate takes priority. It is closed over loadableType_, not
				// valueType_, and is called without the default value.
				return Util.ReflectionUtil.Invoke(Util.ReflectionUtil.MakeGeneric(method, loadableType_), this) as Loadable;
			} else if (loadableType_.IsAssignableFrom(typeof(LoadableObjectBase))
				|| loadableType_.IsAssignableFrom(typeof(LoadableObjectSuperclass))) {
				method = Util.ReflectionUtil.GetAnyMethod(GetType(), "createLoadableObject");
			} else if (loadableType_ == typeof(LoadableEnum)) {
				method = Util.ReflectionUtil.GetAnyMethod(GetType(), "createLoadableEnum");
			} else if (loadableType_ == typeof(LoadableCustomEnum)) {
				method = Util.ReflectionUtil.GetAnyMethod(GetType(), "createLoadableCustomEnum");
			} else if (loadableType_ == typeof(LoadableCustomFlag)) {
				method = Util.ReflectionUtil.GetAnyMethod(GetType(), "createLoadableCustomFlag");
			} else {
				method = Util.ReflectionUtil.GetAnyMethod(GetType(), "createLoadable");
			}

			// Every other creator is closed over the element type and receives defaultVal.
			return Util.ReflectionUtil.Invoke(Util.ReflectionUtil.MakeGeneric(method, valueType_),
				this, defaultVal) as Loadable;
		}

		/// <summary>
		/// Rebuilds only the Types that are null, so calling it repeatedly costs nothing once both
		/// are set.
		/// </summary>
		private void deserializeTypes() {
			//Deserialize types if we need to
			if (valueType_ == null) {
				valueType_ = Util.ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
			}
			if (loadableType_ == null) {
				loadableType_ = Util.ReflectionUtil.GetTypeFromCondensedName(loadableAsString_);
			}
		}

		/*******************************
		 * Generic createNewLoadable function for loadable objects and subclasses
		 */
		public Loadable createLoadableObject<T>(T defaultVal) {
			// The default value is ignored, and the new element gets an empty name.
			return LoadableObject.CreateInstance<T>("", null);
		}
		public Loadable createLoadableEnum<T>(T defaultVal) {
			// The name comes from the end position, which is correct for appends; inserts are
			// renamed afterwards.
			return LoadableEnum.CreateInstance<T>(createElemName(loadables_.Count), defaultVal, null);
		}
		public Loadable createLoadableCustomEnum<T>(T defaultVal) where T : Util.CustomEnum<T> {
			return LoadableCustomEnum.CreateInstance<T>(createElemName(loadables_.Count), defaultVal, null, false);
		}
		public Loadable createLoadableCustomFlag<T>(T defaultVal) where T : Util.CustomFlag<T> {
			return LoadableCustomFlag.CreateInstance<T>(createElemName(loadables_.Count), defaultVal, null, false);
		}
		public Loadable createCustomLoadable<LoadableType>() where LoadableType : Loadable {
			// The delegate is cast back to its typed form, which must match the loadableType_ this
			// method was closed over.
			System.Func<string, LoadableType> customConstructor = createLoadable_ as System.Func<string, LoadableType>;

			string name = createElemName(loadables_.Count);
			return customConstructor(name);
		}

		/**
		 * A generic createNewLoadable function for any type that has a static CreateInstance<T>(string, T, System.Action<object, T>).
		 */
		public Loadable createLoadable<T>(T defaultVal) {

			// Finds the element type's static CreateInstance(string, T, Action<object, T>) and
			// later invokes it with a null target and a null callback.
			MethodInfo method = Util.ReflectionUtil.GetAnyMethod(loadableType_, "CreateInstance",
				new Type[]{typeof(string), typeof(T), typeof(System.Action<object, T>)});

			string name = createElemName(loadables_.Count);
			object val = defaultVal;
			// A null value is replaced according to the element TypeCode: true for Boolean, the
			// int 0 for the numeric codes and Char, and an empty string for String. Any other type
			// stays null.
			if (val == null) {
				switch (Type.GetTypeCode(valueType_)) {
					case TypeCode.Boolean:
						val = true;
						break;
					case TypeCode.Char:
					case TypeCode.Byte:
					case TypeCode.Decimal:
					case TypeCode.Double:
					case TypeCode.Int16:
					case TypeCode.Int32:
					case TypeCode.Int64:
					case TypeCode.SByte:
					case TypeCode.Single:
					case TypeCode.UInt16:
					case TypeCode.UInt32:
					case TypeCode.UInt64:
						val = 0;
						break;

					case TypeCode.String:
						val = "";
						break;
				}
			}

			return Util.ReflectionUtil.Invoke(method, null, name, val, null) as Loadable;
		}

		////////////////////////////////
		///		Serialization Functions
		////////////////////////////////

		protected override Util.JsonNode doToJson() {
			// Keys: N is the name, P holds the children, T the element type name, C the element
			// Loadable type name, and F the foldout state as bool text that FromJson reads back
			// with bool.Parse.
			Util.JsonNode ret = Util.Json.Create();
			ret["N"] = name_;
			Util.JsonNode list = Util.JsonArray.Create();
			foreach (Loadable l in loadables_) {
				list.Add(l.toJson());
			}
			ret["P"] = list;
			ret["T"] = typeAsString_;
			ret["C"] = Util.TypeUtil.GetCondensedName(loadableType_);
			ret["F"] = foldout_.ToString();

			//Should we inline the collection
			deserializeTypes();
			if (LoadableUtil.IsLoadableObject(valueType_)
				|| LoadableUtil.IsLoadableSubclassedObject(valueType_)
				|| Util.TypeUtil.IsSubclassOfRawGeneric(valueType_, typeof(Util.CustomEnum<>))
				|| Util.TypeUtil.IsSubclassOfRawGeneric(valueType_, typeof(Util.CustomFlag<>))) {
				// Object, custom enum and custom flag elements are written non-inline; simple
				// values are marked inline.
				list.inline = false;
			} else {
				list.inline = true;
			}
			return ret;
		}

		protected override Util.JsonNode doToJson(Loadable defaultLoadable) {
			// Children are still written with plain toJson, not against the default list's
			// children; only the inline choice reads the default list's valueType_.
			LoadableList otherList = defaultLoadable as LoadableList;

			Util.JsonNode ret = Util.Json.Create();
			ret["N"] = name_;
			Util.JsonNode list = Util.JsonArray.Create();
			foreach (Loadable l in loadables_) {
				list.Add(l.toJson());
			}
			ret["P"] = list;
			ret["T"] = typeAsString_;
			ret["C"] = Util.TypeUtil.GetCondensedName(loadableType_);
			ret["F"] = foldout_.ToString();

			//Should we inline the collection
			deserializeTypes();
			if (LoadableUtil.IsLoadableObject(otherList.valueType_)
				|| LoadableUtil.IsLoadableSubclassedObject(otherList.valueType_)
				|| Util.TypeUtil.IsSubclassOfRawGeneric(otherList.valueType_, typeof(Util.CustomEnum<>))
				|| Util.TypeUtil.IsSubclassOfRawGeneric(otherList.valueType_, typeof(Util.CustomFlag<>))) {
				list.inline = false;
			} else {
				list.inline = true;
			}
			return ret;

		}

		/**
		 * From Json parses a LoadableList as a synchronous call. This is used for small amounts of data or simple types.
		 */
		public static Loadable FromJson(Util.JsonNode data, bool loadForEditor) {
			// Built with new, not taken from the pool as in IterativeFromJson. Each child is added
			// exactly as Loadable.FromJson returns it.
			LoadableList ret = new LoadableList();
			Util.JsonNode node = data["P"];
			if (node != null) {
				foreach (Util.JsonNode child in node.Children) {
					ret.loadables_.Add(Loadable.FromJson(child, loadForEditor));
				}
			}

			ret.name_ = data["N"];
			ret.typeAsString_ = data["T"];

			ret.loadableAsString_ = data["C"];
			// A missing C is kept as an empty string. Otherwise the name is resolved, then
			// rewritten from the resolved Type; a name that cannot be resolved is kept unchanged.
			if (Util.StringUtil.IsEmptyOrNull(ret.loadableAsString_)) {
				ret.loadableAsString_ = "";
			} else {
				ret.loadableType_ = Util.ReflectionUtil.GetTypeFromCondensedName(ret.loadableAsString_);
				if (ret.loadableType_ != null) {
					ret.loadableAsString_ = Util.TypeUtil.GetCondensedName(ret.loadableType_);
				}
			}

			// The foldout state and valueType_ are read only for the editor; otherwise valueType_
			// stays null until deserializeTypes runs. F must hold valid bool text.
			if (loadForEditor) {
				ret.foldout_ = bool.Parse(data["F"]);
				ret.valueType_ = Util.ReflectionUtil.GetTypeFromCondensedName(ret.typeAsString_);
			}
			return ret;
		}

		/**
		 * From Json parses a LoadableList as an iterative function, can be broken into multiple update calls for large amounts of data or
		 * complex data types.
		 * @return IEnumerator the load function.
		 */
		public static IEnumerator IterativeFromJson(Util.JsonNode data, bool loadForEditor, Util.Reference<Loadable> result) {
			// Pooled, and filled child by child, yielding once per step of each child's parse.
			LoadableList res = Pool_.create();
			Util.JsonNode node = data["P"];
			if (node != null) {
				Util.Reference<Loadable> childLoadable = Util.Reference<Loadable>.Create(null);
				foreach (Util.JsonNode child in node.Children) {
					IEnumerator childEnumerator = Loadable.IterativeFromJson(child, loadForEditor, childLoadable);
					while (childEnumerator.MoveNext()) {
						yield return null;
					}
					
					// Children that parse to null are skipped. The holder is cleared after each
					// child so one holder can be reused for the whole loop.
					if (childLoadable.value_ != null) {
						res.loadables_.Add(childLoadable.value_);
						childLoadable.value_ = null;
					}
				}
				childLoadable.free();
			}

			res.name_ = data["N"];
			res.typeAsString_ = data["T"];

			res.loadableAsString_ = data["C"];
			if (Util.StringUtil.IsEmptyOrNull(res.loadableAsString_)) {
				res.loadableAsString_ = "";
			} else {
				res.loadableType_ = Util.ReflectionUtil.GetTypeFromCondensedName(res.loadableAsString_);
				if (res.loadableType_ != null) {
					res.loadableAsString_ = Util.TypeUtil.GetCondensedName(res.loadableType_);
				}
			}

			if (loadForEditor) {
				res.foldout_ = bool.Parse(data["F"]);
				res.valueType_ = Util.ReflectionUtil.GetTypeFromCondensedName(res.typeAsString_);
			}
			// The result is published only after every field has been set.
			result.value_ = res;
			yield break;
		}
	}
}
