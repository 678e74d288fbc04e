/*
 * Internal contract for a finishable, cloneable effect list that can be retargeted to another
 * object.
 */
using System;

namespace Util {
	internal interface FxList : IFinishable, ICloneable {
		void resetTarget(System.Object target);
	}
}
