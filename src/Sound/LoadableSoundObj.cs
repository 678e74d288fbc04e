/*
 * Wraps a SoundObj holding an AudioClip as a pooled, named loadable parameter. Instances come from
 * one shared pool through CreateInstance, CloneAsLoadable or FromJson, and go back to it through
 * free. In the editor GUI the clip reference can be changed. doToJson saves the name and the
 * clip's asset path, and FromJson reverses this by loading the clip from that path. load hands the
 * held SoundObj to the callback given at creation.
 */
using System;
using Loading;
using UnityEngine;
using Util;

namespace Sound
{
    /// <summary>
    /// Loadable <see cref="AudioClip"/> object.
    /// </summary>
    public class LoadableSoundObj : LoadableParam<SoundObj>
    {
        private static readonly Pool<LoadableSoundObj> Pool_ = PoolMgr.CreatePool<LoadableSoundObj>(1, false);

        public static LoadableSoundObj CreateInstance(string loadParamName, SoundObj defaultVal,
            Action<object, SoundObj> loadCallback)
        {
            // A null default becomes an empty SoundObj, so init never receives a null default
            // value.
            if (defaultVal == null)
            {
                defaultVal = new SoundObj();
            }

            LoadableSoundObj res = Pool_.create();
            res.init(loadParamName, defaultVal, loadCallback);
            return res;
        }

        public override void free()
        {
            // The name is cleared before pooling, so a reused instance holds no old name until
            // init or setName sets one.
            name_ = null;
            Pool_.free(this);
        }

        public override Loadable CloneAsLoadable()
        {
            LoadableSoundObj res = Pool_.create();
            res.init(this);
            return res;
        }

        public override void load(object target)
        {
            // The held SoundObj itself is passed to the callback, together with the target.
            loadCallback_(target, param_);
        }

        protected override void doOnGUI()
        {
            EditorUtilWrapper.BeginHorizontal();
            {
                EditorUtilWrapper.IndentedPrefixLabel(getName());
                EditorUtilWrapper.BeginTempIndent();
                {
                    param_.snd_ = EditorUtilWrapper.ObjectField(param_.snd_, typeof(AudioClip),
                        false) as AudioClip;
                }
                EditorUtilWrapper.EndTempIndent();
            }
            EditorUtilWrapper.EndHorizontal();
        }

        protected override JsonNode doToJson()
        {
            JsonNode data = Json.Create();
            data["N"] = getName();
            // With no param an empty path is written, and FromJson takes that as having no clip.
            data["P"] = param_ == null ? "" : EditorUtilWrapper.GetAssetPath(param_.snd_);
            return data;
        }

        public static Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableSoundObj res = Pool_.create();
            res.param_ = new SoundObj();
            res.setName((string) data["N"]);
            
            TimeProfiler.Start("load sound");
            string path = (string) data["P"];
            // An empty path leaves snd_ null instead of trying an asset load.
            if (path != "")
            {
                res.param_.snd_ = EditorUtilWrapper.LoadAssetAtPath<AudioClip>(path);
            }
            TimeProfiler.Stop("load sound");
            
            return res;
        }
    }
}
