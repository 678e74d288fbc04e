/*
 * Alters the stats of the StatObjects on its teams: those whose shapes touch its area, or all of them when it is
 * global. StatMgr holds it and applies its alterations on each update.
 */
using System.Collections.Generic;

using Collision;

namespace Combat {
  public class StatAlterer : CollidableObject<StatAlterer> {
    internal uint teams_;
    internal List<StatAlteration> statAlterations_;
    internal bool isGlobal_;
    internal StatMgr mgr_;

    public StatAlterer(uint teams, IReadOnlyList<StatAlteration> statAlterations, CollisionShape area) : base(area) {
      teams_ = teams;
      statAlterations_ = new List<StatAlteration>(statAlterations);
      isGlobal_ = false;
    }

    public StatAlterer(uint teams, IReadOnlyList<StatAlteration> statAlterations) : base(CollisionPoint.ZERO) {
      teams_ = teams;
      statAlterations_ = new List<StatAlteration>(statAlterations);
      isGlobal_ = true;
    }

    public override void free() {
      if (mgr_ != null) {
        mgr_.removeStatAlterer(this);
        mgr_ = null;
      }
      base.free();
    }
  }
}
