// Stand-in engine internals: script messages found by name (Awake, OnEnable, SendMessage...), activation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The method of that name and parameter count on the most-derived script type that declares one.
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			MethodInfo found;
			if (cache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc)
					{
						found = m;
						break;
					}
				}
			}
			cache[key] = found;
			return found;
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			return withArg ? FindMethod(type, name, 1) ?? FindMethod(type, name, 0) : FindMethod(type, name, 0);
		}

		internal static object Convert(object value, Type type)
		{
			if (value == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(value) || !(value is IConvertible) || !(type.IsPrimitive || type.IsEnum || type == typeof(string)))
			{
				return value;
			}
			return type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type);
		}

		internal static bool Accepts(Type type, object value)
		{
			return value == null ? !type.IsValueType : type.IsInstanceOfType(value) || (value is IConvertible && type.IsPrimitive && value.GetType().IsPrimitive);
		}

		// Calls the method; an exception is logged, as the engine does; a returned IEnumerator runs as a coroutine.
		internal static void Call(Component target, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(target, args) as IEnumerator;
				MonoBehaviour mb = target as MonoBehaviour;
				if (routine != null && mb != null)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException != null ? e.InnerException.ToString() : e.ToString());
			}
		}

		internal static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null)
			{
				Call(mb, m, null);
			}
		}

		// True when a script had the method.
		internal static bool Send(GameObject go, string name, bool hasArg, object arg)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
				{
					continue;
				}
				MethodInfo m = hasArg ? FindMethod(c.GetType(), name, 1) : null;
				if (m != null && Accepts(m.GetParameters()[0].ParameterType, arg))
				{
					Call(c, m, new[] { Convert(arg, m.GetParameters()[0].ParameterType) });
					received = true;
				}
				else if ((m = FindMethod(c.GetType(), name, 0)) != null)
				{
					Call(c, m, null);
					received = true;
				}
			}
			return received;
		}

		static bool Deferred(GameObject go) { return Player.building && go.serial >= Player.buildFirst; }

		internal static void Added(Component c)
		{
			GameObject go = c.gameObject;
			if (!Deferred(go) && go.activeInHierarchy)
			{
				Wake(c);
			}
		}

		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.isEnabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.enableSent = true;
				if (mb != null)
				{
					Message(mb, "OnEnable");
				}
				b.EngineEnable();
			}
		}

		static void Sleep(Component c, bool stopCoroutines)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.enableSent)
			{
				b.enableSent = false;
				if (b is MonoBehaviour)
				{
					Message((MonoBehaviour)b, "OnDisable");
				}
				b.EngineDisable();
			}
			if (stopCoroutines && c is MonoBehaviour)
			{
				Player.StopCoroutines((MonoBehaviour)c);
			}
		}

		// Awake (once) and OnEnable for the object's components, when it is active in the hierarchy.
		internal static void ActivateObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!c.destroyed && go.activeInHierarchy)
				{
					Wake(c);
				}
			}
		}

		static void Activate(GameObject go)
		{
			if (Deferred(go) || !go.activeInHierarchy)
			{
				return;
			}
			ActivateObject(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				Activate(child.gameObject);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Sleep(c, true);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelfValue)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (active != wasActive && !Deferred(go))
			{
				if (active)
				{
					Activate(go);
				}
				else
				{
					Deactivate(go);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.gameObject;
			if (go == null || b.destroyed || Deferred(go) || !go.activeInHierarchy)
			{
				return;
			}
			if (b.isEnabled)
			{
				Wake(b);
			}
			else
			{
				Sleep(b, false);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				go.transform.DetachQuietly();
			}
			else if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead: " + c.name);
			}
			else if (c != null)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		// mark false: the object's other components stay reachable until all of them had OnDestroy, as in Unity.
		static void DestroyComponent(Component c, bool mark = true)
		{
			if (c.destroyed)
			{
				return;
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enableSent)
			{
				Sleep(b, false);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Player.StopCoroutines(mb);
				Player.invokes.RemoveAll(i => i.target == mb);
				if (mb.awoken)
				{
					Message(mb, "OnDestroy");
				}
			}
			c.destroyed |= mark;
		}

		static void DestroyTree(GameObject go)
		{
			Component[] components = go.components.ToArray();
			foreach (Component c in components)
			{
				DestroyComponent(c, false);
			}
			foreach (Component c in components)
			{
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			go.destroyed = true;
			Player.objects.Remove(go);
		}
	}
}
