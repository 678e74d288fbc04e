// Tests of the hex-map game: each clue kind on a small grid, the secret-hex search, and a win and a loss by clicking hexes.
using System.Collections.Generic;
using System.Reflection;
using Game.Core;
using Loading;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class MapTests {
		static MapTests() {
			LoadableMgr.Instance_.init(false);
			InputHost.Start();
		}

		static ConstraintData Clue(string name) {
			return Library<LibraryConstraint, ConstraintData>.Instance_.getElement(name);
		}

		static T Field<T>(object obj, string name) {
			return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
		}

		// A 7x7 grid with one Tree in its middle: each clue kind's valid hexes, gathered from the
		// landmarks, are the hexes that validate themselves, and only those.
		[Theory]
		[InlineData("Near", 3, 5, 3, 6)]  // two steps up, three steps up
		[InlineData("Sight", 3, 0, 5, 5)] // down the column, off every line
		[InlineData("North", 3, 5, 3, 1)] // above, below
		public void EachClueKindGathersTheHexesItValidates(string clue, int col, int row, int badCol, int badRow) {
			MapGrid grid = new MapGrid(Vector2.zero, 45, 7, 7);
			LandmarkTag tree = LandmarkTag.Parse("Tree");
			LandmarkData treeData = Library<LibraryLandmarks, LandmarkData>.Instance_.getElement("Tree");
			List<Landmark> landmarks = new List<Landmark> { new Landmark(treeData, grid.getCell(3, 3)) };

			HashSet<Hex> gathered = Clue(clue).gatherValid(landmarks, tree);
			foreach (Hex hex in grid.getCells()) {
				Assert.Equal(gathered.Contains(hex), Clue(clue).isValidFrom(hex, tree));
			}
			Assert.Contains(grid.getCell(col, row), gathered);
			Assert.DoesNotContain(grid.getCell(badCol, badRow), gathered);
			landmarks[0].free();
			grid.free();
		}

		static Map NewGame(out Hex secret, out List<System.Tuple<ConstraintData, LandmarkTag>> clues) {
			GameMgr.Instance_.endGame();
			GameMgr.Instance_.startNewGame();
			Map map = GameMgr.Instance_.getGame().getMap();
			secret = Field<Hex>(map, "idealUniqueHex_");
			clues = Field<List<System.Tuple<ConstraintData, LandmarkTag>>>(map, "uniquenessConstraints_");
			return map;
		}

		[Fact]
		public void TheSecretHexIsTheOnlyOneAllItsCluesFit() {
			Map map = NewGame(out Hex secret, out var clues);
			Assert.True(map.hasAUniqueHex());
			Assert.InRange(clues.Count, 3, 5);
			foreach (Hex hex in map.getGridRef().getCells()) {
				bool fitsAll = clues.TrueForAll(c => c.Item1.isValidFrom(hex, c.Item2));
				Assert.Equal(hex == secret, fitsAll);
			}
		}

		[Fact]
		public void ClickingTheSecretHexWins() {
			Map map = NewGame(out Hex secret, out _);
			map.onClickedHex(secret);
			Assert.NotNull(Field<object>(GameMgr.Instance_.getGame().getUiMgr(), "endGameGfxObj_"));
		}

		[Fact]
		public void ThreeWrongHexesLose() {
			Map map = NewGame(out Hex secret, out _);
			UiMgr ui = GameMgr.Instance_.getGame().getUiMgr();
			Hex wrong = map.getGridRef().getCells()[0] == secret ? map.getGridRef().getCells()[1] : map.getGridRef().getCells()[0];
			map.onClickedHex(wrong);
			map.onClickedHex(wrong);
			Assert.Null(Field<object>(ui, "winningIndicatorGfxObj_"));
			map.onClickedHex(wrong);
			Assert.NotNull(Field<object>(ui, "winningIndicatorGfxObj_"));
			map.onClickedHex(secret);
			Assert.Null(Field<object>(ui, "endGameGfxObj_"));
		}
	}
}
