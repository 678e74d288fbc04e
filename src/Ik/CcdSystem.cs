/*
 * Anchors a CCD joint chain at a movable, rotatable base: joint_ is the chain's first joint, and
 * joints_ lists every joint in chain order. updateToTarget runs repeated quarter-strength passes
 * from the base position and orientation until the tip is close enough to the target. getPoints
 * returns the base followed by each joint's end.
 */
namespace Ik {
  using System.Collections.Generic;
  using Math;

  public class CcdSystem : IMoveable, IRotatable {
    private UnityEngine.Vector2 pos_;
    private float orientation_;
    private CcdJoint joint_;
    /// <summary>
    /// Squared distance at which the tip counts as having reached the target.
    /// </summary>
    private float thresholdSqrd_;

    private List<CcdJoint> joints_ = new List<CcdJoint>();

    public CcdSystem(UnityEngine.Vector2 pos, float startDir, float reachedThresholdSqrd = 0.00001f) {
      pos_ = pos;
      orientation_ = startDir;
      thresholdSqrd_ = reachedThresholdSqrd;
    }

    public void move(UnityEngine.Vector2 dist) {
      pos_ += dist;
    }

    public void moveTo(UnityEngine.Vector2 pos) {
      pos_ = pos;
    }

    public UnityEngine.Vector2 getPosition() {
      return pos_;
    }

    public void setOrientation(float angleDeg) {
      orientation_ = angleDeg;
    }

    public float getOrientation() {
      return orientation_;
    }

    public IReadOnlyList<CcdJoint> getJoints() {
      return joints_;
    }

    public void addJoint(float length, Range angleConstraints) {
      if (joint_ == null) {
        joint_ = new CcdJoint(length, angleConstraints);
        joints_.Add(joint_);
      } else {
        joints_.Add(joint_.addJoint(length, angleConstraints));
      }
    }

    /// <summary>
    /// Needs at least one addJoint call first, since joint_ is used without a null check. Each pass
    /// uses ratio 0.25, so a joint covers a quarter of its allowed turn per pass, and at most
    /// iterations passes run.
    /// </summary>
    public void updateToTarget(UnityEngine.Vector2 target, int iterations = 10) {
      for (int i = 0; i < iterations; ++i) {
        if (Vector2Util.DistSqrd(joint_.updateToTarget(pos_, orientation_, target, 0.25f), target) < thresholdSqrd_) {
          break;
        }
      }
    }

    public List<UnityEngine.Vector2> getPoints() {
      List<UnityEngine.Vector2> points = new List<UnityEngine.Vector2>();
      addPointsTo(points);
      return points;
    }
    
    public void addPointsTo(List<UnityEngine.Vector2> container) {
      container.Add(pos_);
      joint_.addPointsTo(container, pos_, orientation_);
    }
  }
}
