/*
 * Fixed set of scene kinds, each tied to the Unity layer of the same name, a one-bit culling mask
 * for that layer, and a list of viewport types registered against it.
 */
using Util;
using Gfx;
using Input;
using Collision;
using Math;

using UnityEngine;

using System;
using System.Collections.Generic;

namespace Scene {
  public sealed class SceneType : CustomEnum<SceneType> {
    public static readonly SceneType DEFAULT = new SceneType("DEFAULT");
    public static readonly SceneType MENU    = new SceneType("MENU");
    public static readonly SceneType OVERLAY = new SceneType("OVERLAY");
    public static readonly SceneType SIZE    = new SceneType("SIZE");
    internal static readonly SceneType COVER    = new SceneType("COVER");

    internal int cullingMask_;
    internal int layer_;

    internal List<ViewportType> viewportTypes_ = new List<ViewportType>();

    private SceneType(string name) : base(name) {
      layer_         = LayerMask.NameToLayer(name);
      // A layer index of 8 gives a culling mask of 1 << 8 = 256.
      cullingMask_   = 1 << layer_;

      // NameToLayer returns -1 for an unknown name, so each of these names needs a matching layer
      // or static initialisation of the class throws.
      if (layer_ < 0) {
        throw new Exception("Must Create a custom layer with the name " + name);
      }
    }

    internal void registerViewportType(ViewportType vType) {
      viewportTypes_.Add(vType);
    }

    public List<ViewportType> getViewportTypes() {
      // Returns a copy, so callers cannot change the registered list.
      return new List<ViewportType>(viewportTypes_);
    }
  }
}
