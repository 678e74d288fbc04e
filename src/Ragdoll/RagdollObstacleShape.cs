/*
 * Wraps a collision shape as a ragdoll obstacle stored in RagdollMgr's collision tree.
 */
using UnityEngine;

using Collision;
using Math;
using Util;

namespace Ragdoll {
  public class RagdollObstacleShape : CollidableObject<RagdollObstacleShape>,
                                      RagdollObstacle {

    /// <summary>
    /// Cached position, refreshed after every move, that RagdollMgr uses to decide which side a
    /// particle is on.
    /// </summary>
    internal Vector2 pos_;

    internal RagdollObstacleShape(CollisionShape shape) : base(shape) {
      pos_ = shape.getPosition();
    }

    public override void move(Vector2 dist) {
      base.move(dist);
      pos_ = getPosition();
    }
    public override void moveTo(Vector2 pos) {
      base.moveTo(pos);
      pos_ = getPosition();
    }
  }
}
