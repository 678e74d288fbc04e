/*
 * Makes one control that steps through a list of faces. It builds one Button per graphic or label,
 * all in the same box, shows only the current one and advances to the next on each click. Because
 * a hidden Button unregisters its hit shape, only the visible one receives input. Every inner
 * Button reports clicks to onBtnClick, which swaps visibility and then calls the caller's
 * callback. Queries read the current Button, while moves, z, alpha and input settings go to all of
 * them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Util;

namespace Ui
{
	public class ButtonCycle : IButton
	{
		/// <summary>
		/// One Button per face, in cycling order; index_ picks the visible one.
		/// </summary>
		private List<Button> btns_ = new List<Button>();
		private int index_;
		
		private System.Action onClick_;
		
		//========================================
		//=============== INIT ===================
		//========================================
		
		public ButtonCycle(Math.AABBox btnDims,
						   List<Gfx.Graphic> graphics,
						   StyleButton style,
						   Scene.SceneType sceneType,
						   Scene.ZGroup zGroup,
						   int zIndex,
						   uint inputGroups,
						   System.Action onClick,
						   int startingIndex = 0)
		{
			// Wraps the start index, e.g. 5 with 3 graphics gives 2; with an empty list this
			// modulo divides by zero and throws.
			index_ = startingIndex % graphics.Count;
			onClick_ = onClick;
			
			foreach(Gfx.Graphic graphic in graphics)
			{
				Button btn = new Button(btnDims,
										graphic,
										style,
										sceneType,
										zGroup,
										zIndex,
										inputGroups,
										onBtnClick);
				// Each new Button registers itself for input, so hiding it here leaves only the
				// current face clickable.
				btn.setVisible(false);
				btns_.Add(btn);
			}
			
			btns_[index_].setVisible(true);
		}
	
		public ButtonCycle(Math.AABBox btnDims,
						   List<string> labels,
						   StyleButton style,
						   Scene.SceneType sceneType,
						   Scene.ZGroup zGroup,
						   int zIndex,
						   uint inputGroups,
						   System.Action onClick,
						   int startingIndex = 0)
		{
			index_ = startingIndex % labels.Count;
			onClick_ = onClick;
			
			foreach(string label in labels)
			{
				Button btn = new Button(btnDims,
										label,
										style,
										sceneType,
										zGroup,
										zIndex,
										inputGroups,
										onBtnClick);
				btn.setVisible(false);
				btns_.Add(btn);
			}
			
			btns_[index_].setVisible(true);
		}
		
		private void onBtnClick()
		{
			btns_[index_].setVisible(false);
			
			// Advances with wraparound: with 3 buttons, index 2 becomes 0.
			index_ = (index_ + 1) % btns_.Count;
			btns_[index_].setVisible(true);
			
			// The caller's callback runs after the next face is already shown.
			onClick_();
		}
		
		
		//========================================
		//================ IBTN ==================
		//========================================

	    public float width_
		{
			get { return btns_[index_].width_; }
		}
		
		public float height_
		{
			get { return btns_[index_].height_; }
		}

        public Vector2 getMinDims()
		{
			return btns_[index_].getMinDims();
		}

        public void updateLayout(Math.AABBox allocatedBounds)
        {
            moveTo(allocatedBounds.center_);
        }
        
        /// <summary>
        /// Wraps the index the same way the constructors do; the old face is hidden first, so
        /// passing the current index still leaves that face shown.
        /// </summary>
        public void setBtnIndex(int index)
        {
        	btns_[index_].setVisible(false);
        	index_ = index % btns_.Count;
        	btns_[index_].setVisible(true);
		}
		
		public void setActive(bool active)
    	{
    		foreach(Button btn in btns_)
    		{
    			btn.setActive(active);
    		}
		}

		public void setVisible(bool visible)
    	{
    		foreach(Button btn in btns_)
    		{
    			btn.setVisible(visible && btn == btns_[index_]);
    		}
		}
		
		public bool isVisible()
		{
			return btns_[index_].isVisible();
		}
        
		public void setOnClick(System.Action onClick)
	    {
            onClick_ = onClick;
        }
		
		public void move(Vector2 dist)
		{
    		foreach(Button btn in btns_)
    		{
    			btn.move(dist);
    		}
		}
	
		public void moveTo(Vector2 pos)
		{
    		foreach(Button btn in btns_)
    		{
    			btn.moveTo(pos);
    		}
		}
	
		public Vector2 getPosition()
		{
			return btns_[index_].getPosition();
		}
		
		public Math.AABBox getBounds()
		{
			return btns_[index_].getBounds();
		}
	
		public void setZGroup(Scene.ZGroup zGroup)
		{
    		foreach(Button btn in btns_)
    		{
    			btn.setZGroup(zGroup);
    		}
		}
		
		public void setZIndex(float z)
		{
    		foreach(Button btn in btns_)
    		{
    			btn.setZIndex(z);
    		}
		}

		public void setInputGroups(uint inputGroups)
    	{
    		foreach(Button btn in btns_)
    		{
      			btn.setInputGroups(inputGroups);
    		}
		}

		public void setAlpha(float alpha)
		{
    		foreach(Button btn in btns_)
    		{
    			btn.setAlpha(alpha);
    		}
		}

		public float getAlpha()
		{
			return btns_[index_].getAlpha();
		}
		
		public void free()
		{
			btns_.ClearAndFree();
		}
	}
}
