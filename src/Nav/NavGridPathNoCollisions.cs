/*
 * Moves in straight lines from goal cell to goal cell, ignoring per-cell routes, move weights and
 * teleport links. goal_ caches the grid's goal cell for goalLayer_, and move, addGoal and
 * removeGoal refresh it whenever the index changes. getPathDots and getPathPoints give empty
 * results, while getTravelDistance sums straight legs through all remaining goals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Util;

namespace Nav {
  /// <summary>
  /// Use with NavGrid to get paths that do not account for collisions.
  /// </summary>
  public class NavGridPathNoCollisions : NavGridPath {
    
    private Vector2 pos_;
    private NavGridCell goal_;
    private NavGrid grid_;
    private float orientation_;
    private int goalLayer_;
    
    internal NavGridPathNoCollisions(Vector2 startPos, int startLayer, NavGrid grid) {
      pos_.x = startPos.x;
      pos_.y = startPos.y;
      goalLayer_ = startLayer;
      grid_ = grid;
      orientation_ = 0;
      goal_ = grid.getGoalCell(goalLayer_);
    }
    
    public override void setPosition(Vector2 pos) {
      pos_ = pos;
      
      //Update orientation.
      getOrientation();
    }
    
    public override Vector2 getPosition() {
      return pos_;
    }
    
    public override int getCurrentGoal() {
      return goalLayer_;
    }
    
    public override float getOrientation() {
      float xDist = goal_.pos_.x - pos_.x;
      float zDist = goal_.pos_.y - pos_.y;
      if (xDist != 0 || zDist != 0) {
        orientation_ =
          Mathf.Atan2(zDist, xDist) * Mathf.Rad2Deg;

        //Make sure not negative.
        if (orientation_ < 0) {
          orientation_ += 360;
        }
      }
      
      return orientation_;
    }
    
    /// <summary>
    /// Static scratch vector for move, shared by every instance.
    /// </summary>
    private static Vector2 Dir_;
    public override bool move(float distance, ref bool teleported) {
      // The number of goals is read from goal_.pathInfos_.Count, and reaching or passing it
      // reports arrival.
      if (goalLayer_ >= goal_.pathInfos_.Count) {
        return true;
      }

      float currDist = distance;
      // The remaining distance is spent goal by goal. Example: from (0,0) toward a goal at (3,4)
      // the leg is 5 long. A distance of 10 reaches the goal with 5 left for the next one; a
      // distance of 2 stops at (1.2,1.6) and returns false. The ref teleported flag is never
      // touched.
      while (currDist > 0) {
        Dir_.x = goal_.pos_.x - pos_.x;
        Dir_.y = goal_.pos_.y - pos_.y;
        
        if (Dir_.x == 0 && Dir_.y == 0) {
          //At goal.
          goalLayer_++;
          if (goalLayer_ >= goal_.pathInfos_.Count) {
            return true;
          }
          goal_ = grid_.getGoalCell(goalLayer_);
        } else {
          float distToGoal = Dir_.magnitude;
          Dir_.Normalize();
          if (currDist > distToGoal) {
            //Reached goal.
            pos_.x = goal_.pos_.x;
            pos_.y = goal_.pos_.y;
            
            goalLayer_++;
            if (goalLayer_ >= goal_.pathInfos_.Count) {
              return true;
            }
            goal_ = grid_.getGoalCell(goalLayer_);
            currDist -= distToGoal;
          } else {
            //Move pos forward and stop.
            pos_.x += Dir_.x * currDist;
            pos_.y += Dir_.y * currDist;
            return false;
          }
        }
      }
      
      return false;
    }
    
    public override void getPathDots(
        int numberOfDotsPerCell, out List<Vector2> positions,
        out List<Pair<Vector2, Vector2>> teleportLinks) {
      
      positions = new List<Vector2>();
      teleportLinks = new List<Pair<Vector2, Vector2>>();
    }
    
    public override List<NavPathPoint> getPathPoints() {
      return new List<NavPathPoint>();
    }
    
    public override float getTravelDistance() {
      float distance = 0;
      
      Vector2 lastPos = pos_;
      
      // Example: from (0,0) through goals at (3,4) and (3,10) the legs are 5 and 6, giving 11.
      for (int g = goalLayer_; g < goal_.pathInfos_.Count; g++) {
        NavGridCell goal = grid_.getGoalCell(g);
        distance += Math.Vector2Util.Dist(goal.pos_, lastPos);
        lastPos = goal.pos_;
      }
      
      return distance;
    }
    
    internal override void addGoal(int goalLayer) {
      //If added goal is lower level than current, set to added level.
      if (goalLayer_ > goalLayer) {
        goalLayer_ = goalLayer;
        goal_ = grid_.getGoalCell(goalLayer_);
      }
    }
    
    internal override void removeGoal(int goalLayer) {
      //If removed goal is same level of current, switch to next level.
      if (goalLayer_ == goalLayer) {
        if (grid_.layers_ == goalLayer_) {
          goalLayer_--;
        }
        // Stepping back from layer 0 leaves goalLayer_ at -1; goal_ is then left as it was instead
        // of being looked up with a negative index.
        if (goalLayer_ >= 0) {
          goal_ = grid_.getGoalCell(goalLayer_);
        }
      } else if (goalLayer_ > goalLayer) {
        //If removed goal is lower level than current, adjust to
        //account for index shift.
        goalLayer_--;
      }
    }
    
    public override void free() {
    }
  }
}
