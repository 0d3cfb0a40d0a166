/*
 * Broadcasts each letter entering this trigger collider as "LetterUnderTwister".
 */
using UnityEngine;

public class TwisterTrigger : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D other)
	{
		Letter letter = other.GetComponent<Letter>();
		if(letter != null)
		{
			Messenger.Broadcast<Letter>("LetterUnderTwister", letter);
		}
	}
}
