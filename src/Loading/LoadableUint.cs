/*
 * Editor parameter for an unsigned integer that is held as int, so the editor's integer field can
 * edit it. The value is cast to uint when it is handed to the callback and cast to int when it is
 * set. The GUI shows negative values as 0, and the value is saved as decimal text under P.
 */
using System;

using UnityEngine;

using Util;
using Math;

namespace Loading
{
    public class LoadableUint : Loadable
    {
        static private Pool<LoadableUint> Pool_ = PoolMgr.CreatePool<LoadableUint>();

        static public LoadableUint CreateInstance(
            string loadParamName, uint defaultVal, Action<System.Object, uint> loadCallback)
        {
            // Builds with new rather than from the pool that free and CloneAsLoadable use.
            LoadableUint ml = new LoadableUint();
            ml.init(loadParamName, defaultVal, loadCallback);
            return ml;
        }

        public override void free()
        {
            Pool_.free(this);
        }

        public override Loadable CloneAsLoadable()
        {
            LoadableUint clone = Pool_.create();
            clone.init(this.name_, (uint)this.param_, this.loadCallback_);
            return clone;
        }
        /// <summary>
        /// Held as int, so the cast in init wraps values above int.MaxValue: for example,
        /// uint.MaxValue is stored as -1.
        /// </summary>
        protected int param_;
        protected Action<System.Object, uint> loadCallback_;

        public LoadableUint()
            : base("")
        {

        }

        public void init(string loadParamName, uint defaultVal, Action<System.Object, uint> loadCallback)
        {
            this.name_ = loadParamName;
            // The cast is unchecked, so large uints turn negative instead of throwing.
            this.param_ = (int)defaultVal;
            this.loadCallback_ = loadCallback;
        }

        protected override bool doTryUpdateCallback(Loadable other)
        {
            LoadableUint otherLoadable = other as LoadableUint;
            this.loadCallback_ = otherLoadable.loadCallback_;
            // Always accepts the other's callback; the type is not checked.
            return true;
        }

        public override bool isDefault(Loadable defaultLoadable)
        {
            LoadableUint defaultLoadableAsLoadableUint = (LoadableUint)defaultLoadable;
            return this.param_ == defaultLoadableAsLoadableUint.param_;
        }

        public override void load(System.Object target)
        {
            // Casting back to uint undoes the wrap made in init, so -1 arrives as uint.MaxValue.
            this.loadCallback_(target, (uint)this.param_);
        }

        protected override void doOnGUI()
        {
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(name_);
            EditorUtilWrapper.BeginTempIndent();
            // A negative stored value is shown as 0; it is replaced only when the field returns a
            // different value, so drawing the row leaves it as it was.
            int shown = this.param_ < 0 ? 0 : this.param_;
            int edited = EditorUtilWrapper.IntField(shown);
            if (edited != shown) this.param_ = edited;
            EditorUtilWrapper.EndTempIndent();
            EditorUtilWrapper.EndHorizontal();
        }

        /// <summary>
        /// Returns the boxed uint, as load hands it on.
        /// </summary>
        public override System.Object getValue() { return ((uint)this.param_); }

        protected override JsonNode doToJson()
        {
            JsonNode node = Json.Create();
            node["N"] = this.name_;
            // The int is saved in decimal, so a wrapped value is written negative, for example -1.
            node["P"] = this.param_.ToString();
            return node;
        }

        static new public Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableUint res = new LoadableUint();
            res.name_ = (string)data["N"];
            // Int32.Parse throws on a missing or non-numeric P.
            res.param_ = Int32.Parse((string)data["P"]);
            return res;
        }
    }
}
