/*
 * Integer parameter built on LoadableParam<int>. This class adds pooled creation and cloning, an
 * int field in the editor, and JSON storage of name and value as text under "N" and "P".
 */
using Util;
using UnityEngine;
using System;

namespace Loading
{

	public class LoadableInt : LoadableParam<int>
	{
		public static LoadableInt CreateInstance(string loadParamName, int defaultVal, Action<object, int> loadCallback)
		{
			LoadableInt loadable_ = Pool_.create();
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
			param_ = EditorUtilWrapper.IntField(param_);
			EditorUtilWrapper.EndTempIndent();
			EditorUtilWrapper.EndHorizontal();
		}

		protected override JsonNode doToJson()
		{
			JsonNode data_ = Json.Create();
			data_["N"] = name_;
			// The value is stored as text and read back with int.Parse in FromJson.
			data_["P"] = param_.ToString();
			return data_;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			LoadableInt loadable_ = Pool_.create();
			// Only the value and the name are restored here. The callback is left unset.
			loadable_.param_ = int.Parse((string)data["P"]);
			loadable_.name_ = (string)data["N"];
			

			return loadable_;
		}

		private static Pool<LoadableInt> Pool_ = PoolMgr.CreatePool<LoadableInt>(1);

		

	}
}
