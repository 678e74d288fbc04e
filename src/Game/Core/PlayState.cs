/*
 * Runs a game session: enter clears debug drawing, switches graphics and input to the default
 * groups, subscribes the console action, shows the overlay and default viewports, plays game
 * music, starts a new game through GameMgr and fades in. Update ticks the managers, with GameMgr
 * after input, then acts on at most one request, and exit ends the game and undoes the setup.
 * signalReturnToMenu is the way back to MenuState.
 */
using UnityEngine;
using Input;
using Gfx;
using Glitch;
using Scene;
using GameUtil;
using Cam = Scene.Camera;
using Sound;
using Music;

namespace Game.Core {

    public class PlayState : EngineState {

        public static PlayState Instance_ {

            get {
                if(InstanceRef_ == null) {
                    InstanceRef_ = new PlayState();
                }

                return InstanceRef_;
            }

        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }

        private static PlayState InstanceRef_;

        private PlayState() {
        }

        /// <summary>
        /// Only raises a flag; update performs the fade-out and the state change over the following
        /// frames.
        /// </summary>
        public void signalReturnToMenu() {
            returnToMenu_ = true;
        }

        override protected void enter() {
            DebugDrawer.Instance_.clear();

            GraphicMgr.Instance_.setGraphicGroup(GraphicGroup.DEFAULT);
            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.DEFAULT);

            InputMgr.Instance_.addInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.DEFAULT.flag_, onCycleConsole);

            SceneMgr.Instance_.showViewport(ViewportType.OVERLAY);
            SceneMgr.Instance_.showViewport(ViewportType.DEFAULT);

            GameMusicPlayer.Instance_.playGameMusic();

            GameMgr.Instance_.startNewGame();

            TransitionMgr.Instance_.fadeIn();
        }

        /// <summary>
        /// When the console is already visible this defers pushing ConsoleState to the next update;
        /// otherwise the console is just shown.
        /// </summary>
        private bool onCycleConsole(InputAction action, InputState state) {
            if(ConsoleState.Instance_.console_.isVisible()) {
                toggleConsole_ = true;
            } else {
                ConsoleState.Instance_.console_.setVisible(true);
            }
            return false;
        }

        override protected void exit() {
            GameMgr.Instance_.endGame();

            GraphicMgr.Instance_.setGraphicGroup(null);
            InputMgr.Instance_.setInputActionListenerGroup(null);

            InputMgr.Instance_.removeInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.DEFAULT.flag_, onCycleConsole);

            SceneMgr.Instance_.hideViewport(ViewportType.OVERLAY);
            SceneMgr.Instance_.hideViewport(ViewportType.DEFAULT);
        }

        override public void update(float elapsedTime) {
            SoundMgr.Instance_.update(elapsedTime);
            InputMgr.Instance_.update(elapsedTime);

            GameMgr.Instance_.update(elapsedTime);

            GraphicMgr.Instance_.update(elapsedTime);
            AdMgr.Instance_.update(elapsedTime);

            AchievementMgr.Instance_.update(elapsedTime);
            Util.SteamWrapper.Instance_.update(elapsedTime);

            SaveMgr.Instance_.update(elapsedTime);
            SceneMgr.Instance_.update(elapsedTime);

            // The Steam overlay check comes first: SteamOverlayState pops itself once the overlay
            // closes, and return or console requests are handled on a later frame because their
            // flags stay set.
            if(Util.SteamWrapper.Instance_.isOverlayActive()) {
                Engine.Instance_.pushState(SteamOverlayState.Instance_);
            } else if(returnToMenu_) {
                // fadeOut is requested every frame until the fade completes; MenuState is set only
                // then, so the switch happens on a fully faded screen.
                if(TransitionMgr.Instance_.isFadedOut()) {
                    returnToMenu_ = false;
                    Engine.Instance_.setState(MenuState.Instance_);
                } else {
                    TransitionMgr.Instance_.fadeOut();
                }
            } else if(toggleConsole_) {
                toggleConsole_ = false;
                Engine.Instance_.pushState(ConsoleState.Instance_);
            }

            // Transitions are updated after the request handling, so a fadeOut requested above is
            // advanced in this same frame.
            TransitionMgr.Instance_.update(elapsedTime);
        }

        override public void updateGraphics(float elapsedTime) {
            GameMgr.Instance_.updateGraphics(elapsedTime);
            SceneMgr.Instance_.updateGraphics(elapsedTime);
        }

        /// <summary>
        /// Resume restores the groups and fades back in; the console listener and the viewports
        /// were left in place by pause.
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
        private bool returnToMenu_;

    }

}
