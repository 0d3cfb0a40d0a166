using ElmeNex.Core;
using UnityEngine;

/// <summary>
/// The name the game's managers use for ElmeNex.Core.PersistentSingleton: a static Instance that
/// adopts the scene's object or creates one, kept across scene loads.
/// </summary>
public class Singleton<T> : PersistentSingleton<T> where T : MonoBehaviour
{
}
