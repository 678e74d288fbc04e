/*
 * Tells whether the screen asks for high resolution art: a screen taller than the 1080 pixel
 * design height shows its art enlarged, so it gets the high resolution variants.
 */
using UnityEngine;

namespace Gfx {
  public static class ResDependentConstants {
    public const int DESIGN_HEIGHT = 1080;

    public static bool IsHighRes() {
      return Screen.height > DESIGN_HEIGHT;
    }
  }
}
