using UnityEngine;

/// <summary>
/// An element shown in a scroll that contains the profile picture for a facebook friend.
/// </summary>
public class ScrollContentElement : MonoBehaviour 
{
	public FacebookPicture profileImage;
	/// <summary>
	/// This is the friend id of the invitation whose picture the element shows.
	/// </summary>
	public string friendID;
}
