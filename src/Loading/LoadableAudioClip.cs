/*
 * Stores an AudioClip parameter as the clip's asset path instead of the clip itself. It resolves
 * that path through the editor asset loader whenever the value is loaded, read or drawn. Instances
 * come from a pool like the other loadables. The inspector row keeps a cached clip for its object
 * field and rewrites the stored path when the user picks another clip.
 */
using System;
using UnityEngine;
using Util;
using static Loading.LoadableUtil;

namespace Loading {
	public class LoadableAudioClip : Loadable {
		static readonly Pool<LoadableAudioClip> Pool_ = PoolMgr.CreatePool<LoadableAudioClip>(1);
		/// <summary>
		/// Asset path of the clip; an empty string stands for no clip, and CreateInstance stores
		/// empty for a null default.
		/// </summary>
		protected string param_;
		protected Action<object, AudioClip> loadCallback_;
		/// <summary>
		/// Clip shown in the inspector field, loaded lazily from param_ on first draw and cleared
		/// in free so a pooled instance does not keep it.
		/// </summary>
		AudioClip guiAudioClip_;

		public static LoadableAudioClip CreateInstance(string loadParamName, AudioClip defaultVal, Action<object, AudioClip> loadCallback) {
			LoadableAudioClip resource = Pool_.create();
			resource.name_ = loadParamName;
			resource.param_ = defaultVal == null ? "" : EditorUtilWrapper.GetAssetPath(defaultVal);
			resource.loadCallback_ = loadCallback;
			return resource;
		}

		public LoadableAudioClip() : base("") {}

		public override void free() {
			guiAudioClip_ = null;
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable() {
			LoadableAudioClip clone = Pool_.create();
			clone.init(this);
			return clone;
		}

		protected void init(LoadableAudioClip o) {
			base.init(o);
			this.param_ = o.param_;
			this.loadCallback_ = o.loadCallback_;
		}

		/// <summary>
		/// Takes only the callback from the other loadable, keeps this instance's path, and reports
		/// success.
		/// </summary>
		protected override bool doTryUpdateCallback(Loadable other) {
			LoadableAudioClip other_ = other as LoadableAudioClip;
			loadCallback_ = other_.loadCallback_;
			return true;
		}

		/// <summary>
		/// Equal to the default exactly when both stored paths are the same string.
		/// </summary>
		public override bool isDefault(Loadable defaultLoadable) {
			var other = (LoadableAudioClip)defaultLoadable;
			
			return
				this.param_ == other.param_;
		}
		public override void load(object target) {
			loadCallback_(target, EditorUtilWrapper.LoadAssetAtPath<AudioClip>(param_));
		}
		/// <summary>
		/// A null or empty path returns null without calling the asset loader; otherwise the clip
		/// is loaded from the path, with the load timed under one profiler label.
		/// </summary>
		public override object getValue() {
			if(param_ == null || param_ == "") {
				return null;
			}
			TimeProfiler.Start("load audio clip");
			AudioClip audioClip = EditorUtilWrapper.LoadAssetAtPath<AudioClip>(param_);
			TimeProfiler.Stop("load audio clip");
			return audioClip;
		}

		protected override void doOnGUI() {
			// When the cached clip is missing, it is reloaded from the path. If the path no longer
			// resolves to a clip, the path is reset to empty, so the field shows no clip.
			if(guiAudioClip_ == null && param_ != null && param_ != "") {
				guiAudioClip_ = EditorUtilWrapper.LoadAssetAtPath<AudioClip>(param_);
				if(guiAudioClip_ == null) {
					param_ = "";
				}
			}

			EditorUtilWrapper.BeginHorizontal();
			
			EditorUtilWrapper.IndentedPrefixLabel(name_);
			EditorUtilWrapper.BeginTempIndent();
			guiAudioClip_ = EditorUtilWrapper.ObjectField(guiAudioClip_, typeof(AudioClip), false) as AudioClip;
			EditorUtilWrapper.EndTempIndent();
			// Recomputes the path from whatever the field now holds; clearing the field stores an
			// empty path rather than null.
			if(GUI.changed) {
				param_ = guiAudioClip_ == null ? "" : EditorUtilWrapper.GetAssetPath(guiAudioClip_);
			}
			
			EditorUtilWrapper.EndHorizontal();
		}

		protected override JsonNode doToJson() {
			JsonNode json = Json.Create();
			json[NAME_KEY] = name_;
			// A null path is written as empty text, so the saved value is never null.
			json[PARAM_KEY] = param_ == null? "" : param_;
			return json;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor) {
			var audioClip = Pool_.create();
			audioClip.param_ = data[PARAM_KEY];
			audioClip.name_ = data[NAME_KEY];
			return audioClip;
		}
	}
}
