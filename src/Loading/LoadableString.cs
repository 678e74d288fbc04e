/*
 * Editor parameter for a text value, built on LoadableParam. It draws a single-line text field and
 * saves the text under P. Loading turns a missing value into an empty string.
 */
using System;

using UnityEngine;

using Util;
using Math;

namespace Loading
{
    public class LoadableString : LoadableParam<string>
    {
        /// <summary>
        /// Instances are reused through this pool; CreateInstance and FromJson set the fields that
        /// are used.
        /// </summary>
        static private Pool<LoadableString> Pool_ = PoolMgr.CreatePool<LoadableString>();

        static public LoadableString CreateInstance(
            string loadParamName, string defaultVal, Action<System.Object, string> loadCallback)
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
            LoadableString clone = Pool_.create();
            clone.init(this);
            return clone;
        }
        
        protected override void doOnGUI()
        {
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(name_);
            EditorUtilWrapper.BeginTempIndent();
            param_ = EditorUtilWrapper.TextField(param_);
            EditorUtilWrapper.EndTempIndent();
            EditorUtilWrapper.EndHorizontal();
        }

        protected override JsonNode doToJson()
        {
            JsonNode node = Json.Create();
            node["N"] = name_;
            // The text is saved as it is, with no conversion.
            node["P"] = param_;
            return node;
        }

        static new public Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableString res = Pool_.create();
            res.name_ = (string)data["N"];
            res.param_ = (string)data["P"];
            // A missing P becomes empty, so the text field and callbacks never get null.
            if (res.param_ == null)
            {
                res.param_ = "";
            }
            return res;
        }
    }
}
