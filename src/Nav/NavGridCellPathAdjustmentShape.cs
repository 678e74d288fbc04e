using UnityEngine;
using Collision;

namespace Nav {
	public class NavGridCellPathAdjustmentShape : NavGridCellPathAdjustment {
		//For inclusive adjustment: Normal = apply only to this adjustment's layers. False = apply to all layers NOT this adjustment's layers
		//ALTERNATIVE FOR INCLUSIVE ADJUSTMENTS: Just make more path adjustment objects

		//shapes
		internal CollisionShape shape_;
		
		public NavGridCellPathAdjustmentShape (NavGrid grid, CollisionShape shape, float weight, float weightModifier, bool inclusive, params NavGridGoalObject[] layers) 
		: base(grid, shape.getPosition(), weight, weightModifier, inclusive, layers){
			shape_ = shape.Clone() as CollisionShape;
			updateAdjustment();	
		}
		
		protected override void updateAdjustment(){
			if (grid_ == null) { return;}

			//refresh the shape
			shape_.moveTo(pos_);//in case partially outside of the map, u know
			if(0<cells_.Count){
				for(int i=0,size=cells_.Count;i<size;++i){
					cells_[i].removePathAdjustmentObject(this);
				}
				cells_.Clear();
			}
			cells_ = grid_.getCellsInShape(shape_);
			if(enabled_){
				//only render if enabled. otherwise, refresh the shape but don't fill it in
				for(int i=0,size=cells_.Count;i<size;++i){
					cells_[i].attachPathAdjustmentObject(this);
				}
			}
		}
	}
}
