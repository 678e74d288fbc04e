/*
 * Tracks which scene objects the left mouse button is engaged with and fires their hover, click,
 * down and release callbacks. On construction it registers with InputMgr for all four left-mouse
 * states and for mouse moves in every input group, so InputMgr's mouse source must already exist.
 * Objects live in one collision tree per scene type. Gathering queries these trees at the mouse
 * point and fills nextInteractiveObjs_. Each callback then rebuilds the engaged set in
 * currInteractiveObjs_ by swapping the two lists. Removals wait in a limbo list until the next
 * mouse callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Collision;
using System;
using System.Text;
using Glitch;
using Math;
using Util;
using Scene;

namespace Input
{
    //This updates the system by checking if any collisions occurred with the mouse
    public class InteractionSystem
    {
        /// <summary>
        /// Added to every raw mouse position, so (10, 20) becomes (10.5, 20.5). Viewport tests and
        /// collidesWithMouse receive this centered position.
        /// </summary>
        private static readonly Vector2 CENTERED_MOUSE_OFFSET = new Vector2(0.5f, 0.5f);

        private ConstReference<int> timeStamp_;
        private ConstReference<InputGroup> activeGroup_;
        private int touchHoverTicks_;
        /// <summary>
        /// Tick of the last left-mouse release, stored as a float. onMouseUp compares it with the
        /// current tick.
        /// </summary>
        private float timeSinceTouch_;
        private Vector2 mousePos_;
        private Vector2 centeredMousePos_;
        /// <summary>
        /// Mouse position in the space of the last viewport that gathering entered; it changes only
        /// during gathering.
        /// </summary>
        internal Vector2 viewportMousePos_;

        /// <summary>
        /// Replay constructor: the hover tick count comes from the log instead of from an argument.
        /// </summary>
        internal InteractionSystem(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, string data) : this(timeStamp, activeGroup)
        {
            importLog(data);
        }

        internal InteractionSystem(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, int touchHoverTicks) : this(timeStamp, activeGroup)
        {
            touchHoverTicks_ = touchHoverTicks;
        }

        private static CollisionTree<InteractiveObject> CreateInterObjBroadphase()
        {
            return new CollisionTree<InteractiveObject>(false);
        }

        private InteractionSystem(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup)
        {
            // Because these listeners cover all groups and every callback returns true, this
            // system sees every left-mouse state and never stops other LEFT_MOUSE listeners.
            InputMgr.Instance_.addInputActionListener(InputAction.LEFT_MOUSE, InputState.PRESSED, CustomFlag<InputGroup>.ALL, onMousePressed);
            InputMgr.Instance_.addInputActionListener(InputAction.LEFT_MOUSE, InputState.DOWN, CustomFlag<InputGroup>.ALL, onMouseDown);
            InputMgr.Instance_.addInputActionListener(InputAction.LEFT_MOUSE, InputState.RELEASED, CustomFlag<InputGroup>.ALL, onMouseReleased);
            InputMgr.Instance_.addInputActionListener(InputAction.LEFT_MOUSE, InputState.UP, CustomFlag<InputGroup>.ALL, onMouseUp);
            InputMgr.Instance_.addMouseMoveListener(CustomFlag<InputGroup>.ALL, onMouseMove);

            timeStamp_ = timeStamp;
            activeGroup_ = activeGroup;
            // Reads the starting pointer position so that gathering before the first move event
            // still has one.
            mousePos_ = InputMgr.Instance_.getMousePosition();
            centeredMousePos_ = mousePos_ + CENTERED_MOUSE_OFFSET;
        }

        /// <summary>
        /// Scratch list filled by gatherOnCollision during a single tree query and cleared after
        /// each viewport.
        /// </summary>
        internal List<InteractiveObject> potentialInterObjs_ = new List<InteractiveObject>();
        /// <summary>
        /// One broadphase tree per SceneType, indexed by its val_. addInteractiveObject picks the
        /// tree from the object's sType_.
        /// </summary>
        internal List<CollisionTree<InteractiveObject>> interactiveObjs_ = ListUtil.Create(Scene.SceneType.SIZE.val_, CreateInterObjBroadphase);
        /// <summary>
        /// The engaged set. Each callback builds the next set in nextInteractiveObjs_, swaps or
        /// trims, and leaves nextInteractiveObjs_ empty for the following callback.
        /// </summary>
        private List<InteractiveObject> currInteractiveObjs_ = new List<InteractiveObject>();
        private List<InteractiveObject> nextInteractiveObjs_ = new List<InteractiveObject>();
        private List<InteractiveObject> interactiveObjsLimbo_ = new List<InteractiveObject>();

        /// <summary>
        /// Point shape moved to the mouse in each viewport's space and used as the query shape.
        /// </summary>
        internal CollisionShape mouseZone_ = new CollisionPoint(Vector2Util.ZERO);

        //Input Action Callbacks
        private bool onMousePressed(InputAction action, InputState state)
        {
            // Drops objects flagged for removal before this list is enumerated, so callbacks in
            // this method never see them.
            clearInteractiveObjLimbo();

            // Gathers the objects under the mouse. Previously engaged objects that are no longer
            // among them get onHoverOut_, and then the gathered set becomes current and receives
            // onClick_.
            gatherInteractiveObjects();
            
            foreach (var obj in currInteractiveObjs_)
            {
                if (!nextInteractiveObjs_.Contains(obj) && obj.onHoverOut_ != null)
                {
                    obj.onHoverOut_.Invoke();
                }
            }

            currInteractiveObjs_.Clear();

            UtilFunctions.Swap(ref currInteractiveObjs_, ref nextInteractiveObjs_);

            foreach (var obj in currInteractiveObjs_)
            {
                if (obj.onClick_ != null)
                {
                    obj.onClick_.Invoke();
                }
            }

            return true;
        }

        private bool onMouseDown(InputAction action, InputState state)
        {
            // While the button is held, no new objects are gathered. Engaged objects under the
            // mouse get onDown_ and stay. Those outside get onDownOut_ and stay only if
            // keepOnDownOut_ is set.
            clearInteractiveObjLimbo();

            foreach (var obj in currInteractiveObjs_)
            {
                if (obj.collidesWithMouse(centeredMousePos_))
                {
                    if (obj.onDown_ != null)
                        obj.onDown_();

                    nextInteractiveObjs_.Add(obj);
                }
                else
                {
                    if (obj.onDownOut_ != null)
                        obj.onDownOut_();

                    if (obj.keepOnDownOut_)
                    {
                        nextInteractiveObjs_.Add(obj);
                    }
                }
            }

            // Clearing before the swap leaves nextInteractiveObjs_ empty for the next callback.
            currInteractiveObjs_.Clear();

            UtilFunctions.Swap(ref currInteractiveObjs_, ref nextInteractiveObjs_);

            return true;
        }

        private bool onMouseReleased(InputAction action, InputState state)
        {
            clearInteractiveObjLimbo();

            // On release, objects still under the mouse get onReleased_ and stay engaged. Those
            // outside get onReleasedOut_ and are dropped, even if keepOnDownOut_ is set.
            foreach (var obj in currInteractiveObjs_)
            {
                if (obj.collidesWithMouse(centeredMousePos_))
                {
                    if (obj.onReleased_ != null)
                        obj.onReleased_();

                    nextInteractiveObjs_.Add(obj);
                }
                else
                {
                    if (obj.onReleasedOut_ != null)
                        obj.onReleasedOut_();
                }
            }

            currInteractiveObjs_.Clear();

            UtilFunctions.Swap(ref currInteractiveObjs_, ref nextInteractiveObjs_);

            // Records the release tick for onMouseUp's touch hover window.
            timeSinceTouch_ = (int)timeStamp_;

            return true;
        }

        private bool onMouseUp(InputAction action, InputState state)
        {
            clearInteractiveObjLimbo();


            // Desktop input gathers on every UP tick. Touch input gathers only within
            // touchHoverTicks_ ticks of the last release: with a release at tick 100 and 10 ticks,
            // it gathers through tick 110. When gathering is skipped, nextInteractiveObjs_ stays
            // empty.
            if (((int)timeStamp_ - timeSinceTouch_ <= touchHoverTicks_) || (!EngineConstants.Instance_.TOUCH_INPUT))
            {
                gatherInteractiveObjects();
            }

            // In touch mode the engaged set can only shrink. Objects that were not gathered get
            // onHoverOut_ and are removed in place, and newly gathered objects are not added. Once
            // the window closes, every engaged object is removed this way.
            if (EngineConstants.Instance_.TOUCH_INPUT)
            {
                int max = currInteractiveObjs_.Count;
                int i = 0;
                // max shrinks with each removal and i advances only past kept objects, so no
                // element is skipped.
                while (i < max)
                {
                    var obj = currInteractiveObjs_[i];
                    if (nextInteractiveObjs_.Contains(obj))
                    {
                        ++i;
                    }
                    else
                    {
                        if (obj.onHoverOut_ != null)
                            obj.onHoverOut_();

                        currInteractiveObjs_.RemoveAt(i);
                        --max;
                    }
                }
            }
            else
            {
                // In desktop mode the gathered set becomes current, and objects that left it get
                // onHoverOut_.
                foreach (var obj in currInteractiveObjs_)
                {
                    if (!nextInteractiveObjs_.Contains(obj) && obj.onHoverOut_ != null)
                    {
                        obj.onHoverOut_.Invoke();
                    }
                }

                UtilFunctions.Swap(ref currInteractiveObjs_, ref nextInteractiveObjs_);
            }

            // Every engaged object gets onHover_ on each UP tick, not only when it first becomes
            // hovered.
            foreach (var obj in currInteractiveObjs_)
            {
                if (obj.onHover_ != null)
                {
                    obj.onHover_.Invoke();
                }
            }

            // After the swap in desktop mode this list holds the old set; in touch mode it holds
            // the unused gathered set.
            nextInteractiveObjs_.Clear();

            return true;
        }

        private bool onMouseMove(Vector2 mousePos)
        {
            mousePos_ = mousePos;
            centeredMousePos_ = mousePos_ + CENTERED_MOUSE_OFFSET;
            
            return true;
        }

        /// <summary>
        /// Applies queued removals to the engaged list only, removing the first matching entry of
        /// each flagged object and then emptying the queue. Deferring the removal keeps it out of
        /// the foreach loops above, which run object callbacks over currInteractiveObjs_; changing
        /// that list mid-enumeration would throw.
        /// </summary>
        private void clearInteractiveObjLimbo()
        {
            foreach (var obj in interactiveObjsLimbo_)
            {
                for (int i = currInteractiveObjs_.Count, j = 0; j < i; ++j)
                {
                    if (currInteractiveObjs_[j] == obj)
                    {
                        currInteractiveObjs_.RemoveAt(j);
                        break;
                    }
                }
            }

            interactiveObjsLimbo_.Clear();
        }

        /// <summary>
        /// Walks viewport types from the last index down and skips hidden viewports and those that
        /// don't contain the mouse. In each remaining viewport, objects hit in that scene's tree
        /// are sorted and appended until one with propagate_ false, which is included and ends the
        /// search across all viewports. For example, sorted A (propagates), B (doesn't), C gives A
        /// and B, and lower viewports aren't queried.
        /// </summary>
        private void gatherInteractiveObjects()
        {
            bool foundTop = false;

            for (int i = Scene.ViewportType.SIZE - 1; i >= 0; --i)
            {
                Scene.ViewportType vType = Util.CustomEnum<Scene.ViewportType>.Typecast(i);


                if (Scene.SceneMgr.Instance_.isViewportVisible(vType) && Scene.SceneMgr.Instance_.isInsideViewport(centeredMousePos_, vType))
                {
                    viewportMousePos_ = Scene.SceneMgr.Instance_.toViewportSpace(centeredMousePos_, vType);
                    mouseZone_.moveTo(viewportMousePos_);


                    Scene.SceneType sType = vType.getSceneType();
                    
                    interactiveObjs_[sType.val_].onCollisions(mouseZone_, gatherOnCollision);

                    potentialInterObjs_.Sort(InteractiveObject.CompareInteractiveObjects);

                    for (int j = 0, jc = potentialInterObjs_.Count; j < jc; ++j)
                    {
                        var obj = potentialInterObjs_[j];

                        nextInteractiveObjs_.Add(obj);

                        if(!obj.propagate_)
                        {
                            foundTop = true;
                            break;
                        }
                    }

                    // Also cleared before the early return, so the scratch list starts empty on
                    // the next query.
                    potentialInterObjs_.Clear();

                    if (foundTop)
                        return;
                }
            }
        }

        private void gatherOnCollision(InteractiveObject obj)
        {
            // Filters by the active input group at query time, so objects outside it are never
            // gathered.
            if ((obj.inputGroups_ & activeGroup_.value_.flag_) != 0u)
            {
                potentialInterObjs_.Add(obj);
            }
        }

        public void addInteractiveObject(InteractiveObject obj)
        {
            // Each added object gets the next value of the static NextTIndex counter and a back
            // reference to this system before it enters its scene type's tree.
            var collisionTree = interactiveObjs_[obj.sType_.val_];

            obj.t_ = InteractiveObject.NextTIndex++;
            obj.system_ = this;

            collisionTree.addObject(obj);
        }

        public void removeInteractiveObject(InteractiveObject obj)
        {
            obj.removeFromBroadphase();
        }

        internal void flagForRemoval(InteractiveObject obj)
        {
            // Queued until the next mouse callback calls clearInteractiveObjLimbo.
            interactiveObjsLimbo_.Add(obj);
        }

        /// <summary>
        /// The interaction section of a replay log is only touchHoverTicks_ written as integer
        /// text, and int.Parse throws on anything else. exportLog writes the same value.
        /// </summary>
        public void importLog(string log)
        {
            touchHoverTicks_ = int.Parse(log);
        }

        public void exportLog(StringBuilder builder)
        {
            builder.Append(touchHoverTicks_);
        }
    }
}
