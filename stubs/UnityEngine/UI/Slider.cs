// Stand-in for Unity's UI Slider: value within minValue..maxValue and its normalized form.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float _value;

		public float minValue;

		public float maxValue = 1f;

		public float value
		{
			get { return _value; }
			set { _value = Mathf.Clamp(value, minValue, maxValue); }
		}

		public float normalizedValue
		{
			get { return minValue == maxValue ? 0f : (value - minValue) / (maxValue - minValue); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
	}
}
