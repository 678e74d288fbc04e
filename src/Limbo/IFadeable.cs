using Util;

namespace Limbo {
	/**
	 * An interface for objects whose alpha can be read and set.
	 */
	public interface IFadeable : IFreeable {
		float getAlpha();
		void setAlpha(float alpha);
	}
}
