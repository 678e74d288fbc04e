namespace Loading {
	/**
	 * Marks a class whose tunables are loaded from Assets/Resources/Data/<Type>Json.txt by
	 * LoadableMgr. Such a class has a static GetLoadables() returning List<Loadable>, and may have
	 * static GetLoadBehavior() and GetLoadPriority(); they are found by reflection.
	 */
	public interface LoadableDataObject {
	}
}
