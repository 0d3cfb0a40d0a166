// Stand-in for Unity's UnityEventBase, UnityEvent, UnityEvent<T0> and UnityAction: listeners added in code, called in order by Invoke.
// Those added while a scene is built are the inspector's: a copy of the object gets them, on the copy's components.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		readonly List<Delegate> _listeners = new List<Delegate>();
		readonly List<Delegate> _persistent = new List<Delegate>();

		internal UnityEventBase() { }

		internal Delegate[] Listeners { get { return _listeners.ToArray(); } }

		internal void Add(Delegate call)
		{
			_listeners.Add(call);
			if (Player.building)
			{
				_persistent.Add(call);
			}
		}

		internal void Remove(Delegate call) { _listeners.Remove(call); }

		// Instantiate's copy: the same event type with the persistent listeners, remapped into the copied objects.
		internal UnityEventBase CopyPersistent(Dictionary<object, object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (Delegate call in _persistent)
			{
				copy._listeners.Add(Cloning.Remap(call, map));
				copy._persistent.Add(copy._listeners[copy._listeners.Count - 1]);
			}
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Listeners)
			{
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Listeners)
			{
				call(arg0);
			}
		}
	}
}
