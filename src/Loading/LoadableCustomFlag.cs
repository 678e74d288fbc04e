/*
 * Editor parameter for one CustomFlag member (see LoadableCustomMember).
 */
using System;
using Util;

namespace Loading
{
    public class LoadableCustomFlag : LoadableCustomMember<LoadableCustomFlag>
    {
        /// <summary>
        /// T's runtime type becomes the value type, and the default's name becomes the saved value.
        /// A null default leaves the parameter unset.
        /// </summary>
        public static LoadableCustomFlag CreateInstance<T>(string loadParamName, T defaultVal, Action<object, T> loadCallback, bool allowEmpty)
            where T : CustomFlag<T>
        {
            return Create(loadParamName, typeof(T), defaultVal, loadCallback, allowEmpty);
        }

        /// <summary>
        /// The open CustomFlag&lt;&gt; is handed to the base, which closes it over the value type
        /// when parsing or listing names.
        /// </summary>
        public LoadableCustomFlag() : base(typeof(CustomFlag<>)) { }
    }
}
