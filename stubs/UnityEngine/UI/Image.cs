// Stand-in for Unity's UI Image: sprite, override sprite and fill amount as values.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		Sprite _overrideSprite;

		public Sprite sprite;

		public float fillAmount = 1f;

		public Sprite overrideSprite
		{
			get { return _overrideSprite != null ? _overrideSprite : sprite; }
			set { _overrideSprite = value; }
		}
	}
}
