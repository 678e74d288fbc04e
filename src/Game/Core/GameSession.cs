/*
 * One game: the UiMgr (clues, lives, tool buttons) and the Map (hexes, landmarks, the secret
 * hex). The UiMgr comes first, since the Map hands it the clues while it is being built; a map
 * with no secret hex its clues make unique is drawn again.
 */
using Util;

namespace Game.Core {
    public class GameSession : IFreeable {
        private const int MAX_MAP_TRIES = 20;

        private UiMgr uiMgr_;
        private Map map_;

        public GameSession() {
            uiMgr_ = new UiMgr();
        }

        public void generateMap() {
            map_ = new Map();
            for(int i = 1; i < MAX_MAP_TRIES && !map_.hasAUniqueHex(); i++) {
                map_.free();
                map_ = new Map();
            }
        }

        public UiMgr getUiMgr() {
            return uiMgr_;
        }
        public Map getMap() {
            return map_;
        }
        public void revealAllOfTag(LandmarkTag tag) {
            map_.revealAllOfTag(tag);
        }

        public void update(float elapsedTime) {
            uiMgr_.update(elapsedTime);
            map_.update(elapsedTime);
        }

        public void free() {
            map_.free();
            uiMgr_.free();
        }
    }
}
