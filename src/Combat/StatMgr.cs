/*
 * Keeps one shared manager that tracks every registered StatObject and StatAlterer and adds the
 * alterers' modifiers into each object's stats. Non-global alterers and the objects sit in two
 * collision trees, so such an alterer only reaches objects its shape overlaps. Global alterers are
 * kept in a plain list and reach every object. On each update an object is first reset and given
 * its own modifiers again, then global and overlapping alterations are added on top. Scratch
 * fields carry the current object, team or snapshot into callbacks that receive only the alterer.
 */
using System.Collections.Generic;

using Ext = UnityEngine;

using Collision;
using Util;

namespace Combat {
  public class StatMgr {
    private static StatMgr InstanceRef_;
    public static StatMgr Instance_ {
      get {
        if (InstanceRef_ == null) {
          InstanceRef_ = new StatMgr();
        }
        return InstanceRef_;
      }
    }

    /// <summary>
    /// Runs at subsystem registration, before a play session loads its first scene. It drops the
    /// cached manager so the next Instance_ access builds an empty one instead of keeping objects
    /// from a previous run.
    /// </summary>
    [Ext::RuntimeInitializeOnLoadMethod(Ext.RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void ExpPlayModeResetStatics() {
      InstanceRef_ = null;
    }

    /// <summary>
    /// Sentinel of a circular doubly linked list of registered objects. It is never added to
    /// statObjs_, and iteration stops when the walk comes back round to it.
    /// </summary>
    private readonly StatObject statObjList_ = new StatObject();
    private readonly CollisionTree<StatObject> statObjs_ = new CollisionTree<StatObject>(false);
    private readonly CollisionTree<StatAlterer> statAlterers_ = new CollisionTree<StatAlterer>(false);
    private readonly List<StatAlterer> globalAlterers_ = new List<StatAlterer>();

    /// <summary>
    /// These three are set just before a collision query so that updateStatObject and
    /// updateStatSnapshot know which object, snapshot or team to write to. Two such queries must
    /// therefore not run interleaved.
    /// </summary>
    private StatObject statObj_;
    private StatSnapshot statSnapshot_;
    private Team team_;

    private StatMgr() { }

    public void update(float elapsedTime) {
      // Each object's own update resets its snapshot and applies its own modifiers again, so
      // global alterations land on a clean slate. Without that reset, values would compound from
      // frame to frame.
      for (StatObject curr = statObjList_.sNext_; curr != statObjList_; curr = curr.sNext_) {
        curr.update(elapsedTime);
        //1) Apply the stat alterers that are relevant to this particular StatObject first
        for (int i = 0, len = globalAlterers_.Count; i < len; ++i) {
          StatAlterer alterer = globalAlterers_[i];
          applyStatAlterations(alterer, curr);
        }
      }

      //2) Apply the broadphase where each StatAlterer is called for all statObjs_ in its broadphase collision area
      statAlterers_.onCollisionsBetween(statObjs_, applyStatAlterations);
    }

    private void applyStatAlterations(StatAlterer statAlterer, StatObject statObj) {
      // The team check is a bitmask test. teams_ 0b0101 against flag_ 0b0100 gives 0b0100, so the
      // alterer applies; against flag_ 0b0010 it gives 0 and the alterer is skipped.
      if ((statAlterer.teams_ & statObj.team_.flag_) > 0) {
        for (int i = 0, len = statAlterer.statAlterations_.Count; i < len; ++i) {
          StatAlteration alteration = statAlterer.statAlterations_[i];
          StatModifier mods = statObj.stats_.statMods_[alteration.type_.val_];
          mods.mod_ += alteration.mod_.mod_;
          mods.mul_ *= alteration.mod_.mul_;
        }
      }
    }

    public void addStatObject(StatObject statObj) {
      statObjs_.addObject(statObj);
      statObjList_.addBefore(statObj);

      //Update for StatAlterers in the broadphase
      statObj_ = statObj;
      // Applies the current alterers at once, so the new object's values are correct before the
      // next update rebuilds them.
      statAlterers_.onCollisionsWithObject(statObj_, updateStatObject);

      //Update the stat snapshot for any global StatAlterers
      for (int i = 0, len = globalAlterers_.Count; i < len; ++i) {
        StatAlterer statAlterer = globalAlterers_[i];
        updateStatObject(statAlterer);
      }
    }

    private void updateStatObject(StatAlterer statAlterer) {
      if ((statAlterer.teams_ & statObj_.team_.flag_) > 0) {
        for (int j = 0, lenj = statAlterer.statAlterations_.Count; j < lenj; ++j) {
          StatAlteration alteration = statAlterer.statAlterations_[j];
          StatModifier mods = statObj_.stats_.statMods_[alteration.type_.val_];
          mods.mod_ += alteration.mod_.mod_;
          mods.mul_ *= alteration.mod_.mul_;
        }
      }
    }

    public void removeStatObject(StatObject statObj) {
      statObj.removeFromBroadphase();
      statObj.removeFromList();
    }

    public void addStatAlterer(StatAlterer statAlterer) {
      if (statAlterer.isGlobal_) {
        globalAlterers_.Add(statAlterer);
      }
      else {
        statAlterers_.addObject(statAlterer);
      }
      statAlterer.mgr_ = this;
    }

    public void removeStatAlterer(StatAlterer statAlterer) {
      if (statAlterer.isGlobal_) {
        int i = globalAlterers_.IndexOf(statAlterer);
        if (i >= 0) {
          // Swap-removal reorders the remaining globals. Alterations combine by sum and product,
          // so the order does not change results beyond float rounding.
          ListUtil.RemoveAtWithLastSwap(globalAlterers_, i);
        }
      }
      else {
        statAlterer.removeFromBroadphase();
      }
    }

    public StatSnapshot getAreaStatSnapshot(CollisionShape area, Team team) {
      statSnapshot_ = new StatSnapshot();

      //Update for StatAlterers in the broadphase
      team_ = team;
      statAlterers_.onCollisions(area, updateStatSnapshot);

      //Update the stat snapshot for any global StatAlterers
      for (int i = 0, len = globalAlterers_.Count; i < len; ++i) {
        StatAlterer alterer = globalAlterers_[i];
        updateStatSnapshot(alterer);
      }

      return statSnapshot_;
    }

    private void updateStatSnapshot(StatAlterer statAlterer) {
      if ((statAlterer.teams_ & team_.flag_) > 0) {
        for (int j = 0, lenj = statAlterer.statAlterations_.Count; j < lenj; ++j) {
          StatAlteration alteration = statAlterer.statAlterations_[j];
          StatModifier mods = statSnapshot_.statMods_[alteration.type_.val_];
          mods.mod_ += alteration.mod_.mod_;
          mods.mul_ *= alteration.mod_.mul_;
        }
      }
    }
  }
}
