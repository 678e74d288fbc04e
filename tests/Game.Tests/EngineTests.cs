/*
 * Checks Engine's state stack by having each state log its hook calls into one shared list and
 * comparing the whole order at the end.
 */
using System.Collections.Generic;
using Glitch;
using Xunit;

// The game's managers are singletons, so test classes must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
	public class EngineTests {
		private class RecordingState : EngineState {
			private readonly string name_;
			private readonly List<string> log_;

			public RecordingState(string name, List<string> log) {
				name_ = name;
				log_ = log;
			}

			protected override void enter() { log_.Add(name_ + ".enter"); }
			protected override void exit() { log_.Add(name_ + ".exit"); }
			protected override void pause() { log_.Add(name_ + ".pause"); }
			protected override void resume() { log_.Add(name_ + ".resume"); }
			public override void update(float elapsedTime) { log_.Add(name_ + ".update"); }
			public override void updateGraphics(float elapsedTime) { log_.Add(name_ + ".draw"); }
		}

		[Fact]
		public void StateStackEntersPausesResumesAndExitsInOrder() {
			List<string> log = new List<string>();
			RecordingState a = new RecordingState("a", log), b = new RecordingState("b", log), c = new RecordingState("c", log);
			Engine engine = Engine.Instance_;

			engine.setState(a);
			engine.pushState(b);
			engine.update(0.1f);
			engine.updateGraphics(0.1f);
			Assert.Same(b, engine.getState());
			engine.popState();
			engine.update(0.1f);
			engine.pushState(b);
			engine.setState(c);

			// Only the top state gets update and draw; a push pauses the state below, a pop exits
			// the top and resumes the one below, and setState exits every stacked state from the
			// top down before entering the new one.
			Assert.Equal(new[] {
				"a.enter", "a.pause", "b.enter", "b.update", "b.draw", "b.exit", "a.resume", "a.update",
				"a.pause", "b.enter", "b.exit", "a.exit", "c.enter"
			}, log);
			Assert.Same(c, engine.getState());
		}
	}
}
