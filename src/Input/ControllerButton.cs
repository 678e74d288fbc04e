/*
 * Fixed set of logical controller slots, declared as CustomEnum instances. Controller turns each
 * one into an index into its per-slot input table through val_. The set holds face and menu
 * buttons, the d-pad directions, one slot for each half of two analog sticks, and four combined
 * directions.
 */
using Util;

namespace Input {

	/**
	 * An abstract owner of controller input tied to an immutable name.
	 */
	public sealed class ControllerButton : CustomEnum<ControllerButton> {
			
		/// <summary>
		/// Private, so the static fields below are the only instances.
		/// </summary>
		private ControllerButton(string name) : base(name) {}
		
		public static readonly ControllerButton A         = new ControllerButton("a");
		public static readonly ControllerButton B         = new ControllerButton("b");
		public static readonly ControllerButton X         = new ControllerButton("x");
		public static readonly ControllerButton Y         = new ControllerButton("y");
		public static readonly ControllerButton START     = new ControllerButton("start");
		public static readonly ControllerButton SELECT    = new ControllerButton("select");
		public static readonly ControllerButton UP        = new ControllerButton("up");
		public static readonly ControllerButton DOWN      = new ControllerButton("down");
		public static readonly ControllerButton LEFT      = new ControllerButton("left");
		public static readonly ControllerButton RIGHT     = new ControllerButton("right");
		/// <summary>
		/// Each stick half is its own slot, so left and right on the same axis keep separate press
		/// states.
		/// </summary>
		public static readonly ControllerButton H_AXIS_1_L = new ControllerButton("hAxis1Left");
		public static readonly ControllerButton H_AXIS_1_R = new ControllerButton("hAxis1Right");
		public static readonly ControllerButton H_AXIS_2_L = new ControllerButton("hAxis2Left");
		public static readonly ControllerButton H_AXIS_2_R = new ControllerButton("hAxis2Right");
		public static readonly ControllerButton V_AXIS_1_U = new ControllerButton("vAxis1Up");
		public static readonly ControllerButton V_AXIS_1_D = new ControllerButton("vAxis1Down");
		public static readonly ControllerButton V_AXIS_2_U = new ControllerButton("vAxis2Up");
		public static readonly ControllerButton V_AXIS_2_D = new ControllerButton("vAxis2Down");
		/// <summary>
		/// These slots have no hardware identifier; Controller fills each with an input built from
		/// a d-pad direction and the matching first-stick half.
		/// </summary>
		public static readonly ControllerButton COMBINED_UP    = new ControllerButton("combinedUp");
		public static readonly ControllerButton COMBINED_DOWN  = new ControllerButton("combinedDown");
		public static readonly ControllerButton COMBINED_LEFT  = new ControllerButton("combinedLeft");
		public static readonly ControllerButton COMBINED_RIGHT = new ControllerButton("combinedRight");
	}
}
