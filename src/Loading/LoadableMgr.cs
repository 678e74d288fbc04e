/*
 * Loads every direct subclass of LoadableDataObject from its default JSON text asset and applies
 * the stored values. init does this all at once, and iterativeInit does it step by step. For each
 * type the chain is: parse the JSON, LoadableData.FromJson, setLoadableTypeInfo, merge with the
 * cached defaults, load the values, free. Types marked to load in the background are queued
 * instead, and updateLoading later advances them within a per-call time budget through
 * loadTypeInBackground. The single instance is created on first access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Loading
{
public class LoadableMgr
{
    private static LoadableMgr InstanceRef_ = null;
    public static LoadableMgr Instance_
    {
        get
        {
            if (InstanceRef_ == null)
            {
                InstanceRef_ = new LoadableMgr();
            }
            return InstanceRef_;
        }
    }

    /// <summary>
    /// Runs when play mode starts, so a fresh instance is built even when statics survive because
    /// the domain is not reloaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ExpPlayModeResetStatics()
    {
        InstanceRef_ = null;
    }

    /// <summary>
    /// Types waiting for background loading are taken one at a time by updateLoading.
    /// backgroundLoading_ is the enumerator of the type in progress, or null between types.
    /// </summary>
    List<Type> backgroundTypes_ = new List<Type>() { };
    IEnumerator<VoidType> backgroundLoading_ = null;


    /// <summary>
    /// These feed the report printed when background loading ends. iterations_ counts enumerator
    /// steps across all types, bgLoadingTime_ sums the budgets passed in rather than measured time,
    /// and updateCalls_ counts calls.
    /// </summary>
    int iterations_ = 0;

    float bgLoadingTime_ = 0.0f;

    int updateCalls_ = 0;

    private LoadableMgr()
    {

    }


    /// <summary>
    /// Types are handled in the comparer's order. With allowBgLoading false, background types load
    /// here synchronously like the rest, and types with LOAD_ONLY_IF_PLAYING_IN_EDITOR are always
    /// skipped.
    /// </summary>
    public void init(bool allowBgLoading)
    {
        {
            TimeProfiler.Start("Loadables");
            TimeProfiler.Start("Loadables - Subclasses");
            List<System.Type> loadableTypes = ReflectionUtil.GetDirectSubclasses(typeof(LoadableDataObject));
            loadableTypes.Sort(LoadableUtil.CompareLoadableDataObject);
            TimeProfiler.Stop("Loadables - Subclasses");

            foreach (Type loadableType in loadableTypes)
            {
                if (allowBgLoading && LoadableUtil.GetLoadBehavior(loadableType) == LoadBehavior.LOAD_IN_BACKGROUND)
                {
                    backgroundTypes_.Add(loadableType);
                }
                else if (LoadableUtil.GetLoadBehavior(loadableType) == LoadBehavior.LOAD_ONLY_IF_PLAYING_IN_EDITOR)
                {
                    continue;
                }
                else
                {
                    TimeProfiler.Start("Loadables - LoadTxt");
                    TextAsset jsonAsset = EditorUtilWrapper.LoadNecessaryTextAsset(LoadableUtil.GetDefaultJsonPath(loadableType));
                    TimeProfiler.Stop("Loadables - LoadTxt");
                    TimeProfiler.Start("Loadables - ParseJson");
                    string parsedJson = jsonAsset.text;
                    // An empty asset is treated as an empty object, which FromJson turns into an
                    // empty list that the merge then fills with clones of the defaults.
                    if (StringUtil.IsEmptyOrNull(parsedJson))
                    {
                        parsedJson = "{}";
                    }
                    JsonNode json = Json.Parse(parsedJson);
                    TimeProfiler.Stop("Loadables - ParseJson");
                    TimeProfiler.Start("Loadables - FromJson");
                    LoadableData loadableData = LoadableData.FromJson(json, false);
                    json.free();
                    TimeProfiler.Stop("Loadables - FromJson");
                    TimeProfiler.Start("Loadables - UpdateLoadables");
                    loadableData
                        .setLoadableTypeInfo(loadableType);

                    // The type must be set before the merge because the merge reads the cached
                    // defaults for that type.
                    loadableData.updateLoadables();
                    TimeProfiler.Stop("Loadables - UpdateLoadables");
                    TimeProfiler.Start("Loadables - LoadValues");
                    loadableData.loadValues();
                    TimeProfiler.Stop("Loadables - LoadValues");
                    TimeProfiler.Start("Loadables - DataFree");
                    loadableData.free();
                    loadableData = null;
                    TimeProfiler.Stop("Loadables - DataFree");
                }
            }
            TimeProfiler.Stop("Loadables");
            // The reported time covers only the types loaded here, because background types are
            // still queued at this point.
            AnalyticMgr.Instance_.sendCustomEvent("GameLoaded", new Dictionary<string, object>() { { "LoadingTime", TimeProfiler.Instance_.getTime("Loadables") } });

        }
    }

    /// <summary>
    /// Same pipeline as init, spread across frames: it yields after each step and while each nested
    /// enumerator is unfinished. It neither stops the "Loadables" timer nor sends the analytics
    /// event. updateLoading stops that timer in the call where background loading finishes.
    /// </summary>
    public System.Collections.IEnumerator iterativeInit(bool allowBgLoading)
    {
        {
            TimeProfiler.Start("Loadables");
            TimeProfiler.Start("Loadables - Subclasses");
            List<System.Type> loadableTypes = ReflectionUtil.GetDirectSubclasses(typeof(LoadableDataObject));
            yield return null;
            loadableTypes.Sort(LoadableUtil.CompareLoadableDataObject);
            yield return null;
            TimeProfiler.Stop("Loadables - Subclasses");
            foreach (Type loadableType in loadableTypes)
            {
                if (allowBgLoading && LoadableUtil.GetLoadBehavior(loadableType) == LoadBehavior.LOAD_IN_BACKGROUND)
                {
                    backgroundTypes_.Add(loadableType);
                }
                else if (LoadableUtil.GetLoadBehavior(loadableType) == LoadBehavior.LOAD_ONLY_IF_PLAYING_IN_EDITOR)
                {
                    continue;
                }
                else
                {
                    TimeProfiler.Start("Loadables - LoadTxt");
                    string jsonPath = LoadableUtil.GetDefaultJsonPath(loadableType);
                    TextAsset jsonAsset = EditorUtilWrapper.LoadNecessaryTextAsset(jsonPath);
                    TimeProfiler.Stop("Loadables - LoadTxt");
                    yield return null;
                    TimeProfiler.Start("Loadables - ParseJson");
                    string parsedJson = jsonAsset.text;
                    if (StringUtil.IsEmptyOrNull(parsedJson))
                    {
                        parsedJson = "{}";
                    }
                    Reference<JsonNode> iterativeParsedJson = Reference<JsonNode>.Create();
                    IEnumerator iterativeJson = Json.IterativeParse(parsedJson, iterativeParsedJson);
                    while (iterativeJson.MoveNext())
                    {
                        yield return null;

                    }
                    JsonNode json = iterativeParsedJson.value_;
                    iterativeParsedJson.free();
                    TimeProfiler.Stop("Loadables - ParseJson");
                    yield return null;
                    TimeProfiler.Start("Loadables - FromJson");
                    Reference<LoadableData> iterativeLoadableData = Reference<LoadableData>.Create();
                    IEnumerator iterativeFromJson = LoadableData.IterativeFromJson(json, false, iterativeLoadableData);
                    while (iterativeFromJson.MoveNext())
                    {
                        yield return null;

                    }
                    LoadableData loadableData = iterativeLoadableData.value_;
                    iterativeLoadableData.free();
                    yield return null;
                    TimeProfiler.Stop("Loadables - FromJson");
                    TimeProfiler.Start("Loadables - ParseJson");
                    json.free();
                    TimeProfiler.Stop("Loadables - ParseJson");
                    yield return null;
                    loadableData.setLoadableTypeInfo(loadableType);
                    yield return null;
                    TimeProfiler.Start("Loadables - UpdateLoadables");
                    IEnumerator updateLoadables = loadableData.iterativeUpdateLoadables();
                    while (updateLoadables.MoveNext())
                    {
                        yield return null;
                    }
                    TimeProfiler.Stop("Loadables - UpdateLoadables");
                    TimeProfiler.Start("Loadables - LoadValues");
                    IEnumerator loadValues = loadableData.iterativeLoadValues();
                    while (loadValues.MoveNext())
                    {
                        yield return null;
                    }
                    TimeProfiler.Stop("Loadables - LoadValues");
                    TimeProfiler.Start("Loadables - DataFree");
                    loadableData.free();
                    loadableData = null;
                    TimeProfiler.Stop("Loadables - DataFree");
                }
            }
        }
    }

    /// <summary>
    /// When no type is in progress, the next queued type gets a new enumerator. That enumerator is
    /// stepped in the same call only if the budget is not yet used up. Steps repeat until the
    /// budget is spent or the enumerator ends, and the next type starts on a later call.
    /// </summary>
    public void updateLoading(float timeToLoad)
    {
        // The raw value is added before clamping, so a negative budget lowers the reported total.
        bgLoadingTime_ += timeToLoad;
        updateCalls_ += 1;

        timeToLoad = Mathf.Max(0.0f, timeToLoad);

        TimeWatch watch = new TimeWatch();
        watch.start();

        bool waitForNextCall = false;

        if (backgroundLoading_ == null && backgroundTypes_.Count > 0)
        {
            Type type = backgroundTypes_.Shift();
            backgroundLoading_ = loadTypeInBackground(type).GetEnumerator();
            waitForNextCall = true;
        }

        int calls = 0;

        if ((!waitForNextCall || watch.getTimeDelta() <= timeToLoad) && backgroundLoading_ != null)
        {
            while (watch.getTimeDelta() <= timeToLoad)
            {
                ++calls;
                ++iterations_;
                if (backgroundLoading_.MoveNext() == false)
                {
                    backgroundLoading_ = null;
                    break;
                }
            }

            // True only in the call whose step finishes the last queued type; later calls never
            // reach this block, so the report prints once.
            if (isFinishedBackgroundLoad())
            {
                TimeProfiler.Stop("Loadables");
                // Example: 40 calls with a budget of 0.005 give bgLoadingTime_ 0.2 and an average
                // of 0.005 s per call. updateCalls_ is at least 1 here, since it was incremented
                // above.
                float avg = bgLoadingTime_ / updateCalls_;
                DebugConsoleBhv.Instance_.AddMessage("Loaded " + iterations_ + " objects in " + bgLoadingTime_ + "sec, in " + updateCalls_ + " calls, avg of " + avg + "s/call");
                List<string> loadTimes = TimeProfiler.Instance_.ToStrings();
                foreach (string loadTime in loadTimes)
                {
                    DebugConsoleBhv.Instance_.AddMessage(loadTime);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the iterativeInit chain for one type. Each yield is one step taken by
    /// updateLoading's budget loop.
    /// </summary>
    public IEnumerable<VoidType> loadTypeInBackground(Type loadableType)
    {
        TextAsset jsonAsset = EditorUtilWrapper.LoadNecessaryTextAsset(LoadableUtil.GetDefaultJsonPath(loadableType));

        Reference<JsonNode> iterativeParsedJson = Reference<JsonNode>.Create();
        string parsedJson = jsonAsset.text;
        if (StringUtil.IsEmptyOrNull(parsedJson))
        {
            parsedJson = "{}";
        }
        IEnumerator iterativeJson = Json.IterativeParse(parsedJson, iterativeParsedJson);
        while (iterativeJson.MoveNext())
        {
            yield return null;

        }
        JsonNode json = iterativeParsedJson.value_;
        iterativeParsedJson.free();

        yield return null;

        Reference<LoadableData> iterativeLoadableData = Reference<LoadableData>.Create();
        IEnumerator iterativeFromJson = LoadableData.IterativeFromJson(json, false, iterativeLoadableData);
        while (iterativeFromJson.MoveNext())
        {
            yield return null;

        }
        LoadableData loadableData = iterativeLoadableData.value_;
        iterativeLoadableData.free();

        yield return null;

        json.free();

        yield return null;

        loadableData.setLoadableTypeInfo(loadableType);

        yield return null;

        IEnumerator updateLoadables = loadableData.iterativeUpdateLoadables();
        while (updateLoadables.MoveNext())
        {
            yield return null;
        }

        IEnumerator loadValues = loadableData.iterativeLoadValues();
        while (loadValues.MoveNext())
        {
            yield return null;
        }

        loadableData.free();
        loadableData = null;

        yield break;
    }

    /// <summary>
    /// Also true when no type was ever queued.
    /// </summary>
    public bool isFinishedBackgroundLoad()
    {
        return backgroundLoading_ == null && backgroundTypes_.Count == 0;
    }
};
}
