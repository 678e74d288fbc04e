/*
 * A Graphic drawn from a polygon: a filled mesh of the polygon in the fill colour on the root
 * object and, when the line width is above 0, an outline strip in the line colour on a child
 * object. The outline is built by TiledGraphic's border and line code, so each renderer keeps its
 * own colour and initial alpha. Every vertex carries its colour, so alpha and tint go through the
 * mesh colours.
 */
using System.Collections.Generic;

using UnityEngine;

using Math;
using Util;

namespace Gfx {
  public class VectorArt : Graphic {
    static Material MaterialRef_ = null;
    static Material MATERIAL {
      get {
        if (MaterialRef_ == null) {
          MaterialRef_ = new Material(Shader.Find("Sprites/Default"));
        }
        return MaterialRef_;
      }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ExpPlayModeResetStatics() {
      MaterialRef_ = null;
    }

    // Outline only, closed.
    public VectorArt(List<Vector2> points, Color lineColor, float lineWidth) :
      this(points, true, lineColor, lineWidth, ColorUtil.CLEAR) { }

    public VectorArt(float l, float r, float b, float t, Color lineColor, float lineWidth, Color fillColor) :
      this(new AABBox(l, r, b, t), lineColor, lineWidth, fillColor) { }

    public VectorArt(AABBox box, Color lineColor, float lineWidth, Color fillColor) :
      this(ListUtil.Create(box.topLeft_, box.topRight_, box.bottomRight_, box.bottomLeft_), true,
           lineColor, lineWidth, fillColor) { }

    public VectorArt(List<Vector2> points, bool closed, Color lineColor, float lineWidth, Color fillColor) {
      if (EditorUtilWrapper.IN_GAME_MODE) {
        GameObject gameObj = createMeshObject("VectorArt");
        Color32[] fillColors = new Color32[points.Count];
        for (int i = 0; i < fillColors.Length; ++i) {
          fillColors[i] = fillColor;
        }
        TiledGraphic.setMesh(PolygonUtil.To3D(points), new Vector2[points.Count], fillColors,
                             PolygonUtil.Triangulate(points), gameObj.GetComponent<MeshFilter>().mesh);

        if (lineWidth > 0f) {
          GameObject lineObj = createMeshObject("VectorArtLine");
          Mesh lineMesh = lineObj.GetComponent<MeshFilter>().mesh;
          if (points.Count >= 3) {
            var borderVerts = PolygonUtil.To3D(PolygonUtil.GetBorderVertices(points, lineWidth, closed));
            TiledGraphic.setShapeBorder(borderVerts, lineWidth, closed, lineColor, lineMesh);
          } else if (points.Count == 2) {
            TiledGraphic.setLine(points[0], points[1], lineWidth, lineColor, lineMesh);
          } else {
            throw new System.Exception("Cannot create VectorArt from a single point");
          }
          lineObj.transform.SetParent(gameObj.transform, false);
        }
        setGameObject(gameObj);
      }
    }

    static GameObject createMeshObject(string name) {
      GameObject gameObj = new GameObject(name, new System.Type[] { typeof(MeshRenderer), typeof(MeshFilter) });
      gameObj.GetComponent<MeshRenderer>().sharedMaterial = MATERIAL;
      return gameObj;
    }
  }
}
