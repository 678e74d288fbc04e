namespace Glitch {
	/**
	 * Alter input parsers to listen to natural inputs for a desired platform.
	 */
	public enum EngineInputMode {
		MOUSE, TOUCH
	}
}
