// Stand-in for Unity's AudioSource, AudioClip, AudioListener and AudioSettings: clip, loop and volume as values; the audio
// clock is the game time; a scheduled play (its clip and start time) and the volume set are recorded; no sound is played.
using System.Globalization;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public bool loop;

		public void Play()
		{
		}

		public void PlayScheduled(double time)
		{
			StandIn.Record.Add("AudioSource", "PlayScheduled " + (clip != null ? clip.name : "") + " at " + time.ToString("0.###", CultureInfo.InvariantCulture));
		}

		public void Stop()
		{
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		internal static float _volume = 1f;

		public static float volume
		{
			get { return _volume; }
			set { _volume = value; StandIn.Record.Add("AudioListener", "volume " + value.ToString(CultureInfo.InvariantCulture)); }
		}
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return StandIn.Player.time; } }
	}
}
