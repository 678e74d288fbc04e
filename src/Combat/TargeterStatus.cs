/*
 * Chooses a target from the targeted teams within a range circle. It prefers candidates for which
 * hasStatEffects(effectFlags_) is false, and within that group it prefers the nearest.
 * updateTarget resizes the circle from the RNG stat, falling back to range_, and searches again
 * whenever the current target is invalid or already has the effects. The chosen target holds a
 * death listener until it is replaced or free is called.
 */
using Collision;
using Math;
using UnityEngine;

namespace Combat
{
	public class TargeterStatus : Targeter
	{
		private CollisionCircle area_ = new CollisionCircle(Vector2Util.ZERO, 0);
		private CombatEngine combatEngRef_;
		private HittableObject target_;
		/// <summary>
		/// Records whether the current candidate has the effects; during a search it decides which
		/// rule may replace target_.
		/// </summary>
		private bool hasFx_;
		private uint effectFlags_;
		private uint targetedTeams_;
		private float range_;
		private float currTgtDist_;

		public TargeterStatus(CombatEngine combatEngRef, Vector2 pos, float range, uint effectFlags, uint targetedTeams)
		{
			combatEngRef_ = combatEngRef;
			area_.moveTo(pos);
			pos_ = pos;
			range_ = range;
			effectFlags_ = effectFlags;
			targetedTeams_ = targetedTeams;
		}

		private TargeterStatus(TargeterStatus o)
		{
			Vector2 pos = o.area_.getPosition();
			area_.moveTo(pos);
			pos_ = pos;
			combatEngRef_ = o.combatEngRef_;
			range_ = o.range_;
			target_ = o.target_;
			targetedTeams_ = o.targetedTeams_;
			effectFlags_ = o.effectFlags_;
			hasFx_ = o.hasFx_;
			if (target_ != null)
			{
				target_.addDeathListener(onTargetDeath);
			}
		}

		public override void move(Vector2 dist)
		{
			pos_ += dist;
			area_.move(dist);
		}

		public override void moveTo(Vector2 pos)
		{
			pos_ = pos;
			area_.moveTo(pos);
		}

		public override void updateTarget(IStat stats)
		{
			float range = stats.getValue(StatType.RNG, range_);
			area_.setRadius(range);
			// When hasValidTarget is false, short-circuit evaluation skips the second call, so
			// target_ is never null there.
			if (!hasValidTarget() || target_.hasStatEffects(effectFlags_))
			{
				if (target_ != null)
				{
					target_.removeDeathListener(onTargetDeath);
					target_ = null;
				}
				combatEngRef_.hittableObjs_.onCollisions(area_, evalTarget);
				if (target_ != null)
				{
					target_.addDeathListener(onTargetDeath);
				}
			}
		}

		/// <summary>
		/// Example with squared distances: A (has the effects, 4) is taken first. B (no effects,
		/// 25) replaces it despite being farther. C (no effects, 9) then replaces B. D (has the
		/// effects, 1) is ignored because hasFx_ is now false.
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
					hasFx_ = target.hasStatEffects(effectFlags_);
				}
				else
				{
					if (hasFx_)
					{
						if (target.hasStatEffects(effectFlags_))
						{
							float distSqrd = pos_.DistSqrd(pos);
							if (distSqrd < currTgtDist_)
							{
								target_ = target;
								currTgtDist_ = distSqrd;
							}
						}
						else
						{
							target_ = target;
							hasFx_ = false;
							currTgtDist_ = pos_.DistSqrd(pos);
						}
					}
					else if (!target.hasStatEffects(effectFlags_))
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
		}

		private void onTargetDeath(ITargetable hitObj, bool triggered)
		{
			target_ = null;
		}

		/// <summary>
		/// Uses the same circle as acquisition, so a target that leaves range is dropped on the
		/// next update.
		/// </summary>
		public override bool hasValidTarget()
		{
			return target_ != null && target_.collidesWithShape(area_) && !target_.isDead();
		}

		public override ITracker getTracker()
		{
			ITracker tracker;
			if (target_ != null)
			{
				tracker = new HittableTarget(target_);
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

		public override object Clone()
		{
			return new TargeterStatus(this);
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
