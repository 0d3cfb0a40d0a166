// Stand-in for Unity's UI InputField: the text typed in it.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public string text = string.Empty;
	}
}
