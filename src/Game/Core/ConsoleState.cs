/*
 * The state on top while the console takes the keyboard. It holds the one GameUtil.Console, drawn in
 * the overlay viewport with StyleLibrary's console styles and listening to the CONSOLE input group.
 * The console key cycles it: hidden, shown (the states below call setVisible), typing (this state is
 * pushed), then hidden again as this state pops itself.
 */
using UnityEngine;
using Glitch;
using GameUtil;
using Input;
using Scene;

namespace Game.Core {

    public class ConsoleState : EngineState {

        public static ConsoleState Instance_ {

            get {
                if(InstanceRef_ == null) {
                    InstanceRef_ = new ConsoleState();
                }

                return InstanceRef_;
            }

        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }

        private static ConsoleState InstanceRef_;

        public readonly GameUtil.Console console_;

        private bool close_;

        private ConsoleState() {
            console_ = new GameUtil.Console(ViewportType.OVERLAY, StyleLibrary.CONSOLE, StyleLibrary.CONSOLE_BG,
                ZGroup.CONSOLE, 0f, InputGroup.CONSOLE.flag_);
            console_.register("lockAllAchievements", AchievementMgr.Instance_.lockAllAchievements, "", "Locks every achievement");
            // The first press of the console key only shows it.
            console_.setVisible(false);
        }

        private bool onCycleConsole(InputAction action, InputState state) {
            close_ = true;
            return false;
        }

        override protected void enter() {
            close_ = false;
            console_.setVisible(true);
            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.CONSOLE);
            InputMgr.Instance_.addInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.CONSOLE.flag_, onCycleConsole);
        }

        override protected void exit() {
            InputMgr.Instance_.removeInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.CONSOLE.flag_, onCycleConsole);
            InputMgr.Instance_.setInputActionListenerGroup(null);
            console_.setVisible(false);
        }

        override public void update(float elapsedTime) {
            InputMgr.Instance_.update(elapsedTime);
            console_.update(elapsedTime);
            SceneMgr.Instance_.update(elapsedTime);

            if(close_) {
                Engine.Instance_.popState();
            }
        }

        override public void updateGraphics(float elapsedTime) {
            SceneMgr.Instance_.updateGraphics(elapsedTime);
        }
    }

}
