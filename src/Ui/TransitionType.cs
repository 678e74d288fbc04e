/*
 * Kinds of UI transition: fade or scale.
 */
namespace Ui {
	public enum TransitionType {
		FADE, SCALE
	}
}
