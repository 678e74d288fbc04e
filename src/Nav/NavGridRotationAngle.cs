/*
 * Lookup tables that turn a CellDirection clockwise by a multiple of 45 degrees. Each static
 * instance fills rotations_, indexed by CellDirection.val_, with the direction that each of the
 * eight neighbour directions becomes, and maps MAIN to itself. For example, R_90 maps UP to RIGHT
 * and LEFT to UP.
 */
using System.Collections.Generic;

namespace Nav {
  /// <summary>
  /// Rotation wrapper for CellDirection.
  /// </summary>
  public class NavGridRotationAngle {
    
    internal float angle_;
    /// <summary>
    /// Pre-sized to CellDirection.SIZE.val_ entries, all set to MAIN, so the constructor can
    /// index-assign. Any slot it does not write stays MAIN, and every val_ it writes must be below
    /// SIZE.val_.
    /// </summary>
    internal readonly List<CellDirection> rotations_ =
      Util.ListUtil.Create<CellDirection>(
        CellDirection.SIZE.val_,
        CellDirection.MAIN);

    /// <summary>
    /// The eight arguments are the results for UP, UP_RIGHT, RIGHT, DOWN_RIGHT, DOWN, DOWN_LEFT,
    /// LEFT and UP_LEFT, in that order. Each table below is the previous one moved on by one step
    /// in this sequence.
    /// </summary>
    private NavGridRotationAngle(float angle,
                            CellDirection up,
                            CellDirection upRight,
                            CellDirection right,
                            CellDirection downRight,
                            CellDirection down,
                            CellDirection downLeft,
                            CellDirection left,
                            CellDirection upLeft) {
      angle_ = angle;
      rotations_[CellDirection.MAIN.val_] = CellDirection.MAIN;
      rotations_[CellDirection.UP.val_] = up;
      rotations_[CellDirection.UP_RIGHT.val_] = upRight;
      rotations_[CellDirection.RIGHT.val_] = right;
      rotations_[CellDirection.DOWN_RIGHT.val_] = downRight;
      rotations_[CellDirection.DOWN.val_] = down;
      rotations_[CellDirection.DOWN_LEFT.val_] = downLeft;
      rotations_[CellDirection.LEFT.val_] = left;
      rotations_[CellDirection.UP_LEFT.val_] = upLeft;
    }
    
    /// <summary>
    /// Each direction becomes its clockwise neighbour, e.g. UP to UP_RIGHT and UP_LEFT back to UP.
    /// </summary>
    internal static readonly NavGridRotationAngle R_45 =
      new NavGridRotationAngle(
        45,
        CellDirection.UP_RIGHT,
        CellDirection.RIGHT,
        CellDirection.DOWN_RIGHT,
        CellDirection.DOWN,
        CellDirection.DOWN_LEFT,
        CellDirection.LEFT,
        CellDirection.UP_LEFT,
        CellDirection.UP
      );
    
    internal static readonly NavGridRotationAngle R_90 =
      new NavGridRotationAngle(
        90,
        CellDirection.RIGHT,
        CellDirection.DOWN_RIGHT,
        CellDirection.DOWN,
        CellDirection.DOWN_LEFT,
        CellDirection.LEFT,
        CellDirection.UP_LEFT,
        CellDirection.UP,
        CellDirection.UP_RIGHT
      );
    
    internal static readonly NavGridRotationAngle R_135 =
      new NavGridRotationAngle(
        135,
        CellDirection.DOWN_RIGHT,
        CellDirection.DOWN,
        CellDirection.DOWN_LEFT,
        CellDirection.LEFT,
        CellDirection.UP_LEFT,
        CellDirection.UP,
        CellDirection.UP_RIGHT,
        CellDirection.RIGHT
      );
    
    /// <summary>
    /// Each direction becomes its opposite, e.g. UP_LEFT to DOWN_RIGHT.
    /// </summary>
    internal static readonly NavGridRotationAngle R_180 =
      new NavGridRotationAngle(
        180,
        CellDirection.DOWN,
        CellDirection.DOWN_LEFT,
        CellDirection.LEFT,
        CellDirection.UP_LEFT,
        CellDirection.UP,
        CellDirection.UP_RIGHT,
        CellDirection.RIGHT,
        CellDirection.DOWN_RIGHT
      );
    
    internal static readonly NavGridRotationAngle R_225 =
      new NavGridRotationAngle(
        225,
        CellDirection.DOWN_LEFT,
        CellDirection.LEFT,
        CellDirection.UP_LEFT,
        CellDirection.UP,
        CellDirection.UP_RIGHT,
        CellDirection.RIGHT,
        CellDirection.DOWN_RIGHT,
        CellDirection.DOWN
      );
    
    internal static readonly NavGridRotationAngle R_270 =
      new NavGridRotationAngle(
        270,
        CellDirection.LEFT,
        CellDirection.UP_LEFT,
        CellDirection.UP,
        CellDirection.UP_RIGHT,
        CellDirection.RIGHT,
        CellDirection.DOWN_RIGHT,
        CellDirection.DOWN,
        CellDirection.DOWN_LEFT
      );
    
    /// <summary>
    /// Equivalent to one step counter-clockwise, e.g. UP to UP_LEFT and RIGHT to UP_RIGHT.
    /// </summary>
    internal static readonly NavGridRotationAngle R_315 =
      new NavGridRotationAngle(
        315,
        CellDirection.UP_LEFT,
        CellDirection.UP,
        CellDirection.UP_RIGHT,
        CellDirection.RIGHT,
        CellDirection.DOWN_RIGHT,
        CellDirection.DOWN,
        CellDirection.DOWN_LEFT,
        CellDirection.LEFT
      );
  }
}
