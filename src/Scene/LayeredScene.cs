/*
 * Scene with one layer of type T per ZGroup, indexed by the object's group. An object must belong
 * to no scene when added and must belong to this scene when removed. render walks the layers in
 * ascending group index and passes one sorting counter through them, so each group's sorting
 * orders start after the previous group's.
 */
using System;
using System.Collections.Generic;
using Util;

namespace Scene
{
	public class LayeredScene<T> : Scene where T : SceneLayer, new()
	{
		private List<T> layers_ = new List<T>();

		public LayeredScene()
		{
			for(int i = 0; i < ZGroup.SIZE; ++i)
            {
                T newT = new T();
				layers_.Add(newT);
            }
		}

		public override void addSceneObject(SceneObject obj)
		{
			if(obj.scene_ != null)
				throw new Exception("Adding an object from another Scene. Remove it first");

			obj.scene_ = this;
			layers_[obj.zGroup_].addSceneObject(obj);

			objCount_++;
		}

		public override void removeSceneObject(SceneObject obj)
		{
			if(obj.scene_ != this)
				throw new Exception("Trying to remove an object from the wrong SceneLayer");

			layers_[obj.zGroup_].removeSceneObject(obj);

			obj.scene_ = null;
			obj.layer_ = null;
			objCount_--;
		}

		public override void render()
		{
			int unitySortingOrder = 0;

			for(int i = 0; i < ZGroup.SIZE; ++i)
			{
				layers_[i].render(ref unitySortingOrder);
			}
		}

		internal override void moveToGroup(SceneObject obj, ZGroup newGroup)
		{
			// A group change moves the object between layers but leaves scene_ and objCount_
			// unchanged; staying in the same group only queues a re-sort.
			if(obj.zGroup_ != newGroup)
			{
				obj.layer_.removeSceneObject(obj);
				obj.layer_ = null;

				layers_[newGroup].addSceneObject(obj);
			}
			else
				obj.layer_.dirty(obj);
		}
	}
}
