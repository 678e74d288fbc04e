/*
 * Places popup windows next to an anchor rectangle inside a container and builds their outlines.
 * GetWindowBounds measures the free room on each side of the anchor and picks a side from the
 * allowed positions and the room ratios. It then sizes the window along that side, centred on the
 * anchor but pushed back inside the container, and rounds the result outward. The overloads only
 * unpack a style or border and may drop the chosen side. AddAnchoredWindowBgPoints turns an anchor
 * and a box into a seven-point arrow outline. The other helpers create a darkening backdrop and an
 * input blocker.
 */
using UnityEngine;

using System.Collections.Generic;

using Util;
using Gfx;
using Input;
using Scene;
using Collision;
using Math;

namespace Ui {
  /// <summary>
  /// Named set of sides a window may take, held as four flags that GetWindowBounds reads.
  /// ANY_POSITION allows all four sides, VERTICAL allows top and bottom, and HORIZONTAL allows left
  /// and right.
  /// </summary>
  public sealed class WindowPositions : CustomEnum<WindowPositions> {
    public static readonly WindowPositions ANY_POSITION =
      new WindowPositions("AnyPosition", true,  true,  true,  true );
    public static readonly WindowPositions LEFT =
      new WindowPositions("Left",        true,  false, false, false);
    public static readonly WindowPositions RIGHT =
      new WindowPositions("Right",       false, true,  false, false);
    public static readonly WindowPositions TOP =
      new WindowPositions("Top",         false, false, true,  false);
    public static readonly WindowPositions BOTTOM =
      new WindowPositions("Bottom",      false, false, false, true );
    public static readonly WindowPositions VERTICAL =
      new WindowPositions("Vertical",    false, false, true,  true );
    public static readonly WindowPositions HORIZONTAL =
      new WindowPositions("Horizontal",  true,  true,  false, false);

    internal bool canL_;
    internal bool canR_;
    internal bool canT_;
    internal bool canB_;

    WindowPositions(string name, bool canL, bool canR, bool canT, bool canB) : base(name) {
      canL_ = canL;
      canR_ = canR;
      canT_ = canT;
      canB_ = canB;
    }

    public bool canLeft()   { return canL_; }
    public bool canRight()  { return canR_; }
    public bool canTop()    { return canT_; }
    public bool canBottom() { return canB_; }
  }

  public static class WindowUtil {
    /// <summary>
    /// Keeps clamped arrow base points just inside the box edges, so a base never lands exactly on
    /// a corner vertex.
    /// </summary>
    private const float EDGE_EPSILON = 0.0009999999f;

    /// <summary>
    /// One graphic shared by every darkened backdrop: a box spanning ±100000 on both axes, filled
    /// with 65% black.
    /// </summary>
    private static readonly Gfx.Graphic DARKENED_BG_ART = new VectorArt(
      // NOTE: IOS really doesn't like 2x overdraw over the whole screen, so I trimmed these
      // margins WAY down. 100000 might seem excessive here, but is worth it to make it look right
      // on tablets. (It's over 10x height at 16:9)
      new AABBox(-100000f, 100000f, -100000f, 100000f),
      ColorUtil.CLEAR, 0f, ColorUtil.CreateColor(ColorUtil.BLACK, 0.65f)
    );

    public static GraphicSceneObject CreateDarkenedBg(SceneType sceneType, ZGroup zGroup, int z=0) {
      return CreateDarkenedBg(Vector2Util.ZERO, sceneType, zGroup, z);
    }

    /// <summary>
    /// Each call creates a new scene object that shares DARKENED_BG_ART.
    /// </summary>
    public static GraphicSceneObject CreateDarkenedBg(Vector2 pos, SceneType sceneType,
                                                      ZGroup zGroup, int z=0) {
      return new GraphicSceneObject(DARKENED_BG_ART, pos, sceneType, zGroup, z);
    }

    /// <summary>
    /// Centres the backdrop on the viewport's camera, which must be a Camera2D for the cast to
    /// succeed, and uses the viewport's scene type.
    /// </summary>
    public static GraphicSceneObject CreateDarkenedBg(ViewportType viewport, ZGroup zGroup,
                                                      int z=0) {
      return CreateDarkenedBg(((Camera2D)SceneMgr.Instance_.getCamera(viewport)).getPosition(),
                              viewport.getSceneType(), zGroup, z);
    }

    /// <summary>
    /// Builds an InteractiveObject over CollisionPoly.UNLIMITED for the given input flags, with a
    /// do-nothing callback and every other handler null.
    /// </summary>
    public static InteractiveObject CreateInteractionBlocker(SceneType sceneType, ZGroup zGroup,
                                                             uint inputFlags, int z=0) {
      return new InteractiveObject(CollisionPoly.UNLIMITED, sceneType, zGroup, z, inputFlags,
                                   false, FunctionUtil.DoNothing, null, null, null, null, null, null);
    }

    public static void GetWindowBounds(Vector2 contentDims, AABBox anchorBounds,
                                       AABBox containerBounds, WindowPositions allowedPositions,
                                       StyleBg style, ref Vector2 outAnchor,
                                       ref AABBox outBounds) {
      // The chosen side is written to a local and dropped.
      WindowPositions ignored = WindowPositions.ANY_POSITION;
      GetWindowBounds(contentDims, anchorBounds, containerBounds, allowedPositions,
                      style.arrowSize_, style.padding_, ref outAnchor, ref outBounds, ref ignored);
    }
    public static void GetWindowBounds(Vector2 contentDims, AABBox anchorBounds,
                                       AABBox containerBounds, WindowPositions allowedPositions,
                                       StyleBg style, ref Vector2 outAnchor, ref AABBox outBounds,
                                       ref WindowPositions outPosition) {
      // Forwards the style's arrow size and padding box.
      GetWindowBounds(contentDims, anchorBounds, containerBounds, allowedPositions,
                      style.arrowSize_, style.padding_, ref outAnchor, ref outBounds,
                      ref outPosition);
    }
    public static void GetWindowBounds(Vector2 contentDims, AABBox anchorBounds,
                                       AABBox containerBounds, WindowPositions allowedPositions,
                                       float arrowSize, float border, ref Vector2 outAnchor,
                                       ref AABBox outBounds) {
      WindowPositions ignored = WindowPositions.ANY_POSITION;
      // A single border width becomes the same padding on all four sides.
      GetWindowBounds(contentDims, anchorBounds, containerBounds, allowedPositions,
                      arrowSize, new AABBox(border, border, border, border), ref outAnchor,
                      ref outBounds, ref ignored);
    }
    public static void GetWindowBounds(Vector2 contentDims, AABBox anchorBounds,
                                       AABBox containerBounds, WindowPositions allowedPositions,
                                       float arrowSize, AABBox padding, ref Vector2 outAnchor,
                                       ref AABBox outBounds, ref WindowPositions outPosition) {
      // Okay, first we'll figure out how much space we have on each side of the anchor that fits inside the container
      float    hRoomL      = anchorBounds.l_ - containerBounds.l_;
      // These four values measure the room from each anchor edge to the facing container edge; a
      // negative value means the anchor sticks out past that edge.
      float    hRoomR      = containerBounds.r_ - anchorBounds.r_;
      float    vRoomD      = anchorBounds.b_ - containerBounds.b_;
      float    vRoomU      = containerBounds.t_ - anchorBounds.t_;

      // And we'll check to make sure that each position is _allowed_ and that it has at least a little buffer around the edge there
      // (Otherwise the bubble'd be made off-screen... which tends to result in tiny windows for some reason)
      Vector2 testPoint  = new Vector2(anchorBounds.l_ - arrowSize, anchorBounds.center_.y);
      // A side is usable only if it is allowed and a point arrowSize out from the middle of that
      // anchor edge still lies inside the container. testPoint is reused, so these steps must keep
      // their order.
      bool    canUseLeft = allowedPositions.canL_ && containerBounds.containsPosWithEdge(testPoint);
                         testPoint.x = anchorBounds.r_ + arrowSize;
      bool    canUseRght = allowedPositions.canR_ && containerBounds.containsPosWithEdge(testPoint);
                         testPoint.x = anchorBounds.center_.x;
                         testPoint.y = anchorBounds.b_ - arrowSize;
      // canUseUp tests the point past the anchor's b_ edge with the canT_ flag, and a window
      // chosen through it lies past b_ but is reported as TOP; canUseDown mirrors this with t_ and
      // BOTTOM.
      bool    canUseUp   = allowedPositions.canT_ && containerBounds.containsPosWithEdge(testPoint);
                         testPoint.y = anchorBounds.t_ + arrowSize;
      bool    canUseDown = allowedPositions.canB_ && containerBounds.containsPosWithEdge(testPoint);

      // Adjust the contentDims to take into account the border padding
      contentDims.x += padding.width_;
      // Example: content of 200x100 with padding width and height 20 gives 220x120, so desiredHalf
      // is 110x60.
      contentDims.y += padding.height_;

      // We _prefer_ that the window is centered on its associated anchor
      Vector2  desiredHalf = contentDims * .5f;

      // And then we add in the "Arrow" part of the window to test its full extents available, instead of only the window proper
      contentDims.x += arrowSize;
      // The arrow counts only toward the room ratios and is removed again just after, so later
      // sizes use the padded size alone.
      contentDims.y += arrowSize;

      // Finally, calculate the ratio of how much room we have in each direction for horizontal/vertical positions of the desired dimensions
      float    hRoomRatioL = hRoomL / contentDims.x;
      // Continuing the example with arrowSize 10, the test size is 230x130, so 460 units of room
      // on the left gives hRoomRatioL 2.0, which means the window fits twice.
      float    hRoomRatioR = hRoomR / contentDims.x;
      float    vRoomRatioD = vRoomD / contentDims.y;
      float    vRoomRatioU = vRoomU / contentDims.y;

      contentDims.x -= arrowSize;
      contentDims.y -= arrowSize;

      // Now we have to maek a decision!  Besides the checks above that everything fits in the appropriate places, we further
      // prioritize how _centered_ the popup is, preferring vertical over horizontal.
      bool    vertical   = false;
      // Branch order sets the priority. First comes a side with room to spare (ratio above 1) that
      // faces a side with under 0.35 of a window, horizontal before vertical. Next comes a
      // vertical side that fits, preferring the one with more room, and then a horizontal side
      // that fits. Last, the largest ratio alone decides, without the allowed-position or edge
      // checks.
      if      (canUseLeft && hRoomRatioL > 1f && hRoomRatioR < 0.35f) {
        outAnchor.x          = anchorBounds.l_;
        outAnchor.y          = anchorBounds.center_.y;
        // vertical marks a left or right result: these branches set only l_ and r_, and the pass
        // after the chain fills b_ and t_.
        vertical             = true;
        // Leaves an arrowSize gap between the window and the anchor. With anchor l_ 500, width 220
        // and arrow 10, the window spans 270 to 490.
        outBounds.l_         = outAnchor.x - contentDims.x - arrowSize;
        outBounds.r_         = outAnchor.x - arrowSize;
        outPosition          = WindowPositions.LEFT;
      } else if (canUseRght && hRoomRatioR > 1f && hRoomRatioL < 0.35f) {
        outAnchor.x          = anchorBounds.r_;
        outAnchor.y          = anchorBounds.center_.y;
        vertical             = true;
        outBounds.l_         = outAnchor.x + arrowSize;
        outBounds.r_         = outAnchor.x + contentDims.x + arrowSize;
        outPosition     = WindowPositions.RIGHT;
      } else if (canUseUp   && vRoomRatioD > 1f && vRoomRatioU < 0.35f) {
        outAnchor.x          = anchorBounds.center_.x;
        outAnchor.y          = anchorBounds.b_;
        // Placements past b_ or t_ set only b_ and t_; l_ and r_ come from the second pass.
        outBounds.b_         = outAnchor.y - contentDims.y - arrowSize;
        outBounds.t_         = outAnchor.y - arrowSize;
        outPosition          = WindowPositions.TOP;
      } else if (canUseDown && vRoomRatioU > 1f && vRoomRatioD < 0.35f) {
        outAnchor.x          = anchorBounds.center_.x;
        outAnchor.y          = anchorBounds.t_;
        outBounds.b_         = outAnchor.y + arrowSize;
        outBounds.t_         = outAnchor.y + contentDims.y + arrowSize;
        outPosition          = WindowPositions.BOTTOM;
      } else if (canUseUp   && vRoomRatioD >= 1f && (vRoomRatioD > vRoomRatioU || !canUseDown)) {
        outAnchor.x          = anchorBounds.center_.x;
        outAnchor.y          = anchorBounds.b_;
        outBounds.b_         = outAnchor.y - contentDims.y - arrowSize;
        outBounds.t_         = outAnchor.y - arrowSize;
        outPosition          = WindowPositions.TOP;
      } else if (canUseDown && vRoomRatioU >= 1f) {
        outAnchor.x          = anchorBounds.center_.x;
        outAnchor.y          = anchorBounds.t_;
        outBounds.b_         = outAnchor.y + arrowSize;
        outBounds.t_         = outAnchor.y + contentDims.y + arrowSize;
        outPosition          = WindowPositions.BOTTOM;
      } else if (canUseLeft && hRoomRatioL >= 1f && (hRoomRatioL > hRoomRatioR || !canUseRght)) {
        outAnchor.x          = anchorBounds.l_;
        outAnchor.y          = anchorBounds.center_.y;
        vertical             = true;
        outBounds.l_         = outAnchor.x - contentDims.x - arrowSize;
        outBounds.r_         = outAnchor.x - arrowSize;
        outPosition          = WindowPositions.LEFT;
      } else if (canUseRght && hRoomRatioR >= 1f) {
        outAnchor.x          = anchorBounds.r_;
        outAnchor.y          = anchorBounds.center_.y;
        vertical             = true;
        outBounds.l_         = outAnchor.x + arrowSize;
        outBounds.r_         = outAnchor.x + contentDims.x + arrowSize;
        outPosition          = WindowPositions.RIGHT;
      } else if (hRoomRatioL > hRoomRatioR && hRoomRatioL > vRoomRatioU && hRoomRatioL > vRoomRatioD) {
        outAnchor.x          = anchorBounds.l_;
        outAnchor.y          = anchorBounds.center_.y;
        vertical             = true;
        outBounds.l_         = outAnchor.x - contentDims.x - arrowSize;
        outBounds.r_         = outAnchor.x - arrowSize;
        outPosition          = WindowPositions.LEFT;
      } else if (hRoomRatioR > vRoomRatioU && hRoomRatioR > vRoomRatioD) {
        outAnchor.x          = anchorBounds.r_;
        outAnchor.y          = anchorBounds.center_.y;
        vertical             = true;
        outBounds.l_         = outAnchor.x + arrowSize;
        outBounds.r_         = outAnchor.x + contentDims.x + arrowSize;
        outPosition          = WindowPositions.RIGHT;
      } else if (vRoomRatioD > vRoomRatioU) {
        outAnchor.x          = anchorBounds.center_.x;
        outAnchor.y          = anchorBounds.b_;
        outBounds.b_         = outAnchor.y - contentDims.y - arrowSize;
        outBounds.t_         = outAnchor.y - arrowSize;
        outPosition          = WindowPositions.TOP;
      } else {
        outAnchor.x          = anchorBounds.center_.x;
        outAnchor.y          = anchorBounds.t_;
        outBounds.b_         = outAnchor.y + arrowSize;
        outBounds.t_         = outAnchor.y + contentDims.y + arrowSize;
        outPosition          = WindowPositions.BOTTOM;
      }

      // Next we make one pass to determine what the window bounds need to be, if it's vertical we mostly care about the horizontal placement of the window
      if (vertical) {
        // Centres the window on the anchor's y unless half its padded height would cross a
        // container edge, in which case it is pinned to that edge. With anchor y 30, container b_
        // 0 and desiredHalf.y 60, b_ becomes 0 and t_ becomes 120.
        if      (outAnchor.y - containerBounds.b_ < desiredHalf.y) {
          outBounds.b_     = containerBounds.b_;
          outBounds.t_     = outBounds.b_ + contentDims.y;
        } else if (containerBounds.t_ - outAnchor.y < desiredHalf.y) {
          outBounds.t_     = containerBounds.t_;
          outBounds.b_     = outBounds.t_ - contentDims.y;
        } else {
          outBounds.t_     = outAnchor.y + desiredHalf.y;
          outBounds.b_     = outAnchor.y - desiredHalf.y;
        }
      } else {
        // Same clamping on x for placements past b_ or t_. A window wider than the container is
        // pinned to the first edge found too close, l_ checked before r_, and overflows the other
        // edge.
        if        (outAnchor.x - containerBounds.l_ < desiredHalf.x) {
          outBounds.l_     = containerBounds.l_;
          outBounds.r_     = outBounds.l_ + contentDims.x;
        } else if (containerBounds.r_ - outAnchor.x < desiredHalf.x) {
          outBounds.r_     = containerBounds.r_;
          outBounds.l_     = outBounds.r_ - contentDims.x;
        } else {
          outBounds.r_     = outAnchor.x + desiredHalf.x;
          outBounds.l_     = outAnchor.x - desiredHalf.x;
        }
      }

      // Alright, last but not least - make sure that the a) sizes round to the size of the element and b) that we're floored/ceiled to what we did for load time and draw time
      outBounds.reset(Mathf.Floor(outBounds.l_), Mathf.Ceil(outBounds.r_), Mathf.Floor(outBounds.b_), Mathf.Ceil(outBounds.t_));
    }

    /// <summary>
    /// Presizes the list with seven zero entries because AddAnchoredWindowBgPoints writes by index
    /// and never adds.
    /// </summary>
    public static List<Vector2> GetAnchoredWindowBgPoints(Vector2 anchorPos, AABBox bgBounds, float arrowSize, bool centerOnZero) {
      List<Vector2> output = new List<Vector2>(7);
      for (int i = 0; i < 7; ++i) {
        output.Add(Vector2Util.ZERO);
      }

      AddAnchoredWindowBgPoints(anchorPos, bgBounds, arrowSize, centerOnZero, ref output);

      return output;
    }

    /// <summary>
    /// A caller-supplied outPoints must already hold at least seven entries; only indices 0 to 6
    /// are written.
    /// </summary>
    public static void AddAnchoredWindowBgPoints(Vector2 anchorPos, AABBox bgBounds, float arrowSize, bool centerOnZero, ref List<Vector2> outPoints) {

      AABBox bgBoundsCopy = bgBounds;
      Vector2 centerVec = bgBoundsCopy.center_;
      // The box copy is moved to the origin and anchorPos is made relative to the box centre,
      // which is added back at the end unless centerOnZero is set.
      bgBoundsCopy.moveTo(Vector2Util.ZERO);

      anchorPos -= centerVec;
      Vector2 preMirror, postMirror;
      Vector2 mirror;
      Vector2 reverse;
      Vector2 opposite;
      Vector2 closing;

      // this is gross as hell but determines if the arrow is closest to a wall, and mirrors the orientation it if it is
      if (anchorPos.x <= bgBoundsCopy.l_) {
        preMirror.x = bgBoundsCopy.l_;
        // Base points sit arrowSize either side of the tip along the edge, clamped to EDGE_EPSILON
        // inside the corners. With a box half-height of 50, anchor y 48 and arrow 10, the bases
        // fall at 38 and 49.999.
        preMirror.y = Mathf.Max(anchorPos.y - arrowSize, bgBoundsCopy.b_ + EDGE_EPSILON);
        postMirror.x = bgBoundsCopy.l_;
        postMirror.y = Mathf.Min(anchorPos.y + arrowSize, bgBoundsCopy.t_ - EDGE_EPSILON);

        // The four corners follow in the order mirror, reverse, opposite, closing, and each branch
        // starts this sequence at a different corner.
        mirror = bgBoundsCopy.bottomLeft_;
        reverse = bgBoundsCopy.bottomRight_;
        opposite = bgBoundsCopy.topRight_;
        closing = bgBoundsCopy.topLeft_;
      } else if (anchorPos.x >= bgBoundsCopy.r_) {
        preMirror.x = bgBoundsCopy.r_;
        preMirror.y = Mathf.Min(anchorPos.y + arrowSize, bgBoundsCopy.t_ - EDGE_EPSILON);
        postMirror.x = bgBoundsCopy.r_;
        postMirror.y = Mathf.Max(anchorPos.y - arrowSize, bgBoundsCopy.b_ + EDGE_EPSILON);

        mirror = bgBoundsCopy.topRight_;
        reverse = bgBoundsCopy.topLeft_;
        opposite = bgBoundsCopy.bottomLeft_;
        closing = bgBoundsCopy.bottomRight_;
      } else if (anchorPos.y <= bgBoundsCopy.b_) {
        preMirror.x = Mathf.Min(anchorPos.x + arrowSize, bgBoundsCopy.r_ - EDGE_EPSILON);
        preMirror.y = bgBoundsCopy.b_;
        postMirror.x = Mathf.Max(anchorPos.x - arrowSize, bgBoundsCopy.l_ + EDGE_EPSILON);
        postMirror.y = bgBoundsCopy.b_;

        mirror = bgBoundsCopy.topLeft_;
        reverse = bgBoundsCopy.bottomLeft_;
        opposite = bgBoundsCopy.bottomRight_;
        closing = bgBoundsCopy.topRight_;
      } else {
        preMirror.x = Mathf.Max(anchorPos.x - arrowSize, bgBoundsCopy.l_ + EDGE_EPSILON);
        preMirror.y = bgBoundsCopy.t_;
        postMirror.x = Mathf.Min(anchorPos.x + arrowSize, bgBoundsCopy.r_ - EDGE_EPSILON);
        postMirror.y = bgBoundsCopy.t_;

        mirror = bgBoundsCopy.bottomRight_;
        reverse = bgBoundsCopy.topRight_;
        opposite = bgBoundsCopy.topLeft_;
        closing = bgBoundsCopy.bottomLeft_;
      }

      //Construct our vertices - mirroring points at the end if the arrow is closest to a wall
      outPoints[0] = preMirror;
      outPoints[1] = anchorPos;
      outPoints[2] = postMirror;
      outPoints[3] = mirror;
      outPoints[4] = reverse;
      outPoints[5] = opposite;
      outPoints[6] = closing;

      // With centerOnZero false, the points return to the original placement of bgBounds; with it
      // true, they stay relative to its centre.
      if (!centerOnZero) {
        for (int i = 0; i < 7; i++) {
          outPoints[i] += centerVec;
        }
      }
    }
  }
}
