/*
 * Abstract base for the camera of a viewport. Only in game mode does it create a Unity GameObject,
 * named after the viewport kind, that carries the Unity camera. It also subscribes the subclass's
 * resize handler to that viewport kind.
 */
using UnityEngine;

using Math;
using Util;

namespace Scene
{
	public abstract class Camera
	{
		internal Viewport vPort_;

		protected GameObject unityCamObj_;
		protected UnityEngine.Camera unityCam_;

		public Camera(Viewport vPort)
		{
			vPort_ = vPort;

			// Outside game mode unityCam_ stays null, so any member that touches it needs game
			// mode.
			if(EditorUtilWrapper.IN_GAME_MODE)
			{
				unityCamObj_ = new GameObject(vPort_.type_.name_ + "Camera", typeof(UnityEngine.Camera));
				unityCam_ = unityCamObj_.GetComponent<UnityEngine.Camera>();
			}

			vPort_.type_.addResizeListener(onViewportResize);
		}

		protected abstract void onViewportResize(AABBoxInt newDims, bool triggered);

		internal void setBgColor(UnityEngine.Color color)
		{
			unityCam_.backgroundColor = color;
		}

		internal void show()
		{
			unityCam_.enabled = true;
		}

		internal void hide()
		{
			unityCam_.enabled = false;
		}

		// Re-enables an active camera so it is set up again
		internal void refreshCamOnTop()
		{
			// The toggle runs only for enabled cameras, so a hidden camera is never switched back
			// on.
			if(unityCam_.enabled)
			{
				unityCam_.enabled = false;
				unityCam_.enabled = true;
			}
		}

		internal abstract void updateGraphics(float elapsedTime);

		public abstract Vector2 toViewportSpace(Vector2 pos);
		public abstract Vector2 fromViewportSpace(Vector2 pos);

		public float getFarClippingPlane()
		{
			return unityCam_.farClipPlane;
		}
	}
}
