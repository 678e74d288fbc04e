/*
 * Wraps a Unity game object as a graphic that tracks its own scale, angle, alpha and animation
 * speed, and pushes each change into the object's renderers, its Animation and Animator components
 * and its child graphics. Alpha is relative: each renderer and each child keeps the alpha it had
 * when captured, and every write multiplies that value by the graphic's own alpha. Children live
 * both in children_ and as transform children. Copying and recoloring unparent the whole tree and
 * then reattach it, so each graphic walks only its own renderers. Graphics can also sit in
 * intrusive circular lists and carry per-event listeners, which free() notifies with false before
 * destroying the object.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;

using Math;
using Limbo;
using Loading;
using Util;

using TMPro;

namespace Gfx {

public class Graphic : Affectable<Graphic>, IFadeable, ICloneable {
  /// <summary>
  /// Looked up once; the material paths check it with HasProperty before touching a material's main
  /// color.
  /// </summary>
  private readonly static int COLOR_SHADER_ID = Shader.PropertyToID("_Color");

  /// <summary>
  /// Meshes with fewer vertices than this take alpha through vertex colors; larger ones fall back
  /// to the material color.
  /// </summary>
  private const int MAX_VERT_ALPHA_COUNT = 300;

  public const float DEFAULT_TIME_RATIO = 1f;
  public const float DEFAULT_ALPHA = 1f;
  public const float DEFAULT_ORIENTATION = 0f;
  public const float DEFAULT_SCALE = 1f;

  /// <summary>
  /// Replaces a zero scale axis in setScale and trims the target time in finishInTime.
  /// </summary>
  private const float EPSILON = 1e-5f;
  private const float MAX_TIME_RATIO = 10000f;

  // List stuff.
  internal Graphic prev_;
  /// <summary>
  /// A graphic in no list points at itself through both links.
  /// </summary>
  internal Graphic next_;

  /// <summary>
  /// Declares one loadable game object, whose loaded value is passed to SetGameObject.
  /// </summary>
  private static List<Loadable> GetLoadableParams() {
    var loadables = new List<Loadable>();
    loadables.Add(LoadableGameObject.CreateInstance(
      "Graphic Game Object", null, SetGameObject
    ));
    return loadables;
  }

  /// <summary>
  /// Outside game mode the loaded object is ignored.
  /// </summary>
  protected static void SetGameObject(object target, GameObject gameObj) {
    var gfx = target as Graphic;
    if (EditorUtilWrapper.IN_GAME_MODE) {
      gfx.setGameObject(gameObj);
    }
  }

  /// <summary>
  /// Each read builds a new graphic; in game mode it owns a fresh inactive object with a
  /// SpriteRenderer, otherwise it has no object.
  /// </summary>
  public static Graphic DUMMY {
    get {
      var graphic = new Graphic();
      if (EditorUtilWrapper.IN_GAME_MODE) {
        GameObject gameObj = new GameObject(
          "DUMMY_GRAPHIC", typeof(SpriteRenderer)
        );
        gameObj.SetActive(false);
        graphic.setGameObject(gameObj);
      }
      return graphic;
    }
  }

  public static Graphic DEFAULT_GFX {
    get {
      var graphic = new Graphic();
      if (EditorUtilWrapper.IN_GAME_MODE) {
        GameObject gameObj = new GameObject(
          "DUMMY_GRAPHIC", typeof(SpriteRenderer)
        );
        gameObj.SetActive(false);
        graphic.setGameObject(gameObj);
      }
      return graphic;
    }
  }

  /// <summary>
  /// Joins the neighbours to each other and relinks this node to itself; on a lone node these steps
  /// change nothing.
  /// </summary>
  internal void removeFromList() {
    prev_.next_ = next_;
    next_.prev_ = prev_;
    prev_ = this;
    next_ = this;
  }

  /// <summary>
  /// o's old neighbours are not updated, so o must be alone first. For a lone A, A.addAfter(B)
  /// leaves both of A's links on B and both of B's links on A.
  /// </summary>
  internal void addAfter(Graphic o) {
    o.next_ = this.next_;
    o.prev_ = this;
    next_.prev_ = o;
    next_ = o;
  }

  /// <summary>
  /// Mirror of addAfter, with the same rule for o.
  /// </summary>
  internal void addBefore(Graphic o) {
    o.next_ = this;
    o.prev_ = this.prev_;
    prev_.next_ = o;
    prev_ = o;
  }

  // Data that gameObj_ has information to represent.
  private Vector2 scale_ = new Vector2(1, 1);
  private float alpha_ = 1;
  private float angle_ = 0;

  private float timeRatio_ = 1f;

  /// <summary>
  /// One starting alpha per renderer, in the GetComponentsInChildren order seen by setGameObject.
  /// The alpha and color writers index it by that same position, so the renderer set must not
  /// change afterwards.
  /// </summary>
  private List<float> initialAlphas_ = new  List<float>();

  // Events
  private List<List<Action<GraphicEventType,bool>>> gfxEventListeners_
      = new List<List<Action<GraphicEventType,bool>>>(
          GraphicEventType.SIZE.val_
      );
  // Maps graphic Event to action.
  // Values: True -> If Graphic was successful;
  //         False -> Unsuccessful

  internal GameObject gameObj_;

  internal GraphicGroup group_;

  /**
  * If one graphic is scaled/rotated/moved or setActive(false/true) and it
  * has children, all children should also be scaled/rotated/or moved with the
  * original graphic, It is simpler to just keep a list of our children rather
  * than search for them in gameObject.
  */
  private List<Graphic> children_ = new List<Graphic>();
  /// <summary>
  /// Parallel to children_: entry i is child i's alpha at the moment it was added.
  /// </summary>
  private List<float> initialChildAlphas_ = new List<float>();
  private bool paused_ = false;

  /// <summary>
  /// Links the node to itself and creates one empty listener list per GraphicEventType, indexed by
  /// val_. Every constructor either chains here or repeats these steps, since listener lookups
  /// index the lists directly.
  /// </summary>
  protected Graphic() {
    next_ = this;
    prev_ = this;

    for (int i = 0; i < GraphicEventType.SIZE.val_; ++i) {
      gfxEventListeners_.Add(new List<Action<GraphicEventType,bool>>());
    }
  }

  /// <summary>
  /// Sets the object returned by GameObjectUtil.CloneGameObjWithSharedMaterials, not gameObj
  /// itself; outside game mode no object is set.
  /// </summary>
  public Graphic(GameObject gameObj) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(GameObjectUtil.CloneGameObjWithSharedMaterials(gameObj));
    }
  }

  public Graphic(ref GameObject gameObj) : this() {
    setGameObject(gameObj);
  }

  /// <summary>
  /// Reading .material gives the new renderer its own material instance, which then carries the
  /// texture.
  /// </summary>
  public Graphic(Texture2D texture) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      GameObject gameObj = new GameObject("Image", typeof(SpriteRenderer));
      gameObj.GetComponent<SpriteRenderer>().material.mainTexture = texture;
      setGameObject(gameObj);
    }
  }

  /// <summary>
  /// addChild(Graphic) runs Clone on each entry and parents the result, so the passed graphics are
  /// not the ones added.
  /// </summary>
  public Graphic(IList<Graphic> graphics) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));

      foreach(Graphic graphic in graphics) {
        addChild(graphic);
      }
    }
  }

  public Graphic(params Graphic[] graphics) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));

      foreach(Graphic graphic in graphics) {
        addChild(graphic);
      }
    }
  }

  /// <summary>
  /// addChild(ref) takes the child itself and sets the caller's variable to null; outside game mode
  /// nothing is added and the variable is kept.
  /// </summary>
  public Graphic(ref Graphic childGfx) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));
      addChild(childGfx);
    }
  }

  public Graphic(ref Graphic childGfx, ref Graphic childGfx2) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));
      addChild(childGfx);
      addChild(childGfx2);
    }
  }

  public Graphic(
    ref Graphic childGfx,
    ref Graphic childGfx2,
    ref Graphic childGfx3
  ) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));
      addChild(childGfx);
      addChild(childGfx2);
      addChild(childGfx3);
    }
  }

  public Graphic(
    ref Graphic childGfx,
    ref Graphic childGfx2,
    ref Graphic childGfx3,
    ref Graphic childGfx4
  ) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));
      addChild(childGfx);
      addChild(childGfx2);
      addChild(childGfx3);
      addChild(childGfx4);
    }
  }

  public Graphic(
    ref Graphic childGfx,
    ref Graphic childGfx2,
    ref Graphic childGfx3,
    ref Graphic childGfx4,
    ref Graphic childGfx5
  ) : this() {
    if (EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));
      addChild(childGfx);
      addChild(childGfx2);
      addChild(childGfx3);
      addChild(childGfx4);
      addChild(childGfx5);
    }
  }

  /// <summary>
  /// Copies o's state but not its listeners or its list links: the copy gets empty listener lists
  /// and links to itself.
  /// </summary>
  protected Graphic(Graphic o) : base(o) {

    next_ = this;
    prev_ = this;

    for (int i = 0; i < GraphicEventType.SIZE.val_; ++i) {
      gfxEventListeners_.Add(new List<Action<GraphicEventType,bool>>());
    }

    this.group_ = o.group_;

    this.paused_ = o.paused_;

    this.angle_ = o.angle_;
    this.scale_ = o.scale_;
    this.alpha_ = o.alpha_;
    this.timeRatio_ = o.timeRatio_;

    initialAlphas_.AddRange(o.initialAlphas_);

    if (EditorUtilWrapper.IN_GAME_MODE) {
      // detachChildren also unparents o itself, so its parent is saved for the restore below.
      Transform parent = o.gameObj_.transform.parent;
      // With o's child graphics unparented, their objects are not under o.gameObj_ when it is
      // passed to the clone helper; they are handled below as graphics.
      o.detachChildren();
      this.gameObj_ = GameObjectUtil.CloneGameObjWithSharedMaterials(
        o.gameObj_
      );
      this.gameObj_.SetActive(false);

      this.setTimeRatio(timeRatio_);

      foreach (Graphic child in o.children_) {
        // Each child is cloned while detached, and attachChildren parents the copies at the end.
        this.children_.Add(child.Clone() as Graphic);
      }

      initialChildAlphas_.AddRange(o.initialChildAlphas_);

      // o's tree and parent are restored before the copy's children are attached, leaving o as it
      // was.
      o.attachChildren();
      o.gameObj_.transform.SetParent(parent, false);
      this.attachChildren();
    }
  }

  public float height_ { get { return getBounds().height_; } }
  public float width_ { get { return getBounds().width_; } }

  /// <summary>
  /// Activates the object while reading, then restores its own active flag, and merges the bounds
  /// of every renderer underneath, attached children included. With no non-zero renderer the result
  /// is a zero Bounds at the origin.
  /// </summary>
  public Bounds unityBounds_ {
    get {
      Bounds bounds = new Bounds();
      bool activeSelf = gameObj_.activeSelf;
      gameObj_.SetActive(true);
      foreach (var renderer in gameObj_.GetComponentsInChildren<Renderer>(
          true
      )) {
        // Seeding from the first non-zero renderer keeps the default box from stretching to the
        // origin: renderers at x 5 and x 8, each 1 wide, give a box from 4.5 to 8.5.
        if (BoundsUtil.IsZero(bounds)) {
          bounds = renderer.bounds;
        } else if (!BoundsUtil.IsZero(renderer.bounds)) {
          bounds.Encapsulate(renderer.bounds);
        }
      }
      gameObj_.SetActive(activeSelf);
      return bounds;
    }
  }

  protected void setGameObject(GameObject gameObj) {
    setGameObject(gameObj, true);
  }

  /// <summary>
  /// Stores and deactivates gameObj, then records one starting alpha per renderer, inactive ones
  /// included. TextMeshPro gives its text color; meshes with vertex colors give the first vertex's
  /// alpha; other meshes give the material color if it has _Color, and 0 if not. Sprites give their
  /// sprite color, and any other renderer gives its shared material color. Both branches record
  /// alphas alike; removeShadows also turns shadows off.
  /// </summary>
  protected void setGameObject(GameObject gameObj, bool removeShadows) {
    this.gameObj_ = gameObj;
    gameObj_.SetActive(false);
    if (removeShadows) {
      foreach (var renderer in gameObj.GetComponentsInChildren<Renderer>(
        true)
      ) {
        if (renderer is MeshRenderer) {
          // Try to get initial color from TextMeshPro
          TextMeshPro text = renderer.gameObject.GetComponent<TextMeshPro>();
          if(text){
            Color color = text.color;
            initialAlphas_.Add(color.a);
          } else {
            MeshFilter meshFilter = renderer.gameObject.GetComponent<
                MeshFilter>();
            if (meshFilter && meshFilter.sharedMesh != null
                && meshFilter.sharedMesh.colors.Length > 0) {
              Color[] colors = meshFilter.sharedMesh.colors;
              initialAlphas_.Add(colors[0].a);
            } else {
              // Prefers the shared material so that this read does not create a per-renderer copy.
              Material mat = renderer.sharedMaterial == null ? renderer.material :
                  renderer.sharedMaterial;
              if (mat.HasProperty(COLOR_SHADER_ID)) {
                initialAlphas_.Add(mat.color.a);
              } else {
                // Placeholder that keeps the list aligned; the writers skip materials without
                // _Color.
                initialAlphas_.Add(0f);
              }
            }
          }
        } else if (renderer is SpriteRenderer) {
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
            initialAlphas_.Add(spriteRenderer.color.a);
        } else {
            initialAlphas_.Add(renderer.sharedMaterial.color.a);
        }
        
        renderer.shadowCastingMode = ShadowCastingMode.Off;
        renderer.receiveShadows = false;

      }
    } else {
      foreach (var renderer in gameObj.GetComponentsInChildren<Renderer>(
          true)) {
        if (renderer is MeshRenderer) {
          // Get shader color for the renderer.
          // Try to get initial color from TextMeshPro
          TextMeshPro text = renderer.gameObject.GetComponent<TextMeshPro>();
          if(text){
            Color color = text.color;
            initialAlphas_.Add(color.a);
            continue;
          }

          MeshFilter meshFilter = renderer.gameObject.GetComponent<
              MeshFilter>();
          if (meshFilter && meshFilter.sharedMesh != null
              && meshFilter.sharedMesh.colors.Length > 0) {
            Color[] colors = meshFilter.sharedMesh.colors;
            initialAlphas_.Add(colors[0].a);
            continue;
          }

          Material mat = renderer.sharedMaterial == null ? renderer.material :
              renderer.sharedMaterial;
          if (mat.HasProperty(COLOR_SHADER_ID)) {
            initialAlphas_.Add(mat.color.a);
          } else {
            initialAlphas_.Add(0f);
          }
        } else if (renderer is SpriteRenderer) {
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
            initialAlphas_.Add(spriteRenderer.color.a);
        } else {
            initialAlphas_.Add(renderer.sharedMaterial.color.a);
        }
      }
    }
  }

  protected GameObject getGameObject() {
    return gameObj_;
  }

  /// <summary>
  /// Covers every transform beneath this object, including the objects of attached child graphics.
  /// </summary>
  internal void setGameObjectLayer(int layer) {
    if (gameObj_) {
      gameObj_.layer = layer;
      if (gameObj_.transform.childCount > 0) {
        // Should only call the function recursively
        // if there are children required to change layers
        setChildrenGameObjectLayer(gameObj_, layer);

      }
    }
  }

  private void setChildrenGameObjectLayer(GameObject gameObj, int layer) {

      foreach (Transform child in gameObj.transform) {
        child.gameObject.layer = layer;
        if (child.childCount > 0) {
          setChildrenGameObjectLayer(child.gameObject, layer);
        }
      }
  }

  // Add a child to this graphic, which has been cloned into the parent Game
  // Object
  public void addChild(Graphic graphic) {
    // Clone runs the copy constructor, and it is the result, not graphic, that gets parented here.
    Graphic childClone = graphic.Clone() as Graphic;
    this.addChild(ref childClone);
  }

  // Takes ownership of the given graphic and clears the caller's reference.
  public void addChild(ref Graphic childGfx) {
    // worldPositionStays false keeps the child's local position, rotation and scale, now relative
    // to this object.
    childGfx.gameObj_.transform.SetParent(gameObj_.transform, false);
    children_.Add(childGfx);
    // Becomes the child's starting alpha: a child at 0.8 under a parent later set to 0.5 is set to
    // 0.4.
    initialChildAlphas_.Add(childGfx.getAlpha());

    childGfx = null;
  }

  public IReadOnlyList<Graphic> getChildren() {
    return children_;
  }

  public void addEventListener(
    Action<GraphicEventType, bool> callback,
    GraphicEventType eventType
  ) {
    // Duplicates are allowed, and each copy is called once per event.
    gfxEventListeners_[eventType.val_].Add(callback);
  }

  public void removeEventListener(
    Action<GraphicEventType, bool> callback,
    GraphicEventType eventType
  ) {
    List<Action<GraphicEventType, bool>> callbacks = gfxEventListeners_[
      eventType.val_];
    // Removes only the first match, so a callback added twice needs two removals.
    int index = callbacks.IndexOf(callback);
    if (index >= 0) {
      callbacks.RemoveAt(index);
    }
  }

  protected void callEventListeners(GraphicEventType eventType) {
    List<Action<GraphicEventType, bool>> callbacks = gfxEventListeners_[
      eventType.val_];
    // The count is read once, so callbacks added during dispatch wait for the next event. This
    // path always passes true; free passes false.
    for (int i = 0, size = callbacks.Count; i < size; ++i) {
      callbacks[i].Invoke(eventType, true);
    }
  }

  /// <summary>
  /// Legacy Animation states are paused on this object only, while Animators are paused in the
  /// whole hierarchy, inactive ones included.
  /// </summary>
  internal void pauseGraphic() {
    paused_ = true;
    Animation sharedAnimation = gameObj_.GetComponent<Animation>();
    if (sharedAnimation != null) {
      foreach (AnimationState state in sharedAnimation) {
        state.speed = 0f;
      }
    }

    var animators = gameObj_.GetComponentsInChildren<Animator>(true);
    foreach (var a in animators) {
      a.speed = 0f;
    }
  }

  internal void unpauseGraphic() {
    paused_ = false;

    Animation sharedAnimation = gameObj_.GetComponent<Animation>();
    if (sharedAnimation != null) {
      foreach (AnimationState state in sharedAnimation) {
        state.speed = timeRatio_;
      }
    }
    
    var animators = gameObj_.GetComponentsInChildren<Animator>(true);
    foreach (var a in animators) {
      a.speed = timeRatio_;
    }
  }

  // Sets the ratio at which both the animation will play if any. Default is 1.
  public virtual void setTimeRatio(float ratio) {
    // Stored even when no animation is present, so unpauseGraphic and copies can reapply it.
    timeRatio_ = ratio;

    Animation sharedAnimation = gameObj_.GetComponent<Animation>();
    if (sharedAnimation != null) {
      foreach (AnimationState state in sharedAnimation) {
        state.speed = ratio;
      }
    }

    var animators = gameObj_.GetComponentsInChildren<Animator>(true);
    foreach (var a in animators) {
      a.speed = ratio;
    }
  }

  public float getTimeRatio() {
    return timeRatio_;
  }

  // Gets the time it takes the current animation cycle to pass through at the
  // time ratio, and thus the entire animation frame.
  public virtual float getTimeToFinishLoop() {
    float result = 0.0f;
    Animation sharedAnimation = gameObj_.GetComponent<Animation>();
    if (sharedAnimation != null) {
      foreach (AnimationState state in sharedAnimation) {
        result += (state.length - state.time % state.length) / timeRatio_;
      }
    }
    return result;
  }

  /// <summary>
  /// Only the legacy Animation counts; a graphic without one is finished even if Animators are
  /// running.
  /// </summary>
  public override bool isFinished() {
    bool result = true;
    Animation sharedAnimation = gameObj_.GetComponent<Animation>();
    if (sharedAnimation != null) {
      result = !sharedAnimation.isPlaying;
    }
    return result;
  }

  public override void finish() {
    Animation sharedAnimation = gameObj_.GetComponent<Animation>();
    if (sharedAnimation != null) {
      sharedAnimation.wrapMode = WrapMode.Once;
    }
  }

  // Finishes the entire animation in X seconds.
  public void finishInTime(float time) {
    finish();
    // Multiplying undoes the division in getTimeToFinishLoop, giving the unscaled time left.
    float animationTimeForOneCycle = getTimeToFinishLoop() * timeRatio_;
    // Make sure time is greater than 0 for possibility of divide by 0
    if (time > EPSILON) {
      if (animationTimeForOneCycle > 0f) {
        // With 3 s left and a time of 1.5, the ratio is about 2.00001, so the loop ends just
        // inside the time. With nothing left, the ratio is kept.
        float ratio = animationTimeForOneCycle / (
          time - EPSILON
        );
        setTimeRatio(ratio);
      }
    } else {
      setTimeRatio(MAX_TIME_RATIO);
    }
  }

  // In order to play an animation again, we must call restart,
  // otherwise the animation after one full looped run through will remain
  // finished.
  public virtual void restart() {
    Animation sharedAnimation = gameObj_.GetComponent<Animation>();
    // Unable to support restart for generic animations
    if (sharedAnimation != null) {
      sharedAnimation.Rewind();
    }
  }

  public Vector2 getScale() {
    return scale_;
  }
  public float getScaleUniform() {
    // The smaller axis wins: (2, 0.5) reads as 0.5.
    return Mathf.Min(scale_.x, scale_.y);
  }

  public void setScaleUniform(float scale) {
    setScale(scale, scale);
  }

  public void setScale(float scaleX, float scaleY) {
    setScale(new Vector2(scaleX, scaleY));
  }

  /// <summary>
  /// Zero axes become EPSILON, which also keeps scale_ nonzero for the divisions below; z stays 1.
  /// </summary>
  public virtual void setScale(Vector2 scale) {
    // Disallow 0 scaling as unity y scale multiplies uvs which results in 0.
    // Note, x scale will cause shader rendering issues.
    if (scale.x == 0f) {
      scale.x = EPSILON;
    }
    if (scale.y == 0f) {
      scale.y = EPSILON;
    }
    // Change child graphic scale
    if (children_.Count > 0) {
      // Only the descendants' recorded scale_ changes, since their transforms follow this one.
      // Going from (2, 2) to (4, 1) gives multipliers of (2, 0.5), so a child at (1, 1) becomes
      // (2, 0.5).
      applyScaleToChildren(scale.x/scale_.x, scale.y/scale_.y);
    }
    scale_ = scale;
    gameObj_.transform.localScale = new Vector3(scale_.x, scale_.y, 1f);
  }

  public virtual void setSize(Vector2 size) {
    // Needs a SpriteRenderer on this object itself.
    SpriteRenderer spriteRenderer = gameObj_.GetComponent<SpriteRenderer>();
    spriteRenderer.size = size;
  }

  private void applyScaleToChildren(float scaleXMult, float scaleYMult) {
    for (int i = 0, size = children_.Count; i < size; ++i) {
      var child = children_[i];
      child.scale_.x = child.scale_.x * scaleXMult;
      child.scale_.y = child.scale_.y * scaleYMult;

      // Scale children's children as well.
      if (child.children_.Count > 0) {
        child.applyScaleToChildren(scaleXMult, scaleYMult);
      }
    }
  }

  public void setActive(bool active) {
    // Child graphics get the flag directly, not only through the transform hierarchy.
    gameObj_.SetActive(active);
    foreach (Graphic child in children_) {
      child.setActive(active);
    }
  }

  public float getAlpha() {
    return alpha_;
  }

  public virtual void setAlpha(float alpha) {
    // Clamped to 0..1. An unchanged value returns early, which also ends the recursion into
    // children already at their alpha.
    alpha = Mathf.Clamp01(alpha);
    if (alpha_ != alpha) {
      alpha_ = alpha;
      Transform parent = gameObj_.transform.parent;
      // With the tree detached, each graphic's renderer walk sees only its own renderers, which
      // keeps it matched to initialAlphas_. Children are written before this object.
      detachChildren();
      setAlphaToChildren();
      setAlphaToGameObject();
      attachChildren();
      // detachChildren unparented this object too, so its saved parent is put back.
      gameObj_.transform.SetParent(parent, false);
    }
  }

  protected void setAlphaToChildren() {
    for (int i = 0, size = children_.Count; i < size; ++i) {
      var child = children_[i];
      // Always taken from the stored starting alpha, so changes do not compound: 0.8 × 0.5 gives
      // 0.4, then 0.8 × 1 gives 0.8 again.
      float childAlpha = initialChildAlphas_[i] * alpha_;
      child.setAlpha(childAlpha);
    }
  }

  protected virtual void setAlphaToGameObject() {
    int index = 0;
    foreach (var renderer in gameObj_.GetComponentsInChildren<Renderer>(true)) {
        float rendererAlpha = initialAlphas_[index] * alpha_;
        if (renderer is MeshRenderer) {
            // Check if text
            TextMeshPro text = renderer.gameObject.GetComponent<TextMeshPro>();
            if(text){
                Color color = text.color;
                color.a = rendererAlpha;
                text.color = color;
            } else {
              // Handle if editor quad dot was being used.
              MeshFilter meshFilter = renderer.gameObject.GetComponent<
                  MeshFilter>();
              if (meshFilter && meshFilter.sharedMesh != null && meshFilter.sharedMesh.vertexCount
                  < MAX_VERT_ALPHA_COUNT) {
                // Truncating cast: an alpha of 0.5 gives 127.5, which is stored as 127.
                byte alpha = (byte)(rendererAlpha * (float)(byte.MaxValue));

                // So we need to copy the array
                Color32[] colors = meshFilter.sharedMesh.colors32;
                for (int colorIndex = 0, numColors = colors.Length;
                     colorIndex < numColors; ++colorIndex) {
                  colors[colorIndex].a = alpha;
                }
                meshFilter.sharedMesh.colors32 = colors;
                
              } else {
                  Material mat = renderer.sharedMaterial == null ? renderer.material
                  : renderer.sharedMaterial;
                  if (mat.HasProperty(COLOR_SHADER_ID)) {
                    var color = mat.color;
                    color.a = rendererAlpha;
                    // Writes through renderer.material, which gives this renderer its own material
                    // instance, even though the check read the shared one.
                    renderer.material.color = color;
                  }
              }
            }
        } else if (renderer is SpriteRenderer) {
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
            var color = spriteRenderer.color;
            color.a = rendererAlpha;
            spriteRenderer.color = color;
        } else {
          var color = renderer.material.color;
          color.a = rendererAlpha;
          renderer.material.color = color;
        }
        index++;
    }
  }

  public void setColor(Color color) {
    // Unlike setAlpha, color.a is stored unclamped and without an equality check. The RGB goes to
    // every renderer, each with its own starting alpha.
    alpha_ = color.a;
    Transform parent = gameObj_.transform.parent;
    detachChildren();
    setColorToChildren(color);
    setColorToGameObject(color);
    attachChildren();
    gameObj_.transform.SetParent(parent, false);
  }

  protected void setColorToChildren(Color color) {
    for (int i = 0, size = children_.Count; i < size; ++i) {
      var child = children_[i];
      float childAlpha = initialChildAlphas_[i] * alpha_;
      // color is a by-value copy, so the per-child alpha stays local.
      color.a = childAlpha;
      child.setColor(color);
    }
  }

  protected virtual void setColorToGameObject(Color color) {
    // Color32 form for the vertex path, where the whole color is overwritten, not only the alpha.
    Color32 colorRGBA = color;
    int index = 0;
    foreach (var renderer in gameObj_.GetComponentsInChildren<Renderer>(
        true)) {
      var rendererAlpha = initialAlphas_[index] * alpha_;
      if (renderer is MeshRenderer) {
        // Check if text
        TextMeshPro text = renderer.gameObject.GetComponent<TextMeshPro>();
        if (text) {
          color.a = rendererAlpha;
          text.color = color;
        } else {
          // Handle if editor quad dot was being used.
          MeshFilter meshFilter = renderer.gameObject.GetComponent<
            MeshFilter>();
          if (meshFilter && meshFilter.sharedMesh != null && meshFilter.sharedMesh.vertexCount
              < MAX_VERT_ALPHA_COUNT) {
            colorRGBA.a = (byte)(rendererAlpha * (float)(byte.MaxValue));

            // So we need to copy the array
            Color32[] colors = meshFilter.sharedMesh.colors32;
            for (int colorIndex = 0, numColors = colors.Length;
                 colorIndex < numColors; ++colorIndex) {
              colors[colorIndex] = colorRGBA;
            }
            meshFilter.sharedMesh.colors32 = colors;
          } else {
            Material mat = renderer.sharedMaterial == null ? renderer.material
              : renderer.sharedMaterial;
            if (mat.HasProperty(COLOR_SHADER_ID)) {
              color.a = rendererAlpha;
              renderer.material.color = color;
            }
          }
        }
      } else if (renderer is SpriteRenderer) {
        SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
        color.a = rendererAlpha;
        spriteRenderer.color = color;
      } else {
        color.a = rendererAlpha;
        renderer.material.color = color;
      }
      index++;
    }
  }

  public virtual bool isRenderable() {
    // Only an exact 0 counts; per-renderer and child alphas are not checked.
    return (alpha_ != 0);
  }

  public float getOrientation() {
    return angle_;
  }
  public void setOrientation(float angleDeg) {
    // Going from 30 to 90 degrees, this rotates by 60.
    rotate(angleDeg - angle_);
  }

  /// <summary>
  /// Only the stored angle_ changes; child transforms already turn with this one.
  /// </summary>
  private void applyRotationToChildren(float angleDiff) {
    // When our parent object is rotated, rotate our children graphics...
    for (int i = 0, size = children_.Count; i < size; ++i) {
      var child = children_[i];
      child.angle_ += angleDiff;

      // Rotate children's children as well.
      if (child.children_.Count > 0) {
        child.applyRotationToChildren(angleDiff);
      }
    }
  }

  public void rotate(float angleDegDiff) {
    // Turns around world Z; angle_ is the running sum of every rotation.
    gameObj_.transform.Rotate(Vector3Util.UNIT_Z, angleDegDiff, Space.World);
    angle_ += angleDegDiff;

    if (children_.Count > 0) {
      applyRotationToChildren(angleDegDiff);
    }
  }

  public AABBox getBounds() {
    return new AABBox(unityBounds_);
  }

  public virtual Vector2 getPosition() {
    return gameObj_.transform.position;
  }

  public virtual void move(Vector2 dist) {
    gameObj_.transform.position += new Vector3(dist.x, dist.y);
  }

  public virtual void moveTo(Vector2 pos) {
    // The Vector2 converts with z set to 0, so unlike move, which adds zero to z, this resets
    // depth.
    gameObj_.transform.position = pos;
  }

  public override void update(float elapsedTime) {
    // Runs the base update, then doUpdate, then each child's full update, so parents advance
    // before children.
    base.update(elapsedTime);

    doUpdate(elapsedTime);

    // Why not handle child animations in the animating scripts like
    // GraphicAnimation and AnimatedGraphicStateMachine? Because those scripts
    // merely tell one graphic to change it's gameObj, they should never mess
    // with or concern themselves with the behaviors/list of the Graphic object
    // itself.
    for (int i = 0, size = children_.Count; i < size; ++i) {
      var child = children_[i];
      child.update(elapsedTime);
    }

    // Note even though we update the graphic/gameObjs, we do not tell
    // GraphicEvents to update.
  }

  // For subclasses
  protected virtual void doUpdate(float elapsedTime) { }

  public override object Clone() {
    return new Graphic(this);
  }

  // Unity (2020) does not support cloning with parents. Calling Unity's clone and then setting parents of the
  // children does not seem to work wrt positioning, so we must set the parent before cloning and then unparent
  // afterwards.
  internal void attachChildren() {
    for (int i = 0, size = children_.Count; i < size; ++i) {
      var child = children_[i];
      // worldPositionStays false keeps the local values that detachChildren left as world values,
      // so a detach and attach round trip keeps every offset.
      child.gameObj_.transform.SetParent(gameObj_.transform, false);
      // In case of children's children, attach the children's children too!
      child.attachChildren();
    }
  }

  internal void detachChildren() {
    // Unparents this object too; callers save its parent first and restore it after
    // attachChildren.
    gameObj_.transform.SetParent(null, false);
    for (int i = 0, size = children_.Count; i < size; ++i) {
      children_[i].detachChildren();
    }
  }

  public override void free() {
    // Listeners get false and are cleared. Then, in game mode only, children_ goes through
    // ClearAndFree, the shared mesh of every MeshFilter underneath and the object itself are
    // destroyed, and gameObj_ is cleared.
    base.free();

    // Make sure event dispatcher is updated/removed in pool
    for (int i = 0; i < GraphicEventType.SIZE.val_; ++i) {
      var eventType = GraphicEventType.Typecast(i);
      List<Action<GraphicEventType,bool>> callbacks = gfxEventListeners_[i];
      for (int j = 0, size = callbacks.Count; j < size; ++j) {
        // Delete graphic event dispatcher from underlying pool.
        callbacks[j].Invoke(eventType, /*success=*/false);
      }
      callbacks.Clear();
    }

    if (EditorUtilWrapper.IN_GAME_MODE) {
      children_.ClearAndFree();

      // Simple copy of game object, so need to destroy its copied meshes.
      foreach (var meshFilter in gameObj_.GetComponentsInChildren<
          MeshFilter>(true)) {
        if (meshFilter != null && meshFilter.sharedMesh != null) {
          GameObject.Destroy(meshFilter.sharedMesh);
        }
      }

      // Delete game object
      GameObject.Destroy(gameObj_);
      gameObj_ = null;
    }
  }
}

}
