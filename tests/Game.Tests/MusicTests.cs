/*
 * Loads GameMusicPlayer's JSON data as the loader does, then checks which clips play by reading
 * the AudioSources of the game objects named SoundChannel. Starting menu music twice, with
 * SoundMgr updated past its fade-out time, must switch to the other menu song. Each of six rounds
 * of game music followed by menu music must then pick a song other than the previous menu one.
 * Finally a survival song, reached through private members by reflection, must stop by itself once
 * its play time has passed.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Loading;
using Music;
using Sound;
using UnityEngine;
using Util;
using Xunit;

namespace Game.Tests {
	public class MusicTests {
		// Clips of the music channels playing now, oldest first.
		private static List<string> PlayingClips() {
			// Only sources that are still playing count, so after the fade-out update a song that
			// was fading out must be gone for Assert.Single to hold.
			List<string> clips = new List<string>();
			foreach (GameObject go in StandInHost.GameObjects()) {
				AudioSource source = go.GetComponent<AudioSource>();
				if (go.name == "SoundChannel" && source != null && source.isPlaying) {
					clips.Add(source.clip.name);
				}
			}
			return clips;
		}

		[Fact]
		public void MenuMusicChangesSongWithoutImmediateRepeat() {
			// Loads GameMusicPlayerJson.txt as LoadableMgr.init does for a type loaded at start.
			TextAsset json = EditorUtilWrapper.LoadNecessaryTextAsset(typeof(GameMusicPlayer).GetDefaultJsonPath());
			LoadableData data = LoadableData.FromJson(Json.Parse(json.text), false);
			data.setLoadableTypeInfo(typeof(GameMusicPlayer));
			data.updateLoadables();
			data.loadValues();
			data.free();

			GameMusicPlayer.Instance_.playMenuMusic();
			List<string> first = PlayingClips();
			GameMusicPlayer.Instance_.playMenuMusic();
			// The update step is 0.1 s longer than MUSIC_FADE_OUT_TIME, so the fade of the first
			// song finishes within this single update.
			SoundMgr.Instance_.update(SoundMgr.MUSIC_FADE_OUT_TIME + 0.1f);
			List<string> second = PlayingClips();

			Assert.Single(first);
			Assert.Single(second);
			Assert.Contains(first[0], new[] { "Menu1", "Menu2" });
			Assert.Contains(second[0], new[] { "Menu1", "Menu2" });
			Assert.NotEqual(first[0], second[0]);

			// Fewer songs than SongsBeforeReplay: each pick still goes to the song heard longest ago
			for (int i = 0; i < 6; i++) {
				GameMusicPlayer.Instance_.playGameMusic();
				GameMusicPlayer.Instance_.playMenuMusic();
				SoundMgr.Instance_.update(SoundMgr.MUSIC_FADE_OUT_TIME + 0.1f);
				Assert.NotEqual(second[0], PlayingClips()[0]);
				second = PlayingClips();
			}

			// A song played once stops playing at its end
			GameMusicPlayer.Instance_.playSurvivalMusic();
			GameMusic song = typeof(GameMusicPlayer).GetField("currMusic_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameMusicPlayer.Instance_) as GameMusic;
			MethodInfo isPlaying = typeof(GameMusic).GetMethod("isPlaying", BindingFlags.Instance | BindingFlags.NonPublic);
			Assert.True((bool)isPlaying.Invoke(song, null));
			float playTime = (float)typeof(GameMusic).GetMethod("getPlayTime", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(song, null);
			// No update runs between the two isPlaying checks, so only the real time slept, the
			// play time plus 100 ms, separates them.
			Thread.Sleep((int)(playTime * 1000f) + 100);
			Assert.False((bool)isPlaying.Invoke(song, null));
		}
	}
}
