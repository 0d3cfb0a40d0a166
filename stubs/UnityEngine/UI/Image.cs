// Stand-in for Unity's UI Image: sprite and override sprite as values.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		Sprite _overrideSprite;

		public Sprite sprite;

		public Sprite overrideSprite
		{
			get { return _overrideSprite != null ? _overrideSprite : sprite; }
			set { _overrideSprite = value; }
		}
	}
}
