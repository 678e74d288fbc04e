/*
 * Wraps one owned Graphic as a scene object: most setters and getters forward to gfx_, while the
 * object itself handles ownership, stopping through the time ratio and membership in the manager's
 * sprite list. Constructors either clone the given graphic or take it over through a ref
 * parameter, then subscribe to GraphicMgr, which records the group active at that moment as the
 * object's group. The prev_ and next_ fields make each instance a node of GraphicMgr's circular
 * doubly linked list, headed by a sentinel built with the internal constructor. free unsubscribes
 * and releases the graphic, leaving gfx_ null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Util;
using Math;
using Scene;
using Limbo;

namespace Gfx {
  // A Scene Object that can be rendered on screen. Unlike other scene objects, a graphic scene object
  // does not implement the actual rendering, but instead owns a graphic and delegates the rendering to it.
  public class GraphicSceneObject : SceneObject, IUiElement, IFadeable, IScalableUniform {

    // List ---------------------
    internal void removeFromList() {
      // Unlinks the node and points it at itself, so removing a node that is already unlinked
      // changes nothing.
      prev_.next_ = next_;
      next_.prev_ = prev_;
      prev_ = this;
      next_ = this;
    }
    internal void addAfter(GraphicSceneObject o) {
      // Splices o between this and next_; on the sentinel this puts o at the head.
      o.next_ = next_;
      o.prev_ = this;
      next_.prev_ = o;
      next_ = o;
    }
    internal void addBefore(GraphicSceneObject o) {
      // Splices o between prev_ and this, overwriting o's old links, so o must not already be in a
      // list; on the sentinel this appends o at the tail.
      o.next_ = this;
      o.prev_ = prev_;
      prev_.next_ = o;
      prev_ = o;
    }
    // Single list -----------------
    internal void subscribe() {
      // The subscribed_ guard keeps a second call from inserting the node twice; group_ takes the
      // group active now, so an object belongs to the group active when it was created.
      if (!subscribed_) {
        subscribed_ = true;
        GraphicMgr.Instance_.subscribeSceneObj(this);
        group_ = GraphicMgr.Instance_.activeGroup_;
      }
    }
    internal void unsubscribe() {
      // Inside GraphicMgr.update the removal is only queued, so the node stays linked until that
      // update finishes.
      if (subscribed_) {
        subscribed_ = false;
        GraphicMgr.Instance_.unsubcribleSceneObj(this);
      }
    }
    internal GraphicSceneObject prev_, next_;     // Prev and next pointers of the doubly linked list.
    internal bool subscribed_ = false;
    // The graphic group this scene object belongs to. Will be updated and rendered if the group is
    // active.
    internal GraphicGroup group_;

    // -----------------------------

    // Null constructor for the sentinel, should never be exposed to client.
    internal GraphicSceneObject() {
      // The sentinel has no graphic and links to itself, which is the empty-list state that
      // GraphicMgr's loops stop on.
      gfx_ = null;
      timeRatio_ = 1f;
      stopped_ = false;
      renderable_ = false;
      next_ = this;
      prev_ = this;
    }

    public GraphicSceneObject(Graphic graphic, Vector2 pos, SceneType sceneType, ZGroup zGroup, float z = 0) :
      this(graphic, sceneType, zGroup, z) {
      gfx_.moveTo(pos);
    }
    public GraphicSceneObject(Graphic graphic, Vector2 pos, SceneType sceneType) :
      this(graphic, pos, sceneType, ZGroup.DEFAULT, 0) { }
    public GraphicSceneObject(Graphic graphic, SceneType sceneType, ZGroup zGroup, float z = 0) :
      base(sceneType, zGroup, z) {
      // Clones the argument so the caller keeps ownership of its own graphic and may free it
      // separately.
      gfx_ = graphic.Clone() as Graphic;
      // Set the game object pointer in the base class. This is used to make sorting faster.
      setGameObjRef(gfx_.gameObj_);

      timeRatio_ = 1.0f;
      stopped_ = false;

      renderable_ = gfx_.isRenderable();
      // Self-linking before subscribe gives the node valid links even while its insertion is still
      // queued.
      next_ = this;
      prev_ = this;

      subscribe();
    }
    public GraphicSceneObject(Graphic graphic, SceneType sceneType, ZGroup zGroup) :
      this(graphic, sceneType, zGroup, z: 0) { }
    public GraphicSceneObject(Graphic graphic, SceneType sceneType) :
      this(graphic, sceneType, ZGroup.DEFAULT, z: 0) { }

    public GraphicSceneObject(ref Graphic graphic, Vector2 pos, SceneType sceneType) :
      this(ref graphic, pos, sceneType, ZGroup.DEFAULT, z: 0) { }
    public GraphicSceneObject(ref Graphic graphic, Vector2 pos, SceneType sceneType, ZGroup zGroup, float z = 0) :
      this(ref graphic, sceneType, zGroup, z) {
      gfx_.moveTo(pos);
    }
    // Constructor that does not clone the graphic. Instead the graphic is reset (nulled) and the scen object
    // copies the pointer to the graphic owned by the input graphic.  For param documentation above.
    public GraphicSceneObject(ref Graphic graphic, SceneType sceneType, ZGroup zGroup, float z = 0) :
    base(sceneType, zGroup, z) {
      // Takes over the caller's graphic without cloning and nulls the caller's variable, so only
      // this object holds and frees it.
      gfx_ = graphic;
      graphic = null;
      setGameObjRef(gfx_.gameObj_);

      timeRatio_ = 1.0f;
      stopped_ = false;
      renderable_ = gfx_.isRenderable();

      next_ = this;
      prev_ = this;

      subscribe();
    }

    public GraphicSceneObject(ref Graphic graphic, SceneType sceneType) :
      this(ref graphic, sceneType, ZGroup.DEFAULT, z: 0) { }

    // Copy Constructor
    GraphicSceneObject(GraphicSceneObject o) :
      this(o.gfx_, o.getSceneType(), o.getZGroup(), o.getZIndex()) {
      // Built through the cloning constructor with o.gfx_, so the copy gets its own graphic;
      // timeRatio_ and stopped_ are copied so resume on the copy restores the ratio o saved when
      // it was stopped.
      timeRatio_ = o.timeRatio_;
      stopped_ = o.stopped_;
      renderable_ = o.renderable_;
    }

    // IUiElement impl
    public float width_ {
      get {
        return gfx_.width_;
      }
    }
    public float height_ {
      get {
        return gfx_.height_;
      }
    }

    public AABBox getBounds() {
      return gfx_.getBounds();
    }

    public UnityEngine.Vector2 getMinDims() {
      return gfx_.getBounds().dims_;
    }

    public void updateLayout(AABBox allocatedBounds) {
      // Moves by the difference of centres so the graphic ends centred in the allocated box; an
      // allocated centre of (10, 5) and a current centre of (4, 1) give a move of (6, 4).
      move(allocatedBounds.center_ - gfx_.getBounds().center_);
    }

    public override void update(float elapsedTime) {
      base.update(elapsedTime);
      gfx_.update(elapsedTime);
    }

    public override bool isFinished() {
      // Finished only when both the scene object logic and the graphic report finished.
      return base.isFinished() && gfx_.isFinished();
    }

    public override void finish() {
      // Finishes the scene object, can still video animation
      // until completion but not any other custom update code.
      base.finish();
      gfx_.finish();
    }

    public void finishInTime(float time) {
      gfx_.finishInTime(time);
    }

    public void stop() {
      // The stopped_ guard keeps a second stop from saving 0 over the real ratio; with a ratio of
      // 1.5, stop stores 1.5 and sets the graphic to 0, and resume sets 1.5 back.
      if (!stopped_) {
        stopped_ = true;
        timeRatio_ = gfx_.getTimeRatio();
        gfx_.setTimeRatio(0);
      }
    }

    public void resume() {
      if (stopped_) {
        stopped_ = false;
        gfx_.setTimeRatio(timeRatio_);
      }
    }

    // Restarts the internal timer. Will restart any animation or particle effects.
    public void restart() {
      gfx_.restart();
    }

    public Graphic getGraphic() {
      // Returns a clone that the caller owns, whereas getGraphicRef returns the live graphic that
      // this object still owns.
      return gfx_.Clone() as Graphic;
    }

    public Graphic getGraphicRef() {
      return gfx_;
    }

    public IReadOnlyList<Graphic> getChildren() {
      return gfx_.getChildren();
    }

    public void setGraphic(Graphic graphic) {
      setGraphic(graphic, keepSettings: true);
    }

    public void setGraphic(Graphic graphic, bool keepSettings) {
      // Clones first so the ref overload takes over the copy and the caller's graphic is left
      // untouched.
      Graphic copy = graphic.Clone() as Graphic;
      setGraphic(ref copy, keepSettings);
    }

    public void setGraphic(ref Graphic graphic) {
      setGraphic(ref graphic, keepSettings: true);
    }

    public void setGraphic(ref Graphic graphic, bool keepSettings) {
      // Takes ownership of the new graphic and nulls the caller's variable.
      var oldGfx = gfx_;
      gfx_ = graphic;
      graphic = null;

      Vector2 oldPos = new Vector2();
      float oldAlpha = 0;
      Vector2 oldScale = new Vector2();
      float oldAngle = 0;
      if (keepSettings) {
        // The old settings must be read before oldGfx.free() below; with keepSettings false the
        // zero defaults are never applied.
        oldPos = oldGfx.getPosition();
        oldAlpha = oldGfx.getAlpha();
        oldScale = oldGfx.getScale();
        oldAngle = oldGfx.getOrientation();
      }

      // The base game object reference is switched to the new graphic before the old one is freed.
      setGameObjRef(gfx_.gameObj_);
      oldGfx.free();

      // A new graphic has not been through setGraphicGroup, so it is paused here when this
      // object's group is not the active one.
      if (GraphicMgr.Instance_.activeGroup_ != group_) {
        gfx_.pauseGraphic();
      }
      if (keepSettings) {
        gfx_.moveTo(oldPos);
        gfx_.setAlpha(oldAlpha);
        gfx_.setScale(oldScale);
        gfx_.setOrientation(oldAngle);
      }
      // Passes the current visible_ flag back through setVisible so the new graphic gets the same
      // visibility.
      setVisible(visible_);
    }

    // Activate or deactivate the graphic. Inactivate will not update or render.
    public override void setActive(bool active) {
      gfx_.setActive(active);
    }

    // Alpha - Hide the graphic by setting the alpha to 0.
    public void setAlpha(float alpha) {
      gfx_.setAlpha(alpha);
    }
    public float getAlpha() {
      return gfx_.getAlpha();
    }

    // Tints the graphic by the given color.
    public void setColor(Color color) {
      gfx_.setColor(color);
    }

    // Scale - Sets the scaling factor by which to dilate the original
    // graphic by in X and Y.
    public void setScale(float scaleX, float scaleY) {
      gfx_.setScale(scaleX, scaleY);
    }

    // Scale - Sets the scaling factor by which to dilate the original
    // graphic by in X and Y.
    public void setScale(Vector2 scale) {
      gfx_.setScale(scale);
    }
    public Vector2 getScale() {
      return gfx_.getScale();
    }
    public void setSize(Vector2 size) {
      gfx_.setSize(size);
    }

    public void setScaleUniform(float scale) {
      gfx_.setScaleUniform(scale);
    }
    public float getScaleUniform() {
      return gfx_.getScaleUniform();
    }

    // Orientation - Gets the orientation of the image measured in degrees clockwise.
    public float getOrientation() {
      return gfx_.getOrientation();
    }

    // Sets the orientation of the image measured in degrees clockwise.
    public void setOrientation(float angleDeg) {
      gfx_.setOrientation(angleDeg);
    }

    // Rotate - Rotates the image clockwise.
    public void rotate(float angleDegDiff) {
      gfx_.rotate(angleDegDiff);
    }

    internal void pauseGraphic() {
      gfx_.pauseGraphic();
    }
    internal void unpauseGraphic() {
      gfx_.unpauseGraphic();
    }

    public void setTimeRatio(float ratio) {
      // Goes straight to the graphic; while stopped, resume replaces it with the ratio that stop
      // saved.
      gfx_.setTimeRatio(ratio);
    }

    public void move(Vector2 dist) {
      gfx_.move(dist);
    }

    public void moveTo(Vector2 pos) {
      gfx_.moveTo(pos);
    }

    public Vector2 getPosition() {
      return gfx_.getPosition();
    }

    public void addEventListener(Action<GraphicEventType, bool> callback, GraphicEventType eventType) {
      gfx_.addEventListener(callback, eventType);
    }

    public void removeEventListener(Action<GraphicEventType, bool> callback, GraphicEventType eventType) {
      gfx_.removeEventListener(callback, eventType);
    }

    public override void render() {
    }

    // Sceneobject-impl.
    public override object Clone() {
      return new GraphicSceneObject(this);
    }

    public override void free() {
      base.free();
      // Removal from the manager's list is queued if this runs inside GraphicMgr.update.
      unsubscribe();

      gfx_.free();
      gfx_ = null;
    }

    // -------------------- Private ----------------------- //
    // The graphic that encapsulates the image positioning information and renders this scene object.
    Graphic gfx_;
    float timeRatio_;
    bool stopped_;
    bool renderable_;
  }
}
