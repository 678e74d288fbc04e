/*
 * Moves an agent through a NavGrid along the per-cell routes in each cell's pathInfos_, scaling
 * movement by cell move weights and taking teleport links. The state is the position pos_, the
 * cell currCell_ that holds it, the goal index goalLayer_ into pathInfos_, and teleported_, which
 * records whether currCell_'s link has already been taken. setPosition, getOrientation and move
 * pick the next aim point the same way. If currCell_ has an untaken link, the aim point is
 * currCell_.pos_. Otherwise it is the sum of halfPos_ of currCell_ and of its next cell toGoal_.
 * getPathDots and getPathPoints walk copies of this state to describe the remaining route without
 * changing it. move and both route methods rebuild the grid's paths first when it is dirty, and an
 * optional NavGridNoWallObject is kept at pos_.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Util;

namespace Nav {
  /// <summary>
  /// Use with NavGrid to get paths that take collisions into account.
  /// </summary>
  public class NavGridPathCollisions : NavGridPath {
    
    private Vector2 pos_;
    private NavGrid grid_;
    /// <summary>
    /// Fraction of each requested move distance that move covers at least, even when cell weights
    /// would allow less.
    /// </summary>
    private float minRatio_;
    private NavGridCell currCell_;
    private float orientation_;
    private int goalLayer_;
    private NavGridNoWallObject noWallObj_;
    /// <summary>
    /// True once currCell_'s teleport link has been used; a cell change through setPosition or move
    /// clears it, so the link is taken at most once per stay in a cell.
    /// </summary>
    private bool teleported_;
    
    /// <summary>
    /// For ObjPool.
    /// </summary>
    internal NavGridPathCollisions() {
    }
    
    /// <summary>
    /// currCell_ is set before setPosition so that setPosition compares against the start cell.
    /// noWallObj_ is created afterwards from the already clamped pos_. This means the first
    /// setPosition call skips it.
    /// </summary>
    internal NavGridPathCollisions(Vector2 startPos, int startLayer, NavGrid grid, bool allowWalling, float minimumMoveRatio) {
      minRatio_ = minimumMoveRatio;
      grid_ = grid;
      currCell_ = grid.getCell(startPos);
      orientation_ = 0.0f;
      goalLayer_ = startLayer;
      teleported_ = false;
      
      setPosition(startPos);
      
      if (!allowWalling) {
        noWallObj_ = new NavGridNoWallObject(pos_, grid);
      }
    }
    
    public override void setPosition(Vector2 pos) {
      pos_.x = pos.x;
      pos_.y = pos.y;
      
      // A position outside the grid gives no cell, so it is clamped into the grid's dims and
      // looked up again.
      NavGridCell currCell = grid_.getCell(pos_);
      if (currCell == null) {
        grid_.dims_.clampPosInside(ref pos_);
        currCell = grid_.getCell(pos_);
      }
      
      if (noWallObj_ != null) {
        noWallObj_.setPosition(pos_);
      }
      
      // teleported_ is kept when the cell does not change, so repositioning inside a cell whose
      // link was used does not make the link usable again.
      if (currCell_ != currCell) {
        teleported_ = false;
      }
      currCell_ = currCell;
      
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
      // Once every goal is passed, no route is left and the last stored orientation is returned.
      if (goalLayer_ < currCell_.pathInfos_.Count) {
        float xDist,
              zDist;
        NavGridCellPathInfo goalInfo = currCell_.pathInfos_[goalLayer_];
        if (currCell_.teleportLink_ != null && !teleported_) {
          xDist = currCell_.pos_.x - pos_.x;
          zDist = currCell_.pos_.y - pos_.y;
        } else {
          xDist = goalInfo.toGoal_.halfPos_.x + currCell_.halfPos_.x - pos_.x;
          zDist = goalInfo.toGoal_.halfPos_.y + currCell_.halfPos_.y - pos_.y;
        }
        
        // A zero offset keeps the previous orientation. Otherwise atan2 is wrapped into 0 to 360
        // degrees; for example dx 0 and dz -1 give -90, which is stored as 270.
        if (xDist != 0 || zDist != 0) {
          orientation_ =
            Mathf.Atan2(zDist, xDist) * Mathf.Rad2Deg;

          //Make sure not negative.
          if (orientation_ < 0) {
            orientation_ += 360;
          }
        }
      }
      return orientation_;
    }
    
    public override bool move(float distance, ref bool teleported) {
      // Already past the last goal: reports arrival without moving.
      if (goalLayer_ >= currCell_.pathInfos_.Count) {
        return true;
      }
      
      if (grid_.dirty_) {
        grid_.updatePaths();
      }
      
      bool newPosAtGoal = false;
      
      // currDist is the remaining budget in weighted units, so each cell's moveWeight_ is charged
      // against it. minDist is the actual distance still owed to meet minRatio_.
      float currDist = distance;
      float minDist = distance * minRatio_;
      
      while (true) {
        NavGridCellPathInfo goalInfo = currCell_.pathInfos_[goalLayer_];
        Vector2 dir;
        // The aim point is chosen the same way as in getOrientation, and goalInfo is re-read each
        // pass so that goal or cell changes take effect.
        if (currCell_.teleportLink_ != null && !teleported_) {
          dir = currCell_.pos_ - pos_;
        } else {
          dir = goalInfo.toGoal_.halfPos_ + currCell_.halfPos_ - pos_;
        }
        
        // With a zero offset the agent is at the aim point. It either passes a goal and retries
        // with the next layer, or takes the link or steps to toGoal_ without moving.
        if (dir.x == 0 && dir.y == 0) {
          if (goalInfo.toGoal_ == currCell_) {
            //Reached goal.
            goalLayer_++;
            if (goalLayer_ >= currCell_.pathInfos_.Count) {
              newPosAtGoal = true;
              break;
            }
          } else {
            //Reached other cell.
            if (currCell_.teleportLink_ != null && !teleported_) {
              currCell_ = currCell_.teleportLink_;
              pos_.x = currCell_.pos_.x;
              pos_.y = currCell_.pos_.y;
              teleported_ = true;
              // The ref flag is only ever set to true in move and never cleared, so the caller
              // must reset it before each call.
              teleported = true;
            } else {
              currCell_ = goalInfo.toGoal_;
              teleported_ = false;
            }
          }
        } else {
          float distToGoal = dir.magnitude;
          dir.Normalize();
          // Crossing the segment costs its length times the cell's weight. Example: weight 2,
          // distance 3 and a 1 unit segment cost 2, leaving 1. If the next 1 unit segment also has
          // weight 2 it costs 2. The remaining budget of 1 then buys only 1 / 2 = 0.5 units.
          float dist = distToGoal * currCell_.moveWeight_;
          // The budget covers the whole segment, so the agent snaps to its end, then takes the
          // link or moves into toGoal_ and goes on.
          if (currDist > dist) {
            //Remove self from current cell.
            if (goalInfo.toGoal_ == currCell_) {
              //Pass by goal.
              goalLayer_++;
              
              // The final goal was passed this step: the agent stops exactly on its aim point.
              if (goalLayer_ >= currCell_.pathInfos_.Count) {
                //Already reached goal.
                pos_.x = goalInfo.toGoal_.halfPos_.x + currCell_.halfPos_.x;
                pos_.y = goalInfo.toGoal_.halfPos_.y + currCell_.halfPos_.y;
                newPosAtGoal = true;
                break;
              }
            }
            
            // The offset was toward currCell_.pos_, so arriving there jumps to the linked cell's
            // pos_.
            if (currCell_.teleportLink_ != null && !teleported_) {
              currCell_ = currCell_.teleportLink_;
              pos_.x = currCell_.pos_.x;
              pos_.y = currCell_.pos_.y;
              teleported_ = true;
            } else {
              pos_.x = goalInfo.toGoal_.halfPos_.x + currCell_.halfPos_.x;
              pos_.y = goalInfo.toGoal_.halfPos_.y + currCell_.halfPos_.y;
              currCell_ = goalInfo.toGoal_;
              teleported_ = false;
            }
            
            currDist -= dist;
            minDist -= dist;
          } else {
            //Move pos forward and stop.
            
            float finalDist = currDist / currCell_.moveWeight_;
            // Partial step: the budget converted back to real distance is raised to minDist when
            // smaller. If that reaches past the segment end, the segment is crossed as above and
            // the loop continues.
            if (finalDist < minDist) {
              //Only met minimum.
              finalDist = minDist;
              if (finalDist > distToGoal) {
                //Remove self from current cell.
                if (goalInfo.toGoal_ == currCell_) {
                  //Pass by goal.
                  goalLayer_++;
                  
                  if (goalLayer_ >= currCell_.pathInfos_.Count) {
                    //Already reached goal.
                    pos_.x = goalInfo.toGoal_.halfPos_.x + currCell_.halfPos_.x;
                    pos_.y = goalInfo.toGoal_.halfPos_.y + currCell_.halfPos_.y;
                    newPosAtGoal = true;
                    break;
                  }
                }
                
                if (currCell_.teleportLink_ != null && !teleported_) {
                  currCell_ = currCell_.teleportLink_;
                  pos_.x = currCell_.pos_.x;
                  pos_.y = currCell_.pos_.y;
                  teleported_ = true;
                } else {
                  pos_.x = goalInfo.toGoal_.halfPos_.x + currCell_.halfPos_.x;
                  pos_.y = goalInfo.toGoal_.halfPos_.y + currCell_.halfPos_.y;
                  currCell_ = goalInfo.toGoal_;
                  teleported_ = false;
                }
                
                currDist -= dist;
                minDist -= distToGoal;
                
                teleported = teleported || teleported_;
                continue;
              }
            }
            
            // dir is normalized here, so the agent moves exactly finalDist toward the aim point
            // and move reports it is not at the goal.
            pos_ += dir * finalDist;
            
            newPosAtGoal = false;
            break;
          }
          
          teleported = teleported || teleported_;
        }
      }
      
      // The no-wall object is moved once per call, at the final position, not at each intermediate
      // snap.
      if (noWallObj_ != null) {
        noWallObj_.setPosition(pos_);
      }
      
      return newPosAtGoal;
    }
    
    public override void getPathDots(
        int numberOfDotsPerCell, out List<Vector2> positions,
        out List<Pair<Vector2, Vector2>> teleportLinks) {
      
      positions = new List<Vector2>();
      teleportLinks = new List<Pair<Vector2, Vector2>>();
      
      //Add current position to first position.
      positions.Add(pos_);
      
      if (goalLayer_ >= currCell_.pathInfos_.Count) {
        return;
      }
      
      if (grid_.dirty_) {
        grid_.updatePaths();
      }
      
      // Dot spacing per cell. Subtracting EPSILON makes a segment one cell long divide to
      // numberOfDotsPerCell rather than one fewer through float rounding.
      float dist = grid_.cellSize_ / numberOfDotsPerCell - Math.MathUtil.EPSILON;
      
      //Add dots.
      Vector2 currPos = pos_;
      
      Vector2 dir;
      // A copy of the state is walked so that drawing the route leaves the agent unchanged. Unlike
      // move, every link met on the walk is treated as untaken.
      int currGoalLayer = goalLayer_;
      NavGridCell cell = currCell_;
      while (true) {
        NavGridCellPathInfo goalInfo = cell.pathInfos_[currGoalLayer];
        
        // A cell with a link is aimed at its pos_. When the walker reaches that pos_, the link
        // pair is recorded and the walk continues from the linked cell.
        if (cell.teleportLink_ != null) {
          dir = cell.pos_ - currPos;
        } else {
          dir = goalInfo.toGoal_.halfPos_ + cell.halfPos_ - currPos;
        }
        
        if (dir.x == 0 && dir.y == 0) {
          //No move dir.
          
          if (goalInfo.toGoal_ == cell) {
            //At goal.
            currGoalLayer++;
            if (currGoalLayer >= cell.pathInfos_.Count) {
              break;
            }
          } else {
            //At other cell.
            if (cell.teleportLink_ != null) {
              //Teleport link data.
              teleportLinks.Add(new Pair<Vector2, Vector2>(cell.pos_, cell.teleportLink_.pos_));
              
              //Add dots.
              cell = cell.teleportLink_;
              currPos = cell.pos_;
              
              goalInfo = cell.pathInfos_[currGoalLayer];
              dir = goalInfo.toGoal_.halfPos_ + cell.halfPos_ - currPos;
              
              float linkDistToGoal = dir.magnitude;
              dir.Normalize();
              
              // Each segment gets floor(length / spacing) dots spaced evenly, so the last dot
              // falls on the segment end; a 1 unit segment with spacing just under 0.25 gives 4
              // dots 0.25 apart.
              int linkCount = (int)(linkDistToGoal / dist);
              
              float linkTrueDist = linkDistToGoal / linkCount;
              dir *= linkTrueDist;
              
              for (int i = 0; i < linkCount; i++) {
                currPos += dir;
                positions.Add(currPos);
              }
              
              //Switch cell.
              cell = goalInfo.toGoal_;
            } else {
              //Switch cell.
              cell = goalInfo.toGoal_;
            }
            continue;
          }
        }
        
        // Not yet at a link cell's pos_: the walk jumps straight to the linked cell. The stretch
        // up to the link cell gets no dots; dots resume from the linked cell toward its next aim
        // point.
        if (cell.teleportLink_ != null) {
          //Teleport link data.
          teleportLinks.Add(new Pair<Vector2, Vector2>(cell.pos_, cell.teleportLink_.pos_));

          //Add dots.
          cell = cell.teleportLink_;
          currPos = cell.pos_;
          
          goalInfo = cell.pathInfos_[currGoalLayer];
          dir = goalInfo.toGoal_.halfPos_ + cell.halfPos_ - currPos;
        }
        
        float distToGoal = dir.magnitude;
        dir.Normalize();
        
        int count = (int)(distToGoal / dist);
        
        float trueDist = distToGoal / count;
        dir *= trueDist;
        
        for (int i = 0; i < count; i++) {
          currPos += dir;
          positions.Add(currPos);
        }
        
        //Switch cell.
        cell = goalInfo.toGoal_;
      }
    }
    
    public override List<NavPathPoint> getPathPoints() {
      List<NavPathPoint> route = new List<NavPathPoint>();
      
      //Add current position to first position.
      route.Add(new NavPathPoint(pos_, NavPathPointType.NORMAL));
      
      if (goalLayer_ >= currCell_.pathInfos_.Count) {
        return route;
      }
      
      if (grid_.dirty_) {
        grid_.updatePaths();
      }
      
      Vector2 currPos = pos_;

      Vector2 dir;
      int currGoalLayer = goalLayer_;
      NavGridCell cell = currCell_;
      while (true) {
        NavGridCellPathInfo goalInfo = cell.pathInfos_[currGoalLayer];
        
        // Same walk as getPathDots, but it yields corner points. A passed goal adds the goal
        // cell's pos_. A link adds two PORTAL_OPEN points for its ends, then a NORMAL point at the
        // exit cell's aim point.
        if (cell.teleportLink_ != null) {
          dir = cell.pos_ - currPos;
        } else {
          dir = goalInfo.toGoal_.halfPos_ + cell.halfPos_ - currPos;
        }
        
        if (dir.x == 0 && dir.y == 0) {
          //No move dir.
          
          if (goalInfo.toGoal_ == cell) {
            //At goal.
            currGoalLayer++;
            route.Add(new NavPathPoint(cell.pos_, NavPathPointType.NORMAL));
            if (currGoalLayer >= cell.pathInfos_.Count) {
              break;
            }
          } else {
            //At other cell.
            if (cell.teleportLink_ != null) {
              //Teleport link data.
              route.Add(new NavPathPoint(cell.pos_, NavPathPointType.PORTAL_OPEN));
              route.Add(new NavPathPoint(cell.teleportLink_.pos_, NavPathPointType.PORTAL_OPEN));
              
              cell = cell.teleportLink_;
              currPos = cell.pos_;
              
              goalInfo = cell.pathInfos_[currGoalLayer];
              route.Add(new NavPathPoint(goalInfo.toGoal_.halfPos_ + cell.halfPos_, NavPathPointType.NORMAL));
              
              //Switch cell.
              cell = goalInfo.toGoal_;
            } else {
              //Switch cell.
              cell = goalInfo.toGoal_;
            }
            continue;
          }
        }
        
        if (cell.teleportLink_ != null) {
          //Teleport link data.
          route.Add(new NavPathPoint(cell.pos_, NavPathPointType.PORTAL_OPEN));
          route.Add(new NavPathPoint(cell.teleportLink_.pos_, NavPathPointType.PORTAL_OPEN));

          cell = cell.teleportLink_;
          currPos = cell.pos_;
          
          goalInfo = cell.pathInfos_[currGoalLayer];
          dir = goalInfo.toGoal_.halfPos_ + cell.halfPos_ - currPos;
        }
        
        int routeCount = route.Count;
        // A new end point on the line through the last two NORMAL points extends the last point
        // instead of adding one. Example: (0,0), (1,0), then (2,0) leaves (0,0), (2,0). This works
        // because NavPathPoint is a class, so the list entry itself is changed.
        if (routeCount > 2) {
          Vector2 check = currPos + dir;
          NavPathPoint first = route[routeCount - 1],
                       second = route[routeCount - 2];
          
          //Check if at least 3 points in route, first 2 and last of route are same type, and all 3 in line.
          if (first.type_ == NavPathPointType.NORMAL &&
              second.type_ == NavPathPointType.NORMAL &&
              Math.Vector2Util.InLine(second.pos_, first.pos_, check)) {
            first.pos_ = check;
          } else {
            route.Add(new NavPathPoint(currPos + dir, NavPathPointType.NORMAL));
          }
        } else {
          route.Add(new NavPathPoint(currPos + dir, NavPathPointType.NORMAL));
        }
        
        currPos += dir;
        
        //Switch cell.
        cell = goalInfo.toGoal_;
      }
      
      return route;
    }
    
    public override float getTravelDistance() {
      float distance = 0;
      
      Vector2 lastPos = pos_;
      
      // Sums straight legs between consecutive route points. A leg ending at a PORTAL_OPEN point
      // adds nothing, so the approach to a portal and the jump between its two ends are free. The
      // first point is pos_ itself and adds 0.
      foreach (NavPathPoint routePt in getPathPoints()) {
        if (routePt.type_ == NavPathPointType.NORMAL) {
          distance += Math.Vector2Util.Dist(routePt.pos_, lastPos);
        }
        lastPos = routePt.pos_;
      }
      
      return distance;
    }
    
    /// <summary>
    /// Only an added goal at a lower index than the current one changes goalLayer_, which then
    /// becomes that index.
    /// </summary>
    internal override void addGoal(int goalLayer) {
      //If added goal is lower level than current, set to added level.
      if (goalLayer_ > goalLayer) {
        goalLayer_ = goalLayer;
      }
    }
    
    internal override void removeGoal(int goalLayer) {
      //If removed goal is same level of current, switch to next level.
      if (goalLayer_ == goalLayer) {
        // The removed goal was the current one. The index is kept and now names the following
        // entry, unless it equals grid_.layers_; then it steps back one.
        if (grid_.layers_ == goalLayer_) {
          goalLayer_--;
        }
      } else if (goalLayer_ > goalLayer) {
        //If removed goal is lower level than current, adjust to
        //account for index shift.
        goalLayer_--;
      }
    }
    
    /// <summary>
    /// Releases the no-wall object when walling was disallowed.
    /// </summary>
    public override void free() {
      if (noWallObj_ != null) {
        noWallObj_.free();
      }
    }
  }
}
