/*
 * Arranges UI elements in a row inside a given box. LayoutHorizontal first sums each element's
 * minimum width. Its LayoutType then splits the leftover width into edge spacers, a between spacer
 * and per-element widths. The layout walks left to right and hands each element, through
 * updateLayout, a box centered on its slot. getMinDims reports the smallest row that fits: all
 * widths plus minimum spacers, with the height of the tallest element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ui
{
	public abstract class Layout : ICloneable
	{
		/// <summary>
		/// Implementations hand each element its box by calling updateLayout on it.
		/// </summary>
		public abstract void layout(Math.AABBox layoutDims, List<Util.IUiElement> elements);
	
		public abstract Vector2 getMinDims(List<Util.IUiElement> elements);

		public abstract object Clone();
    }

	public class LayoutHorizontal : Layout
	{
		private Gfx.HorizontalAlign align_;
		private LayoutType type_;
		/// <summary>
		/// Minimum gap between elements; passed to LayoutType when spreading space and used as is
		/// by getMinDims.
		/// </summary>
		private float spacer_;
		
		public LayoutHorizontal(Gfx.HorizontalAlign align, LayoutType type, float minSpacer)
		{
			align_ = align;
			type_ = type;
			spacer_ = minSpacer;
		}

		public override void layout(Math.AABBox allocatedBounds, List<Util.IUiElement> elements)
	    {
			// Alignment only sets the vertical position; x always starts from the left edge of the
			// allocated box.
			Vector2 pos = align_.getAlignedPos(allocatedBounds);
			pos.x = allocatedBounds.l_;
	    	
	    	// Width left after every element's minimum, e.g. 300 wide with minimums 50 and 70
	    	// leaves 180; it goes negative when the elements do not fit.
	    	float remainingWidth = allocatedBounds.width_;
	    	float minWidth = 0.0f;
	    	List<float> minWidths = new List<float>();
	    	foreach(Util.IUiElement elem in elements)
	    	{
	    		Vector2 dims = elem.getMinDims();
	    		minWidths.Add(dims.x);
	    		remainingWidth -= dims.x;
	    		minWidth += dims.x;
	    	}

			// The left spacer's last flag is align == LEFT and the right spacer's is align ==
			// RIGHT, so the two edges can get different gaps.
			float edgeSpacer = type_.getEdgeSpacer(remainingWidth, spacer_, elements.Count,
													align_ == Gfx.HorizontalAlign.CENTER,
													align_ == Gfx.HorizontalAlign.LEFT);
	    	float betweenSpacer = type_.getBetweenSpacer(remainingWidth, spacer_, elements.Count,
															align_ == Gfx.HorizontalAlign.CENTER);
			float rightEdgeSpacer = type_.getEdgeSpacer(remainingWidth, spacer_, elements.Count,
														align_ == Gfx.HorizontalAlign.CENTER,
														align_ == Gfx.HorizontalAlign.RIGHT);

 			float totalSpace = edgeSpacer + betweenSpacer * Mathf.Max(0, elements.Count - 1) + rightEdgeSpacer;
 			// Width left for the elements after the spacers; getElemSize receives it with each
 			// minimum and their sum.
 			float totalElemSpace = remainingWidth - totalSpace;
	    	
	    	pos.x += edgeSpacer;
	    	Math.AABBox layoutDims = new Math.AABBox(pos, new Vector2(0.0f, allocatedBounds.height_ * 0.5f));
	    	for(int i = 0; i < elements.Count; ++i)
	    	{
	    		Util.IUiElement elem = elements[i];
	    		float width = type_.getElemSize(minWidths[i], minWidth,
												totalElemSpace, elements.Count);
	    		float halfWidth = width * 0.5f;
	    		
	    		// pos.x advances by half a width to reach the slot center, then by the other half
	    		// plus betweenSpacer to reach the next slot's left edge.
	    		pos.x += halfWidth;
	    		layoutDims.moveTo(pos);
	    		layoutDims.width_ = width;
	    		elem.updateLayout(layoutDims);
	    		
	    		pos.x += halfWidth + betweenSpacer;
	    	}
		}
	
		public override Vector2 getMinDims(List<Util.IUiElement> elements)
		{
			Vector2 toRet = new Vector2(0.0f, 0.0f);
			foreach(Util.IUiElement elem in elements)
			{
				Vector2 dims = elem.getMinDims();
				toRet.x += dims.x;
				toRet.y = Mathf.Max(toRet.y, dims.y);
			}
			
			// E.g. widths 50 and 70, heights 20 and 30 and spacer 10 give (130, 30); an empty list
			// gives (0, 0).
			if(elements.Count > 0) toRet.x += (elements.Count - 1) * spacer_;
			
			return toRet;
		}

		public override object Clone()
		{
			return new LayoutHorizontal(align_, type_, spacer_);
		}
	}
}
