/*
 * The game's source of random numbers: floats in a range, ints below a bound and coin flips,
 * drawn from Unity's shared generator so that seeding UnityEngine.Random repeats a run.
 */
using UnityEngine;

namespace Rand {
	public class RandomMgr {
		public static RandomMgr Instance_ {
			get {
				if(InstanceRef_ == null) {
					InstanceRef_ = new RandomMgr();
				}
				return InstanceRef_;
			}
		}
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void ExpPlayModeResetStatics() {
			InstanceRef_ = null;
		}
		private static RandomMgr InstanceRef_;

		private RandomMgr() {
		}

		/// <summary>A float in [0, 1].</summary>
		public float randFloat() {
			return Random.Range(0f, 1f);
		}

		/// <summary>A float in [min, max].</summary>
		public float randFloat(float min, float max) {
			return Random.Range(min, max);
		}

		/// <summary>An int in [0, count).</summary>
		public int randInt(int count) {
			return Random.Range(0, count);
		}

		public bool randBoolean() {
			return Random.Range(0, 2) == 1;
		}
	}
}
