using Util;

namespace GameUtil {
	/**
	 * An interface that separates the more specific SafeToLoad function from the SplashScreen.
	 */
	public interface ISplashScreenAnimation : IUpdated, IFreeable, IFinishable {
		bool safeToLoad();
	}
}
