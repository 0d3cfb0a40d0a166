/*
 * Plays a randomly chosen animation after a random wait, then stops counting until
 * AnimationFinished is called. This way each new wait begins only after the previous animation
 * ends.
 */
using UnityEngine;

public class PlayRandomAnimation : MonoBehaviour
{
	public AnimationToPlay[] animationsToPlay;
	public float minTimeToPlay;
	public float maxTimeToPlay;
	public float initialDelay = 5f;
	private float _elapsedTime;
	private float _timeToPlay;
	private bool _paused = false;

	// Use this for initialization
	void Start ()
	{
		// The first wait adds initialDelay; for example, a 2–4 range with the default delay of 5
		// gives 7–9 seconds.
		_timeToPlay = Random.Range (minTimeToPlay, maxTimeToPlay) + initialDelay;
		_elapsedTime = 0;
		_paused = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!_paused)
		{
			_elapsedTime += Time.deltaTime;
			
			if (_elapsedTime >= _timeToPlay)
			{
				AnimationToPlay chosen = GetRandomAnimationToPlay();
				chosen.animator.Play(chosen.animation);
				_paused = true;
				
				_elapsedTime = 0;
				// Later waits leave out initialDelay.
				_timeToPlay = Random.Range (minTimeToPlay, maxTimeToPlay);
			}
		}
	}
	
	public void AnimationFinished()
	{
		_paused = false;
	}
	
	public void Pause()
	{
		_paused = true;
	}
	
	private AnimationToPlay GetRandomAnimationToPlay()
	{
		int iAnimation = Random.Range (0, animationsToPlay.Length);
		
		AnimationToPlay candidate = animationsToPlay[iAnimation];
		
		int i = 0;
		
		// Steps cyclically from the random index to an entry whose levelType is negative or equals
		// the selected level's type; if none matches after Length steps, the index wraps back to
		// the first pick, which is returned.
		while (i < animationsToPlay.Length && candidate.levelType >= 0 && candidate.levelType != (int)Singleton<LevelsManager>.Instance.selectedLevel.type)
		{
			iAnimation = (iAnimation + 1) % animationsToPlay.Length;
			candidate = animationsToPlay[iAnimation];
			i++;
		}
		
		return candidate;
	}
}
