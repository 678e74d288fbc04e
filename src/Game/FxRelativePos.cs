/*
 * Position effects that pin a movable target to a parent's bounds. Each update reads the parent's
 * current bounds and moves the target, either to an alignment anchor plus a fixed offset or to a
 * fraction of the parent's width and height from its top-left corner. isFinished always returns
 * true. setRelativeTo has to be called before the first update, since getParentBounds reads
 * parent_ directly.
 */
using System;
using UnityEngine;

namespace Ui
{
	public abstract class FxRelativePos : Util.Fx<Math.IMoveable>
	{
		/// <summary>
		/// Set by setRelativeTo; it stays null until then, and getParentBounds would throw.
		/// </summary>
		protected Math.IBounded parent_;
		
		public void setRelativeTo(Math.IBounded parent)
		{
			parent_ = parent;
		}
		
		public Math.AABBox getParentBounds()
		{
			return parent_.getBounds();
		}
	}
	
	public class FxRelativePosOffset : FxRelativePos
	{
		private static readonly Util.Pool<FxRelativePosOffset> Pool_ = Util.PoolMgr.CreatePool<FxRelativePosOffset>(
            () => new FxRelativePosOffset(), 10);
		
		private Vector2 offset_;
		private Gfx.Alignment anchor_;
		
		private FxRelativePosOffset()
		{ }
		
		public static FxRelativePosOffset CreateFxRelativePosOffset(Vector2 offset, Gfx.Alignment anchor)
		{
			FxRelativePosOffset toRet = new FxRelativePosOffset();
			toRet.offset_ = offset;
			toRet.anchor_ = anchor;
			return toRet;
		}

		public override void update(float elapsedTime)
		{
			// Recomputed on every update, so the target follows a parent that moves or resizes.
			Vector2 pos = anchor_.getAnchorPos(getParentBounds());
			target_.moveTo(pos + offset_);
		}
		
		public override bool isFinished()
		{
			return true;
		}

		public override void finish()
		{ }
		
		public override object Clone()
		{
			// The copy keeps the same parent reference, not a copy of it.
			FxRelativePosOffset factory = CreateFxRelativePosOffset(offset_, anchor_);
			factory.setRelativeTo(parent_);
			return factory;
		}

		public override void free()
		{
			Pool_.free(this);
		}
	}

	public class FxRelativePosPercent : FxRelativePos
	{
		private static readonly Util.Pool<FxRelativePosPercent> Pool_ = Util.PoolMgr.CreatePool<FxRelativePosPercent>(
            () => new FxRelativePosPercent(), 10);
		
		private float percentX_;
		private float percentY_;
		
		private FxRelativePosPercent()
		{ }
		
		public static FxRelativePosPercent CreateFxRelativePosPercent(float percentX, float percentY)
		{
			// Instances come from Pool_ and go back through free, so both values are set again on
			// every reuse.
			FxRelativePosPercent toRet = Pool_.create();
			toRet.percentX_ = percentX;
			toRet.percentY_ = percentY;
			return toRet;
		}

		public override void update(float elapsedTime)
		{
			Math.AABBox bounds = getParentBounds();
			// E.g. a 200 by 100 parent with percentX 0.5 and percentY 0.25 gives an offset of
			// (100,25), which is added to topLeft_.
			Vector2 offset = new Vector2(bounds.width_ * percentX_, bounds.height_ * percentY_);
			target_.moveTo(bounds.topLeft_ + offset);
		}
		
		public override bool isFinished()
		{
			return true;
		}

		public override void finish()
		{ }

		public override object Clone()
		{
			FxRelativePosPercent factory = CreateFxRelativePosPercent(percentX_, percentY_);
			factory.setRelativeTo(parent_);
			return factory;
		}

		public override void free()
		{
			Pool_.free(this);
		}
	}
}
