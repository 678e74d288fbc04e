/*
 * One change to one stat: the StatType it alters and the StatModifier (added, then multiplied) applied to it.
 */
using System;

namespace Combat {
  public class StatAlteration : ICloneable {
    public readonly StatType type_;
    public readonly StatModifier mod_;

    public StatAlteration(StatType type, StatModifier mod) {
      type_ = type;
      mod_ = mod.Clone() as StatModifier;
    }

    public object Clone() {
      return new StatAlteration(type_, mod_);
    }
  }
}
