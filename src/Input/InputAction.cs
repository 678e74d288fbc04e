/*
 * Fixed set of logical input actions declared as CustomEnum instances. MOVE_LEFT, MOVE_RIGHT,
 * MOVE_UP, MOVE_DOWN and START carry names, while the rest pass null. Some actions carry their own
 * ActionRepeater so that holding them produces repeated triggers, and actions without one have a
 * null repeater_. Because the actions are static, each repeater's timing state is shared by every
 * reader of that action.
 */
using Util;

namespace Input {

/**
 * A logical action triggered when an input event occurs.
 */
public sealed class InputAction : CustomEnum<InputAction> {

    /// <summary>
    /// Actions built here leave repeater_ null, so callers must check for null before using it.
    /// </summary>
    private InputAction(string name) : base(name) {}

    public static readonly InputAction MOVE_LEFT  = new InputAction("MOVE_LEFT");
    public static readonly InputAction MOVE_RIGHT = new InputAction("MOVE_RIGHT");
    public static readonly InputAction MOVE_UP    = new InputAction("MOVE_UP");
    public static readonly InputAction MOVE_DOWN  = new InputAction("MOVE_DOWN");

    public static readonly InputAction START      = new InputAction("START");

    /// <summary>
    /// The times use the same units as the elapsed time passed to ActionRepeater.update. Traced
    /// through getRepeatCounts, a hold of 0.5 gives count 1, and a hold of 0.6 gives 1 +
    /// floor(0.1/0.0833) = 2. A hold of 0.7 gives 3, so after the first trigger one more fires
    /// roughly every 0.0833.
    /// </summary>
    public const float DEFAULT_REPEAT_INITIAL_TIME = 0.5f;
    public const float DEFAULT_REPEAT_REPEAT_TIME  = 0.0833f;

    public static readonly InputAction LEFT_MOUSE   = new InputAction(null);
    public static readonly InputAction RIGHT_MOUSE  = new InputAction(null);
        
    /// <summary>
    /// Each repeating action gets its own ActionRepeater instance, so holding one arrow does not
    /// advance another's timer.
    /// </summary>
    public static readonly InputAction ARROW_LEFT   = new InputAction(null, new ActionRepeater(
                                                                              DEFAULT_REPEAT_INITIAL_TIME,
                                                                              DEFAULT_REPEAT_REPEAT_TIME));
    public static readonly InputAction ARROW_RIGHT  = new InputAction(null, new ActionRepeater(
                                                                              DEFAULT_REPEAT_INITIAL_TIME,
                                                                              DEFAULT_REPEAT_REPEAT_TIME));
    public static readonly InputAction ARROW_UP     = new InputAction(null, new ActionRepeater(
                                                                              DEFAULT_REPEAT_INITIAL_TIME,
                                                                              DEFAULT_REPEAT_REPEAT_TIME));
    public static readonly InputAction ARROW_DOWN   = new InputAction(null, new ActionRepeater(
                                                                              DEFAULT_REPEAT_INITIAL_TIME,
                                                                              DEFAULT_REPEAT_REPEAT_TIME));

    public static readonly InputAction TILDE        = new InputAction(null);
    public static readonly InputAction TAB          = new InputAction(null);
    public static readonly InputAction CTRL         = new InputAction(null);
    public static readonly InputAction SHIFT        = new InputAction(null);
    /// <summary>
    /// SPACE, BACKSPACE, DELETE and ENTER repeat the same way as the arrows, each with its own
    /// timer.
    /// </summary>
    public static readonly InputAction SPACE  = new InputAction(null, new ActionRepeater(
                                                                      DEFAULT_REPEAT_INITIAL_TIME,
                                                                      DEFAULT_REPEAT_REPEAT_TIME));
    public static readonly InputAction BACK      = new InputAction(null);
    public static readonly InputAction HOME      = new InputAction(null);
    public static readonly InputAction END       = new InputAction(null);
    public static readonly InputAction BACKSPACE = new InputAction(null, new ActionRepeater(
                                                                         DEFAULT_REPEAT_INITIAL_TIME,
                                                                         DEFAULT_REPEAT_REPEAT_TIME));
    public static readonly InputAction DELETE    = new InputAction(null, new ActionRepeater(
                                                                         DEFAULT_REPEAT_INITIAL_TIME,
                                                                         DEFAULT_REPEAT_REPEAT_TIME));
    public static readonly InputAction ENTER      = new InputAction(null, new ActionRepeater(
                                                                          DEFAULT_REPEAT_INITIAL_TIME,
                                                                          DEFAULT_REPEAT_REPEAT_TIME));
    public static readonly InputAction ESCAPE     = new InputAction(null);

    public static readonly InputAction C          = new InputAction(null);
    public static readonly InputAction X          = new InputAction(null);
    public static readonly InputAction V          = new InputAction(null);

    public static readonly InputAction CYCLE_CONSOLE = new InputAction(null);

    /// <summary>
    /// Internal and read-only: it is set once at construction, is null for actions built without a
    /// repeater, and is readable only within this assembly.
    /// </summary>
    internal readonly ActionRepeater repeater_;

    /// <summary>
    /// Takes the repeater by reference, so each repeater passed in should belong to a single
    /// action.
    /// </summary>
    private InputAction(string name, ActionRepeater repeater) : base(name) {
        repeater_ = repeater;
    }
}
}
