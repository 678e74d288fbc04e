using System.Collections.Generic;
using UnityEngine;
using Collision;
using Math;
using Util;

namespace Nav{
	//very useful implementation using a linked list i think.
	public abstract class NavGridPath : IFreeable {
		//The path calculation deals with passing through every gridcell to reach the outer edges, is teleport, etc dealing with g(distance from cell) and h(estimate to goal)

		//Since these aren't 2d points, intersections are inextricably linked with the creation, or splits, of paths on the map


		internal NavGridPath prev_, next_;//linked list point

		public abstract void setPosition(Vector2 pos);
		public abstract Vector2 getPosition();
		public abstract int getCurrentGoal();
		public abstract float getOrientation();//ORIENTATION IN DEGREES!!
		
		//return the direction you face and whether teleported as moving along the path, moving it possibly along multiple goals if d = distance from goal[i+1] - positon - distance(grid path cell.center, goal)
		public abstract bool move(float distance, ref bool teleported);

		//this is utilized by the grid for when the path refactors itself due to goal add/removal
		//these should really be the only functions visible to the outside world
		internal abstract void removeGoal(int goalLayer);
		internal abstract void addGoal(int goalLayer);

		//these just return the positions at which a path has sharp changes in disection. used for drawing the computed path 'tail'
		public abstract void getPathDots(int numberOfDotsPerCell, out List<Vector2> positions, out List<Pair<Vector2, Vector2>> teleportLinks);

		//this returns every cell the navpath is based on
		public abstract List<NavPathPoint> getPathPoints();
		
		//returns the distance this path has traveled/or will travel.
		public abstract float getTravelDistance();

		public abstract void free();//the path is usually refactored by the grid twice a second, this is to release the reference


		internal void removeFromList()
		{
			prev_.next_=next_;
			next_.prev_=prev_;
			prev_=this;
			next_=this;
		}
		internal void addAfter(NavGridPath o)
		{
			o.next_=next_;
			o.prev_=this;
			next_.prev_=o;
			next_=o;
		}
		internal void addBefore(NavGridPath o)
		{
			o.next_=this;
			o.prev_=prev_;
			prev_.next_=o;
			prev_=o;
		}
		
		public NavGridPath()
		{
			next_=this;
			prev_=this;
		}
		~NavGridPath()
		{
			removeFromList();
		}
	}
}
