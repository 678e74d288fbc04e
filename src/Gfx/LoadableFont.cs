/*
 * Provides a pooled editor parameter that holds a TextMeshPro font asset: the inspector shows an
 * object field for it, and the font is saved to JSON as its asset path under P and reloaded from
 * that path.
 */
using System;
using TMPro;

using Loading;
using Util;

namespace Gfx {
  public class LoadableFont : LoadableParam<TMP_FontAsset> {
    public static LoadableFont CreateInstance(
        string loadParamName,
        TMP_FontAsset defaultVal,
        Action<object, TMP_FontAsset> loadCallback) {
      // Instances come from a shared pool and free returns them to it, so a freed instance may be
      // handed out again.
      LoadableFont instance = Pool_.create();
      instance.init(loadParamName, defaultVal, loadCallback);
      return instance;
    }
    public override void free() {
      Pool_.free(this);
    }
    public override Loadable CloneAsLoadable() {
      LoadableFont loadable = Pool_.create();
      loadable.init(this);
      return loadable;
    }

    // Write custom GUI code for this data type.
    // Invoked through Loadable.OnGUI.
    protected override void doOnGUI() {
      // This will show up as a text field along with any other custom loadables. Same syntax as
      // Unity's immediate mode gui.
      EditorUtilWrapper.BeginHorizontal();
      EditorUtilWrapper.IndentedPrefixLabel(getName());
      EditorUtilWrapper.BeginTempIndent();
      param_ = EditorUtilWrapper.ObjectField(param_, typeof(TMP_FontAsset), false) as TMP_FontAsset;
      EditorUtilWrapper.EndTempIndent();
      EditorUtilWrapper.EndHorizontal();
    }

    // Write serialization code for this data type
    protected override JsonNode doToJson() {
      JsonNode node = Json.Create();
      node["N"] = getName();
      // A null font is saved as an empty path, which FromJson reads back as null.
      node["P"] = (param_ == null ? "" : EditorUtilWrapper.GetAssetPath(param_));
      return node;
    }
    public static Loadable FromJson(JsonNode data, bool loadForEditor) {
      // loadForEditor ignored
      LoadableFont loadable = Pool_.create();
      loadable.param_ = null;
      string assetPath = (string)data["P"];
      // Loading is skipped for a missing or empty path, leaving param_ null; a real load is timed
      // under the Load Font profiler label.
      if (assetPath != null && assetPath != "") {
        TimeProfiler.Start("Load Font");
        loadable.param_ = EditorUtilWrapper.LoadAssetAtPath<TMP_FontAsset>(assetPath);
        TimeProfiler.Stop("Load Font");
      }
      loadable.setName((string)data["N"]);
      return loadable;
    }

    // Private ----------------------
    static Pool<LoadableFont> Pool_ = PoolMgr.CreatePool<LoadableFont>(sizeChunk: 1);
  }
}
