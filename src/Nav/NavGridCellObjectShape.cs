using UnityEngine;
using Collision;

namespace Nav {
	//class used to block areas of the navgrid described by a collision shape
	public class NavGridCellObjectShape : NavGridCellObject {
		private CollisionShape shape_;
		
		//constructor for static obstacle objects
		public static NavGridCellObjectShape CreateObstacle (NavGrid grid, CollisionShape shape){
			return new NavGridCellObjectShape(grid, shape, OBSTACLE_WEIGHT, OBSTACLE_WEIGHT_MODIFIER);
		}

		public NavGridCellObjectShape(NavGrid grid, CollisionShape shape) : this(grid, shape, 0, 1){}

		public NavGridCellObjectShape(NavGrid grid, CollisionShape shape, float weight, float weightModifier){
			grid_ = grid;
			enabled_ = true;
			
			moveWeight_ = weight;
			moveWeightModifier_ = weightModifier;

			pos_ = shape.getPosition();
			shape_ = shape.Clone() as CollisionShape;
			updateShape();
		}
		
		//constructor from NavGridCellObject makes sure im initialized properly
		public void setShape(CollisionShape shape){
			shape_ = shape.Clone() as CollisionShape;
			pos_ = shape_.getPosition();
			updateShape();
		}
		public CollisionShape getShape(){
			return shape_.Clone() as CollisionShape;
		}
		
		protected override void updateShape(){
			if (grid_ == null) { return;}
			
			//refresh the shape
			shape_.moveTo(pos_);//in case partially outside of the map, u know
			if(0<cells_.Count){
				for(int i2=0,size2=cells_.Count;i2<size2;++i2){
					cells_[i2].removeCellObject(this);
				}
			}
			cells_ = grid_.getCellsInShape(shape_);
			if(enabled_){
				//only render the obstacle if enabled. otherwise, refresh the shape but don't fill it in
				for(int i2=0,size2=cells_.Count;i2<size2;++i2){
					cells_[i2].attachCellObject(this);
				}
			}
		}
	}
}
