/*
 * One row of the friends list. It shows a friend's name and picture, keeps the friend's ID for the
 * send step, and toggles a tick that marks the row for the next request.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookRequestsFriend : MonoBehaviour {
	public GameObject tick = null;
	/// <summary>
	/// Rows start selected, which matches the popover's select-all state because that also starts
	/// true.
	/// </summary>
	public bool selected = true;
	public FacebookPicture picture;
	public Text userName;
	public GameObject inviteIcon;
	public GameObject liveIcon;

	private string _id;

	public void OnClick(){
		selected = !selected;
		tick.GetComponent<Image>().enabled = selected;
	}


	public void SetSelected(bool selected){
		this.selected = selected;
		tick.GetComponent<Image>().enabled = this.selected;
	}

	public void SetProfile(FacebookProfile profile){
		userName.text = profile.userName;
		picture.LoadUserImage(profile.userID, profile.pictureURL);
		_id = profile.userID;
	}

	public void SetType(FacebookRequestsPopoverType type){
		inviteIcon.SetActive(type == FacebookRequestsPopoverType.INVITE);
		liveIcon.SetActive(type != FacebookRequestsPopoverType.INVITE);
	}

	public string GetID(){
		return _id;
	}
}
