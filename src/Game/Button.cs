/*
 * Builds a clickable button out of four graphic scene objects (normal, hover, pressed and
 * disabled) stacked at one position, plus one hit shape registered for input. It swaps which face
 * is visible as input events arrive. The public constructors differ only in how they get the faces
 * and the hit area: text rendered through StyleButton, a single graphic wrapped in optional style
 * backgrounds, or four explicit graphics. Each one funnels through the private construct overloads
 * into the ref-graphics construct, which registers everything with SceneMgr and InputMgr. After
 * that, active_ and visible_ together decide which face shows and whether the hit shape stays
 * registered. The move, z, alpha and scale setters fan out to all four faces so they stay aligned.
 */
using System;
using UnityEngine;
using Collections = System.Collections.Generic;

namespace Ui
{
	public class Button : Util.Affectable<Button>, IButton, ICloneable, Math.IScalableUniform
	{
		/// <summary>
		/// Shared hit shape reused by every constructor that starts from a box: it is reset to the
		/// new box and handed to construct, so it holds whatever the most recent such constructor
		/// set.
		/// </summary>
		private static readonly Collision.CollisionPoly BtnShape_ = new Collision.CollisionPoly(
			Math.Vector2Util.ZERO, Math.Vector2Util.ZERO);
	
		/// <summary>
		/// Read from the hit shape once in construct; all four faces are created at this point.
		/// </summary>
		private Vector2 btnPos_;
		/// <summary>
		/// Scale last applied to the faces; width_, height_ and getBounds multiply by it, and
		/// setScale compares against it to skip repeated calls.
		/// </summary>
		private Vector2 scale_ = Math.Vector2Util.ONE;
		/// <summary>
		/// When false the event handlers ignore input, and setActive shows only the disabled face.
		/// </summary>
		private bool active_ = true;
		
		/// <summary>
		/// Hit-area size rounded down to an even whole number in construct; unscaled until read
		/// through width_ and height_.
		/// </summary>
		private float btnWidth_;
		private float btnHeight_;
		/// <summary>
		/// Unscaled bounds of the hit shape; move shifts it with the faces, and moveTo measures
		/// from its center.
		/// </summary>
		private Math.AABBox btnBounds_;
	
		/// <summary>
		/// Four faces at one position; the handlers and setters show at most one of them at a time.
		/// </summary>
		private Gfx.GraphicSceneObject disabled_;
		private Gfx.GraphicSceneObject default_;
		private Gfx.GraphicSceneObject hover_;
		private Gfx.GraphicSceneObject pressed_;
		
		/// <summary>
		/// Caller callbacks; any may be null, and the handlers then skip it.
		/// </summary>
		private System.Action onClick_;
		private System.Action onHover_;
		private System.Action onOut_;
		private System.Action onDown_;
		private System.Action onReleased_;
		
		/// <summary>
		/// The registration with InputMgr; it is added in construct and by setVisible(true), and
		/// removed by setVisible(false) and free.
		/// </summary>
		private Input.InteractiveObject interactiveObj_;
		/// <summary>
		/// Whether the caller wants the button shown; setActive checks it so that reactivating a
		/// hidden button keeps it hidden.
		/// </summary>
		private bool visible_;
		
		//========================================
		//=============== INIT ===================
		//========================================
		
		public Button(Collision.CollisionShape shape,
					  Gfx.Graphic content,
					  StyleButton style,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			// Uses the caller's shape as the hit area and builds the faces from the content
			// graphic and the style.
			construct(shape,
					  content,
					  style,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(Vector2 pos,
					  Gfx.Graphic content,
					  StyleButton style,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			// Centers a box the size of the content on pos, e.g. pos (100,50) with content 40 by
			// 20 gives left 80, right 120, bottom 40, top 60.
			float width = content.width_ * 0.5f;
			float height = content.height_ * 0.5f;
			Math.AABBox dims = new Math.AABBox(pos.x - width,
											   pos.x + width,
											   pos.y - height,
											   pos.y + height);
			
			construct(dims,
					  content,
					  style,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(Math.AABBox dims,
					  Gfx.Graphic content,
					  StyleButton style,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			construct(dims,
					  content,
					  style,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(Gfx.Graphic content,
					  StyleButton style,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			// Uses the style's default size as the box; construct still adds padding.
			construct(style.defaultSize_,
					  content,
					  style,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(string content,
					  StyleButton style,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
	        // Text button sized to fit its label; each state's text is rendered separately because
	        // the four renderings may differ in size.
	        Gfx.Graphic contentUp;
			Gfx.Graphic contentHover;
			Gfx.Graphic contentDown;
			Gfx.Graphic contentDisabled;
			
			style.createTextGraphics(content,
									 out contentUp,
									 out contentHover,
									 out contentDown,
									 out contentDisabled);
			
			// Each state gets its own padded box, so its background can fit that state's text.
			Math.AABBox contentBoundsUp = contentUp.getBounds();
			Math.AABBox contentBoundsHover = contentHover.getBounds();
			Math.AABBox contentBoundsDown = contentDown.getBounds();
			Math.AABBox contentBoundsDisabled = contentDisabled.getBounds();
			
			contentBoundsUp.dialate(style.padding_);
			contentBoundsUp.mergeExtents(style.defaultSize_.extents_);
			
			contentBoundsHover.dialate(style.padding_);
			contentBoundsHover.mergeExtents(style.defaultSize_.extents_);
			
			contentBoundsDown.dialate(style.padding_);
			contentBoundsDown.mergeExtents(style.defaultSize_.extents_);
			
			contentBoundsDisabled.dialate(style.padding_);
			contentBoundsDisabled.mergeExtents(style.defaultSize_.extents_);
			
			// The hit area is the union of all four padded boxes, padded a second time, merged
			// with the default size and scaled by clickScale_, so it covers the largest face.
			Math.AABBox dims = contentBoundsUp;
			dims.merge(contentBoundsHover);
			dims.merge(contentBoundsDown);
			dims.merge(contentBoundsDisabled);
			dims.dialate(style.padding_);
			dims.mergeExtents(style.defaultSize_.extents_);
			dims.scale(style.clickScale_);
	
			// With backgrounds, each text becomes a child of its background; without them, the
			// text graphics themselves are the faces.
			if(style.hasBgs_)
			{
				Gfx.Graphic bgUp;
				Gfx.Graphic bgHover;
				Gfx.Graphic bgDown;
				Gfx.Graphic bgDisabled;
				
				style.createBgs(contentBoundsUp,
								out bgUp,
								contentBoundsHover,
								out bgHover,
								contentBoundsDown,
								out bgDown,
								contentBoundsDisabled,
								out bgDisabled);
				
				bgUp.addChild(ref contentUp);
				bgHover.addChild(ref contentHover);
				bgDown.addChild(ref contentDown);
				bgDisabled.addChild(ref contentDisabled);
				
				construct(new Collision.CollisionPoly(dims),
						  ref bgUp,
						  ref bgDown,
						  ref bgHover,
						  ref bgDisabled,
						  sceneType,
						  zGroup,
						  zIndex,
						  inputGroups,
						  onClick,
						  onHover,
						  onOut,
						  onDown,
						  onReleased);
			}
			else
			{
				construct(new Collision.CollisionPoly(dims),
						  ref contentUp,
						  ref contentDown,
						  ref contentHover,
						  ref contentDisabled,
						  sceneType,
						  zGroup,
						  zIndex,
						  inputGroups,
						  onClick,
						  onHover,
						  onOut,
						  onDown,
						  onReleased);
			}
		}
		
		public Button(Math.AABBox dims,
					  string content,
					  StyleButton style,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			// Pads the caller's box before it becomes the hit shape.
			dims.dialate(style.padding_);
			
			Collision.CollisionShape shape = new Collision.CollisionPoly(dims);
			construct(shape,
					  content,
					  style,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(Collision.CollisionShape shape,
					  string content,
					  StyleButton style,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			construct(shape,
					  content,
					  style,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(Math.AABBox dims,
					  Gfx.Graphic defaultGfx,
					  Gfx.Graphic hoverGfx,
					  Gfx.Graphic pressedGfx,
					  Gfx.Graphic disabledGfx,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			// Each face is built from the object returned by Clone, so the passed graphics
			// themselves are not handed to the scene objects.
			Gfx.Graphic up = defaultGfx.Clone() as Gfx.Graphic;
			Gfx.Graphic hover = hoverGfx.Clone() as Gfx.Graphic;
			Gfx.Graphic down = pressedGfx.Clone() as Gfx.Graphic;
			Gfx.Graphic disabled = disabledGfx.Clone() as Gfx.Graphic;
			
			// Trick to avoid heap allocation.
			BtnShape_.reset(dims);
	
			construct(BtnShape_,
					  ref up,
					  ref hover,
					  ref down,
					  ref disabled,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		/// <summary>
		/// This ref overload hands the caller's graphics straight to the scene objects without
		/// calling Clone.
		/// </summary>
		public Button(Math.AABBox dims,
					  ref Gfx.Graphic defaultGfx,
					  ref Gfx.Graphic hoverGfx,
					  ref Gfx.Graphic pressedGfx,
					  ref Gfx.Graphic disabledGfx,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			// Trick to avoid heap allocation.
			BtnShape_.reset(dims);
			
			construct(BtnShape_,
					  ref defaultGfx,
					  ref hoverGfx,
					  ref pressedGfx,
					  ref disabledGfx,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(Collision.CollisionShape shape,
					  Gfx.Graphic defaultGfx,
					  Gfx.Graphic hoverGfx,
					  Gfx.Graphic pressedGfx,
					  Gfx.Graphic disabledGfx,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			Gfx.Graphic up = defaultGfx.Clone() as Gfx.Graphic;
			Gfx.Graphic hover = hoverGfx.Clone() as Gfx.Graphic;
			Gfx.Graphic down = pressedGfx.Clone() as Gfx.Graphic;
			Gfx.Graphic disabled = disabledGfx.Clone() as Gfx.Graphic;
	
			construct(shape,
					  ref up,
					  ref hover,
					  ref down,
					  ref disabled,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		public Button(Collision.CollisionShape shape,
					  ref Gfx.Graphic defaultGfx,
					  ref Gfx.Graphic hoverGfx,
					  ref Gfx.Graphic pressedGfx,
					  ref Gfx.Graphic disabledGfx,
					  Scene.SceneType sceneType,
					  Scene.ZGroup zGroup,
					  float zIndex,
					  uint inputGroups,
					  System.Action onClick,
					  System.Action onHover = null,
					  System.Action onOut = null,
					  System.Action onDown = null,
					  System.Action onReleased = null)
		{
			construct(shape,
					  ref defaultGfx,
					  ref hoverGfx,
					  ref pressedGfx,
					  ref disabledGfx,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
	
		/// <summary>
		/// Renders the label per state, builds backgrounds from the given shape and puts each text
		/// inside its background.
		/// </summary>
		private void construct(Collision.CollisionShape shape,
							   string content,
							   StyleButton style,
							   Scene.SceneType sceneType,
							   Scene.ZGroup zGroup,
							   float zIndex,
							   uint inputGroups,
							   System.Action onClick,
							   System.Action onHover,
							   System.Action onOut,
							   System.Action onDown,
							   System.Action onReleased)
		{
			Gfx.Graphic contentUp;
			Gfx.Graphic contentHover;
			Gfx.Graphic contentDown;
			Gfx.Graphic contentDisabled;
			
			style.createTextGraphics(content,
									 out contentUp,
									 out contentHover,
									 out contentDown,
									 out contentDisabled);
			
			Gfx.Graphic bgUp;
			Gfx.Graphic bgHover;
			Gfx.Graphic bgDown;
			Gfx.Graphic bgDisabled;
	
			style.createBgs(shape,
							out bgUp,
							out bgHover,
							out bgDown,
							out bgDisabled);
	
			bgUp.addChild(ref contentUp);
			bgHover.addChild(ref contentHover);
			bgDown.addChild(ref contentDown);
			bgDisabled.addChild(ref contentDisabled);
	
			// Scaling is applied to the object returned by Clone, after the backgrounds were built
			// from the unscaled shape, so the hit area grows by clickScale_ while the backgrounds
			// keep their size, and setScaleUniform is never called on the passed shape.
			shape = shape.Clone() as Collision.CollisionShape;
			shape.setScaleUniform(style.clickScale_ * shape.getScaleUniform());
	
			construct(shape,
					  ref bgUp,
					  ref bgDown,
					  ref bgHover,
					  ref bgDisabled,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		/// <summary>
		/// Pads the box, makes the faces from one content graphic, then turns the box into the
		/// shared hit shape.
		/// </summary>
		private void construct(Math.AABBox dims,
							   Gfx.Graphic content,
							   StyleButton style,
							   Scene.SceneType sceneType,
							   Scene.ZGroup zGroup,
							   float zIndex,
							   uint inputGroups,
							   System.Action onClick,
							   System.Action onHover,
							   System.Action onOut,
							   System.Action onDown,
							   System.Action onReleased)
		{
			dims.dialate(style.padding_);
			
			Gfx.Graphic up;
			Gfx.Graphic hover;
			Gfx.Graphic down;
			Gfx.Graphic disabled;
			if(style.hasBgs_)
			{
				// Backgrounds are created around the origin because the faces are later placed at
				// the hit shape's position; the box is moved back afterwards so the hit shape
				// keeps the caller's location.
				Vector2 pos = dims.center_;
				dims.moveTo(Math.Vector2Util.ZERO);
				
				style.createBgs(dims, out up, out hover, out down, out disabled);
	
				// The same content object is added as a child to all four backgrounds.
				up.addChild(content);
				down.addChild(content);
				hover.addChild(content);
				disabled.addChild(content);
				
				dims.moveTo(pos);
			}
			else
			{
				// Without backgrounds, each face is its own clone of the content.
				up = content.Clone() as Gfx.Graphic;
				down = content.Clone() as Gfx.Graphic;
				hover = content.Clone() as Gfx.Graphic;
				disabled = content.Clone() as Gfx.Graphic;
			}
	
			// Trick to avoid heap allocation.
			BtnShape_.reset(dims.l_, dims.r_, dims.b_, dims.t_);
			
			construct(BtnShape_,
					  ref up,
					  ref down,
					  ref hover,
					  ref disabled,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		private void construct(Collision.CollisionShape shape,
							   Gfx.Graphic content,
							   StyleButton style,
							   Scene.SceneType sceneType,
							   Scene.ZGroup zGroup,
							   float zIndex,
							   uint inputGroups,
							   System.Action onClick,
							   System.Action onHover,
							   System.Action onOut,
							   System.Action onDown,
							   System.Action onReleased)
		{
			Gfx.Graphic up;
			Gfx.Graphic hover;
			Gfx.Graphic down;
			Gfx.Graphic disabled;
			if(style.hasBgs_)
			{
				// Same origin step as the box overload, but here the caller's shape itself is
				// moved to zero during createBgs and then returned to pos.
				Vector2 pos = shape.getPosition();
				shape.moveTo(Math.Vector2Util.ZERO);
				style.createBgs(shape, out up, out hover, out down, out disabled);
	
				up.addChild(content);
				down.addChild(content);
				hover.addChild(content);
				disabled.addChild(content);
				
				shape.moveTo(pos);
			}
			else
			{
				up = content.Clone() as Gfx.Graphic;
				down = content.Clone() as Gfx.Graphic;
				hover = content.Clone() as Gfx.Graphic;
				disabled = content.Clone() as Gfx.Graphic;
			}
			
			construct(shape,
					  ref up,
					  ref down,
					  ref hover,
					  ref disabled,
					  sceneType,
					  zGroup,
					  zIndex,
					  inputGroups,
					  onClick,
					  onHover,
					  onOut,
					  onDown,
					  onReleased);
		}
		
		/// <summary>
		/// Final step for every constructor: places all four faces at the shape's position and
		/// registers them, stores the callbacks, then registers the hit shape wired to the handlers
		/// below.
		/// </summary>
		private void construct(Collision.CollisionShape shape,
							   ref Gfx.Graphic up,
							   ref Gfx.Graphic hover,
							   ref Gfx.Graphic down,
							   ref Gfx.Graphic disabled,
							   Scene.SceneType sceneType,
							   Scene.ZGroup zGroup,
							   float zIndex,
							   uint inputGroups,
							   System.Action onClick,
							   System.Action onHover,
							   System.Action onOut,
							   System.Action onDown,
							   System.Action onReleased)
		{
			btnPos_ = shape.getPosition();
			
			default_ = new Gfx.GraphicSceneObject(ref up,
												  btnPos_,
												  sceneType,
												  zGroup,
												  zIndex);
			hover_ = new Gfx.GraphicSceneObject(ref hover,
												  btnPos_,
												  sceneType,
												  zGroup,
												  zIndex);
			pressed_ = new Gfx.GraphicSceneObject(ref down,
												  btnPos_,
												  sceneType,
												  zGroup,
												  zIndex);
			disabled_ = new Gfx.GraphicSceneObject(ref disabled,
												   btnPos_,
												   sceneType,
												   zGroup,
												   zIndex);
			
			Scene.SceneMgr.Instance_.addSceneObject(default_);
			Scene.SceneMgr.Instance_.addSceneObject(hover_);
			Scene.SceneMgr.Instance_.addSceneObject(pressed_);
			Scene.SceneMgr.Instance_.addSceneObject(disabled_);
			
			// Only the default face starts visible; visible_ starts true to match the InputMgr
			// registration made at the end.
			hover_.setVisible(false);
			pressed_.setVisible(false);
			disabled_.setVisible(false);
			visible_ = true;
			
			onClick_ = onClick;
			onHover_ = onHover;
			onOut_ = onOut;
			onDown_ = onDown;
			onReleased_ = onReleased;
			
			btnBounds_ = shape.getBounds();
			// Rounds each dimension down to an even integer: a width of 101.6 halves to 50.8,
			// floors to 50 and doubles to 100.
			btnWidth_ = Mathf.FloorToInt(btnBounds_.width_ * 0.5f) * 2;
			btnHeight_ = Mathf.FloorToInt(btnBounds_.height_ * 0.5f) * 2;
			
			// onBtnOut fills three of the seven handler slots, so several InputMgr events all
			// return to the default face and call onOut_.
			interactiveObj_ = new Input.InteractiveObject(shape,
														  sceneType,
														  zGroup,
														  zIndex,
														  inputGroups,
													  	  false,
														  onBtnClick,
														  onBtnHover,
														  onBtnOut,
														  onBtnDown,
														  onBtnOut,
														  onBtnReleased,
														  onBtnOut);
			
			// Registration comes after every field is set, so any handler InputMgr fires finds the
			// faces and callbacks ready.
			Input.InputMgr.Instance_.addInteractiveObject(interactiveObj_);
		}
		
		//========================================
		//=============== EVENTS =================
		//========================================

		private void onBtnClick()
		{
			// The handlers do nothing while inactive, so a disabled button neither changes face
			// nor calls back.
			if(active_)
			{
				// The face reset comes before the callback, so a callback that hides or swaps this
				// button, as ButtonCycle does, is not undone afterwards.
				default_.setVisible(true);
				hover_.setVisible(false);
				pressed_.setVisible(false);
				
				if(onClick_ != null)
				{
					onClick_();
				}
			}
		}
		
		private void onBtnHover()
		{
			if(active_)
			{
				default_.setVisible(false);
				hover_.setVisible(true);
				pressed_.setVisible(false);
			
				if(onHover_ != null)
				{
					onHover_();
				}
			}
		}
		
		private void onBtnDown()
		{
			if(active_)
			{
				default_.setVisible(false);
				hover_.setVisible(false);
				pressed_.setVisible(true);
				
				if(onDown_ != null)
				{
					onDown_();
				}
			}
		}
		
		private void onBtnOut()
		{
			if(active_)
			{
				default_.setVisible(true);
				hover_.setVisible(false);
				pressed_.setVisible(false);
				
				if(onOut_ != null)
				{
					onOut_();
				}
			}
		}
		
		/// <summary>
		/// Release returns to the default face like click and out do, but calls onReleased_.
		/// </summary>
		private void onBtnReleased()
		{
			if(active_)
			{
				default_.setVisible(true);
				hover_.setVisible(false);
				pressed_.setVisible(false);
				
				if(onReleased_ != null)
				{
					onReleased_();
				}
			}
		}
		
		//========================================
		//================ IBTN ==================
		//========================================

	    public float width_
		{
			// Even-rounded hit width times the current x scale.
			get { return btnWidth_ * scale_.x; }
		}
		
		public float height_
		{
			get { return btnHeight_ * scale_.y; }
		}

		public void setActive(bool active)
    	{
			// Acts only on a change, so repeated calls leave a current hover or pressed face
			// alone.
			if (active != active_)
			{
				if(active)
				{
					disabled_.setVisible(false);
					// Reactivation shows the default face only when visible_ is set, and
					// deactivation shows the disabled face under the same condition.
					default_.setVisible(visible_);
					hover_.setVisible(false);
					pressed_.setVisible(false);
				}
				else
				{
					disabled_.setVisible(visible_);
					default_.setVisible(false);
					hover_.setVisible(false);
					pressed_.setVisible(false);
				}
				active_ = active;
			}
		}
	
		public void setVisible(bool visible)
    	{
    		// Showing restores only the default or disabled face, depending on active_, and
    		// re-registers the hit shape; hiding hides all four faces and unregisters it, so a
    		// hidden button gets no input.
    		if(visible_ != visible)
    		{
	    		visible_ = visible;
	    		if(visible)
	    		{
	    			if(active_)
	    			{
	    				default_.setVisible(true);
	    			}
	    			else
	    			{
	    				disabled_.setVisible(true);
	    			}
	    			Input.InputMgr.Instance_.addInteractiveObject(interactiveObj_);
	    		}
	    		else
				{
	    			disabled_.setVisible(false);
					default_.setVisible(false);
					hover_.setVisible(false);
					pressed_.setVisible(false);
					Input.InputMgr.Instance_.removeInteractiveObject(interactiveObj_);
				}
    		}
		}
	
		public bool isVisible()
    	{
			return visible_;
		}

        public void setOnClick(System.Action onClick)
        {
            onClick_ = onClick;
        }

        public Vector2 getMinDims()
		{
			// Unscaled bounds size; scale_ is not applied here.
			return btnBounds_.dims_;
		}

        public void updateLayout(Math.AABBox allocatedBounds)
        {
            // Only the center of the allocated box is used; the button keeps its own size.
            moveTo(allocatedBounds.center_);
        }

		public void move(Vector2 dist)
		{
			// Faces, bounds and hit shape move by the same distance, so the visible button and its
			// hit area stay aligned.
			default_.move(dist);
			hover_.move(dist);
			pressed_.move(dist);
			disabled_.move(dist);
			btnBounds_.move(dist);
			interactiveObj_.move(dist);
		}
	
		public void moveTo(Vector2 pos)
		{
			// Moves by the gap between the target and the current bounds center, e.g. center
			// (10,5) and target (30,5) give a move of (20,0).
			move(pos - btnBounds_.center_);
		}
	
		public Vector2 getPosition()
		{
			// Read from the default face, which shares its position with the other faces.
			return default_.getPosition();
		}
		
		public Math.AABBox getBounds()
		{
			Math.AABBox toRet = btnBounds_;
			toRet.scale(scale_);
			return toRet;
		}
	
		/// <summary>
		/// Z group and z index are applied to the faces and the hit shape alike.
		/// </summary>
		public void setZGroup(Scene.ZGroup zGroup)
		{
			default_.setZGroup(zGroup);
			hover_.setZGroup(zGroup);
			pressed_.setZGroup(zGroup);
			disabled_.setZGroup(zGroup);
			interactiveObj_.setZGroup(zGroup);
		}
		
		public void setZIndex(float z)
		{
			default_.setZIndex(z);
			hover_.setZIndex(z);
			pressed_.setZIndex(z);
			disabled_.setZIndex(z);
			interactiveObj_.setZIndex(z);
		}

		public void setInputGroups(uint inputGroups)
		{
			// Only the hit shape uses input groups.
			interactiveObj_.setInputGroups(inputGroups);
		}

		public void setAlpha(float alpha)
		{
			default_.setAlpha(alpha);
			hover_.setAlpha(alpha);
			pressed_.setAlpha(alpha);
			disabled_.setAlpha(alpha);
		}

		public float getAlpha()
		{
			return default_.getAlpha();
		}

		public void setScale(Vector2 scale)
		{
			// Scale reaches the four faces only; the hit shape and btnBounds_ are left as they
			// are, and width_, height_ and getBounds multiply by scale_ when read.
			if(scale_ != scale)
			{
				scale_ = scale;
				default_.setScale(scale);
				hover_.setScale(scale);
				pressed_.setScale(scale);
				disabled_.setScale(scale);
			}
		}

	    public void setScale(float scaleX, float scaleY)
	    {
	        setScale(new Vector2(scaleX, scaleY));
	    }

	    public Vector2 getScale()
	    {
	        return scale_;
	    }

		public void setScaleUniform(float scale)
		{
	        setScale(scale, scale);
		}

		public float getScaleUniform()
		{
			// Returns only the x component, so it equals the value set by setScaleUniform only
			// when both axes were set equal.
			return scale_.x;
		}
		
		public override void free()
		{
			// Frees the base first, then the four faces, then unregisters the hit shape from
			// InputMgr.
			base.free();
			
			default_.free();
			hover_.free();
			pressed_.free();
			disabled_.free();
			
			Input.InputMgr.Instance_.removeInteractiveObject(interactiveObj_);
		}
	}
}
