/*
 * Small generic helpers with no better home: Swap exchanges two variables in place, as the
 * InteractionSystem does with its current and next object lists.
 */
namespace Util {
	public static class UtilFunctions {
		public static void Swap<T>(ref T a, ref T b) {
			T temp = a;
			a = b;
			b = temp;
		}
	}
}
