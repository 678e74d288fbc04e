/*
 * Contract for an object that holds and returns a single value of type T.
 */
namespace Util {
	public interface IValueHolder<T> {
		T getValue();
	}
}
