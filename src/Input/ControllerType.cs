/*
 * Defines the controller kinds and picks one from a joystick name.
 */
using System;
using Util;

namespace Input
 {
  /// <summary>
  /// 'Java' enum pattern
  /// </summary>
  public sealed class ControllerType : CustomEnum<ControllerType>
  {
    public static readonly ControllerType NONE = new ControllerType("none");
    public static readonly ControllerType XBOX = new ControllerType("xbox");
    public static readonly ControllerType PS3 = new ControllerType("ps3");

    private ControllerType(string name) : base(name)
    {
    }

    /// <summary>
    /// An empty name gives NONE, and a name containing xbox in any letter case gives XBOX. Every
    /// other name, even an unrelated one, gives PS3, and a null name throws at ToLower.
    /// </summary>
    public static ControllerType GetTypeFromJoystickName(string joystickName)
    {
      if (joystickName == "")
      {
        return NONE;
      }
      else if (joystickName.ToLower().Contains("xbox"))
      {
        return XBOX;
      }
      else
      {
        return PS3;
      }
    }
  }
}
