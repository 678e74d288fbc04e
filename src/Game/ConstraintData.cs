/*
 * Describes one hint rule loaded from data: a name, a spatial constraint object, a pool of tale
 * texts and a flag limiting the rule to large landmarks. The loader fills the private fields
 * through the static setter callbacks listed in GetLoadableParams. The map generator calls
 * gatherValid to mark the hexes that satisfy the rule. Clicks are checked with isValidFrom, and
 * createTale turns the chosen rule and its tag into text for the player.
 */
using System.Collections.Generic;
using GameUtil;
using Loading;
using Rand;
using UnityEngine;
using Util;

namespace Game
{
    public class ConstraintData : LibraryData<ConstraintData>, INamed
    {
        string name_;
        IConstraint constraint_;
        Bag<string> tales_;
        bool onLargeLandmarks_;

        public ConstraintData() { }


        /// <summary>
        /// Each entry pairs a data key and a default value with the static setter that writes the
        /// loaded value into the instance passed as target.
        /// </summary>
        public static List<Loadable> GetLoadableParams()
        {
            List<Loadable> loadables = new List<Loadable>();
            loadables.Add(LoadableString.CreateInstance("Name", "", SetName));
            loadables.Add(LoadableObject.CreateInstance<IConstraint>("Constraint", SetConstraint));
            loadables.Add(LoadableList.CreateInstance<string>("Tales", null, SetTales));
            loadables.Add(LoadableBool.CreateInstance("OnLargeLandmarks", false, SetOnLargeLandmarks));
            return loadables;
        }
        static void SetName(object target, string name)
        {
            (target as ConstraintData).name_ = name;
        }
        static void SetConstraint(object target, IConstraint constraint)
        {
            (target as ConstraintData).constraint_ = constraint;
        }
        static void SetTales(object target, List<string> val)
        {
            (target as ConstraintData).tales_ = new Bag<string>(3, val);
        }
        static void SetOnLargeLandmarks(object target, bool val)
        {
            (target as ConstraintData).onLargeLandmarks_ = val;
        }

        public bool isOnLargeLandmarks()
        {
            return onLargeLandmarks_;
        }
        /// <summary>
        /// Copies field references, so the target shares the same constraint object and tale bag
        /// rather than getting copies of them.
        /// </summary>
        public void assignTo(ConstraintData o)
        {
            o.name_ = name_;
            o.constraint_ = constraint_;
            o.tales_ = tales_;
            o.onLargeLandmarks_ = onLargeLandmarks_;
        }

        public string getName()
        {
            return name_;
        }
        /// <summary>
        /// An entry whose name is null or empty counts as a placeholder.
        /// </summary>
        public bool isPlaceholder()
        {
            return name_.IsEmptyOrNull();
        }

        /// <summary>
        /// Draws one tale from the bag and replaces every "&lt;tag&gt;" marker with the tag's name;
        /// for example, "near &lt;tag&gt;" with a tag named Tower becomes "near Tower".
        /// </summary>
        public string createTale(LandmarkTag tag)
        {
            return tales_.getValue().Replace("<tag>", tag.name_);
        }

        /// <summary>
        /// These type tests let the map generator require a mix of near, sight and directional
        /// hints.
        /// </summary>
        public bool isNear()
        {
            return constraint_ is ConstraintNear;
        }
        public bool isSight()
        {
            return constraint_ is ConstraintSight;
        }
        public bool isDirectional()
        {
            return constraint_ is global::Assets.Game.Tale.ConstraintDirectional;
        }

        public HashSet<Hex> gatherValid(IReadOnlyList<Landmark> landmarks, LandmarkTag constraintTag)
        {
            return constraint_.gatherValid(landmarks, constraintTag);
        }
        public bool isValidFrom(Hex startPos, LandmarkTag constraintTag)
        {
            return constraint_.isValidFrom(startPos, constraintTag);
        }
    }
}
