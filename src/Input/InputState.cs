/*
 * Four key and action states: steady UP and DOWN, plus transitional RELEASED and PRESSED, which
 * DecayKeyStates turns into UP and DOWN.
 */
using Util;

namespace Input
{
    public sealed class InputState : CustomEnum<InputState>
    {
        public InputState(string name) : base(name) { }
        public static readonly InputState UP = new InputState("UP");
        public static readonly InputState RELEASED = new InputState("RELEASED");
        public static readonly InputState PRESSED = new InputState("PRESSED");
        public static readonly InputState DOWN = new InputState("DOWN");
    }
}
