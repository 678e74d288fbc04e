/*
 * Holds a hit shape and four state graphics filled in by the loading system, and stamps out
 * Buttons from them. GetLoadableParams pairs each asset name and type with a static setter that
 * receives the factory as its target. createButton reads whatever the setters have stored, so any
 * field still unset reaches the Button constructor as null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Ui
{
	public class ButtonFactory
	{
		private Collision.CollisionShape shape_;
		private Gfx.Graphic defaultGfx_;
		private Gfx.Graphic hoverGfx_;
		private Gfx.Graphic pressedGfx_;
		private Gfx.Graphic disabledGfx_;
		
		public static List<Loading.Loadable> GetLoadableParams()
		{
			List<Loading.Loadable> toRet = new List<Loading.Loadable>();
			// Each entry ties an asset name and type to the static setter that stores the loaded
			// value.
			toRet.Add(Loading.LoadableObject.CreateInstance<Collision.CollisionShape>("BtnShape", SetBtnShape));
			toRet.Add(Loading.LoadableObject.CreateInstance<Gfx.Graphic>("DefaultGfx", SetDefaultGfx));
			toRet.Add(Loading.LoadableObject.CreateInstance<Gfx.Graphic>("HoverGfx", SetHoverGfx));
			toRet.Add(Loading.LoadableObject.CreateInstance<Gfx.Graphic>("PressedGfx", SetPressedGfx));
			toRet.Add(Loading.LoadableObject.CreateInstance<Gfx.Graphic>("DisabledGfx", SetDisabledGfx));
			
			return toRet;
		}
		
		/// <summary>
		/// The setters cast target with as, so a target that is not a ButtonFactory becomes null
		/// and the assignment throws NullReferenceException.
		/// </summary>
		public static void SetBtnShape(object target, Collision.CollisionShape btnShape)
		{
			(target as ButtonFactory).shape_ = btnShape;
		}
		
		public static void SetDefaultGfx(object target, Gfx.Graphic graphic)
		{
			(target as ButtonFactory).defaultGfx_ = graphic;
		}
		
		public static void SetHoverGfx(object target, Gfx.Graphic graphic)
		{
			(target as ButtonFactory).hoverGfx_ = graphic;
		}
		
		public static void SetPressedGfx(object target, Gfx.Graphic graphic)
		{
			(target as ButtonFactory).pressedGfx_ = graphic;
		}
		
		public static void SetDisabledGfx(object target, Gfx.Graphic graphic)
		{
			(target as ButtonFactory).disabledGfx_ = graphic;
		}

		public Button createButton(Scene.SceneType scene,
								   Scene.ZGroup zGroup,
								   float zIndex,
								   uint inputGroups,
								   System.Action onClick,
								   System.Action onHover = null,
								   System.Action onOut = null,
								   System.Action onDown = null,
								   System.Action onReleased = null)
		{
			// This Button overload calls Clone on the four graphics, so each button gets the
			// returned objects rather than the stored graphics; the same shape_ object is passed
			// to every button.
			return new Button(this.shape_,
								this.defaultGfx_,
								this.hoverGfx_,
								this.pressedGfx_,
								this.disabledGfx_,
								scene,
								zGroup,
								zIndex,
								inputGroups,
								onClick,
								onHover,
								onOut,
								onDown,
								onReleased);
		}
	}
}
