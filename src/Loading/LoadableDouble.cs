/*
 * Editor parameter for a double (like LoadableFloat), saved under P in the invariant culture.
 */
using Util;
using UnityEngine;
using System;
using System.Globalization;

namespace Loading
{
	public class LoadableDouble : LoadableParam<double>
	{
		public static LoadableDouble CreateInstance(string loadParamName, double defaultVal, Action<object, double> loadCallback)
		{
			LoadableDouble loadable_ = Pool_.create();
			loadable_.init(loadParamName, defaultVal, loadCallback);
			return loadable_;
		}

		public override void free()
		{
			Pool_.free(this);
		}

		public override Loadable CloneAsLoadable()
		{
			var copy_ = Pool_.create();
			copy_.init(this);
			return copy_;
		}

		protected override void doOnGUI()
		{
			EditorUtilWrapper.BeginHorizontal();
			EditorUtilWrapper.IndentedPrefixLabel(name_);
			EditorUtilWrapper.BeginTempIndent();
			// The editor edits through a float field, so whenever this draws, the double is
			// narrowed to float and widened back. 0.1 becomes 0.10000000149011612.
			param_ = EditorUtilWrapper.FloatField((float)param_);
			EditorUtilWrapper.EndTempIndent();
			EditorUtilWrapper.EndHorizontal();
		}

		protected override JsonNode doToJson()
		{
			JsonNode data_ = Json.Create();
			data_["N"] = name_;
			// "R" keeps enough digits for double.Parse in FromJson to give back the same double,
			// and the invariant culture keeps '.' as the decimal mark.
			data_["P"] = param_.ToString("R", CultureInfo.InvariantCulture);
			return data_;
		}

		public static Loadable FromJson(JsonNode data, bool loadForEditor)
		{
			LoadableDouble loadable_ = Pool_.create();
			loadable_.param_ = double.Parse((string)data["P"], CultureInfo.InvariantCulture);
			loadable_.name_ = (string)data["N"];
			return loadable_;
		}

		/// <summary>
		/// CreateInstance, CloneAsLoadable and FromJson take from this pool, and free returns
		/// objects to it.
		/// </summary>
		private static Pool<LoadableDouble> Pool_ = PoolMgr.CreatePool<LoadableDouble>(1);
	}
}
