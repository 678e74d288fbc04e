/*
 * Lets the editor pick a particle type by name: the GUI lists the names currently registered in
 * GraphicMgr, and the chosen name is stored as a string, saved to JSON and passed to the load
 * callback. An empty string means no type is selected. Instances are pooled like the other
 * loadables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Loading;
using Math;
using Util;

namespace Gfx {
  // A loadable that represents a particle type in the particle type list
  public class LoadableParticleTypeName : Loadable {
    // GUI program
    // Write custom GUI code for this data type.
    // Invoked through Loadable.OnGUI.
    protected override void doOnGUI() {
      EditorUtilWrapper.BeginHorizontal();

      List<string> particleTypeNames = GraphicMgr.Instance_.getParticleTypeNames();
      // Index 0 is a placeholder, so real names start at 1, and the insert only touches the copy
      // from getParticleTypeNames; with Fire and Smoke registered and param_ Smoke, the list is
      // placeholder, Fire, Smoke and the index is 2.
      particleTypeNames.Insert(0, "---Select Particle Type---");
      int popupIndex = particleTypeNames.IndexOf(param_);
      // An empty name, or one no longer registered, shows as the placeholder.
      if (popupIndex < 0) { popupIndex = 0; }

      EditorUtilWrapper.BeginHorizontal();
      EditorUtilWrapper.IndentedPrefixLabel(getName());
      EditorUtilWrapper.BeginTempIndent();
      popupIndex = EditorUtilWrapper.Popup(popupIndex, particleTypeNames.ToArray());
      EditorUtilWrapper.EndTempIndent();
      EditorUtilWrapper.EndHorizontal();

      // Choosing the placeholder stores an empty string rather than its text.
      if (popupIndex > 0) {
        param_ = particleTypeNames[popupIndex];
      } else {
        param_ = "";
      }
      EditorUtilWrapper.EndHorizontal();
    }

    public static LoadableParticleTypeName CreateInstance(
        string loadParamName, string defaultVal, Action<object, string> loadCallback) {
      LoadableParticleTypeName instance = Pool_.create();
      instance.init(
          loadParamName,
          defaultVal == null ? "" : defaultVal,  // Guard against error. Default value null reports lot of false warnings for updates.
          loadCallback);
      return instance;
    }
    public LoadableParticleTypeName() : base("") { }

    public override void free() {
      Pool_.free(this);
    }
    public override Loadable CloneAsLoadable() {
      LoadableParticleTypeName loadable = Pool_.create();
      loadable.init(this);
      return loadable;
    }

    protected void init(
        string loadParamName, string defaultVal, Action<object, string> loadCallback) {
      setName(loadParamName);
      param_ = defaultVal;
      loadCallback_ = loadCallback;
    }
    protected void init(LoadableParticleTypeName o) {
      base.init(o);
      param_ = o.param_;
      loadCallback_ = o.loadCallback_;
    }
    protected override bool doTryUpdateCallback(Loadable other) {
      var otherLoadable = other as LoadableParticleTypeName;
      // Only the callback is taken from the other loadable; the stored name is kept.
      loadCallback_ = otherLoadable.loadCallback_;
      return true;
    }

    public override bool isDefault(Loadable defaultLoadable) {
      LoadableParticleTypeName loadable = (LoadableParticleTypeName)defaultLoadable;
      // Counts as default only when the stored name exactly matches the default loadable's name.
      return param_.Equals(loadable.param_);
    }

    public override void load(object target) {
      loadCallback_(target, param_);
    }

    public override object getValue() {
      return param_;
    }

    // Write serialization code for this data type
    protected override JsonNode doToJson() {
      JsonNode node = Json.Create();
      node["N"] = getName();
      node["P"] = param_;
      return node;
    }
    public static Loadable FromJson(JsonNode data, bool loadForEditor) {
      // loadForEditor ignored
      LoadableParticleTypeName loadable = Pool_.create();
      loadable.setName((string)data["N"]);
      loadable.param_ = (string)data["P"];
      return loadable;
    }

    //------------ Private -----------
    static Pool<LoadableParticleTypeName> Pool_ = PoolMgr.CreatePool<LoadableParticleTypeName>(sizeChunk: 1);
    string param_;
    protected Action<object, string> loadCallback_;
  }
}
