/*
 * Implements the line-of-sight hint with the same two queries as the distance rule, but it follows
 * the hexes along straight lines instead of using a radius.
 */
using System.Collections.Generic;
using Loading;

namespace Game
{   
    public class ConstraintSight : IConstraint
    {
        /// <summary>
        /// This rule has no tunable values, so it loads no parameters.
        /// </summary>
        public static List<Loadable> GetLoadableParams()
        {
            return new List<Loadable>();
        }

        public HashSet<Hex> gatherValid(IReadOnlyList<Landmark> landmarks, LandmarkTag constraintTag)
        {
            HashSet<Hex> hexesNearTag = new HashSet<Hex>();
            foreach (Landmark landmark in landmarks)
            {
                if (landmark.hasTag(constraintTag))
                {
                    Hex from = landmark.getHex();

                    from.addNeighborsInLine(hexesNearTag);
                }
            }
            return hexesNearTag;
        }
        public bool isValidFrom(Hex startPos, LandmarkTag constraintTag)
        {
            // A hex that carries the tag satisfies the rule without walking any line.
            if (startPos.hasTag(constraintTag))
            {
                return true;
            }
            foreach (Hex hex in startPos.iterateNeighborsInLine())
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
