/*
 * Contract for the storage of one draw group: membership, marking an object for re-sort, and
 * rendering that advances a shared sorting counter.
 */
namespace Scene
{
	public abstract class SceneLayer
	{
		public abstract bool isEmpty();
		internal abstract void addSceneObject(SceneObject obj);
		internal abstract void removeSceneObject(SceneObject obj);
		public abstract void render(ref int unitySortingOrder);
		internal abstract void dirty(SceneObject obj);
	}
}
