using System;
using System.Collections.Generic;
using Collision;
using Math;
using Scene;
using UnityEngine;
using Util;

namespace Input {

/**
 * \brief Extends CollidableObject to allow for object interaction,
 * includes onClick functionality,
 * onMouseOver functionality, allows for define zIndex on objects,
 * sorts InteractiveObjects in a manner s.t. objects in lower
 * zIndexes are not sent mouse events first...etc.
 */
public class InteractiveObject : CollidableObject<InteractiveObject> {

	/**
	 * \brief Needs for some ordering in input event processing,
	 * see CompareInteractiveObjects.
	 */
	internal static int NextTIndex = 0;
	/**
	 * \brief Sor); some comparison function defining an ordering of
	 * InteractiveObjects in OrderedCollidableObjectList.
	 *
	 * InteractiveObjects are sorted on first: zGroup, then z_, and
	 * finally t_, where t_ represents the order in which each
	 * InteractiveObject was created (for objects in the same zGroup_
	 * and z_). Think of zGroup_ as coarse grain z index, z_ as fine
	 * grain z index, and t_ as a tie breaker.
	 *
	 * This ordering is done since in processing mouse events,
	 * we only send mouse events to the InteractiveObjects that
	 * are over top of each other if they do not propagate the events.
	 *
	 * @param  lhs  Left hand side of comparison.
	 * @param  rhs  Right hand side of comparison.
	 * @return      Positive number => lhs should go after rhs;
	 *							Zero	 => doesn't matter;
	 *							Negative number =>  lhs should before rhs
	 */
	internal static int CompareInteractiveObjects(InteractiveObject lhs, InteractiveObject rhs) {
		if(lhs.zGroup_ == rhs.zGroup_) {
			if(lhs.z_ == rhs.z_) {
				return rhs.t_ - lhs.t_;
			}
			else if (rhs.z_ > lhs.z_) {
				return 1;
			}
			else {
				return -1;
			}
		}
		else {
			return rhs.zGroup_ - lhs.zGroup_;
		}
	}

	/********************
	 * START VARIABLES
	 ********************/

	/**Determines coarse grain  z order.*/
	internal ZGroup zGroup_;

	/**Fine grain tie breaker for z values in same zGroup_.*/
	internal float z_;

	/**Determines order of when the object was created.*/
	internal int t_;

	/**Used to determine how mouse events are computed.*/
	internal SceneType sType_;

	internal Action onClick_;

	internal Action onHover_;

	internal Action onHoverOut_;

	internal Action onDown_;

	internal Action onDownOut_;

	internal Action onReleased_;

	internal Action onReleasedOut_;

	internal bool propagate_;

	internal bool keepOnDownOut_;

	/**Represents which groups the InteractiveObject belongs to.*/
	internal uint inputGroups_;

	private static readonly CollisionPoint MouseZone_ = new CollisionPoint(Vector2Util.ZERO);

	/**The InteractionSystem with which this object is registered, needed for clean up.*/
	internal InteractionSystem system_;


	/************************
	END VARIABLES
	************************/


	/***************************************
	START CONSTRUCTORS AND CONTROL METHODS
	***************************************/

	/**
	 *  \brief Most complete constructor.
	 *  @param onClick     Callback for when the object is clicked.
	 *  @param onHover     Callback for when the mouse hover over the object.
	 *  @param onHoverOut  Callback for when the mouse hover out of the object.
	 *  @param onDown      Callback for when the mouse is down over the object.
	 *  @param onDownOut   Callback for when the mouse is down and goes out of the object.
	 *  @param onReleased  Callback for when the mouse is released over the object.
	 *  @param onReleasedOut  Callback for when the mouse is released and goes out of the object.
	 *  Rest of params just passed through to internal variables
	 */
	public InteractiveObject(CollisionShape shape, SceneType sceneType , ZGroup zGroup, float z,
	                          uint inputGroups, bool propagate, bool keepOnDownOut,
	                          Action onClick, Action onHover = null, Action onHoverOut = null,
	                          Action onDown = null, Action onDownOut = null, 
	                          Action onReleased = null, Action onReleasedOut = null)
		: base(shape) {
		zGroup_ = zGroup;
		z_ = z;
		sType_ = sceneType;
		propagate_ = propagate;
		keepOnDownOut_ = keepOnDownOut;
		onClick_ = onClick;
		onHover_ = onHover;
		onHoverOut_ = onHoverOut;
		onDown_ = onDown;
		onDownOut_ = onDownOut;
		onReleased_ = onReleased;
		onReleasedOut_ = onReleasedOut;

		inputGroups_ = inputGroups;
	}

	/**
	 * \brief A semi complete constructor (no keepOnDown_),
	 * need to call other constrictor
	 * to initialize keepOnDown_ if you want the non-default value
	 */
	public InteractiveObject(CollisionShape shape, SceneType sceneType, ZGroup zGroup, float z,
	                         uint inputGroups, bool propagate,
	                         Action onClick, Action onHover = null, Action onHoverOut = null,
	                         Action onDown = null, Action onDownOut = null, 
	                         Action onReleased = null, Action onReleasedOut = null)
		: this(shape, sceneType, zGroup, z, inputGroups, propagate, false, 
			      onClick, onHover, onHoverOut, onDown, onDownOut, 
			      onReleased, onReleasedOut) {}

	/***************************************
	END CONSTRUCTORS AND CONTROL METHODS
	***************************************/

	/***************************************
	START INPUT METHODS
	***************************************/

	/**
	 * \brief Responsible for comparing object with the passed in mouse position;
	 * checks all viewports's where the mouse is within.
	 * @param  mousePos  The current mouse position;
	 *  in the screen coordinate space.
	 * @return  true  --> if the object collides with the mouse position;
	 *          false --> if NOT.
	 */
	internal bool collidesWithMouse(Vector2 mousePos) {

		bool iObjectCollidesWithMouse = false;

		List<ViewportType> viewports = sType_.getViewportTypes();
		int viewportsCount = viewports.Count;



		for(int i = 0; i < viewportsCount; ++i) {

			ViewportType viewport = viewports[i];

			if(SceneMgr.Instance_.isInsideViewport(mousePos, viewport)) {

				//translate from the screen space to the viewport space.
				Vector2 viewportCoord = SceneMgr.Instance_.toViewportSpace(mousePos, viewport);
				MouseZone_.moveTo(viewportCoord);

				iObjectCollidesWithMouse = collidesWithShape(MouseZone_);

				if(iObjectCollidesWithMouse) {
					break;
				}
			}
		}

		return iObjectCollidesWithMouse;

	}

	public void setPropagate(bool propagate) {
		propagate_ = propagate;
	}

	public void setOnClick(Action callback) {
		onClick_ = callback;
	}

	public void setOnHover(Action callback) {
		onHover_ = callback;
	}

	public void setOnHoverOut(Action callback) {
		onHoverOut_ = callback;
	}

	public void setOnDown(Action callback) {
		onDown_ = callback;
	}

	public void setOnDownOut(Action callback) {
		onDownOut_ = callback;
	}

	public void setOnReleased(Action callback) {
		onReleased_ = callback;
	}

	public void setOnReleasedOut(Action callback) {
		onReleasedOut_ = callback;
	}

	public void setInputGroups(uint groups) {
		inputGroups_ = groups;
	}

	/**
	 * Sets the t value for sorting object; also increments
	 * global t.
	 * @param  z  the z index
	 */
	public void setZIndex(float z) { z_ = z; t_ = NextTIndex++; }

	/**
	 * Sets the z group membership; also increments global t.
	 * @param  zGroup The zGroup to join.
	 */
	public void setZGroup(ZGroup zGroup) { zGroup_ = zGroup; t_ = NextTIndex++;}


	/**
	 * \brief  Getter methods.
	 */
	public ZGroup getZGroup() { return zGroup_; }
	public float getZIndex() { return z_; }
	public SceneType getSceneType() { return sType_; }

	/**
	 * \brief Responsible for communicating to InteractionSystem
	 * that object should be removed and communicating to CollidableObject
	 * that it should also remove itself.
	 */
	public override void removeFromBroadphase() {
		if(inBroadphase()) {
			system_.flagForRemoval(this);
			base.removeFromBroadphase();
		}
	}

	/**
	 * \brief Create a clone of this object.
	 * @return A copy of this.
	 */
	public object Clone() {
		return new InteractiveObject(
			getShape(),
			sType_, zGroup_, z_, inputGroups_,
			propagate_, keepOnDownOut_, onClick_, onHover_, onHoverOut_, onDown_, onDownOut_,
			onReleased_, onReleasedOut_
		);
	}
	/***************************************
	END INPUT METHODS
	***************************************/
}

}
