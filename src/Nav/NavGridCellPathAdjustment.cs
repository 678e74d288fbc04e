using System.Collections.Generic;
using UnityEngine;
using Collision;
using Math;
using Util;

namespace Nav {
	//Class that is used by a goal to adjust the path cost for a layer
	//Defaults to: x path cost for cells in the area
	//Add custom shapes for y path cost for cells in the area
	public abstract class NavGridCellPathAdjustment : IMoveable, IFreeable {
		protected Vector2 pos_;
		protected NavGrid grid_;
		protected List<NavGridCell> cells_ = new List<NavGridCell>();
		protected bool enabled_;

		internal float moveWeight_, moveWeightModifier_;
		internal bool inclusive_;
		internal List<NavGridGoalObject> layers_;

		internal NavGridCellPathAdjustment(NavGrid grid, Vector2 pos, float weight, float weightModifier, bool inclusive, params NavGridGoalObject[] layers){
			grid_ = grid;
			enabled_ = true;

			moveWeight_ = weight;
			moveWeightModifier_ = weightModifier;
			
			pos_ = pos;
			inclusive_ = inclusive;
			layers_ = new List<NavGridGoalObject>(layers);
		}

		//Ensure that the object is being used with the grid
		public void enable(){
			if(!enabled_){
				enabled_ = true;
				updateAdjustment();
			}
		}
		public void disable(){
			if(enabled_){
				enabled_ = false;
				updateAdjustment();
			}
		}
		public bool isEnabled(){
			return enabled_;
		}


		//PathCostAdjustments only use the following methods:
		//must updateAdjustment(); after calling any of the following
		public List<NavGridCell> getCells(){
			return new List<NavGridCell>(cells_);
		}

		protected void setMoveWeight(float weight){
			moveWeight_ = weight;
		}
		protected void setMoveWeightModifier(float weightModifier){
			moveWeightModifier_ = weightModifier;
		}
		
		public void move(Vector2 dist){
			pos_ += dist;
			updateAdjustment();
		}
		public void moveTo(Vector2 pos){
			pos_ = pos;
			updateAdjustment();
		}
		public Vector2 getPosition(){
			return pos_;
		}
		public Vector2 getAvgPosition(){
			int size = cells_.Count;
			if(0<size){
				Vector2 avg = new Vector2(0, 0);
				for(int i=0; i<size; ++i){
					avg += cells_[i].getPosition();
				}
				avg /= size;
				return avg;
			}
			return pos_;
		}

		public List<CollisionShape> getCollisionShapes(){
			List<CollisionShape> shapes = new List<CollisionShape>();
			for(int i=0,size=cells_.Count; i<size; ++i){
				CollisionShape shape = cells_[i].getCollisionShape();
				//place that shape at the poisition where i thought the cell would be
				shapes.Add(shape);
			}
			return shapes;
		}
		
		//required so i dont have death references lying around clogging memory
		public virtual void free(){
			for(int i=0,size=cells_.Count;i<size;++i){
				//call all the cells to remove me
				cells_[i].removePathAdjustmentObject(this);
			}
			cells_.Clear();
		}

		protected abstract void updateAdjustment();//an implementing class shouldupdateShape itself into cells

	}
}
