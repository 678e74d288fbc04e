/*
 * Opens a collapsible group in the editor list. It carries a group name and an open flag but
 * writes nothing into the target. The flag is drawn as a foldout and saved as the text "True" or
 * "False". It is read back only when loading for the editor.
 */
using Util;
using UnityEngine;

namespace Loading
{
	public class LoadableFoldoutBegin : Loadable
	{
		public static LoadableFoldoutBegin CreateInstance(string groupName, bool defaultFoldout)
		{
			LoadableFoldoutBegin loadable_ = Pool_.create();
			loadable_.init(groupName, defaultFoldout);
			return loadable_;
		}
		
		public LoadableFoldoutBegin() : base("") { }

		public override void free()
		{
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable()
		{
			var copy_ = Pool_.create();
			copy_.init(this);
			// The base init copies from this instance, and the open state is then copied
			// explicitly.
			copy_.foldout_ = foldout_;
			return copy_;
		}

		private void init(string loadParamName, bool foldout)
		{
			name_ = loadParamName;
			foldout_ = foldout;
		}

		protected override bool doTryUpdateCallback(Loadable other)
		{
			// It has no callback or type, so any entry of this kind counts as a match.
			return true;
		}

		public override bool isDefault(Loadable defaultLoadable)
		{
			LoadableFoldoutBegin defaultLoadable_ = (LoadableFoldoutBegin)defaultLoadable;
			// Only the open state is compared; the group name is ignored.
			return foldout_ == defaultLoadable_.foldout_;
		}

		public override void load(object target)
		{
		}

		public override object getValue()
		{
			return foldout_;
		}

		protected override void doOnGUI()
		{
			foldout_ = EditorUtilWrapper.Foldout(foldout_, name_);
		}

		protected override JsonNode doToJson()
		{
			JsonNode data_ = Json.Create();
			data_["N"] = name_;
			data_["P"] = foldout_.ToString();
			return data_;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			LoadableFoldoutBegin loadable_ = Pool_.create();
			loadable_.name_ = (string)data["N"];
			// Outside the editor, P is not read and foldout_ is left as the pooled instance holds
			// it.
			if(loadForEditor)
			{
				loadable_.foldout_ = bool.Parse((string)data["P"]);
			}
			return loadable_;
		}

		private static Pool<LoadableFoldoutBegin> Pool_ = PoolMgr.CreatePool<LoadableFoldoutBegin>(1);

		internal bool foldout_;
	}
}
