/*
 * Holds the hittable objects that targeters search (hittableObjs_) and keeps TargeterDistributed's shared target
 * reservations up to date.
 */
using Ext = UnityEngine;

using Collision;

namespace Combat {
  public class CombatEngine {
    private static CombatEngine InstanceRef_;
    /// <summary>
    /// Creates the engine the first time it is read.
    /// </summary>
    public static CombatEngine Instance_ {
      get {
        if (InstanceRef_ == null) {
          InstanceRef_ = new CombatEngine();
        }
        return InstanceRef_;
      }
    }

    /// <summary>
    /// Clearing the reference when a play session starts makes the next read build a fresh engine,
    /// even when static fields outlive the previous session.
    /// </summary>
    [Ext::RuntimeInitializeOnLoadMethod(Ext.RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void ExpPlayModeResetStatics() {
      InstanceRef_ = null;
    }

    public readonly CollisionTree<HittableObject> hittableObjs_ = new CollisionTree<HittableObject>(false);

    private CombatEngine() { }

    /// <summary>
    /// Only the shared target distribution advances here; the objects in hittableObjs_ are not
    /// updated by this call.
    /// </summary>
    public void update(float elapsedTime) {
      TargeterDistributed.UpdateDistribution(elapsedTime);
    }

    public void clear() {
      TargeterDistributed.ClearDistribution();
    }
  }
}
