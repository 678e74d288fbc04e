/*
 * Per-device key-state provider that InputMgr polls, decays, cleans and logs each tick.
 */
using System.Text;

namespace Input {
	internal interface InputSource {
		InputState getKeyState(int keyCode);
		void decayKeyStates();
		void update();
		void cleanRecords();
		void exportLog(StringBuilder builder);
	}
}
