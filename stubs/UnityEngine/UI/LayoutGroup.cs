// Stand-in for Unity's layout groups: padding as a value; children are not laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}
}
