using Limbo;
using Util;

namespace Ui {
	/**
	 * An interface for objects that fade and keep updating while they fade (LimboMgr.sendFadableUpdatedObj).
	 */
	public interface IUpdatedFadable : IFadeable, IUpdated {
	}
}
