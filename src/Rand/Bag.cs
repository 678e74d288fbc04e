/*
 * A shuffle bag: hands out its values in random order, and does not hand out any of the last
 * memory_ values again while others are left to choose from.
 */
using System.Collections.Generic;

namespace Rand {
	public class Bag<T> {
		private List<T> values_;
		private List<int> recent_ = new List<int>();
		private int memory_;

		public Bag(int memory, List<T> values) {
			memory_ = memory;
			values_ = values;
		}

		public T getValue() {
			int keep = System.Math.Min(memory_, values_.Count - 1);
			while(recent_.Count > keep) {
				recent_.RemoveAt(0);
			}
			int pick = RandomMgr.Instance_.randInt(values_.Count - recent_.Count);
			for(int i = 0; i < values_.Count; i++) {
				if(!recent_.Contains(i)) {
					if(pick == 0) {
						recent_.Add(i);
						return values_[i];
					}
					pick--;
				}
			}
			return default(T);
		}
	}
}
