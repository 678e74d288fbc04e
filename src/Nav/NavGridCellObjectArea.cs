using UnityEngine;
using Collision;

namespace Nav {
	//class used to block areas of the navgrid.
	//common shapes are placed into navgridcellobjecttypes/ etc
	public class NavGridCellObjectArea : NavGridCellObject {
		private NavGridCellObjectAreaType shape_;

		//constructor for static obstacle objects
		public static NavGridCellObjectArea CreateObstacle (NavGrid grid, Vector2 pos){
			return new NavGridCellObjectArea(grid, pos, NavGridCellObjectAreaType.ONE_BY_ONE, OBSTACLE_WEIGHT, OBSTACLE_WEIGHT_MODIFIER);
		}

		public NavGridCellObjectArea(NavGrid grid, Vector2 pos, NavGridCellObjectAreaType area) : this(grid, pos, area, 0, 1){}
		public NavGridCellObjectArea(NavGrid grid, Vector2 pos, NavGridCellObjectAreaType shape, float weight, float weightModifier){
			grid_ = grid;
			enabled_ = true;

			moveWeight_ = weight;
			moveWeightModifier_ = weightModifier;
			
			pos_ = pos;
			shape_ = shape;
			updateShape();
		}

		//constructor from NavGridCellObject makes sure im initialized properly
		public void setShape(NavGridCellObjectAreaType shape){
			shape_ = shape;
			updateShape();
		}

		protected override void updateShape(){
			if (grid_ == null) { return;}
			
			//refresh the shape
			if(0<cells_.Count){
				for(int i=0,size=cells_.Count;i<size;++i){
					cells_[i].removeCellObject(this);
				}
				cells_.Clear();//will give points for cells that the shape renders in the cell
			}
			grid_.getCellsInArea(pos_, shape_, ref cells_);
			if(enabled_){
				//only render the obstacle if enabled. otherwise, refresh the shape but don't fill it in
				for(int i=0,size=cells_.Count;i<size;++i){
					cells_[i].attachCellObject(this);
				}
			}
		}
	}
}
