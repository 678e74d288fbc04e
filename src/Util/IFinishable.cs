namespace Util {
	/**
	 * An interface for objects that can finish.
	 */
	public interface IFinishable : IUpdated, IFreeable {
		bool isFinished();
		void finish();
	}
}
