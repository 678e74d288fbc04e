/*
 * Runs the main menu screen, which MenuState pushes on top of itself once background loading ends.
 * Entering builds a play button from statically loaded data, fades it in through a timeline handed
 * to MenuState's LimboMgr, and switches input and graphics to the menu groups. Pause and resume
 * only swap those groups and the console listener, while exit also hides the viewports and drops
 * the buttons. Each update acts on at most one request, such as fading out before switching to
 * PlayState, and then forwards the frame to MenuState.update, which drives the shared managers.
 */
using UnityEngine;
using System.Collections.Generic;
using Loading;
using Util;
using Math;
using Glitch;
using GameUtil;
using Scene;
using Gfx;
using Ui;
using Input;
using Limbo;
using Ease;
using Sound;
using Music;

namespace Game.Core {

    public class GameModeState : EngineState, LoadableDataObject {

        private static FxFade SECRET_BTN_FADE_IN = FxFade.CreateFxFade(0f, 0.125f, 1f, EaseLibrary.SMOOTH_START_2);

        /// <summary>
        /// Declares the two values the loader fills in: the play button factory under "PlayBtn" and
        /// its position under "PlayBtnPos", which defaults to the zero vector.
        /// </summary>
        private static List<Loadable> GetLoadables() {
            List<Loadable> list = new List<Loadable>();
            list.Add(LoadableObject.CreateInstance<ButtonFactory>("PlayBtn", SetPlayBtn));
            list.Add(LoadableVector2.CreateInstance("PlayBtnPos", Vector2.zero, SetPlayBtnPos));

            return list;
        }

        /// <summary>
        /// Both setters ignore the target and write static fields, so every instance shares one
        /// factory and position; PlayBtnFactory_ must be set before enter builds the button.
        /// </summary>
        private static void SetPlayBtn(object target, ButtonFactory val) {
            PlayBtnFactory_ = val;
        }

        private static void SetPlayBtnPos(object target, Vector2 pos) {
            PlayBtnPos_ = pos;
        }

        private static ButtonFactory PlayBtnFactory_;
        private static Vector2 PlayBtnPos_;

        /// <summary>
        /// Lazily creates the single instance on first access; the private constructor keeps other
        /// code from making more.
        /// </summary>
        public static GameModeState Instance_ {

            get {
                if(InstanceRef_ == null) {
                    InstanceRef_ = new GameModeState();
                }

                return InstanceRef_;
            }

        }

        /// <summary>
        /// Clears the instance at subsystem registration so that, when statics survive between
        /// editor play sessions, the next access builds a fresh state.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }

        private static GameModeState InstanceRef_;

        private GameModeState() {
        }

        private void onResize(Math.AABBoxInt menuDims, bool triggered) {
            viewportDims_ = menuDims;
        }

        override protected void enter() {
            GraphicMgr.Instance_.setGraphicGroup(GraphicGroup.MAIN_MENU);

            viewportDims_ = ViewportType.OVERLAY.getDims();
            ViewportType.MENU.addResizeListener(onResize);
            addMenuButtons(viewportDims_);

            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.MENU);

            SceneMgr.Instance_.showViewport(ViewportType.MENU);
            SceneMgr.Instance_.showViewport(ViewportType.OVERLAY);

            InputMgr.Instance_.addInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.MENU.flag_, onCycleConsole);
        }

        override protected void exit() {
            InputMgr.Instance_.removeInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.MENU.flag_, onCycleConsole);
            InputMgr.Instance_.setInputActionListenerGroup(null);

            SceneMgr.Instance_.hideViewport(ViewportType.MENU);
            SceneMgr.Instance_.hideViewport(ViewportType.OVERLAY);

            ViewportType.MENU.removeResizeListener(onResize);

            btns_.ClearAndFree();

            GraphicMgr.Instance_.setGraphicGroup(null);
        }

        /// <summary>
        /// Unlike exit, pausing keeps the viewports and the button, so resume only has to restore
        /// the groups and the console listener.
        /// </summary>
        override protected void pause() {
            GraphicMgr.Instance_.setGraphicGroup(null);

            InputMgr.Instance_.setInputActionListenerGroup(null);
            InputMgr.Instance_.removeInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.MENU.flag_, onCycleConsole);
        }

        override protected void resume() {
            GraphicMgr.Instance_.setGraphicGroup(GraphicGroup.MAIN_MENU);

            InputMgr.Instance_.setInputActionListenerGroup(InputGroup.MENU);
            InputMgr.Instance_.addInputActionListener(InputAction.CYCLE_CONSOLE, InputState.PRESSED,
                InputGroup.MENU.flag_, onCycleConsole);
        }

        private void addMenuButtons(Math.AABBoxInt menuDims) {
            // The button lives in the overlay scene and the menu input group, and it calls
            // onStart, which only raises a flag for update to act on.
            Button btn = PlayBtnFactory_.createButton(SceneType.OVERLAY, ZGroup.OVERLAY, 0f,
                (uint)InputGroup.MENU, this.onStart
            );
            btn.moveTo(PlayBtnPos_);

            // After a 0.25 wait the timeline applies the fade-in and scale effects; it advances
            // only because MenuState.update updates the LimboMgr it is sent to.
            Timeline tl = new Timeline();
            tl.addWait(0.25f);
            tl.addCallback(delegate {
                AffectableUtils.apply(btn, UiMgr.FADE_IN_FX);
                AffectableUtils.apply(btn, UiMgr.SCALE_FX);
            });

            btns_.Add(btn);

            MenuState.Instance_.getLimboMgr().sendFinishable(tl, true);
        }

        /// <summary>
        /// When the console is already visible this defers pushing ConsoleState to the next update;
        /// otherwise it only shows the console.
        /// </summary>
        private bool onCycleConsole(InputAction action, InputState state) {
            if(ConsoleState.Instance_.console_.isVisible()) {
                toggleConsole_ = true;
            } else {
                ConsoleState.Instance_.console_.setVisible(true);
            }
            return false;
        }

        private void onStart() {
            startGame_ = true;
        }

        private void onUnlock() {
        }

        private void onReset() {
        }

        private void onSteamReset() {
            GameUtil.AchievementMgr.Instance_.lockAllAchievements();
        }

        /// <summary>
        /// Branches are checked in priority order and at most one acts per frame. For a start,
        /// fadeOut is requested every frame until the transition reports faded out, and only then
        /// is PlayState set, so the scene change happens behind a full fade.
        /// </summary>
        override public void update(float elapsedTime) {
            if(Util.SteamWrapper.Instance_.isOverlayActive()) {
                Engine.Instance_.pushState(SteamOverlayState.Instance_);
            } else if(startGame_) {
                if(TransitionMgr.Instance_.isFadedOut()) {
                    startGame_ = false;
                    Engine.Instance_.setState(PlayState.Instance_);
                } else {
                    TransitionMgr.Instance_.fadeOut();
                }
            } else if(test_) {
                if(TransitionMgr.Instance_.isFadedOut()) {
                    test_ = false;
                    Engine.Instance_.setState(TestState.Instance_);
                } else {
                    TransitionMgr.Instance_.fadeOut();
                }
            } else if(toggleConsole_) {
                toggleConsole_ = false;
                Engine.Instance_.pushState(ConsoleState.Instance_);
            }

            foreach(Button b in btns_) {
                b.update(elapsedTime);
            }

            // MenuState only pushes GameModeState while it is itself the current state, so
            // forwarding here runs the shared managers and transitions without pushing again.
            MenuState.Instance_.update(elapsedTime);
        }

        override public void updateGraphics(float elapsedTime) {
            MenuState.Instance_.updateGraphics(elapsedTime);
        }

        private List<Button> btns_ = new List<Button>();

        private bool startGame_;
        private bool test_;
        private bool toggleConsole_;

        private Math.AABBoxInt viewportDims_;
    }

}
