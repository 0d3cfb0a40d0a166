using UnityEngine;

public class Playlist : MonoBehaviour 
{
	public float preloadTime = 0.1f;
	public AudioSource[] playlist;
	
	private AudioSource _currentSource;
	private float _startTime;
	private int _playlistIndex;

	void Start()
	{
		if (playlist.Length > 0)
		{
			_currentSource = playlist[0];
			// Scheduling a little ahead gives the clip time to load before it starts.
			_currentSource.PlayScheduled(AudioSettings.dspTime + preloadTime);
			_startTime = Time.realtimeSinceStartup + preloadTime;
		}
	}

	void Update()
	{
		// Calculation to see how far from the end of the clip we are.
		float diff = _currentSource.clip.length + _startTime - Time.realtimeSinceStartup;
		
		// If the AudioSource isn't looping and the clip is about to end.
		if (!_currentSource.loop && diff <= preloadTime)
		{
			// Wraps to the first track after the last one, so the list repeats forever.
			_playlistIndex = _playlistIndex >= playlist.Length - 1 ? 0 : _playlistIndex + 1;
			_currentSource = playlist[_playlistIndex];
			// Starting the next clip exactly when the current one ends, on the audio clock, gives
			// gapless playback.
			_currentSource.PlayScheduled(AudioSettings.dspTime + diff);
			_startTime = Time.realtimeSinceStartup + diff;
		}
	}
}
