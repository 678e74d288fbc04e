/*
 * Tweens a uniform scale from a start value to a target value over a set time, shaped by an ease
 * function. Instances come from Pool_ and go back to it in free. When a new tween merges into a
 * target, it takes over from whatever scale the target shows now and discards every other effect
 * in the list.
 */
using System.Collections.Generic ;

using UnityEngine ;
using Math ;

namespace Util
{
    //________________________________________________
    public class FxScaleUniform : Fx<IScalableUniform>
    {
        public static FxScaleUniform CreateFxScaleUniform(
            float       startScale,
            float       targetScale,
            float       animTime,
            IEase       easeFunction )
        {
            // A pooled instance may still hold values from an earlier use, so every field is set
            // here, including currTime_.
            FxScaleUniform fx  = Pool_.create() ;
            fx.startScale_ = startScale ;
            fx.targetScale_ = targetScale ;
            fx.animTime_ = animTime ;
            fx.currTime_ = 0f ;
            fx.easeFunction_ = easeFunction ;

            return fx ;
        }

        private FxScaleUniform()
        {
        }

        public override void update( float elapsedTime )
        {
            currTime_ = MathUtil.MinCopy( currTime_ + elapsedTime, animTime_ ) ;
            // With start 1, target 2 and currTime_ / animTime_ at 0.5, an ease that returns its
            // input gives a scale of 1.5.
            float value = startScale_ + ( targetScale_ - startScale_ ) * easeFunction_.getValue( currTime_ / animTime_ ) ;

            target_.setScaleUniform( value ) ;
        }

        public override bool isFinished()
        {
            return currTime_ >= animTime_ ;
        }

        public override void finish()
        {
            currTime_ = animTime_ ;
        }

        public override List<Fx<IScalableUniform>> merge( List<Fx<IScalableUniform>> oEffects )
        {
            float currValue = target_.getScaleUniform() ;
            // Works out how far along the new tween already is from the target's current scale,
            // treating progress as linear in value; target_ must already be set. With start 1,
            // target 2, current 1.5 and animTime_ 1, the remaining time is 0.5, so currTime_ is
            // 0.5. A current scale of 0.5 gives 1.5, which is capped at animTime_, so currTime_ is
            // 0.
            currTime_ = animTime_ - MathUtil.MinCopy( ( targetScale_ - currValue ) / ( targetScale_ - startScale_ ) * animTime_, animTime_ ) ;

            ListUtil.ClearAndFree( oEffects );
            oEffects.Add( this ) ;
            
            return oEffects ;
        }

        public override object Clone()
        {
            FxScaleUniform scale = CreateFxScaleUniform( startScale_, targetScale_, animTime_, easeFunction_ ) ;

            scale.currTime_ = currTime_ ;

            return scale ;
        }

        public override void free()
        {
            Pool_.free( this ) ;
        }

        private static readonly Pool<FxScaleUniform> Pool_ = PoolMgr.CreatePool( () => new FxScaleUniform(), 10, false ) ;

        private float                   startScale_ ;
        private float                   targetScale_ ;
        private float                   animTime_ ;
        private float                   currTime_ ;
        private IEase                   easeFunction_ ;
    }
}
