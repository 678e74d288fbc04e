/*
 * Follows a live targetable and falls back to its last known position once it dies. The
 * constructor subscribes to the target's death event. onDeath snapshots the position and drops the
 * reference, after which isTracking and isTrackingSame return false, and free unsubscribes.
 */
using UnityEngine;
using Util;

namespace Combat
{
	public class HittableTarget : ITracker, IFreeable
	{
		private ITargetable tgtRef_;
		private Vector2 lastPos_;

		public HittableTarget(ITargetable tgtRef)
		{
			tgtRef_ = tgtRef;
			tgtRef_.addDeathListener(onDeath);
			lastPos_ = tgtRef_.getPosition();
		}

		/// <summary>
		/// Used by getTracker. The copy registers its own death listener, so it must be freed
		/// separately from the original.
		/// </summary>
		private HittableTarget(HittableTarget o)
		{
			tgtRef_ = o.tgtRef_;
			if (tgtRef_ != null)
			{
				tgtRef_.addDeathListener(onDeath);
			}
			lastPos_ = o.lastPos_;
		}

		public ITracker getTracker()
		{
			return new HittableTarget(this);
		}

		public Vector2 getTargetPos()
		{
			if (tgtRef_ == null)
			{
				return lastPos_;
			}
			return tgtRef_.getPosition();
		}

		public bool isTracking(ITrackable tgt)
		{
			return tgtRef_ != null && tgt.equals(tgtRef_);
		}

		public bool isTrackingSame(ITracker o)
		{
			return tgtRef_ != null && o.isTracking(tgtRef_);
		}

		private void onDeath(ITargetable hitObj, bool triggered)
		{
			lastPos_ = tgtRef_.getPosition();
			tgtRef_ = null;
		}

		public void free()
		{
			if (tgtRef_ != null)
			{
				tgtRef_.removeDeathListener(onDeath);
				tgtRef_ = null;
			}
		}
	}
}
