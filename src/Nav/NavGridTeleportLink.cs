/*
 * Joins two grid cells as a two-way teleport pair. The constructor points each cell's
 * teleportLink_ at the other, marks only the first cell as the start and flags the grid dirty so
 * that routes are rebuilt. free undoes all of this on both cells.
 */
using Util;

namespace Nav {
  /// <summary>
  /// Link between two NavGridCells.
  /// </summary>
  public class NavGridTeleportLink : IFreeable {
    
    private NavGridCell startCell_;
    private NavGridCell endCell_;
    private NavGrid gridRef_;
    
    public NavGridTeleportLink(NavGrid grid, UnityEngine.Vector2 firstCellPos, UnityEngine.Vector2 secondCellPos) {
      gridRef_ = grid;
      // Both positions must lie inside the grid; a position with no cell makes the assignments
      // below throw.
      startCell_ = grid.getCell(firstCellPos);
      endCell_ = grid.getCell(secondCellPos);
      
      startCell_.teleportLink_ = endCell_;
      endCell_.teleportLink_ = startCell_;
      
      startCell_.isTeleportLinkStart_ = true;
      endCell_.isTeleportLinkStart_ = false;
      
      grid.dirty();
    }
    
    public UnityEngine.Vector2 getFirstPos() {
      return startCell_.getPosition();
    }
    
    public UnityEngine.Vector2 getSecondPos() {
      return endCell_.getPosition();
    }
    
    /// <summary>
    /// Both cells are cleared unconditionally, so a cell that was re-linked elsewhere in the
    /// meantime loses that link too.
    /// </summary>
    public void free() {
      startCell_.teleportLink_ = null;
      endCell_.teleportLink_ = null;
      
      startCell_.isTeleportLinkStart_ = false;
      endCell_.isTeleportLinkStart_ = false;
      
      gridRef_.dirty();
    }
  }
}
