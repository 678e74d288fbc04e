// Tests of text editing in a focused TextField: typing, erasing, Shift selection and Ctrl copy, cut and paste.
using Gfx;
using Input;
using Scene;
using Ui;
using UnityEngine;
using Util;
using Xunit;

namespace Game.Tests {
	public class TextFieldTests {
		/// <summary>
		/// Builds a 400 by 50 field at screen centre and focuses it, because the tests send keys
		/// only through InputHost and never click the field.
		/// </summary>
		private static TextField FocusedField() {
			InputHost.Start();
			StyleText text = new StyleText(Fonts.DEFAULT, 24, ColorUtil.WHITE);
			Graphic cursor = new VectorArt(-1f, 1f, -15f, 15f, ColorUtil.CLEAR, 0f, ColorUtil.GREEN);
			StyleTextField style = new StyleTextField("hint", text, text, ref cursor, 0.5f, ColorUtil.BLUE, null,
				new Vector2(400f, 50f), 5f, -1, false, 1f);
			TextField field = new TextField(new Vector2(960f, 540f), style, SceneType.OVERLAY, ZGroup.DEFAULT, 0f, InputGroup.DEFAULT);
			field.setFocus(true);
			return field;
		}

		/// <summary>
		/// Holds the modifier down only for the one tap, so later taps arrive without it.
		/// </summary>
		private static void Chord(KeyCode modifier, KeyCode key) {
			InputHost.Key(modifier, true);
			InputHost.Tap(key);
			InputHost.Key(modifier, false);
		}

		[Fact]
		public void TypingInsertsAtTheCursorAndBackspaceAndDeleteEraseAroundIt() {
			TextField field = FocusedField();

			InputHost.Type("abcd");
			InputHost.Tap(KeyCode.LeftArrow);
			InputHost.Tap(KeyCode.LeftArrow);
			// Typing "abcd" leaves the cursor after d; two Left presses move it between b and c,
			// so Backspace removes b and the cursor sits after a.
			InputHost.Tap(KeyCode.Backspace);
			Assert.Equal("acd", field.getText());
			// Delete removes the c after the cursor, giving "ad", and then X goes in between a and
			// d.
			InputHost.Tap(KeyCode.Delete);
			InputHost.Type("X");

			Assert.Equal("aXd", field.getText());
		}

		[Fact]
		public void ShiftArrowsSelectAndCtrlCopiesCutsAndPastesButBareKeysDoNot() {
			TextField field = FocusedField();
			field.setText("hello");
			GUIUtility.systemCopyBuffer = "";

			// Selecting "lo" here shows that setText leaves the cursor at the end of "hello".
			InputHost.Key(KeyCode.LeftShift, true);
			InputHost.Tap(KeyCode.LeftArrow);
			InputHost.Tap(KeyCode.LeftArrow);
			InputHost.Key(KeyCode.LeftShift, false);
			// Without Ctrl, C and X neither copy nor cut, so the clipboard stays empty.
			InputHost.Tap(KeyCode.C);
			InputHost.Tap(KeyCode.X);
			Assert.Equal("", GUIUtility.systemCopyBuffer);
			Chord(KeyCode.LeftControl, KeyCode.C);
			Assert.Equal("lo", GUIUtility.systemCopyBuffer);
			Chord(KeyCode.LeftControl, KeyCode.X);
			Assert.Equal("hel", field.getText());
			// Home puts the cursor at the start of "hel", with nothing selected.
			InputHost.Tap(KeyCode.Home);
			// Cutting with nothing selected leaves the clipboard as it was
			Chord(KeyCode.LeftControl, KeyCode.X);
			Chord(KeyCode.LeftControl, KeyCode.V);
			InputHost.Tap(KeyCode.V);

			// Ctrl+V pasted the "lo" kept on the clipboard at the start, and the bare V added
			// nothing.
			Assert.Equal("lohel", field.getText());
		}
	}
}
