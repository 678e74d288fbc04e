/*
 * Keeps the running effects for one target object and advances them each frame, dropping each
 * effect from the list once it reports finished. applyFx passes a new effect to that effect's own
 * merge, which decides how it combines with the effects already running. It then runs update(0f)
 * so the new state shows at once. A copy shares the target and gets its list through
 * ListUtil.Clone, and free hands the effects to ListUtil.ClearAndFree.
 */
using System.Collections.Generic ;
using UnityEngine ;
using Math ;



namespace Util
{
    //________________________________________________
    /** \brief          List of state objects for the frame by frame animation
     *  \ingroup Util
     */
    internal class FxList<T> : FxList, IFinishable, IUpdated, IFreeable, System.ICloneable
        where T : class
    {
        public FxList( T target )
        {
            target_ = target ;
        }

        public FxList( FxList<T> o )
        {
            target_ = o.target_ ;
            effects_ = ListUtil.Clone( o.effects_ ) ;
        }
        
        public void update( float elapsedTime )
        {
            int count = effects_.Count ;
            // The index only advances when nothing was removed. With [a, b, c] and b finishing, b
            // is removed at index 1 and count drops to 2, but c, now at index 1, is still updated
            // this pass.
            for ( int idx = 0 ; idx < count ; )
            {
                Fx<T> fx = effects_[idx] ;
                fx.update(elapsedTime) ;
                if( fx.isFinished() )
                {
                    effects_.RemoveAt( idx ) ;
                    --count ;
                }
                else
                {
                    ++idx ;
                }
            }
        }

        public void applyFx( Fx<T> effect )
        {
            // The caller's effect is cloned, so it stays untouched and can be applied again. The
            // ref overload below uses the instance itself and calls merge even when the list is
            // empty.
            Fx<T> effectIn = effect.Clone() as Fx<T> ;
            effectIn.setTarget( target_ ) ;
            if ( effects_.Count > 0 )
            {
                effects_ = effectIn.merge( effects_ ) ;
            }
            else
            {
                effects_.Add( effectIn ) ;
            }
            update( 0f ) ;
        }

        public void applyFx( ref Fx<T> effect )
        {
            effect.setTarget( target_ ) ;
            effects_ = effect.merge( effects_ ) ;
            update( 0f ) ;
        }

        public void resetTarget( object target )
        {
            // The as cast turns a target that is not a T into null, and every effect then gets
            // that null.
            target_ = target as T ;
            foreach( var fx in effects_ )
            {
                fx.setTarget( target_ ) ;
            }
        }

        public bool isFinished()
        {
            return 0 == effects_.Count ;
        }
        
        public void finish()
        {
            // Effects are only told to finish here; they leave the list on the next update, once
            // isFinished returns true.
            foreach( var effect in effects_ )
            {
                effect.finish() ;
            }
        }

        public object Clone()
        {
            return new FxList<T>( this );
        }

        public void free()
        {
            ListUtil.ClearAndFree( effects_ );
        }
        
        private T                   target_;
        private List<Fx<T>>         effects_        = new List<Fx<T>>() ;
    }
}
