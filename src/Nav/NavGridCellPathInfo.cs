using UnityEngine;
using Util;

namespace Nav {
	public class NavGridCellPathInfo {
		//minumum oversell G value to be considered walled off
		public const float MIN_WALLED_OFF_G_VALUE = 350000;
		internal bool horizontal_;
		internal float g_= float.MaxValue;//maxed until the cell is parsed and given a G value from the goal's perspective
		internal NavGridCell toGoal_;
		
		internal NavGridCellPathInfo(){}
		
		//return the G value for this goal
		public float getG(){
			return g_;
		}
		
		//return whether this was arrives horizontally or vertically. affects movement cost to adjacent cells in pursuit of the goal.
		public bool isHorizontal(){
			return horizontal_;
		}
		
		//return the cell this was expanded from
		public NavGridCell getCellToGoal(){
			return toGoal_;
		}
	}
}
