/*
 * Bundles two collidable objects, each of its own generic type, into one pair whose fields the
 * constructor fills.
 */
namespace Collision
{
    internal class CollisionPair<FirstType, SecondType>
        where FirstType : CollidableObject<FirstType>
        where SecondType : CollidableObject<SecondType>
    {
        internal FirstType f_;
        internal SecondType s_;

        internal CollisionPair(FirstType f, SecondType s)
        {
            f_ = f;
            s_ = s;
        }
    }
}
