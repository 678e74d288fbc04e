/*
 * Describes what each Platform value supports: mouse input, ads, Steam integration and being a
 * desktop build. Each static instance adds itself to PlatformToData_ as it is built, and GetData
 * or FromPlatform look a platform up there, so a Platform with no instance throws
 * KeyNotFoundException. inputMode_ derives the engine input mode from mouseInput_.
 */
using System.Collections.Generic;
using Util;

namespace Game
{
	public static class PlatformUtils
	{
		public static PlatformData GetData(this Platform platform)
		{
			return PlatformData.FromPlatform(platform);
		}
	}

	public class PlatformData : CustomEnum<PlatformData>
	{
		/// <summary>
		/// Declared before the instances because static initializers run in textual order; placed
		/// below them, the constructors would add to a null dictionary.
		/// </summary>
		private static Dictionary<Platform, PlatformData> PlatformToData_ = new Dictionary<Platform, PlatformData>();
		public static readonly PlatformData MOBILE = new PlatformData("Mobile", Platform.MOBILE, false, false, false, false);
		public static readonly PlatformData MOBILE_WITH_ADS = new PlatformData("Mobile With Ads", Platform.MOBILE_WITH_ADS, false, true, false, false);
		public static readonly PlatformData DESKTOP = new PlatformData("Desktop", Platform.DESKTOP, true, false, true, true);
		public static readonly PlatformData DESKTOP_NO_STEAM = new PlatformData("Desktop With Ads", Platform.DESKTOP_NO_STEAM, true, true, false, true);

		public static PlatformData FromPlatform(Platform platform)
		{
			return PlatformToData_[platform];
		}

		public readonly Platform platform_;
		public readonly bool mouseInput_;
		public readonly bool adSupported_;
		public readonly bool integratesSteam_;
		public readonly bool isDesktop_;

		private PlatformData(string name, Platform platform, bool mouseInput, bool adSupported, bool integratesSteam, bool isDesktop) : base(name)
		{
			if (name != null)
			{
				// Add throws if a second instance is built for the same platform.
				PlatformToData_.Add(platform, this);
				platform_ = platform;
				mouseInput_ = mouseInput;
				adSupported_ = adSupported;
				integratesSteam_ = integratesSteam;
				isDesktop_ = isDesktop;
			}
		}

		public Glitch.EngineInputMode inputMode_
		{
			get
			{
				if (mouseInput_)
				{
					return Glitch.EngineInputMode.MOUSE;
				}
				else
				{
					return Glitch.EngineInputMode.TOUCH;
				}
			}
		}
	}
}
