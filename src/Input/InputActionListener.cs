/*
 * Holds the settings of an action callback: the action, the state that triggers it, the input
 * group bitmask and the callback. It also holds a generic record of those settings with a flag for
 * whether the callback is being added.
 */
using Util;

namespace Input
{
  /// <summary>
  /// Stores information about listeners that is determined at time of processing.
  /// </summary>
  public class InputActionListener : MergeableInputListener<InputActionListener>
  {
    internal InputAction action_;
    internal InputState state_;
    internal System.Func<InputAction, InputState, bool> callback_;
    internal InputActionListener(InputAction action, InputState triggerState, uint inputGroups, System.Func<InputAction, InputState, bool> callback) : base(inputGroups)
    {
      action_ = action;
      state_ = triggerState;
      callback_ = callback;
    }

    /// <summary>
    /// Hands itself to the input manager singleton, which does the actual processing.
    /// </summary>
    internal override void processListener()
    {
      InputMgr.Instance_.processListener(this);
    }

    /// <summary>
    /// Two listeners merge when state, action and callback all match, and delegates compare by
    /// target and method. The group bitmask is not compared, so listeners that differ only in
    /// groups still merge.
    /// </summary>
    internal override bool isMergeable(InputActionListener o)
    {
      return state_ == o.state_ && action_ == o.action_ && callback_ == o.callback_;
    }
  }

  /// <summary>
  /// Stores addition information desired when adding a callback
  /// </summary>
  public class InputActionListenerInfo<CallbackType>
  {
    internal InputAction action_;
    internal InputState triggerState_;
    internal CallbackType callback_;
    internal uint inputGroups_;
    internal bool adding_;
    internal InputActionListenerInfo(InputAction action, InputState triggerState, uint inputGroups, bool adding, CallbackType callback)
    {
      action_ = action;
      triggerState_ = triggerState;
      callback_ = callback;
      inputGroups_ = inputGroups;
      adding_ = adding;
    }
  }
}
