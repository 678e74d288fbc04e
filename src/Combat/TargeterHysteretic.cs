/*
 * Picks the nearest living object of the targeted teams inside an acquire area and keeps it while
 * it stays inside a separate release area, so a target near the edge is not dropped and regained
 * on every update. updateTarget drives the cycle: it can rescale both areas by the RNG stat, then
 * searches again unless a tracker was handed out and the current target is still valid. A death
 * listener is held on target_ and released when it is replaced or freed.
 */
using Collision;
using Math;
using UnityEngine;

namespace Combat
{
	public class TargeterHysteretic : Targeter
	{
		private CombatEngine combatEngRef_;
		private HittableObject target_;
		private CollisionShape acquireArea_;
		private CollisionShape releaseArea_;
		private uint targetedTeams_;
		private float currTgtDist_;
		private bool scale_;

		/// <summary>
		/// Set when getTracker hands out a HittableTarget. While it is set and the target is valid,
		/// updateTarget keeps that target instead of looking for a closer one.
		/// </summary>
		private bool gaveTracker_;

		public TargeterHysteretic(CombatEngine combatEngRef, Vector2 pos, float acquireRange, float releaseRange, uint targetedTeams, bool scale)
		{
			combatEngRef_ = combatEngRef;
			pos_ = pos;
			scale_ = scale;
			acquireArea_ = new CollisionCircle(pos, acquireRange);
			releaseArea_ = new CollisionCircle(pos, releaseRange);
			targetedTeams_ = targetedTeams;
			gaveTracker_ = false;
		}

		public TargeterHysteretic(CombatEngine combatEngRef, CollisionShape acquireArea, CollisionShape releaseArea, uint targetedTeams, bool scale)
		{
			combatEngRef_ = combatEngRef;
			scale_ = scale;
			acquireArea_ = acquireArea.Clone() as CollisionShape;
			releaseArea_ = releaseArea.Clone() as CollisionShape;
			pos_ = acquireArea_.getPosition();
			targetedTeams_ = targetedTeams;

			gaveTracker_ = false;
		}

		/// <summary>
		/// gaveTracker_ is not copied, so the clone starts at false and searches again on its first
		/// update.
		/// </summary>
		private TargeterHysteretic(TargeterHysteretic o)
		{
			pos_ = o.pos_;
			combatEngRef_ = o.combatEngRef_;
			acquireArea_ = o.acquireArea_.Clone() as CollisionShape;
			releaseArea_ = o.releaseArea_.Clone() as CollisionShape;
			target_ = o.target_;
			targetedTeams_ = o.targetedTeams_;
			if (target_ != null)
			{
				target_.addDeathListener(onTargetDeath);
			}
			currTgtDist_ = o.currTgtDist_;
			scale_ = o.scale_;
		}

		public override void move(Vector2 dist)
		{
			pos_ += dist;
			acquireArea_.move(dist);
			releaseArea_.move(dist);
		}

		public override void moveTo(Vector2 pos)
		{
			pos_ = pos;
			acquireArea_.moveTo(pos);
			releaseArea_.moveTo(pos);
		}

		public override ITracker getTracker()
		{
			ITracker tracker;
			if (target_ != null)
			{
				tracker = new HittableTarget(target_);
				gaveTracker_ = true;
			}
			else
			{
				tracker = new StaticTarget(pos_);
			}
			return tracker;
		}

		public override Vector2 getTargetPos()
		{
			if (target_ != null)
			{
				return target_.getPosition();
			}
			return pos_;
		}

		public override bool isTracking(ITrackable tgt)
		{
			return target_ != null && target_ == tgt;
		}

		public override bool isTrackingSame(ITracker o)
		{
			return target_ != null && o.isTracking(target_);
		}

		public override void updateTarget(IStat stats)
		{
			if (scale_)
			{
				float range = stats.getValue(StatType.RNG);
				acquireArea_.setScaleUniform(range);
				releaseArea_.setScaleUniform(range);
			}
			if (!gaveTracker_ || !hasValidTarget())
			{
				// once a tracker has been given, keep following it until it's no longer valid.
				gaveTracker_ = false;
				// Unsubscribing before clearing stops the old target from calling onTargetDeath on
				// this targeter later.
				if (target_ != null)
				{
					target_.removeDeathListener(onTargetDeath);
					target_ = null;
				}
				combatEngRef_.hittableObjs_.onCollisions(acquireArea_, evalTarget);
				if (target_ != null)
				{
					target_.addDeathListener(onTargetDeath);
				}
			}
		}

		/// <summary>
		/// Compares squared distances from pos_. A candidate at distance 3 (9) replaces one at
		/// distance 4 (16); on a tie, the candidate seen first stays.
		/// </summary>
		private void evalTarget(HittableObject target)
		{
			if (target.isDead()) { return; }
			if ((target.getTeam().flag_ & targetedTeams_) != 0)
			{
				Vector2 pos = target.getPosition();
				if (target_ == null)
				{
					target_ = target;
					currTgtDist_ = pos_.DistSqrd(pos);
				}
				else
				{
					float distSqrd = pos_.DistSqrd(pos);
					if (distSqrd < currTgtDist_)
					{
						target_ = target;
						currTgtDist_ = distSqrd;
					}
				}
			}
		}

		private void onTargetDeath(ITargetable hitObj, bool triggered)
		{
			target_ = null;
		}

		/// <summary>
		/// Validity is checked against releaseArea_ rather than acquireArea_; that difference gives
		/// the hysteresis.
		/// </summary>
		public override bool hasValidTarget()
		{
			return target_ != null && target_.collidesWithShape(releaseArea_) && !target_.isDead();
		}

		public override object Clone()
		{
			return new TargeterHysteretic(this);
		}

		public override void free()
		{
			if (target_ != null)
			{
				target_.removeDeathListener(onTargetDeath);
				target_ = null;
			}
		}
	}
}
