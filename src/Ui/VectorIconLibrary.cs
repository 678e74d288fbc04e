/*
 * Builds small icon outlines as VectorArt in a given color, scaled by a floored size. Each builder
 * fills the shared Points_ scratch list, creates the art from it and then clears the list, so the
 * next call starts from an empty list. The reject and close builders use one cross-shaped outline,
 * and the accept builder uses a six-point outline.
 */
using Gfx;
using Ui;
using Util;
using Scene;
using Input;
using Collision;
using Math;

using UnityEngine;

using System.Collections.Generic;

namespace Ui {
  public static class VectorIconLibrary {
    private static List<Vector2> Points_ = new List<Vector2>();

    public static Graphic CreateAcceptGraphic(float size, Color color) {
      // Flooring keeps the scale whole. Size 12.7 becomes 12, which gives the points (-12,-2),
      // (-8,2), (-4,-2), (8,10), (12,6) and (-4,-10).
      size = Mathf.Floor(size);
      Points_.Add(new Vector2(-size, -size * 1.0f / 6.0f));
      Points_.Add(new Vector2(-size * 2.0f / 3.0f, size * 1.0f / 6.0f));
      Points_.Add(new Vector2(-size / 3.0f, -size * 1.0f / 6.0f));
      Points_.Add(new Vector2(size * 2.0f / 3.0f, size * 5.0f / 6.0f));
      Points_.Add(new Vector2(size, size * 1.0f / 2.0f));
      Points_.Add(new Vector2(-size / 3.0f, -size * 5.0f / 6.0f));

      VectorArt output = new VectorArt(Points_, true, ColorUtil.CLEAR, 0f, color);
      Points_.Clear();

      return output;
    }

    public static Graphic CreateRejectGraphic(float size, Color color) {
      size = Mathf.Floor(size);
      // The points use half, which is five sixths of the floored size. Size 12 gives half 10, so
      // the outline reaches ±10 on both axes.
      float half = size * 5.0f / 6.0f;
      // Twelve points trace a diagonal cross: each arm end has two points at half and two thirds
      // of half, and the four inner corners lie one third of half from the centre on an axis.
      Points_.Add(new Vector2(-half, half * 2.0f/3.0f));
      Points_.Add(new Vector2(-half * 2.0f/3.0f, half));
      Points_.Add(new Vector2(0.0f, half * 1.0f/3.0f));
      Points_.Add(new Vector2(half * 2.0f/3.0f, half));
      Points_.Add(new Vector2(half, half * 2.0f/3.0f));
      Points_.Add(new Vector2(half * 1.0f/3.0f, 0.0f));
      Points_.Add(new Vector2(half, -half * 2.0f/3.0f));
      Points_.Add(new Vector2(half * 2.0f/3.0f, -half));
      Points_.Add(new Vector2(0.0f, -half * 1.0f/3.0f));
      Points_.Add(new Vector2(-half * 2.0f/3.0f, -half));
      Points_.Add(new Vector2(-half, -half * 2.0f/3.0f));
      Points_.Add(new Vector2(-half * 1.0f/3.0f, 0.0f));

      VectorArt output = new VectorArt(Points_, true, ColorUtil.CLEAR, 0f, color);
      Points_.Clear();

      return output;
    }

    public static Graphic CreateCloseGraphic(float size, Color color) {
      size = Mathf.Floor(size);
      // Produces the same twelve-point outline as CreateRejectGraphic.
      float half = size * 5.0f / 6.0f;
      Points_.Add(new Vector2(-half, half * 2.0f/3.0f));
      Points_.Add(new Vector2(-half * 2.0f/3.0f, half));
      Points_.Add(new Vector2(0.0f, half * 1.0f/3.0f));
      Points_.Add(new Vector2(half * 2.0f/3.0f, half));
      Points_.Add(new Vector2(half, half * 2.0f/3.0f));
      Points_.Add(new Vector2(half * 1.0f/3.0f, 0.0f));
      Points_.Add(new Vector2(half, -half * 2.0f/3.0f));
      Points_.Add(new Vector2(half * 2.0f/3.0f, -half));
      Points_.Add(new Vector2(0.0f, -half * 1.0f/3.0f));
      Points_.Add(new Vector2(-half * 2.0f/3.0f, -half));
      Points_.Add(new Vector2(-half, -half * 2.0f/3.0f));
      Points_.Add(new Vector2(-half * 1.0f/3.0f, 0.0f));

      VectorArt output = new VectorArt(Points_, true, ColorUtil.CLEAR, 0f, color);
      Points_.Clear();

      return output;
    }
  }
}
