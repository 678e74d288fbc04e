// Tests of AchievementMgr: a requirement tree that is met unlocks on Steam, one that is not stays locked, and locking locks all.
using System.Reflection;
using GameUtil;
using Loading;
using Steamworks;
using Util;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// Tests in one xUnit collection never run in parallel with each other; this class joins the
	/// "Steam" collection.
	/// </summary>
	[Collection("Steam")]
	public class AchievementTests {
		/// <summary>
		/// MET is an AchievementRequirementNot with Id ACH_TEST_MET whose one Requirement is the OR
		/// built from UNMET_BODY, so it is met exactly when that OR is not.
		/// </summary>
		private const string MET = "{\"T\":\"Loading.LoadableObjectSuperclass\",\"V\":{\"N\":\"\",\"L\":{\"T\":\"Loading.LoadableObjectBase\",\"V\":{\"N\":\"\",\"P\":[{\"T\":\"Loading.LoadableString\",\"V\":{\"N\":\"Id\",\"P\":\"ACH_TEST_MET\"}},{\"T\":\"Loading.LoadableObjectSuperclass\",\"V\":{\"N\":\"Requirement\",\"L\":" + UNMET_BODY + ",\"C\":\"GameUtil.AchievementRequirementOR\",\"T\":\"GameUtil.AchievementRequirement\",\"F\":\"False\"}}],\"T\":\"GameUtil.AchievementRequirementNot\",\"F\":\"False\"}},\"C\":\"GameUtil.AchievementRequirementNot\",\"T\":\"GameUtil.AchievementRequirement\",\"F\":\"False\"}}";
		/// <summary>
		/// UNMET_BODY is an AchievementRequirementOR with Id ACH_TEST_UNMET and an empty
		/// Requirements list; the asserts below expect an OR with nothing in it to count as not
		/// met.
		/// </summary>
		private const string UNMET_BODY = "{\"T\":\"Loading.LoadableObjectBase\",\"V\":{\"N\":\"\",\"P\":[{\"T\":\"Loading.LoadableString\",\"V\":{\"N\":\"Id\",\"P\":\"ACH_TEST_UNMET\"}},{\"T\":\"Loading.LoadableList\",\"V\":{\"N\":\"Requirements\",\"P\":[],\"T\":\"GameUtil.AchievementRequirement\",\"C\":\"Loading.LoadableObjectSuperclass\",\"F\":\"False\"}}],\"T\":\"GameUtil.AchievementRequirementOR\",\"F\":\"False\"}}";
		private const string UNMET = "{\"T\":\"Loading.LoadableObjectSuperclass\",\"V\":{\"N\":\"\",\"L\":" + UNMET_BODY + ",\"C\":\"GameUtil.AchievementRequirementOR\",\"T\":\"GameUtil.AchievementRequirement\",\"F\":\"False\"}}";
		/// <summary>
		/// DATA loads an AchievementMgr whose Achievements list holds both entries, MET first, then
		/// UNMET.
		/// </summary>
		private const string DATA = "{\"L\":[{\"T\":\"Loading.LoadableList\",\"V\":{\"N\":\"Achievements\",\"P\":[" + MET + "," + UNMET + "],\"T\":\"GameUtil.AchievementRequirement\",\"C\":\"Loading.LoadableObjectSuperclass\",\"F\":\"False\"}}],\"T\":\"GameUtil.AchievementMgr\",\"F\":\"False\"}";

		[Fact]
		public void MetAchievementUnlocksOnSteamUnmetOneDoesNotAndLockingLocksIt() {
			// Invokes the non-public static reset by name so state from earlier tests is cleared;
			// if that method is renamed, GetMethod returns null and the call throws.
			typeof(AchievementMgr).GetMethod("ExpPlayModeResetStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			// The loaded data goes through type info, updateLoadables and loadValues in this order
			// before AchievementMgr.Instance_ is used.
			LoadableData data = LoadableData.FromJson(Json.Parse(DATA), false);
			data.setLoadableTypeInfo(typeof(AchievementMgr));
			data.updateLoadables();
			data.loadValues();
			SteamWrapper.Instance_.init(true);
			SteamAPI.RunCallbacks();

			// One update checks each requirement tree and unlocks the met one through
			// SteamWrapper.
			AchievementMgr.Instance_.update(0.1f);
			Assert.True(SteamWrapper.Instance_.isAchievementUnlocked("ACH_TEST_MET"));
			Assert.False(SteamWrapper.Instance_.isAchievementUnlocked("ACH_TEST_UNMET"));

			// Locking reaches what SteamWrapper reports, so ACH_TEST_MET, unlocked above, reads as
			// locked again.
			AchievementMgr.Instance_.lockAllAchievements();
			Assert.False(SteamWrapper.Instance_.isAchievementUnlocked("ACH_TEST_MET"));
		}
	}
}
