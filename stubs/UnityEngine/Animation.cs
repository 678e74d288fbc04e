// Part of the Unity stand-in: a legacy animation component and its clip states (nothing is animated here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        /// <summary>
        /// No state is ever added in this stub, so isPlaying is always false and enumeration yields
        /// nothing, unlike Unity, where clips give states.
        /// </summary>
        private List<AnimationState> states_ = new List<AnimationState>();

        public WrapMode wrapMode { get; set; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states_)
                {
                    if (s.enabled) return true;
                }
                return false;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState s in states_) s.time = 0f;
        }

        public IEnumerator GetEnumerator() { return states_.GetEnumerator(); }

        internal override void onCloned()
        {
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState s in states_) copies.Add(s.copy());
            states_ = copies;
        }
    }
}
