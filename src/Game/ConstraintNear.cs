/*
 * Implements the distance hint, where a hex qualifies when a landmark carrying the tag lies within
 * the loaded distance of it. gatherValid works outward from each tagged landmark to build the
 * whole set during generation. isValidFrom works outward from a single hex to answer one click.
 */
using System.Collections.Generic;
using Loading;
using Util;

namespace Game
{
    public class ConstraintNear : IConstraint
    {
        int distance_;

        public static List<Loadable> GetLoadableParams()
        {
            List<Loadable> loadables = new List<Loadable>();
            // The distance defaults to 2 when the data omits it.
            loadables.Add(LoadableInt.CreateInstance("Distance", 2, SetDistance));
            return loadables;
        }
        static void SetDistance(object target, int distance)
        {
            (target as ConstraintNear).distance_ = distance;
        }

        public HashSet<Hex> gatherValid(IReadOnlyList<Landmark> landmarks, LandmarkTag constraintTag)
        {
            // The set merges overlapping neighbourhoods, so two tagged landmarks close together
            // add each shared hex only once.
            HashSet<Hex> hexesNearTag = new HashSet<Hex>();
            foreach (Landmark landmark in landmarks)
            {
                if (landmark.hasTag(constraintTag))
                {
                    Hex cell = landmark.getHex();
                    cell.addNeighborsAtDistance(hexesNearTag, distance_);
                }
            }
            return hexesNearTag;
        }
        public bool isValidFrom(Hex startPos, LandmarkTag constraintTag)
        {
            // A hex that carries the tag itself satisfies the rule before any neighbour is
            // scanned.
            if (startPos.hasTag(constraintTag))
            {
                return true;
            }
            foreach (Hex hex in startPos.iterateNeighborsOverDistance(distance_))
            {
                if (hex.hasTag(constraintTag))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
