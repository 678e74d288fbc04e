/*
 * Orthographic 2D camera whose view field is a copy of its viewport's dims. vPos_ is the logical
 * centre and initialPos_ the centre at creation; their difference is the scroll used to convert
 * between viewport and world space. move and moveTo centre the field, clamp it into bounds_ and
 * then add the current shake offset. updateGraphics advances both shakers each frame and places
 * the Unity transform at the shaken centre. setCameraPixelRect turns the stage size into Unity's
 * normalised viewport rect and orthographic size.
 */
using GameUtil;
using Glitch;
using Math;
using UnityEngine;
using Util;

namespace Scene
{
	public class Camera2D : Camera, IMoveable, IBounded
	{
		public const float DEFAULT_Z = -10;
		private const float SHAKE_TIME = 0.1f;
		private const int SHAKE_COUNT = 6;
		/// <summary>
		/// Tolerance for the edge comparisons in clampToBounds.
		/// </summary>
		private const float E = 1e-05f;

		/// <summary>
		/// vPos_ excludes the shake offset, while vField_ includes it after a move.
		/// </summary>
		internal Vector2 vPos_, initialPos_;
		internal AABBoxInt vField_;
		internal AABBoxInt bounds_;

		private GameUtil.PositionShaker positionShaker_;
		private GameUtil.RotationShaker rotationShaker_;

		public Camera2D(Viewport vPort, AABBoxInt bounds) : base(vPort)
		{
			vField_ = vPort_.type_.dims_;
			vPos_ = vField_.center_;

			initialPos_ = vPos_;

			bounds_ = bounds;

			if(EditorUtilWrapper.IN_GAME_MODE)
			{
				unityCam_.backgroundColor = vPort_.bgColor_;
				unityCam_.orthographic = true;
				unityCam_.cullingMask = vPort_.type_.sceneType_.cullingMask_;
				unityCam_.useOcclusionCulling = false;

				// An opaque colour clears the target; a transparent one clears only depth, so
				// cameras drawn earlier stay visible beneath this one.
				if(vPort_.bgColor_.a > 0f)
					unityCam_.clearFlags = CameraClearFlags.SolidColor;
				else
					unityCam_.clearFlags = CameraClearFlags.Depth;

				// Stays off until show() is called.
				unityCam_.enabled = false;

				unityCam_.transform.position = Vector3Util.RoundCopy(new Vector3(vField_.center_.x, vField_.center_.y, DEFAULT_Z));

				// Both shakers exist only in game mode, so move, moveTo, shake, clampToBounds and
				// updateGraphics need game mode.
				positionShaker_ = new PositionShaker(vPos_, SHAKE_TIME, SHAKE_COUNT);
				rotationShaker_ = new RotationShaker(unityCam_.transform.eulerAngles.z, SHAKE_TIME, SHAKE_COUNT);
			}

			setCameraPixelRect(vField_);

			vPort_.type_.addResizeListener(onViewportResize);
		}

		private void setCameraPixelRect(AABBoxInt viewField)
		{
			// Reference ratio between the viewport HOLDING the camera (giving it dimensions) and the complete scene view
			AABBoxInt cameraPixelRect = SceneMgr.Instance_.getStageDims();
			float horiRatio = cameraPixelRect.width_/ViewportType.DEFAULT_DIMS.width_;
			float vertRatio = cameraPixelRect.height_/ViewportType.DEFAULT_DIMS.height_;
			// The smaller ratio fits the whole design box inside the stage; the other axis gets
			// margins.
			float ratio = Mathf.Min(horiRatio, vertRatio);

			// Example: a 2560x1080 stage with 1920x1080 design dims gives ratio 1, offsets (320,
			// 0) and a reference box of -320..2240 by 0..1080.
			Vector2 offsets = new Vector2((cameraPixelRect.width_-ViewportType.DEFAULT_DIMS.width_*ratio)/2, (cameraPixelRect.height_-ViewportType.DEFAULT_DIMS.height_*ratio)/2);
			Vector2 size = new Vector2(ViewportType.DEFAULT_DIMS.width_*ratio, ViewportType.DEFAULT_DIMS.height_*ratio);

			AABBox refSceneDims = new AABBox(0-offsets.x, size.x+offsets.x, 0-offsets.y, size.y+offsets.y);

			// Go back to default dims and round to pixels
			refSceneDims.scaleFromOrigin(1/ratio);

			refSceneDims.round();

			// Normalised rect of the view field within the reference box; in the example above, a
			// 0..1920 field gives x 0.125 and width 0.75.
			Rect finalCameraRectPercent = new Rect(new Vector2((viewField.l_-refSceneDims.l_)/refSceneDims.width_, (viewField.b_-refSceneDims.b_)/refSceneDims.height_), new Vector2(viewField.width_/refSceneDims.width_, viewField.height_/refSceneDims.height_));

			if(EditorUtilWrapper.IN_GAME_MODE)
			{
				// Half the reference height, so one world unit matches one design unit vertically.
				unityCam_.orthographicSize = refSceneDims.height_*0.5f;
				unityCam_.rect = finalCameraRectPercent;
			}
		}

		protected override void onViewportResize(AABBoxInt newDims, bool triggered)
		{
			// Only triggered resizes are applied. The new dims are offset by the current scroll,
			// rounded to whole units, so the camera keeps its relative position, and then the
			// field is clamped again.
			if(triggered)
			{
				// Relative position of the camera
				Vector2 displacement = vPos_-initialPos_;

				vField_ = newDims;
				vField_.move(Vector2Util.RoundToIntCopy(displacement));

				setCameraPixelRect(vField_);

				clampToBounds();
			}
		}

		public override Vector2 toViewportSpace(Vector2 pos)
		{
			// Example: initial centre (960,540), vPos_ (1060,540) and pos (100,100) give
			// (200,100).
			return pos-initialPos_+vPos_;
		}

		public override Vector2 fromViewportSpace(Vector2 pos)
		{
			return pos+initialPos_-vPos_;
		}

		public void shake(float magnitude)
		{
			positionShaker_.shake(magnitude);
			rotationShaker_.shake(magnitude*0.5f);
		}

		/// <summary>
		/// vPos_ accumulates the move, but after clamping it is reset to the clamped centre, so
		/// motion past the bounds is dropped.
		/// </summary>
		public void move(Vector2 dist)
		{
			vPos_ += dist;
			vField_.moveTo(vPos_);

			clampToBounds();

			vPos_ = vField_.center_;
			// The shake offset is applied to the field after vPos_ is taken, so the shake never
			// builds up in the logical position.
			vField_.move(Vector2Util.RoundToIntCopy(positionShaker_.getOffset()));

			unityCam_.transform.position = Vector3Util.RoundCopy(new Vector3(vField_.center_.x, vField_.center_.y, DEFAULT_Z));
		}

		/// <summary>
		/// The target becomes the field centre directly; vPos_ takes the clamped result.
		/// </summary>
		public void moveTo(Vector2 pos)
		{
			vField_.moveTo(pos);
			clampToBounds();

			vPos_ = vField_.center_;
			vField_.move(Vector2Util.RoundToIntCopy(positionShaker_.getOffset()));

			unityCam_.transform.position = Vector3Util.RoundCopy(new Vector3(vField_.center_.x, vField_.center_.y, DEFAULT_Z));
		}

		public Vector2 getPosition()
		{
			// Includes the current shake offset.
			return vField_.center_;
		}

		public AABBoxInt getView()
		{
			return vField_;
		}

		public AABBox getBounds()
		{
			return vField_.toFloat();
		}

		public void setCameraBounds(AABBoxInt bounds)
		{
			bounds_ = bounds;

			// If smaller the camera has to be centered accordingly to the bound
			if(bounds.width_ < vField_.width_)
			{
				int lCenter = (vField_.width_-bounds.width_+1)/2;
				bounds_.l_ -= lCenter;
				bounds_.r_ += lCenter;
			}

			if(bounds.height_ < vField_.height_)
			{
				int bCenter = (vField_.height_-bounds.height_+1)/2;
				bounds_.b_ -= bCenter;
				bounds_.t_ += bCenter;
			}

			clampToBounds();
		}

		/// <summary>
		/// Each axis corrects at most one side, the left or bottom one first, by a whole-unit
		/// shift. The shaker is then told the new base position, and the transform is floored
		/// instead of rounded.
		/// </summary>
		internal void clampToBounds()
		{
			Vector2Int disp = default(Vector2Int);

			if(vField_.l_ < bounds_.l_-E)
				disp.x = bounds_.l_-vField_.l_;
			else if(vField_.r_ > bounds_.r_+E)
				disp.x = bounds_.r_-vField_.r_;
			else
				disp.x = 0;

			if(vField_.b_ < bounds_.b_-E)
				disp.y = bounds_.b_-vField_.b_;
			else if(vField_.t_ > bounds_.t_+E)
				disp.y = bounds_.t_-vField_.t_;
			else
				disp.y = 0;

			vField_.move(disp);
			positionShaker_.moveTo(vField_.center_);

			unityCam_.transform.position = Vector3Util.FloorCopy(new Vector3(vField_.center_.x, vField_.center_.y, DEFAULT_Z));
		}

		internal override void updateGraphics(float elapsedTime)
		{
			positionShaker_.update(elapsedTime);
			rotationShaker_.update(elapsedTime);

			// The field is recentred on the shaker's position every frame, which overrides the
			// shake offset added by move.
			vField_.moveTo(positionShaker_.getPosition());
			unityCam_.transform.position = Vector3Util.RoundCopy(new Vector3(vField_.center_.x, vField_.center_.y, DEFAULT_Z));
			Vector3 angles = unityCam_.transform.eulerAngles;
			angles.z = rotationShaker_.getOrientation();
			unityCam_.transform.eulerAngles = angles;
		}
	}
}
