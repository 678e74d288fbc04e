/*
 * A named, loadable kind of particle: the graphic each particle shows, the emitter that launches
 * them and the ranges their life time and full-strength (kill) time are drawn from. GraphicMgr keeps
 * the loaded types by name_. emit places the emitter and launches one particle with its own copy of
 * the graphic.
 */
using System.Collections.Generic;

using UnityEngine;

using Loading;
using Math;
using Rand;
using Util;

namespace Gfx {
  public class ParticleType : IFreeable {
    internal string name_;
    Graphic graphic_;
    ParticleEmitter emitter_;
    Range lifeTime_;
    Range killTime_;

    static List<Loadable> GetLoadableParams() {
      var loadables = new List<Loadable>();
      loadables.Add(LoadableString.CreateInstance("Name", "", SetName));
      loadables.Add(LoadableObject.CreateInstance<Graphic>("Graphic", SetGraphic));
      loadables.Add(LoadableObject.CreateInstance<ParticleEmitter>("Emitter", SetEmitter));
      loadables.Add(LoadableRange.CreateInstance("LifeTime", new Range(1f, 1f), SetLifeTime));
      loadables.Add(LoadableRange.CreateInstance("KillTime", new Range(1f, 1f), SetKillTime));
      return loadables;
    }

    static void SetName(object target, string val) { (target as ParticleType).name_ = val; }
    static void SetGraphic(object target, Graphic val) { (target as ParticleType).graphic_ = val; }
    static void SetEmitter(object target, ParticleEmitter val) { (target as ParticleType).emitter_ = val; }
    static void SetLifeTime(object target, Range val) { (target as ParticleType).lifeTime_ = val; }
    static void SetKillTime(object target, Range val) { (target as ParticleType).killTime_ = val; }

    // For loading only.
    ParticleType() { }

    public ParticleType(string name, Graphic graphic, ParticleEmitter emitter, Range lifeTime, Range killTime) {
      name_ = name;
      graphic_ = graphic;
      emitter_ = emitter;
      lifeTime_ = lifeTime;
      killTime_ = killTime;
    }

    public Particle emit(Vector2 pos, float angleDeg) {
      emitter_.moveTo(pos);
      emitter_.rotateTo(angleDeg);
      float lifeTime = lifeTime_.getValue(RandomMgr.Instance_.randFloat());
      float killTime = Mathf.Min(killTime_.getValue(RandomMgr.Instance_.randFloat()), lifeTime);
      return emitter_.emit(graphic_.Clone() as Graphic, lifeTime, killTime);
    }

    public void free() {
      graphic_.free();
    }
  }
}
