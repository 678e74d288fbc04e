/*
 * A rectangle of flat-top hexagonal cells: cols columns of rows cells, cell (0,0) at topLeft, each
 * next column 1.5 radii to the right and each next row sqrt(3) radii higher, odd columns half a row
 * higher still (see GridHexUtil). Creates the cells through createCell and links each to its 6
 * neighbours.
 */
using System.Collections.Generic;
using Collision;
using Math;
using UnityEngine;

namespace Grid {
  public abstract class GridHex<T> : IGrid<T> where T : CellHex<T> {
    private readonly Vector2 topLeft_;
    private readonly float cellRadius_;
    private readonly int cols_;
    private readonly int rows_;
    /// <summary>
    /// Cells are stored column-major in the order the constructor loops add them, so cell (col,
    /// row) sits at index col * rows_ + row. With rows_ = 4, cell (2, 1) is at index 9, which is
    /// how getCell(int, int) finds it.
    /// </summary>
    private readonly List<T> cells_ = new List<T>();

    protected GridHex(Vector2 topLeft, float cellRadius, int cols, int rows) {
      topLeft_ = topLeft;
      cellRadius_ = cellRadius;
      cols_ = cols;
      rows_ = rows;
      for (int col = 0; col < cols; col++) {
        for (int row = 0; row < rows; row++) {
          // createCell is called from this base constructor, so a subclass's constructor body has
          // not run yet when each cell is made; only its field initializers have.
          cells_.Add(createCell(getCellPosition(col, row), col, row));
        }
      }
      // The neighbours are linked in a second pass because a neighbour may only be created later
      // in the first. Coordinates off the grid come back null from getCell, so edge cells keep
      // null links.
      foreach (T cell in cells_) {
        Vector2Int coords = cell.getGridCoords();
        cell.top_ = getCell(GridHexUtil.getTopGridHexCoords(coords));
        cell.bot_ = getCell(GridHexUtil.getBotGridHexCoords(coords));
        cell.leftTop_ = getCell(GridHexUtil.getLeftTopGridHexCoords(coords));
        cell.leftBot_ = getCell(GridHexUtil.getLeftBotGridHexCoords(coords));
        cell.rightTop_ = getCell(GridHexUtil.getRightTopGridHexCoords(coords));
        cell.rightBot_ = getCell(GridHexUtil.getRightBotGridHexCoords(coords));
      }
    }

    protected abstract T createCell(Vector2 pos, int col, int row);

    private Vector2 getCellPosition(int col, int row) {
      float rowHeight = MathUtil.SQRT_3 * cellRadius_;
      // (col & 1) is 0 for even and 1 for odd columns. With radius 2, cell (1, 0) lands at topLeft
      // + (3, 0.5 * sqrt(3) * 2), about (3, 1.732). Columns and rows outside the grid give
      // positions too, which getCoords uses.
      return topLeft_ + new Vector2(col * 1.5f * cellRadius_, (row + (col & 1) * 0.5f) * rowHeight);
    }

    public float getCellRadius() {
      return cellRadius_;
    }

    public T getCell(int col, int row) {
      // Out-of-range coordinates return null rather than throwing, and the neighbour linking and
      // the position lookups rely on that.
      if (col < 0 || col >= cols_ || row < 0 || row >= rows_) {
        return null;
      }
      return cells_[col * rows_ + row];
    }

    public T getCell(Vector2Int coords) {
      return getCell(coords.x, coords.y);
    }

    public T getCell(Vector2 pos) {
      return getCell(getCoords(pos));
    }

    public IReadOnlyList<T> getCells() {
      return cells_;
    }

    public List<T> getCells(CollisionShape shape) {
      List<T> res = new List<T>();
      addCells(shape, res);
      return res;
    }

    public void addCells(CollisionShape shape, ICollection<T> outCells) {
      // Every cell is tested against the shape, so the cost grows with the cell count. outCells is
      // only appended to, and what it already holds stays.
      foreach (T cell in cells_) {
        if (cell.collidesWithShape(shape)) {
          outCells.Add(cell);
        }
      }
    }

    public void addCellIfPossible(Vector2Int coords, ICollection<T> outCells) {
      T cell = getCell(coords);
      if (cell != null) {
        outCells.Add(cell);
      }
    }

    /// <summary>
    /// Coordinates of the hexagon that holds pos (the nearest cell centre); they may lie off the grid.
    /// </summary>
    public Vector2Int getCoords(Vector2 pos) {
      Vector2 rel = pos - topLeft_;
      // Rounding x alone can pick the wrong column near the slanted hexagon edges, so the columns
      // on each side are also tried. In each column, the row is rounded after removing that
      // column's half-row offset, and the nearest centre wins. With radius 1 and rel (1.6, 0.9),
      // approxCol is 1 and its row is round(0.52 - 0.5) = 0, centre (1.5, 0.866). Columns 0 and 2
      // give row 1, centres (0, 1.732) and (3, 1.732), both farther, so the result is (1, 0).
      int approxCol = Mathf.RoundToInt(rel.x / (1.5f * cellRadius_));
      Vector2Int best = default(Vector2Int);
      // Starting at float.MaxValue makes the first candidate always taken.
      float bestDistSqrd = float.MaxValue;
      for (int col = approxCol - 1; col <= approxCol + 1; col++) {
        int row = Mathf.RoundToInt(rel.y / (MathUtil.SQRT_3 * cellRadius_) - (col & 1) * 0.5f);
        float distSqrd = (getCellPosition(col, row) - pos).sqrMagnitude;
        if (distSqrd < bestDistSqrd) {
          bestDistSqrd = distSqrd;
          best = new Vector2Int(col, row);
        }
      }
      return best;
    }

    public void free() {
      foreach (T cell in cells_) {
        cell.free();
      }
      // Each cell is freed before the list is emptied, so the grid keeps no references to them.
      cells_.Clear();
    }
  }
}
