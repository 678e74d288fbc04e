/*
 * Runs a test session: enter switches graphics and input to the default groups, shows the overlay
 * and default viewports, fades in and routes the back action to signalPause. The public signal
 * methods only set flags, and update handles at most one per frame after ticking the managers, in
 * the order console, menu, restart, pause. updateGraphics updates ragdolls before the scene.
 */
using UnityEngine;
using GameUtil;
using Music;
using Glitch;
using Ragdoll;
using Gfx;
using Limbo;
using Input;
using Sound;
using Scene;

namespace Game.Core {
    public class TestState : EngineState {

        public static TestState Instance_ {

            get {
                if(InstanceRef_ == null) {
                    InstanceRef_ = new TestState();
                }

                return InstanceRef_;
            }

        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }

        private static TestState InstanceRef_;

        private TestState() {
        }

        override protected void enter() {
            GraphicMgr.Instance_.setGraphicGroup(GraphicGroup.DEFAULT);
            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.DEFAULT);

            SceneMgr.Instance_.showViewport(ViewportType.OVERLAY);
            SceneMgr.Instance_.showViewport(ViewportType.DEFAULT);

            TransitionMgr.Instance_.fadeIn();

            InputMgr.Instance_.addInputActionListener(InputAction.BACK, InputState.PRESSED,
                InputGroup.DEFAULT.flag_, signalPause);
        }

        public void signalPause() {
            pause_ = true;
        }

        /// <summary>
        /// Matches the input listener signature so the back action can reach the parameterless
        /// signalPause; the same method group is passed to both add and remove.
        /// </summary>
        public bool signalPause(InputAction inputAction, InputState inputState) {
            signalPause();
            return false;
        }

        public void signalRestart() {
            restart_ = true;
        }

        public void signalMenu() {
            mainMenu_ = true;
        }

        override protected void exit() {
            if(musicId_ != null) {
                musicId_ = null;
            }

            GraphicMgr.Instance_.setGraphicGroup(null);
            InputMgr.Instance_.setInputActionListenerGroup(null);

            SceneMgr.Instance_.hideViewport(ViewportType.OVERLAY);
            SceneMgr.Instance_.hideViewport(ViewportType.DEFAULT);

            InputMgr.Instance_.removeInputActionListener(InputAction.BACK, InputState.PRESSED,
                InputGroup.DEFAULT.flag_, signalPause);
        }

        override public void update(float elapsedTime) {
            SoundMgr.Instance_.update(elapsedTime);
            InputMgr.Instance_.update(elapsedTime);

            GraphicMgr.Instance_.update(elapsedTime);

            AchievementMgr.Instance_.update(elapsedTime);
            Util.SteamWrapper.Instance_.update(elapsedTime);

            SaveMgr.Instance_.update(elapsedTime);
            SceneMgr.Instance_.update(elapsedTime);

            // Requests are checked in priority order, so a pending console push delays a menu or
            // restart request to a later frame.
            if(toggleConsole_) {
                toggleConsole_ = false;
                Engine.Instance_.pushState(ConsoleState.Instance_);
            } else if(mainMenu_) {
                // The menu switch waits for a full fade: fadeOut is requested each frame until
                // isFadedOut, and any music held in musicId_ is stopped and released once while
                // fading.
                if(TransitionMgr.Instance_.isFadedOut()) {
                    mainMenu_ = false;
                    Engine.Instance_.setState(MenuState.Instance_);
                } else {
                    TransitionMgr.Instance_.fadeOut();

                    if(musicId_ != null) {
                        SoundMgr.Instance_.stopMusic(musicId_);
                        musicId_ = null;
                    }
                }
            } else if(restart_) {
                // Restart does not wait for a fade: it starts a fade-in and restarts the game
                // through GameMgr in the same frame.
                TransitionMgr.Instance_.fadeIn();
                restart_ = false;
                GameMgr.Instance_.restartGame();
            } else if(pause_) {
                pause_ = false;
            }

            // Transitions are updated after the request handling, so a fade requested above is
            // advanced this frame.
            TransitionMgr.Instance_.update(elapsedTime);
        }

        override public void updateGraphics(float elapsedTime) {
            RagdollMgr.Instance_.updateGraphics(elapsedTime);
            SceneMgr.Instance_.updateGraphics(elapsedTime);
        }

        /// <summary>
        /// Resume restores the default groups and fades in; the viewports and the back listener
        /// stay registered through pause.
        /// </summary>
        override protected void resume() {
            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.DEFAULT);
            GraphicMgr.Instance_.setGraphicGroup(GraphicGroup.DEFAULT);

            TransitionMgr.Instance_.fadeIn();
        }

        override protected void pause() {
            InputMgr.Instance_.setInputActionListenerGroup(null);
            GraphicMgr.Instance_.setGraphicGroup(null);
        }

        private bool toggleConsole_;

        private bool pause_;
        private bool restart_;
        private bool mainMenu_;

        private SoundId musicId_;
    }

}
