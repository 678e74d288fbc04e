/*
 * Something that can be hit and targeted: a collision shape on a team, with status-effect flags, that tells its
 * listeners when it dies. Targeters search the ones in CombatEngine's hittableObjs_.
 */
using System;

using Collision;

namespace Combat {
  public class HittableObject : CollidableObject<HittableObject>, ITargetable {
    private Team team_;
    private bool dead_;
    private uint statEffects_;
    private Action<ITargetable, bool> deathListeners_;

    public HittableObject(Team team, CollisionShape shape) : base(shape) {
      team_ = team;
    }

    public Team getTeam() {
      return team_;
    }

    public bool isDead() {
      return dead_;
    }

    /// <summary>
    /// Dies once and tells the death listeners; triggered tells them whether the death was caused by a hit.
    /// </summary>
    public void kill(bool triggered) {
      if (dead_) return;
      dead_ = true;
      deathListeners_?.Invoke(this, triggered);
    }

    public void setStatEffects(uint effectFlags) {
      statEffects_ = effectFlags;
    }

    /// <summary>
    /// Whether any of the given status effect flags is on this object.
    /// </summary>
    public bool hasStatEffects(uint effectFlags) {
      return (statEffects_ & effectFlags) != 0;
    }

    public bool equals(ITrackable o) {
      return o == this;
    }

    public void addDeathListener(Action<ITargetable, bool> callback) {
      deathListeners_ += callback;
    }

    public void removeDeathListener(Action<ITargetable, bool> callback) {
      deathListeners_ -= callback;
    }
  }
}
