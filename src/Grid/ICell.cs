/*
 * Freeable grid cell contract: integer grid coordinates, a world position, and neighbours appended
 * to a caller list.
 */
using System.Collections.Generic;

namespace Grid {
	public interface ICell<T> : Util.IFreeable where T : ICell<T> {
		UnityEngine.Vector2Int getGridCoords();
		UnityEngine.Vector2 getPosition();
		void addNeighbors(List<T> outCells);
	}
}
