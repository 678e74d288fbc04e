// The player: does Unity's part for the game's scripts. It loads the scene (the Main object with GameLoopBhv and a
// camera with CameraScaleBhv), calls Awake/Start, then runs frames: feeds input, calls Update, LateUpdate and
// OnGUI. Commands come from standard input, one a line:
//   frames N | move X Y | click X Y | key KEYCODE[+KEYCODE...] | type TEXT | scroll DY | overlay on|off
//   size W H | screen | quit
// Positions are screen pixels (origin bottom-left, 1920x1080 unless set with size). It stops at quit, at the end of
// the input, or when the game calls Application.Quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Player {
	public static class Program {
		private const float FRAME_TIME = 1f / 60f;

		private static readonly HashSet<MonoBehaviour> started_ = new HashSet<MonoBehaviour>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods_ = new Dictionary<(Type, string), MethodInfo>();
		private static readonly List<UnityEngine.Event> events_ = new List<UnityEngine.Event>();
		// Input for the next frame, fed after BeginFrame has cleared the last frame's edges.
		private static readonly List<Action> input_ = new List<Action>();
		private static Vector2 mouse_ = new Vector2(960, 540);

		public static int Main(string[] args) {
			StandInHost.SetScreenSize(1920, 1080);
			loadScene();

			string line;
			while((line = System.Console.In.ReadLine()) != null) {
				line = line.Trim();
				if(line.Length == 0 || line.StartsWith("#")) {
					continue;
				}
				System.Console.Out.WriteLine("> " + line);
				if(!runCommand(line) || StandInHost.QuitRequested()) {
					break;
				}
			}
			return 0;
		}

		private static void loadScene() {
			GameObject main = new GameObject("Main");
			main.AddComponent<Glitch.GameLoopBhv>();

			GameObject camObj = new GameObject("Main Camera");
			UnityEngine.Camera cam = camObj.AddComponent<UnityEngine.Camera>();
			cam.orthographic = true;
			Game.Core.CameraScaleBhv scale = camObj.AddComponent<Game.Core.CameraScaleBhv>();
			typeof(Game.Core.CameraScaleBhv).GetField("main_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scale, main);
		}

		private static bool runCommand(string line) {
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			string[] nums = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch(parts[0]) {
				case "frames":
					runFrames(int.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "move":
					setMouse(nums);
					runFrames(1);
					break;
				case "click":
					setMouse(nums);
					input_.Add(() => StandInHost.SetMouseButton(0, true));
					addEvent(EventType.MouseDown, KeyCode.None, '\0');
					runFrames(1);
					input_.Add(() => StandInHost.SetMouseButton(0, false));
					addEvent(EventType.MouseUp, KeyCode.None, '\0');
					runFrames(2);
					break;
				case "key":
					pressKeys(arg);
					break;
				case "type":
					foreach(char c in arg) {
						addEvent(EventType.KeyDown, KeyCode.None, c);
						runFrames(1);
					}
					runFrames(1);
					break;
				case "scroll":
					float dy = float.Parse(arg, CultureInfo.InvariantCulture);
					UnityEngine.Event wheel = addEvent(EventType.ScrollWheel, KeyCode.None, '\0');
					wheel.delta = new Vector2(0f, -dy);
					runFrames(2);
					break;
				case "overlay":
					Steamworks.SteamStandIn.SetOverlay(arg == "on");
					runFrames(2);
					break;
				case "size":
					StandInHost.SetScreenSize(int.Parse(nums[0], CultureInfo.InvariantCulture), int.Parse(nums[1], CultureInfo.InvariantCulture));
					break;
				case "screen":
					printScreen();
					break;
				case "quit":
					return false;
				default:
					System.Console.Out.WriteLine("unknown command: " + parts[0]);
					break;
			}
			return true;
		}

		private static void setMouse(string[] nums) {
			mouse_ = new Vector2(float.Parse(nums[0], CultureInfo.InvariantCulture), float.Parse(nums[1], CultureInfo.InvariantCulture));
			StandInHost.SetMousePosition(mouse_.x, mouse_.y);
		}

		// "key LeftControl+V" holds the keys before the last one a frame before the last is pressed, and lets them go
		// a frame after it, as a person does.
		private static void pressKeys(string arg) {
			List<KeyCode> keys = new List<KeyCode>();
			foreach(string name in arg.Split('+')) {
				keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), name.Trim(), true));
			}
			KeyCode last = keys[keys.Count - 1];
			keys.RemoveAt(keys.Count - 1);
			if(keys.Count > 0) {
				setKeys(keys, true);
				runFrames(1);
			}
			setKeys(new List<KeyCode> { last }, true);
			runFrames(1);
			setKeys(new List<KeyCode> { last }, false);
			runFrames(1);
			if(keys.Count > 0) {
				setKeys(keys, false);
				runFrames(1);
			}
			runFrames(1);
		}

		private static void setKeys(List<KeyCode> keys, bool down) {
			foreach(KeyCode key in keys) {
				input_.Add(() => StandInHost.SetKey(key, down));
				addEvent(down ? EventType.KeyDown : EventType.KeyUp, key, '\0');
			}
		}

		private static UnityEngine.Event addEvent(EventType type, KeyCode key, char character) {
			UnityEngine.Event e = new UnityEngine.Event();
			e.type = type;
			e.keyCode = key;
			e.character = character;
			e.button = 0;
			e.mousePosition = new Vector2(mouse_.x, Screen.height - mouse_.y);
			events_.Add(e);
			return e;
		}

		private static void runFrames(int count) {
			for(int i = 0; i < count; i++) {
				runFrame();
			}
		}

		private static void runFrame() {
			StandInHost.BeginFrame(FRAME_TIME);
			foreach(Action feed in input_) {
				feed();
			}
			input_.Clear();

			List<MonoBehaviour> behaviours = StandInHost.Behaviours();
			foreach(MonoBehaviour b in behaviours) {
				if(started_.Add(b)) {
					call(b, "Start");
				}
			}
			foreach(MonoBehaviour b in StandInHost.Behaviours()) {
				call(b, "Update");
			}
			foreach(MonoBehaviour b in StandInHost.Behaviours()) {
				call(b, "LateUpdate");
			}

			List<UnityEngine.Event> events = new List<UnityEngine.Event>(events_);
			events_.Clear();
			UnityEngine.Event repaint = new UnityEngine.Event();
			repaint.type = EventType.Repaint;
			events.Add(repaint);
			foreach(UnityEngine.Event e in events) {
				foreach(MonoBehaviour b in StandInHost.Behaviours()) {
					UnityEngine.Event.current = e;
					call(b, "OnGUI");
				}
			}

			StandInHost.EndFrame();
		}

		private static void call(MonoBehaviour b, string name) {
			MethodInfo m = findMethod(b.GetType(), name);
			if(m == null) {
				return;
			}
			try {
				m.Invoke(b, null);
			} catch(TargetInvocationException e) {
				// Unity logs an exception thrown by a script and goes on with the next one.
				System.Console.Out.WriteLine("Exception in " + b.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		private static MethodInfo findMethod(Type type, string name) {
			if(!methods_.TryGetValue((type, name), out MethodInfo found)) {
				for(Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods_[(type, name)] = found;
			}
			return found;
		}

		// Lists what would be drawn: each active, not fully transparent object with a sprite or a text, its screen position, scale, alpha and text; then
		// the sounds playing.
		private static void printScreen() {
			List<UnityEngine.Camera> cameras = new List<UnityEngine.Camera>();
			foreach(GameObject go in StandInHost.GameObjects()) {
				UnityEngine.Camera cam = go.GetComponent<UnityEngine.Camera>();
				if(cam != null && cam.enabled && go.activeInHierarchy) {
					cameras.Add(cam);
				}
			}

			System.Console.Out.WriteLine("screen:");
			foreach(GameObject go in StandInHost.GameObjects()) {
				if(!go.activeInHierarchy) {
					continue;
				}
				SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
				TMPro.TextMeshPro text = go.GetComponent<TMPro.TextMeshPro>();
				bool hasSprite = sprite != null && sprite.enabled && sprite.sprite != null;
				// A text is drawn through its MeshRenderer, which SceneObject.setVisible turns off to hide it.
				MeshRenderer textRenderer = go.GetComponent<MeshRenderer>();
				bool hasText = text != null && text.enabled && !string.IsNullOrEmpty(text.text) && (textRenderer == null || textRenderer.enabled);
				if(!hasSprite && !hasText) {
					continue;
				}

				// The scene's own camera comes first; the viewports' cameras that the game makes later draw over it.
				UnityEngine.Camera seenBy = cameras.FindLast(c => (c.cullingMask & (1 << go.layer)) != 0);
				Vector3 pos = go.transform.position;
				string where = seenBy != null ? "screen " + format(seenBy.WorldToScreenPoint(pos)) : "world " + format(pos) + " (no camera)";
				Color color = hasSprite ? sprite.color : text.color;
				if(color.a <= 0f) {
					continue;
				}
				string line = "  " + go.name + (hasSprite ? " [sprite " + sprite.sprite.name + "]" : "") + " at " + where;
				float scale = 1f;
				for(Transform t = go.transform; t != null; t = t.parent) {
					scale *= t.localScale.x;
				}
				if(System.Math.Abs(scale - 1f) > 0.005f) {
					line += " scale " + scale.ToString("0.00", CultureInfo.InvariantCulture);
				}
				if(color.a < 1f) {
					line += " alpha " + color.a.ToString("0.00", CultureInfo.InvariantCulture);
				}
				if(hasText) {
					line += " text \"" + text.text.Replace("\n", "\\n") + "\"";
				}
				System.Console.Out.WriteLine(line);
			}

			foreach(GameObject go in StandInHost.GameObjects()) {
				AudioSource source = go.GetComponent<AudioSource>();
				if(source != null && source.isPlaying && source.clip != null) {
					System.Console.Out.WriteLine("  audio " + source.clip.name + " volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture) + (source.loop ? " loop" : ""));
				}
			}
		}

		private static string format(Vector3 v) {
			return "(" + v.x.ToString("0", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0", CultureInfo.InvariantCulture) + ")";
		}
	}
}
