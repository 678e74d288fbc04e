/*
 * Contract for a listener that accepts a simulated hover at a position.
 */
namespace Ui {
	public interface IUiHoverListener {
		void fakeHover(UnityEngine.Vector2 pos);
	}
}
