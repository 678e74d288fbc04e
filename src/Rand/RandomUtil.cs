/*
 * Random picks over collections: a random element of a list, a random int in an inclusive
 * RangeI, and the indices or elements of a list visited once each in a shuffled order.
 */
using System.Collections.Generic;
using Math;

namespace Rand {
	public static class RandomUtil {
		public static T GetRandomValue<T>(IList<T> values) {
			return values[RandomMgr.Instance_.randInt(values.Count)];
		}

		/// <summary>An int between the range's start and end, both included.</summary>
		public static int GetRandomValue(RangeI range) {
			range.order();
			return range.start_ + RandomMgr.Instance_.randInt(range.diff_ + 1);
		}

		/// <summary>0 to count - 1, each once, shuffled.</summary>
		public static IEnumerable<int> InRandomOrder(int count) {
			int[] order = new int[count];
			for(int i = 0; i < count; i++) {
				order[i] = i;
			}
			for(int i = count - 1; i > 0; i--) {
				int j = RandomMgr.Instance_.randInt(i + 1);
				int tmp = order[i];
				order[i] = order[j];
				order[j] = tmp;
			}
			return order;
		}

		public static IEnumerable<T> InRandomOrder<T>(IReadOnlyList<T> values) {
			foreach(int i in InRandomOrder(values.Count)) {
				yield return values[i];
			}
		}
	}
}
