// Stand-in for TextMesh Pro's text components (TMP_Text, TextMeshPro, TextMeshProUGUI): text, colour and material as values.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		public string text = string.Empty;

		public Material fontSharedMaterial;
	}

	public class TextMeshPro : TMP_Text
	{
		public int sortingOrder;

		public int sortingLayerID;
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
