using System.Collections.Generic;
using UnityEngine;
using Collision;
using Math;
using Util;

namespace Nav {
	public abstract class NavGridCellObject : IMoveable, IFreeable {
		//set all cells that it covers to an obstacle state, set to land state when it updates
		//each shape has a set of points in coordinates such that they form its shape
		public const float DEFAULT_WEIGHT = 0f, DEFAULT_WEIGHT_MODIFIER = 1f, OBSTACLE_WEIGHT = 1000f, OBSTACLE_WEIGHT_MODIFIER = 1000f;

		protected Vector2 pos_;
		protected NavGrid grid_;
		protected List<NavGridCell> cells_ = new List<NavGridCell>();
		protected bool enabled_;

		internal float moveWeight_, moveWeightModifier_;

		internal NavGridCellObject(){ }//hide this constructor
		
		//Ensure that the object is being used with the gid
		public void enable(){
			if(!enabled_){
				enabled_ = true;
				updateShape();
			}
		}
		public void disable(){
			if(enabled_){
				enabled_ = false;
				updateShape();
			}
		}
		public bool isEnabled(){
			return enabled_;
		}


		//Obstacles can be walked through, costing 1000x the normal amount
		//These objects can use the following methods:
		//must updateShape(); after calling any of the following
		public List<NavGridCell> getCells(){
			return new List<NavGridCell>(cells_);
		}

		//change the amount this object costs to be walked around
		protected void setMoveWeight(float weight){
			moveWeight_ = weight;
			
			//update all the cells that are affected by this deploayble
			for(int i=0,size=cells_.Count;i<size;++i){
				cells_[i].updateCellWeight();
			}
		}
		protected void setMoveWeightModifier(float weightModifier){
			moveWeightModifier_ = weightModifier;
			
			//update all the cells that are affected by this deploayble
			for(int i=0,size=cells_.Count;i<size;++i){
				cells_[i].updateCellWeight();
			}	
		}


		//im a deployable, i dunno what shape i am.
		//wether im an obstacle or not, you should plan on using the following methods:
		//these methods will automatically call updateShape();
		public void move(Vector2 dist){
			pos_ += dist;
			updateShape();
		}
		public void moveTo(Vector2 pos){
			pos_ = pos;
			updateShape();
		}
		public Vector2 getPosition(){
			return pos_;
		}
		public Vector2 getAvgPosition(){
			int size = cells_.Count;
			if(0<size){
				Vector2 avg = new Vector2();
				for(int i=0;i<size;++i){
					avg+=cells_[i].getPosition();
				}
				avg/=size;
				return avg;
			}
			return pos_;
		}

		//anyone can use this
		public List<CollisionShape> getCollisionShapes(){
			List<CollisionShape> shapes = new List<CollisionShape>();
			for(int i=0,size=cells_.Count;i<size;++i){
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
				cells_[i].removeCellObject(this);
			}
			cells_.Clear();
		}

		protected abstract void updateShape();//an implementing class should update its shape into cells
		
	}
}
