/*
 * Wraps one owned Text as a scene object, the text twin of GraphicSceneObject: the constructors
 * take the caller's Text over through a ref parameter (nulling the caller's variable), tell the
 * base class about its GameObject and subscribe to GraphicMgr's text list, which records the group
 * active at that moment as the object's group. Setters and getters forward to the text. The prev_
 * and next_ fields make each instance a node of GraphicMgr's circular doubly linked list, headed
 * by a sentinel built with the internal constructor. free unsubscribes and releases the text.
 */
using UnityEngine;
using TMPro;

using Limbo;
using Math;
using Scene;

namespace Gfx {
  public class TextSceneObject : SceneObject, IFadeable, IScalableUniform {

    // List ---------------------
    internal void removeFromList() {
      prev_.next_ = next_;
      next_.prev_ = prev_;
      prev_ = this;
      next_ = this;
    }
    internal void addBefore(TextSceneObject o) {
      o.next_ = this;
      o.prev_ = prev_;
      prev_.next_ = o;
      prev_ = o;
    }
    void subscribe() {
      if (!subscribed_) {
        subscribed_ = true;
        GraphicMgr.Instance_.subscribeTextSceneObj(this);
        group_ = GraphicMgr.Instance_.activeGroup_;
      }
    }
    void unsubscribe() {
      if (subscribed_) {
        subscribed_ = false;
        GraphicMgr.Instance_.unsubcribleTextSceneObj(this);
      }
    }
    internal TextSceneObject prev_, next_;
    internal bool subscribed_ = false;
    internal GraphicGroup group_;

    // Null constructor for the sentinel, should never be exposed to client.
    internal TextSceneObject() {
      next_ = this;
      prev_ = this;
    }

    public TextSceneObject(ref Text text, Vector2 pos, SceneType sceneType, ZGroup zGroup, float z = 0) :
      this(ref text, sceneType, zGroup, z) {
      text_.moveTo(pos);
    }
    public TextSceneObject(ref Text text, SceneType sceneType, ZGroup zGroup, float z = 0) :
      base(sceneType, zGroup, z) {
      text_ = text;
      text = null;
      setGameObjRef(text_.gameObj_);
      next_ = this;
      prev_ = this;
      subscribe();
    }

    // Copy Constructor
    TextSceneObject(TextSceneObject o) : base(o.getSceneType(), o.getZGroup(), o.getZIndex()) {
      text_ = o.text_.Clone() as Text;
      setGameObjRef(text_.gameObj_);
      next_ = this;
      prev_ = this;
      subscribe();
    }

    public float width_ { get { return text_.width_; } }
    public float height_ { get { return text_.height_; } }

    public AABBox getBounds() {
      return text_.getBounds();
    }

    public void setText(string text) {
      text_.setText(text);
    }
    public string getText() {
      return text_.getText();
    }
    public TMP_TextInfo getTextInfo() {
      return text_.getTextInfo();
    }
    public void setTextBounds(float width, float height) {
      text_.setTextBounds(width, height);
    }
    public void setClipRect(AABBox clipRect) {
      text_.setClipRect(clipRect);
    }

    public override void update(float elapsedTime) {
      base.update(elapsedTime);
      text_.update(elapsedTime);
    }

    public override void setActive(bool active) {
      text_.setActive(active);
    }

    public void setAlpha(float alpha) {
      text_.setAlpha(alpha);
    }
    public float getAlpha() {
      return text_.getAlpha();
    }
    public void setColor(Color color) {
      text_.setColor(color);
    }

    public void setScaleUniform(float scale) {
      text_.setScaleUniform(scale);
    }
    public float getScaleUniform() {
      return text_.getScaleUniform();
    }

    public void setOrientation(float angleDeg) {
      text_.setOrientation(angleDeg);
    }

    public void move(Vector2 dist) {
      text_.move(dist);
    }
    public void moveTo(Vector2 pos) {
      text_.moveTo(pos);
    }
    public Vector2 getPosition() {
      return text_.getPosition();
    }

    public override void render() {
    }

    public override object Clone() {
      return new TextSceneObject(this);
    }

    public override void free() {
      base.free();
      unsubscribe();
      text_.free();
      text_ = null;
    }

    Text text_;
  }
}
