/*
 * Distinguishes mobile and desktop builds and their ad and Steam variants.
 */
namespace Game {
	public enum Platform {
		MOBILE,
		MOBILE_WITH_ADS,
		DESKTOP,
		DESKTOP_NO_STEAM,
	}
}
