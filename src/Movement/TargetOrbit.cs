/*
 * Follows an orbit without end: hasReached is never true, so the mover keeps it active until it is
 * removed or replaced. targetT_ is the position along the orbit. It is picked by the area from the
 * incoming position and picked again when the mover drifts beyond 1.5 step lengths.
 */
using UnityEngine;

namespace Movement {

// Defines a "rotating" target in the mover that you will orbit around.
public class TargetOrbit : IMoveTarget, Util.IFreeable {
  private float targetT_;
  private IOrbitTarget area_;

  public TargetOrbit(IOrbitTarget orbit, Vector2 incomingPos) {
    area_ = orbit;
    targetT_ = orbit.getSuitableEntryT(incomingPos, 15);
  }

  public bool hasReached(Vector2 pos) {
    // There is no destination.
    return false;
  }
  public bool overridesOrientation(Vector2 currPos, float moveDist) {
    Vector2 dist = area_.getOrbitPosition(targetT_) - currPos;
    float distance = dist.magnitude;
    if (distance > moveDist * 1.5f) {
      targetT_ = area_.getSuitableEntryT(currPos, 15);
      dist = getTargetPosition() - currPos;
      distance = dist.magnitude;
    }
    return distance < moveDist * 1.5f;
  }
  public Vector2 getTargetAtDist(Vector2 currPos, ref float moveDist) {
    Vector2 dist = getTargetPosition() - currPos;
    float distance = dist.magnitude;
    if (distance > moveDist) {
      dist.Normalize();
      Vector2 targetPos = currPos + dist * moveDist;
      moveDist = 0;
      return targetPos;
    }

    moveDist -= distance;
    float approxLength = area_.getOrbitRef().getApproxLength();
    // The leftover distance advances targetT_ in orbit-length units, e.g. 2 units on an orbit of
    // length 40 adds 0.05.
    targetT_ += moveDist / approxLength;
    moveDist = 0;
    return area_.getOrbitPosition(targetT_);
  }
    
  public Vector2 getTargetPosition() {
    return area_.getOrbitPosition(targetT_);
  }

  public Vector2 getEntryTangent() {
    return area_.getOrbitTangent(targetT_);
  }
  public float getEntryTolerance() {
    return 45;
  }

  public void free() {}
}

}  // namespace Movement
