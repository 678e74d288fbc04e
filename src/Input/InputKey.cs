/*
 * Declares every input the game can listen for as a fixed set of named values, each with a source
 * type (keyboard, mouse or controller) and a numeric key value. Keyboard and mouse keys are static
 * fields. Controller keys are generated during class initialization, one per button per controller
 * slot, and no field here holds them. A controller key's value packs slot and button into one
 * number, which ControllerInputSource unpacks to find the controller and the button. Values repeat
 * across source types, so a key is identified only by type and value together.
 */
using Util;

using GE = Glitch.EngineConstants;

namespace Input {
  /// <summary>
  /// Java enum pattern that is compatible with the input/output mechanisms that we apply to the input manager.
  /// </summary>
  public sealed class InputKey : CustomEnum<InputKey> {

    // Here we define all of the possible input keys.
    /// <summary>
    /// Input buttons that are not supported or not part of the logic cycle should never be exported.
    /// </summary>
    public static readonly InputKey A = new InputKey("A",           InputSourceType.KEYBOARD, 97);
    /// <summary>
    /// The letter keys continue from A with consecutive values, one per letter through Z.
    /// </summary>
    public static readonly InputKey B = new InputKey("B",           InputSourceType.KEYBOARD, 98);
    public static readonly InputKey C = new InputKey("C",           InputSourceType.KEYBOARD, 99);
    public static readonly InputKey D = new InputKey("D",           InputSourceType.KEYBOARD, 100);
    public static readonly InputKey E = new InputKey("E",           InputSourceType.KEYBOARD, 101);
    public static readonly InputKey F = new InputKey("F",           InputSourceType.KEYBOARD, 102);
    public static readonly InputKey G = new InputKey("G",           InputSourceType.KEYBOARD, 103);
    public static readonly InputKey H = new InputKey("H",           InputSourceType.KEYBOARD, 104);
    public static readonly InputKey I = new InputKey("I",           InputSourceType.KEYBOARD, 105);
    public static readonly InputKey J = new InputKey("J",           InputSourceType.KEYBOARD, 106);
    public static readonly InputKey K = new InputKey("K",           InputSourceType.KEYBOARD, 107);
    public static readonly InputKey L = new InputKey("L",           InputSourceType.KEYBOARD, 108);
    public static readonly InputKey M = new InputKey("M",           InputSourceType.KEYBOARD, 109);
    public static readonly InputKey N = new InputKey("N",           InputSourceType.KEYBOARD, 110);
    public static readonly InputKey O = new InputKey("O",           InputSourceType.KEYBOARD, 111);
    public static readonly InputKey P = new InputKey("P",           InputSourceType.KEYBOARD, 112);
    public static readonly InputKey Q = new InputKey("Q",           InputSourceType.KEYBOARD, 113);
    public static readonly InputKey R = new InputKey("R",           InputSourceType.KEYBOARD, 114);
    public static readonly InputKey S = new InputKey("S",           InputSourceType.KEYBOARD, 115);
    public static readonly InputKey T = new InputKey("T",           InputSourceType.KEYBOARD, 116);
    public static readonly InputKey U = new InputKey("U",           InputSourceType.KEYBOARD, 117);
    public static readonly InputKey V = new InputKey("V",           InputSourceType.KEYBOARD, 118);
    public static readonly InputKey W = new InputKey("W",           InputSourceType.KEYBOARD, 119);
    public static readonly InputKey X = new InputKey("X",           InputSourceType.KEYBOARD, 120);
    public static readonly InputKey Y = new InputKey("Y",           InputSourceType.KEYBOARD, 121);
    public static readonly InputKey Z = new InputKey("Z",           InputSourceType.KEYBOARD, 122);

    /// <summary>
    /// The arrow values are not in declaration order, so code that walks these keys by value must
    /// not assume left, right, up, down.
    /// </summary>
    public static readonly InputKey ARROW_LEFT  = new InputKey("Arrow Left",  InputSourceType.KEYBOARD, 276);
    public static readonly InputKey ARROW_RIGHT = new InputKey("Arrow Right", InputSourceType.KEYBOARD, 275);
    public static readonly InputKey ARROW_UP    = new InputKey("Arrow Up",    InputSourceType.KEYBOARD, 273);
    public static readonly InputKey ARROW_DOWN  = new InputKey("Arrow Down",  InputSourceType.KEYBOARD, 274);

    public static readonly InputKey SPACEBAR = new InputKey("Spacebar", InputSourceType.KEYBOARD, 32);


    /// <summary>
    /// ALPHA_0 is declared last but has the lowest value of the digit row.
    /// </summary>
    public static readonly InputKey ALPHA_1 = new InputKey("alpha_1", InputSourceType.KEYBOARD, 49);
    public static readonly InputKey ALPHA_2 = new InputKey("alpha_2", InputSourceType.KEYBOARD, 50);
    public static readonly InputKey ALPHA_3 = new InputKey("alpha_3", InputSourceType.KEYBOARD, 51);
    public static readonly InputKey ALPHA_4 = new InputKey("alpha_4", InputSourceType.KEYBOARD, 52);
    public static readonly InputKey ALPHA_5 = new InputKey("alpha_5", InputSourceType.KEYBOARD, 53);
    public static readonly InputKey ALPHA_6 = new InputKey("alpha_6", InputSourceType.KEYBOARD, 54);
    public static readonly InputKey ALPHA_7 = new InputKey("alpha_7", InputSourceType.KEYBOARD, 55);
    public static readonly InputKey ALPHA_8 = new InputKey("alpha_8", InputSourceType.KEYBOARD, 56);
    public static readonly InputKey ALPHA_9 = new InputKey("alpha_9", InputSourceType.KEYBOARD, 57);
    public static readonly InputKey ALPHA_0 = new InputKey("alpha_0", InputSourceType.KEYBOARD, 48);

    /// <summary>
    /// The keypad digits are separate keys from the digit row, so a check for a typed digit must
    /// test both groups.
    /// </summary>
    public static readonly InputKey KEYPAD_1 = new InputKey("keypad_1", InputSourceType.KEYBOARD, 257);
    public static readonly InputKey KEYPAD_2 = new InputKey("keypad_2", InputSourceType.KEYBOARD, 258);
    public static readonly InputKey KEYPAD_3 = new InputKey("keypad_3", InputSourceType.KEYBOARD, 259);
    public static readonly InputKey KEYPAD_4 = new InputKey("keypad_4", InputSourceType.KEYBOARD, 260);
    public static readonly InputKey KEYPAD_5 = new InputKey("keypad_5", InputSourceType.KEYBOARD, 261);
    public static readonly InputKey KEYPAD_6 = new InputKey("keypad_6", InputSourceType.KEYBOARD, 262);
    public static readonly InputKey KEYPAD_7 = new InputKey("keypad_7", InputSourceType.KEYBOARD, 263);
    public static readonly InputKey KEYPAD_8 = new InputKey("keypad_8", InputSourceType.KEYBOARD, 264);
    public static readonly InputKey KEYPAD_9 = new InputKey("keypad_9", InputSourceType.KEYBOARD, 265);
    public static readonly InputKey KEYPAD_0 = new InputKey("keypad_0", InputSourceType.KEYBOARD, 256);

    public static readonly InputKey ESCAPE    = new InputKey("Escape"  , InputSourceType.KEYBOARD, 27);
    /// <summary>
    /// KEYPAD_ENTER is a different key with its own value, so handling Enter from either key means
    /// checking both.
    /// </summary>
    public static readonly InputKey ENTER     = new InputKey("Enter"   , InputSourceType.KEYBOARD, 13);
    public static readonly InputKey KEYPAD_ENTER = new InputKey("KeypadEnter" , InputSourceType.KEYBOARD, 271);
    public static readonly InputKey BACKSPACE = new InputKey("Backspace", InputSourceType.KEYBOARD, 8);
    public static readonly InputKey DELETE    = new InputKey("Delete"  , InputSourceType.KEYBOARD, 127);
    /// <summary>
    /// Left and right modifiers are separate keys; a check for any Ctrl or any Shift must test both
    /// sides.
    /// </summary>
    public static readonly InputKey CTRL_L   = new InputKey("Ctrl L"  , InputSourceType.KEYBOARD, 306);
    public static readonly InputKey CTRL_R   = new InputKey("Ctrl R"  , InputSourceType.KEYBOARD, 305);
    public static readonly InputKey SHIFT_L   = new InputKey("Shift L"  , InputSourceType.KEYBOARD, 304);
    public static readonly InputKey SHIFT_R   = new InputKey("Shift R"  , InputSourceType.KEYBOARD, 303);

    public static readonly InputKey TILDE       = new InputKey("~" , InputSourceType.KEYBOARD,  96);
    /// <summary>
    /// This key's name is "~_FR", not QUOTE, so anything keyed on the name sees that string.
    /// </summary>
    public static readonly InputKey QUOTE       = new InputKey("~_FR" , InputSourceType.KEYBOARD,  39);
    public static readonly InputKey TAB       = new InputKey("Tab" , InputSourceType.KEYBOARD,  9);
    public static readonly InputKey HOME       = new InputKey("Home" , InputSourceType.KEYBOARD,  278);
    public static readonly InputKey END          = new InputKey("End" , InputSourceType.KEYBOARD,  279);

    /// <summary>
    /// The backslash name is a single character, escaped in the literal.
    /// </summary>
    public static readonly InputKey FRONT_SLASH = new InputKey("/",  InputSourceType.KEYBOARD, 47);
    public static readonly InputKey BACK_SLASH = new InputKey("\\",  InputSourceType.KEYBOARD, 92);

    /// <summary>
    /// Mouse values 0 and 1 are also used by the first controller's first two buttons, so the value
    /// alone cannot tell them apart and type_ must be checked too.
    /// </summary>
    public static readonly InputKey LEFT_CLICK  = new InputKey("Left Click" , InputSourceType.MOUSE,0);
    public static readonly InputKey RIGHT_CLICK = new InputKey("Right Click", InputSourceType.MOUSE,1);

    // Here we generate every controller input with the correct properties, we must use a static function to accomplish this
    // because we can't create class instances otherwise. It's important that this occur after we define controller buttons.
    private static readonly bool Initialized = GenerateControllerInputKeys();
    /// <summary>
    /// For each slot i it builds names "P" + (i + 1) plus the button name, with values i * SIZE +
    /// j. For example, slot index 1 gives names starting "P2 " and values SIZE through 2 * SIZE -
    /// 1. ControllerInputSource reverses this: value / SIZE gives the slot and the remainder gives
    /// the button.
    /// </summary>
    private static bool GenerateControllerInputKeys() {
      for (int i = 0; i < Glitch.EngineConstants.Instance_.NUMBER_OF_CONTROLLERS; i++) {
        string controllerName = "P" + (i + 1);
        // Each slot takes a block of SIZE values, so blocks never overlap and together cover 0 up
        // to slots * SIZE - 1.
        int baseIndex = i * (int)ControllerButton.SIZE;
        for (int j = 0; j < (int)ControllerButton.SIZE; j++) {
          ControllerButton buttonType = ControllerButton.Typecast(j);
          // The instance is not kept here; only the constructor's side effects persist.
          new InputKey(controllerName + " " + buttonType.name_, InputSourceType.CONTROLLER, baseIndex + j);
        }
      }
      // The return value exists only so this can run from the static field initializer above,
      // which runs in textual order after every keyboard and mouse field. It also needs
      // EngineConstants and ControllerButton to be ready by then.
      return true;
    }

    /// <summary>
    /// These must equal the key values given to LEFT_CLICK and RIGHT_CLICK, or click lookups by
    /// code and by key will disagree.
    /// </summary>
    internal const int LEFT_CLICK_CODE = 0;
    internal const int RIGHT_CLICK_CODE = 1;

    /// <summary>
    /// Tells which input device reads this key, and therefore how keyValue_ should be interpreted.
    /// </summary>
    internal InputSourceType type_;
    /// <summary>
    /// For keyboard and mouse keys this is the device's own code; for controller keys it is the
    /// packed slot * SIZE + button value.
    /// </summary>
    internal int keyValue_;

    // Define the key and its input type.
    private InputKey(string name, InputSourceType type, int keyValue) : base(name) {
      if (name != null || name != "") {
        type_ = type;
        keyValue_ = keyValue;
      }
    }

}
}
