// Stands in for the Unity engine (UnityEngine): AudioSource and AudioClip. A playing source only
// keeps time (advanced by the engine each frame); clips hold the PCM data of a WAV file. No sound.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip currentClip;
        float position;
        bool playing;

        // Changing the clip stops playback and rewinds to its start.
        public AudioClip clip
        {
            get { return currentClip; }
            set
            {
                if (ReferenceEquals(value, currentClip)) return;
                currentClip = value;
                position = 0;
                playing = false;
            }
        }

        // Playback position in seconds, kept within the clip.
        public float time
        {
            get { return position; }
            set { position = (object)currentClip == null ? 0 : Mathf.Clamp(value, 0, currentClip.length); }
        }

        public float pitch { get; set; } = 1;
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get { return playing; } }

        // Plays from the current time; from the start when at or past the end.
        public void Play()
        {
            if ((object)currentClip == null) return;
            if (position >= currentClip.length) position = 0;
            playing = true;
        }

        public void Pause() { playing = false; }

        public void Stop()
        {
            playing = false;
            position = 0;
        }

        // One frame of unscaled time, sped up by pitch; stops at the end unless looping.
        internal void Advance(float frameTime)
        {
            if (!playing || (object)currentClip == null) return;
            position += frameTime * pitch;
            if (position < currentClip.length) return;
            if (loop) position = 0;
            else
            {
                position = currentClip.length;
                playing = false;
            }
        }

        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            AudioSource s = (AudioSource)src;
            currentClip = s.currentClip;
            pitch = s.pitch;
            volume = s.volume;
            loop = s.loop;
        }
    }

    public class AudioClip : Object
    {
        byte[] data;
        int dataStart, bitsPerSample;

        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return (float)samples / frequency; } }

        // Fills data with interleaved samples in [-1, 1] from offsetSamples (per channel) on; zero past the end.
        public bool GetData(float[] data, int offsetSamples)
        {
            int bytes = bitsPerSample / 8, total = samples * channels;
            for (int i = 0; i < data.Length; i++)
            {
                long n = (long)offsetSamples * channels + i;
                if (n < 0 || n >= total) { data[i] = 0; continue; }
                int at = dataStart + (int)n * bytes;
                data[i] = bytes == 1 ? (this.data[at] - 128) / 128f : (short)(this.data[at] | this.data[at + 1] << 8) / 32768f;
            }
            return true;
        }

        // Reads a RIFF WAVE file with 8 or 16 bit PCM data.
        internal static AudioClip FromWav(string name, byte[] bytes)
        {
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
                throw new InvalidDataException(name + ": not a RIFF WAVE file");
            AudioClip clip = new AudioClip { name = name };
            int at = 12, dataLength = -1;
            while (at + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, at, 4);
                int size = (int)Math.Min(BitConverter.ToUInt32(bytes, at + 4), (uint)(bytes.Length - at - 8));
                if (id == "fmt ")
                {
                    int format = BitConverter.ToUInt16(bytes, at + 8);
                    clip.channels = BitConverter.ToUInt16(bytes, at + 10);
                    clip.frequency = BitConverter.ToInt32(bytes, at + 12);
                    clip.bitsPerSample = BitConverter.ToUInt16(bytes, at + 22);
                    if (format != 1 && format != 0xFFFE) throw new InvalidDataException(name + ": only PCM WAV files are supported");
                }
                else if (id == "data")
                {
                    clip.dataStart = at + 8;
                    dataLength = size;
                }
                at += 8 + size + (size & 1);
            }
            if (clip.channels == 0 || dataLength < 0) throw new InvalidDataException(name + ": WAV file without fmt or data chunk");
            if (clip.bitsPerSample != 8 && clip.bitsPerSample != 16) throw new InvalidDataException(name + ": only 8 and 16 bit WAV files are supported");
            clip.data = bytes;
            clip.samples = dataLength / (clip.bitsPerSample / 8 * clip.channels);
            return clip;
        }
    }
}
