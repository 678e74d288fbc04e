using Xunit;
namespace Game.Tests {
	public class GfxDebugTmp {
		[Fact]
		public void Dbg() {
			var clip = Util.EditorUtilWrapper.LoadAssetAtPath<UnityEngine.AudioClip>("Assets/Resources/Audio/Music/Menu1.wav");
			System.Console.WriteLine("CLIP " + (clip == null ? "null" : clip.name + " " + clip.length));
			var json = Util.Json.Parse("{\"N\":\"Music\",\"P\":\"Assets/Resources/Audio/Music/Menu1.wav\"}");
			var l = Sound.LoadableSoundObj.FromJson(json, false);
			object o = l.getValue();
			System.Console.WriteLine("VAL " + ((o as Sound.SoundObj)?.snd_ == null ? "null" : "ok"));
		}
	}
}
