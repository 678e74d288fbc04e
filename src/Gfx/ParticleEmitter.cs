/*
 * Base of the particle emitters: a position, a heading (degrees) and a scale that the subclasses
 * turn, with random draws from their ranges, into particles through emit. A ParticleType places
 * its emitter with moveTo and rotateTo before each emission.
 */
using System;

using UnityEngine;

namespace Gfx {
  public abstract class ParticleEmitter : ICloneable {
    protected Vector2 pos_;
    protected float angle_ = 0f;
    protected float scale_ = 1f;

    protected ParticleEmitter() { }

    protected ParticleEmitter(ParticleEmitter o) {
      pos_ = o.pos_;
      angle_ = o.angle_;
      scale_ = o.scale_;
    }

    public void moveTo(Vector2 pos) {
      pos_ = pos;
    }

    public void rotateTo(float angleDeg) {
      angle_ = angleDeg;
    }

    // Makes a particle showing graphic (which the particle takes over), living lifeTime seconds
    // of which killTime are spent at full size and alpha.
    internal abstract Particle emit(Graphic graphic, float lifeTime, float killTime);

    public abstract object Clone();
  }
}
