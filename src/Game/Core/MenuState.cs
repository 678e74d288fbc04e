/*
 * Acts as the root menu state: on enter it frees unused assets, applies the target frame rate,
 * sets up ads, subscribes the back action, shows the menu and overlay viewports, fades in over 2.5
 * and starts menu music. Each update drives the shared managers and the LimboMgr, then spends the
 * rest of the frame's time budget on background loading until it finishes, after which it pushes
 * GameModeState. GameModeState calls back into this update and sends its timelines to the LimboMgr
 * exposed here.
 */
using UnityEngine;
using Gfx;
using Ui;
using Glitch;
using Loading;
using Util;
using Math;
using Input;
using Limbo;
using GameUtil;
using Sound;
using Music;
using Scene;

namespace Game.Core {
    public class MenuState : EngineState {
        /// <summary>
        /// Floor and safety margin for the per-frame loading slice, in the same units as
        /// TARGET_FRAME_TIME: 1/300 and 1/250 (0.004).
        /// </summary>
        private static readonly float MINIMUM_BG_LOAD_TIME = 1f/300f;
        private static readonly float BG_LOAD_BUFFER = 1f/250f;

        public static MenuState Instance_ {

            get {
                if(InstanceRef_ == null) {
                    InstanceRef_ = new MenuState();
                }

                return InstanceRef_;
            }

        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }

        private static MenuState InstanceRef_;

        private TimeWatch updateWatch_ = new TimeWatch();

        /// <summary>
        /// The LimboMgr is created once with the singleton and reused on every enter.
        /// </summary>
        private MenuState() {
            limboMgr_ = new LimboMgr();
        }

        public LimboMgr getLimboMgr() {
            return limboMgr_;
        }

        override protected void enter() {
            Resources.UnloadUnusedAssets();

            Application.targetFrameRate = EngineConstants.Instance_.TARGET_FRAMERATE;
            AdMgr.Instance_.init(EngineConstants.Instance_.AD_SUPPORTED, 0f, 0f);

            ViewportType.MENU.addResizeListener(onMenuResize);

            TransitionMgr.Instance_.fadeIn(2.5f);

            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.MENU);
            InputMgr.Instance_.addInputActionListener(InputAction.BACK, InputState.PRESSED,
                InputGroup.MENU.flag_, onBack);

            GraphicMgr.Instance_.setGraphicGroup(GraphicGroup.MAIN_MENU);

            SceneMgr.Instance_.showViewport(ViewportType.MENU);
            SceneMgr.Instance_.showViewport(ViewportType.OVERLAY);

            GameMusicPlayer.Instance_.playMenuMusic();
        }

        private void doNothing() {}

        private void onMenuResize(AABBoxInt menuDims, bool triggered) {
        }

        /// <summary>
        /// Back quits the application only when touch input is configured; otherwise the action is
        /// ignored.
        /// </summary>
        private bool onBack(InputAction action, InputState state) {
            if(EngineConstants.Instance_.TOUCH_INPUT) {
                onExitGame();
            }

            return false;
        }

        private void onExitGame() {
            Application.Quit();
        }

        override protected void exit() {
            InputMgr.Instance_.setInputActionListenerGroup(null);

            SceneMgr.Instance_.hideViewport(ViewportType.MENU);
            SceneMgr.Instance_.hideViewport(ViewportType.OVERLAY);

            InputMgr.Instance_.removeInputActionListener(InputAction.BACK, InputState.PRESSED,
                InputGroup.MENU.flag_, onBack);

            ViewportType.MENU.removeResizeListener(onMenuResize);
        }

        override public void update(float elapsedTime) {
            // Restarting the watch first makes getTimeDelta in loadInBackground measure only the
            // time spent on this frame's manager updates.
            updateWatch_.reset();
            updateWatch_.start();

            limboMgr_.update(elapsedTime);

            SoundMgr.Instance_.update(elapsedTime);
            InputMgr.Instance_.update(elapsedTime);
            GraphicMgr.Instance_.update(elapsedTime);
            AdMgr.Instance_.update(elapsedTime);

            AchievementMgr.Instance_.update(elapsedTime);
            SaveMgr.Instance_.update(elapsedTime);

            Util.SteamWrapper.Instance_.update(elapsedTime);

            SceneMgr.Instance_.update(elapsedTime);
            TransitionMgr.Instance_.update(elapsedTime);

            if(LoadableMgr.Instance_.isFinishedBackgroundLoad()) {
                // While GameModeState is on top it calls this update itself, and this check keeps
                // it from being pushed a second time.
                if(Engine.Instance_.getState() == this) {
                    Engine.Instance_.pushState(GameModeState.Instance_);
                }
            } else {
                loadInBackground();
            }
        }

        /// <summary>
        /// Loads for whatever is left of the frame after the updates and the buffer: with a frame
        /// time of 1/60 (about 0.0167) and 0.005 used, the slice is about 0.0077; with 0.015 used
        /// it would go negative, so the 1/300 floor applies.
        /// </summary>
        private void loadInBackground() {
            float usedLoop = (float)updateWatch_.getTimeDelta();
            float loadtime = EngineConstants.Instance_.TARGET_FRAME_TIME - usedLoop - BG_LOAD_BUFFER;
            loadtime = Mathf.Max(MINIMUM_BG_LOAD_TIME, loadtime);

            LoadableMgr.Instance_.updateLoading(loadtime);
        }

        override public void updateGraphics(float elapsedTime) {
            SceneMgr.Instance_.updateGraphics(elapsedTime);
        }

        override protected void resume() {
            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.MENU);

            GraphicMgr.Instance_.setGraphicGroup(GraphicGroup.MAIN_MENU);

            TransitionMgr.Instance_.fadeIn();
        }

        override protected void pause() {
            InputMgr.Instance_.setInputActionListenerGroup(null);

            GraphicMgr.Instance_.setGraphicGroup(null);
        }

        private LimboMgr limboMgr_;
    }

}
