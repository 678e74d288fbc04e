/*
 * Holds the game being played: starts a new one, ends it, restarts it, and updates it and the
 * limbo manager that finishes its timelines and shakers while it runs.
 */
using UnityEngine;
using Limbo;

namespace Game.Core {
    public class GameMgr {
        /// <summary>
        /// Creates the manager the first time it is read.
        /// </summary>
        public static GameMgr Instance_ {
            get {
                if(InstanceRef_ == null) {
                    InstanceRef_ = new GameMgr();
                }
                return InstanceRef_;
            }
        }
        /// <summary>
        /// Clearing the reference at the start of a play session makes the next read build a new
        /// manager.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }
        private static GameMgr InstanceRef_;

        /// <summary>
        /// The game is null before startNewGame and after endGame. update checks for this.
        /// </summary>
        private GameSession game_;
        private LimboMgr limboMgr_ = new LimboMgr();

        private GameMgr() {
        }

        public void startNewGame() {
            game_ = new GameSession();
            game_.generateMap();
        }
        public void endGame() {
            // The limbo manager is freed on every endGame, even when no game exists. It is then
            // reused, not replaced.
            limboMgr_.free();
            if(game_ != null) {
                game_.free();
                game_ = null;
            }
        }
        public void restartGame() {
            // Ending first frees the old session before the new one is built.
            endGame();
            startNewGame();
        }

        public void update(float elapsedTime) {
            // Limbo work runs before the game's own update, and keeps running while no game
            // exists.
            limboMgr_.update(elapsedTime);
            if(game_ != null) {
                game_.update(elapsedTime);
            }
        }
        public void updateGraphics(float elapsedTime) {
        }

        public GameSession getGame() {
            return game_;
        }
        public LimboMgr getLimboMgr() {
            return limboMgr_;
        }
    }
}
