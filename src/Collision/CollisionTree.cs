/*
 * Keeps a binary tree of bounding circles over collidable objects and answers overlap queries
 * against it. Added or dirtied objects are only queued in dirtyObjects_. updateBroadphase then
 * detaches each queued leaf with cleanObject, copies its circle from the shape, and reinserts it
 * by walking toward the nearer child and splitting a leaf with createBranch. Query methods walk
 * the tree depth-first on the shared openNodes_ stack, descend only into children whose circle
 * overlaps the query circle, and test leaves with collidesWith. When collidesWithSelf_ is set,
 * overlapping object pairs are cached in collisions_ and refreshed during the same update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Util;

namespace Collision {

public class CollisionTree<ObjectType> : Broadphase<ObjectType>
    where ObjectType : CollidableObject<ObjectType> {

    /// <summary>
    /// Null when the tree is empty; otherwise either a single leaf or a branch with exactly two
    /// children.
    /// </summary>
    private CollisionTreeNode<ObjectType> root_ = null;
    /// <summary>
    /// Cached object-to-object overlaps, used only when collidesWithSelf_ is set; each pair is
    /// stored once, with no self-pairs and no particular order.
    /// </summary>
    private List<CollisionPair<ObjectType, ObjectType>> collisions_ = new List<CollisionPair<ObjectType, ObjectType>>();
    /// <summary>
    /// Objects whose leaves must be detached and reinserted at the next updateBroadphase; a set, so
    /// dirtying an object twice queues it once.
    /// </summary>
    private HashSet<ObjectType> dirtyObjects_ = new HashSet<ObjectType>();

    /// <summary>
    /// Traversal stack shared by every query walk; each walk expects it empty at the start, so any
    /// walk that leaves early must clear it.
    /// </summary>
    private Stack<CollisionTreeNode<ObjectType>> openNodes_ = new Stack<CollisionTreeNode<ObjectType>>();

    public CollisionTree(bool collidesWithSelf) : base(collidesWithSelf) {
    }

    /// <summary>
    /// The new leaf has no position or radius and no parent yet; cleanObject fills them in and the
    /// insertion loop links it at the next updateBroadphase, which every public query runs first.
    /// </summary>
    protected override void onAdd(ObjectType obj) {
        dirtyObjects_.Add(obj);
        obj.dirty_ = true;
        obj.broadphaseNode_ = new CollisionTreeNode<ObjectType>(obj);
    }

    protected override void onRemove(ObjectType obj) {
        dirtyObjects_.Remove(obj);
        obj.dirty_ = false;

        // A root that is this object's node is a leaf, so the tree holds only this object and
        // becomes empty.
        if (obj.broadphaseNode_ == root_) {
            // Edge case. Single object tree
            obj.broadphaseNode_ = null;
            root_ = null;
            return;
        }

        // A non-root leaf without a parent is not linked into the tree, either because it was
        // never inserted or because cleanObject already detached it.
        if (obj.broadphaseNode_.parent_ == null) {
            // If removing an object that's already been removed
            obj.broadphaseNode_ = null;
            return;
        }

        // The parent branch of the removed object
        // Needs to be removed and replaced with its other child
        var parent = obj.broadphaseNode_.parent_;
        var grand = parent.parent_;

        // Grab the other node of parent
        CollisionTreeNode<ObjectType> otherNode = null;
        if (parent.child1_ == obj.broadphaseNode_) {
            otherNode = parent.child2_;
        } else {
            otherNode = parent.child1_;
        }
        // Splices out the parent branch: grand→parent→(obj, S) becomes grand→S. Ancestor bounds
        // are not recomputed, so they stay as large as before.
        otherNode.parent_ = grand;

        // Link otherNode to grand, and parent becomes dangling
        if (grand != null) {
            if (grand.child1_ == parent) {
                grand.child1_ = otherNode;
            } else {
                grand.child2_ = otherNode;
            }
        } else {
            // If parent was root, otherNode becomes root
            root_ = otherNode;
        }

        obj.broadphaseNode_ = null;

        // Swap-with-last removal: the last pair overwrites slot i, the list shrinks, and i steps
        // back so the moved pair is tested too. For example, with pairs [A,B,C] where A matches, C
        // moves to slot 0 and is checked next. Pair order is not kept.
        if (collidesWithSelf_) {
            int size = collisions_.Count;
            for (int i = 0; i < size; ++i) {
                var collision = collisions_[i];
                if (collision.f_ == obj || collision.s_ == obj) {
                    size--;
                    collision = collisions_[size];
                    collisions_[i] = collision;
                    collisions_.RemoveAt(size);
                    // Every time we remove an element, the next element is placed in the
                    // starting index. Adjust to compensate.
                    i--;
                }
            }
        }

        return;
    }

    /// <summary>
    /// Returns on the first leaf whose shape collides with the query. The stack is cleared there
    /// because the loop is left with nodes still pending.
    /// </summary>
    public override bool hasCollision(CollisionShape query) {
        updateBroadphase();

        // Cannot collide with a tree that doesn't exist
        if (root_ == null) {
            return false;
        }

        openNodes_.Push(root_);
        while (openNodes_.Count > 0) {

            var node = openNodes_.Pop();

            if (node.isLeaf_) {
                if (query.collidesWith(node.object_.shape_)) {
                    openNodes_.Clear();
                    return true;
                }
            } else {
                // Circle overlap test on squared values, which avoids a square root. The
                // comparison is strict, so circles that only touch are pruned. For example, a
                // query of r=1 at (0,0) and a child of r=2 at (3,0) give sum²=9 and dist²=9, and
                // that child is skipped.
                float sum = query.r_ + node.child1_.r_;
                sum *= sum;
                float x = query.pos_.x - node.child1_.pos_.x;
                float y = query.pos_.y - node.child1_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child1_);
                }

                sum = query.r_ + node.child2_.r_;
                sum *= sum;
                x = query.pos_.x - node.child2_.pos_.x;
                y = query.pos_.y - node.child2_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child2_);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Reports every colliding leaf. The loop drains the stack, so no clear is needed. When both
    /// children overlap, child2 is pushed last and so is visited first.
    /// </summary>
    public override void onCollisions(CollisionShape query, Action<ObjectType> callback) {
        updateBroadphase();

        // Cannot collide with a tree that doesn't exist
        if (root_ == null) {
            return;
        }

        openNodes_.Push(root_);
        while (openNodes_.Count > 0) {

            var node = openNodes_.Pop();

            if (node.isLeaf_) {
                if (query.collidesWith(node.object_.shape_)) {
                    callback(node.object_);
                }
            } else {
                float sum = query.r_ + node.child1_.r_;
                sum *= sum;
                float x = query.pos_.x - node.child1_.pos_.x;
                float y = query.pos_.y - node.child1_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child1_);
                }

                sum = query.r_ + node.child2_.r_;
                sum *= sum;
                x = query.pos_.x - node.child2_.pos_.x;
                y = query.pos_.y - node.child2_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child2_);
                }
            } 

        }

    }

    /// <summary>
    /// Reports the cached pairs after refreshing them, and does nothing when collidesWithSelf_ is
    /// false.
    /// </summary>
    public override void onCollisionsSelf(Action<ObjectType, ObjectType> callback) {
        if (collidesWithSelf_) {
            updateBroadphase();

            int size = collisions_.Count;
            for (int i = 0; i < size; ++i) {
                var collision = collisions_[i];
                callback(collision.f_, collision.s_);
            }
        }
    }

    /// <summary>
    /// Uses rhsObj.shape_ as the query circle and passes the tree object first. It does not call
    /// updateBroadphase, because updateBroadphase itself calls this method against a tree it is
    /// still rebuilding.
    /// </summary>
    internal override void onCollisionsWithObjectInternal<OtherType>
        (OtherType rhsObj, Action<ObjectType, OtherType> callback) { 
        // Cannot collide object if tree is empty
        if (root_ == null) {
            return;
        }

        openNodes_.Push(root_);
        while (openNodes_.Count > 0) {

            var node = openNodes_.Pop();

            if (node.isLeaf_) {
                if (rhsObj.shape_.collidesWith(node.object_.shape_)) {
                    callback(node.object_, rhsObj);
                }
            } else {
                float sum = rhsObj.shape_.r_ + node.child1_.r_;
                sum *= sum;
                float x = rhsObj.shape_.pos_.x - node.child1_.pos_.x;
                float y = rhsObj.shape_.pos_.y - node.child1_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child1_);
                }

                sum = rhsObj.shape_.r_ + node.child2_.r_;
                sum *= sum;
                x = rhsObj.shape_.pos_.x - node.child2_.pos_.x;
                y = rhsObj.shape_.pos_.y - node.child2_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child2_);
                }
            }

        }
    }

    /// <summary>
    /// Same walk as onCollisionsWithObjectInternal, with the callback arguments in the opposite
    /// order: lhsObj first, then the tree object.
    /// </summary>
    internal override void onCollisionsWithObjectInternalReversed<OtherType>
        (OtherType lhsObj, Action<OtherType, ObjectType> callback) {
        // Cannot collide object if tree is empty
        if (root_ == null) {
            return;
        }

        openNodes_.Push(root_);
        while (openNodes_.Count > 0) {

            var node = openNodes_.Pop();

            if (node.isLeaf_) {
                if (lhsObj.shape_.collidesWith(node.object_.shape_)) {
                    callback(lhsObj, node.object_);
                }
            } else {
                float sum = lhsObj.shape_.r_ + node.child1_.r_;
                sum *= sum;
                float x = lhsObj.shape_.pos_.x - node.child1_.pos_.x;
                float y = lhsObj.shape_.pos_.y - node.child1_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child1_);
                }

                sum = lhsObj.shape_.r_ + node.child2_.r_;
                sum *= sum;
                x = lhsObj.shape_.pos_.x - node.child2_.pos_.x;
                y = lhsObj.shape_.pos_.y - node.child2_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child2_);
                }
            }

        }
    }

    /// <summary>
    /// A callback that returns false stops the walk. The break leaves nodes on the stack, which is
    /// why it is cleared after the loop.
    /// </summary>
    public override void onCondCollisions(CollisionShape query, Func<ObjectType, bool> callback) {
        updateBroadphase();

        // Cannot collide with a tree that doesn't exist
        if (root_ == null) {
            return;
        }

        openNodes_.Push(root_);
        while (openNodes_.Count > 0) {

            var node = openNodes_.Pop();

            if (node.isLeaf_) {
                if (query.collidesWith(node.object_.shape_)) {
                    if (!callback(node.object_)) {
                        break;
                    }
                }
            } else {
                float sum = query.r_ + node.child1_.r_;
                sum *= sum;
                float x = query.pos_.x - node.child1_.pos_.x;
                float y = query.pos_.y - node.child1_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child1_);
                }

                sum = query.r_ + node.child2_.r_;
                sum *= sum;
                x = query.pos_.x - node.child2_.pos_.x;
                y = query.pos_.y - node.child2_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child2_);
                }
            }

        }

        // Prevents dangling object pointers being in the stack
        // after this function ends
        openNodes_.Clear();
    }

    /// <summary>
    /// Stops at the first pair for which the callback returns false; yields nothing when
    /// collidesWithSelf_ is false.
    /// </summary>
    public override void onCondCollisionsSelf(Func<ObjectType, ObjectType, bool> callback) {
        if (collidesWithSelf_) {
            updateBroadphase();

            int size = collisions_.Count;
            for (int i = 0; i < size; ++i) {
                var collision = collisions_[i];
                if (!callback(collision.f_, collision.s_)) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false only when the callback stopped the walk. It returns true for an empty tree or
    /// a completed walk, so the caller can tell whether to keep going.
    /// </summary>
    internal override bool onCondCollisionsWithObjectInternal<OtherType>
        (OtherType rhsObj, Func<ObjectType, OtherType, bool> callback) {
        // Cannot collide object if tree is empty
        if (root_ == null) {
            return true;
        }

        openNodes_.Push(root_);
        while (openNodes_.Count > 0) {
            var node = openNodes_.Pop();

            if (node.isLeaf_) {
                if (rhsObj.shape_.collidesWith(node.object_.shape_)) {
                    if (!callback(node.object_, rhsObj)) {
                        openNodes_.Clear();
                        return false;
                    }
                }
            } else {
                float sum = rhsObj.shape_.r_ + node.child1_.r_;
                sum *= sum;
                float x = rhsObj.shape_.pos_.x - node.child1_.pos_.x;
                float y = rhsObj.shape_.pos_.y - node.child1_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child1_);
                }

                sum = rhsObj.shape_.r_ + node.child2_.r_;
                sum *= sum;
                x = rhsObj.shape_.pos_.x - node.child2_.pos_.x;
                y = rhsObj.shape_.pos_.y - node.child2_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child2_);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Mirror of onCondCollisionsWithObjectInternal with the tree object passed second; it has the
    /// same return rules.
    /// </summary>
    internal override bool onCondCollisionsWithObjectInternalReversed<OtherType>
        (OtherType lhsObj, Func<OtherType, ObjectType, bool> callback) {
        // Cannot collide object if tree is empty
        if (root_ == null) {
            return true;
        }

        openNodes_.Push(root_);
        while (openNodes_.Count > 0) {
            var node = openNodes_.Pop();

            if (node.isLeaf_) {
                if (lhsObj.shape_.collidesWith(node.object_.shape_)) {
                    if (!callback(lhsObj, node.object_)) {
                        openNodes_.Clear();
                        return false;
                    }
                }
            } else {
                float sum = lhsObj.shape_.r_ + node.child1_.r_;
                sum *= sum;
                float x = lhsObj.shape_.pos_.x - node.child1_.pos_.x;
                float y = lhsObj.shape_.pos_.y - node.child1_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child1_);
                }

                sum = lhsObj.shape_.r_ + node.child2_.r_;
                sum *= sum;
                x = lhsObj.shape_.pos_.x - node.child2_.pos_.x;
                y = lhsObj.shape_.pos_.y - node.child2_.pos_.y;
                if (x * x + y * y < sum) {
                    openNodes_.Push(node.child2_);
                }
            }
        }

        return true;
    }

    internal override void updateBroadphase() {
        if (dirtyObjects_.Count > 0) {
            // We need a copy of our data structure then clear it
            var copy = new List<ObjectType>(dirtyObjects_);

            // If collisions exist, go through and remove colliding pairs where
            // either object is dirty and has an incorrect broadphase
            if (collidesWithSelf_) {
                // This purge must run before cleanObject, which resets dirty_. A pair with a dirty
                // member is found again on reinsertion, because the later of the two objects
                // queries a tree that already holds the other. Pairs of two clean objects are kept
                // as they are.
                for (int i = 0; i < collisions_.Count; ++i) {
                    var collision = collisions_[i];
                    // If one of our collisions is dirty, not only is that collision suspect,
                    // but there are other collisions it belongs to that we're not aware of.
                    if (collision.f_.dirty_ || collision.s_.dirty_) {
                        // i is stepped back because the swap puts an unchecked pair into slot i.
                        ListUtil.RemoveAtWithLastSwap(collisions_, i);
                        i--;
                    }
                }
            }

            // We update the whole tree all at once, so clear the data structure
            var copyCount = copy.Count;
            // Detaching every queued leaf before any reinsertion means no new object is placed
            // beside a leaf that is itself about to move.
            for (int i = 0; i < copyCount; ++i) {
                var obj = copy[i];
                cleanObject(obj);
            }

            int index = 0;
            // Add the first object to the tree if we have no other objects
            // in the tree
            if (root_ == null) {
                var obj = copy[0];
                ++index;
                root_ = obj.broadphaseNode_;
            }

            if (collidesWithSelf_) {
                for (; index < copyCount; ++index) {
                    var obj = copy[index];
                    // The object is queried before it is inserted, so it never pairs with itself
                    // and each pair is recorded once, with the tree's object first and the new
                    // object second.
                    onCollisionsWithObjectInternal(obj, addCollisions);

                    // Traverse the tree to find where to insert this new object
                    var iter = root_;
                    while (!iter.isLeaf_) {
                        float a = iter.child1_.pos_.x - obj.shape_.pos_.x;
                        float b = iter.child1_.pos_.y - obj.shape_.pos_.y;
                        float aSq = a * a + b * b;

                        a = iter.child2_.pos_.x - obj.shape_.pos_.x;
                        b = iter.child2_.pos_.y - obj.shape_.pos_.y;
                        float bSq = a * a + b * b;

                        // Descends toward the child whose centre is nearer, and a tie goes to
                        // child2. For example, with an object at (0,0), child1 at (3,0) and child2
                        // at (0,2), aSq=9 and bSq=4, so the walk takes child2.
                        if (aSq < bSq) {
                            iter = iter.child1_;
                        } else {
                            iter = iter.child2_;
                        }
                    }

                    // We're at a leaf node now. Time to split it off into a
                    // node a copy itself on one side and insert the object on the
                    // other, all while updating pointers in the process. This creates
                    // a new intermediate node on either side of the split.
                    createBranch(iter, obj.broadphaseNode_);
                }
            } else {
                // Same insertion without collecting pairs.
                for (; index < copyCount; ++index) {
                    var obj = copy[index];

                    // Traverse the tree to find where to insert this new object
                    var iter = root_;
                    while (!iter.isLeaf_) {
                        float a = iter.child1_.pos_.x - obj.shape_.pos_.x;
                        float b = iter.child1_.pos_.y - obj.shape_.pos_.y;
                        float aSq = a * a + b * b;

                        a = iter.child2_.pos_.x - obj.shape_.pos_.x;
                        b = iter.child2_.pos_.y - obj.shape_.pos_.y;
                        float bSq = a * a + b * b;

                        if (aSq < bSq) {
                            iter = iter.child1_;
                        } else {
                            iter = iter.child2_;
                        }
                    }

                    // We're at a leaf node now. Time to split it off into a
                    // node a copy itself on one side and insert the object on the
                    // other, all while updating pointers in the process. This creates
                    // a new intermediate node on either side of the split.
                    createBranch(iter, obj.broadphaseNode_);
                }
            }

            // Cleared only after every queued object has been reinserted.
            dirtyObjects_.Clear();
        }
    }

    /// <summary>
    /// Only queues the object. This method does not set obj.dirty_, which the pair purge in
    /// updateBroadphase reads.
    /// </summary>
    internal override void dirty(CollidableObject<ObjectType> obj) {
        dirtyObjects_.Add((ObjectType)obj);
    }

    /// <summary>
    /// Puts a new branch in existingNode's slot with existingNode as child1 and newNode as child2,
    /// then enlarges ancestors while they fail to contain the branch below.
    /// </summary>
    private void createBranch(CollisionTreeNode<ObjectType> existingNode,
        CollisionTreeNode<ObjectType> newNode) {
        var branch = new CollisionTreeNode<ObjectType>();
        branch.parent_ = existingNode.parent_;
        branch.child1_ = existingNode;
        branch.child2_ = newNode;
        branch.child1_.parent_ = branch;
        branch.child2_.parent_ = branch;
        branch.updateBounds();

        // existingNode was the root, so the new branch becomes the root and has no ancestors to
        // refit.
        if (branch.parent_ == null) {
            root_ = branch;
            return;
        }

        // Link the parent side correctly
        if (branch.parent_.child1_ == existingNode) {
            branch.parent_.child1_ = branch;
        } else {
            branch.parent_.child2_ = branch;
        }

        // Handle the bottom-up updating
        var grand = branch.parent_;
        var prev = branch;
        while (grand != null) {
            // A negative gDiff means grand is smaller than prev and cannot enclose it, so grand is
            // refit and the climb continues.
            float gDiff = grand.r_ - prev.r_;
            if (gDiff < 0) {
                grand.updateBounds();
                prev = grand;
                grand = grand.parent_;
                // Repeat loop to next parent
                continue;
            }

            float a = grand.pos_.x - prev.pos_.x;
            float b = grand.pos_.y - prev.pos_.y;
            // If grand already strictly contains prev, grand is unchanged and so are all ancestors
            // above it, and the climb stops. For example, grand r=10 at (0,0) and prev r=4 at
            // (3,4) give gDiff=6 and dist²=25<36, so the climb stops.
            if (a * a + b * b < gDiff * gDiff) {
                return;
            }

            grand.updateBounds();
            prev = grand;
            grand = grand.parent_;
        }
    }

    /// <summary>
    /// Copies the shape's circle into the leaf, then unlinks the leaf the same way onRemove does.
    /// It leaves parent_ null so that the insertion loop can relink the leaf.
    /// </summary>
    private void cleanObject(ObjectType obj) {
        obj.dirty_ = false;

        // Update broadphase leaf positions
        obj.broadphaseNode_.pos_.x = obj.shape_.pos_.x;
        obj.broadphaseNode_.pos_.y = obj.shape_.pos_.y;
        obj.broadphaseNode_.r_ = obj.shape_.r_;

        // The root leaf's parent_ is already null, so clearing root_ is enough to detach it.
        if (obj.broadphaseNode_ == root_) {
            // Edge case. Single object tree
            root_ = null;
            return;
        }

        if (obj.broadphaseNode_.parent_ == null) {
            // If removing an object that's already been removed
            return;
        }

        // The parent branch of the removed object
        // Needs to be removed and replaced with its other child
        var parent = obj.broadphaseNode_.parent_;
        var grand = parent.parent_;

        // Grab the other node of parent
        CollisionTreeNode<ObjectType> otherNode = null;
        if (parent.child1_ == obj.broadphaseNode_) {
            otherNode = parent.child2_;
        } else {
            otherNode = parent.child1_;
        }
        otherNode.parent_ = grand;

        // Link otherNode to grand, and parent becomes dangling
        if (grand != null) {
            if (grand.child1_ == parent) {
                grand.child1_ = otherNode;
            } else {
                grand.child2_ = otherNode;
            }
        } else {
            // If parent was root, otherNode becomes root
            root_ = otherNode;
        }

        // Marks the leaf as detached, so a later onRemove or cleanObject call takes the early
        // return.
        obj.broadphaseNode_.parent_ = null;
    }

    /// <summary>
    /// Passed as the callback to onCollisionsWithObjectInternal while new objects are inserted.
    /// </summary>
    private void addCollisions(ObjectType lhs, ObjectType rhs) {
        var pair = new CollisionPair<ObjectType, ObjectType>(lhs, rhs);
        collisions_.Add(pair);
    }

    /// <summary>
    /// Walks the whole tree and asserts the invariants: only the root lacks a parent, leaves match
    /// their shape's circle and have no children, and every branch strictly contains both of its
    /// children according to contains.
    /// </summary>
    public void checkTreeValidity() {
        var stack = new Stack<CollisionTreeNode<ObjectType>>();
        if (root_ == null) {
            return;
        }

        stack.Push(root_);

        while (stack.Count > 0) {
            var next = stack.Pop();
            if (next.isLeaf_) {
                if (next.parent_ == null) {
                    Debug.Assert(next == root_);
                }
                if (next.pos_ != next.object_.shape_.pos_) {
                    Debug.Assert(next.pos_ == next.object_.shape_.pos_);
                }
                if (next.r_ != next.object_.shape_.r_) {
                    Debug.Assert(next.r_ == next.object_.shape_.r_);
                }
                Debug.Assert(next.child1_ == null);
                Debug.Assert(next.child2_ == null);
            } else {
                stack.Push(next.child1_);
                stack.Push(next.child2_);
                if (next.parent_ == null) {
                    Debug.Assert(next == root_);
                }
                Debug.Assert(next.contains(next.child1_));
                Debug.Assert(next.contains(next.child2_));
            }
        }
    }
}

/// <summary>
/// A tree node. A leaf holds one object; a branch holds two children and a circle around them.
/// </summary>
internal class CollisionTreeNode<ObjectType>
    where ObjectType : CollidableObject<ObjectType> {

    internal Vector2 pos_;
    internal float r_;
    internal CollisionTreeNode<ObjectType> parent_;
    internal CollisionTreeNode<ObjectType> child1_;
    internal CollisionTreeNode<ObjectType> child2_;
    /// <summary>
    /// Set only by the constructor: true for an object leaf and false for a branch.
    /// </summary>
    internal bool isLeaf_;
    internal ObjectType object_;

    /// <summary>
    /// Branch node. Its circle is set by updateBounds once both children are assigned.
    /// </summary>
    internal CollisionTreeNode() {
        this.isLeaf_ = false;
    }

    /// <summary>
    /// Leaf node. pos_ and r_ stay at their defaults until cleanObject or updateLeafBounds copies
    /// them from the shape.
    /// </summary>
    internal CollisionTreeNode(ObjectType obj) {
        this.object_ = obj;
        this.isLeaf_ = true;
    }

    /// <summary>
    /// Strict containment test: the circle of o must fit inside this circle without touching its
    /// edge. For example, this circle of r=5 at (0,0) and o of r=2 at (1,2) give r=3 and
    /// lenSq=5&lt;9, so the result is true.
    /// </summary>
    internal bool contains(CollisionTreeNode<ObjectType> o) {
        float r = r_ - o.r_;
        if (r < 0) {
            return false;
        }

        float diffX = pos_.x - o.pos_.x;
        float diffY = pos_.y - o.pos_.y;
        float lenSq = diffX * diffX + diffY * diffY;
        return lenSq < r * r;
    }

    /// <summary>
    /// Centres the circle at the midpoint of the two child centres. The radius is half the x gap
    /// plus half the y gap plus the larger child radius, which is at least half the straight-line
    /// gap, so the circle encloses both children. For example, child1 of r=1 at (4,0) and child2 of
    /// r=3 at (0,2) give a centre of (2,1) and a radius of 2+1+3=6.
    /// </summary>
    internal void updateBounds() {
        float radius = (child1_.pos_.x - child2_.pos_.x) * 0.5f;
        pos_.x = child2_.pos_.x + radius;

        if (radius < 0) radius = -radius;

        float temp = (child1_.pos_.y - child2_.pos_.y) * 0.5f;
        pos_.y = child2_.pos_.y + temp;

        if (temp < 0) radius -= temp;
        else radius += temp;

        if (child1_.r_ > child2_.r_) {
            radius += child1_.r_;
        } else {
            radius += child2_.r_;
        }

        this.r_ = radius;
    }

    /// <summary>
    /// Refreshes a leaf's circle directly from its object's shape.
    /// </summary>
    internal void updateLeafBounds() {
        this.pos_ = object_.shape_.pos_;
        this.r_ = object_.shape_.r_;
    }
}

}
