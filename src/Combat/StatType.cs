/*
 * The kinds of stat a StatObject or StatSnapshot holds; each one's val_ indexes their modifier lists.
 */
using Util;

namespace Combat {
  public sealed class StatType : CustomEnum<StatType> {
    public static readonly StatType RNG = new StatType("Range");

    // An explicit static constructor makes the members above exist before CustomEnum<StatType>.SIZE is read.
    static StatType() { }

    private StatType(string name) : base(name) { }
  }
}
