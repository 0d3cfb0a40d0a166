// Stand-in for Unity's MonoBehaviour: script messages, coroutines and Invoke, driven by StandIn.Player's frames.
using System;
using System.Collections;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new[] { Lifecycle.Convert(value, m.GetParameters()[0].ParameterType) } : null;
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException != null ? e.InnerException.ToString() : e.ToString());
				return null;
			}
			return StartRoutine(routine, methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (IsNull(this) || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			Player.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Player.coroutines)
			{
				if (co.owner == this && co.methodName == methodName)
				{
					co.done = true;
				}
			}
		}

		public void StopAllCoroutines() { Player.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { Player.invokes.Add(new Player.Invocation { target = this, method = methodName, due = Time.time + time }); }
	}
}
