namespace Loading {
	/**
	 * An interface for implementing filtering to library data.
	 */
	public interface LibraryFilter<ElementType> {
		bool matches(ElementType element);
	}
}
