/*
 * Editor parameter for a float range, built on LoadableParam. It draws a labelled row with Start
 * and End fields and saves the range as text under P. That text is parsed back with
 * Math.Range.Parse.
 */
using System;

using UnityEngine;

using Util;
using Math;

namespace Loading
{
    public class LoadableRange : LoadableParam<Math.Range>
    {
        /// <summary>
        /// Instances are reused through this pool; CreateInstance and FromJson set the fields that
        /// are used.
        /// </summary>
        static private Pool<LoadableRange> Pool_ = PoolMgr.CreatePool<LoadableRange>();

        static public LoadableRange CreateInstance(
            string loadParamName, Math.Range defaultVal, Action<System.Object, Math.Range> loadCallback)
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
            LoadableRange clone = Pool_.create();
            clone.init(this);
            return clone;
        }
        
        protected override void doOnGUI()
        {
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(this.name_);
            EditorUtilWrapper.BeginTempIndent();
            // Each label's width is set to its text width, so the two float fields share the rest
            // of the row.
            GUIContent startLabel = new GUIContent("Start");
            GUIContent endLabel = new GUIContent("End");
            EditorUtilWrapper.LabelField(startLabel, GUILayout.Width(GUI.skin.label.CalcSize(startLabel).x));
            this.param_.start_ = EditorUtilWrapper.FloatField(this.param_.start_, GUILayout.ExpandWidth(true));
            EditorUtilWrapper.LabelField(endLabel, GUILayout.Width(GUI.skin.label.CalcSize(endLabel).x));
            this.param_.end_ = EditorUtilWrapper.FloatField(this.param_.end_, GUILayout.ExpandWidth(true));
            EditorUtilWrapper.EndTempIndent();
            EditorUtilWrapper.EndHorizontal();
        }

        protected override JsonNode doToJson()
        {
            JsonNode node = Json.Create();
            node["N"] = this.name_;
            // Saved as text in the Range.ToString "[start, end]" layout, with round-trip precision and
            // invariant culture, so that Math.Range.Parse reads it back.
            node["P"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0:R}, {1:R}]",
                this.param_.start_, this.param_.end_);
            return node;
        }

        /// <summary>
        /// loadForEditor is not used, because the value has no editor-only state.
        /// </summary>
        static new public Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableRange res = Pool_.create();
            res.name_ = (string)data["N"];
            res.param_ = Math.Range.Parse((string)data["P"]);
            return res;
        }
    }
}
