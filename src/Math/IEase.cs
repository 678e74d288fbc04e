/*
 * Easing contract that maps an input ratio to an eased float value.
 */
namespace Math {
	public interface IEase {
		float getValue(float ratio);
	}
}
