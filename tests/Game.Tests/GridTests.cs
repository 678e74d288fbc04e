// Tests of the hex grid: neighbours at a distance and in a line, through the cells and through GridHexUtil on coordinates.
using System.Collections.Generic;
using System.Linq;
using Grid;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class GridTests {
		private const float R = 10;
		private static readonly float Step = Math.MathUtil.SQRT_3 * R; // between neighbouring centres

		private class SimpleGrid : GridHex<CellHexSimple> {
			/// <summary>
			/// A 7 by 7 grid of hexagons with radius R placed from (100,50), so (3,3) is its middle
			/// cell.
			/// </summary>
			public SimpleGrid() : base(new Vector2(100, 50), R, 7, 7) {}
			protected override CellHexSimple createCell(Vector2 pos, int col, int row) {
				return new CellHexSimple(this, pos, col, row);
			}
		}

		/// <summary>
		/// Sorting by x then y lets lists be compared whatever order the methods add cells in.
		/// </summary>
		private static List<Vector2Int> Sorted(IEnumerable<Vector2Int> coords) {
			return coords.OrderBy(c => c.x).ThenBy(c => c.y).ToList();
		}

		[Fact]
		public void HexGridGivesNeighborsAtADistance() {
			SimpleGrid grid = new SimpleGrid();
			CellHexSimple center = grid.getCell(3, 3);
			// A point 0.8 R right of the centre is still in that cell, being under the hexagon's
			// inner radius √3/2 R ≈ 0.87 R.
			Assert.Equal(new Vector2Int(3, 3), grid.getCoords(center.getPosition() + new Vector2(R * 0.8f, 0)));

			List<CellHexSimple> linked = new List<CellHexSimple>();
			center.addNeighbors(linked);
			Assert.Equal(6, linked.Count);
			Assert.All(linked, n => Assert.Equal(Step, Math.Vector2Util.Dist(n.getPosition(), center.getPosition()), 3));

			// Within 2 steps: the centres no further than 2 * Step (the third ring starts at 4.5 R)
			List<CellHexSimple> near = new List<CellHexSimple>();
			center.addNeighborsAtDistance(near, 2);
			List<Vector2Int> expected = Sorted(grid.getCells()
				.Where(c => Math.Vector2Util.Dist(c.getPosition(), center.getPosition()) < 2 * Step + 0.1f)
				.Select(c => c.getGridCoords()));
			// 1 + 6 + 12 = 19: the centre, the first ring and the second, all inside the 7 by 7
			// grid.
			Assert.Equal(19, expected.Count);
			Assert.Equal(expected, Sorted(near.Select(c => c.getGridCoords())));

			List<Vector2Int> coords = new List<Vector2Int>();
			// GridHexUtil works on coordinates alone and must give the same 19 cells as the grid's
			// cells.
			GridHexUtil.addNeighborsAtDistance(new Vector2Int(3, 3), 2, coords);
			Assert.Equal(expected, Sorted(coords));
		}

		[Fact]
		public void HexGridGivesNeighborsInALine() {
			SimpleGrid grid = new SimpleGrid();
			CellHexSimple center = grid.getCell(3, 3);
			List<CellHexSimple> line = new List<CellHexSimple>();
			center.addNeighborsInLine(line);

			// The centres that lie on one of the 6 directions across the hexagons' edges
			List<Vector2Int> expected = Sorted(grid.getCells().Where(c => {
				Vector2 d = c.getPosition() - center.getPosition();
				// Adding 30 degrees turns the six directions at 30, 90, ..., 330 degrees into
				// multiples of 60.
				float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg + 30;
				return d.magnitude < 0.1f || Mathf.Abs(Mathf.Round(angle / 60) * 60 - angle) < 0.1f;
			}).Select(c => c.getGridCoords()));
			// Each of the 6 directions holds 3 cells before the grid's edge, so 1 + 6 × 3 = 19.
			Assert.Equal(19, expected.Count);
			Assert.Equal(expected, Sorted(line.Select(c => c.getGridCoords())));

			List<Vector2Int> coords = new List<Vector2Int>();
			GridHexUtil.addNeighborsInLine(new Vector2Int(3, 3), 20, coords);
			// With a length of 20 the coordinate version runs past the grid, so coordinates for
			// which getCell gives null are dropped before comparing.
			Assert.Equal(expected, Sorted(coords.Where(c => grid.getCell(c) != null)));
		}
	}
}
