// Stand-in for the Unity player loop: scenes, frames (Start, Update, Invoke, coroutines, animators, destroys), prefabs and keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Player
	{
		internal const float Epsilon = 1e-4f;

		internal class Invocation
		{
			internal MonoBehaviour target;
			internal string method;
			internal float due;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		internal static int nextSerial;
		internal static int buildFirst = int.MaxValue;
		internal static bool building;
		internal static int frameCount;
		// The end of a frame, once drawn: routines waiting for it run, and the screen can be read.
		internal static bool drawing;
		internal static float time;
		internal static float deltaTime;
		internal static string activeScene = "";
		static string pendingScene;
		static bool inFrame;
		static bool loading;

		/// <summary>Where Resources.Load finds text assets (path + any extension).</summary>
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Every live object of the loaded scenes (active or not, prefab templates excluded), in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects { get { return objects.Where(go => go.isLoaded).ToArray(); } }

		internal static float Step { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Loads a scene: at the end of the current frame when asked during one, else at once.</summary>
		public static void LoadScene(string name)
		{
			if (inFrame || loading)
			{
				pendingScene = name;
				return;
			}
			loading = true;
			try
			{
				while (name != null)
				{
					Load(name);
					name = pendingScene;
					pendingScene = null;
				}
			}
			finally
			{
				loading = false;
			}
		}

		static void Load(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
				{
					Lifecycle.DestroyNow(go);
				}
			}
			activeScene = name;
			buildFirst = nextSerial;
			building = true;
			try
			{
				build();
			}
			finally
			{
				building = false;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (go.serial >= buildFirst && !go.destroyed && go.activeInHierarchy)
				{
					Lifecycle.ActivateObject(go);
				}
			}
			buildFirst = int.MaxValue;
		}

		/// <summary>One frame of 1/Application.targetFrameRate seconds (30 when unset).</summary>
		public static void Frame()
		{
			if (inFrame)
			{
				throw new InvalidOperationException("Player.Frame called inside a frame");
			}
			inFrame = true;
			try
			{
				deltaTime = Step;
				time += deltaTime;
				frameCount++;
				keysNow = keysNext;
				keysNext = new HashSet<KeyCode>();
				// A script added during Start waits for the next frame's Start, as it is not in this list.
				List<MonoBehaviour> scripts = Scripts();
				foreach (MonoBehaviour mb in scripts)
				{
					if (!mb.started && mb.awoken && Running(mb))
					{
						mb.started = true;
						Lifecycle.Message(mb, "Start");
					}
				}
				foreach (MonoBehaviour mb in scripts)
				{
					if (mb.started && Running(mb))
					{
						Lifecycle.Message(mb, "Update");
					}
				}
				RunInvokes();
				StepCoroutines();
				foreach (GameObject go in objects.ToArray())
				{
					foreach (Animator a in go.GetComponents<Animator>())
					{
						if (a.isActiveAndEnabled)
						{
							a.Advance(deltaTime);
						}
					}
				}
				drawing = true;
				StepCoroutines();
				drawing = false;
				RunDestroys();
				keysNow.Clear();
			}
			finally
			{
				inFrame = false;
				drawing = false;
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		/// <summary>Frames for that much game time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Step - 1e-3);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>Tests: forgets every object without OnDisable/OnDestroy (they then equal null), the scene, time, invokes, coroutines, prefabs and keys.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
				go.destroyed = true;
			}
			foreach (GameObject go in prefabs.Values)
			{
				go.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			prefabs.Clear();
			keysNow.Clear();
			keysNext.Clear();
			Resources.Forget();
			PlayerPrefs.Forget();
			AudioListener._volume = 1f;
			time = 0f;
			deltaTime = 0f;
			frameCount = 0;
			activeScene = "";
			pendingScene = null;
			inFrame = false;
			loading = false;
			building = false;
			buildFirst = int.MaxValue;
		}

		// Each routine that is ready goes on one step; one whose owner is gone or inactive ends.
		static void StepCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy))
				{
					co.done = true;
				}
				if (!co.done && co.Ready)
				{
					co.Step();
				}
			}
			coroutines.RemoveAll(co => co.done);
		}

		/// <summary>Input.GetKeyUp(key) answers true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { keysNext.Add(key); }

		/// <summary>The app loses or regains focus (another app in front and back): OnApplicationFocus(focus) to the scripts of each active object.</summary>
		public static void Focus(bool focus)
		{
			foreach (GameObject go in AllObjects)
			{
				if (go.activeInHierarchy)
				{
					Lifecycle.Send(go, "OnApplicationFocus", true, focus);
				}
			}
		}

		/// <summary>A new prefab template of the scene being built: an object its components get no messages in, gone with its scene; Instantiate makes live copies.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		/// <summary>Resources.Load(path) answers the template; a scene object given here leaves the scene and becomes a prefab template.</summary>
		public static void RegisterPrefab(string resourcesPath, GameObject template)
		{
			if (!template.isPrefab && template.transform.parent == null)
			{
				bool before = template.activeInHierarchy;
				template.isPrefab = true;
				Lifecycle.HierarchyChanged(template, before);
			}
			prefabs[resourcesPath] = template;
		}

		internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, time + t)); }

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == (object)mb)
				{
					co.done = true;
				}
			}
		}

		static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.isEnabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list;
		}

		static void RunInvokes()
		{
			List<Invocation> due = invokes.Where(i => i.due <= time + Epsilon).OrderBy(i => i.due).ToList();
			foreach (Invocation i in due)
			{
				if (!invokes.Remove(i) || Object.IsNull(i.target))
				{
					continue;
				}
				System.Reflection.MethodInfo m = Lifecycle.FindMethod(i.target.GetType(), i.method, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
					continue;
				}
				Lifecycle.Call(i.target, m, null);
			}
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				List<KeyValuePair<Object, float>> due = destroys.Where(d => d.Value <= time + Epsilon).ToList();
				if (due.Count == 0)
				{
					return;
				}
				destroys.RemoveAll(d => d.Value <= time + Epsilon);
				foreach (KeyValuePair<Object, float> d in due)
				{
					Lifecycle.DestroyNow(d.Key);
				}
			}
		}
	}
}
