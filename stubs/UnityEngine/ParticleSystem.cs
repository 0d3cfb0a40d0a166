// Stand-in for Unity's ParticleSystem: duration and start colour as values; no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;

		public Color startColor = Color.white;

		public void Play()
		{
		}
	}
}
