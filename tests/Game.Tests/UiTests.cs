// Tests of the UI pieces: a Button's faces and callbacks, a ButtonCycle, and the row and column layouts.
using System.Collections.Generic;
using System.Reflection;
using Gfx;
using Input;
using Math;
using Scene;
using Ui;
using UnityEngine;
using Util;
using Xunit;

namespace Game.Tests {
	public class UiTests {
		private static Graphic Face() {
			return new VectorArt(-20f, 20f, -10f, 10f, ColorUtil.BLACK, 1f, ColorUtil.WHITE);
		}

		/// <summary>
		/// Reads a private instance field by name through reflection and treats it as a
		/// SceneObject; an unknown field name throws.
		/// </summary>
		private static bool Shows(object owner, string field) {
			object obj = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
			return ((SceneObject)obj).getVisible();
		}

		/// <summary>
		/// Joins, with commas, the names of the face fields that are visible, so the result is
		/// empty when none shows and holds several names if several show at once.
		/// </summary>
		private static string VisibleFace(Button btn) {
			List<string> shown = new List<string>();
			foreach(string face in new[] { "default_", "hover_", "pressed_", "disabled_" }) {
				if(Shows(btn, face)) {
					shown.Add(face);
				}
			}
			return string.Join(",", shown);
		}

		[Fact]
		public void ButtonSwapsFacesOnHoverPressAndReleaseAndRunsItsCallbacks() {
			InputHost.Start();
			List<string> log = new List<string>();
			// The pointer is moved first and the button box is built around it, so the pointer is
			// over the button from the start.
			Vector2 p = InputHost.MoveTo(500f, 300f);
			Button btn = new Button(InputHost.BoxAround(p, 20f), Face(), Face(), Face(), Face(), SceneType.OVERLAY, ZGroup.DEFAULT, 0f,
				InputGroup.DEFAULT, () => log.Add("click"), () => log.Add("hover"));

			// Hover needs the frames to run before the hover face appears and the hover callback
			// fires.
			InputHost.Frames();
			Assert.Equal("hover_", VisibleFace(btn));
			InputHost.Mouse(true);
			InputHost.Frames();
			Assert.Equal("pressed_", VisibleFace(btn));
			// The default face is back right after release, with no frames run in between, and the
			// log is checked only at that point.
			InputHost.Mouse(false);
			Assert.Equal("default_", VisibleFace(btn));
			Assert.Equal(new[] { "hover", "click" }, log);
		}

		[Fact]
		public void ButtonCycleClickShowsOnlyTheNextFaceAlsoAfterHidingAndShowing() {
			InputHost.Start();
			int clicks = 0;
			Vector2 p = InputHost.MoveTo(500f, 300f);
			StyleButton style = new StyleButton(null, null, null, null, null, null, null, null, new AABBox(40f, 40f), 0f, 1f);
			ButtonCycle cycle = new ButtonCycle(InputHost.BoxAround(p, 20f), new List<Graphic> { Face(), Face(), Face() }, style,
				SceneType.OVERLAY, ZGroup.DEFAULT, 0, InputGroup.DEFAULT, () => clicks++);

			// One press and release is one click. Hiding and showing the cycle afterwards must not
			// bring back the other faces.
			InputHost.Mouse(true);
			InputHost.Mouse(false);
			cycle.setVisible(false);
			cycle.setVisible(true);

			List<Button> btns = (List<Button>)typeof(ButtonCycle).GetField("btns_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cycle);
			// Only the second of the three buttons shows a face, and it shows its default face.
			Assert.Equal(new[] { "", "default_", "" }, btns.ConvertAll(VisibleFace));
			Assert.Equal(1, clicks);
		}

		/// <summary>
		/// A layout element with a fixed minimum size that stores the bounds the layout gives it.
		/// </summary>
		private class Box : IUiElement {
			public Vector2 min_;
			public AABBox given_;
			public Box(float w, float h) { min_ = new Vector2(w, h); }
			public Vector2 getMinDims() { return min_; }
			public void updateLayout(AABBox allocatedBounds) { given_ = allocatedBounds; }
			public AABBox getBounds() { return given_; }
			public Vector2 getPosition() { return given_.center_; }
			public void move(Vector2 dist) { given_.move(dist); }
			public void moveTo(Vector2 pos) { given_.moveTo(pos); }
		}

		[Fact]
		public void LayoutsSpreadTheirLeftoverRoomBetweenOrAroundTheElements() {
			Box a = new Box(50f, 20f), b = new Box(70f, 30f);
			List<IUiElement> row = new List<IUiElement> { a, b };

			// Width 300 less the minimums 50 and 70 leaves 180. BETWEEN puts all of that room in
			// the gap, so a sits at 0..50 and b at 230..300, and both take the full height.
			new LayoutHorizontal(HorizontalAlign.CENTER, LayoutType.BETWEEN, 10f).layout(new AABBox(0f, 300f, 0f, 100f), row);
			Assert.Equal(new AABBox(0f, 50f, 0f, 100f), a.given_);
			Assert.Equal(new AABBox(230f, 300f, 0f, 100f), b.given_);

			// Height 150 less 20 and 30 leaves 100. AROUND gives each element 25 on each side, so
			// the gaps are 25 above, 50 between and 25 below. a comes first at the top, at
			// 105..125, and b follows at 25..55.
			new LayoutVertical(VerticalAlign.CENTER, LayoutType.AROUND, 10f).layout(new AABBox(0f, 300f, 0f, 150f), row);
			Assert.Equal(new AABBox(0f, 300f, 105f, 125f), a.given_);
			Assert.Equal(new AABBox(0f, 300f, 25f, 55f), b.given_);
		}
	}
}
