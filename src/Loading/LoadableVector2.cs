/*
 * Editor parameter for a 2D vector, built on LoadableParam. It draws a row with X and Y float
 * fields and saves the vector's ToString text under P. That text is parsed back with
 * Vector2Util.Parse.
 */
using System;
using System.Globalization;

using UnityEngine;

using Util;
using Math;

namespace Loading
{
    public class LoadableVector2 : LoadableParam<Vector2>
    {
        /// <summary>
        /// Instances are reused through this pool; CreateInstance and FromJson set the fields that
        /// are used.
        /// </summary>
        static private Pool<LoadableVector2> Pool_ = PoolMgr.CreatePool<LoadableVector2>();

        static public LoadableVector2 CreateInstance(
            string loadParamName, Vector2 defaultVal, Action<System.Object, Vector2> loadCallback)
        {
            var ml = Pool_.create();
            ml.init(loadParamName, defaultVal, loadCallback);
            return ml;
        }

        public override void free()
        {
            Pool_.free(this);
        }

        public override Loadable CloneAsLoadable()
        {
            LoadableVector2 clone = Pool_.create();
            clone.init(this);
            return clone;
        }
        
        protected override void doOnGUI()
        {
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(this.name_);
            GUIContent xLabel = new GUIContent("X");
            GUIContent yLabel = new GUIContent("Y");
            EditorUtilWrapper.BeginTempIndent();
            // Each label's width is set to its text width, so the X and Y fields share the rest of
            // the row.
            EditorUtilWrapper.LabelField(xLabel, GUILayout.Width(GUI.skin.label.CalcSize(xLabel).x));
            this.param_.x = EditorUtilWrapper.FloatField(this.param_.x, GUILayout.ExpandWidth(true));
            EditorUtilWrapper.LabelField(yLabel, GUILayout.Width(GUI.skin.label.CalcSize(yLabel).x));
            this.param_.y = EditorUtilWrapper.FloatField(this.param_.y, GUILayout.ExpandWidth(true));
            EditorUtilWrapper.EndTempIndent();
            EditorUtilWrapper.EndHorizontal();
        }

        protected override JsonNode doToJson()
        {
            JsonNode node = Json.Create();
            node["N"] = this.name_;
            // Saved in the Vector2.ToString "(x, y)" layout, with round-trip precision and invariant
            // culture.
            node["P"] = string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R})", this.param_.x, this.param_.y);
            return node;
        }

        static new public Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableVector2 res = Pool_.create();
            res.name_ = (string)data["N"];
            // Loading works only while Vector2Util.Parse accepts the Vector2.ToString format.
            res.param_ = Vector2Util.Parse((string)data["P"]);
            return res;
        }
    }
}
