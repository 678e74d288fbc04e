/*
 * Represents a collidable stat holder with a team, its own list of modifiers and a computed
 * StatSnapshot. Each update rebuilds the snapshot from its own modifiers, after which the manager
 * adds outside alterations, and getValue reads the result. Objects are also linked into a circular
 * list through sPrev_ and sNext_, in which a lone node points to itself.
 */
using System;
using System.Collections.Generic;

using Collision;
using Util;

namespace Combat {
  public class StatObject : CollidableObject<StatObject>, IStat, ICloneable {
    internal StatObject sPrev_;
    internal StatObject sNext_;
    internal Team team_;
    internal StatSnapshot stats_;

    /// <summary>
    /// Unlinks the node and points it at itself, so calling this again on a detached node changes
    /// nothing.
    /// </summary>
    internal void removeFromList() {
      sPrev_.sNext_ = sNext_;
      sNext_.sPrev_ = sPrev_;
      sPrev_ = this;
      sNext_ = this;
    }

    internal void addAfter(StatObject o) {
      o.sNext_ = sNext_;
      o.sPrev_ = this;
      sNext_.sPrev_ = o;
      sNext_ = o;
    }

    /// <summary>
    /// Inserts o just before this node, which on the list sentinel means appending at the tail.
    /// With sentinel S alone, adding A leaves S and A pointing at each other in both directions.
    /// </summary>
    internal void addBefore(StatObject o) {
      o.sNext_ = this;
      o.sPrev_ = sPrev_;
      sPrev_.sNext_ = o;
      sPrev_ = o;
    }

    internal List<StatAlteration> mods_ = new List<StatAlteration>();

    public StatObject(Team team, CollisionShape shape) : base(shape) {
      team_ = team;
      sPrev_ = this;
      sNext_ = this;
      stats_ = new StatSnapshot();
    }

    public StatObject() : base(CollisionPoint.ZERO) {
      sPrev_ = this;
      sNext_ = this;
      stats_ = new StatSnapshot();
    }

    private StatObject(StatObject o) : base(o) {
      team_ = o.team_;
      sPrev_ = this;
      sNext_ = this;
      stats_ = o.stats_.Clone() as StatSnapshot;
      ListUtil.CloneInto(o.mods_, mods_);
    }

    internal void update(float elapsedTime) {
      stats_.reset();
      for (int i = 0, len = mods_.Count; i < len; ++i) {
        StatAlteration alteration = mods_[i];
        if (alteration != null) {
          StatModifier mods = stats_.statMods_[alteration.type_.val_];
          mods.mod_ += alteration.mod_.mod_;
          mods.mul_ *= alteration.mod_.mul_;
        }
      }
    }

    public Team getTeam() {
      return team_;
    }

    public float getValue(StatType type) {
      return getValue(type, 1.0f);
    }

    public float getValue(StatType type, float baseValue) {
      StatModifier mods = stats_.statMods_[type.val_];
      float mul = mods.mul_;
      float add = mods.mod_;
      // Example: mod 2, mul 1.5 and base 10 give (10 + 2) * 1.5 = 18.
      return (baseValue + add) * mul;
    }

    public StatSnapshot getSnapshot() {
      return stats_.Clone() as StatSnapshot;
    }

    public int addModifier(StatType type, StatModifier mod) {
      StatAlteration newAlteration = new StatAlteration(type, mod);
      // Reuses the first freed slot so that returned ids stay stable. With slots a, null, c, the
      // new modifier gets id 1 instead of shifting c.
      int i = mods_.IndexOf(null);
      if (i >= 0) {
        mods_[i] = newAlteration;
      }
      else {
        i = mods_.Count;
        mods_.Add(newAlteration);
      }
      return i;
    }

    public int addModifier(StatAlteration alteration) {
      return addModifier(alteration.type_, alteration.mod_);
    }

    public List<int> addModifiers(IReadOnlyList<StatAlteration> alterations) {
      List<int> retVal = new List<int>();
      foreach (StatAlteration alteration in alterations) {
        retVal.Add(addModifier(alteration));
      }
      return retVal;
    }

    public void updateModifier(int id, StatModifier mod) {
      StatAlteration alteration = mods_[id];
      alteration.mod_.mod_ = mod.mod_;
      alteration.mod_.mul_ = mod.mul_;
    }

    public void removeModifier(int id) {
      StatAlteration alteration = mods_[id];
      // Nulls the slot instead of removing it, which keeps the other ids valid; update skips null
      // entries.
      mods_[id] = null;
    }

    public object Clone() {
      return new StatObject(this);
    }

    public override void free() {
      base.free();
      removeFromList();
      mods_.Clear();
    }
  }
}
