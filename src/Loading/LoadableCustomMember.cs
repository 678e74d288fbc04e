/*
 * Editor parameter for one member of a CustomEnum or CustomFlag type (the base of LoadableCustomEnum
 * and LoadableCustomFlag), saved by name under P with the type under T (like LoadableEnum).
 * allowEmpty lets the editor leave it unset; an unset value loads as null.
 */
using System;
using System.Collections.Generic;
using Util;

namespace Loading
{
    public abstract class LoadableCustomMember<TSelf> : Loadable where TSelf : LoadableCustomMember<TSelf>
    {
        protected static TSelf Create(string loadParamName, Type valueType, INamed defaultVal, Delegate loadCallback, bool allowEmpty)
        {
            TSelf loadable_ = Pool_.create();
            loadable_.name_ = loadParamName;
            loadable_.valueType_ = valueType;
            // A null default is stored as "", the same unset marker that getValue turns into null.
            loadable_.valueName_ = (defaultVal == null) ? "" : defaultVal.getName();
            // typeAsString_ is what gets saved and compared. valueType_ is only a cache that
            // getCustomType rebuilds from it.
            loadable_.typeAsString_ = TypeUtil.GetCondensedName(valueType);
            loadable_.loadCallback_ = loadCallback;
            loadable_.allowEmpty_ = allowEmpty;
            return loadable_;
        }

        // customType is CustomEnum<> or CustomFlag<>, the generic the member's type derives from.
        protected LoadableCustomMember(Type customType) : base("")
        {
            customType_ = customType;
        }

        public override void free()
        {
            // The type and the delegate are dropped so the pooled object holds no reference to
            // them. The string fields stay until the next Create or FromJson overwrites them.
            valueType_ = null;
            loadCallback_ = null;
            Pool_.free((TSelf)this);
        }

        public override Loadable CloneAsLoadable()
        {
            TSelf copy_ = Pool_.create();
            copy_.init(this);
            copy_.valueName_ = valueName_;
            copy_.typeAsString_ = typeAsString_;
            copy_.valueType_ = valueType_;
            copy_.loadCallback_ = loadCallback_;
            copy_.allowEmpty_ = allowEmpty_;
            return copy_;
        }

        protected override bool doTryUpdateCallback(Loadable other)
        {
            var other_ = other as TSelf;
            // Only the callback and allowEmpty_ come from the other loadable, while this one's
            // valueName_ is kept. A value chosen in the editor therefore survives a callback
            // refresh from a loadable of the same type.
            if (other_.typeAsString_ == typeAsString_)
            {
                loadCallback_ = other_.loadCallback_;
                allowEmpty_ = other_.allowEmpty_;
                return true;
            }
            return false;
        }

        protected override bool doIsSameType(Loadable other)
        {
            return (other as TSelf).typeAsString_ == typeAsString_;
        }

        public override bool isDefault(Loadable defaultLoadable)
        {
            // Only the names are compared, so two unset parameters ("" and "") count as equal.
            return valueName_ == ((TSelf)defaultLoadable).valueName_;
        }

        public override void load(object target)
        {
            // The callback gets null when the parameter is unset; otherwise it gets the member
            // parsed by getValue.
            loadCallback_.DynamicInvoke(target, getValue());
        }

        public override object getValue()
        {
            if (StringUtil.IsEmptyOrNull(valueName_))
            {
                return null;
            }
            // This reflects on the static Parse of CustomEnum<T> or CustomFlag<T>, closed over the
            // value type, and passes it the saved name.
            return ReflectionUtil.Invoke(getCustomType().GetMethod("Parse"), null, valueName_);
        }

        private Type getCustomType()
        {
            if (valueType_ == null)
            {
                // Loadables built by FromJson have no valueType_, so it is resolved from the
                // condensed name the first time it is needed.
                valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
            }
            return customType_.MakeGenericType(valueType_);
        }

        protected override void doOnGUI()
        {
            List<string> names = ReflectionUtil.Invoke(getCustomType().GetMethod("GetNames"), null) as List<string>;
            if (allowEmpty_)
            {
                // The leading "" is the unset choice. Without it, a name that is not in the list
                // maps through Max(0, -1) to index 0. With names [A, B] and valueName_ "", the
                // popup shows A, and valueName_ becomes "A" after this draw.
                names.Insert(0, "");
            }
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(name_);
            EditorUtilWrapper.BeginTempIndent();
            int index = EditorUtilWrapper.Popup(System.Math.Max(0, names.IndexOf(valueName_)), names.ToArray());
            EditorUtilWrapper.EndTempIndent();
            EditorUtilWrapper.EndHorizontal();
            // An empty name list leaves the value unset instead of indexing into it.
            valueName_ = names.Count > 0 ? names[index] : "";
        }

        protected override JsonNode doToJson()
        {
            JsonNode data_ = Json.Create();
            data_["N"] = name_;
            data_["P"] = valueName_;
            data_["T"] = typeAsString_;
            return data_;
        }

        public static Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            TSelf loadable_ = Pool_.create();
            loadable_.name_ = (string)data["N"];
            loadable_.valueName_ = (string)data["P"];
            // Only the name, value and type are read here. The callback, allowEmpty_ and
            // valueType_ are not set from JSON.
            loadable_.typeAsString_ = (string)data["T"];
            return loadable_;
        }

        /// <summary>
        /// Pool_ is static in a generic class, so each closed TSelf, such as LoadableCustomEnum or
        /// LoadableCustomFlag, has its own pool.
        /// </summary>
        private static Pool<TSelf> Pool_ = PoolMgr.CreatePool<TSelf>(1);

        private readonly Type customType_;
        private string valueName_;
        private string typeAsString_;
        private Type valueType_;
        private Delegate loadCallback_;
        private bool allowEmpty_;
    }
}
