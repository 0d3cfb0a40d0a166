// Stand-in for Unity's TextMesh: the string it shows.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = string.Empty;
	}
}
