// Stand-in for Unity's GameObject: components, activity, hierarchy lookups and messages by name.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isPrefab;
		internal readonly int serial = Player.nextSerial++;
		Transform transformValue;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transformValue = (Transform)Component.Create(typeof(Transform), this);
			components.Add(transformValue);
			Player.objects.Add(this);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parent)
				{
					GameObject go = t.gameObject;
					if (!go.activeSelfValue || go.destroyed)
					{
						return false;
					}
					if (t.parent == null && go.isPrefab)
					{
						return false;
					}
				}
				return true;
			}
		}

		internal bool isLoaded
		{
			get
			{
				Transform t = transformValue;
				while (t.parent != null)
				{
					t = t.parent;
				}
				return !t.gameObject.isPrefab && !destroyed;
			}
		}

		/// <summary>
		/// Any string compares here; Unity logs an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			// A destroyed object is silently ignored here; Unity throws for it.
			if (activeSelfValue == value || destroyed)
			{
				return;
			}
			bool before = activeInHierarchy;
			activeSelfValue = value;
			Lifecycle.HierarchyChanged(this, before);
		}

		internal void ReplaceTransform(Transform t)
		{
			Transform old = transformValue;
			t.CopyFrom(old);
			components[components.IndexOf(old)] = t;
			transformValue = t;
			old.destroyed = true;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (destroyed)
			{
				throw new InvalidOperationException("AddComponent on a destroyed GameObject");
			}
			if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
			{
				Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because it already has one");
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (needed != null && !needed.IsAbstract && GetComponent(needed) == null)
					{
						AddComponent(needed);
					}
				}
			}
			Component c = Component.Create(type, this);
			if (c is Transform)
			{
				ReplaceTransform((Transform)c);
				return c;
			}
			components.Add(c);
			Lifecycle.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			Collect(list, true);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		// Components of this object and its descendants that are active in the hierarchy.
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			if (activeInHierarchy)
			{
				Collect(list, false);
			}
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool selfOnly)
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			if (selfOnly)
			{
				return;
			}
			foreach (Transform child in transform.children)
			{
				if (child.gameObject.activeSelfValue)
				{
					child.gameObject.Collect(list, false);
				}
			}
		}

		/// <summary>
		/// Names no script has pass silently here, for SendMessage and BroadcastMessage alike;
		/// Unity's default RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName) { Lifecycle.Send(this, methodName, false, null); }
		public void SendMessage(string methodName, object value) { Lifecycle.Send(this, methodName, true, value); }
		public void BroadcastMessage(string methodName) { Broadcast(methodName, false, null); }
		public void BroadcastMessage(string methodName, object parameter) { Broadcast(methodName, true, parameter); }

		void Broadcast(string methodName, bool hasArg, object arg)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			Lifecycle.Send(this, methodName, hasArg, arg);
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Broadcast(methodName, hasArg, arg);
			}
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Player.objects)
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.gameObject.name == parts[i];
				}
				if (match && (!rooted || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}
	}
}
