using UnityEngine;
using TMPro;

/// <summary>
/// Manage the informative popover with the current friend profile picture and which should appear while another chest
/// in the scene is being rewarded.
/// </summary>
public class FacebookPopUpGift : Popover 
{	
    public Transform photo;
    public FacebookPicture picture;
    public Sprite tutorialProfileImage;
    public System.Action OnCollectButtonPushed;
    public TextMeshPro name;
    
    /// <summary>
    /// Shows the current friend's profile picture with a custom picture in case the invitation is the tutorial one.
    /// </summary>
    /// <param name="invitation">Friend invitation.</param>
	public void Show(FriendInvitation invitation)
	{
        Show();

        if (invitation == null)
        {
            // The tutorial chest has no friend, so a fixed picture is used, and the name text
            // keeps its previous value.
            picture.defaultSprite = tutorialProfileImage;
            picture.LoadDefaultImage();
        }
        else
        {
            picture.LoadUserImage(invitation.friendId, string.Empty);
            name.text = (invitation.profile != null) ? invitation.profile.userName : string.Empty;
        }
    }

    /// <summary>
    /// Callback called once the collect button is pushed. Triggers the callback to update the player data and
    /// closes the popover.
    /// </summary>
    public void CollectButtonPushed()
    {
        if(OnCollectButtonPushed != null)
        {
            // The reward is applied before the popover hides.
            OnCollectButtonPushed();
        }

        Hide();
    }
}
