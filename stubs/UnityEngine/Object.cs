// Stand-in for Unity's Object: null when destroyed, Instantiate (hierarchy clone with remapping), Destroy at end of frame, Find.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public string name
		{
			get { Component c = this as Component; return c != null ? (c.gameObject != null ? c.gameObject.name : "") : objectName; }
			set { Component c = this as Component; if (c != null) { if (c.gameObject != null) c.gameObject.name = value; } else objectName = value ?? ""; }
		}

		/// <summary>
		/// Private here and built from the runtime hash code, which two live objects can share;
		/// Unity's GetInstanceID is public and unique for each object.
		/// </summary>
		int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return other == null ? IsNull(this) : ReferenceEquals(this, other); }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloning.Clone(original, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloning.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloning.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloning.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				Player.ScheduleDestroy(obj, t);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (IsNull(go))
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name);
				return;
			}
			go.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { Object[] all = Find(type, true); return all.Length > 0 ? all[0] : null; }
		public static Object[] FindObjectsOfType(Type type) { return Find(type, false); }

		/// <summary>
		/// Only components are searched, so asking for GameObject or for a non-component type finds
		/// nothing here, while Unity also returns matching game objects.
		/// </summary>
		static Object[] Find(Type type, bool first)
		{
			var found = new List<Object>();
			foreach (GameObject go in Player.objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
						if (first)
						{
							return found.ToArray();
						}
					}
				}
			}
			return found.ToArray();
		}
	}
}
