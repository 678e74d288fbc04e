/*
 * Editor parameter for a CustomEnum member (see LoadableCustomMember).
 */
using System;
using Util;

namespace Loading
{
    public class LoadableCustomEnum : LoadableCustomMember<LoadableCustomEnum>
    {
        /// <summary>
        /// T's runtime type becomes the value type, and the default's name becomes the saved value.
        /// A null default leaves the parameter unset.
        /// </summary>
        public static LoadableCustomEnum CreateInstance<T>(string loadParamName, T defaultVal, Action<object, T> loadCallback, bool allowEmpty)
            where T : CustomEnum<T>
        {
            return Create(loadParamName, typeof(T), defaultVal, loadCallback, allowEmpty);
        }

        /// <summary>
        /// The open CustomEnum&lt;&gt; is handed to the base, which closes it over the value type
        /// when parsing or listing names.
        /// </summary>
        public LoadableCustomEnum() : base(typeof(CustomEnum<>)) { }
    }
}
