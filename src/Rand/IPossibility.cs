/*
 * Contract for anything that reports a float chance value for random selection.
 */
namespace Rand {
	public interface IPossibility {
		float getChance();
	}
}
