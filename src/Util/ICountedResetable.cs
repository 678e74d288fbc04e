/*
 * Instance counter contract that also supports resetting its counts and state.
 */
namespace Util {
	public interface ICountedResetable : ICounted {
		void reset();
	}
}
