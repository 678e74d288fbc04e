/*
 * Library contract that lists the names of its stored elements.
 */
using System.Collections.Generic;

namespace Loading {
	public interface ILibrary {
		List<string> getElementNames();
	}
}
