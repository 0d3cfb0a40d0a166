// Stand-in for Unity's Sprite: a texture area as a value; blank placeholders serve as the game's art.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect };
		}
	}
}
