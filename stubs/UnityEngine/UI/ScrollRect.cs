// Stand-in for Unity's UI ScrollRect: the content its items are parented to; no scrolling is simulated.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
	}
}
