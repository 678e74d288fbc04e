/*
 * Holds an enum parameter as its value name and a condensed type name, so it can be edited, saved
 * to JSON and restored without a live Type. CreateInstance fills a pooled instance with the
 * default's name and a typed callback. FromJson fills only the strings, leaving valueType_ and the
 * callback null. doTryUpdateCallback can copy them from a matching instance, and getValue and
 * doOnGUI rebuild the Type from typeAsString_. load finds loadHelper by reflection, closes it over
 * valueType_ and passes the parsed enum to the callback.
 */
using Util;
using UnityEngine;
using System;

namespace Loading
{
	public class LoadableEnum : Loadable
	{
		public static LoadableEnum CreateInstance<T>(string loadParamName, T defaultVal, Action<object, T> loadCallback)
		{
			LoadableEnum loadable_ = Pool_.create();

			loadable_.name_ = loadParamName;
			loadable_.valueType_ = typeof(T);
			// A null default is stored as an empty name, and getValue returns null for that name
			// instead of parsing it.
			loadable_.valueName_ = (defaultVal == null) ? "" : defaultVal.ToString();
			// This condensed name is what doIsSameType and doTryUpdateCallback compare, and it is
			// the string the Type is rebuilt from.
			loadable_.typeAsString_ = TypeUtil.GetCondensedName(loadable_.valueType_);
			loadable_.loadCallback_ = loadCallback;
			return loadable_;
		}

		public LoadableEnum() : base("") { }

		public override void free()
		{
			valueType_ = null;
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable()
		{
			LoadableEnum copy_ = Pool_.create();
			copy_.init(this);
			return copy_;
		}

		protected void init(LoadableEnum o)
		{
			base.init(o);
			valueName_ = o.valueName_;
			typeAsString_ = o.typeAsString_;
			valueType_ = o.valueType_;
			loadCallback_ = o.loadCallback_;
		}

		protected override bool doTryUpdateCallback(Loadable other)
		{
			var other_ = other as LoadableEnum;
			// Entries match by type string only, so the callback and Type of any entry with the
			// same enum type are taken over.
			if (other_.typeAsString_ == typeAsString_)
			{
				loadCallback_ = other_.loadCallback_;
				valueType_ = other_.valueType_;
				return true;
			}
			return false;
		}

		public override void load(object target)
		{
			// The callback is stored as object, so its Action<object, T> type is known only at
			// runtime. Closing loadHelper over valueType_ lets the cast inside it match.
			ReflectionUtil.Invoke(ReflectionUtil.MakeGeneric(
				ReflectionUtil.GetAnyMethod(GetType(), "loadHelper", new System.Type[] { typeof(object) }),
				valueType_), this, target);
		}

		//has to be public to call via reflection
		public void loadHelper<T>(object target)
		{
			T eValue = (T)getValue();
			(loadCallback_ as Action<object, T>).Invoke(target, eValue);
		}

		public override bool isDefault(Loadable defaultLoadable)
		{
			LoadableEnum defaultLoadable_ = (LoadableEnum)defaultLoadable;
			// This compares names as strings, not parsed values.
			return valueName_ == defaultLoadable_.valueName_;
		}

		protected override bool doIsSameType(Loadable other)
		{
			var other_ = other as LoadableEnum;
			return other_.typeAsString_ == typeAsString_;
		}

		protected override void doOnGUI()
		{
			if (valueType_ == null)
			{
				//after hotloads the type is null.
				valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
			}


			// valueName_ stays the stored form. It is parsed for the popup here, and the choice is
			// written back as a name on the last line.
			Enum derivedValue_ = Enum.Parse(valueType_, valueName_) as Enum;

			EditorUtilWrapper.BeginHorizontal();
			EditorUtilWrapper.IndentedPrefixLabel(name_);
			EditorUtilWrapper.BeginTempIndent();
			derivedValue_ = EditorUtilWrapper.EnumPopup(derivedValue_);
			EditorUtilWrapper.EndTempIndent();
			EditorUtilWrapper.EndHorizontal();
			valueName_ = derivedValue_.ToString();
		}

		public override object getValue()
		{
			if (valueName_ == "")
			{
				return null;
			}
			if (valueType_ == null)
			{
				valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
			}
			return Enum.Parse(valueType_, valueName_);
		}

		protected override JsonNode doToJson()
		{
			JsonNode data_ = Json.Create();
			data_["N"] = name_;
			data_["P"] = valueName_;
			data_["T"] = typeAsString_;
			return data_;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			LoadableEnum loadable_ = Pool_.create();
			loadable_.valueName_ = (string)data["P"];
			loadable_.name_ = (string)data["N"];
			loadable_.typeAsString_ = (string)data["T"];
			return loadable_;
		}

		private static Pool<LoadableEnum> Pool_ = PoolMgr.CreatePool<LoadableEnum>(1);

		private string valueName_;
		private string typeAsString_;
		private System.Type valueType_;
		private object loadCallback_;
	}

}
