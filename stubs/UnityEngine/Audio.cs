// Stand-in for Unity's AudioSource, AudioClip and AudioListener: clip, loop and volume as values; no sound is played.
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
		public static float volume = 1f;
	}
}
