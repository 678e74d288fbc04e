/*
 * Pooled loadable that wraps a bool, draws it as a toggle in the editor, and saves it in JSON as
 * the single letter T or F.
 */
using System;
using Util;
using static Loading.LoadableUtil;
using UnityEngine;

namespace Loading {
	public class LoadableBool : LoadableParam<bool> {
		static Pool<LoadableBool> Pool_ = PoolMgr.CreatePool<LoadableBool>(1);

		public static LoadableBool CreateInstance(string loadParamName, bool defaultVal, Action<object, bool> loadCallback) {
			LoadableBool boolLoadable = Pool_.create();
			boolLoadable.init(loadParamName, defaultVal, loadCallback);
			return boolLoadable;
		}

		public override void free() {
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable() {
			LoadableBool clone = Pool_.create();
			clone.init(this);
			return clone;
		}
		
		protected override void doOnGUI() {
			EditorUtilWrapper.BeginHorizontal();
			EditorUtilWrapper.IndentedPrefixLabel(name_);
			EditorUtilWrapper.BeginTempIndent();
			param_ = EditorUtilWrapper.Toggle(param_);
			EditorUtilWrapper.EndTempIndent();
			EditorUtilWrapper.EndHorizontal();
		}
		
		protected override JsonNode doToJson() {
			JsonNode json = Json.Create();
			json[NAME_KEY] = name_;
			json[PARAM_KEY] = param_ ? "T" : "F";
			return json;
		}
		
		public static Loadable FromJson(JsonNode data, bool loadForEditor) {
			var obj = Pool_.create();
			// Only the exact text "T" reads as true; "F" and any other text read as false.
			obj.param_ = data[PARAM_KEY] == "T";
			obj.name_ = data[NAME_KEY];
			return obj;
		}
	}
}
