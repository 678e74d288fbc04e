using System.Collections.Generic;

using Util;

namespace Nav {
  /// <summary>
  /// Details that a raycast checked.
  /// </summary>
  public class NavGridRayResult {
    public readonly List<NavGridCell> cells_ = new List<NavGridCell>();
    
    internal NavGridRayResult() {
    }
  }
}
