/*
 * Gathers the AudioSources on this GameObject at Start and plays a random one, immediately if
 * playOnAwake is set.
 */
using UnityEngine;

public class PlayRandomAudioSource : MonoBehaviour
{
	AudioSource[] audioSources;

	public bool playOnAwake = true;

	// Use this for initialization
	void Start ()
	{
		audioSources = GetComponents<AudioSource>();
		if (playOnAwake)
		{
			Play();
		}
	}

	public void Play()
	{
		// The integer upper bound is exclusive, so every index is reachable.
		int iAudioSource = UnityEngine.Random.Range(0, audioSources.Length);
		audioSources[iAudioSource].Play();
	}
}
