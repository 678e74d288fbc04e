/*
 * Comparison functions for sorting, in the form List.Sort and Comparison<T> take.
 */
namespace Util {
	public static class CompareFunctions {
		/// <summary>Ordinal order of two strings; null comes first.</summary>
		public static int CompareString(string lhs, string rhs) {
			return string.CompareOrdinal(lhs, rhs);
		}
	}
}
