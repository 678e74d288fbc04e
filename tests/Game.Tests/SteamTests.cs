// Tests of SteamWrapper against the Steamworks stand-in: leaderboard uploads, score and rank, and cloud files.
using System.Collections.Generic;
using Steamworks;
using Util;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The Steam collection keeps xUnit from running these tests at the same time as other Steam
	/// tests, since they share the SteamWrapper singleton and the static online flag set through
	/// SteamStandIn.
	/// </summary>
	[Collection("Steam")]
	public class SteamTests {
		/// <summary>
		/// Turns SteamStandIn online, initialises the shared wrapper and runs one round of
		/// callbacks before the test begins; each test gets the same Instance_.
		/// </summary>
		private static SteamWrapper Ready() {
			SteamStandIn.SetOnline(true);
			SteamWrapper.Instance_.init(true);
			SteamAPI.RunCallbacks();
			return SteamWrapper.Instance_;
		}

		[Fact]
		public void LeaderboardKeepsBestScoreRanksAndUploadFailsOffline() {
			SteamWrapper steam = Ready();
			SteamStandIn.CreateLeaderboard("Board_Test");
			List<string> log = new List<string>();

			steam.setScore("Board_Test", 50, ok => log.Add("up " + ok));
			steam.setScore("Board_Test", 30, ok => log.Add("up " + ok));
			// Each RunCallbacks call delivers queued results, so the callbacks above run only
			// inside these loops.
			for (int i = 0; i < 4; i++) SteamAPI.RunCallbacks();
			steam.getScore("Board_Test", s => log.Add("score " + s));
			steam.getRank("Board_Test", r => log.Add("rank " + r));
			for (int i = 0; i < 3; i++) SteamAPI.RunCallbacks();
			SteamStandIn.SetOnline(false);
			steam.setScore("Board_Test", 70, ok => log.Add("up " + ok));
			SteamAPI.RunCallbacks();
			// A board first looked up offline is found once back online
			SteamStandIn.CreateLeaderboard("Board_Later");
			steam.setScore("Board_Later", 10, ok => log.Add("later " + ok));
			SteamAPI.RunCallbacks();
			SteamStandIn.SetOnline(true);
			steam.setScore("Board_Later", 10, ok => log.Add("later " + ok));
			for (int i = 0; i < 2; i++) SteamAPI.RunCallbacks();

			// The upload of 30 still reports True, yet getScore gives 50, so the lower score does
			// not replace the best. The upload of 70 made while offline reports False. Board_Later
			// fails while offline and succeeds once online again.
			Assert.Equal(new[] { "up True", "up True", "score 50", "rank 1", "up False", "later False", "later True" }, log);
		}

		[Fact]
		public void CloudFileRoundTrips() {
			SteamWrapper steam = Ready();

			steam.writeAsyncCloudFileContent("steam_test.txt", "hexes \u00e9");
			Assert.True(steam.cloudFileExists("steam_test.txt"));
			Assert.Equal("hexes \u00e9", steam.getCloudFileContent("steam_test.txt"));
		}
	}
}
