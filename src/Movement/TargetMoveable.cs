using System;
using UnityEngine;

namespace Movement {

// Defines a moveable target in the mover.
class TargetMoveable : IMoveTarget, Util.IFreeable {
  private Vector2 lastPos_;
  private Math.IMoveable target_;
  private float distTolerance_;  // Squared for efficiency

  public static TargetMoveable Create<T>(T target, float distTolerance)
      where T : Math.IMoveable, Util.IKillable<T> {
    TargetMoveable res = new TargetMoveable(target, distTolerance);
    target.addDeathListener(
        (T tgt, bool triggered) => {
          res.target_ = null;
          res.lastPos_ = tgt.getPosition();
        });
    return res;
  }

  private TargetMoveable(Math.IMoveable target, float distTolerance) {
    target_ = target;
    distTolerance_ = Math.MathUtil.Square(distTolerance);
  }

  public bool hasReached(Vector2 pos) {
    return Math.Vector2Util.DistSqrd(pos, getTargetPosition()) < distTolerance_;
  }
  public bool overridesOrientation(Vector2 currPos, float moveDist) {
    return false;
  }
  public Vector2 getTargetAtDist(Vector2 currPos, ref float moveDist) {
    Vector2 dir = getTargetPosition() - currPos;
    if (dir.sqrMagnitude < Math.MathUtil.Square(moveDist)) {
      return getTargetPosition();
    }
    dir.Normalize();
    return currPos + dir * moveDist;
  }

  public Vector2 getTargetPosition() {
    if (target_ != null) {
      return target_.getPosition();
    }
    return lastPos_;
  }

  public Vector2 getEntryTangent() { return Math.Vector2Util.UNIT_X; }
  // Allow any entry angle -> tangent wants to move to tangent direction at all times, which
  // doesn't apply to a moving target.
  public float getEntryTolerance() { return 360; }

  public void free() {}
}

}  // namespace Movement
