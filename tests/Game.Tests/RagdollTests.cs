// Tests of RagdollMgr: a burst of particles spreads, stops at an obstacle and settles.
using System.Collections.Generic;
using System.Linq;
using Math;
using Ragdoll;
using Scene;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class RagdollTests {
		// Each particle is drawn as a triangle whose last two vertices straddle its position
		private static List<Vector2> ParticlePositions(RagdollParticleObject burst) {
			int n = burst.getParticleCount() * 3;
			Vector3[] vertices = new Vector3[n];
			burst.updateMeshAsTri(0, new Vector2[n], new Color32[n], vertices, new int[n]);
			List<Vector2> res = new List<Vector2>();
			for (int i = 0; i < n; i += 3) {
				res.Add(new Vector2((vertices[i + 1].x + vertices[i + 2].x) * 0.5f, (vertices[i + 1].y + vertices[i + 2].y) * 0.5f));
			}
			return res;
		}

		[Fact]
		public void RagdollParticlesSpreadAndStopAtAnObstacle() {
			SceneTests.EnsureScene();
			RagdollMgr mgr = RagdollMgr.Instance_;
			mgr.init(SceneType.DEFAULT, ZGroup.PARTICLES, ZGroup.OVERLAY);
			mgr.setBounds(new AABBox(-1000, 1000, -1000, 1000), SceneType.DEFAULT);
			// A wall 10 to the right of the burst; particles fly up to ~50 before friction stops them
			mgr.createRagdollObstacle(new AABBox(10, 60, -1000, 1000));
			RagdollParticleObject burst = mgr.createRagdollParticleObject(
				new RagdollParticleType(new Range(30, 40), new Range(50, 75), Color.white), Vector2.zero);

			for (int i = 0; i < 90; i++) {
				mgr.updateGraphics(1 / 30f);
			}
			List<Vector2> settled = ParticlePositions(burst);
			Assert.InRange(settled.Count, 30, 40);
			Assert.Contains(settled, p => p.x < -15);
			Assert.All(settled, p => Assert.True(p.x < 10.5f, "particle past the wall at " + p));

			mgr.updateGraphics(1 / 30f);
			List<Vector2> later = ParticlePositions(burst);
			Assert.All(settled.Zip(later, (a, b) => Vector2Util.Dist(a, b)), d => Assert.InRange(d, 0f, 0.01f));
			burst.free();
		}
	}
}
