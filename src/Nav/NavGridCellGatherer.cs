using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text.RegularExpressions;

namespace Nav {
	public class NavGridCellGatherer{
		internal int xDiff_=0;
		internal int yDiff_=0;

		public NavGridCellGatherer () : this("") {}

		private List<CellDirection> dirs_ = new List<CellDirection>();

		//description is a comma separated list of directions
		//ie: "L,U,UL"
		public NavGridCellGatherer (string description) {
			if (description != "") {
				string[] dirs = Regex.Split(description, ",");
				for(int i=0,size=dirs.Length;i<size;++i){
					CellDirection dir = CellDirection.GetCellDirection(dirs[i]);
					xDiff_ += dir.xDiff_;
					yDiff_ += dir.yDiff_;
					dirs_.Add(dir);
				}
			}
		}

		//this function takes a rotation angle and returns a clone of this with a direction to grab rotated
		internal NavGridCellGatherer getRotation(NavGridRotationAngle rotationAngle){
			NavGridCellGatherer newGatherer = new NavGridCellGatherer();
			for(int i=0,size=dirs_.Count; i<size; ++i){
				CellDirection CD = dirs_[i];
				CellDirection rot = rotationAngle.rotations_[CD.val_];
				newGatherer.xDiff_+=rot.xDiff_;
				newGatherer.yDiff_+=rot.yDiff_;
				newGatherer.dirs_.Add(rot);
			}
			return newGatherer;
		}
	}
}
