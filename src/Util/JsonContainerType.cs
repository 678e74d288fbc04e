/*
 * Kinds of JSON container: an array or an object.
 */
namespace Util {
	public enum JsonContainerType {
		Array,
		Object
	}
}
