/*
 * Merges several inputs into one state: any held input beats a fresh press, and a fresh press
 * beats a release; with none of these the result is UP.
 */
using System.Collections.Generic;
using UnityEngine;

using Util;

namespace Input
{
  public class ControllerInputCombined : ControllerInput
  {
    private List<ControllerInput> inputs_;

    public ControllerInputCombined(params ControllerInput[] inputs) : base("CombinedInput")
    {
      inputs_ = new List<ControllerInput>(inputs);
      updateState();
    }

    /// <summary>
    /// Reads the children's current states without updating them, so they must be updated before
    /// this runs; for example, one DOWN child and one RELEASED child give DOWN.
    /// </summary>
    private void updateState()
    {
      int down = 0;
      int pressed = 0;
      int released = 0;

      foreach (ControllerInput input in inputs_)
      {
        if (input.getState() == InputState.DOWN) down++;
        else if (input.getState() == InputState.PRESSED) pressed++;
        else if (input.getState() == InputState.RELEASED) released++;
      }

      if (down > 0) state_ = InputState.DOWN;
      else if (pressed > 0) state_ = InputState.PRESSED;
      else if (released > 0) state_ = InputState.RELEASED;
      else state_ = InputState.UP;
    }

    public override void update()
    {
      updateState();
    }

    public override float getAxis()
    {
      return 0f;
    }
  }
}
