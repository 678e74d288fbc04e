/*
 * The look of a background: the maker that draws it, the padding kept on each side between the
 * background and its content, and the size of the arrow a popup window points with.
 */
using Gfx;
using Math;
using Scene;

namespace Ui {
  public class StyleBg {
    private BgMakerVector maker_;
    /// <summary>
    /// Per side: l_, r_, b_ and t_ each hold the padding of that side.
    /// </summary>
    public readonly AABBox padding_;
    public readonly float arrowSize_;

    public StyleBg(BgMakerVector maker, float padding, float arrowSize) {
      maker_ = maker;
      padding_ = new AABBox(padding, padding, padding, padding);
      arrowSize_ = arrowSize;
    }

    public Graphic createBg(AABBox bounds) {
      return maker_.createBg(bounds);
    }

    /// <summary>
    /// The object sits at the origin and its background covers bounds, so createBg(newBounds) can
    /// later replace the graphic in place.
    /// </summary>
    public GraphicSceneObject createBgObj(AABBox bounds, SceneType sceneType, ZGroup zGroup, float z) {
      Graphic bg = createBg(bounds);
      return new GraphicSceneObject(ref bg, sceneType, zGroup, z);
    }
  }
}
