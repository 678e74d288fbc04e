/*
 * Editor parameter for a sprite that stores the asset path, not the sprite, so it can be saved as
 * plain text. The sprite is loaded from that path when the value is read, applied through load, or
 * first drawn. The GUI keeps its own loaded sprite in guiSprite_ and writes the path back when the
 * picker changes.
 */
using System;

using UnityEngine;

using Util;
using Math;

namespace Loading
{
    public class LoadableSprite : Loadable
    {
        static private Pool<LoadableSprite> Pool_ = PoolMgr.CreatePool<LoadableSprite>();

        static public LoadableSprite CreateInstance(
            string loadParamName, Sprite defaultVal, Action<System.Object, Sprite> loadCallback)
        {
            LoadableSprite ml = Pool_.create();
            ml.name_ = loadParamName;
            // No sprite is stored as an empty path.
            ml.param_ = defaultVal == null ? "" : EditorUtilWrapper.GetAssetPath(defaultVal);
            ml.loadCallback_ = loadCallback;
            return ml;
        }

        public override void free()
        {
            this.guiSprite_ = null;
            Pool_.free(this);
        }

        public override Loadable CloneAsLoadable()
        {
            LoadableSprite clone = Pool_.create();
            clone.init(this);
            return clone;
        }

        /// <summary>
        /// Asset path of the chosen sprite; empty or null means none.
        /// </summary>
        protected string param_;
        protected Action<System.Object, Sprite> loadCallback_;

        public LoadableSprite()
            : base("")
        {

        }

        protected void init(LoadableSprite o)
        {
            base.init(o);
            this.param_ = o.param_;
            this.loadCallback_ = o.loadCallback_;
        }

        protected override bool doTryUpdateCallback(Loadable other)
        {
            LoadableSprite otherLoadable = other as LoadableSprite;
            // Always accepts the other's callback; the type is not checked.
            this.loadCallback_ = otherLoadable.loadCallback_;
            return true;
        }

        public override bool isDefault(Loadable defaultLoadable)
        {
            LoadableSprite defaultLoadableAsLoadableSprite = (LoadableSprite)defaultLoadable;
            // Default means the same asset path, so two paths to the same asset are not compared
            // as sprites.
            return this.param_ == defaultLoadableAsLoadableSprite.param_;
        }

        public override void load(System.Object target)
        {
            Sprite val = EditorUtilWrapper.LoadAssetAtPath<Sprite>(param_);
            this.loadCallback_(target, val);
        }

        public override System.Object getValue()
        {
            // No path gives null without an asset lookup.
            if (this.param_ == null || this.param_ == "")
            {
                return null;
            }
            return EditorUtilWrapper.LoadAssetAtPath<Sprite>(this.param_);
        }

        /// <summary>
        /// Sprite shown in the picker; it is loaded lazily from param_ and is not copied by init.
        /// </summary>
        private Sprite guiSprite_;
        protected override void doOnGUI()
        {
            if (guiSprite_ == null && param_ != null && param_ != "")
            {
                guiSprite_ = EditorUtilWrapper.LoadAssetAtPath<Sprite>(this.param_);
                // Happens when sprite was deleted, but prefab wasn't updated.
                if (guiSprite_ == null)
                {
                    // A path that no longer loads is cleared, so it is saved as none.
                    this.param_ = "";
                }
            }
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(name_);
            EditorUtilWrapper.BeginTempIndent();
            this.guiSprite_ = EditorUtilWrapper.ObjectField(this.guiSprite_, typeof(Sprite), false) as Sprite;
            EditorUtilWrapper.EndTempIndent();
            // GUI.changed covers every control drawn so far in this pass, so the path may be
            // worked out again here even when the picker did not change; it always comes from
            // guiSprite_, so the result is the same.
            if (GUI.changed)
            {
                this.param_ = this.guiSprite_ == null ? "" : EditorUtilWrapper.GetAssetPath(this.guiSprite_);
            }
            EditorUtilWrapper.EndHorizontal();
        }

        protected override JsonNode doToJson()
        {
            JsonNode node = Json.Create();
            node["N"] = this.name_;
            // A null path is written as empty, so the JSON always holds a string under P.
            node["P"] = this.param_ == null ? "" : this.param_;
            return node;
        }

        static new public Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableSprite res = Pool_.create();
            res.name_ = (string)data["N"];
            // The path is taken as stored; guiSprite_ is filled in on the first draw.
            res.param_ = (string)data["P"];
            return res;
        }
    }
}
