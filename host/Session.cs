// The typed commands (scene, list, click, tap, drag, back, wait, quit): finger input and frames, as the player gives them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Runs the typed commands against the loaded scene and keeps the ids that list hands out, so
	/// later commands can name an object as #N.
	/// </summary>
	public class Session
	{
		/// <summary>
		/// Ids and objects map both ways; the reference comparer keys each GameObject by identity
		/// rather than by Unity's overloaded equality.
		/// </summary>
		readonly Dictionary<GameObject, int> ids = new Dictionary<GameObject, int>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<int, GameObject> objects = new Dictionary<int, GameObject>();
		/// <summary>
		/// Why the last Find returned null; Run sends it back as the reply.
		/// </summary>
		string missing;

		public bool Done { get; private set; }

		/// <summary>
		/// Scenes are registered before the load, and one frame runs so the first command sees the
		/// loaded scene.
		/// </summary>
		public static Session Start(string scene)
		{
			Scenes.Register();
			Player.LoadScene(scene);
			Player.Frame();
			return new Session();
		}

		public string Execute(string line)
		{
			try
			{
				// A null separator splits on any whitespace and empty entries are dropped, so a
				// blank line gives no words and an unknown-command reply.
				return Run(line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				// Exceptions from reflective calls arrive wrapped, and the inner message is the
				// useful one.
				return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException.Message : e.Message);
			}
		}

		string Run(string[] w)
		{
			string command = w.Length > 0 ? w[0].ToLowerInvariant() : "";
			string arg = w.Length > 1 ? w[1] : null;
			switch (command)
			{
			case "scene":
				return SceneManager.GetActiveScene().name;
			case "list":
				// The filter is every word after list, rejoined with single spaces, so list Play
				// Button matches Play Button.
				return List(arg == null ? null : string.Join(" ", w.Skip(1)));
			case "back":
				Player.PressKey(KeyCode.Escape);
				Player.Frame();
				return "ok";
			case "wait":
				if (arg == null)
				{
					return "usage: wait SECONDS";
				}
				Player.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				return "ok";
			case "open":
				if (arg == null)
				{
					return "usage: open URL";
				}
				// The phone opens the game by a link: the native side calls the binding's OnOpenURL.
				ElmeNex.NativeMessageAppBinding.Instance.SendMessage("OnOpenURL", arg);
				Player.Frame();
				return "ok";
			case "quit":
				Done = true;
				return "bye";
			case "click":
			case "tap":
			case "drag":
				// Drag needs a third word, the vertical distance; click and tap need only the
				// target.
				if (arg == null || (command == "drag" && w.Length < 3))
				{
					return "usage: " + command + (command == "drag" ? " ID|PATH DY" : " ID|PATH");
				}
				GameObject go = Find(arg);
				if (go == null)
				{
					return missing;
				}
				if (command == "click")
				{
					return Click(go);
				}
				if (command == "tap")
				{
					return Tap(go);
				}
				return Drag(go, float.Parse(w[2], CultureInfo.InvariantCulture));
			}
			return "unknown command: " + command;
		}

		string List(string filter)
		{
			var lines = new List<string>();
			foreach (GameObject go in Player.AllObjects)
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				string path = PathOf(go);
				string text = TextOf(go);
				// An object passes when the filter occurs in its path or in its text, ignoring
				// case.
				if (filter != null && path.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0
					&& (text == null || text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0))
				{
					continue;
				}
				// Listing gives each shown object its id on first sight; newlines in the text are
				// escaped so each object stays on one line.
				lines.Add("#" + IdOf(go) + " " + path + (string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\""));
			}
			return string.Join("\n", lines);
		}

		string Click(GameObject go)
		{
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			if (button != null)
			{
				if (!button.interactable)
				{
					return "not interactable";
				}
				button.onClick.Invoke();
			}
			else if (toggle != null)
			{
				toggle.isOn = !toggle.isOn;
			}
			else if (go.GetComponent<DefaultButton>() != null)
			{
				if (!Pickable(go))
				{
					return "not tappable";
				}
				// A DefaultButton gets a full finger press, down then up, and then the same tap a
				// touch would produce.
				go.SendMessage("OnFingerDown", new FingerDownEvent { Selection = go });
				go.SendMessage("OnFingerUp", new FingerUpEvent { Selection = go });
				return SendTap(go);
			}
			else
			{
				return "not clickable";
			}
			// The button and toggle paths share this frame; the DefaultButton path gets its frame
			// inside SendTap.
			Player.Frame();
			return "ok";
		}

		string Tap(GameObject go)
		{
			if (!Pickable(go))
			{
				return "not tappable";
			}
			return SendTap(go);
		}

		string SendTap(GameObject go)
		{
			TapGesture gesture = new TapGesture { Selection = go };
			// The target gets the tap first, then every other active object gets the same gesture,
			// so listeners that react to any tap see it too.
			go.SendMessage("OnTap", gesture);
			foreach (GameObject other in Player.AllObjects)
			{
				// The cast compares references so the target is skipped, while other != null uses
				// Unity's check to skip destroyed objects.
				if ((object)other != go && other != null && other.activeInHierarchy)
				{
					other.SendMessage("OnTap", gesture);
				}
			}
			Player.Frame();
			return "ok";
		}

		string Drag(GameObject go, float dy)
		{
			// A drag is one update carrying the whole vertical move, then an end with no movement,
			// each followed by a frame.
			go.SendMessage("OnDrag", new DragGesture { Selection = go, DeltaMove = new Vector2(0, dy), Phase = ContinuousGesturePhase.Updated });
			Player.Frame();
			go.SendMessage("OnDrag", new DragGesture { Selection = go, DeltaMove = Vector2.zero, Phase = ContinuousGesturePhase.Ended });
			Player.Frame();
			return "ok";
		}

		// The plugin picks its selection by a ray from the camera against colliders: an object with colliders is not picked
		// when they are all off, or when it lies under an enabled collider nearer the camera (a tutorial's tile).
		static bool Pickable(GameObject go)
		{
			Collider2D[] colliders = go.GetComponents<Collider2D>();
			Vector3 p = go.transform.position;
			// Layer 2 is Unity's Ignore Raycast layer, so objects on it never cover; a coverer
			// must have a smaller z and an enabled box containing the target's x and y.
			return colliders.Length == 0 || colliders.Any(c => c.enabled) && !Player.AllObjects.Any(o => o != null && o.activeInHierarchy
				&& o.layer != 2 && o.transform.position.z < p.z && o.GetComponents<BoxCollider2D>().Any(b => b.enabled
				&& Mathf.Abs(b.bounds.center.x - p.x) <= b.bounds.extents.x && Mathf.Abs(b.bounds.center.y - p.y) <= b.bounds.extents.y));
		}

		GameObject Find(string key)
		{
			// A #N key finds only ids handed out by an earlier list.
			if (key.StartsWith("#"))
			{
				int n;
				GameObject byId;
				if (!int.TryParse(key.Substring(1), out n) || !objects.TryGetValue(n, out byId) || byId == null)
				{
					missing = "no object " + key;
					return null;
				}
				missing = "object " + key + " is not active";
				return byId.activeInHierarchy ? byId : null;
			}
			List<GameObject> active = Player.AllObjects.Where(o => o != null && o.activeInHierarchy).ToList();
			// A full path wins; a bare name is accepted only when exactly one active object has
			// it.
			GameObject found = active.FirstOrDefault(o => PathOf(o) == key);
			if (found != null)
			{
				return found;
			}
			List<GameObject> named = active.Where(o => o.name == key).ToList();
			missing = named.Count > 1 ? "more than one object named " + key : "no object " + key;
			return named.Count == 1 ? named[0] : null;
		}

		int IdOf(GameObject go)
		{
			int id;
			if (!ids.TryGetValue(go, out id))
			{
				// Ids run from 1 upward in order of first listing and are never reused during the
				// session.
				id = ids.Count + 1;
				ids[go] = id;
				objects[id] = go;
			}
			return id;
		}

		static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = t.gameObject.name + "/" + path;
			}
			return path;
		}

		static string TextOf(GameObject go)
		{
			Text text = go.GetComponent<Text>();
			TMP_Text tmp = go.GetComponent<TMP_Text>();
			TextMesh mesh = go.GetComponent<TextMesh>();
			InputField field = go.GetComponent<InputField>();
			Toggle toggle = go.GetComponent<Toggle>();
			Image image = go.GetComponent<Image>();
			// The first component found decides: Text, TextMeshPro, TextMesh, input field, toggle
			// state as on or off, then an image's override sprite name; otherwise null.
			return text != null ? text.text : tmp != null ? tmp.text : mesh != null ? mesh.text : field != null ? field.text
				: toggle != null ? (toggle.isOn ? "on" : "off") : image != null && image.overrideSprite != null ? image.overrideSprite.name : null;
		}
	}
}
