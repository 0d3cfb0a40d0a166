// Stand-in engine internals for Object.Instantiate: clones a GameObject hierarchy, copies fields, remaps references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Cloning
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		class RefComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		// A delegate on one of the cloned objects calls that object's copy.
		internal static Delegate Remap(Delegate d, Dictionary<object, object> map)
		{
			object mapped;
			return d.Target is Object && map.TryGetValue(d.Target, out mapped) && d.GetInvocationList().Length == 1
				? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			if (source == null)
			{
				// This memberwise copy shares reference fields such as lists with the original,
				// unlike Unity, which copies the object's serialized data.
				Object copy = (Object)CloneMethod.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(new RefComparer());
			GameObject root = CloneTree(source, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			root.name = source.name + "(Clone)";
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			root.transform.localScale = source.transform.localScale;
			if (position.HasValue)
			{
				root.transform.localPosition = position.Value;
				root.transform.localRotation = rotation.Value;
			}
			root.isPrefab = false;
			Lifecycle.HierarchyChanged(root, false);
			return component != null ? (Object)map[component] : root;
		}

		// The copy is built outside the scene (as a prefab) so that no message runs before every field is set.
		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			go.isPrefab = true;
			go.activeSelfValue = source.activeSelfValue;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c.destroyed)
				{
					continue;
				}
				if (c is Transform)
				{
					if (c.GetType() != typeof(Transform))
					{
						go.ReplaceTransform((Transform)Component.Create(c.GetType(), go));
						CopyFields(c, go.transform, map);
					}
					go.transform.localPosition = ((Transform)c).localPosition;
					go.transform.localRotation = ((Transform)c).localRotation;
					go.transform.localScale = ((Transform)c).localScale;
					map[c] = go.transform;
					continue;
				}
				Component copy = Component.Create(c.GetType(), go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.isPrefab = false;
				childCopy.transform.Attach(go.transform);
			}
			return go;
		}

		// Every instance field below the engine's base classes; Behaviour.enabled too.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Every field is copied, private and non-serialized ones too, unlike Unity's
					// Instantiate, which copies only serialized fields and leaves the rest as the
					// new instance's constructor set them.
					bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
					f.SetValue(to, Copy(f.GetValue(from), map, serialized));
				}
			}
			if (from is Behaviour)
			{
				((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
			}
			to.AfterClone(from);
		}

		// References into the original hierarchy become references into the copy (also in lists and arrays);
		// serialized fields of [Serializable] classes get their own copy, as the engine's serializer gives; a UnityEvent its persistent listeners.
		static object Copy(object value, Dictionary<object, object> map, bool deep)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			if (value is Delegate)
			{
				return Remap((Delegate)value, map);
			}
			if (value is UnityEventBase)
			{
				return ((UnityEventBase)value).CopyPersistent(map);
			}
			Type type = value.GetType();
			if (value is Array)
			{
				var source = (Array)value;
				Type element = type.GetElementType();
				if (!deep && !typeof(Object).IsAssignableFrom(element))
				{
					return value;
				}
				Array array = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Copy(source.GetValue(i), map, deep), i);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (!deep && !typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
				{
					return value;
				}
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(Copy(item, map, deep));
				}
				return list;
			}
			bool ownCopy = !type.IsValueType && deep && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
			if (!ownCopy)
			{
				return value;
			}
			object clone = CloneMethod.Invoke(value, null);
			// Registering the clone keeps an object reached from two fields shared in the copy;
			// Unity's serializer, without SerializeReference, gives each field its own copy.
			map[value] = clone;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					f.SetValue(clone, Copy(f.GetValue(value), map, true));
				}
			}
			return clone;
		}
	}
}
