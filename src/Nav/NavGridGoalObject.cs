using UnityEngine;
using Util;
using Math;

namespace Nav {
	//Server api class for goals. There are a few important subclasses, but can be implemented further if more functionality is necessary
	//Adding functionality would either be implemented as a subgoalobject, or the bool preceable_ could be changed to an enum of typabls
	//I encourage keeping the precedable_/preservative enums/classes/functionality because it opens innumerable doors when it comes to pathing
	public class NavGridGoalObject : IMoveable, IFreeable {
		internal Vector2 pos_;
		internal bool precedable_;
		private NavGrid grid_;
		internal NavGridCell cell_;
		internal int layer_;

		internal NavGridGoalObject(Vector2 pos, bool precedable, NavGrid gridRef){
			pos_ = pos;
			precedable_ = precedable;
			grid_ = gridRef;

			grid_.clampingDims_.clampPos(ref pos_);
			cell_ = grid_.getCell(pos_);
			pos_ = cell_.getPosition();//cleanse the cell position in case it wasnt the one i produced
		}
		
		//IMoveable
		public void move(Vector2 dist){
			pos_ += dist;
			grid_.clampingDims_.clampPos(ref pos_);
			cell_ = grid_.getCell(pos_);
			pos_ = cell_.getPosition();//cleanse the cell position in case it wasnt the one i produced
			grid_.dirty ();
		}
		
		public void moveTo(Vector2 pos){
			pos_ = pos;
			grid_.clampingDims_.clampPos(ref pos_);
			cell_ = grid_.getCell(pos_);
			pos_ = cell_.getPosition();//cleanse the cell position in case it wasnt the one i produced
			grid_.dirty ();
		}
		
		//IFreeable
		public void free(){
			grid_.removeGoalObject(this);
		}
		
		public int getGoalLayer(){
			return layer_;
		}
		
		public Vector2 getPosition(){
			return pos_;
		}
	}
}
