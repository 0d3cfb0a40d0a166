/*
 * Plays or stops one inspector-assigned audio source by index, ignoring a null array or an
 * out-of-range index.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	public AudioSource[] audioSources;
	
	public void Play(int index)
	{
		if (audioSources != null && index >= 0 && index < audioSources.Length)
		{
			AudioSource source = audioSources[index];
			source.Play();
		}
	}

	public void Stop(int index)
	{
		if (audioSources != null && index >= 0 && index < audioSources.Length)
		{
			AudioSource source = audioSources[index];
			source.Stop();
		}
	}
}
