/*
 * Lazily created singleton that shows debug scene objects for a set time. draw moves the object
 * into the DEBUG group, adds it to the scene immediately through DebugDrawerInfo, buffers the
 * wrapper and nulls the caller's reference, taking ownership of the object. updateGraphics first
 * advances the LimboMgr and only then hands it the buffered entries, so a new entry is first aged
 * on the following frame.
 */
using Limbo;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Scene
{
	public class DebugDrawer
	{
		public const float SINGLE_FRAME_DURATION = 0;
		
		// Lazy allocation since it is a self contained class
		private static DebugDrawer InstanceRef_;
		private LimboMgr limboMgr_;
		private List<DebugDrawerInfo> buffer_ = new List<DebugDrawerInfo>();

		public static DebugDrawer Instance_
		{
			get
			{
				if(InstanceRef_ == null)
					InstanceRef_ = new DebugDrawer();

				return InstanceRef_;
			}
		}

		private DebugDrawer()
		{
			limboMgr_ = new LimboMgr();
		}

		/// <summary>
		/// Clears the instance when a play session starts, so a session without a domain reload
		/// builds a new LimboMgr.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void ExpPlayModeResetStatics()
		{
			InstanceRef_ = null;
		}

		internal void updateGraphics(float elapsedTime)
		{
			limboMgr_.update(elapsedTime);

			foreach(DebugDrawerInfo di in buffer_)
				limboMgr_.sendFinishable(di, false);

			buffer_.Clear();
		}

		private class DebugDrawerInfo : IFinishable, IUpdated, IFreeable
		{
			private SceneObject sceneObj_;
			private float timeLeft_;

			public DebugDrawerInfo(SceneObject sceneObj, float duration)
			{
				sceneObj_ = sceneObj;
				timeLeft_ = duration;

				SceneMgr.Instance_.addSceneObject(sceneObj);
			}

			public void update(float elapsedTime)
			{
				timeLeft_ -= elapsedTime;
			}

			public bool isFinished()
			{
				// Strictly below zero, so a duration of 0 lasts until the first positive elapsed
				// time after hand-off.
				return timeLeft_ < 0;
			}

			public void finish()
			{
				// Sets the time to exactly 0, which isFinished does not yet count as finished.
				timeLeft_ = 0;
			}

			public void free()
			{
				sceneObj_.free();
			}
		}

		public void draw(ref SceneObject sceneObj, float duration)
		{
			sceneObj.setZGroup(ZGroup.DEBUG);

			buffer_.Add(new DebugDrawerInfo(sceneObj, duration));

			sceneObj = null;
		}

		public void draw(ref SceneObject sceneObj)
		{
			draw(ref sceneObj, SINGLE_FRAME_DURATION);
		}

		public void clear()
		{
			// Entries still in buffer_ are not freed and are handed to the new manager on the next
			// update.
			limboMgr_.free();
			limboMgr_ = new LimboMgr();
		}
	}
}
