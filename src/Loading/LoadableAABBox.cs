/*
 * Wraps an AABBox as a pooled loadable parameter. Instances come from one shared pool through
 * CreateInstance, CloneAsLoadable or FromJson, and go back to it through free. In the editor, the
 * box is drawn as one row of four labelled float fields. In JSON, it is stored as a single text
 * value that AABBox.Parse reads back.
 */
using System;
using UnityEngine;
using Util;
using static Loading.LoadableUtil;
using Math;

namespace Loading {
	public class LoadableAABBox : LoadableParam<AABBox> {
		/// <summary>
		/// Pool with an initial size of one that supplies every instance of this class; free
		/// returns the instance here instead of leaving it for collection.
		/// </summary>
		static readonly Pool<LoadableAABBox> Pool_ = PoolMgr.CreatePool<LoadableAABBox>(1);
		public static LoadableAABBox CreateInstance(string loadParamName, AABBox defaultVal, Action<object, AABBox> loadCallback) {
			LoadableAABBox obj = Pool_.create();
			obj.init(loadParamName, defaultVal, loadCallback);
			return obj;
		}

		public override void free() {
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable() {
			LoadableAABBox clone = Pool_.create();
			clone.init(this);
			return clone;
		}

		/// <summary>
		/// Draws the prefixed name followed by four label and float pairs on one row. Each label is
		/// sized to its own text width, so the float fields, which expand, share the remaining
		/// width.
		/// </summary>
		protected override void doOnGUI() {
			EditorUtilWrapper.BeginHorizontal();
			
			EditorUtilWrapper.IndentedPrefixLabel(name_);
			
			EditorUtilWrapper.BeginTempIndent();
			{
				var leftGUIContent = new GUIContent("Left");
				var rightGUIContent = new GUIContent("Right");
				var topGUIContent = new GUIContent("Top");
				var bottomGUIContent = new GUIContent("Bottom");
				EditorUtilWrapper.LabelField(leftGUIContent, GUILayout.Width(GUI.skin.label.CalcSize(leftGUIContent).x));
				param_.l_ = EditorUtilWrapper.FloatField(param_.l_, GUILayout.ExpandWidth(true));
				EditorUtilWrapper.LabelField(rightGUIContent, GUILayout.Width(GUI.skin.label.CalcSize(rightGUIContent).x));
				param_.r_ = EditorUtilWrapper.FloatField(param_.r_, GUILayout.ExpandWidth(true));
				EditorUtilWrapper.LabelField(topGUIContent, GUILayout.Width(GUI.skin.label.CalcSize(topGUIContent).x));
				param_.b_ = EditorUtilWrapper.FloatField(param_.b_, GUILayout.ExpandWidth(true));
				EditorUtilWrapper.LabelField(bottomGUIContent, GUILayout.Width(GUI.skin.label.CalcSize(bottomGUIContent).x));
				param_.t_ = EditorUtilWrapper.FloatField(param_.t_, GUILayout.ExpandWidth(true));
			}
			EditorUtilWrapper.EndTempIndent();
			EditorUtilWrapper.EndHorizontal();
		}
		/// <summary>
		/// Uses the round-trip "R" format under the invariant culture, so a value such as 0.1 keeps
		/// full precision and is written with '.' on any locale. The order is l, b, r, t, e.g.
		/// "[(0, 1) - (2, 3)]".
		/// </summary>
		protected override JsonNode doToJson() {
			JsonNode json = Json.Create();
			json[NAME_KEY] = name_;
			json[PARAM_KEY] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "[({0:R}, {1:R}) - ({2:R}, {3:R})]",
				param_.l_, param_.b_, param_.r_, param_.t_);
			return json;
		}

		/// <summary>
		/// Restores only the value and the name from the JSON node; no load callback is set here.
		/// </summary>
		public static Loadable FromJson(JsonNode data, bool loadForEditor) {
			var loadable = Pool_.create();
			loadable.param_ = AABBox.Parse(data[PARAM_KEY]);
			loadable.name_ = data[NAME_KEY];
			return loadable;
		}
	}
}
