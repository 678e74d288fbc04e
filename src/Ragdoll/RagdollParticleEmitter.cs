/*
 * Base for particle sources that can be moved, rotated and scaled; the circle emitter spawns each
 * particle at a random point around pos_, moving straight outward.
 */
using UnityEngine;

using Math;
using Util;

namespace Ragdoll {
  public abstract class RagdollParticleEmitter : IMoveable {

    protected float angle_          = 0;
    protected float scale_          = 1.0f;
    protected Vector2 pos_;

    public abstract float getSpeed();

    // IMoveable
    public void move(Vector2 dist) {
      pos_ += dist;
    }
    public void moveTo(Vector2 pos) {
      pos_ = pos;
    }
    public Vector2 getPosition() {
      return pos_;
    }

    public void rotate(float angle) {
      angle_ += angle;
    }
    public void rotateTo(float angle) {
      angle_ = angle;
    }

    public void setScale(float scale) {
      scale_ = scale;
    }
    public float getScale() {
      return scale_;
    }

    internal abstract RagdollParticle emit(float lifeTime, float killTime);

    public abstract object Clone();
  }

  public class RagdollParticleEmitterCircle : RagdollParticleEmitter {

    private float radius_;
    private Range initialSpeed_; 

    /// <summary>
    /// Scratch vectors reused on every emit; Vector2 is a struct, so RagdollParticle receives
    /// copies.
    /// </summary>
    private Vector2 emitPos_;
    private Vector2 emitSpd_;

    public RagdollParticleEmitterCircle(float radius, Range initialSpeed) {
      radius_           = radius;
      initialSpeed_     = initialSpeed;
    }

    public override float getSpeed() {
      var spdRand       = MathUtil.Rand();

      return initialSpeed_.getValue(spdRand) * scale_;
    }

    /// <summary>
    /// Distance from pos_ is uniform in radius, not in area, so emissions cluster toward the
    /// center; for example, distRand 0.5, radius_ 10 and scale_ 2 give a point 10 units out. The
    /// speed uses the same angle, so each particle flies directly away from pos_, scaled like the
    /// distance.
    /// </summary>
    internal override RagdollParticle emit(float lifeTime, float killTime) {
      var spdRand       = MathUtil.Rand();
      var distRand      = MathUtil.Rand();

      var dist          = distRand * radius_ * scale_;
      var maxSpd        = initialSpeed_.getValue(spdRand) * scale_;
      var angle         = MathUtil.Rand() * 360 * Mathf.Deg2Rad;

      var cos           = Mathf.Cos(angle);
      var sin           = Mathf.Sin(angle);

      emitPos_.x       = cos * dist + pos_.x;
      emitPos_.y       = sin * dist + pos_.y;

      emitSpd_.x       = cos * maxSpd;
      emitSpd_.y       = sin * maxSpd;

      return new RagdollParticle(lifeTime, killTime, emitPos_, 
                                             emitSpd_);
    }

    /// <summary>
    /// The copy takes radius_ and initialSpeed_ only; its position, angle and scale start at their
    /// defaults.
    /// </summary>
    public override object Clone() {
      return new RagdollParticleEmitterCircle(radius_, initialSpeed_);
    }
  }
}
