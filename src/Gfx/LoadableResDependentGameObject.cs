/*
 * Stores two prefab asset paths, one for low and one for high resolution, and hands the game
 * object matching the current resolution to the load callback. getValue checks
 * ResDependentConstants.IsHighRes on every call and loads the asset from the chosen path,
 * returning null for an empty path. In the editor the paths are edited through two cached object
 * fields, and both are saved to JSON under LP and HP.
 */
using System;
using UnityEngine;

using Loading;
using Util;

namespace Gfx {
  // A loadable with a load callback that takes in a gui game object. Can select different game objects for different
  // res dependent constants.
  public class LoadableResDependentGameObject : Loadable {
    public static LoadableResDependentGameObject CreateInstance(
        string loadParamName,
        Action<object, GameObject> loadCallback) {
      LoadableResDependentGameObject instance = Pool_.create();
      instance.setName(loadParamName);
      // Both paths start empty, which isDefault treats as the default state.
      instance.highParam_ = "";
      instance.lowParam_ = "";
      instance.loadCallback_ = loadCallback;
      return instance;
    }
    public LoadableResDependentGameObject() : base("") { }

    public override void free() {
      lowGuiGameObject_ = highGuiGameObject_ = null;
      Pool_.free(this);
    }
    public override Loadable CloneAsLoadable() {
      LoadableResDependentGameObject loadable = Pool_.create();
      loadable.init(this);
      return loadable;
    }

    protected void init(LoadableResDependentGameObject o) {
      base.init(o);
      highParam_ = o.highParam_;
      lowParam_ = o.lowParam_;
      loadCallback_ = o.loadCallback_;
    }
    protected override bool doTryUpdateCallback(Loadable other) {
      var otherLoadable = other as LoadableResDependentGameObject;
      // Only the callback is taken from the other loadable; both paths are kept.
      loadCallback_ = otherLoadable.loadCallback_;
      return true;
    }

    public override bool isDefault(Loadable defaultLoadable) {
      // Ignores the given default loadable: only two empty paths count as default.
      return lowParam_ == "" && highParam_ == "";
    }

    public override void load(object target) {
      // The callback receives null when the path for the current resolution is empty.
      loadCallback_(target, (GameObject)getValue());
    }

    public override object getValue() {
      // The asset is loaded again from its path on each call; nothing is cached here.
      if (ResDependentConstants.IsHighRes()) {
        if (highParam_ == null || highParam_ == "") { return null; }
        return EditorUtilWrapper.LoadAssetAtPath<GameObject>(highParam_);
      } else {
        if (lowParam_ == null || lowParam_ == "") { return null; }
        return EditorUtilWrapper.LoadAssetAtPath<GameObject>(lowParam_);
      }
    }

    protected override void doOnGUI() {
      // Fills the object fields from the saved paths before they are drawn.
      initGuiGameObjects();
      EditorUtilWrapper.BeginHorizontal();
      EditorUtilWrapper.IndentedPrefixLabel(getName());

      GUIContent lowLabel = new GUIContent("Low");
      GUIContent highLabel = new GUIContent("High");
      EditorUtilWrapper.BeginTempIndent();
      EditorUtilWrapper.LabelField(lowLabel, GUILayout.Width(GUI.skin.label.CalcSize(lowLabel).x));
      lowGuiGameObject_
          = EditorUtilWrapper.ObjectField(lowGuiGameObject_, typeof(GameObject), false, GUILayout.ExpandWidth(true)) as GameObject;
      EditorUtilWrapper.LabelField(highLabel, GUILayout.Width(GUI.skin.label.CalcSize(highLabel).x));
      highGuiGameObject_
          = EditorUtilWrapper.ObjectField(highGuiGameObject_, typeof(GameObject), false, GUILayout.ExpandWidth(true)) as GameObject;
      // GUI.changed reflects any change made during this GUI pass, so both paths are recomputed
      // from the fields, and a cleared field becomes an empty path.
      if (GUI.changed) {
        lowParam_ = lowGuiGameObject_ == null ? "" : EditorUtilWrapper.GetAssetPath(lowGuiGameObject_);
        highParam_ = highGuiGameObject_ == null ? "" : EditorUtilWrapper.GetAssetPath(highGuiGameObject_);
      }
      EditorUtilWrapper.EndTempIndent();
      EditorUtilWrapper.EndHorizontal();
    }
    private void initGuiGameObjects() {
      // Initialize on first viewing. Cache so Editor operations are not performed every frame.
      if (lowGuiGameObject_ == null
          && lowParam_ != null
          && lowParam_ != "") {
        // Loads only while the cached field is empty and a path exists, so the lookup is not
        // repeated every frame; a path whose asset no longer loads is cleared.
        lowGuiGameObject_ = EditorUtilWrapper.LoadAssetAtPath<GameObject>(lowParam_);
        if (lowGuiGameObject_ == null) { lowParam_ = ""; }
      }
      if (highGuiGameObject_ == null
          && highParam_ != null
          && highParam_ != "") {
        highGuiGameObject_ = EditorUtilWrapper.LoadAssetAtPath<GameObject>(highParam_);
        if (highGuiGameObject_ == null) { highParam_ = ""; }
      }
    }

    // Write serialization code for this data type
    protected override JsonNode doToJson() {
      JsonNode node = Json.Create();
      node["N"] = getName();
      node["LP"] = lowParam_ == null ? "" : lowParam_;
      node["HP"] = highParam_ == null ? "" : highParam_;
      return node;
    }

    // The typing of the file load calls will be as the registered types.
    public static Loadable FromJson(JsonNode data, bool loadForEditor) {
      LoadableResDependentGameObject loadable = Pool_.create();
      loadable.setName((string)data["N"]);
      loadable.lowParam_ = (string)data["LP"];
      loadable.highParam_ = (string)data["HP"];
      return loadable;
    }

    static Pool<LoadableResDependentGameObject> Pool_ = PoolMgr.CreatePool<LoadableResDependentGameObject>(
        sizeChunk: 1);

    protected string lowParam_, highParam_;
    protected Action<object, GameObject> loadCallback_;
    GameObject lowGuiGameObject_;
    GameObject highGuiGameObject_;
  }
}
