using Util;

namespace Input
{
  /// <summary>
  /// An input listener is used to store the parameters of a callback associated
  /// with an inputAction.
  /// </summary>
  public abstract class InputListener
  {
    internal uint groups_;
    internal abstract void processListener();

    internal InputListener(uint inputGroups)
    {
      groups_ = inputGroups;
    }
  }

  /// <summary>
  /// Provides an interface that allows us to compare and update a previous listener.
  /// </summary>
  public abstract class MergeableInputListener<T> : InputListener where T: MergeableInputListener<T>
  {
    internal abstract bool isMergeable(T o);

    internal MergeableInputListener(uint inputGroups) : base(inputGroups)
    {
      //noop
    }
  }
}
