/*
 * Defines a fixed set of named viewport kinds, each holding design-space dims, the scene type it
 * belongs to, camera bounds, a background colour and camera settings. The constructor records
 * these values, registers the viewport with its scene type and then calls updateDims. updateDims
 * resets the dims to the design size and, for scalable kinds, stretches them around the design
 * centre to match the stage's aspect ratio. It then passes the new dims to the resize listeners,
 * which are the cameras. GetViewportsForScene collects every kind whose scene type matches by
 * walking indices below SIZE.val_.
 */
using System;
using System.Collections.Generic;

using Math;
using Util;
using UnityEngine;

namespace Scene
{
	public sealed class ViewportType : CustomEnum<ViewportType>, IBounded
	{
		/// <summary>
		/// The design-size box that both updateDims and Camera2D use as the reference for aspect
		/// ratio and centring.
		/// </summary>
		public static readonly AABBox DEFAULT_DIMS = Glitch.EngineConstants.Instance_.DEFAULT_SCREEN_DIMS;
		public static readonly ViewportType DEFAULT = new ViewportType("DEFAULT", new AABBoxInt(0, 1920, 0, 1080), SceneType.DEFAULT, AABBoxInt.UNLIMITED, ColorUtil.WHITE, true);
		public static readonly ViewportType MENU = new ViewportType("MENU", new AABBoxInt(0, 1920, 0, 1080), SceneType.MENU, AABBoxInt.UNLIMITED, ColorUtil.CreateColor(0xFFB689B1), true);
		public static readonly ViewportType OVERLAY = new ViewportType("OVERLAY", new AABBoxInt(0, 1920, 0, 1080), SceneType.OVERLAY, AABBoxInt.UNLIMITED, ColorUtil.CLEAR, true);
		/// <summary>
		/// Built through the nameless constructor, so it carries no dims, scene type or settings.
		/// </summary>
		public static readonly ViewportType SIZE = new ViewportType();

		internal static readonly ViewportType COVER = new ViewportType("COVER", new AABBoxInt(0, 1920, 0, 1080), SceneType.COVER, AABBoxInt.UNLIMITED, ColorUtil.CLEAR, true);

		/// <summary>
		/// Listeners receive the dims and a flag; updateDims always sends the flag as false.
		/// </summary>
		private EventDispatcher<AABBoxInt> resizeDispatcher_ = new EventDispatcher<AABBoxInt>();
		internal bool scalable_;
		internal bool isOrtho_;
		internal float defaultCamZ_;
		internal float desiredPixelPerfectDist_;

		internal AABBoxInt originalDims_;
		internal AABBoxInt dims_, bounds_;
		internal Color bgColor_;
		internal SceneType sceneType_;

		/// <summary>
		/// A null name makes the other constructor skip all setup, and this one passes null.
		/// </summary>
		private ViewportType() : base(null)
		{
		}

		private ViewportType(String name, AABBoxInt dims, SceneType sceneType, AABBoxInt bounds, Color bgColor, bool scale,
				bool isOrtho = true, float defaultCamZ = -10f, float desiredPixelPerfectDist = 500f) : base(name)
		{
			// Nameless instances stay unregistered and never reach SceneMgr through updateDims.
			if(name == null) return;

			scalable_ = scale;

			dims_ = dims;
			originalDims_ = dims;
			sceneType_ = sceneType;
			bounds_ = bounds;
			bgColor_ = bgColor;
			isOrtho_ = isOrtho;
			defaultCamZ_ = defaultCamZ;
			desiredPixelPerfectDist_ = desiredPixelPerfectDist;

			sceneType_.registerViewportType(this);

			// Runs during static field initialisation, so a scalable kind reads SceneMgr.Instance_
			// as soon as these fields are created.
			updateDims();
		}

		internal void updateDims()
		{
			// Starts from the design dims each time, so repeated calls never compound the stretch.
			dims_ = originalDims_;

			if(scalable_)
			{
				AABBoxInt cameraPixelRect = SceneMgr.Instance_.getStageDims();
				float sceneReferenceRatio = (float)cameraPixelRect.width_/(float)cameraPixelRect.height_;
				float designRatio = (float)DEFAULT_DIMS.width_/(float)DEFAULT_DIMS.height_;

				// Shifts the box so the design centre is at the origin; scaling the edges then
				// stretches equally on both sides.
				Vector2Int viewCenter = Vector2Util.RoundToIntCopy(DEFAULT_DIMS.center_);
				dims_.move(Vector2IntUtil.NegCopy(viewCenter));

				// Example with 1920x1080 design dims on a 2560x1080 stage: ratio 2.370/1.778 =
				// 1.333, l and r go from -960 and 960 to -1280 and 1280, and after moving back the
				// box spans -320..2240.
				if(sceneReferenceRatio > designRatio) // So scene view is with wider
				{
					float ratio = sceneReferenceRatio/designRatio;
					dims_.l_ = MathUtil.RoundToInt(dims_.l_*ratio);
					dims_.r_ = MathUtil.RoundToInt(dims_.r_*ratio);
				}
				else 
				{	
					float ratio = designRatio/sceneReferenceRatio;
					dims_.b_ = MathUtil.RoundToInt(dims_.b_*ratio);
					dims_.t_ = MathUtil.RoundToInt(dims_.t_*ratio);
				}

				// Puts the design centre back where it was, so the stretched box stays centred on
				// the original view.
				dims_.move(viewCenter);
			}

			// Listeners get the result even when nothing was scaled.
			resizeDispatcher_.dispatch(dims_, false);
		}

		public AABBoxInt getDims()
		{
			return dims_;
		}

		public AABBox getBounds()
		{
			return dims_.toFloat();
		}

		public bool isOrtho()
		{
			return isOrtho_;
		}

		public float getDefaultCamZ()
		{
			return defaultCamZ_;
		}
		
		public void addResizeListener(Action<AABBoxInt, bool> listener)
		{
			resizeDispatcher_.addEventListener(listener);
		}

		public void removeResizeListener(Action<AABBoxInt, bool> listener)
		{
			resizeDispatcher_.removeEventListener(listener);
		}

		public SceneType getSceneType()
		{
			return sceneType_;
		}

		public Color getBackgroundColor()
		{
			return bgColor_;
		}

		// Utility
		public static List<ViewportType> GetViewportsForScene(SceneType sceneType)
		{
			List<ViewportType> list = new List<ViewportType>();

			// Tests each kind's sceneType_ by reference; an empty list is returned when none
			// match.
			for(int i = 0; i < ViewportType.SIZE.val_; ++i)
			{
				ViewportType curType = (ViewportType.Typecast(i));

				if(curType.sceneType_ == sceneType)
					list.Add(curType);
			}

			return list;
		}
	}
}
