/*
 * Keeps the timed effects on one object, one effect list for each type the effects act on, and
 * passes update, completion checks, finish, target reset and release on to every list. Each list
 * is keyed by the ReqType of its Fx and is made the first time an effect of that type is applied,
 * with the owner cast to ReqType as its target.
 */
using System;
using System.Collections.Generic;

namespace Util
{
public class Affectable<T> : IAffectable<T>, IFreeable
  where T : class, IAffectable<T>, ICloneable
{
  /// <summary>
  /// Target passed to each new effect list; stays null when the owner is not a T.
  /// </summary>
  T obj_;
  Dictionary<Type, FxList> fxs_ = new Dictionary<Type, FxList>();
  public Affectable()
  {
    obj_ = this as T;
  }

  public Affectable( T objRef )
  {
    obj_ = objRef;
  }

  /// <summary>
  /// Chains to the parameterless constructor, so the copy targets itself rather than o's target,
  /// and gets clones of o's lists.
  /// </summary>
  public Affectable( Affectable<T> o )
    :this()
  {
    foreach( var pair in o.fxs_ )
    {
      fxs_.Add( pair.Key, pair.Value.Clone() as FxList);
    }
  }

  public void resetTarget( T newTarget )
  {
    obj_ = newTarget;
    foreach( var fxList in fxs_.Values ){
      fxList.resetTarget( newTarget );
    }
  }

  // ReqType is type that effect applies to
  public void applyFx<ReqType>( Fx<ReqType> fx ) where ReqType : class
  {
    var type = typeof(ReqType);
    FxList<ReqType> fxList;
    if( !fxs_.ContainsKey(type) ) {
      // First effect for this type: the list's target is obj_ cast to ReqType, which is null if
      // the owner is not a ReqType.
      fxList = new FxList<ReqType>( obj_ as ReqType );
      fxs_[type] = fxList;
    } else {
      fxList = fxs_[type] as FxList<ReqType>;
    }
    fxList.applyFx( fx );
  }

  // ReqType is type that effect applies to
  public void applyFx<ReqType>( ref Fx<ReqType> fx ) where ReqType : class
  {
    var type = typeof(ReqType);
    FxList<ReqType> fxList;
    if( !fxs_.ContainsKey(type) ) {
      fxList = new FxList<ReqType>( obj_ as ReqType );
      fxs_[type] = fxList;
    } else {
      fxList = fxs_[type] as FxList<ReqType>;
    }
    fxList.applyFx( ref fx );
  }

  public virtual void update( float elapsedTime )
  {
    foreach( var fxList in fxs_.Values )
    {
      fxList.update( elapsedTime );
    }
  }

  /// <summary>
  /// Also true when no effect was ever applied, since an empty dictionary skips the loop.
  /// </summary>
  public virtual bool isFinished()
  {
    foreach( var fxList in fxs_.Values )
    {
      if( !fxList.isFinished() )
      {
        return false;
      }
    }
    return true;
  }

  public virtual void finish()
  {
    foreach( var fxList in fxs_.Values )
    {
      fxList.finish();
    }
  }

  public virtual object Clone()
  {
    return new Affectable<T>( this );
  }

  public virtual void free()
  {
    foreach( var fxList in fxs_.Values ){
      fxList.free();
    }
  }
}
}//ns
