/*
 * Same pooled loadable pattern as LoadableVector3, extended to a Vector4. CreateInstance and
 * CloneAsLoadable take an instance from the static pool and init it, and free() returns it.
 * FromJson also draws from the pool but only assigns name and value. The editor row shows X, Y, Z
 * and W labels, each followed by a float field that edits param_ in place. JSON stores the name
 * under "N" and four round-trip components under "P", and Vector4Util.Parse reads them back.
 */
using System;
using System.Globalization;
using Math;
using Util;

namespace Loading {

public class LoadableVector4 : LoadableParam<UnityEngine.Vector4> {

    /// <summary>
    /// Static pool shared by every LoadableVector4, separate from the Vector3 pool; free() must be
    /// used to return an instance here.
    /// </summary>
    private static Pool<LoadableVector4> Pool_ = PoolMgr.CreatePool<LoadableVector4>(1, /*fillLimit*/false);

    public static LoadableVector4 CreateInstance(string loadParamName, UnityEngine.Vector4 defaultVal,
                                                 Action<object, UnityEngine.Vector4> loadCallback) {
        LoadableVector4 loadable = Pool_.create();
        loadable.init(loadParamName, defaultVal, loadCallback);
        return loadable;
    }

    public override void free() {
        Pool_.free(this);
    }

    /// <summary>
    /// The clone comes from the pool and is filled from this instance through init, so freeing one
    /// leaves the other untouched.
    /// </summary>
    public override Loadable CloneAsLoadable() {
        LoadableVector4 copy = Pool_.create();
        copy.init(this);
        return copy;
    }

    protected override void doOnGUI() {
        EditorUtilWrapper.BeginHorizontal();
        EditorUtilWrapper.IndentedPrefixLabel(name_);
        var xContent = new UnityEngine.GUIContent("X");
        var yContent = new UnityEngine.GUIContent("Y");
        var zContent = new UnityEngine.GUIContent("Z");
        var wContent = new UnityEngine.GUIContent("W");
        EditorUtilWrapper.BeginTempIndent();
        // Labels take only the width of their text, and the float fields expand to split the rest
        // of the row four ways.
        EditorUtilWrapper.LabelField(xContent, UnityEngine.GUILayout.Width(
                                                 UnityEngine.GUI.skin.label.CalcSize(xContent).x));
        param_.x = EditorUtilWrapper.FloatField(param_.x, UnityEngine.GUILayout.ExpandWidth(true));
        EditorUtilWrapper.LabelField(yContent, UnityEngine.GUILayout.Width(
                                                 UnityEngine.GUI.skin.label.CalcSize(yContent).x));
        param_.y = EditorUtilWrapper.FloatField(param_.y, UnityEngine.GUILayout.ExpandWidth(true));
        EditorUtilWrapper.LabelField(zContent, UnityEngine.GUILayout.Width(
                                                 UnityEngine.GUI.skin.label.CalcSize(zContent).x));
        param_.z = EditorUtilWrapper.FloatField(param_.z, UnityEngine.GUILayout.ExpandWidth(true));
        EditorUtilWrapper.LabelField(wContent, UnityEngine.GUILayout.Width(
                                                 UnityEngine.GUI.skin.label.CalcSize(wContent).x));
        param_.w = EditorUtilWrapper.FloatField(param_.w, UnityEngine.GUILayout.ExpandWidth(true));
        EditorUtilWrapper.EndTempIndent();
        EditorUtilWrapper.EndHorizontal();
    }

    protected override JsonNode doToJson() {
        JsonNode json = Json.Create();
        json["N"]  = name_;
        // Invariant culture and "R" keep the text locale-independent and exact, e.g. (0.5, 1,
        // -3.25, 0) is written as "(0.5, 1, -3.25, 0)" and parses back to those same four floats.
        json["P"] = string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R}, {3:R})",
                                  param_.x, param_.y, param_.z, param_.w);
        return json;
    }

    /// <summary>
    /// Reads "N" and "P" with direct casts, so data must hold both keys as strings in the format
    /// doToJson writes.
    /// </summary>
    public static Loadable FromJson(JsonNode data, bool loadForEditor) {
        LoadableVector4 loadable = Pool_.create();
        // The fields are set directly without init, so the returned instance carries the name and
        // value but no callback.
        loadable.name_           = (string)data["N"];
        loadable.param_          = Vector4Util.Parse((string)data["P"]);
        return loadable;
    }
}
}
