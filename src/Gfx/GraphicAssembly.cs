/*
 * Builds a graphic whose root object carries a SpriteRenderer and whose children come from loaded
 * GraphicAssemblyInfo entries, each added through addChild(Graphic).
 */
using System.Collections.Generic;

using UnityEngine;

using Loading;

namespace Gfx {

public class GraphicAssembly : Graphic {

  public GraphicAssembly() {
    if (Util.EditorUtilWrapper.IN_GAME_MODE) {
      setGameObject(new GameObject("Assembly", typeof(SpriteRenderer)));
    }
  }

  // Copy Constructor
  public GraphicAssembly(GraphicAssembly o) : base(o) { }

  private static List<Loadable> GetLoadableParams() {
    var loadables = new List<Loadable>();
    loadables.Add(LoadableList.CreateInstance<GraphicAssemblyInfo>(
      "GraphicInfos", null, SetGraphics)
    );
    return loadables;
  }

  private static void SetGraphics(
    object target,
    List<GraphicAssemblyInfo> graphics
  ) {
    var gfxAssembly = target as GraphicAssembly;
    for (int i = 0, size = graphics.Count; i < size; ++i) {
      var info = graphics[i];
      // addChild clones info.gfx_, so the loaded graphic itself is not reparented.
      gfxAssembly.addChild(info.gfx_);
    }
  }

  /// <summary>
  /// Keeps copies typed as GraphicAssembly.
  /// </summary>
  public override object Clone() {
    return new GraphicAssembly(this);
  }
}

}
