/*
 * Builds a rectangular grid of linked square cells around a center point and computes, for every
 * goal layer, each cell's travel cost and next step toward that layer's goal cell. Goals are kept
 * in layer order, and each cell holds one path-info entry per layer. Adding or removing a goal
 * resizes those entries, notifies every registered path and listener, and recomputes all layers.
 * updatePaths relaxes costs outward from each goal over up/down/left/right neighbours, charging
 * one weight for going straight and another for turning, and queries run it first once dirty() has
 * flagged the grid. Position lookups, area and shape gathering, wall checks and the line walk in
 * hitObstacle all map world coordinates onto the row-major cells_ list, using static scratch
 * fields that every NavGrid shares.
 */
using Math;
using System;
using System.Collections.Generic;
using Collision;
using Util;
using UnityEngine;

namespace Nav {
    /// <summary>
    /// Satisfies IBounded through getBounds, which hands back dims_.
    /// </summary>
    public class NavGrid : IBounded {
        private Vector2 center_;
        private int rows_;
        private int cols_;
        /// <summary>
        /// Always rows_ * cols_, and the length of cells_.
        /// </summary>
        private int cellCount_;
        /// <summary>
        /// Holds the first cell's center while the constructor places cells, then the left edge of
        /// dims_, which is the origin every position-to-index lookup measures from.
        /// </summary>
        private float minPosX_;
        private float minPosY_;

        /// <summary>
        /// Set by dirty() and cleared at the start of updatePaths; getDistanceFromGoal, isWalled
        /// and isWalledPos recompute before reading costs when it is set.
        /// </summary>
        internal bool dirty_;
        internal float cellSize_;
        internal float halfSize_;
        /// <summary>
        /// Both components equal halfSize_, so every cell is a square.
        /// </summary>
        internal Vector2 cellExtents_;
        /// <summary>
        /// A single cell-sized polygon that getCellsInShape moves onto each candidate cell before a
        /// collision test.
        /// </summary>
        private CollisionPoly cellShape_;

        /// <summary>
        /// Number of goal layers; kept equal to goals_.Count and to the number of pathInfos_
        /// entries in every cell.
        /// </summary>
        internal int layers_;
        internal AABBox dims_;
        /// <summary>
        /// A copy of dims_ shrunk by a factor of 0.99999, so it lies just inside the outer
        /// rectangle.
        /// </summary>
        internal AABBox clampingDims_;

        // initial cost of a cell before it is reached
        private const float DEFAULT_G = float.MaxValue;

        /// <summary>
        /// Row-major: index = row * cols_ + col, with row 0 at the lowest y.
        /// </summary>
        private List<NavGridCell> cells_ = new List<NavGridCell>();
        /// <summary>
        /// Position in this list is each goal's layer; layer_ on every goal is kept equal to its
        /// index.
        /// </summary>
        private List<NavGridGoalObject> goals_ = new List<NavGridGoalObject>();
        /// <summary>
        /// Sentinel of a circular list of paths; loops start at paths_.next_ and stop on reaching
        /// paths_ again.
        /// </summary>
        private NavGridPath paths_ = new NavGridPathCollisions();
        private List<INavGridGoalListener> goalListeners_ = new List<INavGridGoalListener>();

        // static variables used for compute
        private static Vector2 CellPos_ = new Vector2();
        /// <summary>
        /// Obstacles placed by wallsOff for its trial recompute; emptied before wallsOff returns.
        /// </summary>
        private static List<NavGridCellObject> TempObstacles_ = new List<NavGridCellObject>();
        /// <summary>
        /// Tail of the open queue that updatePaths threads through each cell's next_ field.
        /// </summary>
        private static NavGridCell OpenCellsEnd_;
        /// <summary>
        /// Head sentinel of that queue; the queue is empty when OpenCells_.next_ is null.
        /// </summary>
        private static NavGridCell OpenCells_ = new NavGridCell();
        /// <summary>
        /// Last cell-boundary crossing found by hitObstacle's diagonal walk.
        /// </summary>
        private static Vector2 LastIntersection_ = new Vector2();

        /// <summary>
        /// Centers the grid on the default Vector2, the origin.
        /// </summary>
        public NavGrid(float cellSize, int rowCount, int colCount)
            : this(cellSize, rowCount, colCount, default(Vector2)) {}

        /// <summary>
        /// Lays out rows_ x cols_ cells centered on centerPos, links each to its neighbours, flags
        /// the perimeter and runs an initial updatePaths.
        /// </summary>
        public NavGrid(float cellSize, int rowCount, int colCount, Vector2 centerPos) {
            rows_ = rowCount;
            cols_ = colCount;
            cellSize_ = cellSize;
            halfSize_ = cellSize * 0.5f;
            cellExtents_.x = halfSize_;
            cellExtents_.y = cellExtents_.x;
            cellShape_ = new CollisionPoly(Vector2Util.ZERO, cellExtents_);

            // Lower-left corner of the grid: with cellSize 2, 4 columns and center x 0, anchor.x =
            // 0 - 4 * 1 = -4.
            Vector2 anchor = new Vector2(centerPos.x - (colCount * halfSize_), centerPos.y - (rowCount * halfSize_));
            center_.x = centerPos.x;
            center_.y = centerPos.y;
            // Center of the first cell: continuing the example, -4 + 1 = -3, so column centers are
            // -3, -1, 1 and 3.
            minPosX_ = anchor.x + halfSize_;
            minPosY_ = anchor.y + halfSize_;
            layers_ = 0;
            // Outer rectangle from the anchor to anchor plus the full width and height; in the
            // example x spans -4 to 4.
            dims_.reset(anchor.x, anchor.x + cellSize * colCount, anchor.y, anchor.y + cellSize * rowCount);
            clampingDims_ = dims_;
            clampingDims_.scale(0.99999f);

            cellCount_ = rows_ * cols_;
            cells_.Capacity = cellCount_;

            int index = 0;
            NavGridCell newCell;
            // Row i sits at y = minPosY_ + i * cellSize_; each new cell links back to cells
            // already added below it and to its left.
            for (int i = 0; i < rows_; i++) {
                CellPos_.y = minPosY_ + (i * cellSize_);
                for (int j = 0; j < cols_; j++) {
                    CellPos_.x = minPosX_ + (j * cellSize_);
                    newCell = new NavGridCell(this, CellPos_, j, i);
                    // up_ is the cell one row earlier in cells_, which has the lower y; the rest
                    // of the class follows this, e.g. hitObstacle steps to up_ when y decreases.
                    if (i > 0) {
                        newCell.up_ = cells_[index - cols_];
                        newCell.up_.down_ = newCell;
                    }
                    if (j > 0) {
                        newCell.left_ = cells_[index - 1];
                        newCell.left_.right_ = newCell;
                    }
                    cells_.Add(newCell);
                    index++;
                }
            }

            // Walks the perimeter: right along row 0, along the last column, back along the last
            // row and up the first column, flagging every cell it steps onto. A single-cell grid
            // has no neighbours and is never flagged. updatePaths reads isEdge_ to decide whether
            // neighbours need null checks.
            newCell = cells_[0];
            while (newCell.right_ != null) {
                newCell.right_.isEdge_ = true;
                newCell = newCell.right_;
            }
            while (newCell.down_ != null) {
                newCell.down_.isEdge_ = true;
                newCell = newCell.down_;
            }
            while (newCell.left_ != null) {
                newCell.left_.isEdge_ = true;
                newCell = newCell.left_;
            }
            while (newCell.up_ != null) {
                newCell.up_.isEdge_ = true;
                newCell = newCell.up_;
            }

            // From here on lookups measure from the grid's edge, not from the first center: x =
            // 0.5 gives offset 4.5, floor(4.5 / 2) = column 2.
            minPosX_ = dims_.l_;
            minPosY_ = dims_.b_;

            // With no goals yet layers_ is 0, so this only clears dirty_.
            updatePaths();
        }

        public Vector2 getCenter() {
            return center_;
        }

        public float getCellSize() {
            return cellSize_;
        }

        public int getColumns() {
            return cols_;
        }

        public int getRows() {
            return rows_;
        }

        public AABBox getBounds() {
            return dims_;
        }

        public bool isInBounds(Vector2 pos) {
            return dims_.containsPos(pos);
        }

        /// <summary>
        /// Creates a collision-aware path and links it into the paths_ ring, so later goal
        /// additions and removals reach it.
        /// </summary>
        public NavGridPath createPath(Vector2 startPos, int startGoal, bool allowWalling, float minimumMoveRatio) {
            NavGridPathCollisions newPath = new NavGridPathCollisions(startPos, startGoal, this, allowWalling, minimumMoveRatio);
            paths_.addBefore(newPath);
            return newPath;
        }

        /// <summary>
        /// Same as createPath but builds a path of the no-collision kind, which takes no walling or
        /// move-ratio settings.
        /// </summary>
        public NavGridPath createPathIgnoreCollisions(Vector2 startPos, int startGoal) {
            NavGridPathNoCollisions newPath = new NavGridPathNoCollisions(startPos, startGoal, this);
            paths_.addBefore(newPath);
            return newPath;
        }

        public NavGridNoWallObject createNoWallObject(Vector2 pos) {
            return new NavGridNoWallObject(pos, this);
        }

        /// <summary>
        /// Inserts a goal at its layer, grows every cell's path infos by one entry, notifies paths
        /// and listeners, then recomputes all layers.
        /// </summary>
        public NavGridGoalObject createGoalObject(Vector2 pos, bool precedable) {
            NavGridGoalObject goalObject = new NavGridGoalObject(pos, precedable, this);
            // Stops at the first precedable goal, so the new goal goes after every leading
            // non-precedable goal. With [A non-precedable, B precedable], a new goal of either
            // kind lands at index 1, giving [A, new, B].
            int index = 0;
            while (index < layers_) {
                if (goals_[index].precedable_) {
                    break;
                }
                index++;
            }
            goals_.Insert(index, goalObject);
            goalObject.layer_ = index;
            layers_++;
            // Every goal after the inserted one moves up one layer; in the example B's layer_ goes
            // from 1 to 2.
            index++;
            while (index < layers_) {
                goals_[index].layer_++;
                index++;
            }
            int i;
            // The new entry is appended rather than inserted at the layer, which is harmless
            // because updatePaths below resets and refills every layer.
            for (i = 0; i < cellCount_; i++) {
                cells_[i].pathInfos_.Add(new NavGridCellPathInfo());
            }
            // Paths and listeners are told the new layer only after goals_ and the cell entries
            // are consistent.
            for (NavGridPath path = paths_.next_; !ReferenceEquals(path, paths_); path = path.next_) {
                path.addGoal(goalObject.layer_);
            }
            int listenerCount = goalListeners_.Count;
            for (int i2 = 0; i2 < listenerCount; i2++) {
                goalListeners_[i2].onGoalAdded(goalObject.layer_);
            }
            updatePaths();
            return goalObject;
        }

        /// <summary>
        /// Precondition: goalObject is in goals_; IndexOf returns -1 otherwise and RemoveAt(-1)
        /// throws.
        /// </summary>
        internal void removeGoalObject(NavGridGoalObject goalObject) {
            layers_--;
            int goal = goals_.IndexOf(goalObject);
            goals_.RemoveAt(goal);
            for (int i = 0; i < cellCount_; i++) {
                // Drops the last entry of each cell rather than the removed layer's; updatePaths
                // below recomputes every remaining layer, so the contents line up again.
                ListUtil.Pop(cells_[i].pathInfos_);
            }
            for (NavGridPath path = paths_.next_; !ReferenceEquals(path, paths_); path = path.next_) {
                path.removeGoal(goal);
            }
            int listenerCount = goalListeners_.Count;
            for (int j = 0; j < listenerCount; j++) {
                goalListeners_[j].onGoalRemoved(goal);
            }
            // layers_ was already decremented, so this shifts down each goal that followed the
            // removed one.
            while (goal < layers_) {
                goals_[goal].layer_--;
                goal++;
            }
            updatePaths();
        }

        internal int getGoalLayer(NavGridGoalObject goalObject) {
            return goals_.IndexOf(goalObject);
        }

        public int getNumberOfGoalLayers() {
            return goals_.Count;
        }

        public float getDistanceFromGoal(Vector2 pos) {
            return getDistanceFromGoal(pos, 0);
        }

        /// <summary>
        /// Returns the remaining cost from pos to the last goal layer: the partial step within
        /// pos's cell, plus that cell's accumulated cost to goal currentGoal, plus the cost between
        /// each later pair of goals. pos must lie in the grid, since a null cell is dereferenced,
        /// and currentGoal must be a valid layer.
        /// </summary>
        public float getDistanceFromGoal(Vector2 pos, int currentGoal) {
            if (dirty_) {
                updatePaths();
            }
            NavGridCell cell = getCell(pos);
            NavGridCellPathInfo pathInfo = cell.pathInfos_[currentGoal];
            // Subtracts the halfPos_ of both the cell and its next cell toward the goal, giving
            // pos's offset from the point those two values add up to.
            float xDiff = pos.x - pathInfo.toGoal_.halfPos_.x - cell.halfPos_.x;
            float yDiff = pos.y - pathInfo.toGoal_.halfPos_.y - cell.halfPos_.y;
            float dist = (xDiff * xDiff) + (yDiff * yDiff);
            // Turns that offset into the cost units of g_: its length in cells times the cell's
            // move weight.
            dist = Mathf.Sqrt(dist) * cell.moveWeight_ / cellSize_;
            dist += pathInfo.g_;
            // Adds goal k's cell cost in layer k + 1 for each later layer. With 3 layers and
            // currentGoal 0, it adds goals_[0].cell_.pathInfos_[1].g_ and
            // goals_[1].cell_.pathInfos_[2].g_.
            int ind = layers_ - 1;
            while (currentGoal < ind) {
                NavGridGoalObject goalObject = goals_[currentGoal];
                currentGoal++;
                pathInfo = goalObject.cell_.pathInfos_[currentGoal];
                dist += pathInfo.g_;
            }
            return dist;
        }

        public void addGoalListener(INavGridGoalListener listener) {
            goalListeners_.Add(listener);
        }

        public void removeGoalListener(INavGridGoalListener listener) {
            goalListeners_.Remove(listener);
        }

        /// <summary>
        /// Returns the cell containing pos, or null outside the grid. A point exactly on the right
        /// or top edge floors to index cols_ or rows_ and is rejected.
        /// </summary>
        public NavGridCell getCell(Vector2 pos) {
            float offsetX = pos.x - minPosX_;
            float offsetY = pos.y - minPosY_;
            int ind = Mathf.FloorToInt(offsetX / cellSize_);
            int yCount = Mathf.FloorToInt(offsetY / cellSize_);
            int cellInd = (yCount*cols_) + ind;
            // The column is checked on its own; rows need only the combined index test. A row
            // below 0 with a valid column gives a negative index, and a row at or above rows_
            // gives an index of at least cellCount_.
            if (cellInd < 0 || cellInd >= cellCount_ || ind >= cols_ || ind < 0) {
                return null;
            }
            return cells_[cellInd];
        }

        /// <summary>
        /// Same bounds rule as the position lookup: a bad column is caught directly, a bad row
        /// through the combined index.
        /// </summary>
        public NavGridCell getCell(int row, int col) {
            int cellInd = (row * cols_) + col;
            if (cellInd < 0 || cellInd >= cellCount_ || col >= cols_ || col < 0) {
                return null;
            }
            return cells_[cellInd];
        }

        /// <summary>
        /// A new list, so callers can change it without affecting cells_; the cells themselves are
        /// shared.
        /// </summary>
        public List<NavGridCell> getCells() {
            return new List<NavGridCell>(cells_);
        }

        public NavGridCell getGoalCell() {
            return getGoalCell(0);
        }

        /// <summary>
        /// goalIndex is a layer number and must be below getNumberOfGoalLayers().
        /// </summary>
        public NavGridCell getGoalCell(int goalIndex) {
            return goals_[goalIndex].cell_;
        }

        public List<NavGridCell> getGoalCells() {
            List<NavGridCell> cells = new List<NavGridCell>();
            int count = goals_.Count;
            for (int i = 0; i < count; i++) {
                NavGridGoalObject goal = goals_[i];
                cells.Add(goal.cell_);
            }
            return cells;
        }

        /// <summary>
        /// Scans every cell and keeps those with a teleport link, in row-major order.
        /// </summary>
        public List<NavGridCell> getLinkCells() {
            List<NavGridCell> cells = new List<NavGridCell>();
            for (int i = 0; i < cellCount_; i++) {
                NavGridCell cell = cells_[i];
                if (cell.teleportLink_ != null) {
                    cells.Add(cell);
                }
            }
            return cells;
        }

        /// <summary>
        /// Appends to cellsOut the cell under each gatherer's offset from pos, measured in whole
        /// cells, and returns false if any offset falls outside the grid. cellsOut is not cleared
        /// first, and a cell reached by two gatherers is added twice.
        /// </summary>
        public bool getCellsInArea(Vector2 pos, NavGridCellObjectAreaType area, ref List<NavGridCell> cellsOut) {
            bool fullyGatered = true;
            int count = area.cellGatherers_.Count;
            for (int i = 0; i < count; i++) {
                NavGridCellGatherer gatherer = area.cellGatherers_[i];
                CellPos_.x = pos.x + (gatherer.xDiff_ * cellSize_);
                CellPos_.y = pos.y + (gatherer.yDiff_ * cellSize_);
                float offsetX = CellPos_.x - minPosX_;
                float offsetY = CellPos_.y - minPosY_;
                int ind = Mathf.FloorToInt(offsetX / cellSize_);
                int yCount = Mathf.FloorToInt(offsetY / cellSize_);
                int cellInd = yCount * cols_ + ind;
                // Same bounds test as getCell; off-grid offsets are skipped and only clear the
                // returned flag.
                if (cellInd < 0 || cellInd >= cellCount_ || ind >= cols_ || ind < 0) {
                    fullyGatered = false;
                } else {
                    NavGridCell c = cells_[cellInd];
                    cellsOut.Add(c);
                }
            }
            return fullyGatered;
        }

        /// <summary>
        /// Averages the centers of the cells each gatherer offset lands in; an area with no
        /// gatherers returns pos unchanged.
        /// </summary>
        public Vector2 getAreaCenter(Vector2 pos, NavGridCellObjectAreaType area) {
            Vector2 center = new Vector2();
            int count = area.cellGatherers_.Count;
            for (int i = 0; i < count; i++) {
                NavGridCellGatherer gatherer = area.cellGatherers_[i];
                CellPos_.x = pos.x + (gatherer.xDiff_ * cellSize_);
                CellPos_.y = pos.y + (gatherer.yDiff_ * cellSize_);
                float offsetX = CellPos_.x - minPosX_;
                float offsetY = CellPos_.y - minPosY_;
                // No bounds check here: an offset outside the grid still contributes the center of
                // the cell it would fall in.
                int cellInd = Mathf.FloorToInt(offsetX / cellSize_);
                int cellInd2 = Mathf.FloorToInt(offsetY / cellSize_);
                // Snaps each sample to its cell center: with minPosX_ -4 and cellSize 2, x = -3.2
                // gives index 0 and center -4 + 0 + 1 = -3.
                center.x += minPosX_ + (cellInd * cellSize_) + halfSize_;
                center.y += minPosY_ + (cellInd2 * cellSize_) + halfSize_;
            }
            if (count > 0) {
                center.x = center.x / count;
                center.y = center.y / count;
                return center;
            }
            return pos;
        }

        /// <summary>
        /// Returns the cells, in row-major order, whose square collides with shape, testing only
        /// cells under the shape's bounding box.
        /// </summary>
        public List<NavGridCell> getCellsInShape(CollisionShape shape) {
            List<NavGridCell> cells = new List<NavGridCell>();
            AABBox bounds = shape.getBounds();
            // topRow and rightRow are the last row and column the box reaches, and rightRow and
            // leftRow hold column indices. With bottom 0 and cellSize 2, a top of 4 gives ceil(2)
            // - 1 = 1 (rows 0 and 1), while 4.1 gives 2.
            int topRow = Mathf.CeilToInt((bounds.t_ - dims_.b_) / cellSize_) - 1;
            int rightRow = Mathf.CeilToInt((bounds.r_ - dims_.l_) / cellSize_) - 1;
            int bottomRow = Mathf.FloorToInt((bounds.b_ - dims_.b_) / cellSize_);
            int leftRow = Mathf.FloorToInt((bounds.l_ - dims_.l_) / cellSize_);
            // Clamping keeps the range inside the grid. A shape wholly beyond one side leaves
            // bottomRow above topRow or leftRow above rightRow, so no cell is tested.
            if (topRow >= rows_) {
                topRow = rows_ - 1;
            }
            if (rightRow >= cols_) {
                rightRow = cols_ - 1;
            }
            if (bottomRow < 0) {
                bottomRow = 0;
            }
            if (leftRow < 0) {
                leftRow = 0;
            }
            while (bottomRow <= topRow) {
                int cell = bottomRow * cols_;
                for (int j = leftRow; j <= rightRow; j++) {
                    int row = cell + j;
                    NavGridCell rowCell = cells_[row];
                    // Reuses the shared cellShape_ by moving it onto each cell in turn.
                    cellShape_.moveTo(rowCell.pos_);
                    if (shape.collidesWith(cellShape_)) {
                        cells.Add(rowCell);
                    }
                }
                bottomRow++;
            }
            return cells;
        }

        /// <summary>
        /// Only flags the grid; costs are recomputed the next time updatePaths runs or a query that
        /// checks dirty_ runs.
        /// </summary>
        internal void dirty() {
            dirty_ = true;
        }

        /// <summary>
        /// True if any cell holding no-wall objects has a cost above 350000 in any layer.
        /// </summary>
        public bool isWalled() {
            if (dirty_) {
                updatePaths();
            }
            bool blocked = false;
            for (int i = 0; i < cellCount_; i++) {
                NavGridCell cell = cells_[i];
                // noWallObjs_ is a sentinel ring, so it is empty when its next_ points back to
                // itself.
                if (!ReferenceEquals(cell.noWallObjs_.next_, cell.noWallObjs_)) {
                    for (int j = 0; j < layers_; j++) {
                        if (cell.pathInfos_[j].g_ > 350000f) {
                            blocked = true;
                            break;
                        }
                    }
                    if (blocked) {
                        break;
                    }
                }
            }
            return blocked;
        }

        public bool isWalledPos(Vector2 pos) {
            return isWalledPos(pos, 0);
        }

        /// <summary>
        /// True if the cell under pos is an obstacle or its cost for currentGoal is 350000 or more.
        /// pos must be inside the grid, since the looked-up cell is dereferenced.
        /// </summary>
        public bool isWalledPos(Vector2 pos, int currentGoal) {
            if (dirty_) {
                updatePaths();
            }
            NavGridCell cell = getCell(pos);
            return cell.isObstacle() || cell.pathInfos_[currentGoal].g_ >= 350000f;
        }

        /// <summary>
        /// Reports whether turning the given cells into obstacles would leave a no-wall cell with a
        /// cost above 350000. A candidate cell that holds no-wall objects itself returns true at
        /// once, without any trial recompute.
        /// </summary>
        public bool wallsOff(List<NavGridCell> obstacleCells) {
            int count = obstacleCells.Count;
            for (int i = 0; i < count; i++) {
                NavGridCell cell = obstacleCells[i];
                if (!ReferenceEquals(cell.noWallObjs_.next_, cell.noWallObjs_)) {
                    return true;
                }
            }
            count = obstacleCells.Count;
            // Places a temporary obstacle on each candidate cell before recomputing, so the costs
            // checked below include them.
            for (int i = 0; i < count; i++) {
                NavGridCell cell = obstacleCells[i];
                NavGridCellObject area = NavGridCellObjectArea.CreateObstacle(this, cell.pos_);
                TempObstacles_.Add(area);
            }
            updatePaths();
            bool blocked = false;
            for (int i = 0; i < cellCount_; i++) {
                NavGridCell cell = cells_[i];
                if (!ReferenceEquals(cell.noWallObjs_.next_, cell.noWallObjs_)) {
                    for (int j = 0; j < layers_; j++) {
                        if (cell.pathInfos_[j].g_ > 350000f) {
                            blocked = true;
                            break;
                        }
                    }
                    if (blocked) {
                        break;
                    }
                }
            }
            // Empties the temporary obstacle list before returning; costs are not recomputed here.
            TempObstacles_.ClearAndFree();
            return blocked;
        }

        /// <summary>
        /// Recomputes, for every layer, each cell's cost g_ and its next step toward the goal
        /// (toGoal_). It uses a FIFO of cells linked through next_, and a cell popped earlier is
        /// queued again whenever its cost drops. Each layer therefore runs until no cost can be
        /// lowered.
        /// </summary>
        public void updatePaths() {
            dirty_ = false;
            // Layers are independent; each works through currPathInfo_, which setPathInfosToLayer
            // points at that layer's entry.
            for (int layer = 0; layer < layers_; layer++) {
                setPathInfosToLayer(layer);
                // Empties the queue; the previous layer's loop ended with OpenCells_.next_ null.
                OpenCellsEnd_ = OpenCells_;
                NavGridCell firstCell = goals_[layer].cell_;
                firstCell.currPathInfo_.g_ = 0f;
                firstCell.currPathInfo_.toGoal_ = firstCell;
                firstCell.adjustPathCellWeight(layer);
                // Each neighbour of the goal starts at half the goal's adjusted move weight: with
                // a weight of 2 they start at 1.
                float diffFromFirstMove = firstCell.adjustedMoveWeight_ * 0.5f;
                // A goal on a teleport link seeds the neighbours of the linked cell instead, and
                // those neighbours step toward the linked cell.
                if (firstCell.teleportLink_ != null) {
                    firstCell = firstCell.teleportLink_;
                }
                // horizontal_ records the axis of the step by which a cell was reached: false for
                // up/down, true for left/right.
                if (firstCell.up_ != null) {
                    firstCell.up_.currPathInfo_.g_ = diffFromFirstMove;
                    firstCell.up_.currPathInfo_.horizontal_ = false;
                    firstCell.up_.currPathInfo_.toGoal_ = firstCell;
                    OpenCellsEnd_.next_ = firstCell.up_;
                    OpenCellsEnd_ = firstCell.up_;
                }
                if (firstCell.down_ != null) {
                    firstCell.down_.currPathInfo_.g_ = diffFromFirstMove;
                    firstCell.down_.currPathInfo_.horizontal_ = false;
                    firstCell.down_.currPathInfo_.toGoal_ = firstCell;
                    OpenCellsEnd_.next_ = firstCell.down_;
                    OpenCellsEnd_ = firstCell.down_;
                }
                if (firstCell.left_ != null) {
                    firstCell.left_.currPathInfo_.g_ = diffFromFirstMove;
                    firstCell.left_.currPathInfo_.horizontal_ = true;
                    firstCell.left_.currPathInfo_.toGoal_ = firstCell;
                    OpenCellsEnd_.next_ = firstCell.left_;
                    OpenCellsEnd_ = firstCell.left_;
                }
                if (firstCell.right_ != null) {
                    firstCell.right_.currPathInfo_.g_ = diffFromFirstMove;
                    firstCell.right_.currPathInfo_.horizontal_ = true;
                    firstCell.right_.currPathInfo_.toGoal_ = firstCell;
                    OpenCellsEnd_.next_ = firstCell.right_;
                    OpenCellsEnd_ = firstCell.right_;
                }
                // Peeks at the head; it is unlinked only after its neighbours are handled.
                while (OpenCells_.next_ != null) {
                    NavGridCell targetCell = OpenCells_.next_;
                    targetCell.adjustPathCellWeight(layer);
                    float newGStraight, newGDiag;
                    // Continuing along the axis a cell was reached on costs adjustedMoveWeight_;
                    // turning onto the other axis costs adjustedDiagWeight_. For example, with g
                    // 2, move weight 1 and diag weight 1.4, a cell reached horizontally offers 3
                    // to left and right and 3.4 to up and down.
                    if (targetCell.teleportLink_ == null) {
                        newGStraight = (targetCell.currPathInfo_.g_ + targetCell.adjustedMoveWeight_);
                        newGDiag = (targetCell.currPathInfo_.g_ + targetCell.adjustedDiagWeight_);
                    } else {
                        // A link's start cell is dropped from the queue without expanding, so
                        // costs flow only from the other end of a link.
                        if (targetCell.isTeleportLinkStart_) {
                            OpenCells_.next_ = OpenCells_.next_.next_;
                            targetCell.next_ = null;
                            continue;
                        }
                        targetCell.teleportLink_.adjustPathCellWeight(layer);
                        // Crossing a link costs the average of both ends' move weights whatever
                        // the direction; expansion then continues from the linked cell.
                        newGDiag = targetCell.currPathInfo_.g_ + ((targetCell.teleportLink_.adjustedMoveWeight_ + targetCell.adjustedMoveWeight_) * 0.5f);
                        newGStraight = targetCell.currPathInfo_.g_ + ((targetCell.teleportLink_.adjustedMoveWeight_ + targetCell.adjustedMoveWeight_) * 0.5f);
                        targetCell = targetCell.teleportLink_;
                    }
                    // Perimeter cells can lack neighbours and need null checks; interior cells
                    // always have all four, so the branch below skips them.
                    if (targetCell.isEdge_) {
                        if (targetCell.currPathInfo_.horizontal_) {
                            if (targetCell.up_ != null && targetCell.up_.currPathInfo_.g_ > newGDiag) {
                                targetCell.up_.currPathInfo_.g_ = newGDiag;
                                targetCell.up_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.up_.currPathInfo_.horizontal_ = false;
                                // A queued cell has a non-null next_, except the tail, so the
                                // extra reference check keeps a cell from being queued twice.
                                if (targetCell.up_.next_ == null && !ReferenceEquals(targetCell.up_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.up_;
                                    OpenCellsEnd_ = targetCell.up_;
                                }
                            }
                            if (targetCell.down_ != null && targetCell.down_.currPathInfo_.g_ > newGDiag) {
                                targetCell.down_.currPathInfo_.g_ = newGDiag;
                                targetCell.down_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.down_.currPathInfo_.horizontal_ = false;
                                if (targetCell.down_.next_ == null && !ReferenceEquals(targetCell.down_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.down_;
                                    OpenCellsEnd_ = targetCell.down_;
                                }
                            }
                            if (targetCell.left_ != null && targetCell.left_.currPathInfo_.g_ > newGStraight) {
                                targetCell.left_.currPathInfo_.g_ = newGStraight;
                                targetCell.left_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.left_.currPathInfo_.horizontal_ = true;
                                if (targetCell.left_.next_ == null && !ReferenceEquals(targetCell.left_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.left_;
                                    OpenCellsEnd_ = targetCell.left_;
                                }
                            }
                            if (targetCell.right_ != null && targetCell.right_.currPathInfo_.g_ > newGStraight) {
                                targetCell.right_.currPathInfo_.g_ = newGStraight;
                                targetCell.right_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.right_.currPathInfo_.horizontal_ = true;
                                if (targetCell.right_.next_ == null && !ReferenceEquals(targetCell.right_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.right_;
                                    OpenCellsEnd_ = targetCell.right_;
                                }
                            }
                        } else {
                            if (targetCell.up_ != null && targetCell.up_.currPathInfo_.g_ > newGStraight) {
                                targetCell.up_.currPathInfo_.g_ = newGStraight;
                                targetCell.up_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.up_.currPathInfo_.horizontal_ = false;
                                if (targetCell.up_.next_ == null && !ReferenceEquals(targetCell.up_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.up_;
                                    OpenCellsEnd_ = targetCell.up_;
                                }
                            }
                            if (targetCell.down_ != null && targetCell.down_.currPathInfo_.g_ > newGStraight) {
                                targetCell.down_.currPathInfo_.g_ = newGStraight;
                                targetCell.down_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.down_.currPathInfo_.horizontal_ = false;
                                if (targetCell.down_.next_ == null && !ReferenceEquals(targetCell.down_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.down_;
                                    OpenCellsEnd_ = targetCell.down_;
                                }
                            }
                            if (targetCell.left_ != null && targetCell.left_.currPathInfo_.g_ > newGDiag) {
                                targetCell.left_.currPathInfo_.g_ = newGDiag;
                                targetCell.left_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.left_.currPathInfo_.horizontal_ = true;
                                if (targetCell.left_.next_ == null && !ReferenceEquals(targetCell.left_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.left_;
                                    OpenCellsEnd_ = targetCell.left_;
                                }
                            }
                            if (targetCell.right_ != null && targetCell.right_.currPathInfo_.g_ > newGDiag) {
                                targetCell.right_.currPathInfo_.g_ = newGDiag;
                                targetCell.right_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.right_.currPathInfo_.horizontal_ = true;
                                if (targetCell.right_.next_ == null && !ReferenceEquals(targetCell.right_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.right_;
                                    OpenCellsEnd_ = targetCell.right_;
                                }
                            }
                        }
                    } else {
                        // Interior case: the same relaxation as above, without null checks.
                        if (targetCell.currPathInfo_.horizontal_) {
                            if (targetCell.up_.currPathInfo_.g_ > newGDiag) {
                                targetCell.up_.currPathInfo_.g_ = newGDiag;
                                targetCell.up_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.up_.currPathInfo_.horizontal_ = false;
                                if (targetCell.up_.next_ == null && !ReferenceEquals(targetCell.up_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.up_;
                                    OpenCellsEnd_ = targetCell.up_;
                                }
                            }
                            if (targetCell.down_.currPathInfo_.g_ > newGDiag) {
                                targetCell.down_.currPathInfo_.g_ = newGDiag;
                                targetCell.down_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.down_.currPathInfo_.horizontal_ = false;
                                if (targetCell.down_.next_ == null && !ReferenceEquals(targetCell.down_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.down_;
                                    OpenCellsEnd_ = targetCell.down_;
                                }
                            }
                            if (targetCell.left_.currPathInfo_.g_ > newGStraight) {
                                targetCell.left_.currPathInfo_.g_ = newGStraight;
                                targetCell.left_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.left_.currPathInfo_.horizontal_ = true;
                                if (targetCell.left_.next_ == null && !ReferenceEquals(targetCell.left_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.left_;
                                    OpenCellsEnd_ = targetCell.left_;
                                }
                            }
                            if (targetCell.right_.currPathInfo_.g_ > newGStraight) {
                                targetCell.right_.currPathInfo_.g_ = newGStraight;
                                targetCell.right_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.right_.currPathInfo_.horizontal_ = true;
                                if (targetCell.right_.next_ == null && !ReferenceEquals(targetCell.right_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.right_;
                                    OpenCellsEnd_ = targetCell.right_;
                                }
                            }
                        } else {
                            if (targetCell.up_.currPathInfo_.g_ > newGStraight) {
                                targetCell.up_.currPathInfo_.g_ = newGStraight;
                                targetCell.up_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.up_.currPathInfo_.horizontal_ = false;
                                if (targetCell.up_.next_ == null && !ReferenceEquals(targetCell.up_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.up_;
                                    OpenCellsEnd_ = targetCell.up_;
                                }
                            }
                            if (targetCell.down_.currPathInfo_.g_ > newGStraight) {
                                targetCell.down_.currPathInfo_.g_ = newGStraight;
                                targetCell.down_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.down_.currPathInfo_.horizontal_ = false;
                                if (targetCell.down_.next_ == null && !ReferenceEquals(targetCell.down_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.down_;
                                    OpenCellsEnd_ = targetCell.down_;
                                }
                            }
                            if (targetCell.left_.currPathInfo_.g_ > newGDiag) {
                                targetCell.left_.currPathInfo_.g_ = newGDiag;
                                targetCell.left_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.left_.currPathInfo_.horizontal_ = true;
                                if (targetCell.left_.next_ == null && !ReferenceEquals(targetCell.left_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.left_;
                                    OpenCellsEnd_ = targetCell.left_;
                                }
                            }
                            if (targetCell.right_.currPathInfo_.g_ > newGDiag) {
                                targetCell.right_.currPathInfo_.g_ = newGDiag;
                                targetCell.right_.currPathInfo_.toGoal_ = targetCell;
                                targetCell.right_.currPathInfo_.horizontal_ = true;
                                if (targetCell.right_.next_ == null && !ReferenceEquals(targetCell.right_, OpenCellsEnd_)) {
                                    OpenCellsEnd_.next_ = targetCell.right_;
                                    OpenCellsEnd_ = targetCell.right_;
                                }
                            }
                        }
                    }
                    // Unlinks the head only now: had it been popped before expansion while also
                    // the tail, cells appended after it would hang off it and be unreachable from
                    // OpenCells_.
                    OpenCells_.next_ = OpenCells_.next_.next_;
                    // Clearing next_ lets this cell be queued again if its cost later drops. After
                    // a link, targetCell is the linked cell, so the clear goes through its
                    // teleportLink_, which is the popped cell when links point both ways.
                    if (targetCell.teleportLink_ == null) {
                        targetCell.next_ = null;
                    } else {
                        targetCell.teleportLink_.next_ = null;
                    }
                }
            }
        }

        /// <summary>
        /// Visits every cell row by row, pointing currPathInfo_ at the given layer and marking it
        /// unreached with DEFAULT_G.
        /// </summary>
        private void setPathInfosToLayer(int layer) {
            NavGridCell colStart = cells_[0];
            while (colStart != null) {
                NavGridCell cell = colStart;
                while (cell != null) {
                    cell.currPathInfo_ = cell.pathInfos_[layer];
                    cell.currPathInfo_.g_ = DEFAULT_G;
                    cell = cell.right_;
                }
                colStart = colStart.down_;
            }
        }

        /// <summary>
        /// Walks the cells a segment from start to end crosses and returns true at the first with
        /// weight_ of 1000 or more. Both ends must be inside the grid, because the looked-up cells
        /// are dereferenced. The walk stops when it reaches end's cell.
        /// </summary>
        public bool hitObstacle(Vector2 start, Vector2 end) {
            float xDiff = end.x - start.x;
            float yDiff = end.y - start.y;
            NavGridCell cell = getCell(start);
            if (cell.weight_ >= 1000f) {
                return true;
            }
            // A zero-length segment only tests start's cell, which already passed above, so it
            // returns false.
            if (xDiff == 0f && yDiff == 0f) {
                return cell.weight_ >= 1000f;
            }
            NavGridCell finalCell = getCell(end);
            // Vertical and horizontal segments step straight along one neighbour chain; decreasing
            // y follows up_, the lower-y neighbour.
            if (xDiff == 0f) {
                if (yDiff < 0f) {
                    while (!ReferenceEquals(cell, finalCell)) {
                        cell = cell.up_;
                        if (cell.weight_ >= 1000f) {
                            return true;
                        }
                    }
                } else {
                    while (!ReferenceEquals(cell, finalCell)) {
                        cell = cell.down_;
                        if (cell.weight_ >= 1000f) {
                            return true;
                        }
                    }
                }
            } else if (yDiff == 0f) {
                if (xDiff < 0f) {
                    while (!ReferenceEquals(cell, finalCell)) {
                        cell = cell.left_;
                        if (cell.weight_ >= 1000f) {
                            return true;
                        }
                    }
                } else {
                    while (!ReferenceEquals(cell, finalCell)) {
                        cell = cell.right_;
                        if (cell.weight_ >= 1000f) {
                            return true;
                        }
                    }
                }
            } else {
                // General case: tracks the last boundary crossed and the next vertical (xNext) and
                // horizontal (yNext) grid lines ahead in the direction of travel.
                LastIntersection_.x = start.x;
                LastIntersection_.y = start.y;
                if (xDiff < 0f) {
                    if (yDiff < 0f) {
                        float xNext = cell.pos_.x - halfSize_;
                        float yNext = cell.pos_.y - halfSize_;
                        while (!ReferenceEquals(cell, finalCell)) {
                            // Each remainder is the fraction of the whole segment still needed to
                            // reach that line from the last crossing. The smaller one tells which
                            // boundary comes first, and ties step vertically.
                            float horRemainder = (xNext - LastIntersection_.x) / xDiff;
                            float verRemainder = (yNext - LastIntersection_.y) / yDiff;
                            if (horRemainder < verRemainder) {
                                cell = cell.left_;
                                LastIntersection_.x = xNext;
                                LastIntersection_.y = LastIntersection_.y + (horRemainder * yDiff);
                                xNext -= cellSize_;
                            } else {
                                cell = cell.up_;
                                LastIntersection_.x = LastIntersection_.x + (verRemainder * xDiff);
                                LastIntersection_.y = yNext;
                                yNext -= cellSize_;
                            }
                            if (cell.weight_ >= 1000f) {
                                return true;
                            }
                        }
                    } else {
                        float xNext = cell.pos_.x - halfSize_;
                        float yNext = cell.pos_.y + halfSize_;
                        while (!ReferenceEquals(cell, finalCell)) {
                            float horRemainder = (xNext - LastIntersection_.x) / xDiff;
                            float verRemainder = (yNext - LastIntersection_.y) / yDiff;
                            if (horRemainder < verRemainder) {
                                cell = cell.left_;
                                LastIntersection_.x = xNext;
                                LastIntersection_.y = LastIntersection_.y + (horRemainder * yDiff);
                                xNext -= cellSize_;
                            } else {
                                cell = cell.down_;
                                LastIntersection_.x = LastIntersection_.x + (verRemainder * xDiff);
                                LastIntersection_.y = yNext;
                                yNext += cellSize_;
                            }
                            if (cell.weight_ >= 1000f) {
                                return true;
                            }
                        }
                    }
                } else if (yDiff < 0f) {
                    // Example with cellSize 2 (this is the yDiff > 0 branch below, but the method
                    // is the same): start (0.5, 0.5), end (3.5, 1.5). Then xNext = 2 and yNext =
                    // 2, horRemainder = 1.5 / 3 = 0.5 and verRemainder = 1.5 / 1 = 1.5. The walk
                    // steps right, the crossing becomes (2, 1) and xNext becomes 4, and end's cell
                    // is reached.
                    float xNext = cell.pos_.x + halfSize_;
                    float yNext = cell.pos_.y - halfSize_;
                    while (!ReferenceEquals(cell, finalCell)) {
                        float horRemainder = (xNext - LastIntersection_.x) / xDiff;
                        float verRemainder = (yNext - LastIntersection_.y) / yDiff;
                        if (horRemainder < verRemainder) {
                            cell = cell.right_;
                            LastIntersection_.x = xNext;
                            LastIntersection_.y = LastIntersection_.y + (horRemainder * yDiff);
                            xNext += cellSize_;
                        } else {
                            cell = cell.up_;
                            LastIntersection_.x = LastIntersection_.x + (verRemainder * xDiff);
                            LastIntersection_.y = yNext;
                            yNext -= cellSize_;
                        }
                        if (cell.weight_ >= 1000f) {
                            return true;
                        }
                    }
                } else {
                    float xNext = cell.pos_.x + halfSize_;
                    float yNext = cell.pos_.y + halfSize_;
                    while (!ReferenceEquals(cell, finalCell)) {
                        float horRemainder = (xNext - LastIntersection_.x) / xDiff;
                        float verRemainder = (yNext - LastIntersection_.y) / yDiff;
                        if (horRemainder < verRemainder) {
                            cell = cell.right_;
                            LastIntersection_.x = xNext;
                            LastIntersection_.y = LastIntersection_.y + (horRemainder * yDiff);
                            xNext += cellSize_;
                        } else {
                            cell = cell.down_;
                            LastIntersection_.x = LastIntersection_.x + (verRemainder * xDiff);
                            LastIntersection_.y = yNext;
                            yNext += cellSize_;
                        }
                        if (cell.weight_ >= 1000f) {
                            return true;
                        }
                    }
                }
            }
            // Reached only when every crossed cell, end's included, weighs less than 1000.
            return false;
        }
    }
}
