/*
 * Runs one shared 2D particle simulation for ragdoll debris and draws every particle into a single
 * Unity mesh. It keeps circular lists of particle objects, box obstacles and magnets, plus a
 * collision tree of shape obstacles. init must run before setBounds, because setBounds frees and
 * rebuilds the four boundary walls that init creates. Each updateGraphics pass lets every object
 * advance, then pushes each particle out of obstacles and toward magnets, and finally despawns or
 * fades particles to keep within the graphic level's hard and soft limits. render then packs one
 * triangle per particle into the mesh, and applyForcePush changes particle velocities directly
 * when called.
 */
using UnityEngine;

using Collision;
using Gfx;
using Math;
using Scene;
using Util;


namespace Ragdoll {
  public class RagdollMgr : SceneObject, IBounded {

    private const float MIN_PUSH_FORCE  = 20;
    /// <summary>
    /// Speed above which a push's speed gain is damped; see the attenuation step in applyForcePush.
    /// </summary>
    private const float SPD_ATTENUATION_LIMIT = 250;

    /// <summary>
    /// Caches the Shader.Find result on first access of DEFAULT_SHADER; it is cleared along with
    /// the instance when play mode resets statics.
    /// </summary>
    private static Shader DefaultShaderRef_   = null;
    private static Shader DEFAULT_SHADER {
      get {
        if (DefaultShaderRef_ == null) {
          DefaultShaderRef_ = Shader.Find("Sprites/Default");
        }
        return DefaultShaderRef_;
      }
    }

    /// <summary>
    /// Created lazily on first access; the constructor is private, so Instance_ is the only way to
    /// get a manager.
    /// </summary>
    private static RagdollMgr InstanceRef_    = null;
    public static RagdollMgr Instance_ {
      get {
        if (InstanceRef_ == null) {
          InstanceRef_      = new RagdollMgr();
        }
        return InstanceRef_;
      }
    }

    /// <summary>
    /// Runs at subsystem registration when a play session starts and resets both static caches, so
    /// a session never reuses the manager or shader from an earlier one, even if statics survive
    /// between sessions.
    /// </summary>
    [RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ExpPlayModeResetStatics() {
      DefaultShaderRef_   = null;
      InstanceRef_        = null;
    }

    /// <summary>
    /// Scratch point shape and the particle it stands for, set by collideWithShapes so the
    /// onCollision callback knows which particle to move.
    /// </summary>
    private CollisionPoint currParticleShape_             = new CollisionPoint(Vector2Util.ZERO);
    private RagdollParticle currParticle_                 = null;
    private CollisionTree<RagdollObstacleShape> shapeObstacleTree_  = new CollisionTree<RagdollObstacleShape>(false);
    /// <summary>
    /// Empty sentinel heads of circular doubly linked lists; loops walk from next_ until they
    /// return to the head, and new entries are appended with addBefore. objects_ starts as
    /// RagdollParticleObject.DUMMY and is used the same way.
    /// </summary>
    private RagdollMagnet magnets_                        = new RagdollMagnet();
    private RagdollObstacleAABB obstacles_                = new RagdollObstacleAABB();
    private RagdollParticleObject objects_                = RagdollParticleObject.DUMMY;
    /// <summary>
    /// Scratch vector shared by the push, collision and magnet code; each use overwrites it first,
    /// and getOverlapWithShape writes into it by ref.
    /// </summary>
    private Vector2 axis_;
    internal RagdollGraphicLevel graphicLvl_              = RagdollGraphicLevel.MID;
    /// <summary>
    /// Scratch copy of the area's position, used by the IArea push.
    /// </summary>
    private Vector2 pos_;
    /// <summary>
    /// Arena rectangle; the four wall obstacles and their graphics are placed just outside it.
    /// </summary>
    private AABBox bounds_;

    /// <summary>
    /// Wall obstacles that keep particles inside bounds_; setBounds rebuilds them each time it
    /// runs.
    /// </summary>
    private RagdollObstacle lWall_, rWall_, tWall_, bWall_;
    private VectorArt sideWallArt_, topWallArt_;
    private GraphicSceneObject lWallObj_, rWallObj_, tWallObj_, bWallObj_; 

    /// <summary>
    /// Mesh buffers reused across render calls, so a frame with an unchanged count allocates
    /// nothing.
    /// </summary>
    private Vector2[] uvs_                 = new Vector2[0];
    private Color32[] colors_              = new Color32[0];
    private Vector3[] vertices_            = new Vector3[0];
    private int[] indices_                 = new int[0];

    internal GameObject gameObj_          = null;

    private Mesh mesh_                    = null;

    private RagdollMgr() {
    }

    public void init(SceneType sceneType, ZGroup zGroup, ZGroup borderZGroup) {
      setSceneType(sceneType);
      setZGroup(zGroup);

      // Outside game mode no GameObject is made, so gameObj_ and mesh_ stay null.
      if (EditorUtilWrapper.IN_GAME_MODE) {
        gameObj_ = new GameObject("RagdollMgr", typeof(MeshRenderer), typeof(MeshFilter));
        var renderer = gameObj_.GetComponent<Renderer>();

        var meshFilter  = gameObj_.GetComponent<MeshFilter>();
        // MeshFilter.mesh gives this object its own mesh instance, which render refills.
        mesh_           = meshFilter.mesh;

        // A white texture under the sprite shader lets the per-vertex colors written in render set
        // each particle's color.
        renderer.material             = new Material(DEFAULT_SHADER);
        renderer.material.mainTexture = ColorUtil.GetColorTexture(ColorUtil.WHITE);
        renderer.shadowCastingMode    = UnityEngine.Rendering.ShadowCastingMode.Off;
        renderer.receiveShadows       = false;

        setGameObjRef(gameObj_);
      }

      // Each wall box reaches float.MinValue or float.MaxValue on three sides and ends at one edge
      // of bounds_, so any particle past that edge falls inside it and collideWithObstacles pushes
      // it out.
      var aabb = new AABBox(float.MinValue, bounds_.l_, float.MinValue, float.MaxValue);
      lWall_   = createRagdollObstacle(aabb);

      aabb.reset(bounds_.r_, float.MaxValue, float.MinValue, float.MaxValue);
      rWall_   = createRagdollObstacle(aabb);

      aabb.reset(float.MinValue, float.MaxValue, float.MinValue, bounds_.b_);
      tWall_   = createRagdollObstacle(aabb);

      aabb.reset(float.MinValue, float.MaxValue, bounds_.t_ , float.MaxValue);
      bWall_   = createRagdollObstacle(aabb);

      // Each art object is shared by two wall graphics.
      sideWallArt_ = new VectorArt(-250, 250, -1000, 1000, ColorUtil.CLEAR, 
                                   0, ColorUtil.BLACK);
      topWallArt_  = new VectorArt(-1000, 1000, -250, 250, ColorUtil.CLEAR, 
                                   0, ColorUtil.BLACK);

      lWallObj_    = new GraphicSceneObject(sideWallArt_, sceneType_, borderZGroup);
      rWallObj_    = new GraphicSceneObject(sideWallArt_, sceneType_, borderZGroup);
      tWallObj_    = new GraphicSceneObject(topWallArt_, sceneType_, borderZGroup);
      bWallObj_    = new GraphicSceneObject(topWallArt_, sceneType_, borderZGroup);

      SceneMgr.Instance_.addSceneObject(lWallObj_);
      SceneMgr.Instance_.addSceneObject(rWallObj_);
      SceneMgr.Instance_.addSceneObject(tWallObj_);
      SceneMgr.Instance_.addSceneObject(bWallObj_);

      // Each graphic is centered half its width (or height) outside the matching bounds_ edge, so
      // its inner edge lies on that edge; for example, with l_ = 0 and width_ 500 the center x is
      // -250.
      var pos      = new Vector2(bounds_.l_ - sideWallArt_.width_ * 0.5f, bounds_.center_.y);
      lWallObj_.moveTo(pos);

      pos.x = bounds_.r_ + sideWallArt_.width_ * 0.5f;
      rWallObj_.moveTo(pos);

      pos.x = bounds_.center_.x;
      pos.y = bounds_.b_ - topWallArt_.height_ * 0.5f;
      tWallObj_.moveTo(pos);

      pos.y = bounds_.t_ + topWallArt_.height_ * 0.5f;
      bWallObj_.moveTo(pos);

      SceneMgr.Instance_.addSceneObject(this);
    }

    public void setGraphicLevel(RagdollGraphicLevel level) {
      graphicLvl_ = level;
    }
    public RagdollGraphicLevel getGraphicLevel() {
      return graphicLvl_;
    }
    /// <summary>
    /// The shorter overloads pass a null zGroup, which leaves the wall z group unchanged, and show
    /// the walls.
    /// </summary>
    public void setBounds(AABBox bounds, SceneType sceneType) {
      setBounds(bounds, sceneType, null, true);
    }
    public void setBounds(AABBox bounds, SceneType sceneType, ZGroup zGroup) {
      setBounds(bounds, sceneType, zGroup, true);
    }
    /// <summary>
    /// Replaces the arena: the four old wall obstacles are unlinked and new ones are built from the
    /// new rectangle, while other obstacles, particles and magnets stay as they are. Throws if init
    /// has not yet created the walls.
    /// </summary>
    public void setBounds(AABBox bounds, SceneType sceneType, ZGroup zGroup, bool showBounds) {
      bounds_ = bounds;
      setSceneType(sceneType);
      
      lWall_.free();
      rWall_.free();
      tWall_.free();
      bWall_.free();

      var aabb = new AABBox(float.MinValue, bounds_.l_, float.MinValue, float.MaxValue);
      lWall_   = createRagdollObstacle(aabb);

      aabb.reset(bounds_.r_, float.MaxValue, float.MinValue, float.MaxValue);
      rWall_   = createRagdollObstacle(aabb);

      aabb.reset(float.MinValue, float.MaxValue, float.MinValue, bounds_.b_);
      tWall_   = createRagdollObstacle(aabb);

      aabb.reset(float.MinValue, float.MaxValue, bounds_.t_ , float.MaxValue);
      bWall_   = createRagdollObstacle(aabb);
      
      var pos  = new Vector2(bounds_.l_ - sideWallArt_.width_ * 0.5f, bounds.center_.y);
      lWallObj_.moveTo(pos);

      pos.x = bounds_.r_ + sideWallArt_.width_ * 0.5f;
      rWallObj_.moveTo(pos);

      pos.x = bounds_.center_.x;
      pos.y = bounds_.b_ - topWallArt_.height_ * 0.5f;
      tWallObj_.moveTo(pos);

      pos.y = bounds_.t_ + topWallArt_.height_ * 0.5f;
      bWallObj_.moveTo(pos);

      // A null zGroup leaves the wall graphics in their current group.
      if (zGroup != null) {
        lWallObj_.setZGroup(zGroup);
        rWallObj_.setZGroup(zGroup);
        tWallObj_.setZGroup(zGroup);
        bWallObj_.setZGroup(zGroup);
      }

      lWallObj_.setVisible(showBounds);
      rWallObj_.setVisible(showBounds);
      tWallObj_.setVisible(showBounds);
      bWallObj_.setVisible(showBounds);
    }

    public AABBox getBounds() {
      return bounds_;
    }

    public bool insideBounds(Vector2 pos) {
      return bounds_.containsPos(pos);
    }
    /// <summary>
    /// True only when the boxes overlap by more than one unit on both axes; for example, bounds_.r_
    /// = 100 against a box with l_ = 99.5 overlaps by 0.5 and returns false, so touching alone
    /// never counts.
    /// </summary>
    public bool collidesWithBounds(AABBox bounds) {
      return bounds_.r_ - bounds.l_ > 1 && bounds.r_ - bounds_.l_ > 1 &&
             bounds_.t_ - bounds.b_ > 1 && bounds.t_ - bounds_.b_ > 1;
    }

    public RagdollMagnet createRagdollMagnet(Vector2 pos, float radius, float force) {
      var magnet = new RagdollMagnet(pos, radius, force);
      magnets_.addBefore(magnet);
      return magnet;
    }
    public RagdollObstacle createRagdollObstacle(AABBox bounds) {
      var obstacle = new RagdollObstacleAABB(bounds);
      obstacles_.addBefore(obstacle);
      return obstacle;
    }
    /// <summary>
    /// Shape obstacles go into shapeObstacleTree_ rather than a list, so collideWithShapes only
    /// visits the shapes the tree reports for each particle.
    /// </summary>
    public RagdollObstacle createRagdollObstacle(CollisionShape shape) {
      var obstacle = new RagdollObstacleShape(shape);
      shapeObstacleTree_.addObject(obstacle);
      return obstacle;
    }
    public RagdollParticleObject createRagdollParticleObject(RagdollParticleType type) {
      return createRagdollParticleObject(type, Vector2.zero);
    }
    /// <summary>
    /// The object is linked at the end of objects_, so later passes update, limit and draw it along
    /// with all the others.
    /// </summary>
    public RagdollParticleObject createRagdollParticleObject(RagdollParticleType type, Vector2 pos) {
      var obj = new RagdollParticleObject(type, this, pos);
      objects_.addBefore(obj);
      return obj;
    }

    /// <summary>
    /// A coneAngle of 180 takes the full-circle path below.
    /// </summary>
    public void applyForcePush(Vector2 pos, float radius, float force) {
      applyForcePush(pos, radius, force, 0, 180);
    }
    /// <summary>
    /// Pushes each particle within radius of pos straight away from pos. When coneAngle is below
    /// 180, only particles whose bearing from pos lies within coneAngle degrees of coneDir on
    /// either side are pushed; coneDir 90 with coneAngle 30 covers bearings between 60 and 120.
    /// </summary>
    public void applyForcePush(Vector2 pos, float radius, float force, float coneDir, float coneAngle) {
      var rSqrd = radius * radius;

      if (coneAngle < 180) {
        // C# % keeps the sign of its left operand, so adding 360 first maps any coneDir from -360
        // up into [0, 360); for example, -90 becomes 270.
        coneDir = (coneDir + 360) % 360; 
        for (var obj = objects_.next_; obj != objects_; obj = obj.next_) {
          for (var particle = obj.particles_.next_; particle != null; particle = particle.next_) {
            axis_.x = particle.pos_.x - pos.x;
            axis_.y = particle.pos_.y - pos.y;
            var dist = axis_.x * axis_.x + axis_.y * axis_.y;
            if (rSqrd > dist) {
              // The bearing is mapped into [0, 360), and its absolute difference from coneDir,
              // folded past 180, gives the shortest angular gap in [0, 180]; for example, coneDir
              // 350 and bearing 10 give |10 - 350| = 340, folded to 20.
              var angle = (Mathf.Atan2(axis_.y, axis_.x) * Mathf.Rad2Deg + 360) % 360 
                - coneDir;
              if (angle < 0) {
                angle = -angle;
              }
              if (angle > 180) {
                angle = 360 - angle;
              }
              if (angle < coneAngle) {

                // Strength falls off linearly with squared distance, from full force at pos to
                // zero at radius; for example, radius 10 and a particle 5 away give (1 - 25/100) *
                // force = 0.75 * force.
                var scale = (1 - dist / rSqrd) * force;
                // A particle exactly at pos keeps a zero axis_, so it gets no push.
                if (dist != 0) {
                  var distSqrt = Mathf.Sqrt(dist);
                  axis_.x /= distSqrt;
                  axis_.y /= distSqrt;
                }

                // Velocity is stored as unit dir_ times speed_; the impulse is added to the full
                // velocity, which is then split again.
                particle.dir_.x = particle.dir_.x * particle.speed_ + axis_.x * scale;
                particle.dir_.y = particle.dir_.y * particle.speed_ + axis_.y * scale;
                float speed     = particle.dir_.magnitude;
                // Only gains that end above SPD_ATTENUATION_LIMIT are damped: the new speed
                // becomes the old speed plus the square root of the excess over the larger of the
                // old speed and the limit. For example, speed_ 100 pushed to 350 gives 100 +
                // sqrt(100) = 110, and speed_ 300 pushed to 400 gives 300 + sqrt(100) = 310.
                if (speed > particle.speed_ && speed > SPD_ATTENUATION_LIMIT) {
                  float min   = Mathf.Max(particle.speed_, SPD_ATTENUATION_LIMIT); 
                  speed       = particle.speed_ + Mathf.Sqrt(speed - min);
                }
                particle.speed_ = speed;
                // If the velocity cancels to nothing, Unity's Normalize leaves dir_ as a zero
                // vector, with speed_ 0.
                particle.dir_.Normalize();
              }
            }
          }
        }
        return;
      }

      // The same impulse as above, without the bearing test.
      for (var obj = objects_.next_; obj != objects_; obj = obj.next_) {
        for (var particle = obj.particles_.next_; particle != null; particle = particle.next_) {
          axis_.x = particle.pos_.x - pos.x;
          axis_.y = particle.pos_.y - pos.y;
          var dist = axis_.sqrMagnitude; 
          if (rSqrd > dist) {

            var scale = (1 - dist / rSqrd) * force;
            if (dist != 0) {
              var distSqrt = Mathf.Sqrt(dist);
              axis_.x /= distSqrt;
              axis_.y /= distSqrt;
            }

            particle.dir_.x = particle.dir_.x * particle.speed_ + axis_.x * scale;
            particle.dir_.y = particle.dir_.y * particle.speed_ + axis_.y * scale;
            float speed     = particle.dir_.magnitude;
            if (speed > particle.speed_ && speed > SPD_ATTENUATION_LIMIT) {
              float min   = Mathf.Max(particle.speed_, SPD_ATTENUATION_LIMIT); 
              speed       = particle.speed_ + Mathf.Sqrt(speed - min);
            }
            particle.speed_ = speed;
            particle.dir_.Normalize();
          }
        }
      }
    }

    /// <summary>
    /// Pushes each particle the area reports as containing, outward from the area's position, with
    /// falloff measured against getRadius.
    /// </summary>
    public void applyForcePush(IArea shape, float force) {
      var rSqrd = shape.getRadius() * shape.getRadius();
      pos_      = shape.getPosition(); 
      for (var obj = objects_.next_; obj != objects_; obj = obj.next_) {
        for (var particle = obj.particles_.next_; particle != null; particle = particle.next_) {
          if (shape.containsPos(particle.pos_)) {
            axis_.x = particle.pos_.x - pos_.x;
            axis_.y = particle.pos_.y - pos_.y;
            var dist = axis_.sqrMagnitude; 
            // Normalize leaves axis_ at zero for a particle exactly at the center, so that
            // particle gets no push.
            axis_.Normalize();
            var scale = (1 - dist / rSqrd) * force;
            particle.dir_.x = particle.dir_.x * particle.speed_ + axis_.x * scale;
            particle.dir_.y = particle.dir_.y * particle.speed_ + axis_.y * scale;
            float speed     = particle.dir_.magnitude;
            if (speed > particle.speed_ && speed > SPD_ATTENUATION_LIMIT) {
              float min   = Mathf.Max(particle.speed_, SPD_ATTENUATION_LIMIT); 
              speed       = particle.speed_ + Mathf.Sqrt(speed - min);
            }
            particle.speed_ = speed;
            particle.dir_.Normalize();
          }
        }
      }
    }

    /// <summary>
    /// Each object advances first, then each of its particles is corrected against box obstacles,
    /// then shape obstacles, then magnets. After that, counts are trimmed: the hard limit removes
    /// particles outright, while the soft limit only starts fade-outs.
    /// </summary>
    public void updateGraphics(float elapsedTime) {
      for (var obj = objects_.next_; obj != objects_; obj = obj.next_) {
        obj.updateGraphics(elapsedTime);
        for (var particle = obj.particles_.next_; particle != null; particle = particle.next_) {
          collideWithObstacles(particle);
          collideWithShapes(particle);
          handleMagnets(particle, elapsedTime);
        }
      }

      var total      = getTotalParticles();
      // For example, hardLimit_ 1000 with 1100 particles gives extraParts 100.
      var extraParts = total - graphicLvl_.hardLimit_;
      // Too many particles, must despawn some to hit particle limit
      if (extraParts > 0) {
        // total is lowered to the count expected after the removals, so the soft-limit check below
        // works from it.
        total     -= extraParts;

        // Despawn particles that were already fading out
        extraParts = despawnFadingOutParticles(extraParts);

        // Still too many particles, must start fading out new particles to hit total count
        for (; extraParts > 0; extraParts = getNextParticleObjectToFinish().despawnParticles(extraParts));
      }

      var numFadingOut = getTotalParticlesFadingOut();
      // Particles already fading count toward the soft limit's goal, so only solid ones beyond
      // softLimit_ are faded. Each fadeParticlesOut or despawnParticles call returns how many are
      // still owed, and the loops move on to the next chosen object until that reaches zero.
      var extraAlive = total - numFadingOut - graphicLvl_.softLimit_;
      // Too many particles, must fade out some to hit particle limit
      for (; extraAlive > 0; extraAlive = getNextParticleObjectToFinishWithSolidParticles().fadeParticlesOut(extraAlive));
    }

    /// <summary>
    /// Draws from objects with fading particles, soonest-ending first, and returns the count still
    /// owed. Stops early once no object has fading particles left.
    /// </summary>
    private int despawnFadingOutParticles(int particlesToDespawn) {
      for (var obj = getNextParticleObjectWithFadingOutParticles(); 
           obj != null && particlesToDespawn > 0;
           particlesToDespawn = obj.despawnFadingOutParticles(particlesToDespawn), obj = getNextParticleObjectWithFadingOutParticles());
      return particlesToDespawn;
    }

    /// <summary>
    /// Picks the particle-holding object with the smallest getDurationLeft below float.MaxValue;
    /// ties keep the earliest in the list, and null is returned when no object qualifies.
    /// </summary>
    private RagdollParticleObject getNextParticleObjectToFinish() {
      var min    = float.MaxValue; 
      RagdollParticleObject obj = null;
      for (var currObj = objects_.next_; currObj != objects_; currObj = currObj.next_) {
        if (currObj.particleCount_ > 0) {
          var time = currObj.getDurationLeft(); 
          if (time < min) {
            min = time;
            obj = currObj;
          }
        }
      }
      return obj;

    }
    /// <summary>
    /// The same choice, limited to objects that have fading particles.
    /// </summary>
    private RagdollParticleObject getNextParticleObjectWithFadingOutParticles() {
      var min    = float.MaxValue; 
      RagdollParticleObject obj = null;
      for (var currObj = objects_.next_; currObj != objects_; currObj = currObj.next_) {
        if (currObj.particlesFadingOut_ > 0) {
          var time = currObj.getDurationLeft(); 
          if (time < min) {
            min = time;
            obj = currObj;
          }
        }
      }
      return obj;

    }
    /// <summary>
    /// The same choice, limited to objects with more particles than are fading, that is, with solid
    /// ones left.
    /// </summary>
    private RagdollParticleObject getNextParticleObjectToFinishWithSolidParticles() {
      var min    = float.MaxValue; 
      RagdollParticleObject obj = null;
      for (var currObj = objects_.next_; currObj != objects_; currObj = currObj.next_) {
        if (currObj.particleCount_ > currObj.particlesFadingOut_) {
          var time = currObj.getDurationLeft(); 
          if (time < min) {
            min = time;
            obj = currObj;
          }
        }
      }
      return obj;
    }

    /// <summary>
    /// Only strict interiors count, so a particle on a box edge is left alone. Depth on each axis
    /// is measured to the edge on the particle's side of the center, and the shallower axis wins,
    /// with ties going to y; for example, a 0..10 box and particle (1, 5) give xDist 1 and yDist 5,
    /// so the particle is pushed 1 unit left.
    /// </summary>
    private void collideWithObstacles(RagdollParticle particle) {
      for (var obstacle = obstacles_.next_; obstacle != obstacles_; 
           obstacle = obstacle.next_) {
        if (particle.pos_.x > obstacle.bounds_.l_ &&
            particle.pos_.x < obstacle.bounds_.r_ &&
            particle.pos_.y > obstacle.bounds_.b_ &&
            particle.pos_.y < obstacle.bounds_.t_) {

          var xDist = particle.pos_.x < obstacle.bounds_.center_.x ? 
            particle.pos_.x - obstacle.bounds_.l_ :
            obstacle.bounds_.r_ - particle.pos_.x;
          var yDist = particle.pos_.y < obstacle.bounds_.center_.y ? 
            particle.pos_.y - obstacle.bounds_.b_ :
            obstacle.bounds_.t_ - particle.pos_.y;
          if (xDist < yDist) {
            axis_.x = 1;
            axis_.y = 0; 

            // Subtracting twice dir_.x flips it, but only while the particle still moves inward; a
            // particle already moving out keeps its direction.
            var dot = particle.dir_.x * 2;
            // From the left side
            if (particle.pos_.x < obstacle.bounds_.center_.x) {
              if (dot > 0) {
                particle.dir_.x -= dot; 
              }
              axis_.x *= -xDist;
            }
            // From the right side
            else {
              if (dot < 0) {
                particle.dir_.x -= dot; 
              }
              axis_.x *= xDist;
            }
            // The push out, equal to the depth, is added to force_ and not to pos_.
            particle.force_.x += axis_.x;
          }
          // Y-axis
          else {
            axis_.x = 0;
            axis_.y = 1; 

            var dot = particle.dir_.y * 2;
            if (particle.pos_.y < obstacle.bounds_.center_.y) {
              if (dot > 0) {
                particle.dir_.y -= dot; 
              }
              axis_.y *= -yDist;
            }
            else {
              if (dot < 0) {
                particle.dir_.y -= dot; 
              }
              axis_.y *= yDist;
            }
            particle.force_.y += axis_.y;
          }
        }
      }
    }

    /// <summary>
    /// Stores the particle and moves the scratch point onto it; the tree then calls onCollision for
    /// each shape it reports as hit.
    /// </summary>
    private void collideWithShapes(RagdollParticle particle) {
      currParticle_ = particle;
      currParticleShape_.reset(particle.pos_);
      shapeObstacleTree_.onCollisions(currParticleShape_, onCollision);
    }
    /// <summary>
    /// getOverlapWithShape returns the overlap depth and writes the separating axis into axis_. The
    /// particle's side comes from comparing both positions projected on that axis; as with boxes,
    /// an inward velocity component is reflected and a push of the overlap is added to force_.
    /// </summary>
    private void onCollision(RagdollObstacleShape obstacle) {
      var overlap = obstacle.getOverlapWithShape(currParticleShape_, ref axis_);
      // Scaling by slightly more than one makes the push exceed the overlap by a hair.
      overlap *= 1.00001f;
      var dot = Vector2Util.Dot(currParticle_.dir_, axis_);
      dot *= 2;
      if (Vector2Util.Dot(currParticle_.pos_, axis_) < 
          Vector2Util.Dot(obstacle.pos_, axis_)) {
        if (dot > 0) {
          currParticle_.dir_ -= dot * axis_;
        }
        axis_ *= -overlap;
      }
      else {
        if (dot < 0) {
          currParticle_.dir_ -= dot * axis_;
        }
        axis_ *= overlap;
      }
      currParticle_.force_ += axis_;
    }

    /// <summary>
    /// Unlike pushes, the pull is constant over the whole radius, scaled by elapsedTime, and not
    /// damped by SPD_ATTENUATION_LIMIT; a particle at the magnet's center gets no pull.
    /// </summary>
    private void handleMagnets(RagdollParticle particle, float elapsedTime) {
      for (var magnet = magnets_.next_; magnet != magnets_; magnet = magnet.next_) {
        axis_.x = magnet.pos_.x - particle.pos_.x;
        axis_.y = magnet.pos_.y - particle.pos_.y;
        var dist = axis_.sqrMagnitude; 
        // Particle is affected by the magnet
        if (dist < magnet.rSqrd_) {
          if (dist != 0) {
            dist            = Mathf.Sqrt(dist);
            axis_.x        /= dist; 
            axis_.y        /= dist;
          }
          particle.dir_.x     = particle.dir_.x * particle.speed_ + axis_.x * magnet.force_ * elapsedTime;
          particle.dir_.y     = particle.dir_.y * particle.speed_ + axis_.y * magnet.force_ * elapsedTime;
          particle.speed_     = particle.dir_.magnitude;
          particle.dir_.Normalize();
          // Set on every pass where the particle is within a magnet's radius.
          particle.ignoreFriction_ = true;
        }
      }
    }


    /// <summary>
    /// Builds one triangle, with three vertices, per particle.
    /// </summary>
    public override void render() {
      var totalPts        = getTotalParticles() * 3;
      // The vertex arrays only grow, so after a drop in count they keep spare slots; indices_ is
      // resized to exactly totalPts so the triangle list matches the current count.
      if (uvs_.Length < totalPts) {
        uvs_              = new Vector2[totalPts];
        colors_           = new Color32[totalPts];
        vertices_         = new Vector3[totalPts];
      }
      if (indices_.Length != totalPts) {
        indices_          = new int[totalPts];
      }

      int idx             = 0; 
      // updateMeshAsTri writes from idx and returns the next free index, which chains all objects
      // into one buffer.
      for (var obj = objects_.next_; obj != objects_; 
           obj = obj.next_) {
        idx               = obj.updateMeshAsTri(idx, uvs_, 
                                                colors_, vertices_,
                                                indices_);
      }

      // Clear drops the old triangle list first, which Unity needs when the new vertex array has a
      // different length.
      mesh_.Clear();
      mesh_.vertices      = vertices_;
      mesh_.triangles      = indices_;
      mesh_.uv            = uvs_;
      mesh_.colors32      = colors_;
    }

    private int getTotalParticles() {
      int tally = 0;
      for (var obj = objects_.next_; obj != objects_; obj = obj.next_) {
        tally += obj.particleCount_;
      }
      return tally;
    }

    private int getTotalParticlesFadingOut() {
      int tally = 0;
      for (var obj = objects_.next_; obj != objects_; obj = obj.next_) {
        tally += obj.particlesFadingOut_;
      }
      return tally;
    }

    /// <summary>
    /// The manager is a singleton, so cloning always throws.
    /// </summary>
    public override object Clone() {
		throw new System.Exception("Can't Clone RagdollMgr");
    }
  }
}
