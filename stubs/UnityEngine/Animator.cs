// Stand-in for Unity's Animator: placeholder clips (state, length, events) added by the host; playing a state sends its events as time passes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		class Clip
		{
			internal float length;
			internal AnimationEvent[] events;
		}

		Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
		string state;
		float elapsed;
		int nextEvent;
		int plays;

		/// <summary>Stand-in only: the state played whenever the animator becomes active and enabled (the controller's entry state); none when null.</summary>
		public string defaultState;

		/// <summary>Stand-in only: the placeholder clip of a state; its events run by SendMessage when the clip time passes them.</summary>
		public void AddClip(string stateName, float length, params AnimationEvent[] events)
		{
			var list = new List<AnimationEvent>(events ?? new AnimationEvent[0]);
			list.Sort((a, b) => a.time.CompareTo(b.time));
			clips[stateName] = new Clip { length = length, events = list.ToArray() };
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		// Play(state) keeps a state that is still running; any other call (re)starts it at normalizedTime.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (stateName == state && Normalized() < 1f)
				{
					return;
				}
				normalizedTime = 0f;
			}
			state = stateName;
			plays++;
			elapsed = normalizedTime * Length();
			AnimationEvent[] events = Events();
			nextEvent = 0;
			while (nextEvent < events.Length && events[nextEvent].time < elapsed)
			{
				nextEvent++;
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(Normalized());
		}

		float Length() { Clip c; return state != null && clips.TryGetValue(state, out c) ? c.length : 0f; }
		AnimationEvent[] Events() { Clip c; return state != null && clips.TryGetValue(state, out c) ? c.events : new AnimationEvent[0]; }
		float Normalized() { float length = Length(); return length > 0f ? elapsed / length : 1f; }

		internal override void EngineEnable()
		{
			if (state == null && defaultState != null)
			{
				Play(defaultState, -1, 0f);
			}
		}

		internal override void EngineDisable() { state = null; }

		internal override void AfterClone(Component original)
		{
			clips = new Dictionary<string, Clip>(clips);
			state = null;
		}

		// One frame: the clip time grows and the events it passes are sent to this GameObject's scripts.
		internal void Advance(float dt)
		{
			if (state == null)
			{
				return;
			}
			elapsed += dt;
			int play = plays;
			AnimationEvent[] events = Events();
			while (nextEvent < events.Length && events[nextEvent].time <= elapsed + StandIn.Player.Epsilon && play == plays && isActiveAndEnabled)
			{
				AnimationEvent e = events[nextEvent++];
				if (!UnityEngine.Lifecycle.Send(gameObject, e.functionName, true, e.stringParameter))
				{
					Debug.LogError("AnimationEvent '" + e.functionName + "' on animator " + name + " has no receiver!");
				}
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }

		public float normalizedTime { get; private set; }
	}

	public sealed class AnimationEvent
	{
		public string functionName = "";
		public string stringParameter = "";
		public float time;
	}
}
