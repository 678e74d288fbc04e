/*
 * The fonts the game's texts use, loaded by name from Resources/Fonts on first use.
 */
using UnityEngine;
using TMPro;

namespace Gfx {
  public static class Fonts {
    public static readonly TMP_FontAsset DEFAULT = Resources.Load<TMP_FontAsset>("Fonts/Default");
    public static readonly TMP_FontAsset MONO = Resources.Load<TMP_FontAsset>("Fonts/Mono");
    public static readonly TMP_FontAsset TALES = Resources.Load<TMP_FontAsset>("Fonts/Tales");
  }
}
