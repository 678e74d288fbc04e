/*
 * Holds one stat's adjustment as an additive part and a multiplier, applied as (base + mod) * mul.
 * The defaults 0 and 1 leave a value unchanged, which is what NULL_MODIFIER encodes. Loader
 * entries named Modifier and Multiplier write each field through the static setters below.
 */
using System;
using System.Collections.Generic;

using Ext = UnityEngine;

using Loading;

namespace Combat {
  public class StatModifier : ICloneable {
    public static readonly float DEFAULT_MOD = 0.0f;
    public static readonly float DEFAULT_MUL = 1.0f;
    public static readonly StatModifier NULL_MODIFIER = new StatModifier();

    public float mod_;
    public float mul_;

    public StatModifier() : this(DEFAULT_MOD, DEFAULT_MUL) { }

    public StatModifier(float mod) : this(mod, DEFAULT_MUL) { }

    public StatModifier(float mod, float mul) {
      this.mod_ = mod;
      this.mul_ = mul;
    }

    private static List<Loadable> GetLoadableParams() {
      List<Loadable> loadableMethods = new List<Loadable>();
      loadableMethods.Add(LoadableFloat.CreateInstance(
        "Modifier",
        0.0f,
        SetMod
      ));
      loadableMethods.Add(LoadableFloat.CreateInstance(
        "Multiplier",
        1.0f,
        SetMul
      ));
      return loadableMethods;
    }

    private static void SetMod(object target, float mod) {
      (target as StatModifier).mod_ = mod;
    }

    private static void SetMul(object target, float mul) {
      (target as StatModifier).mul_ = mul;
    }

    /// <summary>
    /// Copies both fields into a new instance, so changing the clone leaves this one untouched.
    /// </summary>
    public object Clone() {
      return new StatModifier(mod_, mul_);
    }
  }
}
