using UnityEngine;
using Util;

namespace Movement {

// Defines a static (cannot move) target in the Mover.
class TargetStatic : IMoveTarget, IFreeable {
  private Vector2 pos_;
  public TargetStatic(Vector2 targetPos) {
    pos_ = targetPos;
  }

  public bool hasReached(Vector2 pos) {
    return pos == pos_;
  }

  public bool overridesOrientation(Vector2 currPos, float moveDist) {
    // There is no conflicts between orientation and the target.
    return false;
  }
  public Vector2 getTargetAtDist(Vector2 currPos, ref float moveDist) {
    Vector2 dir = pos_ - currPos;
    if (dir.sqrMagnitude < Math.MathUtil.Square(moveDist)) {
      return pos_;
    }
    dir.Normalize();
    return currPos + dir * moveDist;
  }
    
  public Vector2 getTargetPosition() {
    return pos_;
  }

  public Vector2 getEntryTangent() { return Math.Vector2Util.UNIT_X; }
  // Allow any entry angle -> tangent wants to move to tangent direction at all times, which
  // doesn't apply to a static target.
  public float getEntryTolerance() { return 360; }

  public void free() {}
}

}  // namespace Movement
