/*
 * Acts as a tracker fixed at one position that never tracks an object; getTracker returns an
 * independent copy and free has nothing to release.
 */
using UnityEngine;
using Util;

namespace Combat
{
	public class StaticTarget : ITracker, IFreeable
	{
		private Vector2 pos_;

		public StaticTarget(Vector2 pos)
		{
			pos_ = pos;
		}

		public ITracker getTracker()
		{
			return new StaticTarget(pos_);
		}

		public Vector2 getTargetPos()
		{
			return pos_;
		}

		public bool isTracking(ITrackable tgt)
		{
			return false;
		}

		public bool isTrackingSame(ITracker o)
		{
			return false;
		}

		public void free()
		{
		}
	}
}
