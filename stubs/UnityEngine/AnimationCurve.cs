// Stand-in for Unity's AnimationCurve and Keyframe: Hermite interpolation between keys, clamped outside them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		readonly List<Keyframe> keyList = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe k in keys)
			{
				AddKey(k);
			}
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < keyList.Count && keyList[i].time < key.time)
			{
				i++;
			}
			if (i < keyList.Count && keyList[i].time == key.time)
			{
				return -1;
			}
			keyList.Insert(i, key);
			return i;
		}

		/// <summary>
		/// Always clamps outside the keys; Unity's curves also offer loop and ping-pong wrap modes,
		/// which this stub lacks.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keyList.Count == 0)
			{
				return 0f;
			}
			if (time <= keyList[0].time)
			{
				return keyList[0].value;
			}
			for (int i = 1; i < keyList.Count; i++)
			{
				Keyframe a = keyList[i - 1], b = keyList[i];
				if (time <= b.time)
				{
					float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
					return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
						+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
				}
			}
			return keyList[keyList.Count - 1].value;
		}
	}
}
