/*
 * Declares four input groups as CustomFlag values. The constructor is public, so other code can
 * create further groups beside these.
 */
using Math;
using Loading;
using UnityEngine;
using Util;

namespace Input {
    /**
     * A logical grouping of actions and controllers.
     */
    public sealed class InputGroup : CustomFlag<InputGroup> {

        public InputGroup(string name) : base(name) {}

        public static readonly InputGroup DEFAULT = new InputGroup("DEFAULT");
        public static readonly InputGroup LOADING = new InputGroup("LOADING");
        public static readonly InputGroup MENU    = new InputGroup("MENU");
        public static readonly InputGroup CONSOLE = new InputGroup("CONSOLE");
    }
}
