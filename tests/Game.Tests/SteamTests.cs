using System.Collections.Generic;
using Steamworks;
using Util;
using Xunit;

namespace Game.Tests {
	[Collection("Steam")]
	public class SteamTests {
		private static SteamWrapper Ready() {
			SteamStandIn.SetOnline(true);
			SteamWrapper.Instance_.init(true);
			SteamAPI.RunCallbacks();
			return SteamWrapper.Instance_;
		}

		[Fact]
		public void AchievementUnlocksAndIsStored() {
			SteamWrapper steam = Ready();
			List<string> stats = new List<string>();
			steam.addAchievementStatsListener((received, error) => stats.Add(received + "," + error));

			steam.setAchievementUnlocked("ACH_STEAM_TEST");
			steam.update(0.1f);

			Assert.True(steam.isAchievementUnlocked("ACH_STEAM_TEST"));
			Assert.Equal(new[] { "True,False" }, stats);
		}

		[Fact]
		public void LeaderboardKeepsBestScoreAndRanks() {
			SteamWrapper steam = Ready();
			SteamStandIn.CreateLeaderboard("Board_Test");
			List<string> log = new List<string>();

			steam.setScore("Board_Test", 50, ok => log.Add("up " + ok));
			steam.setScore("Board_Test", 30, ok => log.Add("up " + ok));
			for (int i = 0; i < 4; i++) SteamAPI.RunCallbacks();
			steam.getScore("Board_Test", s => log.Add("score " + s));
			steam.getRank("Board_Test", r => log.Add("rank " + r));
			for (int i = 0; i < 3; i++) SteamAPI.RunCallbacks();

			Assert.Equal(new[] { "up True", "up True", "score 50", "rank 1" }, log);
		}

		[Fact]
		public void UploadFailsWhenOffline() {
			SteamWrapper steam = Ready();
			SteamStandIn.CreateLeaderboard("Board_Offline");
			bool? uploaded = null;
			steam.getScore("Board_Offline", s => { });
			SteamAPI.RunCallbacks();

			SteamStandIn.SetOnline(false);
			steam.setScore("Board_Offline", 10, ok => uploaded = ok);
			SteamAPI.RunCallbacks();
			SteamStandIn.SetOnline(true);

			Assert.False(uploaded);
		}

		[Fact]
		public void CloudFileRoundTrips() {
			SteamWrapper steam = Ready();

			Assert.True(steam.writeCloudFileContent("steam_test.txt", "hexes \u00e9"));
			Assert.True(steam.cloudFileExists("steam_test.txt"));
			Assert.Equal("hexes \u00e9", steam.getCloudFileContent("steam_test.txt"));
		}
	}
}
