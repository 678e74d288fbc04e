/*
 * A joint chain for cyclic coordinate descent, in which each joint stores a length and an angle
 * relative to its parent, and child_ links to the next joint. updateToTarget recurses to the tip
 * first and then, while unwinding, turns each joint toward the target within its allowed range, so
 * joints near the tip move before those near the root. addPointsTo walks the same chain to list
 * each joint's end position.
 */
namespace Ik {
  using System.Collections.Generic;
  using Math;
  using Util;
  using UnityEngine;
  using static Math.MathUtil;
  using static Math.Vector2Util;

  public class CcdJoint {
    private float length_;
    private Range constraints_;
    private float currAngle_;
    private CcdJoint child_;

    public CcdJoint(float length, Range angleConstraints) {
      length_ = length;
      constraints_ = angleConstraints;
      currAngle_ = angleConstraints.getValue(0.5f);
    }

    /// <summary>
    /// Appends at the end of the chain by recursing through child_ and returns the newly created
    /// joint.
    /// </summary>
    public CcdJoint addJoint(float length, Range angleConstraints) {
      if (child_ == null) {
        child_ = new CcdJoint(length, angleConstraints);
        return child_;
      } else {
        return child_.addJoint(length, angleConstraints);
      }
    }

    public void setLength(float length) {
      length_ = length;
    }

    public void setConstraints(Range angleConstraints) {
      constraints_ = angleConstraints;
    }

    public Vector2 getEndPos(Vector2 startPos, float parentAngle) {
      return startPos + Create(parentAngle + currAngle_, length_);
    }

    /// <summary>
    /// Returns the tip position after this pass. The child is updated first, starting from this
    /// joint's end. This joint then turns, and because the whole sub-chain turns with it, the tip
    /// is simply rotated by the same angle around startPos.
    /// </summary>
    public Vector2 updateToTarget(Vector2 startPos, float parentAngle, Vector2 target, float ratio = 1, float reachedThresholdSqrd = 0.00001f) {
      Vector2 endPos = getEndPos(startPos, parentAngle);
      if (child_ != null) {
        endPos = child_.updateToTarget(endPos, MathUtil.ClampedAngle(parentAngle + currAngle_), target, ratio);
      }

      if (Vector2Util.DistSqrd(endPos, target) > reachedThresholdSqrd) {
        endPos = getCloseTo(startPos, endPos, parentAngle, target, ratio);
      }
      return endPos;
    }

    private Vector2 getCloseTo(Vector2 startPos, Vector2 endPos, float parentAngle, Vector2 target, float ratio) {
      Vector2 dir = endPos - startPos;
      Vector2 targetDir = target - startPos;

      // Normalize dir.
      float distToEnd = dir.magnitude;
      // The zero-length guard avoids dividing by zero; dir is only used for its orientation.
      if (distToEnd != 0) {
        dir /= distToEnd;
      }

      // Find rotation amount.
      float currOrientation = Vector2Util.GetOrientation(dir);
      float angleDiff = MathUtil.ClampedAngle(Vector2Util.GetOrientation(targetDir) - currOrientation);
      float angleTarget = MathUtil.ClampedAngle(currAngle_ + angleDiff);
      // Example: with currAngle_ 10 and angleDiff 40, a range that clamps 50 to 30 and ratio 0.25
      // give (30 - 10) * 0.25 = 5, so the joint turns by 5.
      float restrainedAngle = MathUtil.ClampedAngle(constraints_.clamp(angleTarget) - currAngle_) * ratio;
      currAngle_ += restrainedAngle;

      // Move the end pos by rotating around start pos.
      return startPos + Vector2Util.RotateCopy(endPos - startPos, restrainedAngle);
    }

    public void addPointsTo(List<Vector2> container, Vector2 startPos, float parentAngle) {
      Vector2 currPos = getEndPos(startPos, parentAngle);
      container.Add(currPos);
      if (child_ != null) {
        child_.addPointsTo(container, currPos, parentAngle + currAngle_);
      }
    }
  }
}
