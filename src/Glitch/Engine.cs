using System.Collections.Generic;
using UnityEngine;

namespace Glitch {
	/**
	 * Holds the stack of engine states. The top state is updated each frame; the states under it are paused
	 * until it is popped.
	 */
	public class Engine {
		public static Engine Instance_ {
			get {
				if(InstanceRef_ == null) {
					InstanceRef_ = new Engine();
				}

				return InstanceRef_;
			}
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void ExpPlayModeResetStatics() {
			InstanceRef_ = null;
		}

		private static Engine InstanceRef_;

		private List<EngineState> states_ = new List<EngineState>();

		private Engine() {
		}

		/**
		 * Exits every state on the stack, top first, then enters the given one.
		 */
		public void setState(EngineState state) {
			while(states_.Count > 0) {
				EngineState top = states_[states_.Count - 1];
				states_.RemoveAt(states_.Count - 1);
				top.exitState();
			}

			pushState(state);
		}

		public void pushState(EngineState state) {
			EngineState top = getState();
			if(top != null) {
				top.pauseState();
			}

			states_.Add(state);
			state.enterState();
		}

		public void popState() {
			EngineState top = getState();
			if(top == null) {
				return;
			}

			states_.RemoveAt(states_.Count - 1);
			top.exitState();

			EngineState next = getState();
			if(next != null) {
				next.resumeState();
			}
		}

		public EngineState getState() {
			return states_.Count > 0 ? states_[states_.Count - 1] : null;
		}

		public void update(float elapsedTime) {
			EngineState top = getState();
			if(top != null) {
				top.update(elapsedTime);
			}
		}

		public void updateGraphics(float elapsedTime) {
			EngineState top = getState();
			if(top != null) {
				top.updateGraphics(elapsedTime);
			}
		}
	}
}
