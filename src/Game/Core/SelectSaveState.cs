/*
 * Internal class with no state and only an empty constructor.
 */
using UnityEngine;
using Game.Core;
using Glitch;
using Loading;

namespace Game.Core {
    internal class SelectSaveState {

        public SelectSaveState() {
        }

    }

}
