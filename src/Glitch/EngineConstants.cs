using UnityEngine;
using Math;

namespace Glitch {
	/**
	 * Constants of the engine that the states, the scenes and the input read; the platform built for decides ads,
	 * touch input and Steam.
	 */
	public class EngineConstants {
		public static EngineConstants Instance_ {
			get {
				if(InstanceRef_ == null) {
					InstanceRef_ = new EngineConstants();
				}

				return InstanceRef_;
			}
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void ExpPlayModeResetStatics() {
			InstanceRef_ = null;
		}

		private static EngineConstants InstanceRef_;

		public readonly Game.Platform PLATFORM = Game.Platform.DESKTOP;
		public readonly int TARGET_FRAMERATE = 60;
		public readonly float TARGET_FRAME_TIME = 1f / 60f;
		public readonly bool AD_SUPPORTED;
		public readonly bool TOUCH_INPUT;
		public readonly int NUMBER_OF_CONTROLLERS = 4;
		public readonly AABBox DEFAULT_SCREEN_DIMS = new AABBox(0f, 1920f, 0f, 1080f);

		private EngineConstants() {
			Game.PlatformData platform = Game.PlatformData.FromPlatform(PLATFORM);
			AD_SUPPORTED = platform.adSupported_;
			TOUCH_INPUT = platform.inputMode_ == EngineInputMode.TOUCH;
		}
	}
}
