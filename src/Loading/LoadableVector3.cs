/*
 * Loadable parameter holding a Vector3. Instances come from a static pool through CreateInstance,
 * CloneAsLoadable and FromJson, and free() returns them to it. The editor GUI draws one row with
 * X, Y and Z fields that write straight into param_. Serialization stores the name under "N" and
 * the value under "P" as culture-invariant text "(x, y, z)", which FromJson parses back with
 * Vector3Util.Parse. FromJson sets only the name and value and passes no load callback.
 */
using System;
using Math;
using Util;

namespace Loading {

public class LoadableVector3 : LoadableParam<UnityEngine.Vector3> {

    /// <summary>
    /// Shared by all LoadableVector3 instances; free() hands an instance back here rather than
    /// leaving it to the garbage collector.
    /// </summary>
    private static Pool<LoadableVector3> Pool_ = PoolMgr.CreatePool<LoadableVector3>(1, /*fillLimit*/false);

    public static LoadableVector3 CreateInstance(string loadParamName, UnityEngine.Vector3 defaultVal,
                                                 Action<object, UnityEngine.Vector3> loadCallback) {
        LoadableVector3 loadable = Pool_.create();
        loadable.init(loadParamName, defaultVal, loadCallback);
        return loadable;
    }

    public override void free() {
        Pool_.free(this);
    }

    /// <summary>
    /// Draws a pooled instance and fills it from this one through init, so the copy is a separate
    /// object from this one.
    /// </summary>
    public override Loadable CloneAsLoadable() {
        LoadableVector3 copy = Pool_.create();
        copy.init(this);
        return copy;
    }

    protected override void doOnGUI() {
        EditorUtilWrapper.BeginHorizontal();
        EditorUtilWrapper.IndentedPrefixLabel(name_);
        var xContent = new UnityEngine.GUIContent("X");
        var yContent = new UnityEngine.GUIContent("Y");
        var zContent = new UnityEngine.GUIContent("Z");
        EditorUtilWrapper.BeginTempIndent();
        // Each axis label is sized to its own text width, so the three float fields split the
        // remaining width of the row.
        EditorUtilWrapper.LabelField(xContent, UnityEngine.GUILayout.Width(
                                                 UnityEngine.GUI.skin.label.CalcSize(xContent).x));
        param_.x = EditorUtilWrapper.FloatField(param_.x, UnityEngine.GUILayout.ExpandWidth(true));
        EditorUtilWrapper.LabelField(yContent, UnityEngine.GUILayout.Width(
                                                 UnityEngine.GUI.skin.label.CalcSize(yContent).x));
        param_.y = EditorUtilWrapper.FloatField(param_.y, UnityEngine.GUILayout.ExpandWidth(true));
        EditorUtilWrapper.LabelField(zContent, UnityEngine.GUILayout.Width(
                                                 UnityEngine.GUI.skin.label.CalcSize(zContent).x));
        param_.z = EditorUtilWrapper.FloatField(param_.z, UnityEngine.GUILayout.ExpandWidth(true));
        EditorUtilWrapper.EndTempIndent();
        EditorUtilWrapper.EndHorizontal();
    }

    protected override JsonNode doToJson() {
        JsonNode json = Json.Create();
        json["N"]  = name_;
        // The "R" round-trip format with the invariant culture always writes '.' decimals,
        // whatever the locale. For example, x=1.5, y=-2, z=0.25 becomes "(1.5, -2, 0.25)", and
        // parsing gives back the same floats.
        json["P"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R})",
                                  param_.x, param_.y, param_.z);
        return json;
    }

    public static Loadable FromJson(JsonNode data, bool loadForEditor) {
        LoadableVector3 loadable = Pool_.create();
        // Assigns the fields directly instead of calling init, so no load callback is attached to
        // an instance made from JSON.
        loadable.name_           = (string)data["N"];
        loadable.param_          = Vector3Util.Parse((string)data["P"]);
        return loadable;
    }
}
}
