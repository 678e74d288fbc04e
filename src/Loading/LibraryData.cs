/*
 * Named library entry that copies itself onto another entry and flags placeholders.
 */
using Util;

namespace Loading {
	public interface LibraryData<T> : INamed where T : LibraryData<T>, new() {
		void assignTo(T o);
		bool isPlaceholder();
	}
}
