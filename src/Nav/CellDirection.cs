using Util;

namespace Nav {
	/**
	 * The 8 steps from a nav grid cell to its neighbours, plus MAIN (the cell itself).
	 * Rows grow downward on the grid (a cell's up_ is the row before it), so UP is yDiff -1.
	 * Their names are the tokens of the area descriptors (see NavGridCellObjectAreaType).
	 */
	public sealed class CellDirection : CustomEnum<CellDirection> {
		public static readonly CellDirection MAIN       = new CellDirection("M", 0, 0);
		public static readonly CellDirection UP         = new CellDirection("U", 0, -1);
		public static readonly CellDirection UP_RIGHT   = new CellDirection("UR", 1, -1);
		public static readonly CellDirection RIGHT      = new CellDirection("R", 1, 0);
		public static readonly CellDirection DOWN_RIGHT = new CellDirection("DR", 1, 1);
		public static readonly CellDirection DOWN       = new CellDirection("D", 0, 1);
		public static readonly CellDirection DOWN_LEFT  = new CellDirection("DL", -1, 1);
		public static readonly CellDirection LEFT       = new CellDirection("L", -1, 0);
		public static readonly CellDirection UP_LEFT    = new CellDirection("UL", -1, -1);

		internal int xDiff_;
		internal int yDiff_;

		private CellDirection() : base(null) {}

		private CellDirection(string name, int xDiff, int yDiff) : base(name) {
			xDiff_ = xDiff;
			yDiff_ = yDiff;
		}

		public static CellDirection GetCellDirection(string token) {
			return Parse(token);
		}
	}
}
