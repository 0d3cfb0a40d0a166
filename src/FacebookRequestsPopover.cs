/*
 * Popover that lists Facebook friends so the player can ask them for lives, send them lives or
 * invite them. Show picks texts by request type and fills the scroll content with one row per
 * friend, up to the two limits. The send button collects the IDs of the selected rows and makes
 * one Facebook app request for the current type. The more-friends button is moved into the scroll
 * content while the popover shows and back under the popover on Deactivate, before the rows are
 * destroyed. Choosing that button hides the popover and reopens it as an invite list.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookRequestsPopover : Popover {
	/// <summary>
	/// Object ID sent with the SEND and ASKFOR open-graph requests.
	/// </summary>
	private const string NewLifeProfile = "YOUR_LIFE_OBJECT_ID";

    public GameObject noFriendsPlayingText;
	public Text titleText;
	public Text confirmButtonText;
	public GameObject FacebookRequestsFriendPrefab;
	public GameObject moreFriendsGameObject;
    public Transform scrollViewContent;
    public LayoutGroup friendsListLayoutGroup;
    public ScrollRect scrollView;
	public GameObject selectAllTick;
	public int maxFriends = 500;
	public int numVisibleFriendsInScroll = 20;
    public int paddingTop;
    public int paddingTopIfNoFriendsPlayingTextShown;
    
	private FacebookRequestsPopoverType _type;
	private List<FacebookRequestsFriend> _friends;
	private bool _allSelected = true;

    /// <summary>
    /// Set by the invite-more button and read in Deactivate. Show clears it, so reopening happens
    /// only once.
    /// </summary>
    private bool _showInvitesAfterHiding;

	public void Show(FacebookRequestsPopoverType type) {
		base.Show();

        _showInvitesAfterHiding = false;
		if(Singleton<FacebookManager>.Instance.userProfile != null){
			_type = type;
			List<FacebookProfile> friends = null;
			if(type == FacebookRequestsPopoverType.ASK_FOR_LIVES){
				titleText.text = Singleton<LocalizationManager>.Instance.GetText("ASK_FOR_LIVE_TITLE");
				confirmButtonText.text = Singleton<LocalizationManager>.Instance.GetText("ASK_FOR_LIVES_BUTTON");
				friends = Singleton<FacebookManager>.Instance.userProfile.friends;
			}else if(type == FacebookRequestsPopoverType.LIVES){
				titleText.text = Singleton<LocalizationManager>.Instance.GetText("SEND_LIVES_TITLE");
				confirmButtonText.text = Singleton<LocalizationManager>.Instance.GetText("SEND_LIVES_BUTTON");
				friends = Singleton<FacebookManager>.Instance.userProfile.friends;
			}else{
				titleText.text = Singleton<LocalizationManager>.Instance.GetText("INVITE_FRIENDS_WINDOW_TITLE");
				confirmButtonText.text = Singleton<LocalizationManager>.Instance.GetText("INVITE_BUTTON");
				friends = Singleton<FacebookManager>.Instance.userProfile.invitableFriends;
				if(friends != null) {
					// Invitable friends are shuffled in place, so when the list is longer than the
					// cap each opening can show a different subset.
					ListShuffle.Shuffle(friends);
				}
			}

			// Update the UI for no friends playing	
			if(friends != null && friends.Count > 0) { 
				noFriendsPlayingText.SetActive(false);

				RectOffset padding = friendsListLayoutGroup.padding;
				// Keeps the other three padding sides and only changes the top.
				friendsListLayoutGroup.padding = new RectOffset(padding.left, padding.right, paddingTop, padding.bottom);

				if(scrollViewContent.childCount > 0) EmptyScroll();	
				int count = 0;
				_friends = new List<FacebookRequestsFriend>();
				foreach(FacebookProfile fbProfile in friends){
					GameObject newFriend = Instantiate<GameObject>(FacebookRequestsFriendPrefab);
					newFriend.transform.SetParent(scrollViewContent);
					newFriend.transform.localScale = Vector3.one;
					FacebookRequestsFriend friendUI = newFriend.GetComponent<FacebookRequestsFriend>();
					friendUI.SetProfile(fbProfile);
					friendUI.SetType(_type);
					_friends.Add(friendUI);
					count++;
					// The check comes after the add, so with numVisibleFriendsInScroll at 20 the
					// loop stops after 21 rows. maxFriends only cuts in earlier when it is set to
					// no more than numVisibleFriendsInScroll.
					if(count > numVisibleFriendsInScroll) break;
					if(count >= maxFriends) break;
				}

				// Only the lives lists show the more-friends button.
				if(type == FacebookRequestsPopoverType.INVITE) moreFriendsGameObject.SetActive(false);
				else{ 
					moreFriendsGameObject.SetActive(true);
					moreFriendsGameObject.transform.SetParent(scrollViewContent, false); // It's outside the Content Window so it doesn't move when the scroll jumps home
				}
			}else{
				noFriendsPlayingText.SetActive(true);

				RectOffset padding = friendsListLayoutGroup.padding;
				friendsListLayoutGroup.padding = new RectOffset(padding.left, padding.right, paddingTopIfNoFriendsPlayingTextShown, padding.bottom);

				moreFriendsGameObject.SetActive(true);
				moreFriendsGameObject.transform.SetParent(scrollViewContent, false); // It's outside the Content Window so it doesn't move when the scroll jumps home
			}
		}
	}
	
	public void OnClickSendButton() {
		// Invite all friends selected
		List<string> friendIds = new List<string>();
		if(_friends != null){
			foreach(FacebookRequestsFriend friend in _friends){
				if(friend.selected){
					friendIds.Add(friend.GetID());
				}
			}
		}

		// If nothing is selected, no request is made and the popover stays open.
		if(friendIds.Count > 0){
			if(_type == FacebookRequestsPopoverType.INVITE){
				FB.AppRequest(Singleton<LocalizationManager>.Instance.GetText("INVITE_MESSAGE"), friendIds.ToArray(), null, null, null, string.Empty, Singleton<LocalizationManager>.Instance.GetText("INVITE_TITLE"), InviteCallback);
			}else if(_type == FacebookRequestsPopoverType.LIVES) {
				FB.AppRequest(Singleton<LocalizationManager>.Instance.GetText("SEND_LIVES_MESSAGE"), OGActionType.SEND, NewLifeProfile, friendIds.ToArray(), string.Empty, Singleton<LocalizationManager>.Instance.GetText("SEND_LIVES_TITLE"), SendLivesCallback);
			}else{
				FB.AppRequest(Singleton<LocalizationManager>.Instance.GetText("ASK_FOR_LIVE_MESSAGE"), OGActionType.ASKFOR, NewLifeProfile, friendIds.ToArray(), string.Empty, Singleton<LocalizationManager>.Instance.GetText("ASK_FOR_LIVE_TITLE"), AskForLivesCallback);
			}
			Hide();
		}
	}
	
	public void OnClickSelectAllButton() {
		if(selectAllTick != null) {
			// Sets every row to the same state and overrides any ticks changed by hand.
			_allSelected = !_allSelected;
			selectAllTick.SetActive(_allSelected);
			if(_friends != null){
				foreach(FacebookRequestsFriend friend in _friends){
					friend.SetSelected(_allSelected);
				}
			}
		}
	}

	public void OnClickInviteMoreFriends() {
		Hide();
		// Deactivate reads this flag to reopen the popover as an invite list.
		_showInvitesAfterHiding = true;
	}

	public void OnValueChanged(Vector2 newValue) {
		
	}

	public override void Deactivate (){
		// Make sure the Invite More Friends Button is not destroyed
		moreFriendsGameObject.SetActive(false);
		// The order matters: the button must leave the scroll content before EmptyScroll below, or
		// it would be destroyed along with the rows.
		moreFriendsGameObject.transform.SetParent(transform, false);
		EmptyScroll();
		
		base.Deactivate ();

        // Show runs after base.Deactivate, so the popover opens again once it has closed.
        if(_showInvitesAfterHiding) {
            Show(FacebookRequestsPopoverType.INVITE);
        }
	}
	
	private void EmptyScroll() {
		// Destroy only takes effect at the end of the frame, so childCount stays the same while
		// the loop runs and every child is reached.
		for(int i = 0; i < scrollViewContent.childCount; i++) {
			Destroy(scrollViewContent.GetChild(i).gameObject);
		}
	}
	
	private void InviteCallback(IAppRequestResult result) {
		if(result.Error != null){
			Debug.Log("Error inviting friends " + result.Error);
		}else{
			if(result.To != null){
                try {
                    // result.To is cast to List<string>. Any failure here, including a different
                    // collection type, is reported through the "BugDetected" message instead of
                    // being thrown.
                    Singleton<FacebookManager>.Instance.UpdateFriendsInvitations((List<string>)result.To);
                }catch(System.Exception e) {
					// Debug and Send bug
					string errorMessage = "[FacebookRequestsPopover] InviteCallback: " + result.To + ", Stacktrace: " + e.ToString();
					Messenger.Broadcast<string>("BugDetected", errorMessage);
                }
            }else{
                Debug.Log("result.To == null");
            }
        }
    }

	private void SendLivesCallback(IAppRequestResult result) {
		// For lives requests, errors are only logged and success needs no further step.
		if (result.Error != null) {
			Debug.Log("Error sending lives " + result.Error);
		}
	}

	private void AskForLivesCallback(IAppRequestResult result) {
		if (result.Error != null) {
			Debug.Log("Error asking for lives " + result.Error);
		}
	}
}
