// Stand-in for Unity's Coroutine and yield instructions: a routine stepped by StandIn.Player after Update each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>Resumes at the end of the frame, once it is drawn (StandIn.Player.drawing).</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		int yieldFrame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				// Routines waiting for the end of the frame go on then, and only they do.
				if (Player.drawing || waitingFor is WaitForEndOfFrame)
				{
					return Player.drawing && waitingFor is WaitForEndOfFrame;
				}
				if (waitingFor is Coroutine)
				{
					return ((Coroutine)waitingFor).done;
				}
				bool nextFrame = Player.frameCount > yieldFrame;
				return nextFrame && (!(waitingFor is WaitForSeconds) || Time.time >= resumeAt - Player.Epsilon);
			}
		}

		// Runs the routine (and nested IEnumerators) up to its next yield.
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					done = true;
					return;
				}
				if (done)
				{
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						done = true;
						ResumeWaiting();
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				waitingFor = y;
				yieldFrame = Player.frameCount;
				if (y is WaitForSeconds)
				{
					resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				}
				return;
			}
		}

		// A routine waiting on this one goes on in the same frame, as soon as this one ends.
		void ResumeWaiting()
		{
			foreach (Coroutine co in Player.coroutines.ToArray())
			{
				if (co.waitingFor == this && !co.done && !Object.IsNull(co.owner) && co.owner.gameObject.activeInHierarchy)
				{
					co.Step();
				}
			}
		}
	}
}
