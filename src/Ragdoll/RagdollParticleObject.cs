/*
 * Runs one particle burst. Particles are emitted from a cloned emitter over a short window, slow
 * down under per-frame friction, and are written into triangle or quad meshes. Particles that
 * reach killTime_, or that are faded on request, get half a second of fade before they are
 * removed. Effects are linked in a circular doubly linked list through prev_ and next_, and a
 * fresh self-linked DUMMY node can serve as its head. Particles form a singly linked list behind
 * the placeholder particles_, with the newest at the front. The fade and despawn methods each
 * return the part of a request they could not satisfy, and the mesh writers take alpha from
 * currTime_ as last advanced by updateGraphics.
 */
using Math;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Ragdoll
{
    public class RagdollParticleObject : IFinishable, IUpdated, IFreeable
    {
        internal RagdollParticleObject prev_;           //This is so that RagdollMgr can have a list of objects.
        internal RagdollParticleObject next_;
        private const float MAX_PARTICLE_LENGTH = 100;
        private const float FRICTION = 65;              //The speed at which particles slow down.
        internal const float FADE_OUT_TIME = 0.5f;      //The time a particle takes to fade out.
        /// <summary>
        /// FADE_OUT_TIME divided by 255, so dividing the remaining fade time by it gives alpha in
        /// 0..255: 0.25 s left gives 127.5, stored as 127.
        /// </summary>
        private const float PRE_DIV_FADE_OUT_TIME = RagdollParticleObject.FADE_OUT_TIME / 255;
        private const float FADE_OUT_SPEED = 20;
        private const float SPEED_ALPHA_VARIATION = 0.5f;
        /// <summary>
        /// Slow particles are dimmed to between this 0.5 and full alpha, in proportion to their
        /// speed below FADE_OUT_SPEED.
        /// </summary>
        private const float MIN_SPEED_ALPHA_FACTOR = 1f - RagdollParticleObject.SPEED_ALPHA_VARIATION;

        internal RagdollParticleType type_;             //The type of particle effect this instance is using.
        internal int particleCount_;                    //The current amount of particles.
        internal int particlesFadingOut_;               //The current number of particles that are fading out.
        private int totalParticles_;                    //The total number of particles to spawn in the effect.
        private RagdollParticleEmitter emitter_;        //A "model" for emitting particles.
        internal float currTime_;                       //Time elapsed since the particle effect started.
        private float endTime_;                         //The time the emission stopped.
        private float fullDuration_;                    //The time the effect lasts, considering existing particles after endTime_.
        private float defaultParticleCount_;            //The default number of particles, without considering external factors such as graphics level.
        private float emissionTime_;                    //The amount of time between emissions.
        private float nextEmit_;                        //The time for the next particle emission.
        private bool finished_;                         //True if this effect is done and no particles are visible.

        internal RagdollParticle particles_ = new RagdollParticle();    //This is just a dummy, to avoid case checks when iterating through the list.

        /// <summary>
        /// After unlinking, the node points at itself, so a second call only rewrites its own links
        /// and changes nothing.
        /// </summary>
        internal void removeFromList()
        {
            prev_.next_ = next_;
            next_.prev_ = prev_;

            prev_ = this;
            next_ = this;
        }

        internal void addAfter(RagdollParticleObject o)
        {
            o.next_ = this.next_;
            o.prev_ = this;

            next_.prev_ = o;
            next_ = o;
        }

        internal void addBefore(RagdollParticleObject o)
        {
            o.next_ = this;
            o.prev_ = prev_;

            prev_.next_ = o;
            prev_ = o;
        }

        /// <summary>
        /// Each access creates a new self-linked node rather than a shared one, so callers must
        /// keep the instance they get.
        /// </summary>
        internal static RagdollParticleObject DUMMY
        {
            get
            {
                return new RagdollParticleObject();
            }
        }

        private RagdollParticleObject()
        {
            next_ = this;
            prev_ = this;
        }

        /// <summary>
        /// Example: a default count of 35 with a graphics multiplier of 0.5 gives totalParticles_
        /// 17 after truncation, and an emission rate of 400 per second becomes 200, so
        /// emissionTime_ is 0.005 s. The first emission is due one interval in, not at time zero.
        /// </summary>
        internal RagdollParticleObject(RagdollParticleType type, RagdollMgr mgr, Vector2 pos) : this()
        {
            type_ = type;
            emitter_ = type.createEmitter();

            ///////////Initialize time related members
            currTime_ = 0.0f;
            particleCount_ = 0;
            particlesFadingOut_ = 0;
            endTime_ = type.emissionDuration_;
            // The latest end is when a particle emitted at endTime_ reaches the longest lifetime
            // in the range.
            fullDuration_ = endTime_ + type_.particleLifeTime_.end_;

            float particleCountFactor = MathUtil.Rand();
            defaultParticleCount_ = type.totalParticles_.getValue(particleCountFactor);
            totalParticles_ = (int)(defaultParticleCount_ * mgr.graphicLvl_.multiplier_);
            emissionTime_ = 1.0f / (type.emissionRate_ * mgr.graphicLvl_.multiplier_);
            nextEmit_ = emissionTime_;
            /////////

            finished_ = false;

            emitter_.moveTo(pos);

            //The force pushes from an extra layer beyond the particle emitter ring so that it immediately reaches the max range
            float speed = emitter_.getSpeed();
            float innerForce = speed * 0.75f;
            // Passes the emitter speed, and three quarters of it as the inner force, to the
            // manager's push at the spawn position.
            mgr.applyForcePush(pos, speed, innerForce);
        }

        public bool isFinished()
        {
            return finished_;
        }

        public void finish()
        {
            // Moves the clock to endTime_, so the next updateGraphics emits any particles still
            // due up to endTime_, within the total cap, and none after that. Particles that
            // already exist keep their lifetimes.
            currTime_ = endTime_;
        }

        public int getParticleCount()
        {
            return particleCount_;
        }

        public int getParticlesFadingOut()
        {
            return particlesFadingOut_;
        }

        public int getTotalParticles()
        {
            return totalParticles_;
        }

        public float getDurationLeft()
        {
            return fullDuration_ - currTime_;
        }

        /// <summary>
        /// Starts the fade on up to particlesToFade particles that are not fading yet, and returns
        /// the part of the request left over. Example: with 10 particles, 4 of them fading, a
        /// request of 8 makes the other 6 fade and returns 2. A request of 3 instead marks the
        /// first 3 non-fading particles from the head and returns 0.
        /// </summary>
        public int fadeParticlesOut(int particlesToFade)
        {
            int stillAvailableToFade = particleCount_ - particlesFadingOut_;

            if (stillAvailableToFade <= particlesToFade)
            {
                particlesToFade -= stillAvailableToFade;
                particlesFadingOut_ = particleCount_;

                for (RagdollParticle p = particles_.next_; p != null; p = p.next_)
                {
                    if (p.deathTime_ == RagdollParticle.MAX_DEATH_TIME)
                        p.deathTime_ = currTime_ + RagdollParticleObject.FADE_OUT_TIME;
                }
            }
            else
            {
                particlesFadingOut_ += particlesToFade;
                RagdollParticle p = particles_.next_;

                while (particlesToFade > 0)
                {
                    if (p.deathTime_ == RagdollParticle.MAX_DEATH_TIME)
                    {
                        p.deathTime_ = currTime_ + RagdollParticleObject.FADE_OUT_TIME;
                        particlesToFade--;
                    }

                    p = p.next_;
                }
            }

            return particlesToFade;
        }

        /// <summary>
        /// Removes particles from the head of the list, whatever their fade state, and returns how
        /// much of the request remains. With 10 particles, a request of 12 empties the list and
        /// returns 2. A request of 3 removes the 3 newest, lowers particlesFadingOut_ for any of
        /// them that were fading, and returns 0.
        /// </summary>
        public int despawnParticles(int particlesToDespawn)
        {
            RagdollParticle prev = particles_;

            if (particlesToDespawn >= particleCount_)
            {
                particlesToDespawn -= particleCount_;
                particleCount_ = 0;
                particlesFadingOut_ = 0;

                // prev stays at the placeholder, so the last pass sets particles_.next_ to null
                // and detaches the whole chain.
                for (RagdollParticle p = particles_.next_; p != null; p = p.next_)
                    prev.next_ = p.next_;
            }
            else
            {
                particleCount_ -= particlesToDespawn;
                RagdollParticle curr = particles_.next_;

                while (particlesToDespawn > 0)
                {
                    particlesToDespawn--;

                    if (curr.deathTime_ != RagdollParticle.MAX_DEATH_TIME)
                        particlesFadingOut_--;

                    prev.next_ = curr.next_;
                    curr = curr.next_;
                }

                particlesToDespawn = 0;
            }

            return particlesToDespawn;
        }

        /// <summary>
        /// Removes only fading particles and steps prev past the others so that they stay linked.
        /// With 4 fading, a request of 6 removes all 4 and returns 2. A request of 2 removes the
        /// first 2 fading particles found from the head and returns 0.
        /// </summary>
        public int despawnFadingOutParticles(int particlesToDespawn)
        {
            RagdollParticle prev = particles_;

            if (particlesToDespawn >= particlesFadingOut_)
            {
                for (RagdollParticle p = particles_.next_; p != null; p = p.next_)
                {
                    if (p.deathTime_ != RagdollParticle.MAX_DEATH_TIME)
                        prev.next_ = p.next_;

                    else
                        prev = p;
                }

                particleCount_ -= particlesFadingOut_;
                particlesToDespawn -= particlesFadingOut_;
                particlesFadingOut_ = 0;
            }
            else
            {
                particleCount_ -= particlesToDespawn;
                particlesFadingOut_ -= particlesToDespawn;
                RagdollParticle curr = particles_.next_;

                while (particlesToDespawn > 0)
                {
                    if (curr.deathTime_ != RagdollParticle.MAX_DEATH_TIME)
                    {
                        prev.next_ = curr.next_;
                        particlesToDespawn--;
                    }

                    else
                        prev = curr;

                    curr = curr.next_;
                }
            }

            return particlesToDespawn;
        }

        public void validateCountValues()
        {
            int actualCount = 0;
            int actualFadeOutCount = 0;

            for(RagdollParticle p = particles_.next_; p != null; p = p.next_)
            {
                actualCount++;

                if (p.deathTime_ != RagdollParticle.MAX_DEATH_TIME)
                    actualFadeOutCount++;
            }
        }

        public void update(float elapsedTime)
        {
            //Empty because we use updateGraphics
        }

        /// <summary>
        /// Advances the clock, moves live particles, drops those past deathTime_, and then emits
        /// whatever has become due. It does nothing once finished_ is set.
        /// </summary>
        internal void updateGraphics(float elapsedTime)
        {
            if (finished_)
                return;

            currTime_ += elapsedTime;

            // Speed falls linearly at FRICTION per second: at 60 fps a speed of 50 loses about
            // 1.08 per frame and stops after about 46 frames.
            float slowDown = FRICTION * elapsedTime;
            RagdollParticle prev = particles_;

            ///////////Move existing particles.
            for (RagdollParticle p = particles_.next_; p != null; p = p.next_)
            {
                if (currTime_ < p.deathTime_)
                {
                    // force_ acts for this frame only and is cleared below, so a push must be
                    // applied again each frame to keep acting.
                    p.pos_ += (p.dir_ * p.speed_ + p.force_) * elapsedTime;

                    //Skipping friction once gives the illusion that the particle has acceleration before decelerating.
                    if (p.ignoreFriction_)
                        p.ignoreFriction_ = false;

                    else if (p.speed_ < slowDown)
                        p.speed_ = 0;

                    else
                        p.speed_ -= slowDown;

                    p.force_.x = p.force_.y = 0;

                    // Reaching killTime_ starts the half-second fade instead of removing the
                    // particle at once.
                    if (p.deathTime_ == RagdollParticle.MAX_DEATH_TIME && currTime_ > p.killTime_)
                    {
                        p.deathTime_ = currTime_ + RagdollParticleObject.FADE_OUT_TIME;
                        particlesFadingOut_++;
                    }

                    prev = p;
                }
                else
                {
                    // prev stays where it is, so the next live particle is linked past the removed
                    // one.
                    prev.next_ = p.next_;
                    particleCount_--;
                    particlesFadingOut_--;
                }
            }

            ///////Emit new particles
            while (nextEmit_ <= currTime_ && nextEmit_ <= endTime_)
            {
                // The enclosing loop catches up on every emission due by currTime_ but emits
                // nothing scheduled after endTime_. With 400 per second and a multiplier of 1,
                // emissionTime_ is 0.0025 s, so a 0.02 s frame emits up to 8 particles unless this
                // cap stops it first.
                if (particleCount_ < totalParticles_)
                {
                    float lifeTimeFactor = MathUtil.Rand();
                    float particleInitialLife = type_.particleLifeTime_.getValue(lifeTimeFactor * lifeTimeFactor);
                    // Lifetime counts from the scheduled emission time rather than from currTime_,
                    // so a late emission after lag does not extend it.
                    float deathTime = particleInitialLife + nextEmit_;
                    RagdollParticle newp = emitter_.emit(particleInitialLife, deathTime);

                    newp.next_ = particles_.next_;
                    particles_.next_ = newp;

                    //Move the new particle by the time that already passed since it should have been emitted, in case there was lag and currTime has increased a lot
                    float timeAlreadyElapsed = currTime_ - nextEmit_;
                    newp.pos_ += newp.dir_ * newp.speed_ * timeAlreadyElapsed;

                    nextEmit_ += emissionTime_;
                    particleCount_++;
                }

                else
                {
                    //We should emit at the next multiple of emissionTime_, for more predictability
                    float emitTimes = currTime_ - nextEmit_;
                    emitTimes /= emissionTime_;
                    emitTimes = Mathf.Ceil(emitTimes);
                    // Example: currTime_ 0.05, nextEmit_ 0.0425 and an interval of 0.0025 give 3
                    // intervals, so the next attempt is at 0.05. Ceil keeps the schedule on the
                    // original grid while skipping all missed slots at once.
                    nextEmit_ += emitTimes * emissionTime_;

                    break;
                }
            }

            // Both conditions must hold: emission has ended and the particle list is empty. Once
            // set, finished_ is not cleared again.
            finished_ = currTime_ >= endTime_ && particles_.next_ == null;
        }

        /// <summary>
        /// Writes one triangle per particle, using 3 vertices and 3 indices starting at
        /// nextIndex*3, and returns the next free slot. The arrays must have room for every
        /// particle in the list.
        /// </summary>
        public int updateMeshAsTri(int nextIndex, Vector2[] uvs, Color32[] colors, Vector3[] vertices, int[] indices)
        {
            Color32 color = (Color32) type_.getColor();

            for(RagdollParticle p = particles_.next_; p!=null; p=p.next_)
            {
                int v1 = nextIndex * 3;
                int v2 = v1 + 1;
                int v3 = v1 + 2;

                float alpha = 255;

                // Fading particles map their remaining time to alpha, while non-fading ones start
                // at 255.
                if(p.deathTime_ != RagdollParticle.MAX_DEATH_TIME)
                    alpha = (p.deathTime_ - currTime_) / PRE_DIV_FADE_OUT_TIME;

                // Example: speed 10 gives 0.5 + 10/20*0.5 = 0.75, so an opaque particle drops to
                // about 191.
                if (p.speed_ < FADE_OUT_SPEED)
                    alpha *= MIN_SPEED_ALPHA_FACTOR + p.speed_ / FADE_OUT_SPEED * SPEED_ALPHA_VARIATION;

                color.a = (byte)alpha;

                float len = Mathf.Min(MathUtil.HALF_SQRT_3 + p.speed_ / FRICTION, MAX_PARTICLE_LENGTH);

                //uv
                uvs[v1] = Vector2Util.ZERO;
                uvs[v2] = Vector2Util.UNIT_X;
                uvs[v3] = Vector2Util.UNIT_Y;

                //colors
                colors[v1] = color;
                colors[v2] = color;
                colors[v3] = color;

                //vertices
                Vector2 perp = Vector2Util.PerpCopy(p.dir_) * 0.5f;
                // The tail vertex trails behind pos_ along dir_ by the speed-based length, and the
                // other two vertices sit half a unit to either side of pos_ across dir_.
                vertices[v1] = p.pos_ - p.dir_ * len;
                vertices[v2] = p.pos_ + perp;
                vertices[v3] = p.pos_ - perp;

                //indices
                indices[v1] = v1;
                indices[v2] = v2;
                indices[v3] = v3;
                
                nextIndex++;
            }
            return nextIndex;
        }
        /// <summary>
        /// Writes one quad per particle: 4 vertices from nextIndex*4 and 6 indices from
        /// nextIndex*6, forming the triangles v1,v2,v4 and v2,v3,v4, and returns the next free
        /// slot. Unlike the triangle path, it does not dim slow particles.
        /// </summary>
        public int updateMeshAsQuad(int nextIndex, Vector2[] uvs, Color32[] colors, Vector3[] vertices, int[] indices)
        {
            Color32 color = (Color32) type_.getColor();

            for (RagdollParticle p = particles_.next_; p != null; p = p.next_)
            {
                int v1 = nextIndex * 4;
                int v2 = v1 + 1;
                int v3 = v1 + 2;
                int v4 = v1 + 3;

                int tri1 = nextIndex * 6;

                if (p.deathTime_ != RagdollParticle.MAX_DEATH_TIME)
                {
                    //To avoid having to compute the low bits, we can just compute the whole (float) value, and then cast it to (byte).
                    float pAlpha = p.deathTime_ - currTime_;
                    color.a = (byte)(pAlpha / PRE_DIV_FADE_OUT_TIME);
                }

                else
                {
                    color.a = 255;
                }

                //uv
                uvs[v1] = Vector2Util.ZERO;
                uvs[v2] = Vector2Util.UNIT_X;
                uvs[v3] = Vector2Util.UNIT_Y;
                uvs[v4] = Vector2Util.ONE;

                //colors
                colors[v1] = color;
                colors[v2] = color;
                colors[v3] = color;
                colors[v4] = color;

                //vertices
                float len = Mathf.Min(1.0f + p.speed_ / FRICTION, MAX_PARTICLE_LENGTH) * 0.5f;
                Vector2 halfAcross = Vector2Util.PerpCopy(p.dir_) * 0.5f;
                // len is the half length along dir_: speed 130 gives min(1 + 2, 100) * 0.5 = 1.5,
                // so the quad is 3 units long and 1 unit across.
                Vector2 halfAlong = p.dir_ * len;
                Vector2 left = halfAlong + halfAcross;
                Vector2 right = halfAlong - halfAcross;
                vertices[v1] = p.pos_ + left;
                vertices[v2] = p.pos_ + right;
                vertices[v3] = p.pos_ - left;
                vertices[v4] = p.pos_ - right;

                //indices
                indices[tri1] = v1;
                indices[tri1 + 1] = v2;
                indices[tri1 + 2] = v4;
                indices[tri1 + 3] = v2;
                indices[tri1 + 4] = v3;
                indices[tri1 + 5] = v4;
                
                nextIndex++;
            }
            return nextIndex;
        }

        private Vector3[] to3D(IList<Vector2> vertices2D)
        {
            Vector3[] vertices = new Vector3[vertices2D.Count];

            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y);

            return vertices;
        }

        /// <summary>
        /// Only unlinks the effect from its list; its particles are left as they are.
        /// </summary>
        public void free()
        {
            removeFromList();
        }
    }
}
