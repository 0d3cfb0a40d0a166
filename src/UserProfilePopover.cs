/*
 * Fills the player profile popover each time it is enabled. It shows the picture, name, GPGS
 * badge, level, stars and rank, and rebuilds a ranking list. UpdateRanking gathers friends who
 * have both a best word and a longest word, plus the user, and sorts them by best-word score or
 * longest-word length. It reuses, creates or destroys row children up to ten rows. It then appends
 * either the invite row or the connect-to-Facebook row, depending on login. The chosen sort mode
 * is kept in _globalBestWord, so the next enable repeats it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UserProfilePopover : Popover {
    public FacebookPicture facebookPicture;

	public Text userName;

	public Text rankName;
	public Text levelText;

	public Text numStarsText;
	public Text rankProgressionText;
	public Image rankImage;

	public Transform rankingContainer;
	public GameObject highScorePrefab;
	public GameObject noFacebook;
	public GameObject invite;

	public FacebookRequestsPopover facebookRequestsPopover;

	public Slider rankSlider;

	public GameObject badgeContainer;
	public GameObject badgeContainerGPGS;

	/// <summary>
	/// Starts true, so the first opening ranks by best word.
	/// </summary>
	bool _globalBestWord = true;
	void OnEnable() {
		Messenger.Broadcast("UserProfileOpened");
        // The picture is loaded only once and only when a user ID exists.
        if (!facebookPicture.imageIsSet && !string.IsNullOrEmpty(FacebookManager.Instance.userProfile.userID)) {
            facebookPicture.LoadUserImage(FacebookManager.Instance.userProfile.userID, string.Empty);
        }
        // A null friends list is treated as having no Facebook profile, so the localized "YOU" is
        // shown.
        if (FacebookManager.Instance.userProfile.friends != null) {
		    FacebookProfile userProfile = FacebookManager.Instance.userProfile;
		    userName.text = userProfile.userName;
        }else
			userName.text = LocalizationManager.Instance.GetText ("YOU");

		badgeContainer.SetActive (!GPGSManager.Instance.IsAuthenticated ());
		badgeContainerGPGS.SetActive (GPGSManager.Instance.IsAuthenticated ());

		UpdateRanking (_globalBestWord);
		levelText.text = LevelsManager.Instance.currentUserLevel.ToString();
		numStarsText.text = LevelsManager.Instance.GetNumStars().ToString();
		UpdateRank ();
	}

	public void OnConnectClicked(){
		Hide ();
		FacebookManager.Instance.Login ();
		//ANALYTICS
		AnalyticsManager.Instance.ConnectWithFacebookPressed("Notifications");
	}

	public void OnInviteClicked(){
		Hide ();
		StartCoroutine (AnimDelay ());
	}
		
	public void OnAchievementsClicked(){
		GPGSManager.Instance.ShowAchievements ();
	}

	IEnumerator AnimDelay(){
		Animator animator = GetComponent<Animator> ();

		// Waits one physics step, then polls each frame until layer 0's current state is 90%
		// played. The requests popover then opens as the hide animation nearly ends; without an
		// Animator it opens right after that step.
		yield return new WaitForFixedUpdate();

		if(animator != null) {
			while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < .9f)
			{
				yield return null;
			}
		}
		facebookRequestsPopover.Show (FacebookRequestsPopoverType.INVITE);
	}

	public void UpdateRanking(bool bestWord){
		List<FacebookProfile> friendsList = FacebookManager.Instance.userProfile.friends;
		List<FacebookProfile> fullList = new List<FacebookProfile>();

		//Filter those who don't play the game
		if (FacebookManager.Instance.userProfile.friends != null) {
			foreach (FacebookProfile friend in friendsList) {
				if (friend.bestWord != null && friend.longuestWord != null) {
					fullList.Add (friend);
				}
			}
			// The user only needs a longest word to be listed, while friends need both words.
			if (FacebookManager.Instance.userProfile.longuestWord != null) {
				fullList.Add (FacebookManager.Instance.userProfile);
			}
			//Sort best word list
			if (bestWord) {
				// Negating CompareTo sorts descending: for scores 30 and 50 the comparison gives
				// -1, negated to 1, so 50 comes first. A pair where either side has no value
				// compares as equal.
				fullList.Sort ((x, y) => {
					int value = 0;
					if (x.bestWord != null && y.bestWord != null) {
						value = -1 * x.bestWord.score.CompareTo (y.bestWord.score);
					}
					return value;
				});
			}
			//Sort longuest word list
			else {
				fullList.Sort ((x, y) => {
					int value = 0;
					if (x.longuestWord != null && y.longuestWord != null) {
						value = -1 * x.longuestWord.Length.CompareTo (y.longuestWord.Length);
					}
					return value;
				});
			}
		} else if (MultiUserPlayerPrefs.HasKey("longuestWord")) {
			//If there is no user profile
			FacebookProfile localProfile = new FacebookProfile();
			localProfile.longuestWord = MultiUserPlayerPrefs.GetString("longuestWord");
			localProfile.bestWord = BestWord.Deserialize(MultiUserPlayerPrefs.GetString("bestWord"));
			localProfile.bestWord.score = MultiUserPlayerPrefs.GetInt ("bestWordScore");
			fullList.Add(localProfile);
		}

		// Detaching the two extra rows keeps them out of childCount and GetChild while the word
		// rows are matched by index.
		noFacebook.transform.SetParent (null);
		invite.transform.SetParent (null);

		// With 3 players and 5 existing rows, the loop runs 5 times: it updates rows 1 to 3 and
		// destroys the last two. With 12 players and no rows, it creates 10, so only the top ten
		// appear.
		for (int i = 0; i < Mathf.Min(10, Mathf.Max(fullList.Count, rankingContainer.childCount)); ++i)
		{
			BestWordScore wordHighScore = null;
			if (i < rankingContainer.childCount) {
				if (i >= fullList.Count) {
					// Unity defers Destroy until the end of the frame, so the child indices used
					// later in this loop do not shift.
					Destroy (rankingContainer.GetChild (i).gameObject);
				} else {
					wordHighScore = rankingContainer.GetChild (i).GetComponent<BestWordScore> ();
				}
			} else {
				wordHighScore = Instantiate (highScorePrefab).GetComponent<BestWordScore> ();
				wordHighScore.transform.SetParent (rankingContainer);
				// SetParent keeps world scale by default, so the local scale is reset to display
				// the prefab at its own size.
				wordHighScore.transform.localScale = Vector3.one;
			}
			if (wordHighScore != null) {
				wordHighScore.UpdateLayout (i+1, fullList [i], bestWord);
			}
		}

		// Re-parenting puts the chosen row after all the word rows.
		if (Facebook.Unity.FB.IsLoggedIn) {
			invite.transform.SetParent (rankingContainer);
		} else {
			noFacebook.transform.SetParent (rankingContainer);
		}

		noFacebook.SetActive (!Facebook.Unity.FB.IsLoggedIn);
		invite.SetActive (Facebook.Unity.FB.IsLoggedIn);

		// The hidden row is also scaled to zero, in addition to being deactivated.
		invite.transform.localScale = Facebook.Unity.FB.IsLoggedIn ? Vector3.one : Vector3.zero;
		noFacebook.transform.localScale = Facebook.Unity.FB.IsLoggedIn ? Vector3.zero : Vector3.one;

		_globalBestWord = bestWord;
	}

	void UpdateRank(){
		UserProfileRank rank = UserProfileRanks.Instance.Current ();
		rankName.text = LocalizationManager.Instance.GetText (rank.rankName);
		// With minLevel 10, maxLevel 20 and level 15, this gives (int)(100f * 5 / 10) = 50. A
		// level below minLevel is clamped to 0.
		int rankProgression = Mathf.Max(0, (int)(100f * (LevelsManager.Instance.currentUserLevel - rank.minLevel) / (rank.maxLevel - rank.minLevel)));
		rankSlider.normalizedValue = rankProgression/100f;
		// The text is given the remaining percentage, so 50 progress shows 50 still to go.
		rankProgressionText.text = LocalizationManager.Instance.GetFormattedText("RANK_PROGRESSION", 100 - rankProgression);
		rankImage.sprite = rank.image;
	}
}
