using UnityEngine;

using System.Collections.Generic;

using Util;
using Gfx;
using Collision;
using Math;
using Scene;

namespace Ui {
  public class TimerShape : IMoveable, IFreeable {
    // NOTE: This is the orientation at 0%
    private Vector2 center_;
    private Vector2 topPoint_;
    private GraphicSceneObject shapeObj_;
    private List<Vector2> shapePoints_ = new List<Vector2>();
    private List<CollisionRay> shapeSides_ = new List<CollisionRay>();
    private Color color_;

    // NOTE: These variables are used for testing collisions - creating
    //       them once saves time
    private CollisionRay ray_;
    private CollisionPoly poly_;

    private float ratio_;  // NOTE: This is a 0-1 representation of the % of
                           //       the timer shape that is shown

    public TimerShape(List<Vector2> shapePoints, Vector2 center, Color shapeColor,
                      SceneType sceneType)
      : this (shapePoints, center, shapeColor, sceneType, ZGroup.DEFAULT, 0)
    { }

    public TimerShape(List<Vector2> shapePoints, Vector2 center, Color shapeColor,
                      SceneType sceneType, ZGroup zGroup)
      : this(shapePoints, center, shapeColor, sceneType, zGroup, 0)
    { }

    public TimerShape(List<Vector2> shapePoints, Vector2 center, Color shapeColor,
                      SceneType sceneType, ZGroup zGroup, int zIndex) {
      color_ = shapeColor;
      center_ = center;

      poly_ = new CollisionPoly(shapePoints);
      ray_ = new CollisionRay(center_, center_ + poly_.getRadius() *
                                                 Vector2Util.NEG_UNIT_Y);

      int closestX = 0;
      float minXAngle = float.MaxValue;

      // NOTE: modifies shape points such that first shape point is the closest to y axis to the right
      Vector2 last = shapePoints.Last();
      int n = shapePoints.Count;
      for (int i = 0; i < n; ++i) {
        Vector2 vector = shapePoints[i];
        CollisionRay ray = new CollisionRay(last, vector);

        shapePoints_.Add(vector);
        shapeSides_.Add(ray);

        last = vector;

        float vectorAngle = Vector2Util.GetOrientation(vector - center) + 90.0f + 0.001f;
        vectorAngle = MathUtil.PositiveAngle(vectorAngle);

        if (vectorAngle < minXAngle) {
          minXAngle = vectorAngle;
          closestX = i;
        }

        if (ray.collidesWith(ray_)) {
          topPoint_ = ray.getIntersectionOfCollidingRays(ray_);
        }
      }

      // NOTE: Reshuffle, so that vectors are ordered in a clockwise iteration
      // starting with the closest x vector
      for (; closestX > 0; --closestX) {
        shapePoints_.Add(shapePoints_.Shift());
        shapeSides_.Add(shapeSides_.Shift());
      }

      shapeObj_ = new GraphicSceneObject(Gfx.Graphic.DEFAULT_GFX, sceneType, zGroup,
                                         zIndex);
      SceneMgr.Instance_.addSceneObject(shapeObj_);

      ratio_ = 0.0f;
      setTimerRatio(1.0f);
    }

    public void setAlpha(float alpha) {
      shapeObj_.setAlpha(alpha);
    }

    public void setTimerRatio(float ratio) {
      if (ratio_ != ratio) {
        List<Vector2> vectors = new List<Vector2>();
        vectors.Add(topPoint_);
        vectors.Add(center_);

        float renderAngleOffset = (ratio * 360.0f) - 90.0f;
        Vector2 renderAngle = Math.Vector2Util.Create(renderAngleOffset, 1.0f);

        // set variables for collision detection
        ray_.resetRay(center_, center_ + renderAngle * poly_.getRadius());
        int startI = 0;
        int n = shapeSides_.Count;
        Vector2 targetIntersection = topPoint_;

        // NOTE: Find the intersection of the ray of the shape that collided with the angle of the timer ratio
        // bottleneck in calculating timerArt only if ms becomes a problem instead of this entire function
        for (; startI < n; ++startI) {
          CollisionRay ray = shapeSides_[startI];
          if (ray.collidesWith(ray_)) {
            targetIntersection = ray.getIntersectionOfCollidingRays(ray_);
            break;
          }
        }

        vectors.Add(targetIntersection);

        for (; startI < n && !(startI == 0 && !(ratio_ < 0.5f)); ++startI) {
          vectors.Add(shapePoints_[startI]);
        }

        VectorArt timerArt = new VectorArt(vectors, true,
                                           ColorUtil.CLEAR, 0.0f, color_);
        timerArt.setAlpha(0.35f);

        Gfx.Graphic g = new Gfx.Graphic(timerArt);
        shapeObj_.setGraphic(g);

        g.free();
        timerArt.free();

        ratio_ = ratio;
      }
    }

    public void move(Vector2 dist) {
      shapeObj_.move(dist);
    }

    public void moveTo(Vector2 pos) {
      shapeObj_.moveTo(pos);
    }

    public Vector2 getPosition() {
      return shapeObj_.getPosition();
    }

    public void setVisible(bool visible) {
      shapeObj_.setVisible(visible);
    }

    public bool getVisible() {
      return shapeObj_.getVisible();
    }

    public void setZGroup(ZGroup zGroup) {
      shapeObj_.setZGroup(zGroup);
    }

    public ZGroup getZGroup() {
      return shapeObj_.getZGroup();
    }

    public void setZIndex(float z) {
      shapeObj_.setZIndex(z);
    }

    public float getZIndex() {
      return shapeObj_.getZIndex();
    }

    public void free() {
      shapeObj_.free();
    }
  }
}
