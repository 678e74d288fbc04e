/*
 * Defines the named draw groups; LayeredScene gives each group its own layer and renders the
 * layers in ascending group index, so later groups get higher sorting orders.
 */
using Util;

namespace Scene
{
	public sealed class ZGroup : CustomEnum<ZGroup>
	{
		public static readonly ZGroup BACKGROUND = new ZGroup("Background");
		public static readonly ZGroup DEFAULT = new ZGroup("Default");
		public static readonly ZGroup LANDMARK = new ZGroup("Landmarks");
		public static readonly ZGroup PARTICLES = new ZGroup("Particles");
		public static readonly ZGroup OVERLAY = new ZGroup("Overlay");

		/// <summary>
		/// DEBUG is the group that DebugDrawer assigns to the shapes it shows.
		/// </summary>
		internal static readonly ZGroup DEBUG = new ZGroup("Debug");

		internal static readonly ZGroup CONSOLE = new ZGroup("Console");

		private ZGroup() : base(null) { }
		private ZGroup(string name) : base(name) { }
	}
}
