/*
 * One emitted particle owning its graphic. It starts at pos heading angleDeg at initialSpeed; its
 * speed along the heading grows by acceleration per second, while gravity builds a second velocity.
 * The graphic follows the position and, when orient is set, turns to face the direction of travel.
 * Of its lifeTime, killTime is spent at full size and alpha: the rest is split between growing from
 * nothing at the start and fading out at the end. It is finished when its lifeTime is over.
 */
using UnityEngine;

using Util;

namespace Gfx {
  public class Particle : IFinishable {
    Graphic graphic_;
    Vector2 pos_;
    Vector2 dir_;
    float speed_;
    float acceleration_;
    Vector2 gravity_;
    Vector2 gravityVel_;
    bool orient_;
    float lifeTime_;
    float changeTime_;
    float age_ = 0f;

    public Particle(Graphic graphic, Vector2 pos, float lifeTime, float killTime, float angleDeg,
                    float initialSpeed, float acceleration, Vector2 gravity, bool orient) {
      graphic_ = graphic;
      pos_ = pos;
      lifeTime_ = lifeTime;
      changeTime_ = Mathf.Max(lifeTime - killTime, 0f) * 0.5f;
      dir_ = new Vector2(Mathf.Cos(angleDeg * Mathf.Deg2Rad), Mathf.Sin(angleDeg * Mathf.Deg2Rad));
      speed_ = initialSpeed;
      acceleration_ = acceleration;
      gravity_ = gravity;
      orient_ = orient;
      update(0f);
    }

    public void update(float elapsedTime) {
      age_ += elapsedTime;
      speed_ += acceleration_ * elapsedTime;
      gravityVel_ += gravity_ * elapsedTime;
      Vector2 velocity = dir_ * speed_ + gravityVel_;
      pos_ += velocity * elapsedTime;

      graphic_.moveTo(pos_);
      if (orient_ && velocity.sqrMagnitude > 0f) {
        graphic_.setOrientation(Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg);
      }
      if (changeTime_ > 0f) {
        graphic_.setScaleUniform(Mathf.Clamp01(age_ / changeTime_));
        graphic_.setAlpha(Mathf.Clamp01((lifeTime_ - age_) / changeTime_));
      }
    }

    public Vector2 getPosition() {
      return pos_;
    }


    public bool isFinished() {
      return age_ >= lifeTime_;
    }

    public void finish() {
      age_ = lifeTime_;
    }

    public void free() {
      graphic_.free();
      graphic_ = null;
    }
  }
}
