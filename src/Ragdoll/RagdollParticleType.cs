/*
 * Describes one kind of ragdoll particle burst: a color, an emitter prototype that each effect
 * clones, ranges for particle count, lifetime and alpha, and a fixed 0.1 s emission window.
 * Instances come either from the public constructor or from loading. When loading, the setters
 * from GetLoadableParams fill the fields, and SetColor completes the derived values.
 */
using Loading;
using Math;
using UnityEngine;
using Util;

namespace Ragdoll
{
    public class RagdollParticleType
    {
        internal string name_;
        private Color color_;

        private RagdollParticleEmitter emitter_;
        internal float emissionRate_;
        internal float emissionDuration_;
        internal Range totalParticles_;
        internal Range particleLifeTime_;
        internal Range alphaProgression_;

        private static readonly Range DEFAULT_TOTAL_PARTICLES = new Range(30, 40);
        private static readonly Range DEFAULT_INITIAL_SPEED = new Range(50, 75);

        private static readonly Range PARTICLE_LIFETIME_RANGE = new Range(15, 75);
        private static readonly Range PARTICLE_ALPHA_PROGRESSION = new Range(50, 0);
        private static readonly float PARTICLE_EMISSION_DURATION = 0.1f;

        private static System.Collections.Generic.List<Loadable> GetLoadableParams()
        {
            System.Collections.Generic.List<Loadable> parameters = new System.Collections.Generic.List<Loadable>();

            parameters.Add(LoadableRange.CreateInstance("TotalParticles", DEFAULT_TOTAL_PARTICLES, SetTotalParticles));
            parameters.Add(LoadableRange.CreateInstance("InitialSpeed", DEFAULT_INITIAL_SPEED, SetInitialSpeed));
            parameters.Add(LoadableColor.CreateInstance("ParticleColor", Color.white, SetColor));

            return parameters;
        }

        private static void SetTotalParticles(object target, Range val)
        {
            (target as RagdollParticleType).totalParticles_ = val;
        }

        private static void SetInitialSpeed(object target, Range val)
        {
            (target as RagdollParticleType).particleLifeTime_ = val;
        }

        /// <summary>
        /// Reads totalParticles_ and particleLifeTime_ as stored by the two range setters, so it
        /// depends on running after them. The emitter receives the loaded range before
        /// particleLifeTime_ is replaced by the fixed lifetime range.
        /// </summary>
        private static void SetColor(object target, Color val)
        {
            RagdollParticleType type = target as RagdollParticleType;

            type.color_ = ColorUtil.LightenedCopy(val, 0.29411766f);

            type.totalParticles_.order();

            type.emissionDuration_ = PARTICLE_EMISSION_DURATION;
            // The rate lets the top particle count fit into the window: an end of 40 gives 400
            // particles per second over 0.1 s.
            type.emissionRate_ = (type.totalParticles_.end_ / PARTICLE_EMISSION_DURATION);

            type.emitter_ = new RagdollParticleEmitterCircle(5, type.particleLifeTime_);

            type.particleLifeTime_ = PARTICLE_LIFETIME_RANGE;
            type.alphaProgression_ = PARTICLE_ALPHA_PROGRESSION;
        }

        private RagdollParticleType()
        {}

        public RagdollParticleType (Range totalParticles, Range initialSpeed, Color color)
        {
            name_ = "ProgrammaticParticleType";
            color_ = color;

            totalParticles_ = totalParticles;
            totalParticles_.order();

            emissionDuration_ = PARTICLE_EMISSION_DURATION;
            emissionRate_ = (totalParticles_.end_ / PARTICLE_EMISSION_DURATION);

            emitter_ = new RagdollParticleEmitterCircle(5, initialSpeed);

            particleLifeTime_ = PARTICLE_LIFETIME_RANGE;
            alphaProgression_ = PARTICLE_ALPHA_PROGRESSION;
        }
        
        /// <summary>
        /// Static initializers run in textual order, so this field must stay below the ranges it
        /// reads, or it would see them unset.
        /// </summary>
        public static readonly RagdollParticleType DEFAULT_PARTICLE_TYPE = new RagdollParticleType(DEFAULT_TOTAL_PARTICLES, DEFAULT_INITIAL_SPEED, ColorUtil.LIGHT_BLUE);

        internal RagdollParticleEmitter createEmitter()
        {
            // Each effect gets a clone rather than the shared prototype, since every effect moves
            // its own emitter.
            return (RagdollParticleEmitter) emitter_.Clone();
        }

        public Color getColor()
        {
            return color_;
        }
    }
}
