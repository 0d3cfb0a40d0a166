// Stand-in for Unity's Selectable: interactable, its target image.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		Image _image;

		public bool interactable = true;

		public Image image
		{
			get { return _image != null ? _image : GetComponent<Image>(); }
			set { _image = value; }
		}
	}
}
