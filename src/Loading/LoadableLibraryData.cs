/*
 * Refers to one library element by its name, and keeps the library type L and element type K as
 * condensed names. getValue rebuilds both Types, closes getValueHelper over them and asks the
 * library instance for the element by name. load goes through loadHelper the same way to pass that
 * element to the typed callback. doOnGUI shows the library's element names in a popup whose index
 * 0 is a "---Select X---" entry meaning no selection.
 */
using Util;
using UnityEngine;
using System;
using System.Collections.Generic;


namespace Loading
{
	public class LoadableLibraryData : Loadable
	{
		/// <summary>
		/// Creates an entry with no element chosen and no callback.
		/// </summary>
		public static LoadableLibraryData CreateListInstance<L, K>(string loadParamName)
			where L : Library<L, K>
			where K : LibraryData<K>, new()
		{
			return CreateInstance<L, K>(loadParamName, "", null);
		}

		public static LoadableLibraryData CreateInstance<L, K>(string loadParamName, string defaultVal, Action<object, K> loadCallback)
			where L : Library<L, K>
			where K : LibraryData<K>, new()
		{
			LoadableLibraryData loadable_ = Pool_.create();

			loadable_.name_ = loadParamName;
			loadable_.libraryType_ = typeof(L);
			loadable_.libraryAsString_ = TypeUtil.GetCondensedName(loadable_.libraryType_);

			loadable_.valueType_ = typeof(K);
			loadable_.valueName_ = defaultVal;
			loadable_.typeAsString_ = TypeUtil.GetCondensedName(loadable_.valueType_);

			loadable_.loadCallback_ = loadCallback;


			return loadable_;
		}

		public LoadableLibraryData() : base("") { }

		public override void free()
		{
			valueType_ = null;
			libraryType_ = null;
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable()
		{
			LoadableLibraryData copy_ = Pool_.create();
			copy_.init(this);
			return copy_;
		}

		protected void init(LoadableLibraryData o)
		{
			base.init(o);
			valueName_ = o.valueName_;
			valueType_ = o.valueType_;
			typeAsString_ = o.typeAsString_;
			libraryType_ = o.libraryType_;
			libraryAsString_ = o.libraryAsString_;
			loadCallback_ = o.loadCallback_;
		}

		protected override bool doTryUpdateCallback(Loadable other)
		{
			var other_ = other as LoadableLibraryData;
			// Both the element type and the library type must match. Only then are the callback
			// and element Type taken from the other entry.
			if (typeAsString_ != other_.typeAsString_ || libraryAsString_ != other_.libraryAsString_)
			{
				return false;
			}
			loadCallback_ = other_.loadCallback_;
			valueType_ = other_.valueType_;
			return true;
		}

		public override bool isDefault(Loadable defaultLoadable)
		{
			LoadableLibraryData defaultLoadable_ = (LoadableLibraryData)defaultLoadable;
			// It counts as default only when the same element name and the same library Type are
			// set.
			return (valueName_.Equals(defaultLoadable_.valueName_) && libraryType_ == defaultLoadable_.libraryType_);
		}

		public override void load(object target)
		{
			// Closing loadHelper over valueType_ lets it cast the callback, stored as object, to
			// Action<object, T>.
			ReflectionUtil.Invoke(ReflectionUtil.MakeGeneric(
				ReflectionUtil.GetAnyMethod(typeof(LoadableLibraryData), "loadHelper", new Type[] { typeof(object) }),
				 valueType_), this, target);
		}

		//has to be public in order for call to work via reflection
		public void loadHelper<T>(object target) where T : INamed
		{
			// When no element is chosen, getValue returns null, and that null is what the callback
			// receives.
			T element_ = (T)(getValue());

			(loadCallback_ as Action<object, T>).Invoke(target, element_);
		}

		protected override void doOnGUI()
		{
			EditorUtilWrapper.BeginHorizontal();

			if (valueType_ == null)
			{
				//after hotloads the type is null.
				valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
			}

			if (libraryType_ == null)
			{
				//after hotloads the type is null.
				libraryType_ = ReflectionUtil.GetTypeFromCondensedName(libraryAsString_);
			}

			ILibrary library_ = TypeUtil.GetInstance(libraryType_) as ILibrary;

			List<string> elementNames_ = library_.getElementNames();
			// For an element type named Weapon, the first entry reads "---Select Weapon---", so
			// real elements start at index 1.
			elementNames_.Insert(0, ("---Select " + valueType_.Name + "---"));

			// A name not in the list, including "", gives -1 and falls back to the placeholder at
			// 0.
			int index_ = elementNames_.IndexOf(valueName_);
			if (index_ < 0)
			{
				index_ = 0;
			}

			EditorUtilWrapper.BeginHorizontal();
			EditorUtilWrapper.IndentedPrefixLabel(getName());
			EditorUtilWrapper.BeginTempIndent();
			index_ = EditorUtilWrapper.Popup(index_, elementNames_.ToArray());
			EditorUtilWrapper.EndTempIndent();
			EditorUtilWrapper.EndHorizontal();

			// Index 0 is stored as "", not as the placeholder text, so getValue returns null for
			// it.
			if (index_ > 0)
			{
				valueName_ = elementNames_[index_];
			}
			else
			{
				valueName_ = "";
			}
			EditorUtilWrapper.EndHorizontal();
		}

		public override object getValue()
		{
			if (valueType_ == null)
			{
				//after hotloads the type is null.
				valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
			}

			if (libraryType_ == null)
			{
				//after hotloads the type is null.
				libraryType_ = ReflectionUtil.GetTypeFromCondensedName(libraryAsString_);
			}

			// The Types are rebuilt before this check, so they are restored even when no element
			// is set.
			if (valueName_ == "")
			{
				return null;
			}
			// The Types are passed as library then element, matching getValueHelper's <L, K>.
			var method_ = ReflectionUtil.MakeGeneric(ReflectionUtil.GetAnyMethod(GetType(), "getValueHelper"), libraryType_, valueType_);
			return ReflectionUtil.Invoke(method_, this);
		}

		/// <summary>
		/// Reached only by reflection from getValue. It passes valueName_ to
		/// getElementOrPlaceholder on the instance of L.
		/// </summary>
		public object getValueHelper<L, K>() 
			where L : Library<L, K>
			where K : LibraryData<K>, new()
		{
			return TypeUtil.GetInstance<L>().getElementOrPlaceholder(valueName_);
		}

		protected override bool doIsSameType(Loadable other)
		{
			var other_ = other as LoadableLibraryData;
			// Two entries are the same type only when both the element and the library strings are
			// equal.
			return typeAsString_ == other_.typeAsString_ && libraryAsString_ == other_.libraryAsString_;
		}

		protected override JsonNode doToJson()
		{
			JsonNode data_ = Json.Create();
			data_["N"] = name_;
			data_["P"] = valueName_;
			data_["T"] = typeAsString_;
			data_["Lib"] = libraryAsString_;
			return data_;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			LoadableLibraryData loadable_ = Pool_.create();
			loadable_.name_ = (string)data["N"];
			loadable_.valueName_ = (string)data["P"];
			loadable_.typeAsString_ = (string)data["T"];
			loadable_.libraryAsString_ = (string)data["Lib"];

			// For editor loads, each name is resolved to a Type and then condensed again, so the
			// stored strings take the form GetCondensedName produces.
			if (loadForEditor)
			{
				if (loadable_.typeAsString_ != null)
				{
					loadable_.valueType_ = ReflectionUtil.GetTypeFromCondensedName(loadable_.typeAsString_);
					loadable_.typeAsString_ = TypeUtil.GetCondensedName(loadable_.valueType_);
				}

				if (loadable_.libraryAsString_ != null)
				{
					loadable_.libraryType_ = ReflectionUtil.GetTypeFromCondensedName(loadable_.libraryAsString_);
					loadable_.libraryAsString_ = TypeUtil.GetCondensedName(loadable_.libraryType_);
				}
			}
			return loadable_;
		}

		private static Pool<LoadableLibraryData> Pool_ = PoolMgr.CreatePool<LoadableLibraryData>(1);

		//must store as a string so hotloading doesn't destroy it
		private string valueName_;
		/// <summary>
		/// getValue and doOnGUI rebuild these Type fields from the strings below whenever they are
		/// null.
		/// </summary>
		private System.Type valueType_;
		private string typeAsString_;

		private System.Type libraryType_;
		private string libraryAsString_;
		private object loadCallback_;
	}

}
