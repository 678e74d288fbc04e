/*
 * Receives goal layer numbers when goals are added to or removed from it.
 */
namespace Nav {
	public interface INavGridGoalListener {
		void onGoalRemoved(int goalLayer);
		void onGoalAdded(int goalLayer);
	}
}
