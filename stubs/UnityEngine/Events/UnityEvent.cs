// Stand-in for Unity's UnityEvent, UnityEvent<T0> and UnityAction: listeners added in code, called in order by Invoke.
// Those added while a scene is built are the inspector's: a copy of the object gets them, on the copy's components.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();
		readonly List<UnityAction> _persistent = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			_listeners.Add(call);
			if (Player.building)
			{
				_persistent.Add(call);
			}
		}

		public void RemoveListener(UnityAction call)
		{
			_listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			_listeners.Clear();
		}

		internal void AddListenersOf(UnityEvent other)
		{
			foreach (UnityAction call in other._persistent)
			{
				_listeners.Add(Cloning.Remap(call));
				_persistent.Add(_listeners[_listeners.Count - 1]);
			}
		}

		public void Invoke()
		{
			foreach (UnityAction call in _listeners.ToArray())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
		readonly List<UnityAction<T0>> _persistent = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			_listeners.Add(call);
			if (Player.building)
			{
				_persistent.Add(call);
			}
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			_listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			_listeners.Clear();
		}

		internal void AddListenersOf(UnityEvent<T0> other)
		{
			foreach (UnityAction<T0> call in other._persistent)
			{
				_listeners.Add(Cloning.Remap(call));
				_persistent.Add(_listeners[_listeners.Count - 1]);
			}
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in _listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}
