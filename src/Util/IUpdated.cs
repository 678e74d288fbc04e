/*
 * Freeable object that advances its state by the elapsed time on each update.
 */
namespace Util {
	public interface IUpdated : IFreeable {
		void update(float elapsedTime);
	}
}
