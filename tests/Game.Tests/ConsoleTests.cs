// Tests of the console: commands run by name or shortcut, Tab completion, and recalling commands with Up and Down.
using System.Collections.Generic;
using System.Reflection;
using Gfx;
using Input;
using Scene;
using Ui;
using UnityEngine;
using Util;
using Xunit;

namespace Game.Tests {
	public class ConsoleTests {
		private GameUtil.Console console_;

		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a fresh console, made
		/// after InputHost.Start.
		/// </summary>
		public ConsoleTests() {
			InputHost.Start();
			StyleText text = new StyleText(Fonts.MONO, 24, ColorUtil.WHITE);
			Graphic cursor = new VectorArt(-1f, 1f, -15f, 15f, ColorUtil.CLEAR, 0f, ColorUtil.WHITE);
			StyleTextField style = new StyleTextField("", text, text, ref cursor, 0.5f, ColorUtil.BLUE, null,
				new Vector2(1920f, 50f), 5f, -1, false, 1f);
			StyleBg bg = new StyleBg(new BgMakerVector(ColorUtil.CLEAR, 0f, ColorUtil.BLACK), 5f, 0f);
			console_ = new GameUtil.Console(ViewportType.OVERLAY, style, bg, ZGroup.DEFAULT, 0f, InputGroup.DEFAULT);
		}

		// The console gives the field its focus back (dropped on Enter) as it updates.
		private void Tap(KeyCode key) {
			console_.update(InputHost.FRAME);
			InputHost.Tap(key);
		}

		/// <summary>
		/// Types the line after an update, then presses Enter through Tap, which updates again
		/// first.
		/// </summary>
		private void Run(string line) {
			console_.update(InputHost.FRAME);
			InputHost.Type(line);
			Tap(KeyCode.Return);
		}

		/// <summary>
		/// Reads a private field by name; a renamed field makes GetField return null and the call
		/// throw.
		/// </summary>
		private T Field<T>(string name) {
			return (T)typeof(GameUtil.Console).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(console_);
		}

		private string Input() {
			return Field<TextField>("inputField_").getText();
		}

		[Fact]
		public void CommandsRunByNameOrShortcutAndUnknownOnesAreReported() {
			List<int> got = new List<int>();
			console_.register<int, int>("add", (a, b) => got.Add(a + b), "", "Adds");

			Run("add 2 3");
			// "h" lists the registered commands with their descriptions, such as "add" with ":
			// Adds".
			Run("h");
			Assert.Contains(Field<List<string>>("history_"), line => line.Contains("add") && line.Contains(": Adds"));
			Run("nope 1");
			// The newest history line is at index 0.
			Assert.Equal("nope is an unrecognized command", Field<List<string>>("history_")[0]);
			// "c" clears the history; got holds only 5, so only "add 2 3" ran the handler.
			Run("c");

			Assert.Equal(new[] { 5 }, got);
			Assert.Empty(Field<List<string>>("history_"));
			// Scrolling the emptied history toward older lines, then running a command, still shows it
			InputHost.Send(EventType.ScrollWheel, scroll: -1f);
			Run("h");
			Assert.NotEmpty(Field<List<string>>("history_"));
		}

		[Fact]
		public void TabCyclesThroughCommandsWithTheTypedPrefix() {
			console_.register("cmdX", () => { });
			console_.update(InputHost.FRAME);
			// With "c" typed, Tab fills in clear, then cmdX, then wraps back to clear.
			InputHost.Type("c");

			Tap(KeyCode.Tab);
			Assert.Equal("clear", Input());
			Tap(KeyCode.Tab);
			Assert.Equal("cmdX", Input());
			Tap(KeyCode.Tab);
			Assert.Equal("clear", Input());
		}

		[Fact]
		public void UpAndDownRecallTheNewestCommandsFirst() {
			Run("a");
			// Up recalls the last command run; Return runs it again.
			Tap(KeyCode.UpArrow);
			Assert.Equal("a", Input());
			Tap(KeyCode.Return);
			Run("b");
			Tap(KeyCode.UpArrow);
			Assert.Equal("b", Input());
			// Up moves on to the older "a", and Down comes back to "b".
			Tap(KeyCode.UpArrow);
			Tap(KeyCode.DownArrow);
			Assert.Equal("b", Input());
			Tap(KeyCode.Return);
			Run("clear");
			// Down right after running a command leaves the input empty.
			Tap(KeyCode.DownArrow);
			Assert.Equal("", Input());
		}
	}
}
