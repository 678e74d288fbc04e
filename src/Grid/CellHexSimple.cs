/*
 * A concrete hex cell with no added data, closing CellHex's self-referencing type parameter.
 */
namespace Grid {
  public class CellHexSimple : CellHex<CellHexSimple> {
    public CellHexSimple(GridHex<CellHexSimple> grid, UnityEngine.Vector2 pos, int col, int row) : base(grid, pos, col, row) {
    }
  }
}
