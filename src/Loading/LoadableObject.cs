/*
 * Chooses between LoadableObjectSuperclass and LoadableObjectBase for type T, and reads a JSON
 * wrapper whose "L" entry holds the inner loadable.
 */
using System;
using Util;


namespace Loading {
public class LoadableObject
{
    public static Loadable CreateInstance<T>(string loadParamName, Action<object, T> loadCallback)
    {
        if (LoadableUtil.IsLoadableSubclassedObject(typeof(T))) {
            return LoadableObjectSuperclass.CreateInstance<T>(loadParamName, loadCallback);
        }
        return LoadableObjectBase.CreateInstance<T>(loadParamName, loadCallback);
    }


    public static Loadable FromJson(JsonNode data, bool loadForEditor)
    {
        var result = Loadable.FromJson(data["L"], loadForEditor);
        // The wrapper's "N" value overwrites the inner loadable's name.
        result.name_ = (string)data["N"];
        return result;
    }
}
}
