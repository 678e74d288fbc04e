/*
 * Identifies one mover target; Clone copies it through the base copy constructor.
 */
using Util;

namespace Movement {

public class TargetId : UniqueId<TargetId> {
  public TargetId() : base() {
  }
  private TargetId(TargetId o) : base(o) {
  }
  public override object Clone() {
    return new TargetId(this);
  }
}

}  // namespace Movement
