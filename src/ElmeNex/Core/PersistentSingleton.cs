using UnityEngine;



namespace ElmeNex.Core
{
	[DisallowMultipleComponent()]
	[RequireComponent( typeof(Persistent) ) ]
	public class PersistentSingleton <T>:MonoBehaviour where T :MonoBehaviour
	{
		private static T _instance;
		
		/// <summary>
		/// Prevents the creation of new Singletons after the game closes
		/// </summary>
		/// <remarks>
		/// Particularly when you close your game/editor this gets activated, since the Singleton
		/// get called in OnEnable/OnDisable of some monobehaviors.  (like the GameController)
		/// </remarks>
		private static bool disallowToCreate = false;

		/// <summary>
		/// Guards access to the instance
		/// </summary>
		private static object _lock = new object();

		/// <summary>
		/// Returns if the Instance currently exists
		/// </summary>
		public static bool IsInstanceValid {
			get {
				lock(_lock) {
					// Also searches the loaded scenes, so this can be true before Instance has
					// ever been read.
					return _instance != null || FindObjectOfType(typeof(T)) != null;
				}
			}
		}

		/// <summary>
		/// Gets the Instance, creating if it does not exist
		/// </summary>
		/// <value>The instance.</value>
		public static T Instance {
			get {
				
				// exit if possibly already destroyed
				if (disallowToCreate) {
					
					// Once any instance of this T has been destroyed, every later read returns
					// null for the rest of the run.
					Debug.LogWarning( string.Format("[PersistentSingleton] Instance '{0}' already destroyed on application quit. Won't create again - returning null." , typeof(T)) );
					return null;
				}
				
				lock(_lock) {
					// create the instance, if necessary
					if (_instance == null) {
						
						// An instance already in a scene is adopted before any new one is created.
						_instance = (T)FindObjectOfType(typeof(T));
						
						// Two or more scene instances throw rather than picking one.
						if (FindObjectsOfType(typeof(T)).Length > 1 ) {
							throw new System.InvalidOperationException( string.Format("[PersistentSingleton] Something went really wrong - there should never be more than 1 singleton! Reopenning the scene might fix it." ) );
						}
						
						if (_instance == null) {
							GameObject singleton = null;
							
							// A prefab at Resources/Singleton/<type name> is preferred, so its
							// configured fields come with it. Otherwise a bare object is made, and
							// AddComponent also adds Persistent because of RequireComponent.
							var resourceGo = Resources.Load( string.Format("Singleton/{0}", typeof(T).Name) ) as GameObject;
							
							if (resourceGo != null) {
								singleton = Instantiate( resourceGo );
							} else {
								singleton = new GameObject();
								// add new component
								singleton.AddComponent<T>();
							}
							
							singleton.name = typeof(T).Name;
							_instance = singleton.GetComponent<T>();
							
						}
						
					}

					return _instance;
				}
			}
		}
		
		/// <summary>
		/// Unity Calls this for us, when things are getting destroyed.
		///
		/// We're making sure our instance is *finally* removed, and that we cannot create another instance afterwards.
		/// </summary>
		public virtual void OnDestroy() {
			// Any destruction, not only quitting, clears the instance and blocks creating another.
			// The static fields are separate for each T.
			lock(_lock) {
				_instance = null;
				disallowToCreate = true;
			}
		}
		
	}
	
}
