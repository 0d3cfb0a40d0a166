// Stand-in for Unity's Selectable: interactable, its target image and Select() through the scene's EventSystem.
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

		public virtual void Select()
		{
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}
	}
}
