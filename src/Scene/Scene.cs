/*
 * Base for scenes, which keep objCount_ in step with adds and removes so that isEmpty reflects it.
 */
namespace Scene
{
	public abstract class Scene
	{
		protected int objCount_;

		public bool isEmpty()
		{
			return objCount_ == 0;
		}

		public abstract void addSceneObject(SceneObject obj);
		public abstract void removeSceneObject(SceneObject obj);
		public abstract void render();

		internal abstract void moveToGroup(SceneObject obj, ZGroup newGroup);
	}
}
