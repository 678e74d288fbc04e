/*
 * Extension methods forward an effect to the target's own applyFx; the target must be both
 * IAffectable and the effect's ReqType.
 */
using UnityEngine;

namespace Util
{
    public static class AffectableUtils
    {
        public static void apply<T, ReqType>(this T target, Fx<ReqType> fx)
            where T : IAffectable<T>, ReqType
            where ReqType : class
        {
            target.applyFx<ReqType>(fx);
        }
        public static void apply<T, ReqType>(this T target, ref Fx<ReqType> fx)
            where T : IAffectable<T>, ReqType
            where ReqType : class
        {
            // By-ref forwarding lets applyFx replace the caller's Fx variable.
            target.applyFx<ReqType>(ref fx);
        }
    }
}
