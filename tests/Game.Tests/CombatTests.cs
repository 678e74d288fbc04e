/*
 * Exercises stat modifiers and alterers through StatMgr, and target picking over CombatEngine's
 * hittable objects. Objects added by Hit stay registered with CombatEngine.Instance_ after their
 * test, which is why each targeter test keeps its foes far from the others' ranges. The stat tests
 * add and remove their own StatObjects and free their alterers, so later updates see none of them.
 */
using Collision;
using Combat;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  // StatMgr and CombatEngine are singletons, so the Combat tests share one class (run one after another),
  // each in its own region of the plane.
  public class CombatTests {
    static readonly Team ALLY = new Team("CombatAlly");
    static readonly Team ENEMY = new Team("CombatEnemy");
    /// <summary>
    /// SLOW serves both as the effect flag set on foes and as the effect TargeterStatus looks for.
    /// </summary>
    const uint SLOW = 1;

    static HittableObject Hit(Team team, float x, float y) {
      var obj = new HittableObject(team, new CollisionCircle(new Vector2(x, y), 0.5f));
      CombatEngine.Instance_.hittableObjs_.addObject(obj);
      return obj;
    }

    /// <summary>
    /// Builds one RNG alteration from a StatModifier with an added part and a multiplier.
    /// </summary>
    static StatAlteration[] Alter(float mod, float mul) {
      return new[] { new StatAlteration(StatType.RNG, new StatModifier(mod, mul)) };
    }

    [Fact]
    public void StatObjectTakesModifiersAndSnapshotKeepsThem() {
      var obj = new StatObject(ALLY, new CollisionCircle(new Vector2(0, -500), 1f));
      StatMgr.Instance_.addStatObject(obj);
      int add = obj.addModifier(StatType.RNG, new StatModifier(2f));
      obj.addModifier(Alter(0f, 3f)[0]);
      StatMgr.Instance_.update(0.1f);
      // Base 2 plus the added 2, times 3: (2 + 2) × 3 = 12.
      Assert.Equal(12f, obj.getValue(StatType.RNG, 2f));
      StatSnapshot snap = obj.getSnapshot();
      // The snapshot taken before this keeps 12 to the end, while the live value follows the
      // changes: (2 + 4) × 3 = 18, then 2 × 3 = 6 once the added modifier is removed.
      obj.updateModifier(add, new StatModifier(4f));
      StatMgr.Instance_.update(0.1f);
      Assert.Equal(18f, obj.getValue(StatType.RNG, 2f));
      obj.removeModifier(add);
      StatMgr.Instance_.update(0.1f);
      Assert.Equal(6f, obj.getValue(StatType.RNG, 2f));
      Assert.Equal(12f, snap.getValue(StatType.RNG, 2f));
      StatMgr.Instance_.removeStatObject(obj);
    }

    [Fact]
    public void StatMgrAppliesAlterersToTouchingObjectsOfTheirTeams() {
      var mgr = StatMgr.Instance_;
      var near = new StatObject(ALLY, new CollisionCircle(new Vector2(0, -800), 1f));
      var far = new StatObject(ALLY, new CollisionCircle(new Vector2(50, -800), 1f));
      var foe = new StatObject(ENEMY, new CollisionCircle(new Vector2(1, -800), 1f));
      // The aura, radius 2 at (2,-800), reaches near (2 away) and foe (1 away), but only ALLY
      // objects are altered; far, 48 away, is out of reach.
      var aura = new StatAlterer(ALLY.flag_, Alter(1f, 2f), new CollisionCircle(new Vector2(2, -800), 2f));
      mgr.addStatAlterer(aura);
      mgr.addStatObject(near);
      mgr.addStatObject(far);
      mgr.addStatObject(foe);
      // Adding near already applied the aura with no update yet: (1 + 1) × 2 = 4, so RNG's default
      // base here is 1.
      Assert.Equal(4f, near.getValue(StatType.RNG));
      // An alterer built without a shape applies to ALLY objects anywhere: far gets 1 × 3 = 3 and
      // near (1 + 1) × 2 × 3 = 12.
      var global = new StatAlterer(ALLY.flag_, Alter(0f, 3f));
      mgr.addStatAlterer(global);
      mgr.update(0.1f);
      Assert.Equal(12f, near.getValue(StatType.RNG));
      Assert.Equal(3f, far.getValue(StatType.RNG));
      Assert.Equal(1f, foe.getValue(StatType.RNG));
      // The area circle at (3,-800) touches the aura, so an ALLY snapshot there reads 12 and an
      // ENEMY one the bare 1.
      var area = new CollisionCircle(new Vector2(3, -800), 1f);
      Assert.Equal(12f, mgr.getAreaStatSnapshot(area, ALLY).getValue(StatType.RNG));
      Assert.Equal(1f, mgr.getAreaStatSnapshot(area, ENEMY).getValue(StatType.RNG));
      global.free();
      aura.free();
      mgr.update(0.1f);
      Assert.Equal(1f, near.getValue(StatType.RNG));
      mgr.removeStatObject(near);
      mgr.removeStatObject(far);
      mgr.removeStatObject(foe);
    }

    [Fact]
    public void TargeterPicksNearestLiveFoeInRangeAndDropsItOnDeath() {
      // The ally at (1,0) is nearer than any foe but lacks the ENEMY flag, and the foe at (20,0)
      // is beyond range 10 from the origin, so the foe at (3,0) is picked.
      Hit(ALLY, 1, 0);
      var nearFoe = Hit(ENEMY, 3, 0);
      var farFoe = Hit(ENEMY, 6, 0);
      Hit(ENEMY, 20, 0);
      var t = new TargeterBasic(CombatEngine.Instance_, Vector2.zero, 10f, ENEMY.flag_, false);
      t.updateTarget(new StatSnapshot());
      Assert.True(t.isTracking(nearFoe));
      // Killing the tracked foe drops the target at once, before any update, and the target
      // position then reads as (0,0).
      nearFoe.kill(true);
      Assert.False(t.hasValidTarget());
      Assert.Equal(Vector2.zero, t.getTargetPos());
      t.updateTarget(new StatSnapshot());
      Assert.True(t.isTracking(farFoe));
    }

    [Fact]
    public void HystereticTargeterAcquiresCloseAndReleasesFar() {
      // The foe starts 7 away, too far for the 5 given first; moved to 4 it is picked, at 8 it is
      // kept, and at 11, past the 10, it is lost.
      var foe = Hit(ENEMY, 7, 100);
      var t = new TargeterHysteretic(CombatEngine.Instance_, new Vector2(0, 100), 5f, 10f, ENEMY.flag_, false);
      t.updateTarget(new StatSnapshot());
      Assert.False(t.hasValidTarget());
      foe.moveTo(new Vector2(4, 100));
      t.updateTarget(new StatSnapshot());
      Assert.True(t.isTracking(foe));
      t.getTracker().free();
      foe.moveTo(new Vector2(8, 100));
      t.updateTarget(new StatSnapshot());
      Assert.True(t.isTracking(foe));
      foe.moveTo(new Vector2(11, 100));
      t.updateTarget(new StatSnapshot());
      Assert.False(t.hasValidTarget());
    }

    [Fact]
    public void StatusTargeterPrefersFoesWithoutTheEffect() {
      // The nearer foe already has SLOW, so the farther one without it is chosen; once both have
      // it, the nearer is taken.
      var slowedNear = Hit(ENEMY, 2, 200);
      slowedNear.setStatEffects(SLOW);
      var farFoe = Hit(ENEMY, 6, 200);
      var t = new TargeterStatus(CombatEngine.Instance_, new Vector2(0, 200), 10f, SLOW, ENEMY.flag_);
      t.updateTarget(new StatSnapshot());
      Assert.True(t.isTracking(farFoe));
      farFoe.setStatEffects(SLOW);
      t.updateTarget(new StatSnapshot());
      Assert.True(t.isTracking(slowedNear));
    }

    [Fact]
    public void ClonedTargetersKeepTheirPosition() {
      // Each clone must report (40,300), the position given to the targeter it was cloned from.
      var pos = new Vector2(40, 300);
      Targeter[] targeters = {
        new TargeterExclude(pos, 5f, ENEMY.flag_, false, new StaticTarget(pos)),
        new TargeterHysteretic(CombatEngine.Instance_, pos, 5f, 10f, ENEMY.flag_, false),
        new TargeterStatus(CombatEngine.Instance_, pos, 5f, SLOW, ENEMY.flag_),
      };
      foreach (Targeter t in targeters) {
        Assert.Equal(pos, (t.Clone() as Targeter).getTargetPos());
      }
    }
  }
}
