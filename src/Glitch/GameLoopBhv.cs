using UnityEngine;
using Loading;
using Scene;
using Input;
using Game.Core;

namespace Glitch {
	/**
	 * The MonoBehaviour on the scene's Main object that Unity calls: it starts the framework, puts the menu on the
	 * Engine's state stack and updates the Engine each frame.
	 */
	public class GameLoopBhv : MonoBehaviour {
		private static readonly int TARGET_WIDTH = 1920;
		private static readonly int TARGET_HEIGHT = 1080;

		public int getTargetWidth() {
			return TARGET_WIDTH;
		}

		public int getTargetHeight() {
			return TARGET_HEIGHT;
		}

		void Start() {
			LoadableMgr.Instance_.init(true);
			InputMgr.Instance_.init();
			SceneMgr.Instance_.init(false);
			Util.SteamWrapper.Instance_.init(Game.PlatformData.FromPlatform(EngineConstants.Instance_.PLATFORM).integratesSteam_);

			Engine.Instance_.setState(MenuState.Instance_);
		}

		void Update() {
			float elapsedTime = Time.deltaTime;

			Engine.Instance_.update(elapsedTime);
			Engine.Instance_.updateGraphics(elapsedTime);
		}
	}
}
