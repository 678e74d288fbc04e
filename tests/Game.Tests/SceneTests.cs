using Scene;
using Xunit;

namespace Game.Tests {
	public class SceneTests {
		// The stage is 0 wide until SceneMgr.init has run; other test classes may have run it already.
		internal static void EnsureScene() {
			if (SceneMgr.Instance_.getStageWidth() == 0f) {
				SceneMgr.Instance_.init(false);
			}
		}

		[Fact]
		public void TransitionFadesOutAndIn() {
			EnsureScene();
			TransitionMgr transition = TransitionMgr.Instance_;

			transition.fadeIn(1f);
			transition.update(0.5f);
			Assert.False(transition.isFadedOut());

			transition.fadeOut();
			transition.update(0.2f);
			Assert.False(transition.isFadedOut());
			transition.update(0.2f);
			Assert.True(transition.isFadedOut());

			transition.fadeIn();
			Assert.False(transition.isFadedOut());
		}
	}
}
