/*
 * A side in combat: each Team is one bit (flag_), so targeters and stat alterers name the teams they affect as a mask.
 */
using Util;

namespace Combat {
  public sealed class Team : CustomFlag<Team> {
    public Team(string name) : base(name) { }
  }
}
