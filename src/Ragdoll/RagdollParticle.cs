/*
 * Holds one particle's state: velocity split into unit dir_ and scalar speed_, summed collision
 * pushes in force_, timing values, and next_ for its object's singly linked, null-terminated list.
 */
using UnityEngine;

using Util;

namespace Ragdoll {
  public class RagdollParticle {

    public const float GRAPHIC_STRETCH_SPEED= 65.0f;
    public const float MAX_DEATH_TIME = float.MaxValue;

    internal RagdollParticle next_       = null;
    internal float killTime_;
    internal float lifeTime_;
    internal float deathTime_;

    internal float speed_;
    internal Vector2 pos_;
    internal Vector2 dir_;
    internal Vector2 force_;

    internal bool ignoreFriction_;

    /// <summary>
    /// A zero spd leaves speed_ at 0 and dir_ as a zero vector, because Unity's Normalize yields
    /// zero in that case.
    /// </summary>
    public RagdollParticle(float lifeTime, float killTime, 
                           Vector2 pos, Vector2 spd) {
      lifeTime_         = lifeTime;
      killTime_         = killTime;
      deathTime_        = float.MaxValue;

      pos_              = pos;
      dir_              = spd;
      speed_            = dir_.magnitude;
      dir_.Normalize();

      force_.x          = 0;
      force_.y          = 0;

      ignoreFriction_   = false;
    }

    public RagdollParticle() {

    }
  }
}
