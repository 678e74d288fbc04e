/*
 * A directional clue: the hex lies in a compass direction from a landmark with the tag, within
 * 45 degrees of the loaded Direction (north is up, the default).
 */
using System.Collections.Generic;
using UnityEngine;
using Loading;
using Math;
using Game;

namespace Assets.Game.Tale {
    public class ConstraintDirectional : IConstraint {
        /// <summary>
        /// A unit offset whose dot product with the unit direction is at least this value lies
        /// within 45 degrees of it.
        /// </summary>
        static readonly float MinCos_ = Math.MathUtil.SQRT1_2;

        Vector2 direction_ = Vector2Util.UNIT_Y;

        public static List<Loadable> GetLoadableParams() {
            List<Loadable> loadables = new List<Loadable>();
            loadables.Add(LoadableVector2.CreateInstance("Direction", Vector2Util.UNIT_Y, SetDirection));
            return loadables;
        }
        /// <summary>
        /// Normalizing makes the dot product in isInDirection a cosine. A zero direction stays
        /// zero, and then no hex passes.
        /// </summary>
        static void SetDirection(object target, Vector2 direction) {
            (target as ConstraintDirectional).direction_ = direction.normalized;
        }

        bool isInDirection(Hex from, Hex to) {
            Vector2 offset = to.getPosition() - from.getPosition();
            // A zero offset is rejected, so a hex is never in a direction from itself. Exactly 45
            // degrees counts: with direction (0,1) and offset (1,1) the cosine is about 0.707,
            // which passes.
            return offset.sqrMagnitude > 0 && Vector2Util.Dot(offset.normalized, direction_) >= MinCos_;
        }

        public HashSet<Hex> gatherValid(IReadOnlyList<Landmark> landmarks, LandmarkTag constraintTag) {
            HashSet<Hex> hexesInDirection = new HashSet<Hex>();
            foreach (Landmark landmark in landmarks) {
                if (landmark.hasTag(constraintTag)) {
                    Hex from = landmark.getHex();
                    // Every cell of the grid is tested for each tagged landmark. The HashSet
                    // merges hexes reached from several landmarks.
                    foreach (Hex hex in from.getGrid().getCells()) {
                        if (isInDirection(from, hex)) {
                            hexesInDirection.Add(hex);
                        }
                    }
                }
            }
            return hexesInDirection;
        }
        public bool isValidFrom(Hex startPos, LandmarkTag constraintTag) {
            foreach (Hex hex in startPos.getGrid().getCells()) {
                // Tests the reverse relation: startPos must lie in the direction from some tagged
                // hex. The loop stops at the first such hex.
                if (hex.hasTag(constraintTag) && isInDirection(hex, startPos)) {
                    return true;
                }
            }
            return false;
        }
    }
}
