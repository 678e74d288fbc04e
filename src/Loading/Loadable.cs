/*
 * Base for named values that the loading system applies to a target object, edits in an
 * immediate-mode GUI and stores as JSON. Serialization wraps the subclass payload under "V" and
 * puts the condensed runtime type name under "T". FromJson and IterativeFromJson read that name
 * back, find the concrete type by reflection and call its static FromJson or IterativeFromJson
 * with the payload. The iterative variants are enumerators meant to be stepped over several calls,
 * and by default they finish in a single step.
 */
using Util;
using UnityEngine;
using System;
using System.Collections.Generic;
using Math;
using System.Collections;
using System.Reflection;

namespace Loading
{
    public abstract class Loadable : IFreeable, ICloneable
    {
        /// <summary>
        /// Visible across the assembly; init copies it from another instance when cloning.
        /// </summary>
        internal string name_;
        protected Loadable(string name)
        {
            name_ = name;
        }
        protected void init(Loadable o)
        {
            name_ = o.name_;
        }

        public abstract void load(object target);
        public abstract object getValue();

        protected abstract bool doTryUpdateCallback(Loadable other);

        protected abstract void doOnGUI();

        public abstract void free();

        public abstract Loadable CloneAsLoadable();

        protected abstract JsonNode doToJson();

        protected string getName()
        {
            return name_;
        }

        protected void setName(string name)
        {
            name_ = name;
        }

        public virtual IEnumerator iterativeLoad(object target)
        {
            load(target);
            yield break;
        }

        public virtual IEnumerator iterativeGetValue(Reference<object> returnValue)
        {
            returnValue.value_ = getValue();
            yield break;
        }

        /// <summary>
        /// The default returns false, so a subclass that doesn't override this is always treated as
        /// differing from its default.
        /// </summary>
        public virtual bool isDefault(Loadable defaultLoadable)
        {
            return false;
        }

        public bool isSameType(Loadable other)
        {
            // Requires the exact same runtime type, then lets the subclass compare further through
            // doIsSameType.
            return GetType() == other.GetType() && doIsSameType(other);
        }

        protected virtual bool doIsSameType(Loadable other)
        {
            return true;
        }

        public bool tryUpdateCallback(Loadable other)
        {
            if (GetType() != other.GetType())
                return false;

            return doTryUpdateCallback(other);
        }

        public virtual void updateLoadables()
        {}

        public virtual IEnumerator iterativeUpdateLoadables()
        {
            yield break;
        }

        /// <summary>
        /// GUI.changed is cleared before drawing so that edits made inside doOnGUI can be detected.
        /// Afterwards an earlier true value is restored, so the caller's changed state is not lost.
        /// </summary>
        public void OnGUI()
        {
            bool changed = GUI.changed;
            GUI.changed = false;

            doOnGUI();

            if (!GUI.changed)
                GUI.changed = changed;
        }

        public object Clone()
        {
            return CloneAsLoadable();
        }

        internal JsonNode toJson()
        {
            string type = TypeUtil.GetCondensedName(GetType());
            JsonNode jValue = doToJson();

            JsonNode jsonNode = Json.Create();

            jsonNode["T"] = type;
            jsonNode["V"] = jValue;

            return jsonNode;
        }
        /// <summary>
        /// Lets a subclass write only what differs from defaultLoadable; the base falls back to the
        /// full payload.
        /// </summary>
        internal JsonNode toJson(Loadable defaultLoadable)
        {
            string type = TypeUtil.GetCondensedName(GetType());
            JsonNode jValue = doToJson(defaultLoadable);

            JsonNode jsonNode = Json.Create();

            jsonNode["T"] = type;
            jsonNode["V"] = jValue;

            return jsonNode;
        }
        protected virtual JsonNode doToJson(Loadable defaultLoadable)
        {
            return doToJson();
        }

        public static Loadable FromJson(JsonNode value, bool loadForEditor)
        {
            Loadable result = null;

            if (value != null)
            {
                // An absent or empty type name yields null rather than a lookup.
                string name = (string)value["T"];

                if (name != null && name != "")
                {
                    Type type = ReflectionUtil.GetTypeFromCondensedName(name);

                    MethodInfo loadFromJson = ReflectionUtil.GetAnyMethod(type, "FromJson");

                    result = ReflectionUtil.Invoke(loadFromJson, null, value["V"], loadForEditor) as Loadable;
                }
            }

            return result;
        }

        /// <summary>
        /// Three-slot argument arrays for the reflective IterativeFromJson calls, reused so that
        /// each call does not allocate a new array.
        /// </summary>
        private static List<object[]> ARRAY_POOL = new List<object[]>();

        public static IEnumerator IterativeFromJson (JsonNode value, bool loadForEditor, Reference<Loadable> result)
        {
            // A null input yields once and ends, leaving result untouched.
            if (value == null)
            {
                yield return null;
                yield break;
            }

            string name = (string)value["T"];

            if (name != null && name != "")
            {
                Type type = ReflectionUtil.GetTypeFromCondensedName(name);

                MethodInfo iterativeLoadFromJson = type.GetMethod("IterativeFromJson", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);

                // Each yield return null gives the caller a point to pause, which spreads the type
                // lookup, the call and the loading over several steps.
                yield return null;

                if (iterativeLoadFromJson != null)
                {
                    //Uses object pooling to reduce garbage collection
                    object[] array;
                    int lastIndex = ARRAY_POOL.Count;
                    if (lastIndex > 0)
                    {
                        array = ARRAY_POOL[--lastIndex];
                        ARRAY_POOL.RemoveAt(lastIndex);
                        array[0] = value["V"];
                        array[1] = loadForEditor;
                        array[2] = result;
                    }
                    else
                    {
                        array = new object[] { value["V"], loadForEditor, result };
                    }
                    // Invoke copies the array values into the method's parameters, so the array
                    // can go back into the pool right after the call even though the returned
                    // enumerator runs later.
                    IEnumerator iter = iterativeLoadFromJson.Invoke(null, array) as IEnumerator;
                    ARRAY_POOL.Add(array);

                    yield return null;

                    // The subclass enumerator sets result itself; each of its steps is passed on
                    // as one step here.
                    while (iter.MoveNext())
                    {
                        yield return null;
                    }
                }

                else
                {
                    // Types without IterativeFromJson fall back to the blocking FromJson.
                    MethodInfo loadFromJson = ReflectionUtil.GetAnyMethod(type, "FromJson");

                    yield return null;

                    result.value_ = ReflectionUtil.Invoke(loadFromJson, null, value["V"], loadForEditor) as Loadable;
                }
            }
            else
            {
                yield return null;
            }
        }
    }
}
