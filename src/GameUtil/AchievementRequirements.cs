/*
 * Defines achievement conditions as a tree: a base class that holds an id and fixed lifecycle and
 * save hooks, a negation node with one child, and an OR node with a list of children. Public and
 * internal entry points on the base call protected do* hooks, and the composite nodes forward each
 * hook to their children, so init, onGameStart, reset, serialize and deserialize walk the whole
 * tree. Static GetLoadableParams lists describe the fields a loader may fill through setter
 * callbacks, and each subclass starts from the base list and appends its own.
 */
using System.Collections.Generic;
using Loading;
using Util;

namespace GameUtil 
{
    public abstract class AchievementRequirement 
    {
        /// <summary>
        /// Key under which serialize stores the id and deserialize reads it back; subclass keys go
        /// into the same JSON object, so they must differ from it.
        /// </summary>
        private static readonly string ID_KEY = "ID";

        public abstract bool isComplete();

        protected abstract void doInit();
        protected abstract void doOnGameStart();
        protected abstract void doReset();
        protected abstract void doSerialize(JsonNode data);
        protected abstract void doDeserialize(JsonNode data);

        /// <summary>
        /// Each entry pairs a field name with a setter that writes into the target object; the id
        /// defaults to an empty string.
        /// </summary>
        public static List<Loadable> GetLoadableParams()
        {
            List<Loadable> p = new List<Loadable>();
            p.Add(LoadableString.CreateInstance("Id", "", SetId));

            return p;
        }

        /// <summary>
        /// The cast uses as, so a target that is not an AchievementRequirement becomes null and the
        /// assignment throws a NullReferenceException.
        /// </summary>
        private static void SetId(object target, string id)
        {
            (target as AchievementRequirement).id_ = id;
        }

        private string id_;

        public string getId() { return id_; }

        internal void init() { doInit(); }
        internal void onGameStart() { doOnGameStart(); }
        internal void reset() { doReset();  }
        /// <summary>
        /// The id is written before the subclass hook runs on the same node, so a hook may add keys
        /// but must not reuse ID.
        /// </summary>
        internal JsonNode serialize()
        {
            JsonNode data = Json.Create();
            data[ID_KEY] = id_;
            doSerialize(data);

            return data;
        } 
        /// <summary>
        /// Loads state into this existing object instead of building a new one, so any children
        /// must already be attached, as the loader setters do.
        /// </summary>
        internal void deserialize(JsonNode data)
        {
            id_ = data[ID_KEY];
            doDeserialize(data);
        }
    }

    public class AchievementRequirementNot : AchievementRequirement
    {
        public static List<Loadable> GetLoadableParams()
        {
            List<Loadable> p = AchievementRequirement.GetLoadableParams();
            // The child is itself an AchievementRequirement, so negation can wrap an OR node or
            // another negation.
            p.Add(LoadableObject.CreateInstance<AchievementRequirement>("Requirement", SetRequirement));
            return p;
        }

        private static void SetRequirement(object target, AchievementRequirement requirement)
        {
            (target as AchievementRequirementNot).req_ = requirement;
        }

        private static readonly string CHILD_KEY = "CHILD";

        private AchievementRequirement req_;

        /// <summary>
        /// req_ must be set before any call, because every hook here dereferences it without a
        /// check.
        /// </summary>
        public override bool isComplete()
        {
            return !req_.isComplete();
        }

        protected override void doInit()
        {
            req_.init();
        }

        protected override void doOnGameStart()
        {
            req_.onGameStart();
        }

        protected override void doReset()
        {
            req_.reset();
        }

        /// <summary>
        /// The child's whole node, including its own id, is nested under CHILD and read back from
        /// the same key in doDeserialize.
        /// </summary>
        protected override void doSerialize(JsonNode data)
        {
            data[CHILD_KEY] = req_.serialize();
        }
        protected override void doDeserialize(JsonNode data)
        {
            JsonNode childData = data[CHILD_KEY];
            req_.deserialize(childData);
        }
    }

    public class AchievementRequirementOR : AchievementRequirement
    {
        public static List<Loadable> GetLoadableParams()
        {
            List<Loadable> p = AchievementRequirement.GetLoadableParams();
            // Defaults to an empty list, so an OR node with no children loaded is never complete.
            p.Add(LoadableList.CreateInstance<AchievementRequirement>("Requirements", new List<AchievementRequirement>(), SetRequirements));
            return p;
        }

        private static void SetRequirements(object target, List<AchievementRequirement> requirements)
        {
            (target as AchievementRequirementOR).reqs_ = requirements;
        }


        private static readonly string CHILDREN_KEY = "CHILDREN";

        private List<AchievementRequirement> reqs_;


        /// <summary>
        /// Returns at the first complete child without checking the rest; an empty list yields
        /// false.
        /// </summary>
        public override bool isComplete()
        {
            foreach (AchievementRequirement req in reqs_){
                if (req.isComplete()) return true;
            }

            return false;
        }

        protected override void doInit()
        {
            foreach (AchievementRequirement req in reqs_)
            {
                req.init();
            }
        }

        protected override void doOnGameStart()
        {
            foreach (AchievementRequirement req in reqs_)
            {
                req.onGameStart();
            }
        }

        protected override void doReset()
        {
            foreach (AchievementRequirement req in reqs_)
            {
                req.reset();
            }
        }
        protected override void doSerialize(JsonNode data)
        {
            // One entry per child, in list order, which doDeserialize relies on when it reads them
            // back.
            JsonArray childrenData = JsonArray.Create();

            foreach(AchievementRequirement req in reqs_)
            {
                childrenData.Add(req.serialize());
            }

            data[CHILDREN_KEY] = (JsonNode) childrenData;
        }

        /// <summary>
        /// Children are matched by position: saved entry i goes to reqs_[i], so the saved array
        /// must hold at least as many entries as reqs_, in the same order.
        /// </summary>
        protected override void doDeserialize(JsonNode data)
        {
            JsonArray childrenData = data[CHILDREN_KEY].asArray;

            int size = reqs_.Count;

            for (int i = 0; i < size; ++i){
                reqs_[i].deserialize(childrenData[i]);
            }
        }

    }
}
