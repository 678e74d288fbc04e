/*
 * Editor parameter for a colour, built on LoadableParam. It saves the four channels under P as
 * "r,g,b,a" in the invariant culture and draws one float field per channel.
 */
using System;
using System.Globalization;
using UnityEngine;
using Util;

namespace Loading
{
    /// <summary>
    /// The value lives in param_ from LoadableParam. This class adds the pool, the editor fields
    /// and the JSON form for a Color.
    /// </summary>
    public class LoadableColor : LoadableParam<Color>
    {
        /// <summary>
        /// CreateInstance, CloneAsLoadable and FromJson all take from this one pool, and free hands
        /// objects back to it.
        /// </summary>
        private static Pool<LoadableColor> Pool_ = PoolMgr.CreatePool<LoadableColor>(1, false);

        public static LoadableColor CreateInstance(string loadParamName, Color defaultVal, Action<object, Color> loadCallback)
        {
            LoadableColor loadable = Pool_.create();
            loadable.init(loadParamName, defaultVal, loadCallback);
            return loadable;
        }

        public override void free()
        {
            // Fields are left as they are here; each creator in this class overwrites name_ and
            // param_ on the next use.
            Pool_.free(this);
        }

        public override Loadable CloneAsLoadable()
        {
            LoadableColor copy = Pool_.create();
            copy.init(this);
            return copy;
        }

        protected override void doOnGUI()
        {
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(name_);
            EditorUtilWrapper.BeginTempIndent();
            // The channels are written into param_ one by one, and no range check or clamping to
            // 0..1 is done here.
            param_.r = EditorUtilWrapper.FloatField(param_.r);
            param_.g = EditorUtilWrapper.FloatField(param_.g);
            param_.b = EditorUtilWrapper.FloatField(param_.b);
            param_.a = EditorUtilWrapper.FloatField(param_.a);
            EditorUtilWrapper.EndTempIndent();
            EditorUtilWrapper.EndHorizontal();
        }

        protected override JsonNode doToJson()
        {
            JsonNode json = Json.Create();
            json["N"] = name_;
            // The invariant culture writes '.' as the decimal mark, so no channel contains a
            // comma, and FromJson's split yields the four parts back. Opaque red saves as
            // "1,0,0,1".
            json["P"] = string.Join(",", param_.r.ToString("R", CultureInfo.InvariantCulture),
                param_.g.ToString("R", CultureInfo.InvariantCulture), param_.b.ToString("R", CultureInfo.InvariantCulture),
                param_.a.ToString("R", CultureInfo.InvariantCulture));
            return json;
        }

        public static Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableColor loadable = Pool_.create();
            loadable.name_ = (string)data["N"];
            // Channels are read by position as r, g, b, a. Fewer than four parts makes the
            // indexing throw.
            string[] channels = ((string)data["P"]).Split(',');
            loadable.param_ = new Color(float.Parse(channels[0], CultureInfo.InvariantCulture),
                float.Parse(channels[1], CultureInfo.InvariantCulture), float.Parse(channels[2], CultureInfo.InvariantCulture),
                float.Parse(channels[3], CultureInfo.InvariantCulture));
            return loadable;
        }
    }
}
