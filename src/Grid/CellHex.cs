/*
 * A hexagonal grid cell that is also a collidable polygon, linked to up to six adjacent cells
 * through the top_, bot_, leftTop_, leftBot_, rightTop_ and rightBot_ fields. There are two kinds
 * of neighborhood query. The line queries follow those links from cell to cell. The distance
 * queries instead compute coordinates with GridHexUtil and ask grid_ for the cell at each one.
 * Each query exists both as a method that appends to a caller's collection and as a lazy iterator,
 * and the two forms visit the same cells in the same order. The self-referencing parameter T lets
 * links and results be typed as the concrete cell class.
 */
namespace Grid {
  using System.Collections.Generic;
  using Collision;
  using UnityEngine;
  using Util;
  using Math;

  /// <summary>
  /// T must be the deriving class itself, because the "this as T" casts below yield null for any
  /// other type.
  /// </summary>
  public class CellHex<T> : CollidableObject<T>, ICell<T>, IFreeable where T : CellHex<T> {
    /// <summary>
    /// Column and row within grid_, returned by getGridCoords and used as the start of the distance
    /// queries.
    /// </summary>
    public readonly int col_;
    public readonly int row_;
    /// <summary>
    /// Cell center as given at construction; debugDraw outlines the hexagon around it.
    /// </summary>
    public readonly UnityEngine.Vector2 pos_;
    /// <summary>
    /// Adjacent cells, null where a side has no neighbor; every traversal below stops at the first
    /// null link.
    /// </summary>
    internal T top_;
    internal T bot_;
    internal T leftTop_;
    internal T leftBot_;
    internal T rightTop_;
    internal T rightBot_;

    /// <summary>
    /// Supplies the cell radius and resolves coordinates to cells for the distance queries.
    /// </summary>
    private GridHex<T> grid_;
    /// <summary>
    /// Vertex directions with the left and right vertices on the horizontal axis, so the top and
    /// bottom edges are flat; scaled by the cell radius they give the outline used for collision
    /// and for debug drawing.
    /// </summary>
    private static UnityEngine.Vector2 UNIT_TOP_LEFT = new UnityEngine.Vector2(-0.5f, MathUtil.HALF_SQRT_3);
    private static UnityEngine.Vector2 UNIT_TOP_RIGHT = new UnityEngine.Vector2(0.5f, MathUtil.HALF_SQRT_3);
    private static UnityEngine.Vector2 UNIT_RIGHT = new UnityEngine.Vector2(1, 0);
    private static UnityEngine.Vector2 UNIT_BOT_RIGHT = new UnityEngine.Vector2(0.5f, -MathUtil.HALF_SQRT_3);
    private static UnityEngine.Vector2 UNIT_BOT_LEFT = new UnityEngine.Vector2(-0.5f, -MathUtil.HALF_SQRT_3);
    private static UnityEngine.Vector2 UNIT_LEFT = new UnityEngine.Vector2(-1, 0);

    /// <summary>
    /// Builds the collision polygon from the six scaled directions in clockwise order, starting at
    /// the top-left vertex and centered on the origin.
    /// </summary>
    public CellHex(GridHex<T> grid, UnityEngine.Vector2 pos, int col, int row) : 
        base(new CollisionPoly(new UnityEngine.Vector2[] {
          grid.getCellRadius() * UNIT_TOP_LEFT, grid.getCellRadius() * UNIT_TOP_RIGHT, grid.getCellRadius() * UNIT_RIGHT,
          grid.getCellRadius() * UNIT_BOT_RIGHT, grid.getCellRadius() * UNIT_BOT_LEFT, grid.getCellRadius() * UNIT_LEFT })) {
      grid_ = grid;
      col_ = col;
      row_ = row;
      pos_ = pos;
      // The vertices were built around the origin, so this moves the shape onto the cell center.
      moveTo(pos_);
    }

    /// <summary>
    /// Uses a prebuilt shape as it stands: the center is read from the shape's current position and
    /// no moveTo follows, so the shape must already be placed.
    /// </summary>
    public CellHex(GridHex<T> grid, CollisionShape shape, int col, int row) : base(shape) {
      grid_ = grid;
      col_ = col;
      row_ = row;
      pos_ = shape.getPosition();
    }

    public Vector2Int getGridCoords() {
      return new Vector2Int(col_, row_);
    }

    /// <summary>
    /// Appends up to six adjacent cells without clearing outCells; missing sides are skipped, so a
    /// cell on the grid edge adds fewer.
    /// </summary>
    public void addNeighbors(List<T> outCells) {
      if (top_ != null) {
        outCells.Add(top_);
      }
      if (bot_ != null) {
        outCells.Add(bot_);
      }
      if (leftTop_ != null) {
        outCells.Add(leftTop_);
      }
      if (leftBot_ != null) {
        outCells.Add(leftBot_);
      }
      if (rightTop_ != null) {
        outCells.Add(rightTop_);
      }
      if (rightBot_ != null) {
        outCells.Add(rightBot_);
      }
    }

    /// <summary>
    /// Goes in a straight line from any direction.
    /// </summary>
    public void addNeighborsInLine(ICollection<T> outCells) {
      // Adds this cell first, then walks each direction in turn (top, leftTop, leftBot, bot,
      // rightBot, rightTop), following the same link at every step until it is null. The result is
      // the six straight rays through this cell.
      outCells.Add(this as T);
      T curr = top_;
      while (curr != null) {
        outCells.Add(curr);
        curr = curr.top_;
      }
      curr = leftTop_;
      while (curr != null) {
        outCells.Add(curr);
        curr = curr.leftTop_;
      }
      curr = leftBot_;
      while (curr != null) {
        outCells.Add(curr);
        curr = curr.leftBot_;
      }
      curr = bot_;
      while (curr != null) {
        outCells.Add(curr);
        curr = curr.bot_;
      }
      curr = rightBot_;
      while (curr != null) {
        outCells.Add(curr);
        curr = curr.rightBot_;
      }
      curr = rightTop_;
      while (curr != null) {
        outCells.Add(curr);
        curr = curr.rightTop_;
      }
    }
    
    /// <summary>
    /// Goes in a straight line from any direction.
    /// </summary>
    public IEnumerable<T> iterateNeighborsInLine() {
      // Lazy form of addNeighborsInLine that yields the same cells in the same order; links are
      // read only as the caller advances, so changes made to them during iteration affect what
      // comes next.
      yield return this as T;
      T curr = top_;
      while (curr != null) {
        yield return curr;
        curr = curr.top_;
      }
      curr = leftTop_;
      while (curr != null) {
        yield return curr;
        curr = curr.leftTop_;
      }
      curr = leftBot_;
      while (curr != null) {
        yield return curr;
        curr = curr.leftBot_;
      }
      curr = bot_;
      while (curr != null) {
        yield return curr;
        curr = curr.bot_;
      }
      curr = rightBot_;
      while (curr != null) {
        yield return curr;
        curr = curr.rightBot_;
      }
      curr = rightTop_;
      while (curr != null) {
        yield return curr;
        curr = curr.rightTop_;
      }
    }

    /// <summary>
    /// Adds this cell, then covers rings 1 to distance in six sectors. In each sector the outer
    /// loop steps j+1 cells along one direction to a corner. The inner loop then adds j more cells
    /// along the direction two turns clockwise, stopping before the next sector's corner. Each
    /// sector therefore gives 1+2+...+distance coordinates, so distance 2 yields 1 + 6*3 = 19
    /// candidates, and distance 0 or less adds only this cell. Candidates are built even past the
    /// grid edge and are all handed to grid_.addCellIfPossible.
    /// </summary>
    public void addNeighborsAtDistance(ICollection<T> outCells, int distance) {
      outCells.Add(this as T);
      Vector2Int start = getGridCoords();
      Vector2Int straightHex = GridHexUtil.getTopGridHexCoords(start);
      // First sector: the corner lies j+1 steps toward the top, and the rest of that ring is
      // reached by stepping toward rightBot.
      for (int j = 0; j < distance; j++) {
        grid_.addCellIfPossible(straightHex, outCells);
        Vector2Int cwHex = GridHexUtil.getRightBotGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          grid_.addCellIfPossible(cwHex, outCells);
          cwHex = GridHexUtil.getRightBotGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getTopGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getRightTopGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        grid_.addCellIfPossible(straightHex, outCells);
        Vector2Int cwHex = GridHexUtil.getBotGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          grid_.addCellIfPossible(cwHex, outCells);
          cwHex = GridHexUtil.getBotGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getRightTopGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getRightBotGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        grid_.addCellIfPossible(straightHex, outCells);
        Vector2Int cwHex = GridHexUtil.getLeftBotGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          grid_.addCellIfPossible(cwHex, outCells);
          cwHex = GridHexUtil.getLeftBotGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getRightBotGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getBotGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        grid_.addCellIfPossible(straightHex, outCells);
        Vector2Int cwHex = GridHexUtil.getLeftTopGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          grid_.addCellIfPossible(cwHex, outCells);
          cwHex = GridHexUtil.getLeftTopGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getBotGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getLeftBotGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        grid_.addCellIfPossible(straightHex, outCells);
        Vector2Int cwHex = GridHexUtil.getTopGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          grid_.addCellIfPossible(cwHex, outCells);
          cwHex = GridHexUtil.getTopGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getLeftBotGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getLeftTopGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        grid_.addCellIfPossible(straightHex, outCells);
        Vector2Int cwHex = GridHexUtil.getRightTopGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          grid_.addCellIfPossible(cwHex, outCells);
          cwHex = GridHexUtil.getRightTopGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getLeftTopGridHexCoords(straightHex);
      }
    }

    /// <summary>
    /// Lazy form of addNeighborsAtDistance with the same coordinate order; each coordinate goes to
    /// grid_.getCell, and only results that are T are yielded, so a null result is skipped.
    /// </summary>
    public IEnumerable<T> iterateNeighborsOverDistance(int distance) {
      yield return this as T;
      Vector2Int start = getGridCoords();
      Vector2Int straightHex = GridHexUtil.getTopGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        if (grid_.getCell(straightHex) is T cell) {
          yield return cell;
        }
        Vector2Int cwHex = GridHexUtil.getRightBotGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          if (grid_.getCell(cwHex) is T cell2) {
            yield return cell2;
          }
          cwHex = GridHexUtil.getRightBotGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getTopGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getRightTopGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        if (grid_.getCell(straightHex) is T cell) {
          yield return cell;
        }
        Vector2Int cwHex = GridHexUtil.getBotGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          if (grid_.getCell(cwHex) is T cell2) {
            yield return cell2;
          }
          cwHex = GridHexUtil.getBotGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getRightTopGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getRightBotGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        if (grid_.getCell(straightHex) is T cell) {
          yield return cell;
        }
        Vector2Int cwHex = GridHexUtil.getLeftBotGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          if (grid_.getCell(cwHex) is T cell2) {
            yield return cell2;
          }
          cwHex = GridHexUtil.getLeftBotGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getRightBotGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getBotGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        if (grid_.getCell(straightHex) is T cell) {
          yield return cell;
        }
        Vector2Int cwHex = GridHexUtil.getLeftTopGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          if (grid_.getCell(cwHex) is T cell2) {
            yield return cell2;
          }
          cwHex = GridHexUtil.getLeftTopGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getBotGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getLeftBotGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        if (grid_.getCell(straightHex) is T cell) {
          yield return cell;
        }
        Vector2Int cwHex = GridHexUtil.getTopGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          if (grid_.getCell(cwHex) is T cell2) {
            yield return cell2;
          }
          cwHex = GridHexUtil.getTopGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getLeftBotGridHexCoords(straightHex);
      }

      straightHex = GridHexUtil.getLeftTopGridHexCoords(start);
      for (int j = 0; j < distance; j++) {
        if (grid_.getCell(straightHex) is T cell) {
          yield return cell;
        }
        Vector2Int cwHex = GridHexUtil.getRightTopGridHexCoords(straightHex);
        for (int i = 0; i < j; i++) {
          if (grid_.getCell(cwHex) is T cell2) {
            yield return cell2;
          }
          cwHex = GridHexUtil.getRightTopGridHexCoords(cwHex);
        }
        straightHex = GridHexUtil.getLeftTopGridHexCoords(straightHex);
      }
    }

    /// <summary>
    /// Outlines the hexagon around pos_ using the grid's current cell radius rather than the
    /// collision shape, and passes time on to the debug drawer.
    /// </summary>
    public void debugDraw(UnityEngine.Color color, Scene.SceneType scene, float time) {
      float radius = grid_.getCellRadius();
      Gfx.Graphic gfx = new Gfx.VectorArt(ListUtil.Create(
        pos_ + UNIT_TOP_LEFT * radius,
        pos_ + UNIT_TOP_RIGHT * radius,
        pos_ + UNIT_RIGHT * radius,
        pos_ + UNIT_BOT_RIGHT * radius,
        pos_ + UNIT_BOT_LEFT * radius,
        pos_ + UNIT_LEFT * radius),
        color, 2);
      Scene.SceneObject sceneObject = new Gfx.GraphicSceneObject(ref gfx, scene);
      Scene.DebugDrawer.Instance_.draw(ref sceneObject, time);
    }

    /// <summary>
    /// For example, a CellHexSimple at column 3, row 4 prints "CellHexSimple:(3, 4)".
    /// </summary>
    public override string ToString() {
      return string.Format("{0}:({1}, {2})", GetType().Name, col_, row_);
    }

    public override void free() {
      base.free();
    }
  }
}
