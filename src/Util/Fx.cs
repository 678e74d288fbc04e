/*
 * Base for an effect acting on a ReqType target, which its FxList sets when the effect is added.
 */
using System;
using System.Collections.Generic;

namespace Util
{
public abstract class Fx<ReqType> : ICloneable, IFinishable, IUpdated, IFreeable
  where ReqType : class
{
  protected ReqType target_;

  protected Fx() {}

  // set by FxList when adding to list
  internal void setTarget( ReqType target ){
    target_ = target;
  }

  public abstract void update( float elapsedTime );
  public abstract bool isFinished();
  public abstract void finish();
  public abstract object Clone();
  public abstract void free();

  // used to (optimizing) adding this fx to list
  // provide an opportunity to see if new FX can be merged
  // with an existing one in the list
  public virtual List<Fx<ReqType>> merge( List<Fx<ReqType>> oEffects )
  {
    // By default nothing is combined: the given list is emptied through ClearAndFree and returned
    // holding only this effect.
    oEffects.ClearAndFree();
    oEffects.Add( this );
    return oEffects;
  }
}
}
