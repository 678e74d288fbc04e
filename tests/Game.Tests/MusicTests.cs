using System.Collections.Generic;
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
			SoundMgr.Instance_.update(SoundMgr.MUSIC_FADE_OUT_TIME + 0.1f);
			List<string> second = PlayingClips();

			Assert.Single(first);
			Assert.Single(second);
			Assert.Contains(first[0], new[] { "Menu1", "Menu2" });
			Assert.Contains(second[0], new[] { "Menu1", "Menu2" });
			Assert.NotEqual(first[0], second[0]);
		}
	}
}
