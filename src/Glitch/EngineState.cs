namespace Glitch {
	/**
	 * A state of the engine (menu, play, console...). The Engine enters, pauses, resumes and exits it as it is
	 * pushed on, covered, uncovered and taken off its stack, and updates it each frame while it is on top.
	 */
	public abstract class EngineState {
		protected virtual void enter() {}

		protected virtual void exit() {}

		protected virtual void pause() {}

		protected virtual void resume() {}

		public abstract void update(float elapsedTime);

		public abstract void updateGraphics(float elapsedTime);

		internal void enterState() {
			enter();
		}

		internal void exitState() {
			exit();
		}

		internal void pauseState() {
			pause();
		}

		internal void resumeState() {
			resume();
		}
	}
}
