/*
 * Perspective camera for a viewport. Its vertical field of view is chosen so that, at
 * desiredPixelPerfectDist_ from the camera, the viewport's height in world units equals its height
 * in design units. Position and rotation live only on the Unity transform. vField_ keeps the
 * viewport dims for bounds queries and clamping. Triggered resizes recompute the field of view
 * from the new dims, and there is no shake.
 */
using GameUtil;
using Glitch;
using Math;
using UnityEngine;
using Util;

namespace Scene
{
	public class Camera3D : Camera, IBounded, IMoveable3D, IRotatable3D
	{
		private const float E = 1e-05f;

		internal Vector2 vPos_, initialPos_;
		internal AABBoxInt vField_;
		internal AABBoxInt bounds_;
		internal float desiredPixelPerfectDist_;

		public Camera3D(Viewport vPort, AABBoxInt bounds, float desiredPixelPerfectDist) : base(vPort)
		{
			vPort_ = vPort;

			vField_ = vPort_.type_.dims_;
			vPos_ = vField_.center_;

			initialPos_ = vPos_;

			bounds_ = bounds;

			desiredPixelPerfectDist_ = desiredPixelPerfectDist;

			if(EditorUtilWrapper.IN_GAME_MODE)
			{
				unityCam_.backgroundColor = vPort_.bgColor_;
				unityCam_.orthographic = false;
				unityCam_.cullingMask = vPort_.type_.sceneType_.cullingMask_;
				unityCam_.useOcclusionCulling = false;

				if(vPort_.bgColor_.a > 0f)
					unityCam_.clearFlags = CameraClearFlags.SolidColor;
				else
					unityCam_.clearFlags = CameraClearFlags.Depth;

				unityCam_.enabled = false;

				// The starting depth comes from the viewport kind, not from a fixed constant as in
				// Camera2D.
				unityCam_.transform.position = Vector3Util.RoundCopy(new Vector3(vField_.centerX_, vField_.centerY_, vPort_.type_.getDefaultCamZ()));
				updateFoV(vField_);
			}

			vPort_.type_.addResizeListener(onViewportResize);
		}

		protected override void onViewportResize(AABBoxInt newDims, bool triggered)
		{
			if(triggered)
				updateFoV(newDims);
		}

		/// <summary>
		/// Computes FoV = 2·atan(height/2/dist); for example, a height of 1080 and a dist of 500
		/// give 2·47.2° ≈ 94.4°. The aspect is set to width/height, stored in horFoV.
		/// </summary>
		private void updateFoV(AABBoxInt viewportDims)
		{
			vField_ = viewportDims;
			float horFoV = (float)vField_.width_/(float)vField_.height_;
			unityCam_.aspect = horFoV;
			unityCam_.fieldOfView = Mathf.Atan((float)vField_.height_/2f/desiredPixelPerfectDist_)*2f*Mathf.Rad2Deg;
		}

		public override Vector2 toViewportSpace(Vector2 pos)
		{
			// Treats pos as a screen point at near-plane depth, unprojects it and keeps only x and
			// y.
			return Vector3Util.ToXY(unityCam_.ScreenToWorldPoint(new Vector3(pos.x, pos.y, unityCam_.nearClipPlane)));
		}

		public override Vector2 fromViewportSpace(Vector2 pos)
		{
			return Vector3Util.ToXY(unityCam_.WorldToScreenPoint(new Vector3(pos.x, pos.y, unityCam_.nearClipPlane)));
		}

		/// <summary>
		/// Unity reads pos.z as the distance in front of the camera.
		/// </summary>
		public Vector3 toViewportSpace(Vector3 pos)
		{
			return unityCam_.ScreenToWorldPoint(pos);
		}

		public Vector3 fromViewportSpace(Vector3 pos)
		{
			return unityCam_.WorldToScreenPoint(pos);
		}

		/// <summary>
		/// Intentionally empty: a 3D camera has no per-frame shake to apply.
		/// </summary>
		internal override void updateGraphics(float elapsedTime)
		{
		}

		public Vector3 getPosition3D()
		{
			return unityCamObj_.transform.position;
		}

		public void move3D(Vector3 dist)
		{
			unityCamObj_.transform.position += dist;
		}

		public void moveTo3D(Vector3 pos)
		{
			unityCamObj_.transform.position = pos;
		}

		public Quaternion getRotation()
		{
			return unityCamObj_.transform.rotation;
		}

		public Vector3 getEulerAngles()
		{
			return unityCamObj_.transform.eulerAngles;
		}

		public void setRotation(Quaternion rotation)
		{
			unityCamObj_.transform.rotation = rotation;
		}

		public void setEulerAngles(Vector3 eulerAngles)
		{
			unityCamObj_.transform.eulerAngles = eulerAngles;
		} 

        public void setLookAt(Vector3 dir)
		{
            // Transform.LookAt turns the camera to face the given world position.
            unityCamObj_.transform.LookAt(dir);
		}

		public void setFoV(float fieldOfView)
		{
			// The value stays in effect until the next triggered resize recomputes it.
			unityCam_.fieldOfView = fieldOfView;
		}

		public AABBoxInt getView()
		{
			return vField_;
		}

		public AABBox getBounds()
		{
			return vField_.toFloat();
		}

		/// <summary>
		/// Uses the same edge logic as Camera2D, but it writes the viewport's default depth into z,
		/// which replaces any depth set by moveTo3D or move3D.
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
			unityCam_.transform.position = Vector3Util.FloorCopy(new Vector3(vField_.center_.x, vField_.center_.y, vPort_.type_.getDefaultCamZ()));
		}
	}
}
