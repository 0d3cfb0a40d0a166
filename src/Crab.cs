/*
 * Plays the crab's powerup animations and moves it next to a bubble for the bubble-exploding one.
 * ExplodeBubble saves the parent's position, moves it to the bubble plus an offset, and spawns aim
 * particles. CrabExplodedBubble raises its event and spawns the explosion.
 * OnExplodeBubbleAnimationFinished restores the saved position, re-enables random animations and
 * raises its own event. Each powerup disables the child PlayRandomAnimation first, so idle
 * animations do not override it.
 */
using UnityEngine;

public class Crab : MonoBehaviour
{
	public delegate void CrabEventDelegate();

	public Vector3 explodeBubbleOffset;

	public GameObject explodeParticles;

	public GameObject aimParticles;

	private Vector3 _originalPosition;

	private PlayRandomAnimation _randomAnimationPlayer;

	public event CrabEventDelegate EvtOnCrabExplodedBubble;

	public event CrabEventDelegate EvtOnCrabExplodeBubbleAnimationFinished;

	private void Start()
	{
		_randomAnimationPlayer = GetComponent<PlayRandomAnimation>();
	}

	public void StopRandomAnimations()
	{
		_randomAnimationPlayer.Pause();
	}

	public void Jump()
	{
		GetComponentInChildren<PlayRandomAnimation>().enabled = false;
		GetComponentInChildren<Animator>().Play("crab_jump_finish");
	}

	public void Shuffle()
	{
		GetComponentInChildren<PlayRandomAnimation>().enabled = false;
		// Layer 0 at normalized time 0 restarts the clip, even if it is already playing.
		GetComponentInChildren<Animator>().Play("crab_powerups_shuffle", 0, 0f);
	}

	public void ExplodeBubble(Transform bubbleTransform)
	{
		GetComponentInChildren<PlayRandomAnimation>().enabled = false;
		// OnExplodeBubbleAnimationFinished moves back to this value, so ExplodeBubble must run
		// before it.
		_originalPosition = transform.parent.position;
		transform.parent.position = bubbleTransform.position + explodeBubbleOffset;
		GetComponentInChildren<Animator>().Play("crab_powerup");
		GameObject aim = Object.Instantiate(aimParticles);
		aim.transform.parent = null;
		// Subtracting the offset again puts the particles exactly on the bubble's position.
		aim.transform.position = transform.parent.position - explodeBubbleOffset;
	}

	public void CrabExplodedBubble()
	{
		if (this.EvtOnCrabExplodedBubble != null)
		{
			this.EvtOnCrabExplodedBubble();
		}
		GameObject explosion = Object.Instantiate(explodeParticles);
		explosion.transform.parent = null;
		explosion.transform.position = transform.parent.position - explodeBubbleOffset;
	}

	public void OnExplodeBubbleAnimationFinished()
	{
		transform.parent.position = _originalPosition;
		GetComponentInChildren<PlayRandomAnimation>().enabled = true;
		if (this.EvtOnCrabExplodeBubbleAnimationFinished != null)
		{
			this.EvtOnCrabExplodeBubbleAnimationFinished();
		}
	}
}
