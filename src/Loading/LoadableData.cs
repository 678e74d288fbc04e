/*
 * Holds the list of Loadable entries for one LoadableDataObject type and keeps it in step with the
 * cached defaults from LoadableUtil. It also applies the entries' values and converts the list to
 * and from JSON. A typical flow builds the list with FromJson or IterativeFromJson, fixes the type
 * with setLoadableTypeInfo, merges with the defaults through updateLoadables, applies values with
 * loadValues, then calls free. The iterative variants do the same work as enumerators that yield
 * between steps, so a caller can spread it over several frames. OnGUI draws the entries in the
 * editor and reapplies values after an edit when the type's load behavior allows it.
 */
using System.Collections.Generic;
using System.Collections;

using System;
using UnityEngine;
using Util;

namespace Loading
{
public class LoadableData : IFreeable
{
    /// <summary>
    /// Short keys of the JSON object written by toJson and read by FromJson; JSON written with
    /// other keys would not be found.
    /// </summary>
    private const string LOADABLES_KEY = "L";
    private const string TYPE_KEY = "T";
    private const string FOLDOUT_KEY = "F";

    private bool foldout_ = false;
    /// <summary>
    /// Null after construction until FromJson, IterativeFromJson or initOrUpdateLoadables fills it,
    /// and null again after free; most methods index it without a null check.
    /// </summary>
    private List<Loadable> loadables_;
    private Type loadableType_;
    /// <summary>
    /// Condensed type name, filled by setLoadableTypeInfo or read back from JSON, so a log message
    /// can name the type before the Type itself is set.
    /// </summary>
    private string loadableTypeAsString_ = "";

    /// <summary>
    /// Shared title style built lazily from the editor foldout style; it stays null while that
    /// style is unavailable, and the foldout is then drawn with the default style.
    /// </summary>
    private static GUIStyle TitleStyle_;

    private static void InitTitleStyle()
    {
        if (EditorUtilWrapper.foldout != null)
        {
            TitleStyle_ = new GUIStyle(EditorUtilWrapper.foldout);
            TitleStyle_.fontSize = 12;
            TitleStyle_.fontStyle = FontStyle.Bold;
        }
    }

    public LoadableData()
    {
    }

    /// <summary>
    /// After this the list is null, so the object must not be used again.
    /// </summary>
    public void free()
    {
        loadables_.ClearAndFree();
        loadables_ = null;
    }

    public void OnGUI()
    {
        if (TitleStyle_ == null)
        {
            InitTitleStyle();
        }

        // A null entry stops drawing for this call and calls updateLoadables instead of drawing.
        if (hasNull())
        {
            updateLoadables();
            return;
        }

        displayFoldoutAndUpdateBtn();
        if (foldout_)
        {
            EditorUtilWrapper.IncrementIndent();
            {
                // GUI.changed is cleared so that only edits made inside displayLoadables are
                // detected; when none happened, the earlier value is restored so that a change
                // flagged before this call is not lost.
                bool isGuiChangedBefore = GUI.changed;
                GUI.changed = false;

                displayLoadables();

                if (GUI.changed)
                {
                    if (LoadableUtil.GetLoadBehavior(loadableType_) == LoadBehavior.LOAD_ALSO_IN_EDIT_MODE)
                    {
                        loadValues();
                    }
                }
                else
                {
                    GUI.changed = isGuiChangedBefore;
                }
            }
            EditorUtilWrapper.DecrementIndent();
        }
    }

    /// <summary>
    /// Stops at the first null entry; the log uses the condensed name when the Type has not been
    /// set yet.
    /// </summary>
    private bool hasNull()
    {
        bool safetyCheck = false;

        int size = loadables_.Count;
        for (int i = 0; i < size; ++i)
        {
            if (loadables_[i] == null)
            {
                safetyCheck = true;
                Debug.Log((loadableType_ == null ? "Unloaded " + loadableTypeAsString_ : loadableType_.Name) + " had a null Loadable at index " + i + " of " + loadables_.Count);
                break;
            }
        }

        return safetyCheck;
    }

    private void displayFoldoutAndUpdateBtn()
    {
        if (TitleStyle_ == null)
        {
            foldout_ = EditorUtilWrapper.Foldout(foldout_, loadableType_.Name);
        }
        else
        {
            foldout_ = EditorUtilWrapper.Foldout(foldout_, loadableType_.Name, TitleStyle_);
        }
    }

    /// <summary>
    /// foldoutLock counts how deep the walk is inside a collapsed section, and while it is above
    /// zero only markers change it. Example: Begin(closed), X, Begin, Y, End, End gives lock 1, X
    /// hidden, lock 2, Y hidden, lock 1, lock 0. An open Begin adds an indent that its matching End
    /// removes. A closed Begin adds none, so its End only lowers the lock.
    /// </summary>
    private void displayLoadables()
    {
        int foldoutLock = 0;
        foreach (Loadable loadable in loadables_)
        {
            if (loadable is LoadableFoldoutBegin)
            {
                if (foldoutLock > 0)
                {
                    ++foldoutLock;
                }
                else
                {
                    LoadableFoldoutBegin fold = loadable as LoadableFoldoutBegin;
                    loadable.OnGUI();
                    if ((bool)fold.getValue() == true)
                    {
                        EditorUtilWrapper.IncrementIndent();
                    }
                    else
                    {
                        ++foldoutLock;
                    }
                }
            }
            else if (loadable is LoadableFoldoutEnd)
            {
                if (foldoutLock > 0)
                {
                    --foldoutLock;
                }
                else
                {
                    EditorUtilWrapper.DecrementIndent();
                }
            }
            else if (foldoutLock == 0)
            {
                loadable.OnGUI();
            }
        }
    }

    /// <summary>
    /// The first call fixes the type and its condensed name. Later calls with the same type do
    /// nothing, and a different type throws.
    /// </summary>
    public void setLoadableTypeInfo(Type type)
    {
        if (loadableType_ == null)
        {
            loadableType_ = type;
            loadableTypeAsString_ = TypeUtil.GetCondensedName(type);
        }
        else
        {
            if (loadableType_ != type)
            {
                throw new Exception("Can't set LoadableType onto a LoadableData of a different Type");
            }
        }
    }

    /// <summary>
    /// On first use the list comes from LoadableUtil.GetLoadables; otherwise it is merged with the
    /// cached defaults. Always returns true.
    /// </summary>
    public bool initOrUpdateLoadables(Type type)
    {
        setLoadableTypeInfo(type);

        if (loadables_ == null)
        {
            loadables_ = LoadableUtil.GetLoadables(type);
        }
        else
        {
            updateLoadables();
        }

        if (LoadableUtil.GetLoadBehavior(loadableType_) == LoadBehavior.LOAD_ALSO_IN_EDIT_MODE)
        {
            loadValues();
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the list in the order of the cached defaults, with exactly one entry per default.
    /// An existing entry with the same name is kept, along with its value, when tryUpdateCallback
    /// accepts the default, and it then updates itself. Otherwise a clone of the default is added.
    /// Example: saved [b, a, z] and defaults [a, b, c] give [saved a, saved b, clone of c], and z
    /// is discarded.
    /// </summary>
    public void updateLoadables()
    {
        IReadOnlyList<Loadable> defaultLoadables = LoadableUtil.GetCachedLoadables(loadableType_);

        List<Loadable> updatedLoadables = new List<Loadable>(defaultLoadables.Count);

        int defaultCount = defaultLoadables.Count;
        for (int j = 0; j < defaultCount; ++j)
        {
            Loadable defaultLoadable = defaultLoadables[j];

            bool isNewLoadable = true;

            int size = loadables_.Count;
            for (int i = 0; i < size; ++i)
            {
                Loadable loadable = loadables_[i];

                if (loadable.name_ == defaultLoadable.name_)
                {
                    if (!loadable.tryUpdateCallback(defaultLoadable))
                    {
                        // A rejected match stays in the old list, so the default is cloned below
                        // and the old entry is discarded with the rest.
                        break;
                    }

                    loadable.updateLoadables();
                    updatedLoadables.Add(loadable);
                    // Removing the matched entry stops a later default with the same name from
                    // matching it again.
                    loadables_.RemoveAtWithLastSwap(i);

                    isNewLoadable = false;

                    break;
                }
            }

            if (isNewLoadable)
            {
                updatedLoadables.Add(defaultLoadable.CloneAsLoadable());
            }
        }

        loadables_.ClearAndFree();
        loadables_ = updatedLoadables;
    }

    /// <summary>
    /// Same merge as updateLoadables, yielding while each kept entry updates itself. loadables_ is
    /// changed between yields, so other calls on this object see a half-merged list until the
    /// enumerator ends.
    /// </summary>
    public IEnumerator iterativeUpdateLoadables()
    {
        TimeProfiler.Start("Update - GetLoadables");
        IReadOnlyList<Loadable> defaultLoadables = LoadableUtil.GetCachedLoadables(loadableType_);

        List<Loadable> updatedLoadables = new List<Loadable>(defaultLoadables.Count);
        TimeProfiler.Stop("Update - GetLoadables");

        int defaultCount = defaultLoadables.Count;
        yield return null;

        TimeProfiler.Start("Update - Update");
        for (int j = 0; j < defaultCount; ++j)
        {
            Loadable defaultLoadable = defaultLoadables[j];

            bool isNewLoadable = true;

            int size = loadables_.Count;
            for (int i = 0; i < size; ++i)
            {
                Loadable loadable = loadables_[i];

                if (loadable.name_ == defaultLoadable.name_)
                {
                    if (!loadable.tryUpdateCallback(defaultLoadable))
                    {
                        break;
                    }

                    TimeProfiler.Start("iterativeUpdate");
                    IEnumerator update = loadable.iterativeUpdateLoadables();
                    while (update.MoveNext())
                    {
                        TimeProfiler.Stop("iterativeUpdate");
                        yield return null;
                        TimeProfiler.Start("iterativeUpdate");
                    }
                    TimeProfiler.Stop("iterativeUpdate");
                    updatedLoadables.Add(loadable);
                    loadables_.RemoveAtWithLastSwap(i);

                    isNewLoadable = false;

                    break;
                }
            }

            if (isNewLoadable)
            {
                updatedLoadables.Add(defaultLoadable.CloneAsLoadable());
            }
        }
        TimeProfiler.Stop("Update - Update");

        loadables_.ClearAndFree();
        loadables_ = updatedLoadables;
    }

    public void loadValues()
    {
        int size = loadables_.Count;
        for (int i = 0; i < size; ++i)
        {
            loadables_[i].load(null);
        }
    }

    /// <summary>
    /// Walks as many entries as there are cached defaults; this equals the list length after a
    /// merge, since a merge leaves one entry per default.
    /// </summary>
    public IEnumerator iterativeLoadValues()
    {
        TimeProfiler.Start("Load Values");
        TimeProfiler.Start("Load Values - CachedLoadables");
        IReadOnlyList<Loadable> loadablesWithCallback = LoadableUtil.GetCachedLoadables(loadableType_);
        TimeProfiler.Stop("Load Values - CachedLoadables");
        yield return null;

        TimeProfiler.Start("Load Values - IterativeLoad");
        int size = loadablesWithCallback.Count;
        for (int i = 0; i < size; ++i)
        {
            Loadable loadable = loadables_[i];

            IEnumerator enumerator = loadable.iterativeLoad(null);
            while (enumerator.MoveNext())
            {
                yield return null;
            }
        }
        TimeProfiler.Stop("Load Values - IterativeLoad");
        TimeProfiler.Stop("Load Values");
    }

    /// <summary>
    /// Writes only entries that match a default by name and type and whose value differs from it.
    /// Default values and entries unknown to the defaults are therefore not stored. bool.ToString
    /// writes the foldout in a form that bool.Parse in FromJson reads back.
    /// </summary>
    public JsonNode toJson()
    {
        JsonNode data = Json.Create();
        JsonNode loadablesData = JsonArray.Create();

        IReadOnlyList<Loadable> defaultLoadables = LoadableUtil.GetCachedLoadables(loadableType_);


        int defaultCount = defaultLoadables.Count;
        for (int j = 0; j < defaultCount; ++j)
        {
            Loadable defaultLoadable = defaultLoadables[j];

            int size = loadables_.Count;
            for (int i = 0; i < size; ++i)
            {
                Loadable loadable = loadables_[i];

                if (loadable.name_ == defaultLoadable.name_)
                {
                    if (loadable.isSameType(defaultLoadable) == false)
                    {
                        break;
                    }

                    if (loadable.isDefault(defaultLoadable))
                    {
                        break;
                    }

                    loadablesData.Add(loadable.toJson(defaultLoadable));

                    break;
                }
            }
        }

        data[LOADABLES_KEY] = loadablesData;
        data[TYPE_KEY] = loadableTypeAsString_;
        data[FOLDOUT_KEY] = foldout_.ToString();

        return data;
    }

    /// <summary>
    /// An empty JSON object (Count 0), such as one parsed from an empty text asset, gives an empty
    /// list, an empty type name and a closed foldout. The list is created in either case, so a
    /// later merge can run.
    /// </summary>
    static public LoadableData FromJson(JsonNode data, bool loadForEditor)
    {
        LoadableData loadableData = new LoadableData();
        loadableData.loadables_ = new List<Loadable>();

        int debug = data.Count;
        if (debug > 0)
        {
            foreach (JsonNode loadable in data[LOADABLES_KEY].Children)
            {
                loadableData.loadables_.Add(Loadable.FromJson(loadable, loadForEditor));
            }

            loadableData.loadableTypeAsString_ = data[TYPE_KEY];
            loadableData.foldout_ = bool.Parse(data[FOLDOUT_KEY]);
        }

        return loadableData;
    }

    /// <summary>
    /// An iterator cannot return a value, so the result goes into returnLoadableData, which is set
    /// only when the enumeration runs to its end. One Reference is reused for every entry: a null
    /// result is skipped, and value_ is cleared after each add so the same entry cannot be added
    /// twice.
    /// </summary>
    static public IEnumerator IterativeFromJson(JsonNode data, bool loadForEditor, Reference<LoadableData> returnLoadableData)
    {
        LoadableData loadableData = new LoadableData();
        loadableData.loadables_ = new List<Loadable>();

        int debug = data.Count;
        if (debug > 0)
        {
            TimeProfiler.Start("MLoadables start");

            JsonNode loadablesList = data[LOADABLES_KEY];
            Reference<Loadable> loadable = Reference<Loadable>.Create();

            TimeProfiler.Stop("MLoadables start");
            foreach (JsonNode loadableData2 in loadablesList.Children)
            {
                TimeProfiler.Start("MLoadables from json");
                IEnumerator fromJsonEnumerator = Loadable.IterativeFromJson(loadableData2, loadForEditor, loadable);
                while (fromJsonEnumerator.MoveNext())
                {
                    TimeProfiler.Stop("MLoadables from json");
                    yield return null;
                    TimeProfiler.Start("MLoadables from json");
                }
                TimeProfiler.Stop("MLoadables from json");
                if (loadable.value_ != null)
                {
                    loadableData.loadables_.Add(loadable.value_);
                    loadable.value_ = null;
                }
            }
            TimeProfiler.Start("MLoadables end");

            loadable.free();

            loadableData.loadableTypeAsString_ = data[TYPE_KEY];
            TimeProfiler.Start("foldout");
            loadableData.foldout_ = bool.Parse(data[FOLDOUT_KEY]);
            TimeProfiler.Stop("foldout");
            TimeProfiler.Stop("MLoadables end");
        }

        returnLoadableData.value_ = loadableData;
    }
};
}
