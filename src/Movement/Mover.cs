/*
 * Moves a 2D point toward a stack of targets in which the last entry is always the active one.
 * Each update turns speed, held at no less than 5% of maximum, into a distance budget for the
 * frame. It spends that budget on the active target: either along the target's own path with eased
 * turning, or by free steering and acceleration. Reached targets are popped and their callback
 * gets true, while cleared or removed targets get false. targets_, ids_ and onReachedCallbacks_
 * are index-aligned and must always change together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Movement {

public class Mover : IReadOnlyMover, Math.IMoveable {
  /// <summary>
  /// The mode decides whether an orientation-overriding target keeps control without rechecking the
  /// entry angle, and each change restarts timeSinceModeChange_, which drives turn easing and
  /// boosting.
  /// </summary>
  private enum MoveMode {
    ORIENTATION_OVERRIDE,
    FREESTYLE,
    UNKNOWN,
  }

  private Vector2 pos_;
  private float spd_, minSpd_, maxSpd_, accel_;
  private float orientation_, rotationSpd_;
  private float timeSinceModeChange_;

  /// <summary>
  /// update always reads the last index, so an entry added by pushTarget becomes active at once.
  /// </summary>
  private List<IMoveTarget> targets_ = new List<IMoveTarget>();
  private List<TargetId> ids_ = new List<TargetId>();
  private List<Action<TargetId /*id*/, bool /*reached*/>> onReachedCallbacks_ =
      new List<Action<TargetId, bool>>();
  private MoveMode mode_ = MoveMode.UNKNOWN;

  private float timeToOrbitOverride_;
  private bool slowUponReachingTarget_;

  #region Construction Methods
  public Mover(Vector2 pos,
               float maxSpd, float accel,
               float rotationSpd,
               bool slowUponReachingTarget = false,
               float timeToOrbitOverride = 0.5f)
      : this(pos, 0, maxSpd, accel, 0, rotationSpd, slowUponReachingTarget, timeToOrbitOverride) {
  }

  public Mover(Vector2 pos, float spd, float maxSpd, float accel,
               float orientation,
               float rotationSpd,
               bool slowUponReachingTarget = false,
               float timeToOrbitOverride = 0.5f) {
    pos_ = pos;
    spd_ = spd;
    // The floor is 5% of max speed, e.g. a max of 10 gives 0.5, so update keeps moving even when
    // spd_ is 0.
    minSpd_ = maxSpd * 0.05f;
    maxSpd_ = maxSpd;
    accel_ = accel;
    orientation_ = orientation;
    rotationSpd_ = rotationSpd;
    timeToOrbitOverride_ = timeToOrbitOverride;
    // The start position is seeded as a static target with a null id and callback, so it is popped
    // without a callback once update finds the mover there.
    targets_.Add(new TargetStatic(pos));
    ids_.Add(null);
    onReachedCallbacks_.Add(null);
    slowUponReachingTarget_ = slowUponReachingTarget;
  }
  #endregion

  public Vector2 getPosition() { return pos_; }
  public void move(Vector2 dist) { pos_ += dist; }
  public void moveTo(Vector2 pos) { pos_ = pos; }

  public float getSpd() { return spd_; }
  public float getMaxSpd() { return maxSpd_; }
  public float getAccel() { return accel_; }

  public float getOrientation() { return orientation_; }
  public Vector2 getDir() { return Math.Vector2Util.Create(orientation_, 1); }
  public float getRotationSpd() { return rotationSpd_; }

  public void setTargetPos(Vector2 pos) { setTarget(new TargetStatic(pos), null); }
  // Clears the targets stack and sets the new target.
  public TargetId setTarget(IMoveTarget target, Action<TargetId, bool> onReached) {
    // Clear existing targets and notify their callbacks that they were not reached.
    Util.ListUtil.ClearAndFree(targets_);
    // The fresh lists are swapped in before the old callbacks run, so a callback that sets or
    // pushes targets works on the new lists and is not notified again.
    var prevIds = ids_;
    var prevOnReachedCallbacks = onReachedCallbacks_;
    ids_ = new List<TargetId>();
    onReachedCallbacks_ = new List<Action<TargetId, bool>>();
    for (int i = 0, n = prevOnReachedCallbacks.Count; i < n; ++i) {
      var cb = prevOnReachedCallbacks[i];
      if (cb != null) {
        cb.Invoke(prevIds[i], false);
      }
    }
    return pushTarget(target, onReached);
  }

  public TargetId appendTarget(IMoveTarget target, Action<TargetId, bool> onReached) {
    var id = new TargetId();
    Util.ListUtil.Unshift(targets_, target);
    Util.ListUtil.Unshift(onReachedCallbacks_, onReached);
    Util.ListUtil.Unshift(ids_, id);
    return id;
  }

  // Adds a target to the end of the movement queue.
  public TargetId pushTarget(IMoveTarget target, Action<TargetId, bool> onReached) {
    var id = new TargetId();
    targets_.Add(target);
    onReachedCallbacks_.Add(onReached);
    ids_.Add(id);
    return id;
  }
  // Removes a specific target from the movement queue.
  public void removeTarget(TargetId id) {
    // Removing an entry other than the last leaves the active target unchanged.
    var index = ids_.IndexOf(id);
    if (index >= 0) {
      targets_.RemoveAt(index);
      ids_.RemoveAt(index);
      var callback = Util.ListUtil.PopAt(onReachedCallbacks_, index);
      if (callback != null) callback(id, false);
    }
  }

  private void setMode(MoveMode newMode) {
    if (mode_ != newMode) {
      timeSinceModeChange_ = 0f;
      mode_ = newMode;
    }
  }

  public void update(float elapsedTime) {
    // With spd_ 0, maxSpd 10 and 0.1 s elapsed, this gives max(0, 0.5) * 0.1 = 0.05 units this
    // frame.
    float moveDist = Math.MathUtil.Max(spd_, minSpd_) * elapsedTime;
    timeSinceModeChange_ += elapsedTime;

    // The move methods return the leftover distance, which is nonzero only after arriving at a
    // target, so one frame can pass through several targets.
    while (moveDist > 0 && targets_.Count > 0) {
      var target = Util.ListUtil.Last(targets_);
      // Once in override mode the target keeps control without the entry-angle check; otherwise
      // the mover's heading must match the target's entry tangent.
      if (target.overridesOrientation(pos_, moveDist) &&
          (mode_ == MoveMode.ORIENTATION_OVERRIDE || suitableEntry(target))) {
        moveDist = moveOrientationOverride(elapsedTime, moveDist, target);
      } else {
        moveDist = moveFreestyle(elapsedTime, moveDist, target);
      }

      if (target.hasReached(pos_)) {
        // Resetting the mode makes the next target start with a fresh entry check and easing time.
        setMode(MoveMode.UNKNOWN);
        var callback = Util.ListUtil.Pop(onReachedCallbacks_);
        var id = Util.ListUtil.Pop(ids_);
        Util.ListUtil.Pop(targets_).free();
        if (callback != null) callback(id, true);
      }
    }
  }

  private float moveOrientationOverride(float elapsedTime, float moveDist, IMoveTarget target) {
    setMode(MoveMode.ORIENTATION_OVERRIDE);
    // Lets the orientation pace towards some behaviour automatically.
    Vector2 targetPos = target.getTargetAtDist(pos_, ref moveDist);
    easeToOrientationOverride(elapsedTime, targetPos);

    pos_ = targetPos;
    spd_ += accel_ * elapsedTime;
    spd_ = Math.MathUtil.ClampCopy(spd_, 0, maxSpd_);
    return moveDist;
  }

  private void easeToOrientationOverride(float elapsedTime, Vector2 targetPos) {
    float rotationDiff = Math.MathUtil.ClampedAngle(
        Math.Vector2Util.GetOrientation(targetPos - pos_) - orientation_);
    // The rotation cap is eased by the time spent in override mode as a fraction of
    // timeToOrbitOverride_, clamped to 0..1; with the default 0.5 s, 0.25 s in gives 0.5.
    float maxRotationStep = Ease.EaseLibrary.easeTo(
        rotationSpd_ * elapsedTime,
        Math.MathUtil.AbsCopy(rotationDiff),
        Ease.EaseLibrary.SMOOTH_START_2,
        Math.MathUtil.Clamp01Copy(timeSinceModeChange_ / timeToOrbitOverride_));
    rotationDiff = Math.MathUtil.ClampCopy(rotationDiff, -maxRotationStep, maxRotationStep);
    orientation_ = Math.MathUtil.PositiveAngle(orientation_ + rotationDiff);
  }

  private float moveFreestyle(float elapsedTime, float moveDist, IMoveTarget target) {
    setMode(MoveMode.FREESTYLE);
    // This is taken before adjustSpdAndOrientationToReachTarget changes spd_.
    bool atMinSpeed = (spd_ <= minSpd_);
    Vector2 targetPos = target.getTargetPosition();
    Vector2 dist = targetPos - pos_;
    float distance = dist.magnitude;

    adjustSpdAndOrientationToReachTarget(elapsedTime, dist, distance);

    // Arrival counts only when the target lies ahead and within this step, e.g. distance 0.3 with
    // moveDist 0.5 snaps to the target and returns 0.2.
    if (distance > 0 && distance < moveDist && Math.Vector2Util.Dot(dist, getDir()) > 0) {
      // Arrived!
      moveDist -= distance;
      pos_ = targetPos;
      setMode(MoveMode.UNKNOWN);
    } else if (atMinSpeed) {
      dist.Normalize();
      pos_ += dist * moveDist;
      moveDist = 0;
    } else {
      // Otherwise it moves along its current heading, so its path curves as orientation turns.
      pos_ += Math.Vector2Util.Create(orientation_, moveDist);
      moveDist = 0;
    }
    return moveDist;
  }

  private void adjustSpdAndOrientationToReachTarget(float elapsedTime, Vector2 dist, float distance) {
    float orientationAdjust = rotationSpd_;
    float targetOrientation = Math.Vector2Util.GetOrientation(dist);
    if (distance == 0) targetOrientation = orientation_;
    float orientationDiff = Math.MathUtil.ClampedAngle(targetOrientation - orientation_);
    // hitTime is the time to reach the target at the current speed, and rotateTime is the time to
    // face it.
    float hitTime = spd_ > 0 ? distance / spd_ : float.MaxValue;
    float rotateTime = Math.MathUtil.AbsCopy(orientationDiff / rotationSpd_);

    if (slowUponReachingTarget_) {
      // Braking distance is v²/(2a), e.g. speed 4 and accel 2 give 4. The mover brakes if turning
      // is slower than arriving or braking would overshoot. It accelerates only when hitTime
      // exceeds rotateTime by more than 20%, and otherwise holds speed.
      float slowDistance = Math.MathUtil.Square(spd_) / accel_ / 2;
      if (rotateTime > hitTime || slowDistance > distance) {
        spd_ -= accel_ * elapsedTime;
      } else if (hitTime > rotateTime * 1.20f) {
        spd_ += accel_ * elapsedTime;
      }
    } else {
      spd_ += accel_ * elapsedTime;
      if (rotateTime > hitTime) {
        // The turn rate grows with time in this mode, e.g. 2 s in freestyle triples it.
        orientationAdjust *= 1 + timeSinceModeChange_;
      }
    }
    spd_ = Math.MathUtil.ClampCopy(spd_, 0, maxSpd_);

    float adjustment = orientationAdjust * elapsedTime;
    orientationDiff = Math.MathUtil.ClampCopy(orientationDiff, -adjustment, adjustment);
    orientation_ = Math.MathUtil.PositiveAngle(orientation_ + orientationDiff);
  }

  private bool suitableEntry(IMoveTarget target) {
    return Math.MathUtil.AbsCopy(
        Math.MathUtil.ClampedAngle(Math.Vector2Util.GetOrientation(target.getEntryTangent()) - orientation_)) <
        target.getEntryTolerance();
  }
}

}  // namespace Movement
