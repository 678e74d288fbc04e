/*
 * Editor parameter for one CustomFlag member, saved by name under P with the flag type under T
 * (like LoadableEnum). allowEmpty lets the editor leave it unset; an unset value loads as null.
 */
using System;
using System.Collections.Generic;
using Util;

namespace Loading
{
    public class LoadableCustomFlag : Loadable
    {
        public static LoadableCustomFlag CreateInstance<T>(string loadParamName, T defaultVal, Action<object, T> loadCallback, bool allowEmpty)
            where T : CustomFlag<T>
        {
            LoadableCustomFlag loadable_ = Pool_.create();
            loadable_.name_ = loadParamName;
            loadable_.valueType_ = typeof(T);
            loadable_.valueName_ = (defaultVal == null) ? "" : defaultVal.getName();
            loadable_.typeAsString_ = TypeUtil.GetCondensedName(typeof(T));
            loadable_.loadCallback_ = loadCallback;
            loadable_.allowEmpty_ = allowEmpty;
            return loadable_;
        }

        public LoadableCustomFlag() : base("") { }

        public override void free()
        {
            valueType_ = null;
            loadCallback_ = null;
            Pool_.free(this);
        }

        public override Loadable CloneAsLoadable()
        {
            LoadableCustomFlag copy_ = Pool_.create();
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
            var other_ = other as LoadableCustomFlag;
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
            return (other as LoadableCustomFlag).typeAsString_ == typeAsString_;
        }

        public override bool isDefault(Loadable defaultLoadable)
        {
            return valueName_ == ((LoadableCustomFlag)defaultLoadable).valueName_;
        }

        public override void load(object target)
        {
            loadCallback_.DynamicInvoke(target, getValue());
        }

        public override object getValue()
        {
            if (StringUtil.IsEmptyOrNull(valueName_))
            {
                return null;
            }
            return ReflectionUtil.Invoke(getFlagType().GetMethod("Parse"), null, valueName_);
        }

        private Type getFlagType()
        {
            if (valueType_ == null)
            {
                valueType_ = ReflectionUtil.GetTypeFromCondensedName(typeAsString_);
            }
            return typeof(CustomFlag<>).MakeGenericType(valueType_);
        }

        protected override void doOnGUI()
        {
            List<string> names = ReflectionUtil.Invoke(getFlagType().GetMethod("GetNames"), null) as List<string>;
            if (allowEmpty_)
            {
                names.Insert(0, "");
            }
            EditorUtilWrapper.BeginHorizontal();
            EditorUtilWrapper.IndentedPrefixLabel(name_);
            EditorUtilWrapper.BeginTempIndent();
            int index = EditorUtilWrapper.Popup(System.Math.Max(0, names.IndexOf(valueName_)), names.ToArray());
            EditorUtilWrapper.EndTempIndent();
            EditorUtilWrapper.EndHorizontal();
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
            LoadableCustomFlag loadable_ = Pool_.create();
            loadable_.name_ = (string)data["N"];
            loadable_.valueName_ = (string)data["P"];
            loadable_.typeAsString_ = (string)data["T"];
            return loadable_;
        }

        private static Pool<LoadableCustomFlag> Pool_ = PoolMgr.CreatePool<LoadableCustomFlag>(1);

        private string valueName_;
        private string typeAsString_;
        private Type valueType_;
        private Delegate loadCallback_;
        private bool allowEmpty_;
    }
}
