using UnityEngine;
using Collision;

namespace Nav {
	//class used to adjust path costs in areas of the navgrid.
	//common shapes are placed into navgridcellobjecttypes/ etc
	public class NavGridCellPathAdjustmentArea : NavGridCellPathAdjustment {
		internal NavGridCellObjectAreaType area_;
		
		public NavGridCellPathAdjustmentArea (NavGrid grid, Vector2 pos, NavGridCellObjectAreaType area, float weight, float weightModifier, bool inclusive, params NavGridGoalObject[] layers) 
		: base(grid, pos, weight, weightModifier, inclusive, layers){
			area_ = area;
			updateAdjustment();	
		}

		protected override void updateAdjustment(){
			if (grid_ == null) { return;}
			
			//refresh the shape
			if(0<cells_.Count){
				for(int i=0,size=cells_.Count;i<size;++i){
					cells_[i].removePathAdjustmentObject(this);
				}
				cells_.Clear();//will give points for cells that the shape renders in the cell
			}
			grid_.getCellsInArea(pos_, area_, ref cells_);
			if(enabled_){
				//only render the adjustment if enabled. otherwise, refresh the shape but don't fill it in
				for(int i=0,size=cells_.Count;i<size;++i){
					cells_[i].attachPathAdjustmentObject(this);
				}
			}
		}
	}
}
