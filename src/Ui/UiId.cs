/*
 * Unique UI identifier; Clone copies the base id into a new instance.
 */
using Util;
using UnityEngine;

namespace Ui {
  public class UiId : UniqueId<UiId> {
    internal UiId() { }

    private UiId(UiId o) : base(o) { }

    public override object Clone() {
      return new UiId(this);
    }
  }
}
