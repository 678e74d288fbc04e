/*
 * Holds a GameObject parameter as an asset path, not as an object reference. CreateInstance and
 * the editor field turn an object into its path. getValue and load turn the path back into an
 * asset through EditorUtilWrapper, and load hands the result to the typed callback and times it.
 * guiGameObject_ caches the object shown in the field, so the path is not reloaded every frame,
 * and free clears it.
 */
using Util;
using UnityEngine;
using System;


namespace Loading
{
	public class LoadableGameObject : Loadable
	{

		public static LoadableGameObject CreateInstance(string loadParamName, GameObject defaultVal, Action<object, GameObject> loadCallback)
		{
			LoadableGameObject loadable_ = Pool_.create();

			loadable_.name_ = loadParamName;
			// A null default becomes an empty path.
			loadable_.param_ = (defaultVal == null) ? "" : EditorUtilWrapper.GetAssetPath(defaultVal);
			loadable_.loadCallback_ = loadCallback;

			return loadable_;
		}

		public LoadableGameObject() : base("") { }

		public override void free()
		{
			guiGameObject_ = null;
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable()
		{
			LoadableGameObject copy_ = Pool_.create();
			copy_.init(this);
			return copy_;
		}

		protected void init(LoadableGameObject o)
		{
			base.init(o);
			param_ = o.param_;
			loadCallback_ = o.loadCallback_;
		}

		protected override bool doTryUpdateCallback(Loadable other)
		{
			var other_ = other as LoadableGameObject;
			// Any other entry of this class is accepted, and only its callback is taken.
			loadCallback_ = other_.loadCallback_;
			return true;
		}
		
		public override bool isDefault(Loadable defaultLoadable)
		{
			LoadableGameObject defaultLoadable_ = (LoadableGameObject)defaultLoadable;
			return param_ == defaultLoadable_.param_;
		}

		public override void load(object target)
		{
			TimeProfiler.Start("Load GameObj");
			// Unlike getValue, this does not check for an empty path before loading.
			GameObject go_ = EditorUtilWrapper.LoadAssetAtPath<GameObject>(param_);

			loadCallback_.Invoke(target, go_);
			TimeProfiler.Stop("Load GameObj");
		}

		public override object getValue()
		{
			if (param_ == null || param_ == "")
			{
				return null;
			}
			return EditorUtilWrapper.LoadAssetAtPath<GameObject>(param_);
		}

		protected override void doOnGUI()
		{

			// The asset is loaded only when nothing is cached and a path exists.
			if (guiGameObject_ == null && param_ != null && param_ != "")
			{
				guiGameObject_ = EditorUtilWrapper.LoadAssetAtPath<GameObject>(param_);

				if (guiGameObject_ == null)
				{
					// A path that no longer loads is cleared, so the field shows empty and the
					// next save writes "".
					param_ = "";
				}
			}
			EditorUtilWrapper.BeginHorizontal();
			EditorUtilWrapper.IndentedPrefixLabel(name_);
			EditorUtilWrapper.BeginTempIndent();
			guiGameObject_ = (EditorUtilWrapper.ObjectField(guiGameObject_, typeof(GameObject), false) as GameObject);

			EditorUtilWrapper.EndTempIndent();
			// The path is rewritten only after an edit in this GUI pass, so an untouched field
			// keeps its stored path.
			if (GUI.changed)
			{
				param_ = (guiGameObject_ == null) ? "" : EditorUtilWrapper.GetAssetPath(guiGameObject_);
			}
			EditorUtilWrapper.EndHorizontal();
		}

		protected override JsonNode doToJson()
		{
			JsonNode data_ = Json.Create();
			data_["N"] = name_;
			// A null path is saved as "", which FromJson reads back as an empty path.
			data_["P"] = (param_ == null) ? "" : param_;
			return data_;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			LoadableGameObject loadable_ = Pool_.create();
			loadable_.param_ = (string)data["P"];
			loadable_.name_ = (string)data["N"];
			return loadable_;
		}
		private static Pool<LoadableGameObject> Pool_ = PoolMgr.CreatePool<LoadableGameObject>(1);
		protected string param_;
		protected Action<object, GameObject> loadCallback_;
		private GameObject guiGameObject_;
	}
}
