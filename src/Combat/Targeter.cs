/*
 * Chooses a hittable target from a collision area and reports where to aim. Each concrete targeter
 * keeps its area in step with pos_ and can scale that area by the RNG stat. On updateTarget it
 * keeps a target that is still valid, or else queries the engine's hittable objects for a new one.
 * A death listener is held only on the current target and is dropped whenever the target is
 * replaced or the targeter is freed. TargeterDistributed also shares a static reservation list
 * across instances, so one targeter skips targets that another picked within RESERVE_TIME.
 */
using System.Collections.Generic;

using Ext = UnityEngine;

using Collision;
using Math;
using Util;

namespace Combat {
  public abstract class Targeter : IMoveable, ITracker, IFreeable, System.ICloneable {
    protected Ext::Vector2 pos_;
    public abstract ITracker getTracker();
    public abstract Ext::Vector2 getTargetPos();
    public abstract bool isTracking(ITrackable tgt);
    public abstract bool isTrackingSame(ITracker o);
    public abstract void updateTarget(IStat stats);
    public abstract bool hasValidTarget();

    public Targeter() { }

    /// <summary>
    /// The base move only shifts pos_; subclasses override it to move their area along as well.
    /// </summary>
    public virtual void move(Ext::Vector2 dist) {
      pos_ += dist;
    }

    public virtual void moveTo(Ext::Vector2 pos) {
      pos_ = pos;
    }

    public Ext::Vector2 getPosition() {
      return pos_;
    }

    public abstract object Clone();

    public abstract void free();
  }

  /// <summary>
  /// Takes the first living object on a targeted team that collides with the area, and aims at the
  /// area's centre instead of at that object.
  /// </summary>
  public class TargeterArea : Targeter {
    private CollisionShape area_;
    private CombatEngine combatEngRef_;
    private bool scale_;
    private uint targetedTeams_;
    private HittableObject target_;

    public TargeterArea(CombatEngine combatEngRef, CollisionShape area, uint targetedTeams, bool scale) {
      this.combatEngRef_ = combatEngRef;
      this.area_ = area.Clone() as CollisionShape;
      this.targetedTeams_ = targetedTeams;
      pos_ = area.getPosition();
      this.scale_ = scale;
    }

    public override void move(Ext::Vector2 dist) {
      pos_ += dist;
      area_.move(dist);
    }

    public override void moveTo(Ext::Vector2 pos) {
      pos_ = pos;
      area_.moveTo(pos);
    }

    public override void updateTarget(IStat stats) {
      // RNG is read with base 1, so it acts as a scale factor: mod 0.5 and mul 2 scale the area by
      // 3.
      if (scale_) {
        float baseRng = stats.getValue(StatType.RNG);
        area_.setScaleUniform(baseRng);
      }
      if (!hasValidTarget()) {
        // The listener on the old target is removed before target_ is cleared, so that object's
        // death can no longer reach this targeter.
        if (target_ != null) {
          target_.removeDeathListener(onTargetDeath);
          target_ = null;
        }
        // evalTarget returns false once it stores a target and true for every object it passes
        // over; that is the value onCondCollisions receives.
        combatEngRef_.hittableObjs_.onCondCollisions(area_, evalTarget);
        if (target_ != null) {
          target_.addDeathListener(onTargetDeath);
        }
      }
    }

    /// <summary>
    /// Dead objects are passed over first. A living object needs a team bit in targetedTeams_, and
    /// collidesWithShape must confirm that it overlaps the area.
    /// </summary>
    private bool evalTarget(HittableObject target) {
      if (target.isDead()) return true;
      if ((target.getTeam().flag_ & targetedTeams_) > 0) {
        Ext::Vector2 tgtPos = target.getPosition();
        if (target.collidesWithShape(area_)) {
          target_ = target;
          return false;
        }
      }
      return true;
    }

    private void onTargetDeath(ITargetable obj, bool triggered) {
      target_ = null;
    }

    public override bool hasValidTarget() {
      // A target stays valid only while it still overlaps the area.
      return target_ != null && target_.collidesWithShape(area_);
    }

    public override ITracker getTracker() {
      return new StaticTarget(area_.getPosition());
    }

    public override Ext::Vector2 getTargetPos() {
      return area_.getPosition();
    }

    public override bool isTracking(ITrackable tgt) {
      return false;
    }

    public override bool isTrackingSame(ITracker o) {
      return false;
    }

    /// <summary>
    /// The clone registers its own listener on the shared target, so each instance clears its
    /// target_ on its own.
    /// </summary>
    public override object Clone() {
      TargeterArea retVal = new TargeterArea(combatEngRef_, area_, targetedTeams_, scale_);
      retVal.target_ = this.target_;
      if (retVal.target_ != null) {
        retVal.target_.addDeathListener(retVal.onTargetDeath);
      }
      return retVal;
    }

    public override void free() {
      if (target_ != null) {
        target_.removeDeathListener(onTargetDeath);
      }
    }
  }

  /// <summary>
  /// Picks the nearest living object on a targeted team within the area, measured from pos_. It
  /// keeps that target until it dies or leaves the area.
  /// </summary>
  public class TargeterBasic : Targeter {
    private float currTgtDist_;
    private CollisionShape area_;
    private CombatEngine combatEngRef_;
    private bool scale_;
    private uint targetedTeams_;
    private HittableObject target_;

    public TargeterBasic(CombatEngine combatEngRef, Ext::Vector2 pos, float range, uint targetedTeams, bool scale) {
      this.combatEngRef_ = combatEngRef;
      this.pos_ = pos;
      this.scale_ = scale;
      // Builds a circular area of the given range, centred on pos.
      this.area_ = new CollisionCircle(pos, range);
      this.targetedTeams_ = targetedTeams;
    }

    public TargeterBasic(CombatEngine combatEngRef, CollisionShape area, uint targetedTeams, bool scale) {
      this.combatEngRef_ = combatEngRef;
      this.scale_ = scale;
      this.area_ = area.Clone() as CollisionShape;
      pos_ = area_.getPosition();
      this.targetedTeams_ = targetedTeams;
    }

    public override void move(Ext::Vector2 dist) {
      this.pos_ += dist;
      area_.move(dist);
    }

    public override void moveTo(Ext::Vector2 pos) {
      this.pos_ = pos;
      area_.moveTo(pos);
    }

    /// <summary>
    /// Returns a tracker that follows the current target, or a fixed point at pos_ when there is no
    /// target.
    /// </summary>
    public override ITracker getTracker() {
      ITracker retVal;
      if (target_ != null) {
        retVal = new HittableTarget(target_);
      }
      else {
        retVal = new StaticTarget(pos_);
      }
      return retVal;
    }

    public override Ext::Vector2 getTargetPos() {
      if (target_ != null) {
        return target_.getPosition();
      }
      else {
        return pos_;
      }
    }

    public override bool isTracking(ITrackable tgt) {
      return target_ != null && target_ == tgt;
    }

    /// <summary>
    /// True when the other tracker follows the same object this one has chosen; false while no
    /// target is held.
    /// </summary>
    public override bool isTrackingSame(ITracker o) {
      return target_ != null && o.isTracking(target_);
    }

    public override void updateTarget(IStat stats) {
      if (scale_) {
        float baseRng = stats.getValue(StatType.RNG);
        area_.setScaleUniform(baseRng);
      }
      if (!hasValidTarget()) {
        if (target_ != null) {
          target_.removeDeathListener(onTargetDeath);
          target_ = null;
        }
        combatEngRef_.hittableObjs_.onCollisions(area_, evalTarget);
        // The listener is attached only after the scan, because evalTarget may replace target_
        // several times before the nearest object is settled.
        if (target_ != null) {
          target_.addDeathListener(onTargetDeath);
        }
      }
    }

    private void evalTarget(HittableObject target) {
      if (target.isDead()) return;
      if ((target.getTeam().flag_ & targetedTeams_) > 0) {
        Ext::Vector2 tgtPos = target.getPosition();
        // target_ is null at the start of each scan, so the first match sets currTgtDist_. Squared
        // distance keeps the ordering without a square root: candidates 3 and 2 away give 9 and 4,
        // and the second one wins.
        if (target_ == null) {
          target_ = target;
          currTgtDist_ = Vector2Util.DistSqrd(pos_, tgtPos);
        }
        else {
          float dist = Vector2Util.DistSqrd(pos_, tgtPos);
          if (dist < currTgtDist_) {
            target_ = target;
            currTgtDist_ = dist;
          }
        }
      }
    }

    private void onTargetDeath(ITargetable hitObj, bool triggered) {
      target_ = null;
    }

    public override bool hasValidTarget() {
      // Leaving the area or dying ends the target, and either one makes the next updateTarget
      // search again.
      return target_ != null && target_.collidesWithShape(area_) && !target_.isDead();
    }

    public override object Clone() {
      TargeterBasic retVal = new TargeterBasic(combatEngRef_, area_, targetedTeams_, scale_);
      retVal.target_ = this.target_;
      if (retVal.target_ != null) {
        retVal.target_.addDeathListener(retVal.onTargetDeath);
      }
      retVal.currTgtDist_ = this.currTgtDist_;
      return retVal;
    }

    public override void free() {
      if (target_ != null) {
        // Removing the listener means a later death of the target no longer calls into this freed
        // targeter.
        target_.removeDeathListener(onTargetDeath);
        target_ = null;
      }
    }
  }

  /// <summary>
  /// Works like TargeterBasic, but skips targets that any instance reserved within RESERVE_TIME.
  /// After UPDATES_TO_LOOK_FOR_NEW_TARGET updates on the same target it searches again, so several
  /// targeters tend to spread over different targets.
  /// </summary>
  public class TargeterDistributed : Targeter {
    private class ReservedTargetInfo {
      public HittableObject target_;
      public float timeSinceLastReserved_;

      public ReservedTargetInfo(HittableObject target) {
        this.target_ = target;
        this.timeSinceLastReserved_ = 0.0f;
      }
    }

    private static readonly float RESERVE_TIME = 1.0f;
    private static readonly int UPDATES_TO_LOOK_FOR_NEW_TARGET = 150;

    /// <summary>
    /// Shared by all instances. It holds at most one entry per target, since only Reserve adds
    /// entries and Reserve refreshes an existing entry instead of adding a second one.
    /// </summary>
    private static List<ReservedTargetInfo> ReservedTargets_ = new List<ReservedTargetInfo>();

    /// <summary>
    /// Reservations expire only here; apart from this, only Unreserve and ClearDistribution remove
    /// entries.
    /// </summary>
    internal static void UpdateDistribution(float elapsedTime) {
      // i advances only when nothing was removed, because swap-removal moves the last entry into
      // slot i and that entry must still be aged. Ages 0.9 and 0.2 with elapsed 0.2: the first
      // reaches 1.1 and is removed, and the second moves to slot 0 and becomes 0.4.
      for (int i = 0, len = ReservedTargets_.Count; i < len;) {
        ReservedTargetInfo reserve = ReservedTargets_[i];
        reserve.timeSinceLastReserved_ += elapsedTime;
        if (reserve.timeSinceLastReserved_ >= RESERVE_TIME) {
          ListUtil.RemoveAtWithLastSwap(ReservedTargets_, i);
          len--;
          continue;
        }
        ++i;
      }
    }

    internal static void ClearDistribution() {
      ReservedTargets_.Clear();
    }

    private static float GetTimeSinceLastReserve(HittableObject target) {
      foreach (ReservedTargetInfo info in ReservedTargets_)
      {
        if (target == info.target_) {
          return info.timeSinceLastReserved_;
        }
      }
      // Unreserved targets report float.MaxValue, so they rank above any reserved one and tie with
      // each other.
      return float.MaxValue;
    }

    private static bool IsReserved(HittableObject target) {
      foreach (ReservedTargetInfo info in ReservedTargets_)
      {
        if (target == info.target_) {
          return true;
        }
      }
      return false;
    }

    private static void Reserve(HittableObject target) {
      bool notFound = true;
      foreach (ReservedTargetInfo info in ReservedTargets_)
      {
        if (target == info.target_) { //Reestablish time if already exists
          info.timeSinceLastReserved_ = 0.0f;
          notFound = false;
          break;
        }
      }
      if (notFound) { //Else insert new
        ReservedTargets_.Add(new ReservedTargetInfo(target));
      }
    }

    private static void Unreserve(HittableObject target) {
      for (int i = 0, len = ReservedTargets_.Count; i < len; ++i) {
        ReservedTargetInfo info = ReservedTargets_[i];
        if (target == info.target_) {
          ListUtil.RemoveAtWithLastSwap(ReservedTargets_, i);
          return;
        }
      }
    }

    private int updatesOnSameTarget_;
    private float currTgtDist_;
    private float currTgtTimeSinceLastReserve_;
    private CollisionShape area_;
    private CombatEngine combatEngRef_;
    private bool scale_;
    private uint targetedTeams_;
    private HittableObject target_;

    public TargeterDistributed(CombatEngine combatEngRef, Ext::Vector2 pos, float range, uint targetedTeams, bool scale) {
      this.combatEngRef_ = combatEngRef;
      this.pos_ = pos;
      scale_ = scale;
      this.area_ = new CollisionCircle(pos, range);
      this.targetedTeams_ = targetedTeams;
    }

    public TargeterDistributed(CombatEngine combatEngRef, CollisionShape area, uint targetedTeams, bool scale) {
      this.combatEngRef_ = combatEngRef;
      scale_ = scale;
      this.area_ = area.Clone() as CollisionShape;
      pos_ = area_.getPosition();
      this.targetedTeams_ = targetedTeams;
      updatesOnSameTarget_ = 0;
    }

    public override void move(Ext::Vector2 dist) {
      this.pos_ += dist;
      area_.move(dist);
    }

    public override void moveTo(Ext::Vector2 pos) {
      this.pos_ = pos;
      area_.moveTo(pos);
    }

    public override ITracker getTracker() {
      ITracker retVal;
      if (target_ != null) {
        retVal = new HittableTarget(target_);
      }
      else {
        retVal = new StaticTarget(pos_);
      }
      return retVal;
    }

    public override Ext::Vector2 getTargetPos() {
      if (target_ != null) {
        return target_.getPosition();
      }
      else {
        return pos_;
      }
    }

    public override bool isTracking(ITrackable tgt) {
      return target_ != null && target_ == tgt;
    }

    public override bool isTrackingSame(ITracker o) {
      return target_ != null && o.isTracking(target_);
    }

    public override void updateTarget(IStat stats) {
      if (scale_) {
        float baseRng = stats.getValue(StatType.RNG);
        area_.setScaleUniform(baseRng);
      }
      if (!hasValidTarget()) {
        if (target_ != null) {
          target_.removeDeathListener(onTargetDeath);
          target_ = null;
        }
        combatEngRef_.hittableObjs_.onCollisions(area_, evalTarget);
        if (target_ != null) {
          updatesOnSameTarget_ = 0;
          target_.addDeathListener(onTargetDeath);
          Reserve(target_);
        }
      }
      else {
        // A target that is still valid is kept for a fixed number of updates, then released for a
        // rescan.
        updatesOnSameTarget_++;
        if (updatesOnSameTarget_ >= UPDATES_TO_LOOK_FOR_NEW_TARGET) {
          // The current target's own entry is refreshed only when a different target is picked.
          // The current target can therefore be chosen again only after UpdateDistribution has
          // removed its entry; otherwise another target, or none, is taken.
          HittableObject lastTarget = target_;
          target_.removeDeathListener(onTargetDeath);
          target_ = null;

          combatEngRef_.hittableObjs_.onCollisions(area_, evalTarget);
          if (target_ != null) {
            target_.addDeathListener(onTargetDeath);
            if (target_ != lastTarget) {
              Reserve(target_);
            }
          }
          updatesOnSameTarget_ = 0;
        }
      }
    }

    private void evalTarget(HittableObject target) {
      if (target.isDead()) return;
      if ((target.getTeam().flag_ & targetedTeams_) > 0) {
        float timeReserved = GetTimeSinceLastReserve(target);
        // Any target reserved less than RESERVE_TIME ago is skipped, whether this targeter or
        // another one made the reservation.
        if (timeReserved < TargeterDistributed.RESERVE_TIME) {
          return;
        }
        Ext::Vector2 tgtPos = target.getPosition();
        if (target_ == null) {
          target_ = target;
          currTgtDist_ = Vector2Util.DistSqrd(pos_, tgtPos);
          currTgtTimeSinceLastReserve_ = timeReserved;
        }
        else {
          float dist = Vector2Util.DistSqrd(pos_, tgtPos);
          // The longer time since last reservation wins, and on equal times the nearer candidate
          // wins.
          if (timeReserved > currTgtTimeSinceLastReserve_ ||
              (timeReserved == currTgtTimeSinceLastReserve_ && dist < currTgtDist_)) {
            target_ = target;
            currTgtDist_ = dist;
            currTgtTimeSinceLastReserve_ = timeReserved;
          }
        }
      }
    }

    private void onTargetDeath(ITargetable hitObj, bool triggered) {
      // Drops the dead target's reservation so that the shared list no longer holds it.
      Unreserve(target_);
      target_ = null;
    }

    public override bool hasValidTarget() {
      return target_ != null && target_.collidesWithShape(area_) && !target_.isDead();
    }

    public override object Clone() {
      // The clone restarts its update count at zero and makes no new reservation.
      TargeterDistributed retVal = new TargeterDistributed(combatEngRef_, area_, targetedTeams_, scale_);
      retVal.target_ = this.target_;
      if (retVal.target_ != null) {
        retVal.target_.addDeathListener(retVal.onTargetDeath);
      }
      retVal.currTgtDist_ = this.currTgtDist_;
      return retVal;
    }

    public override void free() {
      if (target_ != null) {
        target_.removeDeathListener(onTargetDeath);
        target_ = null;
      }
    }
  }

  /// <summary>
  /// Searches for the nearest target like TargeterBasic, but never picks whatever ignoredTarget_ is
  /// tracking. It queries the engine through CombatEngine.Instance_ instead of a stored reference.
  /// </summary>
  public class TargeterExclude : Targeter {
    private float currTgtDist_;
    private CollisionShape area_;
    private bool scale_;
    private uint targetedTeams_;
    private HittableObject target_;
    private ITracker ignoredTarget_;

    public TargeterExclude(Ext::Vector2 pos, float range, uint targetedTeams, bool scale, ITracker ignoredTarget) {
      this.pos_ = pos;
      this.scale_ = scale;
      this.area_ = new CollisionCircle(pos, range);
      this.targetedTeams_ = targetedTeams;
      // Stores a tracker obtained from the given one through getTracker, not the argument itself;
      // free releases this stored tracker.
      this.ignoredTarget_ = ignoredTarget.getTracker();
    }

    private TargeterExclude(TargeterExclude o) {
      pos_ = o.pos_;
      area_ = o.area_.Clone() as CollisionShape;
      target_ = o.target_;
      targetedTeams_ = o.targetedTeams_;
      if (target_ != null) {
        target_.addDeathListener(onTargetDeath);
      }
      currTgtDist_ = o.currTgtDist_;
      this.scale_ = o.scale_;
      ignoredTarget_ = o.ignoredTarget_.getTracker();
    }

    public override void move(Ext::Vector2 dist) {
      this.pos_ += dist;
      area_.move(dist);
    }

    public override void moveTo(Ext::Vector2 pos) {
      this.pos_ = pos;
      area_.moveTo(pos);
    }

    public override ITracker getTracker() {
      ITracker retVal;
      if (target_ != null) {
        retVal = new HittableTarget(target_);
      }
      else {
        retVal = new StaticTarget(pos_);
      }
      return retVal;
    }

    public override Ext::Vector2 getTargetPos() {
      if (target_ != null) {
        return target_.getPosition();
      }
      else {
        return pos_;
      }
    }

    public override bool isTracking(ITrackable tgt) {
      return target_ != null && target_ == tgt;
    }

    public override bool isTrackingSame(ITracker o) {
      return target_ != null && o.isTracking(target_);
    }

    public override void updateTarget(IStat stats) {
      if (scale_) {
        float baseRng = stats.getValue(StatType.RNG);
        area_.setScaleUniform(baseRng);
      }
      if (!hasValidTarget()) {
        if (target_ != null) {
          target_.removeDeathListener(onTargetDeath);
          target_ = null;
        }
        CombatEngine.Instance_.hittableObjs_.onCollisions(area_, evalTarget);
        if (target_ != null) {
          target_.addDeathListener(onTargetDeath);
        }
      }
    }

    private void evalTarget(HittableObject target) {
      // Dead objects and the object the ignored tracker follows are skipped before the team test.
      if (target.isDead() || ignoredTarget_.isTracking(target)) return;
      if ((target.getTeam().flag_ & targetedTeams_) > 0) {
        Ext::Vector2 tgtPos = target.getPosition();
        if (target_ == null) {
          target_ = target;
          currTgtDist_ = Vector2Util.DistSqrd(pos_, tgtPos);
        }
        else {
          float dist = Vector2Util.DistSqrd(pos_, tgtPos);
          if (dist < currTgtDist_) {
            target_ = target;
            currTgtDist_ = dist;
          }
        }
      }
    }

    private void onTargetDeath(ITargetable hitObj, bool triggered) {
      target_ = null;
    }

    public override bool hasValidTarget() {
      return target_ != null && target_.collidesWithShape(area_) && !target_.isDead();
    }

    public override object Clone() {
      return new TargeterExclude(this);
    }

    public override void free() {
      if (target_ != null) {
        target_.removeDeathListener(onTargetDeath);
        target_ = null;
      }
      // Also frees the tracker obtained in the constructor, which this targeter owns.
      ignoredTarget_.free();
    }
  }
}
