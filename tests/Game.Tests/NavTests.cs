// Tests of NavGrid: paths around an obstacle that a NavGridPath follows, goals clamped and joined, the walls-off check.
using System.Collections.Generic;
using Nav;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class NavTests {
		// 5x5 cells of size 1 around (0,0): cell centres at -2..2 on each axis
		private static NavGrid CreateGrid() {
			return new NavGrid(1, 5, 5);
		}

		[Fact]
		public void NavGridBuildsPathsAroundAnObstacleAndAPathFollowsOne() {
			NavGrid grid = CreateGrid();
			// A wall down the middle column, open only at y = 2
			for (int y = -2; y <= 1; y++) {
				NavGridCellObjectArea.CreateObstacle(grid, new Vector2(0, y));
			}
			// A shape covering one cell exactly marks that cell alone, not the ones it touches
			Assert.Single(grid.getCellsInShape(new Collision.CollisionPoly(new Vector2(1, 1), new Vector2(0.5f, 0.5f))));
			NavGridGoalObject goal = grid.createGoalObject(new Vector2(-2, -2), false);
			Vector2 start = new Vector2(2, -2);
			Assert.InRange(grid.getDistanceFromGoal(start), 10f, 14f);

			NavGridPath path = grid.createPath(start, 0, true, 0);
			bool done = false, teleported = false;
			for (int i = 0; i < 200 && !done; i++) {
				done = path.move(0.25f, ref teleported);
				Assert.False(grid.getCell(path.getPosition()).isObstacle());
			}
			Assert.True(done);
			Assert.Equal(goal.getPosition(), path.getPosition());
		}

		[Fact]
		public void GoalsClampIntoTheGridAndJoinPathsThatPassedThem() {
			NavGrid grid = CreateGrid();
			Assert.Equal(new Vector2(2, 2), grid.createGoalObject(new Vector2(10, 10), true).getPosition());

			NavGridPath path = grid.createPath(new Vector2(2, 2), 0, true, 0);
			bool teleported = false;
			Assert.True(path.move(1, ref teleported));
			// A goal that goes before the one the path reached must still be visited
			NavGridGoalObject first = grid.createGoalObject(new Vector2(-2, -2), false);
			Assert.Equal(first.getGoalLayer(), path.getCurrentGoal());
		}

		[Fact]
		public void PathsStayInTheGridWithinTheirWeightedBudgetAndDoneAtTheirLastGoal() {
			NavGrid grid = CreateGrid();
			grid.createGoalObject(new Vector2(-2, -2), false);
			// A path that may not wall, started and put outside the grid
			NavGridPath noWall = grid.createPath(new Vector2(50, 50), 0, false, 0);
			noWall.setPosition(new Vector2(-50, 50));
			Assert.NotNull(grid.getCell(noWall.getPosition()));
			// A path that ignores collisions, moved onto its goal and on again
			NavGridPath free = grid.createPathIgnoreCollisions(new Vector2(1, -2), 0);
			bool teleported = false;
			Assert.False(free.move(3, ref teleported));
			Assert.True(free.move(1, ref teleported));

			// Out of a heavy cell, the minimum move costs that cell's weight
			NavGrid row = new NavGrid(1, 1, 5);
			row.createGoalObject(new Vector2(-2, 0), false);
			new NavGridCellObjectArea(row, new Vector2(2, 0), NavGridCellObjectAreaType.ONE_BY_ONE, 3, 1);
			NavGridPath heavy = row.createPath(new Vector2(2, 0), 0, true, 0.5f);
			heavy.move(1.9f, ref teleported);
			Assert.InRange(heavy.getPosition().x, 1f, 1.1f);
		}

		[Fact]
		public void WallsOffTestLeavesNoObstacleBehind() {
			NavGrid grid = CreateGrid();
			grid.createGoalObject(new Vector2(-2, -2), false);
			grid.createNoWallObject(new Vector2(2, -2));
			List<NavGridCell> column = new List<NavGridCell>();
			for (int y = -2; y <= 2; y++) {
				column.Add(grid.getCell(new Vector2(0, y)));
			}
			Assert.True(grid.wallsOff(column));
			Assert.False(column[2].isObstacle());
			Assert.False(grid.isWalled());
		}
	}
}
