namespace Gfx {
using Loading;
using Loadable = Loading.Loadable;
using Math;
using Rand;
using System.Collections.Generic;
using U   = UnityEngine;

//holds information about how a particle should be emitted at a given point.
//this is an extension of a ParticleEmitter and provides the necessary methods
//to allow emitters to emit particles from rectangles
public class ParticleEmitterRectangle : ParticleEmitter {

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

    //half our width and height
    private float halfWidth_;
    private float halfHeight_;

    //returns the list of params that we can load for this type
	private static List<Loadable> GetLoadableParams(){
        List<Loadable> ret = new List<Loadable>();
        ret.Add( LoadableFloat.CreateInstance( "Width", 0.0f, SetHalfWidth ) );
        ret.Add( LoadableFloat.CreateInstance( "Height", 0.0f, SetHalfHeight ) );
        ret.Add( LoadableBool.CreateInstance( "OrientParticles", true, SetOrient ) );
        ret.Add( LoadableVector2.CreateInstance( "Gravity", Vector2Util.ZERO, SetGravity ) );
        ret.Add( LoadableRange.CreateInstance( "InitialSpeed", Range.ZERO, SetInitialSpeed ) );
        ret.Add( LoadableRange.CreateInstance( "Acceleration", Range.ZERO, SetAcceleration ) );
        ret.Add( LoadableRange.CreateInstance( "AngleRange", Range.ANGLE_RANGE_DEG, SetAngleRng ) );
        return ret;
    }

    //following methods all set a specific value
	private static void SetHalfWidth( object target, float val ) { ( target as ParticleEmitterRectangle ).halfWidth_ = val; }
	private static void SetHalfHeight( object target, float val ) { ( target as ParticleEmitterRectangle ).halfHeight_ = val; }
	private static void SetOrient( object target, bool val ) { ( target as ParticleEmitterRectangle ).orient_ = val; }
	private static void SetGravity( object target, U.Vector2 val ) { ( target as ParticleEmitterRectangle ).gravity_ = val; }
	private static void SetInitialSpeed( object target, Range val ) { ( target as ParticleEmitterRectangle ).initialSpeed_ = val; }
	private static void SetAngleRng( object target, Range val ) { ParticleEmitterRectangle target_ = target as ParticleEmitterRectangle; target_.angleRng_ = val; target_.angleRng_.order(); }
	private static void SetAcceleration( object target, Range val ) {
        ParticleEmitterRectangle target_ = target as ParticleEmitterRectangle;
        target_.acceleration_ = val;
        target_.acceleration_.order();
        target_.initialSpeed_.order();
        target_.angleRng_.order();
        target_.halfHeight_ = target_.halfHeight_ * 0.5f;
        target_.halfWidth_ = target_.halfWidth_ * 0.5f;
    }

    //Default Constructor -- USED FOR LOADING ONLY
    private ParticleEmitterRectangle() {}

    //Constructor --	Creates an emitter for particles across a Rectangle with no fade or alpha
    //
    //Parameters:	width			The width of the emitter
    //				height			The height of the emitter
    //				orientParticles	Our local particle orientiation policy
    //				gravity			The gravity we exert on our particles
    //				initialSpd		Our initial velocity for our particles
    //				accel			Our acceleration for our particles
    public ParticleEmitterRectangle( float width, float height, bool orientParticles,
        U.Vector2 gravity, Range initialSpd, Range accel )
            : this( width, height, orientParticles, gravity, initialSpd, accel,
            Range.ANGLE_RANGE_DEG ) {}

    //Constructor --	Creates an emitter for particles across a Rectangle
    //
    //Parameters:	width		    The width of the emitter
    //				height		    The height of the emitter
    //				orientParticles	Our local particle orientiation policy
    //				gravity			The gravity we exert on our particles
    //				initialSpd		Our initial velocity for our particles
    //				accel			Our acceleration for our particles
    //				angleRange		The range of the angle of the particles
    public ParticleEmitterRectangle( float width, float height, bool orientParticles,
        U.Vector2 gravity, Range initialSpd, Range accel, Range angleRange ) {

        halfWidth_ = width / 2.0f;
        halfHeight_ = height / 2.0f;
        orient_ = orientParticles;
        acceleration_ = accel;
        gravity_ = gravity;
        initialSpeed_ = initialSpd;
        angleRng_ = angleRange;
    }

    //Copy Constructor
    //
    //Parameters:	o	Our parent
	private ParticleEmitterRectangle( ParticleEmitterRectangle o ) : base( o ) {
        halfWidth_ = o.halfWidth_;
        halfHeight_ = o.halfHeight_;
        orient_ = o.orient_;
        acceleration_ = o.acceleration_;
        gravity_ = o.gravity_;
        initialSpeed_ = o.initialSpeed_;
        angleRng_ = o.angleRng_;
    }

	//Returns a Particle with our settings and randomized values
	//
	//Parameters:	graphic		The graphic the particle is using
	//				lifeTime	The lifetime for our particle
	//				killTime	The lifetime for our particle without growing and fading
	//Return:		Particle	A particle with random values from our ranges
	internal override Particle emit( Graphic graphic, float lifeTime, float killTime ) {
        U.Vector2 v;
        v.x = RandomMgr.Instance_.randFloat( -halfWidth_, halfWidth_ );
        v.y = RandomMgr.Instance_.randFloat( -halfHeight_, halfHeight_ );
        float frac = RandomMgr.Instance_.randFloat();
        float angle = angleRng_.getValue( frac );
        v = v + pos_;
        angle = angle + angle_;
        frac = RandomMgr.Instance_.randFloat();
        float initial = initialSpeed_.getValue( frac ) * scale_;
        frac = RandomMgr.Instance_.randFloat();
        float accel = acceleration_.getValue( frac ) * scale_;
        return new Particle( graphic, v, lifeTime, killTime, angle, initial, accel, gravity_, orient_ );
	}

    //Makes a copy of this Object
    //
    //Return:   Object  A copy of the Object
    public override object Clone() {
        return new ParticleEmitterRectangle( this );
    }

} //class ParticleEmitterRectangle

} //namespace Gfx
