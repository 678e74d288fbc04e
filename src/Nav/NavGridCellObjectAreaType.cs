using System.Collections.Generic;
using UnityEngine;
using Collision;
using Util;
using System;
using System.Text.RegularExpressions;

namespace Nav {
	public sealed class NavGridCellObjectAreaType : CustomEnum<NavGridCellObjectAreaType> {
		//These are used lots of times, namely in pretty much every scripts, so keeping
		//this organized is very helpful.
		//
		//Shapes are described by a semicolon separated list of cells.
		//Each cell is a comma separated list of directions taken from the middle cell:
		//  M = Middle, L = Left, R = Right, U = Up, D = Down, combined for diagonals (ie: DR)
		//  ie: "U,U" is the cell two rows above the middle

		//EG: 2x2 in descriptor form: M;R;D;DR
		public static readonly NavGridCellObjectAreaType ZERO      =new NavGridCellObjectAreaType("0x0",1, null,"");
		public static readonly NavGridCellObjectAreaType ONE_BY_ONE=new NavGridCellObjectAreaType("1x1",1, null,"M");
		public static readonly NavGridCellObjectAreaType TWO_BY_TWO=new NavGridCellObjectAreaType("2x2",4, NavGridRotationAngle.R_90,"M;R;D;DR");
		public static readonly NavGridCellObjectAreaType THREE_BY_THREE=new NavGridCellObjectAreaType("3x3",1, null,"M;L;R;U;D;DR;DL;UR;UL");
		public static readonly NavGridCellObjectAreaType RANGE_TWO=new NavGridCellObjectAreaType("rng2",1,null,"M;L;R;U;D;DR;DL;UR;UL;U,U;D,D;L,L;R,R");
		public static readonly NavGridCellObjectAreaType DIAGS_TWO=new NavGridCellObjectAreaType("diag2", 1, null, "DR;DL;UR;UL");

		private NavGridCellObjectAreaType rotatedShape_;
		private const string SEP = ";";
		internal int cellCount_;

		internal float angle_; 
		internal List<NavGridCellGatherer> cellGatherers_ = new List<NavGridCellGatherer>();//cells need to be initialized, so wait until a map is given to create shape.
		
		private NavGridCellObjectAreaType():base(null){
		}

		//description is a semicolon separated list of cell descriptions
		public NavGridCellObjectAreaType (string name, int rotations, NavGridRotationAngle rotationAngle, string shapeDesc) : base(name) {
			//makesure the constructor was called for this enum type
			if(null!=name){
				//create the shape
				angle_ = 0;
				
				string[] rows = Regex.Split(shapeDesc, SEP);
				for(int data=0;data<rows.Length;++data){
					string desc = rows[data];
					if(desc != ""){
						NavGridCellGatherer cellGatherer = new NavGridCellGatherer(desc);
						cellGatherers_.Add(cellGatherer);
					}
				}
				
				cellCount_ = cellGatherers_.Count;
				//create the rotations
				NavGridCellObjectAreaType currentShape = this;
				for(;rotations>1;--rotations){//making the rotations for this shape
					//set the rotated shape
					currentShape.rotatedShape_ = new NavGridCellObjectAreaType();
					
					currentShape.rotatedShape_.angle_ = currentShape.angle_ + rotationAngle.angle_;
					currentShape.rotatedShape_.angle_ %= 360;
					//carry over the counters
					currentShape.rotatedShape_.cellCount_ = cellCount_;
					
					//rotate the cellGatherers
					for(int data=0;data < cellCount_;++data){//iterate through the piece's cells
						NavGridCellGatherer newCellGatherer = currentShape.cellGatherers_[data].getRotation(rotationAngle);
						currentShape.rotatedShape_.cellGatherers_.Add(newCellGatherer);
					}
					//move on to the rotatred shape we just created
					currentShape = currentShape.rotatedShape_;
				}

				//last "rotation" points to the start to ensure cyclic property
				currentShape.rotatedShape_ = this;
			}
		}

		public float getAngle(){
			return angle_;
		}
		
		public NavGridCellObjectAreaType getRotatedShape(){
			return rotatedShape_;
		}
		public List<NavGridCellObjectAreaType> getAllRotations(){
			List<NavGridCellObjectAreaType> rotations = new List<NavGridCellObjectAreaType>();
			//add the starting rotation, which is guaranteed to exist since everything is cyclic
			rotations.Add(this);
			
			//continue adding the rotations until you reach the first entry in the list again
			for(NavGridCellObjectAreaType curr=rotatedShape_;!ReferenceEquals(curr,this);curr=curr.rotatedShape_){
				rotations.Add(curr);
			}

			return rotations;
		}
		public int getCellCount(){
			return cellCount_;
		}
	}
}
