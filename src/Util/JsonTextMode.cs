/*
 * JSON text output styles: compact or indented.
 */
namespace Util {
	public enum JsonTextMode {
		Compact,
		Indent,
	}
}
