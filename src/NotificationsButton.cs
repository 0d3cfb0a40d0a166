/*
 * Shows a badge with the combined count of Facebook user requests and Messages gift requests. The
 * count refreshes at Start and on each UserRequestsUpdated broadcast, and a click opens the
 * notifications popover.
 */
using UnityEngine;

public class NotificationsButton : MonoBehaviour {
	
	public GameObject badge;
	public TMPro.TextMeshPro numNotifications;
	public Popover notificationsPopover;
	// Use this for initialization
	void Start () {
		UpdateBadge();		
		Messenger.AddListener("UserRequestsUpdated", OnUserRequestsUpdated);
	}
	
	private void OnDestroy() {
		Messenger.RemoveListener("UserRequestsUpdated", OnUserRequestsUpdated);
	}

	private void UpdateBadge() {
		if(((Singleton<FacebookManager>.Instance.userRequests != null && Singleton<FacebookManager>.Instance.userRequests.Count > 0)) || (Singleton<MessagesGiftsListener>.Instance.messagesRequests != null && Singleton<MessagesGiftsListener>.Instance.messagesRequests.Count > 0))
		{
			badge.SetActive(true);
			
			// A null Facebook list counts as 0; for example, 2 Facebook requests plus 1 Messages
			// request shows 3.
			int requestCount = Singleton<FacebookManager>.Instance.userRequests != null ? 
				Singleton<FacebookManager>.Instance.userRequests.Count : 0;

			requestCount = requestCount + Singleton<MessagesGiftsListener>.Instance.messagesRequests.Count;

			numNotifications.text = requestCount.ToString();
		}
		else {
			badge.SetActive(false);
		}
	}
	
	private void OnUserRequestsUpdated() {
		UpdateBadge();
	}
	
	public void OnButtonClicked() {
		notificationsPopover.Show();
	}
	
}
