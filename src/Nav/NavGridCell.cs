using Util;
using UnityEngine;
using Math;
using System.Collections.Generic;

namespace Nav {
	public class NavGridCell{
		//used pretty much exclusively by the navgrid and its cells

		//path nodes are basically spot values that exist in the grid cells and contain all of the information about
		//the current state of a cell's value in an A* search on the navmesh.
		//There is one path node associated with every cell for every goal on the grid.

		internal NavGridCell next_;//for the grid's traversal from top left to bottom right
		private NavGrid gridRef_;
		internal NavGridCell up_,down_, left_, right_;
		internal int row_, col_;
		internal Vector2 pos_, halfPos_;

		//this cell's walls
		internal int noWallObjsCount_;
		internal List<NavGridCellPathInfo> pathInfos_ = new List<NavGridCellPathInfo>();
		
		internal NavGridNoWallObject noWallObjs_ = new NavGridNoWallObject();//holds only references to no wall objects, algorithms can walk through the list
		internal bool isEdge_;

		//if something is in this cell, is there a teleport out of it?
		internal NavGridCell teleportLink_;
		internal bool isTeleportLinkStart_;

		//weights and other information about this cell that the search algorithm uses
		internal NavGridCellPathInfo currPathInfo_;//used while expanding this node
		internal bool expanded_, examined_, dependant_;
		
		//since these are frequently used in calculations, i save information from below and only update when necessary
		internal float weight_ = DEFAULT_WEIGHT;//current weight after wall removal
		internal float weightModifier_ = DEFAULT_WEIGHT_MODIFIER;//cost multiplier after wall removal
		internal float moveWeight_ = DEFAULT_WEIGHT;//vertical and horizontal weight
		private readonly float DIAG_MULTIPLYER = MathUtil.SQRT1_2;//diagonal weight is moveWeight_ multiplied by this value
		internal float diagWeight_ = DEFAULT_WEIGHT;
		internal float adjustedMoveWeight_ = DEFAULT_WEIGHT;//vertical and horizontal weight after adjustments for the goal
		internal float adjustedDiagWeight_ = DEFAULT_WEIGHT;//diagonal weight after adjustments for the goal

		//things attached to this gridcell that do stuff
		private List<NavGridCellObject> attachedObjRefs_ = new List<NavGridCellObject>();
		internal List<NavGridCellPathAdjustment> attachedPathAdjustmentRefs_ = new List<NavGridCellPathAdjustment>();

		private const float COL_DELTA = .0000001f;//to guarantee two different routes do not yield exactly the same weight
		private const float ROW_DELTA = .000000000001f;
		private const float DEFAULT_WEIGHT = 1f;
		private const float DEFAULT_WEIGHT_MODIFIER = 1f;

		public NavGridCell(){}
		
		public NavGridCell(NavGrid grid, Vector2 pos, int col, int row){
			gridRef_ = grid;
			col_ = col;
			row_ = row;
			pos_ = pos;
			halfPos_ = pos * .5f;

			for(int i=0;i<grid.layers_;++i){
				NavGridCellPathInfo node = new NavGridCellPathInfo();
				pathInfos_.Add(node);
			}

			isEdge_ = false;
			expanded_ = examined_ = dependant_ = isTeleportLinkStart_ = false;
			
			weight_ = DEFAULT_WEIGHT - row * ROW_DELTA - col * COL_DELTA;
			diagWeight_ = weight_ * DIAG_MULTIPLYER;

			weightModifier_ = DEFAULT_WEIGHT_MODIFIER;
			moveWeight_ = weight_;
		}

		public bool isObstacle(){
			return NavGridCellObject.OBSTACLE_WEIGHT <= moveWeight_;
		}
		public bool canWall(){
			return ReferenceEquals(noWallObjs_.next_,noWallObjs_);
		}

		public Vector2 getPosition(){
			return pos_;
		}
		public NavGridCell getUp(){
			return up_;
		}
		public NavGridCell getLeft(){
			return left_;
		}
		public NavGridCell getRight(){
			return right_;
		}
		public NavGridCell getDown(){
			return down_;
		}
		
		public int getRow(){
			return row_;
		}
		public int getColumn(){
			return col_;
		}
		
		public NavGridCell getTeleportLink(){
			return teleportLink_;
		}
		public NavGridCellPathInfo getPathInfo(int layer){
			return pathInfos_[layer];
		}

		public Collision.CollisionPoly getCollisionShape(){
			return new Collision.CollisionPoly(pos_, gridRef_.cellExtents_);
		}
		
		//called by cell objects when they occupy the cell
		internal void attachCellObject(NavGridCellObject obj){
			attachedObjRefs_.Add(obj);
			if(weight_ == NavGridCellObject.OBSTACLE_WEIGHT || obj.moveWeight_ == NavGridCellObject.OBSTACLE_WEIGHT){
				//if previously or now an obstacle, set the weight to obstacle. not worth the cost to do more calculations for these
				weight_ = NavGridCellObject.OBSTACLE_WEIGHT;
				weightModifier_ = NavGridCellObject.OBSTACLE_WEIGHT_MODIFIER;
			} else {
				weight_ += obj.moveWeight_;
				weightModifier_ *= obj.moveWeightModifier_;
			}
			
			moveWeight_ = weightModifier_ * weight_;
			diagWeight_ = DIAG_MULTIPLYER * moveWeight_;
			gridRef_.dirty();
		}
		
		//omg. called by objects occupying the cell when they have an updated weight, don't want to let obstacles in
		internal void updateCellWeight(){
			weight_ = DEFAULT_WEIGHT - row_ * ROW_DELTA - col_ * COL_DELTA;
			weightModifier_ = DEFAULT_WEIGHT_MODIFIER;
			//calculate the current weight and weight multiplier for this cell
			for(int i=0,size=attachedObjRefs_.Count;i<size;++i){
				NavGridCellObject currObj = attachedObjRefs_[i];
				if(currObj.moveWeight_ == NavGridCellObject.OBSTACLE_WEIGHT){
					//if an object has set its weight to be an obstacle, stop calculations
					weight_ = NavGridCellObject.OBSTACLE_WEIGHT;
					weightModifier_ = NavGridCellObject.OBSTACLE_WEIGHT_MODIFIER;
					break;
				}
				weight_ += currObj.moveWeight_;
				weightModifier_ *= currObj.moveWeightModifier_;
			}
			
			//set the path node weight to the new weight
			moveWeight_ = weightModifier_ * weight_;
			diagWeight_ = DIAG_MULTIPLYER * moveWeight_;
			gridRef_.dirty();
		}
		
		//called by cell objects when they leave the cell
		internal void removeCellObject(NavGridCellObject obj){
			int ind = attachedObjRefs_.IndexOf(obj);
			if(0 <= ind){
				//is contained
				ListUtil.RemoveAtWithLastSwap(attachedObjRefs_, ind);
				if(obj.moveWeight_ == NavGridCellObject.OBSTACLE_WEIGHT){
					//had an obstacle weight, don't save calculates, recalc all with formulas
					updateCellWeight();
				} else if(weight_ != NavGridCellObject.OBSTACLE_WEIGHT){
					//was not an obstacle before and wont be now
					weight_ -= obj.moveWeight_;
					weightModifier_ /= obj.moveWeightModifier_;//has a different cost to move through, so calculate the new cost
					moveWeight_ = weightModifier_ * weight_;
					diagWeight_ = DIAG_MULTIPLYER * moveWeight_;
					gridRef_.dirty();
				}//in an else case here, nothig changes since the cell was already an obstacle and the handling is the same
			}
		}
		
		//called by goals when they add a pathcost adjustment
		internal void attachPathAdjustmentObject(NavGridCellPathAdjustment obj){
			attachedPathAdjustmentRefs_.Add(obj);
			gridRef_.dirty();
		}

		//called during path calculation to redo the weights with adjustment statements
		internal void adjustPathCellWeight(int layer){
			int size = attachedPathAdjustmentRefs_.Count;
			if(0==size){
				adjustedMoveWeight_ = moveWeight_;
				adjustedDiagWeight_ = diagWeight_;
				return;
			}

			float weight = weight_;
			float moveCost = weightModifier_;
			for(int i=0;i<size;++i){
				NavGridCellPathAdjustment adj = attachedPathAdjustmentRefs_[i];
				int numLayers = adj.layers_.Count;
				bool containsLayer = false;
				//see if the desired layer is in this adjustment
				for(int l=0;l<numLayers;++l){
					if(adj.layers_[l].layer_ == layer){
						containsLayer = true;
						break;
					}
				}
				if(adj.inclusive_ == containsLayer){
					//if this was an inclusive adjustment with the layer, or an exclusive adjustment without the layer, adjust the cost
					weight += adj.moveWeight_;
					moveCost *= adj.moveWeightModifier_;
				}
				//do nothing in other cases
			}
			
			adjustedMoveWeight_ = moveCost * weight;
			adjustedDiagWeight_ = DIAG_MULTIPLYER * adjustedMoveWeight_;
		}

		//detached by goals when they remove an adjustment
		internal void removePathAdjustmentObject(NavGridCellPathAdjustment obj){
			attachedPathAdjustmentRefs_.Remove(obj);
			gridRef_.dirty();
		}
	}
}
