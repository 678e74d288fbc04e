/*
 * Something a turret can aim at: a trackable position that tells its listeners when it dies.
 */
using Util;

namespace Combat {
  public interface ITargetable : ITrackable, IKillable<ITargetable> {
  }
}
