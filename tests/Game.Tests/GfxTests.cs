/*
 * Checks graphics objects: a scene object moved, faded and freed by LimboMgr, scale and position
 * passed from parent to child graphics, a text object resized by new text, PositionShaker
 * returning to rest, and particles from a point emitter and a rectangle emitter.
 */
using Gfx;
using GameUtil;
using Limbo;
using Math;
using Scene;
using TMPro;
using UnityEngine;
using Util;
using Xunit;

namespace Game.Tests {
	public class GfxTests {
		private static Graphic Square() {
			return new VectorArt(new AABBox(-5f, 5f, -5f, 5f), ColorUtil.CLEAR, 0f, ColorUtil.WHITE);
		}

		[Fact]
		public void GraphicIsMovedFadedAndFreedThroughLimbo() {
			Graphic art = Square();
			GraphicSceneObject obj = new GraphicSceneObject(ref art, SceneType.DEFAULT, ZGroup.DEFAULT);
			obj.moveTo(new Vector2(100f, 50f));
			Assert.Equal(new Vector2(100f, 50f), obj.getBounds().center_);

			LimboMgr limbo = new LimboMgr();
			limbo.sendFadableObj(obj, 1f);
			// Halfway through the 1 given to sendFadableObj the alpha is 0.5, a linear fade from
			// 1.
			limbo.update(0.5f);
			Assert.Equal(0.5f, obj.getAlpha(), 3);
			limbo.update(0.6f);
			// 0.5 + 0.6 = 1.1 passes that 1, so the object has been freed and its graphic
			// reference cleared.
			Assert.Null(obj.getGraphicRef());
		}

		[Fact]
		public void ChildrenFollowTheirParentsScaleAndPlace() {
			Graphic parent = Square(), child = Square(), grandchild = Square();
			child.addChild(ref grandchild);
			parent.addChild(ref child);
			// The scale set on the parent reaches the grandchild two levels down as (2,3).
			parent.setScale(2f, 3f);
			Assert.Equal(new Vector2(2f, 3f), parent.getChildren()[0].getChildren()[0].getScale());

			// A child faded, coloured or cloned by itself still moves with its parent
			parent.getChildren()[0].setAlpha(0.5f);
			parent.getChildren()[0].setColor(ColorUtil.BLUE);
			parent.getChildren()[0].Clone();
			parent.moveTo(new Vector2(100f, 50f));
			Assert.Equal(new Vector2(100f, 50f), parent.getChildren()[0].getPosition());
		}

		[Fact]
		public void TextIsSetAndMeasuredFromItsAnchor() {
			Text text = new Text("ab", Fonts.DEFAULT, 20, Color.white, Alignment.LEFT, FontStyles.Normal, 1000f);
			TextSceneObject obj = new TextSceneObject(ref text, new Vector2(10f, 0f), SceneType.OVERLAY, ZGroup.DEFAULT);
			float shortWidth = obj.width_;

			obj.setText("abcd");

			// The TextSceneObject constructor took the Text by ref and set the caller's variable
			// to null.
			Assert.Null(text);
			Assert.Equal("abcd", obj.getText());
			Assert.Equal(4, obj.getTextInfo().characterCount);
			// Four characters measure twice the width of two here, and with LEFT alignment the
			// left edge stays at the anchor x = 10.
			Assert.Equal(2f * shortWidth, obj.width_, 2);
			Assert.Equal(10f, obj.getBounds().l_, 2);
			obj.free();
		}

		[Fact]
		public void ShakerReturnsToRest() {
			Vector2 rest = new Vector2(5f, 5f);
			PositionShaker shaker = new PositionShaker(rest, 0.1f, 6);
			shaker.shake(10f);
			// At 0.025 the position is still off rest; by 0.125 in total the shake is over and the
			// position is back at rest.
			shaker.update(0.025f);
			Assert.NotEqual(rest, shaker.getPosition());
			Assert.False(shaker.isFinished());

			shaker.update(0.1f);
			Assert.True(shaker.isFinished());
			Assert.Equal(rest, shaker.getPosition());
		}

		[Fact]
		public void ParticlesAreEmittedByBothEmitters() {
			Range none = new Range(0f, 0f);
			ParticleType point = new ParticleType("Point", Square(),
				new ParticleEmitterPoint(false, Vector2.zero, new Range(10f, 10f), none, none), new Range(1f, 1f), none);
			Particle fromPoint = point.emit(new Vector2(100f, 100f), 90f);
			fromPoint.update(0.5f);
			Assert.Equal(new Vector2(100f, 105f), fromPoint.getPosition());

			ParticleType rect = new ParticleType("Rect", Square(),
				new ParticleEmitterRectangle(40f, 20f, false, Vector2.zero, none, none, none), new Range(1f, 1f), none);
			Particle fromRect = rect.emit(new Vector2(100f, 100f), 0f);
			Assert.InRange(fromRect.getPosition().x, 80f, 120f);
			Assert.InRange(fromRect.getPosition().y, 90f, 110f);

			fromPoint.update(0.6f);
			// By 0.5 + 0.6 = 1.1 in total the point particle has finished.
			Assert.True(fromPoint.isFinished());
		}
	}
}
