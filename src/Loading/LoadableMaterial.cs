/*
 * Stores a material parameter as an asset path string and turns it back into a material through
 * EditorUtilWrapper when loading, reading the value or drawing the editor field. Instances come
 * from a shared pool through CreateInstance, CloneAsLoadable or FromJson, and free returns them to
 * it. The editor GUI keeps a cached material next to the path and rewrites the path when the field
 * changes. JSON keeps only the name and the path.
 */
using System;
using Util;


namespace Loading {
public class LoadableMaterial : Loadable
{
    public static LoadableMaterial CreateInstance(
            string loadParamName, UnityEngine.Material defaultVal, Action<object, UnityEngine.Material> loadCallback)
    {
        var @this = Pool_.create();
        @this.name_ = loadParamName;
        // A null default is stored as an empty path, otherwise as the material's asset path, so
        // isDefault compares paths rather than material references.
        @this.param_ = defaultVal == null ? "" : EditorUtilWrapper.GetAssetPath(defaultVal as UnityEngine.Object);
        @this.loadCallback_ = loadCallback;
        return @this;
    }

    private static Pool<LoadableMaterial> Pool_ = PoolMgr.CreatePool<LoadableMaterial>(1, false);
    public override void free()
    {
        // The cached GUI material is cleared before pooling so a reused instance looks up its
        // material again from its own path.
        guiMaterial_ = null;
        Pool_.free(this);
    }


    protected string param_;
    protected Action<object, UnityEngine.Material> loadCallback_;


    public LoadableMaterial() : base("") { }


    public override Loadable CloneAsLoadable()
    {
        var @this = Pool_.create();
        @this.init(this);
        return @this;
    }
    protected void init(LoadableMaterial o)
    {
        base.init(o);
        param_ = o.param_;
        loadCallback_ = o.loadCallback_;
    }
    protected override bool doTryUpdateCallback(Loadable other)
    {
        var x = other as LoadableMaterial;
        // Only the callback is taken from other and the stored path is kept; this override returns
        // true in every case.
        loadCallback_ = x.loadCallback_;
        return true;
    }


    public override bool isDefault(Loadable defaultLoadable)
    {
        var @default = (LoadableMaterial)defaultLoadable;
        return param_ == @default.param_;
    }


    public override void load(object target)
    {
        TimeProfiler.Start("Load Material");
        // load looks up the path even when it is empty, while getValue returns null for a null or
        // empty path without any lookup.
        var value = EditorUtilWrapper.LoadAssetAtPath<UnityEngine.Material>(param_);
        loadCallback_.Invoke(target, value);
        TimeProfiler.Stop("Load Material");
    }
    public override object getValue()
    {
        if (param_ == null || param_ == "") { return null; }
        return EditorUtilWrapper.LoadAssetAtPath<UnityEngine.Material>(param_);
    }


    protected override void doOnGUI()
    {
        if (guiMaterial_ == null && param_ != null && param_ != "") {
            guiMaterial_ = EditorUtilWrapper.LoadAssetAtPath<UnityEngine.Material>(param_);
            if (guiMaterial_ == null) {
                // A path that no longer resolves is cleared to empty, so later GUI passes skip the
                // lookup instead of repeating it each time.
                param_ = "";
            }
        }
        EditorUtilWrapper.BeginHorizontal();
        EditorUtilWrapper.IndentedPrefixLabel(name_);
        EditorUtilWrapper.BeginTempIndent();
        guiMaterial_ = EditorUtilWrapper.ObjectField(guiMaterial_, typeof(UnityEngine.Material), false) as
                UnityEngine.Material;
        EditorUtilWrapper.EndTempIndent();
        // When Unity reports a GUI change in this pass, the path is rebuilt from the field's
        // material, and clearing the field gives an empty path.
        if (UnityEngine.GUI.changed) {
            param_ = guiMaterial_ == null ? "" : EditorUtilWrapper.GetAssetPath(guiMaterial_ as UnityEngine.Object);
        }
        EditorUtilWrapper.EndHorizontal();
    }
    private UnityEngine.Material guiMaterial_;


    protected override JsonNode doToJson()
    {
        var @this = Json.Create();
        @this["N"] = name_;
        @this["P"] = param_ == null ? "" : param_;
        return @this;
    }


    public static Loadable FromJson(JsonNode data, bool loadForEditor)
    {
        var @this = Pool_.create();
        @this.name_ = (string)data["N"];
        // Only the name and path are restored here, and no callback is assigned.
        @this.param_ = (string)data["P"];
        return @this;
    }
}
}
