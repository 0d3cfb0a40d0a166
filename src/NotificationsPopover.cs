/*
 * Rebuilds the notifications list on every Show from Messages gift requests and Facebook user
 * requests. Requests are split by actionType into received lives ("send") and lives asked for
 * ("askfor"). At most three rows are made: one for the first received life, one for the remaining
 * received lives, and one for all asks. Each row calls back into this popover by method name, and
 * the handler grants lives, deletes the handled requests and refreshes the sources. Hide
 * broadcasts UserRequestsUpdated so the badge recounts, and Deactivate destroys the rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationsPopover : Popover {
	
	public GameObject noDataMessage;
	public GameObject noFacebookMessage;
	public Transform messagesContainer;
	public GameObject notificationPrefab;
	/// <summary>
	/// Filled on each Show. The click handlers index into these lists, so they match the rows
	/// currently on screen.
	/// </summary>
	private List<SocialRequest> _sendLivesRequests;
	private List<SocialRequest> _askForLivesRequests;

	public override void Show() {
		// The no-Facebook message appears only when logged out with no Messages requests. A
		// logged-out player who has Messages requests still sees the list.
		if (!Facebook.Unity.FB.IsLoggedIn && Singleton<MessagesGiftsListener>.Instance.messagesRequests.Count == 0)
		{
			noFacebookMessage.SetActive(true);
			noDataMessage.SetActive(false);
		}
		else if (((Singleton<FacebookManager>.Instance.userRequests != null && Singleton<FacebookManager>.Instance.userRequests.Count > 0)) || Singleton<MessagesGiftsListener>.Instance.messagesRequests.Count > 0) {

			noDataMessage.SetActive(false);
			noFacebookMessage.SetActive (false);
		

			// Rebuilt from scratch on every Show.
			_sendLivesRequests = new List<SocialRequest>();
			_askForLivesRequests = new List<SocialRequest>();
			List<SocialRequest> _allRequests = new List<SocialRequest>();



			// Messages requests go in before Facebook ones, so the first received-life row uses a
			// Messages request whenever one exists.
			foreach (MessagesRequest r in Singleton<MessagesGiftsListener>.Instance.messagesRequests)
			{
				_allRequests.Add(r);
			}

			if (Singleton<FacebookManager>.Instance.userRequests != null) {
				foreach (FacebookRequest r in Singleton<FacebookManager>.Instance.userRequests) {
					_allRequests.Add(r);
				}
			}

			// Requests with any other actionType are dropped.
			foreach (SocialRequest r in _allRequests) {
				if (r.actionType == "send") {
					_sendLivesRequests.Add(r);
				}
				else if (r.actionType == "askfor") {
					_askForLivesRequests.Add(r);
				}
			}

			// Example: 4 received lives give one row for the first and one row for the other 3,
			// the count coming from Count-1.
			if (_sendLivesRequests.Count > 0) {
				GameObject message = Instantiate(notificationPrefab);
				message.transform.SetParent(messagesContainer, false);
				Notification notification = message.GetComponent<Notification>();
				SocialRequest request = _sendLivesRequests[0];
				notification.Initialize(request.userID, GetSendNotificationMessage(request.userName, 1), Singleton<LocalizationManager>.Instance.GetText("GET_LIVES_BUTTON"), "OnReceiveLiveClicked", gameObject);
				if (_sendLivesRequests.Count > 1) {
					message = Instantiate(notificationPrefab);
					message.transform.SetParent(messagesContainer, false);
					notification = message.GetComponent<Notification>();
					request = _sendLivesRequests[1];
					notification.Initialize(request.userID, GetSendNotificationMessage(request.userName, _sendLivesRequests.Count-1), Singleton<LocalizationManager>.Instance.GetText("GET_LIVES_BUTTON"), "OnReceiveLivesClicked", gameObject);
				}
			}
			
			// All asks share one row, named after the first asker and showing the total count.
			if (_askForLivesRequests.Count > 0) {
				GameObject message = Instantiate(notificationPrefab);
				message.transform.SetParent(messagesContainer, false);
				Notification notification = message.GetComponent<Notification>();
				SocialRequest request = _askForLivesRequests[0];
				notification.Initialize(request.userID, GetAskForNotificationMessage(request.userName, _askForLivesRequests.Count), Singleton<LocalizationManager>.Instance.GetText("SEND_LIVES_BUTTON"), "OnSendLivesClicked", gameObject);
			}
		} else {
			noDataMessage.SetActive(true);
			noFacebookMessage.SetActive(false);
		}
		// Base Show runs after the contents are set up, in all three branches.
		base.Show();
	}

	public override void Hide() {
		base.Hide();
		// Lets listeners such as the notifications badge recount after requests have been handled.
		Messenger.Broadcast("UserRequestsUpdated");
	}

	public override void Deactivate() {
		base.Deactivate();
		// Unity's Destroy takes effect at the end of the frame, so childCount does not drop during
		// this loop and every row is visited.
		for (int i=0; i<messagesContainer.childCount; i++) {
			Destroy(messagesContainer.GetChild(i).gameObject);
		}
	}

	public void OnFacebookButtonClicked() {
		Hide();
		Singleton<FacebookManager>.Instance.Login();
		Singleton<AnalyticsManager>.Instance.ConnectWithFacebookPressed("Notifications");
	}
	
	/// <summary>
	/// Picks the singular or plural localized text; only the plural form is given the count.
	/// </summary>
	private string GetSendNotificationMessage(string userName, int numNotifications) {
		string message = string.Empty;
		if (numNotifications == 1) {
			message = Singleton<LocalizationManager>.Instance.GetFormattedText("SENT_LIVE", userName);
		}
		else {
			message = Singleton<LocalizationManager>.Instance.GetFormattedText("SENT_LIVE_PLURAL", userName, numNotifications);
		}
		return message;
	}
	
	private string GetAskForNotificationMessage(string userName, int numNotifications) {		
		string message = userName;
		if (numNotifications == 1) {
			message = Singleton<LocalizationManager>.Instance.GetFormattedText("ASK_FOR_LIVE", userName);
		}
		else {
			message = Singleton<LocalizationManager>.Instance.GetFormattedText("ASK_FOR_LIVE_PLURAL", userName, numNotifications);
		}
		return message;
	}
	
	/// <summary>
	/// Handles the single-life row, which stands for _sendLivesRequests[0]. At maximum lives the
	/// row is removed and the request kept. A Facebook request grants its life only after the Graph
	/// API delete succeeds, then reloads user requests. A Messages request grants its life at once
	/// and is removed through UpdateMessagesRequests by its UUID.
	/// </summary>
	public void OnReceiveLiveClicked(Notification notification) {
		if (Singleton<LivesManager>.Instance.livesAvailable >= LivesManager.maxLives) {
			Destroy(notification.gameObject);
		}
		else {
			SocialRequest _requestToDelete = _sendLivesRequests[0];
			if(_requestToDelete is FacebookRequest)
			{
				FacebookRequest _fbRequestToDelete = (FacebookRequest)_requestToDelete;
					Facebook.Unity.FB.API(_fbRequestToDelete.requestID, Facebook.Unity.HttpMethod.DELETE, delegate(Facebook.Unity.IGraphResult result) {
						if (result.Error != null) {
							Debug.Log("FBError " + result.Error);
						} else {
							Singleton<LivesManager>.Instance.AddLive();
							Messenger.Broadcast<int, string>("SocialLivesAdded", 1, "facebook");
							Destroy(notification.gameObject);
							Singleton<FacebookManager>.Instance.UpdateUserRequests();
						}
					});
			}
			else if(_requestToDelete is MessagesRequest)
			{
				Singleton<LivesManager>.Instance.AddLive();
				Messenger.Broadcast<int, string>("SocialLivesAdded", 1, "iMessage");
				Destroy(notification.gameObject);

				MessagesRequest _messagesRequest = (MessagesRequest)_requestToDelete;
				Singleton<MessagesGiftsListener>.Instance.UpdateMessagesRequests(null, _messagesRequest.messageUUID);

			}
		}
	}
	
	/// <summary>
	/// Handles the grouped row, walking the requests from index 1, which the single row does not
	/// cover. Once lives reach the maximum it removes the row and stops. Each Facebook life is
	/// added inside its delete callback, which completes asynchronously.
	/// </summary>
	public void OnReceiveLivesClicked(Notification notification) {
		if (_sendLivesRequests != null && notification != null) {
			int fbLives = 0;
			int messagesLives = 0;
			for (int i = 1; i < _sendLivesRequests.Count; i++) {
				if (Singleton<LivesManager>.Instance.livesAvailable >= LivesManager.maxLives) {
					Destroy(notification.gameObject);
					break;
				}
				else {
					SocialRequest _requestToDelete = _sendLivesRequests[i];
					if(_requestToDelete is FacebookRequest){
						FacebookRequest _fbRequestToDelete = (FacebookRequest)_requestToDelete;
						Facebook.Unity.FB.API(_fbRequestToDelete.requestID, Facebook.Unity.HttpMethod.DELETE, delegate(Facebook.Unity.IGraphResult result) {
							if (result.Error != null) {
								Debug.Log("FBError " + result.Error);
							} else {
								Singleton<LivesManager>.Instance.AddLive();
								fbLives ++;
								Destroy(notification.gameObject);
							}
						});
					}
					else if(_requestToDelete is MessagesRequest){
						Singleton<LivesManager>.Instance.AddLive();
						messagesLives ++;
						Destroy(notification.gameObject);
						MessagesRequest _messagesRequest = (MessagesRequest)_requestToDelete;
						Singleton<MessagesGiftsListener>.Instance.UpdateMessagesRequests(null, _messagesRequest.messageUUID);

					}
				}
			}
			if (fbLives > 0) {
				Singleton<FacebookManager>.Instance.UpdateUserRequests();
				Messenger.Broadcast<int, string>("SocialLivesAdded", fbLives, "facebook");
			}
			if (messagesLives > 0) {
				Messenger.Broadcast<int, string>("SocialLivesAdded", messagesLives, "iMessage");
			}
		}
	}
	
	/// <summary>
	/// Sends one Facebook SEND app request to every asker. Only if that succeeds does it delete
	/// each ask request, reload user requests and remove the row.
	/// </summary>
	public void OnSendLivesClicked(Notification notification) {
		List<string> toIds = new List<string>();
		foreach (FacebookRequest request in _askForLivesRequests) {
			toIds.Add(request.userID);
		}
		Facebook.Unity.FacebookDelegate<Facebook.Unity.IAppRequestResult> callback = result => {
			if (result.Error != null) {
				Debug.Log("FBError " + result.Error);
			} else {
				foreach (FacebookRequest request in _askForLivesRequests) {
					Facebook.Unity.FB.API(request.requestID, Facebook.Unity.HttpMethod.DELETE);
				}
				Singleton<FacebookManager>.Instance.UpdateUserRequests();
				Destroy(notification.gameObject);
			}
		};
		Facebook.Unity.FB.AppRequest(Singleton<LocalizationManager>.Instance.GetText("SEND_LIVES_MESSAGE"), Facebook.Unity.OGActionType.SEND, "YOUR_FACEBOOK_OBJECT_ID", toIds.ToArray(), string.Empty, Singleton<LocalizationManager>.Instance.GetText("SEND_LIVES_TITLE"), callback); 	
	}

}
