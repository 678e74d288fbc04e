/*
 * Reports how far loading has progressed, given as a float value.
 */
namespace GameUtil {
	public interface ILoadTarget {
		float getPercentLoaded();
	}
}
