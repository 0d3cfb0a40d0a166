/*
 * Keeps its GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;

namespace ElmeNex.Core
{
	[DisallowMultipleComponent()]
	public class Persistent :MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad( this.gameObject );
		}
	}
}
