namespace Util {
	/**
	 * An interface for objects that can manage a timeline (like script).
	 */
	public interface ITimelineObject : ITimedObject {
		void add(ITimedObject obj);
		void insert(ITimedObject obj);
	}
}
