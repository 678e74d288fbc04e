/*
 * Represents an object of a runtime type as a list of child loadables, one per cached parameter of
 * that type, and builds the object by creating a default instance that each child loads into.
 * Generic helpers are found by reflection and made concrete with valueType_, so the stored
 * callback can be cast to its typed Action. Most operations have an immediate form and an iterator
 * form that yields between steps. updateLoadables matches saved children against the type's
 * current parameters by name, JSON stores the name, the children, the condensed type name and the
 * foldout state, and instances are pooled, with free releasing the children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Util;


namespace Loading {
public class LoadableObjectBase : Loadable
{
    public static LoadableObjectBase CreateInstance<T>(string loadParamName, Action<object, T> loadCallback)
    {
        var @this = Pool_.create();
        @this.name_ = loadParamName;
        @this.valueType_ = typeof(T);
        // The condensed name is what JSON stores and what the type checks compare, and valueType_
        // can be rebuilt from it later.
        @this.typeAsString_ = TypeUtil.GetCondensedName(@this.valueType_);
        @this.foldout_ = true;
        @this.loadCallback_ = loadCallback;
        // The children are clones of the cached per-type list, so editing them leaves the cache
        // unchanged.
        @this.loadables_ = LoadableUtil.CloneAsLoadable(LoadableUtil.GetCachedLoadableParams(@this.valueType_));
        return @this;
    }

    private static Pool<LoadableObjectBase> Pool_ = PoolMgr.CreatePool<LoadableObjectBase>(1, false);
    public override void free()
    {
        valueType_ = null;
        loadables_.ClearAndFree();
        loadables_ = null;
        Pool_.free(this);
    }


    bool foldout_;
    string typeAsString_;
    Type valueType_;
    List<Loadable> loadables_;
    /// <summary>
    /// The callback is held as object because its Action&lt;object, T&gt; type depends on
    /// valueType_, and the typed helpers cast it back.
    /// </summary>
    object loadCallback_;


    public LoadableObjectBase() : base("") { }


    public override Loadable CloneAsLoadable()
    {
        var @this = Pool_.create();
        @this.init(this);
        return @this;
    }
    protected void init(LoadableObjectBase o)
    {
        base.init(o);
        foldout_ = o.foldout_;
        typeAsString_ = o.typeAsString_;
        valueType_ = o.valueType_;
        // The children are cloned too, so the clone and its source never share child instances.
        loadables_ = LoadableUtil.CloneAsLoadable(o.loadables_);
        loadCallback_ = o.loadCallback_;
    }
    protected override bool doTryUpdateCallback(Loadable other)
    {
        var x = other as LoadableObjectBase;
        // The callback and type are taken only when the condensed type names match. On false,
        // updateLoadables puts a fresh clone of the default in place of this child.
        if (x.typeAsString_ == typeAsString_) {
            loadCallback_ = x.loadCallback_;
            valueType_ = x.valueType_;
            return true;
        }
        return false;            
    }


    public override void load(object target)
    {
        // The generic loadHelper is made concrete for valueType_ and invoked on this instance; it
        // builds the value with getValue, casts it to T and passes it to the callback.
        ReflectionUtil.Invoke(
                ReflectionUtil.GetAnyMethod(typeof(LoadableObjectBase), "loadHelper", typeof(object)).MakeGeneric(
                        valueType_), this, target);
    }
    public void loadHelper<T>(object target)
    {
        var value = (T)getValue();
        (loadCallback_ as System.Action<object, T>).Invoke(target, value);
    }
    public override IEnumerator iterativeLoad(object target)
    {
        var loadHelper = ReflectionUtil.GetAnyMethod(GetType(), "iterativeLoadHelper");
        var typedGetValue = loadHelper.MakeGeneric(valueType_);
        // One yield happens before the helper starts, and then each of the helper's steps turns
        // into one yield here, with its yielded values dropped.
        yield return null;
        var loadHelperIter = ReflectionUtil.Invoke(typedGetValue, this, target) as IEnumerator;
        while (loadHelperIter.MoveNext()) {
            yield return null;
        }
    }


    public IEnumerator iterativeLoadHelper<ObjT>(object target)
    {
        // An iterator cannot return a value, so the result comes back through a pooled Reference
        // that is freed once it has been read.
        var valueRef = Reference<object>.Create();
        var getValueIter = iterativeGetValue(valueRef);
        while (getValueIter.MoveNext()) {
            yield return null;
        }
        var value = (ObjT)valueRef.value_;
        valueRef.free();
        (loadCallback_ as Action<object, ObjT>).Invoke(target, value);
    }
    public override object getValue()
    {
        var invoker = ReflectionUtil.GetAnyMethod(typeof(LoadableObjectBase), "getValueHelper").MakeGeneric(
                valueType_);
        return ReflectionUtil.Invoke(invoker, this);
    }
    public object getValueHelper<T>()
    {
        // A default instance of T is created, and each child in list order writes its part into
        // that instance.
        var target = ReflectionUtil.CreateDefault(typeof(T));
        for (int i_ = 0, size_ = loadables_.Count; i_ < size_; ++i_) {
            loadables_[i_].load(target);
        }
        return target;
    }
    public override IEnumerator iterativeGetValue(Reference<object> returnValue)
    {
        var invoker = ReflectionUtil.GetAnyMethod(
                typeof(LoadableObjectBase), "iterativeGetValueHelper", typeof(Reference<object>)).MakeGeneric(
                valueType_);
        var iterativeGetValueHelperIter = ReflectionUtil.Invoke(invoker, this, returnValue) as IEnumerator;
        while (iterativeGetValueHelperIter.MoveNext()) {
            yield return null;
        }
    }
    public IEnumerator iterativeGetValueHelper<T>(Reference<object> returnValue)
    {
        // The instance is published to returnValue only after every child's iterativeLoad has run
        // to the end.
        var res = ReflectionUtil.CreateDefault<T>();
        yield return null;
        var size = loadables_.Count;
        for (var i = 0; i < size; ++i) {
            var loadable = loadables_[i];
            var loadIter = loadable.iterativeLoad(res);
            while (loadIter.MoveNext()) {
                yield return null;
            }
        }
        returnValue.value_ = res;
    }


    public override bool isDefault(Loadable defaultLoadable)
    {
        if (valueType_ == null) {
            // valueType_ can be null after FromJson if the name did not resolve, so it is resolved
            // again from the condensed name.
            valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
        }
        var @default = (LoadableObjectBase)defaultLoadable;
        int size = loadables_.Count;
        // Children are compared by index, so a different count or a different order makes the
        // object non-default.
        if (size != @default.loadables_.Count) { return false; }

        for (int i = 0; i < size; ++i) {
            var loadable = loadables_[i];
            var defaultLoadable2 = @default.loadables_[i];
            if (!loadable.isDefault(defaultLoadable2)) { return false; }
        }
        return true;
    }
    protected override bool doIsSameType(Loadable other)
    {
        var x = other as LoadableObjectBase;
        return x.typeAsString_ == typeAsString_;
    }


    /// <summary>
    /// For each parameter in the type's current list, the saved child with the same name is kept,
    /// with its callback refreshed and its own children updated, or a clone of the default is used
    /// instead. Leftover saved children are freed at the end, and the new list follows the type's
    /// order. Example: saved [a, b, c] against current [b, d] keeps b, clones d, frees a and c, and
    /// gives [b, d].
    /// </summary>
    public override void updateLoadables()
    {
        if (valueType_ == null) {
            valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
        }
        var defaultLoadables = LoadableUtil.GetCachedLoadableParams(valueType_);
        var updatedLoadables = new List<Loadable>(defaultLoadables.Count);
        for (int i = 0, size = defaultLoadables.Count; i < size; ++i) {
            var defaultLoadable = defaultLoadables[i];
            bool loadableNotFound = true;
            for (int j = 0, jsize = loadables_.Count; j < jsize; ++j) {
                var loadable = loadables_[j];
                if (loadable.name_ == defaultLoadable.name_) {
                    if (!loadable.tryUpdateCallback(defaultLoadable)) {
                        // A rejected child is not marked as found, so the default clone replaces
                        // it, and the child stays in loadables_ to be freed below.
                        break;
                    }
                    loadable.updateLoadables();
                    updatedLoadables.Add(loadable);
                    // The matched child leaves loadables_, so it cannot match a second parameter
                    // and escapes the final ClearAndFree.
                    loadables_.RemoveAtWithLastSwap(j);
                    loadableNotFound = false;
                    break;
                }
            }
            if (loadableNotFound) {
                updatedLoadables.Add(defaultLoadable.CloneAsLoadable());
            }
        }
        loadables_.ClearAndFree();
        loadables_ = updatedLoadables;
    }
    /// <summary>
    /// Works the same as updateLoadables, but each kept child's update runs as an iterator and this
    /// method yields once per step.
    /// </summary>
    public override IEnumerator iterativeUpdateLoadables()
    {
        if (valueType_ == null) {
            valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
        }
        var defaultLoadables = LoadableUtil.GetCachedLoadableParams(valueType_);
        var updatedLoadables = new List<Loadable>(defaultLoadables.Count);
        for (int i = 0, size = defaultLoadables.Count; i < size; ++i) {
            var defaultLoadable = defaultLoadables[i];
            bool loadableNotFound = true;
            for (int j = 0, jsize = loadables_.Count; j < jsize; ++j) {
                var loadable = loadables_[j];
                if (loadable.name_ == defaultLoadable.name_) {
                    if (!loadable.tryUpdateCallback(defaultLoadable)) {
                        break;
                    }
                    var loadableUpdateIter = loadable.iterativeUpdateLoadables();
                    while (loadableUpdateIter.MoveNext()) {
                        yield return null;
                    }
                    updatedLoadables.Add(loadable);
                    loadables_.RemoveAtWithLastSwap(j);
                    loadableNotFound = false;
                    break;
                }
            }
            if (loadableNotFound) {
                updatedLoadables.Add(defaultLoadable.CloneAsLoadable());
            }
        }
        loadables_.ClearAndFree();
        loadables_ = updatedLoadables;
    }


    protected override void doOnGUI()
    {
        if (name_ != null && name_ != "") {
            foldout_ = EditorUtilWrapper.Foldout(foldout_, name_);
            if (foldout_)
            {
                EditorUtilWrapper.IncrementIndent();
                displayLoadableGUIs();
                EditorUtilWrapper.DecrementIndent();
            }
        } else {
            // An unnamed object draws its children inline, with no foldout and no extra indent.
            displayLoadableGUIs();
        }
    }
    void displayLoadableGUIs()
    {
        var loadablesCopy = new List<Loadable>(loadables_);
        // dontDisplayCount is the nesting depth inside a collapsed section. A closed FoldoutBegin
        // draws its own header and sets the count to 1, nested begins and ends raise and lower it,
        // and the matching FoldoutEnd is drawn once the count is back to 0. An open FoldoutBegin
        // adds one indent level before it is drawn, and its FoldoutEnd removes that level.
        int dontDisplayCount = 0;
        foreach (var loadable in loadablesCopy) {
            if (loadable is LoadableFoldoutBegin) {
                if (dontDisplayCount > 0) {
                    ++dontDisplayCount;
                } else {
                    var isOpen_ = (bool)((LoadableFoldoutBegin)loadable).getValue();
                    if (!isOpen_) {
                        ++dontDisplayCount;
                        // This draws the header of a closed section here, because the check below
                        // skips it once the count is non-zero.
                        loadable.OnGUI();
                    } else {
                        EditorUtilWrapper.IncrementIndent();
                    }
                }
            } else if (loadable is LoadableFoldoutEnd) {
                if (dontDisplayCount > 0) {
                    --dontDisplayCount;
                } else {
                    EditorUtilWrapper.DecrementIndent();
                }
            }
            if (dontDisplayCount == 0) {
                loadable.OnGUI();
            }
        }
    }


    protected override JsonNode doToJson()
    {
        var @this = Json.Create();
        @this["N"] = name_;
        var paramsJson = JsonArray.Create();
        foreach (var loadable in loadables_) {
            paramsJson.Add(loadable.toJson());
        }
        @this["P"] = paramsJson;
        @this["T"] = typeAsString_;
        // The foldout state is written as a bool string and parsed back only when loading for the
        // editor.
        @this["F"] = foldout_.ToString();
        return @this;
    }
    /// <summary>
    /// Writes only the differences from the default. A child is included only when a default child
    /// has its name, the types match and its value is not default, and then it is written in its
    /// own delta form. Children with no default counterpart are left out, and the order follows the
    /// default's list.
    /// </summary>
    protected override JsonNode doToJson(Loadable defaultLoadable)
    {
        var @this = Json.Create();
        var defaultThis = (LoadableObjectBase)defaultLoadable;
        @this["N"] = name_;
        var paramsJson = JsonArray.Create();
        foreach (var defaultLoadable_ in defaultThis.loadables_) {
            foreach (var loadable in loadables_) {
                if (loadable.name_ == defaultLoadable_.name_) {
                    if (!loadable.isSameType(defaultLoadable_) || loadable.isDefault(defaultLoadable_)) {
                        break;
                    }
                    paramsJson.Add(loadable.toJson(defaultLoadable_));
                    break;
                }
            }
        }
        @this["P"] = paramsJson;
        @this["T"] = typeAsString_;
        @this["F"] = foldout_.ToString();
        return @this;
    }
    public static Loadable FromJson(JsonNode data, bool loadForEditor)
    {
        var result = Pool_.create();
        if (loadForEditor) {
            result.foldout_ = bool.Parse((string)data["F"]);
        }
        result.name_ = (string)data["N"];
        result.loadables_ = new List<Loadable>();

        var arrayData = data["P"];
        foreach (var paramElement in arrayData.Children) {
            var newElement = Loadable.FromJson(paramElement, loadForEditor);
            // Elements for which Loadable.FromJson returns null are dropped.
            if (newElement != null) {
                result.loadables_.Add(newElement);
            }
        }

        result.typeAsString_ = (string)data["T"];
        // The name is condensed again from the resolved type so it matches names made by
        // GetCondensedName. If the type does not resolve, the stored string is kept and valueType_
        // stays null.
        if (result.typeAsString_ != null) {
            result.valueType_ = ReflectionUtil.GetTypeFromCondensedName(result.typeAsString_);
            if (result.valueType_ != null) {
                result.typeAsString_ = TypeUtil.GetCondensedName(result.valueType_);
            }
        }

        return result;
    }
    public static IEnumerator IterativeFromJson(JsonNode data, bool loadForEditor, Reference<Loadable> result)
    {
        var res = Pool_.create();
        if (loadForEditor) {
            res.foldout_ = bool.Parse((string)data["F"]);
        }
        res.name_ = (string)data["N"];
        res.loadables_ = new List<Loadable>();

        var arrayData = data["P"];
        // One Reference is reused for every child and reset to null after each add, so a child
        // that produces nothing is never mistaken for the previous one.
        var childLoadable = Reference<Loadable>.Create();
        foreach (var paramElement in arrayData.Children) {
            var childFromJson = Loadable.IterativeFromJson(paramElement, loadForEditor, childLoadable);
            while (childFromJson.MoveNext()) {
                yield return null;
            }
            if (childLoadable.value_ != null) {
                res.loadables_.Add(childLoadable.value_);
                childLoadable.value_ = null;
            }
        }
        childLoadable.free();

        res.typeAsString_ = (string)data["T"];
        if (res.typeAsString_ != null) {
            res.valueType_ = ReflectionUtil.GetTypeFromCondensedName(res.typeAsString_);
            if (res.valueType_ != null) {
                res.typeAsString_ = TypeUtil.GetCondensedName(res.valueType_);
            }
        }

        // The result is assigned only after every child and the type have been read.
        result.value_ = res;
    }
}
}
