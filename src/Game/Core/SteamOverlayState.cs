/*
 * Holds the game still while the Steam overlay is open: entering or resuming sets the input
 * listener group to CustomFlag<InputGroup>.NONE, exit and pause clear it to null, and nothing is
 * drawn.
 */
using UnityEngine;
using Input;
using Glitch;

namespace Game.Core {

    public class SteamOverlayState : EngineState {

        public static SteamOverlayState Instance_ {

            get {
                if(InstanceRef_ == null) {
                    InstanceRef_ = new SteamOverlayState();
                }

                return InstanceRef_;
            }

        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }

        private static SteamOverlayState InstanceRef_;

        private SteamOverlayState() {
        }

        override protected void enter() {
            InputMgr.Instance_.setInputActionListenerGroup(Util.CustomFlag<InputGroup>.NONE);
        }

        override protected void exit() {
            InputMgr.Instance_.setInputActionListenerGroup(null);
        }

        /// <summary>
        /// PlayState and GameModeState push this state when the overlay opens; it pops itself on
        /// the first update after the overlay closes, returning control to the state beneath.
        /// </summary>
        override public void update(float elapsedTime) {
            if(!Util.SteamWrapper.Instance_.isOverlayActive()) {
                Engine.Instance_.popState();
            }
        }

        override public void updateGraphics(float elapsedTime) {
        }

        override protected void resume() {
            InputMgr.Instance_.setInputActionListenerGroup(Util.CustomFlag<InputGroup>.NONE);
        }

        override protected void pause() {
            InputMgr.Instance_.setInputActionListenerGroup(null);
        }

    }

}
