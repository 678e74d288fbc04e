namespace Gfx {
using Loading;
using Loadable = Loading.Loadable;
using Math;
using Rand;
using System.Collections.Generic;
using U   = UnityEngine;

//holds information about how a particle should be emitted at a given point.
//this is an extension of a ParticleEmitter and provides the necessary methods
//to allow emitters to emit particles from Points
public class ParticleEmitterPoint : ParticleEmitter {

    //this emitter's orienting of particles to its local space
    private bool orient_;
    //the gravity exerted on particles created by this emitter
    //along the x and y coordinate axes
    private U.Vector2 gravity_;
    //this emitter's range of possible accelerations
    private Range acceleration_;
    //this range's range of possible initial speeds
    private Range initialSpeed_;
    //this emitter's possible range of angles
    private Range angleRng_;

    //returns the list of params that we can load for this type
	private static List<Loadable> GetLoadableParams(){
        List<Loadable> ret = new List<Loadable>();
        ret.Add( LoadableBool.CreateInstance( "OrientParticles", true, SetOrient ) );
        ret.Add( LoadableVector2.CreateInstance( "Gravity", Vector2Util.ZERO, SetGravity ) );
        ret.Add( LoadableRange.CreateInstance( "InitialSpeed", Range.ZERO, SetInitialSpeed ) );
        ret.Add( LoadableRange.CreateInstance( "Acceleration", Range.ZERO, SetAcceleration ) );
        ret.Add( LoadableRange.CreateInstance( "AngleRange", Range.ANGLE_RANGE_DEG, SetAngleRng ) );
        return ret;
    }

    //following methods all set a specific value
	private static void SetOrient( object target, bool orient ) { ( target as ParticleEmitterPoint ).orient_ = orient; }
	private static void SetGravity( object target, U.Vector2 gravity ) { ( target as ParticleEmitterPoint ).gravity_ = gravity; }
	private static void SetInitialSpeed( object target, Range initialSpeed ) { ( target as ParticleEmitterPoint ).initialSpeed_ = initialSpeed; }
	private static void SetAngleRng( object target, Range angleRng ) { ParticleEmitterPoint target_ = target as ParticleEmitterPoint; target_.angleRng_ = angleRng; target_.angleRng_.order(); }
	private static void SetAcceleration( object target, Range val ) {
        ParticleEmitterPoint target_ = target as ParticleEmitterPoint;
        target_.acceleration_ = val;
        target_.acceleration_.order();
        target_.initialSpeed_.order();
        target_.angleRng_.order();
    }

    //Default Constructor -- USED FOR LOADING ONLY
    private ParticleEmitterPoint() {}

    //Constructor --	Creates an emitter for particles at a Point with no scaling
    //
    //Parameters:	orientParticles	Our local particle orientiation policy
    //				gravity			The gravity we exert on our particles
    //				initialSpd		Our initial velocity for our particles
    //				accel			Our acceleration for our particles
    public ParticleEmitterPoint( bool orientParticles, U.Vector2 gravity, Range initialSpd,
        Range accel )
            : this( orientParticles, gravity, initialSpd, accel, Range.ANGLE_RANGE_DEG ) {}

    //Constructor --	Creates an emitter for particles at a Point with no scaling
    //
    //Parameters:	orientParticles	Our local particle orientiation policy
    //				gravity			The gravity we exert on our particles
    //				initialSpd		Our initial velocity for our particles
    //				accel			Our acceleration for our particles
    //				angleRng		Our range for angle variance
    public ParticleEmitterPoint( bool orientParticles, U.Vector2 gravity, Range initialSpd,
        Range accel, Range angleRng ) {
        orient_ = orientParticles;
        gravity_ = gravity;
        initialSpeed_ = initialSpd;
        acceleration_ = accel;
        angleRng_ = angleRng;
    }

    //Copy Constructor
    //
    //Parameters:	o	Our parent
	private ParticleEmitterPoint( ParticleEmitterPoint o ) : base( o ) {
        orient_ = o.orient_;
        gravity_ = o.gravity_;
        initialSpeed_ = o.initialSpeed_;
        acceleration_ = o.acceleration_;
        angleRng_ = o.angleRng_;
    }

	//Returns a Particle with our settings and randomized values
	//
	//Parameters:	graphic		The graphic the particle is using
	//				lifeTime	The lifetime for our particle
	//				killTime	The lifetime for our particle without growing and fading
	//Return:		Particle	A particle with random values from our ranges
	internal override Particle emit( Graphic graphic, float lifeTime, float killTime ) {
        float frac = RandomMgr.Instance_.randFloat();
        float angle = angle_ + angleRng_.getValue( frac );
        frac = RandomMgr.Instance_.randFloat();
        float initial = initialSpeed_.getValue( frac ) * scale_;
        frac = RandomMgr.Instance_.randFloat();
        float accel = acceleration_.getValue( frac ) * scale_;
        return new Particle( graphic, pos_, lifeTime, killTime, angle, initial, accel, gravity_, orient_ );
	}

    //Makes a copy of this Object
    //
    //Return:   Object  A copy of the Object
    public override object Clone() { return new ParticleEmitterPoint( this ); }

} //class ParticleEmitterPoint

} //namespace Gfx
