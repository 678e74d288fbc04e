/*
 * Coordinate steps on the flat-top hex grid GridHex lays out: column c, row r sits at
 * (1.5 c, sqrt(3) r) cell radii from the first cell, odd columns half a row higher. "Top" is +y.
 * Also the neighbourhood walks of CellHex on bare coordinates, for cells that may be off the grid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Grid {
  public static class GridHexUtil {
    public static Vector2Int getTopGridHexCoords(Vector2Int coords) {
      return new Vector2Int(coords.x, coords.y + 1);
    }

    public static Vector2Int getBotGridHexCoords(Vector2Int coords) {
      return new Vector2Int(coords.x, coords.y - 1);
    }

    public static Vector2Int getLeftTopGridHexCoords(Vector2Int coords) {
      return new Vector2Int(coords.x - 1, coords.y + (coords.x & 1));
    }

    public static Vector2Int getLeftBotGridHexCoords(Vector2Int coords) {
      return new Vector2Int(coords.x - 1, coords.y - 1 + (coords.x & 1));
    }

    public static Vector2Int getRightTopGridHexCoords(Vector2Int coords) {
      return new Vector2Int(coords.x + 1, coords.y + (coords.x & 1));
    }

    public static Vector2Int getRightBotGridHexCoords(Vector2Int coords) {
      return new Vector2Int(coords.x + 1, coords.y - 1 + (coords.x & 1));
    }

    /// <summary>
    /// The start and every coordinate within distance hex steps of it, ring by ring as CellHex does.
    /// </summary>
    public static void addNeighborsAtDistance(Vector2Int start, int distance, List<Vector2Int> outCoords) {
      outCoords.Add(start);
      for (int k = 1; k <= distance; k++) {
        Vector2Int curr = start;
        for (int i = 0; i < k; i++) {
          curr = getTopGridHexCoords(curr);
        }
        // Walk the ring clockwise from its top corner
        for (int side = 0; side < 6; side++) {
          for (int i = 0; i < k; i++) {
            outCoords.Add(curr);
            curr = step(curr, side);
          }
        }
      }
    }

    /// <summary>
    /// The start and up to maxDist coordinates along each of the 6 straight lines from it.
    /// </summary>
    public static void addNeighborsInLine(Vector2Int start, int maxDist, List<Vector2Int> outCoords) {
      outCoords.Add(start);
      for (int dir = 0; dir < 6; dir++) {
        Vector2Int curr = start;
        for (int i = 0; i < maxDist; i++) {
          curr = step(curr, dir);
          outCoords.Add(curr);
        }
      }
    }

    // Directions in clockwise order: rightBot, bot, leftBot, leftTop, top, rightTop
    private static Vector2Int step(Vector2Int coords, int dir) {
      switch (dir) {
        case 0: return getRightBotGridHexCoords(coords);
        case 1: return getBotGridHexCoords(coords);
        case 2: return getLeftBotGridHexCoords(coords);
        case 3: return getLeftTopGridHexCoords(coords);
        case 4: return getTopGridHexCoords(coords);
        default: return getRightTopGridHexCoords(coords);
      }
    }
  }
}
