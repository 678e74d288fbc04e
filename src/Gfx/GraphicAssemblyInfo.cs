/*
 * Describes one part of a graphic assembly that the loader fills from named parameters: Graphic
 * supplies the graphic, and Offset, Scale, Angle, Alpha, TimeRatio and TintColor are applied to it
 * through static callbacks. Each callback casts the target to GraphicAssemblyInfo and forwards its
 * value to gfx_, so gfx_ holds the configured graphic once loading ends.
 */
using System.Collections.Generic;
using UnityEngine;

using Loading;
using Math;
using Util;
using Scene;

namespace Gfx {
  // Assembles a predefined collection of graphics each with independent positioning information.
  // For example:
  // // Defines a 2 leg structure where each leg is comprised of 2 bars.
  // [ SpriteAssemblyInfo ]
  //     [ Frame ]
  //       [ Scale ]   = legLength, width
  //       [ Offset ]  = bodyRadius - tipInset, 0
  //       [ Angle ]   = -legSlope
  //       [ Sprite ]  = "sprite_69"
  //       [ Animation ]  = "SpiderLimb.anim"
  //     [ Frame ] : Inherits Frame 1
  //       [ Scale ]   = legLength, width
  //       [ Offset ]  = bodyRadius + 2*legLength cos (jointAngle - legSlope) - tipInset, 0
  //       [ Angle ]   = jointAngle - legSlope
  //       [ Sprite ]  = "sprite_470"
  //       [ Animation ]  = "SpiderLimb.anim"
  public class GraphicAssemblyInfo {
    // The graphic that contains all sprite graphics. Has no renderable info.
    internal Graphic gfx_;

    /// <summary>
    /// Defaults are neutral values (zero offset, unit scale, no rotation, full alpha, a time ratio
    /// of 1), so an omitted parameter leaves that setting as loaded.
    /// </summary>
    static List<Loadable> GetLoadableParams() {
      var loadableParams = new List<Loadable>();
      // Param
      loadableParams.Add(LoadableObject.CreateInstance<Graphic>(
          "Graphic",
          loadCallback: SetGraphic));
      // Param
      loadableParams.Add(LoadableVector2.CreateInstance(
            "Offset",
            defaultVal: Vector2Util.ZERO,
            loadCallback: SetPos));
      // Param
      loadableParams.Add(LoadableVector2.CreateInstance(
            "Scale",
            defaultVal: Vector2Util.ONE,
            loadCallback: SetScale));
      // Param
      loadableParams.Add(LoadableFloat.CreateInstance(
            "Angle",
            defaultVal: 0,
            loadCallback: SetAngle));
      // Param
      loadableParams.Add(LoadableFloat.CreateInstance(
            "Alpha",
            defaultVal: 1,
            loadCallback: SetAlpha));
      // Param
      loadableParams.Add(LoadableFloat.CreateInstance(
            "TimeRatio",
            defaultVal: 1,
            loadCallback: SetTimeRatio));

      // Together with the alpha check in SetColorTint, a tint is applied only when its alpha
      // exceeds 0.00001.
      loadableParams.Add(LoadableColor.CreateInstance(
            "TintColor",
            defaultVal: ColorUtil.CLEAR,
            loadCallback: SetColorTint));

      return loadableParams;
    }

    static void SetGraphic(object target, Graphic val) {
      var assemblyInfo = target as GraphicAssemblyInfo;
      assemblyInfo.gfx_ = val;
    }
    /// <summary>
    /// These callbacks call into gfx_, so SetGraphic must already have run for the same target.
    /// </summary>
    static void SetPos(object target, Vector2 pos) {
      var assemblyInfo = target as GraphicAssemblyInfo;
      assemblyInfo.gfx_.moveTo(pos);
    }
    static void SetScale(object target, Vector2 scale) {
      var assemblyInfo = target as GraphicAssemblyInfo;
      assemblyInfo.gfx_.setScale(scale);
    }
    static void SetAngle(object target, float angle) {
      var assemblyInfo = target as GraphicAssemblyInfo;
      assemblyInfo.gfx_.setOrientation(angle);
    }
    static void SetAlpha(object target, float alpha) {
      var assemblyInfo = target as GraphicAssemblyInfo;
      assemblyInfo.gfx_.setAlpha(alpha);
    }
    static void SetTimeRatio(object target, float timeRatio) {
      var assemblyInfo = target as GraphicAssemblyInfo;
      assemblyInfo.gfx_.setTimeRatio(timeRatio);
    }
    static void SetColorTint(object target, Color colorTint) {
      // A near-zero alpha means no tint was chosen and the graphic keeps its own colour; alpha 0.5
      // is applied, alpha 0 is ignored.
      if (colorTint.a > Math.MathUtil.EPSILON) { // Epsilon check
        var assemblyInfo = target as GraphicAssemblyInfo;
        assemblyInfo.gfx_.setColor(colorTint);
      }
    }

    GraphicAssemblyInfo() { }
  }  // GraphicAssemblyInfo
}  // Gfx
