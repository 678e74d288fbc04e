/*
 * Base for a loadable that holds one ParamT value and a callback that receives it together with
 * the load target. During a merge, doTryUpdateCallback takes the callback from the matching
 * default while the saved value stays. toJson uses isDefault to leave out values equal to the
 * default.
 */
using System;


namespace Loading
{
    public abstract class LoadableParam<ParamT> : Loadable
    {
        protected ParamT param_;
        protected Action<object, ParamT> loadCallback_;

        /// <summary>
        /// Leaves the name empty and the value and callback unset until init fills them.
        /// </summary>
        protected LoadableParam() : base("") { }

        protected LoadableParam(string loadParamName, ParamT defaultVal, Action<object, ParamT> loadCallback) : base(loadParamName)
        {
            param_ = defaultVal;
            loadCallback_ = loadCallback;
        }

        protected void init(string loadParamName, ParamT defaultVal, Action<object, ParamT> loadCallback)
        {
            name_ = loadParamName;
            param_ = defaultVal;
            loadCallback_ = loadCallback;
        }

        protected void init(LoadableParam<ParamT> o)
        {
            base.init(o);
            param_ = o.param_;
            loadCallback_ = o.loadCallback_;
        }

        protected override bool doTryUpdateCallback(Loadable other)
        {
            LoadableParam<ParamT> otherParam = other as LoadableParam<ParamT>;
            loadCallback_ = otherParam.loadCallback_;
            return true;
        }

        /// <summary>
        /// Uses a null-safe Equals comparison. The cast expects a default with the same ParamT,
        /// which toJson checks first with isSameType.
        /// </summary>
        public override bool isDefault(Loadable defaultLoadable)
        {
            LoadableParam<ParamT> defaultLoadableParam = (LoadableParam<ParamT>)defaultLoadable;
            if (defaultLoadableParam.param_ == null)
            {
                return this.param_ == null;
            }
            else
            {
                return defaultLoadableParam.param_.Equals(this.param_);
            }
        }

        public override void load(object target)
        {
            loadCallback_(target, param_);
        }

        public override object getValue()
        {

            // Decided by the declared ParamT, not by the runtime type of param_. A cloneable value
            // is copied before it is returned.
            if (typeof(ICloneable).IsAssignableFrom(typeof(ParamT)))
            {
                ICloneable clone = (ICloneable)param_;

                return (ParamT)clone.Clone();
            }
            else
            {
                return param_;
            }
        }
    }
}
