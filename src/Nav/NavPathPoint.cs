using Util;

namespace Nav {
  /// <summary>
  /// A route point for a pathfinder.
  /// </summary>
  public class NavPathPoint {
    internal NavPathPointType type_;
    internal UnityEngine.Vector2 pos_;
    
    public NavPathPoint(UnityEngine.Vector2 pos, NavPathPointType type) {
      pos_ = pos;
      type_ = type;
    }
    
    public NavPathPointType getType() {
      return type_;
    }
    
    public UnityEngine.Vector2 getPosition() {
      return pos_;
    }
  }
  
  /// <summary>
  /// Types of points.
  /// </summary>
  public sealed class NavPathPointType : CustomEnum<NavPathPointType> {
    private NavPathPointType(string name) : base(name) {
    }
    
    /// <summary>
    /// Normal point.
    /// </summary>
    public static readonly NavPathPointType NORMAL =
      new NavPathPointType("NORMAL");
    
    /// <summary>
    /// Entrance to a portal.
    /// </summary>
    public static readonly NavPathPointType PORTAL_OPEN =
      new NavPathPointType("PORTAL_OPEN");
  }
}
