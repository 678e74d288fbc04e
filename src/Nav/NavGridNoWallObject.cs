using UnityEngine;
using Util;

namespace Nav {
	public class NavGridNoWallObject : IFreeable {
		//data points
		internal NavGridNoWallObject prev_, next_;
		protected Vector2 pos_;

		//data to access
		protected NavGrid grid_;
		protected NavGridCell cell_;

		void removeFromList(){
			prev_.next_ = next_;
			next_.prev_ = prev_;
			prev_=this;
			next_=this;
		}
		void addAfter(NavGridNoWallObject o){
			o.next_=next_;
			o.prev_=this;
			next_.prev_=o;
			next_=o;
		}
		void addBefore(NavGridNoWallObject o){
			o.next_=this;
			o.prev_=prev_;
			prev_.next_=o;
			prev_=o;
		}

		internal NavGridNoWallObject(){
			//sentinal node
			next_=this;
			prev_=this;
		}
		
		internal NavGridNoWallObject(Vector2 pos, NavGrid grid) : this(){
			pos_ = pos;
			grid_ = grid;
			cell_ = grid.getCell(pos);
			
			//insert into cell's list under sentinel node
			cell_.noWallObjs_.addBefore(this);
			cell_.noWallObjsCount_++;
		}

		public void setPosition(Vector2 pos){
			NavGridCell newCell  = grid_.getCell(pos);
			if(!ReferenceEquals(newCell,cell_)){
				//is in new position, so remove from the other, readd to this one
				removeFromList();
				cell_.noWallObjsCount_--;
				cell_=newCell;
				cell_.noWallObjs_.addBefore(this);
				cell_.noWallObjsCount_++;
			}
			pos_=pos;
		}
		public Vector2 getPosition(){
			return pos_;
		}
		public void free(){
			removeFromList();
			cell_.noWallObjsCount_--;
		}
	}
}
