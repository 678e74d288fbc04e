/*
 * Keeps one group's objects in a list ordered by zIndex_, with ties broken by tIndex_, a stamp
 * issued each time an object is marked dirty. Marking sets flags and stamps only; the order is
 * rebuilt lazily on render. That pass sorts just the dirty objects and merges them with the clean
 * ones, which are still in order from the last pass. The merged list is then swapped in as
 * objects_.
 */
using System;
using System.Collections.Generic;
using Util;

namespace Scene
{
	public class SceneLayerList : SceneLayer
	{
		private bool dirty_;
		/// <summary>
		/// Only increases; the first stamp is 1, so among equal z the object dirtied earlier draws
		/// first.
		/// </summary>
		private int tIndexCounter_;
		private List<SceneObject> tempObjects_;
		private List<SceneObject> objects_ = new List<SceneObject>();
		private List<SceneObject> orderedObjects_ = new List<SceneObject>(); 
		private int objectCount_;

		private List<SceneObject> dirtyObjs_ = new List<SceneObject>();
		private List<SceneObject> cleanObjs_ = new List<SceneObject>();

		public SceneLayerList() { }

		public override bool isEmpty()
		{
			return objectCount_ == 0;
		}

		internal override void addSceneObject(SceneObject obj)
		{
			if(obj.layer_ != null)
				throw new Exception("Adding an object from another SceneBroadphase. Remove it first");

			obj.layer_ = this;

			objects_.Add(obj);
			dirty(obj);
			obj.setActive(true);
			// currIndex_ is the object's slot in objects_ and gives removal without a search.
			obj.currIndex_ = objectCount_;
			objectCount_++;
		}

		internal override void removeSceneObject(SceneObject obj)
		{
			objectCount_--;

			// The last object is swapped into the freed slot, which breaks the order, so both it
			// and the layer are marked dirty to re-sort on the next render.
			SceneObject last = objects_[objectCount_];
			ListUtil.RemoveAtWithLastSwap(objects_, obj.currIndex_);
			last.currIndex_ = obj.currIndex_;
			obj.currIndex_ = -1;
			last.dirty_ = true;
			dirty_ = true;
			obj.dirty_ = false;

			obj.setActive(false);
		}

		private void updateBroadphase()
		{
			if(dirty_)
			{
				// Look for all the existing dirty objs and put them in the dirtyObjs_ vector
				for(int i = 0; i < objectCount_; ++i)
				{
					SceneObject iObj = objects_[i];

					if(iObj.dirty_)
					{
						dirtyObjs_.Add(iObj);
						// Pending z and stamp values take effect only here, at re-sort time.
						iObj.zIndex_ = iObj.nextZ_;
						iObj.tIndex_ = iObj.nextT_;
						iObj.dirty_ = false;
					}
					else
						cleanObjs_.Add(iObj);
				}

				// Clean objects need no sort, because they keep their relative order from the
				// previous pass.
				dirtyObjs_.Sort();

				int curr = 0;
				int c = 0;
				int d = 0;

				// Number of dirty objs
				int dN = dirtyObjs_.Count;

				// Number of clean objs
				int cN = cleanObjs_.Count;

                // Going through the two lists while merging them
				orderedObjects_.Clear();
				// While we haven't finished either list
				while(c < cN && d < dN)
				{
					SceneObject cObj = cleanObjs_[c];
					SceneObject dObj = dirtyObjs_[d];

					// Lower z comes first; for equal z the lower stamp comes first; and when both
					// match, the dirty object comes first.
					if(cObj.zIndex_ < dObj.zIndex_)
					{
						orderedObjects_.Add(cObj);
						cObj.currIndex_ = curr;
						++c;
					}
					else if(dObj.zIndex_ < cObj.zIndex_)
					{
						orderedObjects_.Add(dObj);
						dObj.currIndex_ = curr;
						++d;
					}
					else if(cObj.tIndex_ < dObj.tIndex_)
					{
						orderedObjects_.Add(cObj);
						cObj.currIndex_ = curr;
						++c;
					}
					else
					{
						orderedObjects_.Add(dObj);
						dObj.currIndex_ = curr;
						++d;
					}

					++curr;
				}

				// Append whatever is left of either list
				while(c < cN)
				{
					SceneObject cObj = cleanObjs_[c];
					orderedObjects_.Add(cObj);
					cObj.currIndex_ = curr;
					++curr;
					++c;
				}

				while(d < dN)
				{
					SceneObject dObj = dirtyObjs_[d];
					orderedObjects_.Add(dObj);
					dObj.currIndex_ = curr;
					++curr;
					++d;
				}

				cleanObjs_.Clear();
				dirtyObjs_.Clear();

				// Swapping reuses the old list as the next pass's scratch buffer instead of
				// allocating a new one.
				tempObjects_ = objects_;
				objects_ = orderedObjects_;
				orderedObjects_ = tempObjects_;
				dirty_ = false;
			}
		}

		public override void render(ref int unitySortingOrder)
		{
			updateBroadphase();

			// Iterate over all objects in this layer
			for(int i = 0; i < objectCount_; ++i)
			{
				SceneObject obj = objects_[i];

				// Hidden objects get no sorting order; setUnitySortingOrder returns the counter
				// for the next object.
				if(obj.visible_)
				{
					unitySortingOrder = obj.setUnitySortingOrder(unitySortingOrder);
					obj.render();
				}
			}
		}

		internal override void dirty(SceneObject obj)
		{
			dirty_ = true;
			obj.nextT_ = ++tIndexCounter_;
			obj.dirty_ = true;
		}
	}
}
