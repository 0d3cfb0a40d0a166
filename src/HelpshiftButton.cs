/*
 * Links the help button to the Helpshift SDK. It opens FAQs or a conversation with level and
 * payer-type metadata and a user identifier, offers a rate-app popup at milestone levels, and
 * polls each second for unread notifications to show on a badge.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class HelpshiftButton : MonoBehaviour {

	public GameObject badge;
	public TMPro.TextMeshPro badgeNumber;
	public int[] levelsToShowRateUs;
	public RateAppPopover rateAppPopUp;

	private Helpshift.HelpshiftSdk _help;

	/// <summary>
	/// Static, so it is shared by every instance; a shown popup blocks the next call's prompt.
	/// </summary>
	public static bool alertShown = false;

	void Awake() {
		_help = Helpshift.HelpshiftSdk.getInstance();

		StartCoroutine(UpdateBadge());
	}
	public bool ShowRateAppIfPossible()
	{
		bool showAlert = false;

		if (!MultiUserPlayerPrefs.HasKey ("UserRatedApp") && !alertShown) 
		{
			foreach (int level in levelsToShowRateUs)
			{
				// Marks every milestone the player has already reached, so several reached
				// milestones give one popup. For milestones 5 and 10 at level 12, both are marked
				// at once.
				if(level <= LevelsManager.Instance.currentUserLevel && !MultiUserPlayerPrefs.HasKey ("RateUsShown" + level))
				{
					showAlert = true;
					MultiUserPlayerPrefs.SetInt ("RateUsShown" + level, 1);
				}
			}
		}

		if (showAlert) 
		{
			rateAppPopUp.Show();
			alertShown = true;
		}
		else
		{
			// A call that shows nothing clears the flag, so the following call can prompt again.
			alertShown = false;
		}
		
		return showAlert;
	}

	void OnDestroy() {
		StopAllCoroutines();
	}
	public void ShowFAQ()
	{
		OnFAQButtonPressed();
	}
	public void alertToRateAppAction(string message)
	{
		if (message == "HS_RATE_ALERT_CLOSE") {
			Debug.Log ("Alert was closed");
		}
		else if (message == "HS_RATE_ALERT_SUCCESS") {
			Debug.Log ("User reviewed your app !");
			// Once set, ShowRateAppIfPossible never prompts again.
			MultiUserPlayerPrefs.SetInt("UserRatedApp", 1);
		}
		else if (message == "HS_RATE_ALERT_FEEDBACK") {
			Debug.Log ("User gave feedback !");
		}
	}

	void OnFAQButtonPressed() {
		var config = new Dictionary<string, object>();
		config.Add("Level", LevelsManager.Instance.currentUserLevel.ToString());

		if(MultiUserPlayerPrefs.HasKey("PayerType"))
		{
			config.Add("hs-tags", new string[] { MultiUserPlayerPrefs.GetString("PayerType") });
		}

		// The identifier is set before metadata is sent and the FAQ screen opens.
		UpdateUserIdentifier ();

		_help.updateMetaData(config);
		
		_help.showFAQs();
	}
	void OnContactButtonPressed() {
		var config = new Dictionary<string, object>();
		config.Add("Level", LevelsManager.Instance.currentUserLevel.ToString());

		if(MultiUserPlayerPrefs.HasKey("PayerType"))
		{
			config.Add("hs-tags", new string[] { MultiUserPlayerPrefs.GetString("PayerType") });
		}

		UpdateUserIdentifier ();

		_help.updateMetaData(config);
		
		_help.showConversation();
	}
	void UpdateUserIdentifier()
	{
		// Prefers the Facebook user ID and falls back to the device identifier when there is no
		// profile or its ID is empty.
		if (FacebookManager.Instance.userProfile != null && !string.IsNullOrEmpty (FacebookManager.Instance.userProfile.userID)) {
			_help.setUserIdentifier (FacebookManager.Instance.userProfile.userID);
		} else {
			_help.setUserIdentifier(SystemInfo.deviceUniqueIdentifier);
		}
	}

	IEnumerator UpdateBadge() {
		// Loops until the coroutine is stopped, as in OnDestroy.
		while(true) {
			yield return new WaitForSeconds(1);
			int notifications = _help.getNotificationCount(false);
			// Zero or a negative count hides the badge; its text is left unchanged.
			if(notifications > 0) {
				badge.SetActive(true);
				badgeNumber.text = notifications.ToString();
			} else {
				badge.SetActive(false);
			}
		}
	}
}
