/*
 * Closes a foldout group. It has no name, value or callback, so it draws nothing, loads nothing
 * and saves an empty JSON node.
 */
using Util;
using UnityEngine;

namespace Loading
{
	public class LoadableFoldoutEnd : Loadable
	{
		public static LoadableFoldoutEnd CreateInstance()
		{
			return Pool_.create();
		}

		public LoadableFoldoutEnd() : base("") { }

		public override void free()
		{
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable()
		{
			// There is no state to copy, so a clone is just a fresh pooled instance.
			return Pool_.create();
		}
		protected override bool doTryUpdateCallback(Loadable other)
		{
			return true;
		}
		public override bool isDefault(Loadable defaultLoadable)
		{
			// It always reports default, since nothing in it can differ.
			return true;
		}

		public override void load(object target)
		{
		}

		public override object getValue()
		{
			return null;
		}

		protected override void doOnGUI() { }

		protected override JsonNode doToJson()
		{
			return Json.Create();
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			return Pool_.create();
		}

		private static Pool<LoadableFoldoutEnd> Pool_ = PoolMgr.CreatePool<LoadableFoldoutEnd>(1);

	}

}
