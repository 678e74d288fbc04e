/*
 * Builds textured meshes for a Graphic. One kind is a rectangle whose UVs repeat the material's
 * texture at a given scale and offset. The other is a strip of quads along a list of points, or a
 * single quad for two points. Each constructor works only in game mode: it creates a GameObject
 * with a MeshRenderer and MeshFilter, fills the filter's mesh through setShapeBorder, setLine or
 * setMesh, assigns the material and passes the object to setGameObject. Two lazily built static
 * materials hold a one-pixel-wide texture column that is white in the middle and fades at both
 * ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Math;
using Util;

namespace Gfx {
  public class TiledGraphic: Graphic {
    /// <summary>
    /// Both caches stay null until their property is first read, and they are cleared again at play
    /// start.
    /// </summary>
    static Material FakeAAMaterialRef_ = null;
    static Material LowResFakeAAMaterialRef_ = null;
    public static Material FAKE_AA_MATERIAL {
      get {
        // Create the feather material if we have not made one yet
        if (FakeAAMaterialRef_ == null) {
          FakeAAMaterialRef_ = CreateFakeAAMaterial();
        }
        return FakeAAMaterialRef_;
      }
    }
    public static Material LOW_RES_FAKE_AA_MATERIAL {
      get {
        if (LowResFakeAAMaterialRef_ == null) {
          LowResFakeAAMaterialRef_ = CreateLowResFakeAAMaterial();
        }
        return LowResFakeAAMaterialRef_;
      }
    }

    /// <summary>
    /// Runs at subsystem registration, before the scene loads, so the next property read builds
    /// fresh materials instead of reusing references from an earlier play session.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ExpPlayModeResetStatics() {
      FakeAAMaterialRef_ = null;
      LowResFakeAAMaterialRef_ = null;
    }

    /// <summary>
    /// The texture is 16 rows tall at high resolution and 8 otherwise. The two end rows on each
    /// side use the 1/3 and 2/3 colors and all the middle rows are plain white.
    /// </summary>
    static Material CreateFakeAAMaterial() {
      // Create our texture to act as the fake AA background border
      var color0 = ColorUtil.CreateColor(ColorUtil.WHITE, 1f / 3f);
      var color1 = ColorUtil.CreateColor(ColorUtil.WHITE, 2f / 3f);
      var color2 = ColorUtil.WHITE;
      Texture2D texture;
      if (ResDependentConstants.IsHighRes()) {
        texture = new Texture2D(1, 16, TextureFormat.ARGB32, false);
        texture.SetPixel(0, 0, color0);
        texture.SetPixel(0, 1, color1);
        texture.SetPixel(0, 2, color2);
        texture.SetPixel(0, 3, color2);
        texture.SetPixel(0, 4, color2);
        texture.SetPixel(0, 5, color2);
        texture.SetPixel(0, 6, color2);
        texture.SetPixel(0, 7, color2);
        texture.SetPixel(0, 8, color2);
        texture.SetPixel(0, 9, color2);
        texture.SetPixel(0, 10, color2);
        texture.SetPixel(0, 11, color2);
        texture.SetPixel(0, 12, color2);
        texture.SetPixel(0, 13, color2);
        texture.SetPixel(0, 14, color1);
        texture.SetPixel(0, 15, color0);
      } else {
        texture = new Texture2D(1, 8, TextureFormat.ARGB32, false);
        texture.SetPixel(0, 0, color0);
        texture.SetPixel(0, 1, color1);
        texture.SetPixel(0, 2, color2);
        texture.SetPixel(0, 3, color2);
        texture.SetPixel(0, 4, color2);
        texture.SetPixel(0, 5, color2);
        texture.SetPixel(0, 6, color1);
        texture.SetPixel(0, 7, color0);
      }
      // Apply uploads the SetPixel writes. Without it the material would show the texture's
      // initial contents.
      texture.Apply();

      Material fakeAAMaterialRef = new Material(Shader.Find("Sprites/Default"));
      fakeAAMaterialRef.mainTexture = texture;
      // Bilinear filtering blends neighbouring rows, so the steps between end and middle rows
      // become a gradient along the texture's V axis.
      fakeAAMaterialRef.mainTexture.filterMode = FilterMode.Bilinear;
      return fakeAAMaterialRef;
    }

    /// <summary>
    /// Always builds the 8-row texture, whatever the resolution check returns.
    /// </summary>
    static Material CreateLowResFakeAAMaterial() {
      // Create our texture to act as the fake AA background border
      var color0 = ColorUtil.CreateColor(ColorUtil.WHITE, 1f / 3f);
      var color1 = ColorUtil.CreateColor(ColorUtil.WHITE, 2f / 3f);
      var color2 = ColorUtil.WHITE;
      Texture2D texture;
      texture = new Texture2D(1, 8, TextureFormat.ARGB32, false);
      texture.SetPixel(0, 0, color0);
      texture.SetPixel(0, 1, color1);
      texture.SetPixel(0, 2, color2);
      texture.SetPixel(0, 3, color2);
      texture.SetPixel(0, 4, color2);
      texture.SetPixel(0, 5, color2);
      texture.SetPixel(0, 6, color1);
      texture.SetPixel(0, 7, color0);
      texture.Apply();

      Material fakeAAMaterialRef = new Material(Shader.Find("Sprites/Default"));
      fakeAAMaterialRef.mainTexture = texture;
      fakeAAMaterialRef.mainTexture.filterMode = FilterMode.Bilinear;
      return fakeAAMaterialRef;
    }

    public TiledGraphic(AABBox dimensions, Material material) :
      this(dimensions, material, 1f, Vector2Util.ZERO) {
    }

    public TiledGraphic(AABBox dimensions, Material material, float tileScale) :
      this(dimensions, material, tileScale, Vector2Util.ZERO) {
    }

    public TiledGraphic(AABBox dimensions, Material material, Vector2 tileOffset) :
      this(dimensions, material, 1f, tileOffset) {
    }

    /// <summary>
    /// The UV extent is the box size in texture pixels divided by tileScale. For example, a box 256
    /// wide with a 64-pixel texture at scale 1 gives U from 0 to 4. At scale 2 it gives 0 to 2,
    /// with each tile twice as large. The offset is multiplied by tileScale and divided by the
    /// texture size, so an offset of 32 on a 64-pixel texture at scale 1 shifts U by 0.5.
    /// </summary>
    public TiledGraphic(AABBox dimensions, Material material, float tileScale, Vector2 tileOffset) {
      // Outside game mode no object is built and setGameObject is never called.
      if (EditorUtilWrapper.IN_GAME_MODE) {
        GameObject gameObject = new GameObject("TiledGraphic", new System.Type[] { typeof(MeshRenderer), typeof(MeshFilter) });
        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

        float width = dimensions.width_ / (material.mainTexture.width * tileScale);
        float height = dimensions.height_ / (material.mainTexture.height * tileScale);
        tileOffset = new Vector2((tileOffset.x * tileScale) / material.mainTexture.width, (tileOffset.y * tileScale) / material.mainTexture.height);
        // The UV order matches the vertices below: topLeft, topRight, bottomRight, bottomLeft.
        Vector2[] faceUvs = new Vector2[] {
          tileOffset + Vector2Util.ZERO,
          tileOffset + new Vector2(width, 0),
          tileOffset + new Vector2(width, height),
          tileOffset + new Vector2(0, height)
        };

        Vector3[] vertices = new Vector3[] {
          dimensions.topLeft_,
          dimensions.topRight_,
          dimensions.bottomRight_,
          dimensions.bottomLeft_
        };

        Color32[] colors32 = new Color32[] {
          ColorUtil.WHITE,
          ColorUtil.WHITE,
          ColorUtil.WHITE,
          ColorUtil.WHITE
        };
        // The two triangles split the quad along the topLeft to bottomRight diagonal.
        int[] indices = new int[] {
          0,1,2,
          0,2,3
        };

        // Reading meshFilter.mesh gives this filter its own mesh instance, which setMesh then
        // fills.
        setMesh(vertices, faceUvs, colors32, indices, meshFilter.mesh);

        // sharedMaterial assigns the given material itself rather than a per-renderer copy.
        meshRenderer.sharedMaterial = material;

        setGameObject(gameObject);
      }
    }

    public TiledGraphic(List<Vector2> points, Material material, float lineWidth) :
      this(points, material, lineWidth, ColorUtil.WHITE, true) {
    }

    public TiledGraphic(List<Vector2> points, Material material, float lineWidth, Color color) :
      this(points, material, lineWidth, color, true) {
    }

    public TiledGraphic(List<Vector2> points, Material material, float lineWidth, Color color, bool closed) {
      if (EditorUtilWrapper.IN_GAME_MODE) {
        GameObject gameObject = new GameObject("TiledLineGraphic", new System.Type[] { typeof(MeshRenderer), typeof(MeshFilter) });
        Renderer meshRenderer = gameObject.GetComponent<Renderer>();
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

        // Three or more points become a border strip, and exactly two become one quad. Zero or one
        // point throws, after the GameObject has already been created.
        if (points.Count >= 3) {
          var borderVerts = PolygonUtil.To3D(PolygonUtil.GetBorderVertices(points, lineWidth, closed));
          setShapeBorder(borderVerts, lineWidth, closed, color, meshFilter.mesh);
        } else if (points.Count == 2) {
          setLine(points[0], points[1], lineWidth, color, meshFilter.mesh);
        } else {
          throw new System.Exception("Cannot create VectorArt from a single point");
        }
        meshRenderer.sharedMaterial = material;

        setGameObject(gameObject);
      }
    }

    /// <summary>
    /// Treats the vertices as consecutive pairs, one pair per point. Pair i gets U = i with V = 0
    /// and 1, so the texture repeats once per segment along the strip and spans its width once. The
    /// index array has room for one quad per pair. The loop fills all but the last quad's six
    /// entries, and the closed case uses those six. When the strip is open they stay zero and form
    /// degenerate triangles that draw nothing.
    /// </summary>
    internal static void setShapeBorder(Vector3[] vertices, float lineWidth, bool closed, Color32 color, Mesh target) {
      int vertEgdes = vertices.Length / 2;
      var colors = new Color32[vertices.Length];
      var uvs = new Vector2[vertices.Length];
      var indices = new int[vertEgdes * 6];
      // Starts at -1 because every write pre-increments it, so the first index lands at 0.
      int currIndice = -1;
      colors[0] = color;
      colors[1] = color;
      uvs[0] = Vector2Util.ZERO;
      uvs[1] = Vector2Util.UNIT_Y;

      int lastIndice = vertices.Length - 1;
      // Joins the last pair (lastIndice - 1, lastIndice) back to the first pair (0, 1) with two
      // triangles.
      if (closed) {
        indices[++currIndice] = 0;
        indices[++currIndice] = lastIndice;
        indices[++currIndice] = 1;
        indices[++currIndice] = 0;
        indices[++currIndice] = lastIndice - 1;
        indices[++currIndice] = lastIndice;
      }
      //since the view can be xz or xy,
      //the visual points will be the outer points on the axis
      for (int i = 1; i < vertEgdes; ++i) {
        int pairStart = i * 2;
        colors[pairStart] = color;
        colors[pairStart + 1] = color;
        uvs[pairStart] = new Vector2((float)i, 0);
        uvs[pairStart + 1] = new Vector2((float)i, 1);

        // Two triangles bridge the previous pair (pairStart - 2, pairStart - 1) and this pair
        // (pairStart, pairStart + 1).
        indices[++currIndice] = pairStart;
        indices[++currIndice] = pairStart - 1;
        indices[++currIndice] = pairStart + 1;
        indices[++currIndice] = pairStart;
        indices[++currIndice] = pairStart - 2;
        indices[++currIndice] = pairStart - 1;
      }
      setMesh(vertices, uvs, colors, indices, target);
    }

    internal static void setLine(Vector2 start, Vector2 end, float borderWidth, Color32 color, Mesh target) {
      // Scaling the unit perpendicular by half the width puts each start or end corner pair
      // borderWidth apart. If start equals end, Normalize leaves a zero vector and all four
      // corners collapse onto one point.
      Vector2 forward = end - start;
      forward.Normalize();
      Vector2 right = forward.PerpCopy();
      right *= .5f * borderWidth;
      Vector3[] lineVerts = new Vector3[4];
      lineVerts[0] = start - right;
      lineVerts[1] = start + right;
      lineVerts[2] = end - right;
      lineVerts[3] = end + right;

      Vector2[] lineFaceUVs = new Vector2[4];
      // U runs from 0 at start to 1 at end, and V from 0 to 1 across the width.
      lineFaceUVs[0] = Vector2Util.ZERO;
      lineFaceUVs[1] = Vector2Util.UNIT_Y;
      lineFaceUVs[2] = Vector2Util.UNIT_X;
      lineFaceUVs[3] = Vector2Util.ONE;

      int[] indices = new int[6];
      // Triangles 0-1-3 and 0-3-2 cover the quad split along its start-left to end-right diagonal.
      indices[0] = 0;
      indices[1] = 1;
      indices[2] = 3;
      indices[3] = 0;
      indices[4] = 3;
      indices[5] = 2;

      Color32[] lineColors32 = new Color32[4];
      lineColors32[0] = color;
      lineColors32[1] = color;
      lineColors32[2] = color;
      lineColors32[3] = color;
      setMesh(lineVerts, lineFaceUVs, lineColors32, indices, target);
    }

    /// <summary>
    /// Clear comes first so that triangles left from earlier contents cannot point past a shorter
    /// new vertex array. Vertices are set before triangles for the same reason. The uv and color
    /// arrays must match the vertex count, and recalculated bounds keep culling correct.
    /// </summary>
    internal static void setMesh(Vector3[] verts, Vector2[] uvs, Color32[] colors, int[] indices, Mesh target) {
      target.Clear();
      target.vertices = verts;
      target.triangles = indices;
      target.colors32 = colors;
      target.uv = uvs;
      target.RecalculateNormals();
      target.RecalculateBounds();
    }
  }
}
