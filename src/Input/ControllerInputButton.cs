/*
 * Turns a named key into a per-frame button state and a 0-or-1 axis, using Unity's key-down and
 * key-up events.
 */
using Util;

namespace Input
{
  public class ControllerInputButton : ControllerInput
  {
    private float timeRemaining_;

    public ControllerInputButton(string inputIdentifier) : base(inputIdentifier)
    {

    }

    /// <summary>
    /// Call once per frame: a press shows PRESSED for one frame then DOWN, and a release shows
    /// RELEASED for one frame then UP.
    /// </summary>
    public override void update()
    {
      if (UnityEngine.Input.GetKeyDown(identifier_))
      {
        state_ = InputState.PRESSED;
      }
      else if (UnityEngine.Input.GetKeyUp(identifier_))
      {
        state_ = InputState.RELEASED;
      }
      else if (state_ == InputState.PRESSED)
      {
        state_ = InputState.DOWN;
      }
      else if (state_ == InputState.RELEASED)
      {
        state_ = InputState.UP;
      }
    }

    public override float getAxis()
    {
      return state_ == InputState.PRESSED || state_ == InputState.DOWN ? 1f : 0f;
    }

  }
}
