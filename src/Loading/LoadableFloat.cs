/*
 * Float parameter built on LoadableParam<float>, which supplies name_ and param_. This class adds
 * pooled creation and cloning, a float field in the editor, and JSON storage of the value as text.
 * free returns the instance to the same pool.
 */
using Util;
using UnityEngine;
using System;

namespace Loading
{
	public class LoadableFloat : LoadableParam<float>
	{
		public static LoadableFloat CreateInstance(string loadParamName, float defaultVal, Action<object, float> loadCallback)
		{
			LoadableFloat loadable_ = Pool_.create();
			loadable_.init(loadParamName, defaultVal, loadCallback);
			return loadable_;
		}

		public override void free()
		{
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable()
		{
			var copy_ = Pool_.create();
			copy_.init(this);
			return copy_;
		}

		protected override void doOnGUI()
		{
			EditorUtilWrapper.BeginHorizontal();
			EditorUtilWrapper.IndentedPrefixLabel(name_);
			EditorUtilWrapper.BeginTempIndent();
			param_ = EditorUtilWrapper.FloatField(param_);
			EditorUtilWrapper.EndTempIndent();
			EditorUtilWrapper.EndHorizontal();
		}

		protected override JsonNode doToJson()
		{
			JsonNode data_ = Json.Create();
			data_["N"] = name_;
			// InvariantCulture fixes the decimal point, so 1.5 is written as "1.5" on any machine.
			// It parses back the same way in FromJson.
			data_["P"] = param_.ToString(System.Globalization.CultureInfo.InvariantCulture);
			return data_;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			LoadableFloat loadable_ = Pool_.create();
			// FromJson restores only the value and the name. No callback is set here.
			loadable_.param_ = float.Parse((string)data["P"], System.Globalization.CultureInfo.InvariantCulture);
			loadable_.name_ = (string)data["N"];
			return loadable_;
		}

		private static Pool<LoadableFloat> Pool_ = PoolMgr.CreatePool<LoadableFloat>(1);
	}
}
