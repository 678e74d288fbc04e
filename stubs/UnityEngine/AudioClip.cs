// Part of the Unity stand-in: a sound asset; samples and frequency come from a WAV header (else 0 samples, 44100 Hz).
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip(int samples, int frequency) { this.samples = samples; this.frequency = frequency; }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }

        internal static AudioClip FromFile(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            // Any file that does not start with RIFF, such as an Ogg or MP3 clip, gets zero length
            // here, whereas Unity decodes those formats.
            if (b.Length < 12 || b[0] != 'R' || b[1] != 'I' || b[2] != 'F' || b[3] != 'F') return new AudioClip(0, 44100);
            int frequency = 44100, blockAlign = 0, dataSize = 0;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt " && pos + 22 <= b.Length)
                {
                    frequency = BitConverter.ToInt32(b, pos + 12);
                    blockAlign = BitConverter.ToInt16(b, pos + 20);
                }
                else if (id == "data") dataSize = Math.Min(size, b.Length - pos - 8);
                pos += 8 + size + (size & 1);
            }
            return new AudioClip(blockAlign > 0 ? dataSize / blockAlign : 0, frequency);
        }
    }
}
