/*
 * Freeable grid contract: cells are looked up by world position, column and row, or coordinates,
 * and cells under a collision shape are returned or appended into caller collections.
 */
using System.Collections.Generic;
using Collision;
using Util;

namespace Grid {
	public interface IGrid<CellT> : IFreeable where CellT : ICell<CellT> {
		CellT getCell(UnityEngine.Vector2 pos);
		CellT getCell(int col, int row);
		CellT getCell(UnityEngine.Vector2Int coords);
		IReadOnlyList<CellT> getCells();
		List<CellT> getCells(CollisionShape shape);
		void addCells(CollisionShape shape, ICollection<CellT> outCells);
		void addCellIfPossible(UnityEngine.Vector2Int coords, ICollection<CellT> outCells);
		UnityEngine.Vector2Int getCoords(UnityEngine.Vector2 pos);
	}
}
