/*
 * Editor arguments are members of the CustomEnum<EditorArg> registry. GenericEditorArg<ValT> adds
 * a typed default and current value and builds a loadable whose updates go through setValue.
 */
using UnityEngine;

using Loading;

namespace Util {
    // Concrete EditorArg impl
    public class GenericEditorArg<ValT> : EditorArg {
        protected ValT defaultVal_;
        protected ValT currVal_;

        public GenericEditorArg(
            string name, ValT defaultVal
        ) : base(name) {
            this.defaultVal_ = defaultVal;
            this.currVal_ = defaultVal;
        }

        public ValT getValue() {
            return currVal_;
        }

        protected virtual void setValue(object target, ValT value) {
            currVal_ = value;
        }

        // Wierd workaround to keep reference to this object for the loadable
        public override Loadable getLoadable() {
            // The setValue method group becomes a delegate bound to this instance, so values sent
            // through it reach this object's currVal_. Each call builds a new loadable from
            // defaultVal_.
            return LoadableUtil.CreateLoadable<ValT>(name_, defaultVal_, setValue);
        }
    }

    /// <summary>
    /// T is EditorArg for every GenericEditorArg&lt;ValT&gt;, so all arguments share one registry
    /// and their names must be unique.
    /// </summary>
    public class EditorArg : CustomEnum<EditorArg> {
        protected EditorArg(
            string name
        ) : base(name) {}

        /// <summary>
        /// Get the loadable attributed to this object
        /// </summary>
        /// <returns>The loadable with the correct handling</returns>
        public virtual Loadable getLoadable() {
            return null;
        }
    }
}
