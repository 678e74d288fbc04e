/*
 * Stores one StatModifier per StatType, indexed by the type's value, and evaluates a stat as (base
 * + mod) * mul. The default base of 1 turns the result into a factor: mod 0.5 and mul 2 give 3.
 */
using System;
using System.Collections.Generic;

using Util;

namespace Combat {
  public class StatSnapshot : IStat, ICloneable {
    public static readonly StatSnapshot DEFAULT_SNAPSHOT = new StatSnapshot();

    internal List<StatModifier> statMods_ = ListUtil.Create<StatModifier>(CustomEnum<StatType>.SIZE.val_);

    public StatSnapshot() {
      for (int i = 0, len = CustomEnum<StatType>.SIZE.val_; i < len; ++i) {
        statMods_[i] = new StatModifier();
      }
    }

    public float getValue(StatType type) {
      return getValue(type, 1.0f);
    }

    public float getValue(StatType type, float baseValue) {
      StatModifier mods = statMods_[type.val_];
      return (baseValue + mods.mod_) * mods.mul_;
    }

    public StatSnapshot getSnapshot() {
      return Clone() as StatSnapshot;
    }

    /// <summary>
    /// Resets the existing modifiers in place instead of replacing them, so references held into
    /// statMods_ stay valid.
    /// </summary>
    internal void reset() {
      for (int i = 0, len = CustomEnum<StatType>.SIZE.val_; i < len; ++i) {
        StatModifier mods = statMods_[i];
        mods.mod_ = StatModifier.DEFAULT_MOD;
        mods.mul_ = StatModifier.DEFAULT_MUL;
      }
    }

    public object Clone() {
      // Copies values into the clone's own modifiers, so the clone shares no modifier objects with
      // this snapshot.
      StatSnapshot clone = new StatSnapshot();
      for (int i = 0, len = CustomEnum<StatType>.SIZE.val_; i < len; ++i) {
        StatModifier mods = statMods_[i];
        StatModifier cloneMods = clone.statMods_[i];
        cloneMods.mod_ = mods.mod_;
        cloneMods.mul_ = mods.mul_;
      }
      return clone;
    }
  }
}
