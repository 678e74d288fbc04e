// Tests of input: action listeners by group, key repeat, hover and click through the InteractionSystem, and replay of a recorded input log.
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Collision;
using Input;
using Math;
using Scene;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// Starts input and scenes afresh as the start does, and feeds them the way Unity does: events through the
	// input listener's OnGUI, the pointer through Input.mousePosition, then one InputMgr.update per frame.
	internal static class InputHost {
		/// <summary>
		/// Every frame step passes 0.125 s to InputMgr.update; the key-repeat counts in
		/// HeldKeyRepeatsPressedAfterTheInitialWait depend on this step size.
		/// </summary>
		public const float FRAME = 0.125f;

		/// <summary>
		/// Statics are reset before any init so that no singleton state from an earlier test
		/// carries over. The overlay viewport has to be shown because MoveTo converts the pointer
		/// into overlay space.
		/// </summary>
		public static void Start(bool keepRecords = false, string replayLog = null) {
			Reset(typeof(InputMgr));
			Reset(typeof(SceneMgr));
			StandInHost.SetScreenSize(1920, 1080);
			StandInHost.SetMousePosition(0f, 0f);
			// Without a log the input is live and, if keepRecords is set, recorded; with a log,
			// init is handed the recorded text to replay.
			if(replayLog == null) {
				InputMgr.Instance_.init(keepRecords);
			} else {
				InputMgr.Instance_.init(replayLog);
			}
			SceneMgr.Instance_.init(false);
			SceneMgr.Instance_.showViewport(ViewportType.OVERLAY);
			// Only listeners of the active group fire, so listeners added to MENU stay silent
			// until a test switches to that group.
			InputMgr.Instance_.setInputActionListenerGroup(InputGroup.DEFAULT);
		}

		/// <summary>
		/// Calls the type's private static ExpPlayModeResetStatics by reflection; if the method is
		/// missing, GetMethod returns null and Invoke throws.
		/// </summary>
		private static void Reset(System.Type type) {
			type.GetMethod("ExpPlayModeResetStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		}

		public static void Send(EventType type, KeyCode key = KeyCode.None, char character = '\0', float scroll = 0f) {
			UnityEngine.Event e = new UnityEngine.Event();
			e.type = type;
			e.keyCode = key;
			e.character = character;
			e.delta = new Vector2(0f, scroll);
			UnityEngine.Event.current = e;
			object listenerObj = typeof(InputMgr).GetField("listenerGameObj_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(InputMgr.Instance_);
			foreach(MonoBehaviour b in StandInHost.Behaviours()) {
				if(b.gameObject == listenerObj) {
					b.GetType().GetMethod("OnGUI").Invoke(b, null);
				}
			}
		}

		/// <summary>
		/// Each step passes FRAME to update; a count of 0 runs nothing.
		/// </summary>
		public static void Frames(int count = 1) {
			for(int i = 0; i < count; i++) {
				InputMgr.Instance_.update(FRAME);
			}
		}

		/// <summary>
		/// One event followed by one frame, so each press or release is handled before the next
		/// event arrives.
		/// </summary>
		public static void Key(KeyCode key, bool down) {
			Send(down ? EventType.KeyDown : EventType.KeyUp, key);
			Frames();
		}

		public static void Tap(KeyCode key) {
			Key(key, true);
			Key(key, false);
		}

		/// <summary>
		/// Each character is sent as a KeyDown with KeyCode.None and gets its own frame, so "hi"
		/// costs two frames and reaches keyboard listeners as "h" then "i".
		/// </summary>
		public static void Type(string text) {
			foreach(char c in text) {
				Send(EventType.KeyDown, KeyCode.None, c);
				Frames();
			}
		}

		public static void Mouse(bool down) {
			Send(down ? EventType.MouseDown : EventType.MouseUp);
			Frames();
		}

		// Puts the pointer on a screen pixel and returns that pixel's point in the overlay scene.
		public static Vector2 MoveTo(float x, float y) {
			StandInHost.SetMousePosition(x, y);
			Frames();
			// Adding 0.5 aims at the pixel's centre: (500, 300) is converted as (500.5, 300.5).
			// The frame before it lets hover update at the new position.
			return SceneMgr.Instance_.toViewportSpace(new Vector2(x + 0.5f, y + 0.5f), ViewportType.OVERLAY);
		}

		public static AABBox BoxAround(Vector2 center, float halfSize) {
			// The extent is a half size, so 20 gives a 40 by 40 box.
			return new AABBox(center, new Vector2(halfSize, halfSize));
		}
	}

	public class InputTests {
		[Fact]
		public void ActionListenersRunNewestFirstInTheActiveGroupUntilOneConsumes() {
			InputHost.Start();
			List<string> log = new List<string>();
			InputMgr.Instance_.addInputActionListener(InputAction.SPACE, InputState.PRESSED, InputGroup.MENU, (a, s) => { log.Add("menu"); return true; });
			InputMgr.Instance_.addInputActionListener(InputAction.SPACE, InputState.PRESSED, InputGroup.DEFAULT, (a, s) => { log.Add("old"); return true; });
			InputMgr.Instance_.addInputActionListener(InputAction.SPACE, InputState.PRESSED, InputGroup.DEFAULT, (a, s) => { log.Add("new"); return false; });

			InputHost.Tap(KeyCode.Space);
			InputMgr.Instance_.setInputActionListenerGroup(InputGroup.MENU);
			InputHost.Tap(KeyCode.Space);

			// The DEFAULT listener added last runs first; it returns false and "old" never
			// appears, so a false return ends the calls here. After the switch to MENU only the
			// MENU listener runs.
			Assert.Equal(new[] { "new", "menu" }, log);
		}

		[Fact]
		public void HeldKeyRepeatsPressedAfterTheInitialWait() {
			InputHost.Start();
			int presses = 0;
			InputMgr.Instance_.addInputActionListener(InputAction.BACKSPACE, InputState.PRESSED, InputGroup.DEFAULT, (a, s) => { presses++; return true; });

			// Pressing takes one frame and gives the first press; three more frames (0.5 s after
			// the key went down) still give only 1, then each of the next three frames adds one
			// repeat, making 4. After the release the count does not change.
			InputHost.Key(KeyCode.Backspace, true);
			InputHost.Frames(3);
			Assert.Equal(1, presses);
			InputHost.Frames(3);
			Assert.Equal(4, presses);
			InputHost.Key(KeyCode.Backspace, false);
			InputHost.Frames(3);
			Assert.Equal(4, presses);
		}

		[Fact]
		public void PointerHoversAndClicksOnlyTheTopObjectThatStopsPropagation() {
			InputHost.Start();
			List<string> log = new List<string>();
			Vector2 p = InputHost.MoveTo(500f, 300f);
			// Both boxes cover the pointer; top is given 1 and below 0, and the expected log holds
			// no "below" entry, so below is never hovered or clicked.
			InteractiveObject below = new InteractiveObject(new CollisionPoly(InputHost.BoxAround(p, 20f)), SceneType.OVERLAY, ZGroup.DEFAULT, 0f,
				InputGroup.DEFAULT, false, () => log.Add("below click"), () => log.Add("below hover"));
			InteractiveObject top = new InteractiveObject(new CollisionPoly(InputHost.BoxAround(p, 20f)), SceneType.OVERLAY, ZGroup.DEFAULT, 1f,
				InputGroup.DEFAULT, false, () => log.Add("click"), () => log.Add("hover"), () => log.Add("out"),
				null, null, () => log.Add("released"));
			InputMgr.Instance_.addInteractiveObject(below);
			InputMgr.Instance_.addInteractiveObject(top);

			InputHost.Frames();
			InputHost.Mouse(true);
			InputHost.Mouse(false);
			InputHost.MoveTo(900f, 700f);
			InputHost.Frames();

			// Hover comes on the first frame, click on the press, released on the release, and out
			// once the pointer has moved away.
			Assert.Equal(new[] { "hover", "click", "released", "out" }, log);
		}

		[Fact]
		public void RecordedInputLogReplaysTheSameListenerCalls() {
			List<string> recorded = new List<string>();
			InputHost.Start(keepRecords: true);
			Listen(recorded);
			InputHost.Type("hi");
			InputHost.Tap(KeyCode.Return);
			InputHost.MoveTo(40f, 50f);
			InputHost.Send(EventType.ScrollWheel, scroll: -1.5f);
			// The recorded session runs 7 frames: 2 for typing, 2 for the tap, 1 for MoveTo and 2
			// here. The scroll event adds no frame of its own.
			InputHost.Frames(2);
			StringBuilder log = new StringBuilder();
			InputMgr.Instance_.exportInputLog(log);
			Vector2 recordedPos = InputMgr.Instance_.getMousePosition();

			List<string> replayed = new List<string>();
			InputHost.Start(replayLog: log.ToString());
			Listen(replayed);
			// The live pointer stays elsewhere during the replay.
			StandInHost.SetMousePosition(900f, 700f);
			// Seven frames, the same count the recorded session ran.
			InputHost.Frames(7);

			Assert.Equal(new[] { "h", "i", "enter" }, recorded.GetRange(0, 3));
			// The wheel listener logs delta.y, so the -1.5 sent as scroll must come back unchanged
			// as the last entry.
			Assert.Equal("wheel -1.5", recorded[recorded.Count - 1]);
			Assert.Equal(recorded, replayed);
			Assert.Equal(recordedPos, InputMgr.Instance_.getMousePosition());
		}

		private static void Listen(List<string> log) {
			// Every listener returns true and logs what it receives, so the recorded and replayed
			// lists can be compared entry by entry.
			InputMgr.Instance_.addKeyboardListener(InputGroup.DEFAULT, c => { log.Add(c.ToString()); return true; });
			InputMgr.Instance_.addInputActionListener(InputAction.ENTER, InputState.PRESSED, InputGroup.DEFAULT, (a, s) => { log.Add("enter"); return true; });
			InputMgr.Instance_.addMouseMoveListener(InputGroup.DEFAULT, pos => { log.Add(pos.ToString()); return true; });
			InputMgr.Instance_.addMouseWheelListener(InputGroup.DEFAULT, delta => { log.Add("wheel " + delta.y); return true; });
		}
	}
}
