using Util;
using Math;

namespace Ui {
	/**
	 * An interface for ui transition animations.
	 */
	public interface IUiUpdatedConditional : IFinishable, IUiHoverListener {
		void close();
	}
}
