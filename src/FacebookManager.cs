/*
 * Links a Facebook SDK login to a Parse backend user, then keeps an in-memory profile,
 * MultiUserPlayerPrefs and Parse in step for level scores, word records, gold, friend invitations,
 * reward flags and a timed event. Init or Login lead to OnLoggedIn, which clears two readiness
 * flags and runs ParseLogIn. ParseLogIn logs into Parse with the Facebook token, merges progress
 * in SyncUserProgress (setting _parseReady) and then sends the Graph requests whose callbacks fill
 * userProfile and userRequests. UserDataCallback schedules FindUserScores, which sets
 * _facebookReady, and Logout waits for both flags. Parse tasks are polled in coroutines that yield
 * each frame until IsCompleted, and outcomes are announced through Messenger broadcasts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;
using Parse;
using System.Threading.Tasks;
using System;

/// <summary>
/// Runs coroutines and Invoke on itself, and is reached through
/// Singleton&lt;FacebookManager&gt;.Instance by other managers and by its own methods.
/// </summary>
public class FacebookManager : Singleton<FacebookManager> {

	/// <summary>
	/// Profile of the logged-in player, filled by UserDataCallback and the friend score queries;
	/// Logout swaps in a fresh empty profile.
	/// </summary>
	public FacebookProfile userProfile;
	/// <summary>
	/// Friends' scores keyed by level number, with at most one entry per fbId in each list, kept
	/// sorted from highest to lowest score by FindUserScores.
	/// </summary>
	public Dictionary<int, List<LevelScore>> levelScores;
	/// <summary>
	/// Pending app requests, rebuilt from scratch on each successful UserRequestsCallback; it stays
	/// null until the first one arrives.
	/// </summary>
	public List<FacebookRequest> userRequests;
	//Callback when all invitable friends are recieved
	public delegate void InvitableFriendsCallback (List<FacebookProfile> invitableFriends);

	private string defaultUsername;
	private string defaultPassword;
	
	/// <summary>
	/// Set when loading friend data ends: in FindUserScores, or in UserDataCallback when there is
	/// an error or no friends list.
	/// </summary>
	private bool _facebookReady = false;
	/// <summary>
	/// Set when SyncUserProgress finishes, or at once when the Parse login fails; both flags go
	/// false again in OnLoggedIn.
	/// </summary>
	private bool _parseReady = false;
	
	/// <summary>
	/// ObjectId of the event chosen by FindEvent; CheckEvent also uses it as a MultiUserPlayerPrefs
	/// key that marks the event as completed on this device.
	/// </summary>
	private string currentEvent;
	public ParseObject currentEventObject;

	/// <summary>
	/// Parse user column that holds the invitation list as one string built by
	/// SerializeFriendsInvitations.
	/// </summary>
	private readonly string parseKeyFriendsInvited = "friendsInvited";

	/// <summary>
	/// Starts with an empty profile and score table, so readers find non-null objects before any
	/// login.
	/// </summary>
	protected FacebookManager () 
	{
		userProfile = new FacebookProfile ();
		levelScores = new Dictionary<int, List<LevelScore>>();
	}
	
	/// <summary>
	/// CheckEvent reads this to build the local completion key for the current event.
	/// </summary>
	public string getCurrentEvent
	{
		get{return currentEvent;}
	}

	//INITIALIZATION

	public void Init ()
	{
		// Skips a second FB.Init; the rest of startup goes on in OnInitComplete.
		if (!FB.IsInitialized) {
			FB.Init (OnInitComplete);
		}
	}

	//LOGIN - LOGOUT

	public void Login ()
	{
		// A session that is already open skips the login dialog and goes straight to the Parse
		// login and data loading.
		if (FB.IsLoggedIn) {
			OnLoggedIn ();
		} else {
			Messenger.Broadcast ("FacebookLoginStarted");
			List<string> permissions = new List<string> () { "user_friends", "email" };
			FB.LogInWithReadPermissions (permissions, LoginCallback);
		}
	}

	public void Logout ()
	{
		if (FB.IsLoggedIn) {
			// The pending login callbacks write into whatever userProfile is current, so clearing
			// it now would let them fill the new empty profile again; the logout is put off until
			// both flags are set.
			if (_facebookReady && _parseReady) {
				userProfile = new FacebookProfile ();
				FB.LogOut ();
				Messenger.Broadcast ("UserLoggedOutFacebook");
			} else {
				//Wait to be fully initiated before logout
				StartCoroutine (WaitToLogout ());
			}
		}
	}

	/// <summary>
	/// Checks the flags every 0.1 seconds, then calls Logout again, which tests FB.IsLoggedIn once
	/// more before logging out.
	/// </summary>
	IEnumerator WaitToLogout ()
	{
		while (!_facebookReady || !_parseReady) {
			yield return new WaitForSeconds (0.1f);
		}
		
		Logout ();
	}
	
	//UPDATE PROFILE VALUES 
	public void UpdateGoldAmount (int amount)
	{
		// The amount is kept remotely only while both sessions exist; the save is not awaited and
		// its failure is not reported.
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			ParseUser.CurrentUser ["gold"] = amount;
			ParseUser.CurrentUser.SaveAsync ();
		}
	}

	//FACEBOOK REQUESTS
	public void UpdateUserRequests ()
	{
		// Same request that OnLoggedIn sends; the response replaces userRequests and triggers
		// "UserRequestsUpdated".
		FB.API ("/me/apprequests?fields=object,action_type,from,id", HttpMethod.GET, UserRequestsCallback);
	}

	
	/// <summary>
	/// Returns true when the merge coroutine has started, not when the save succeeds; passing null
	/// only merges remote state and saves it again.
	/// </summary>
	public bool UpdateFriendsInvitations (List<string> friendsIds = null)
	{
		bool updated = false;
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			StartCoroutine (updateFriendsInvitations_cor (friendsIds));
			updated = true;
		}
		return updated;
	}

	IEnumerator updateFriendsInvitations_cor (List<string> friendsIds)
	{

		// Fetches the user first so that invitations written on another device are merged rather
		// than overwritten.
		Task currentUserFetchTask = ParseUser.CurrentUser.FetchAsync ();
		Debug.Log ("updateFriendsInvitations_cor 1: " + currentUserFetchTask);
		
		while (!currentUserFetchTask.IsCompleted) {
			yield return null;
		}
		
		// On a failed or cancelled fetch nothing is merged or saved and no broadcast is sent.
		if (currentUserFetchTask.IsFaulted || currentUserFetchTask.IsCanceled) {
			Debug.Log ("Error while updating friends invitations. Exception fired: " + currentUserFetchTask.Exception);
		} else {
			Debug.Log ("updateFriendsInvitations_cor 2: " + userProfile);
			
			// A missing column gives an empty string, which deserializes to an empty list.
			List<FriendInvitation> invitationsToAdd = DeserializeFriendInvitations (
				ParseUser.CurrentUser.ContainsKey (parseKeyFriendsInvited) ? ParseUser.CurrentUser [parseKeyFriendsInvited] as string : string.Empty);
			
			Debug.Log ("updateFriendsInvitations_cor 3: " + invitationsToAdd);
			
			
			// Remote entries unknown locally are added; for known friends giftGiven can only move
			// from false to true, taking the remote givenOrder with it. Example: local A(false)
			// and remote A(true, order 3) give A(true, 3); local A(true) and remote A(false) stay
			// A(true).
			foreach (FriendInvitation invitation in invitationsToAdd) {
				FriendInvitation existingInvitation = null;
				if (userProfile.friendsInvited != null) {
					existingInvitation = userProfile.friendsInvited.Find (known => invitation.friendId == known.friendId);
				}
				
				if (existingInvitation == null) {
					userProfile.friendsInvited.Add (invitation);
				} else {
					if (!existingInvitation.giftGiven && invitation.giftGiven){
						existingInvitation.giftGiven = invitation.giftGiven;
						existingInvitation.givenOrder = invitation.givenOrder;
					}
				}
			}
			
			Debug.Log ("updateFriendsInvitations_cor 4: " + invitationsToAdd);
			
			// Ids are gathered after the merge so that ids passed by the caller are not added
			// again when they came back from Parse.
			List<string> existingFriendsInviations = new List<string> ();
			for (int i = 0; i < userProfile.friendsInvited.Count; i++) {
				Debug.Log ("updateFriendsInvitations_cor 5-" + i + ": " + userProfile.friendsInvited [i]);
				existingFriendsInviations.Add (userProfile.friendsInvited [i].friendId);
			}
			
			// Every new invitation starts without a gift; ids already in the list are skipped.
			if (friendsIds != null) {
				FriendInvitation newInvitation = null;
				for (int i = 0; i < friendsIds.Count; i++) {
					if (!existingFriendsInviations.Contains (friendsIds [i])) {
						newInvitation = new FriendInvitation ();
						newInvitation.friendId = friendsIds [i];
						newInvitation.giftGiven = false;
						userProfile.friendsInvited.Add (newInvitation);
					}
				}
			}
			
			// The whole merged list is written back; the broadcast goes out without waiting for
			// SaveAsync to finish.
			string serializedFriendsInvitations = SerializeFriendsInvitations ();
			ParseUser.CurrentUser [parseKeyFriendsInvited] = serializedFriendsInvitations;
			ParseUser.CurrentUser.SaveAsync ();

			Messenger.Broadcast ("FriendsInvitesUpdated");
		}
	}

	public CurrentInvitationsState GetCurrentInvitationsState ()
	{
		// An invitation counts as accepted when the invited id is now in the friends list.
		// Example: friends [A, B], invited [A(gift), B, C] give 2 accepted, rewarded [A], not
		// rewarded [B].
		CurrentInvitationsState currentInvitationsState = new CurrentInvitationsState ();
		try {
			// Without a session both lists are empty and numInvitationsAccepted keeps its default.
			if (!FB.IsLoggedIn || ParseUser.CurrentUser == null) {
				
				currentInvitationsState.invitationsAcceptedAndRewarded = new List<FriendInvitation> ();
				currentInvitationsState.invitationsAcceptedNotRewarded = new List<FriendInvitation> ();
			
			} else {
				List<string> friendsIds = new List<string> ();
				for (int i = 0; i < userProfile.friends.Count; i++) {
					friendsIds.Add (userProfile.friends [i].userID);
				}
				
				FriendInvitation invitation = null;
				List<FriendInvitation> invitationsAcceptedNotRewarded = new List<FriendInvitation> ();
				List<FriendInvitation> invitationsAcceptedAndRewarded = new List<FriendInvitation> ();
				int invitationsAccepted = 0;
				for (int i = 0; i < userProfile.friendsInvited.Count; i++) {
					invitation = userProfile.friendsInvited [i];
					if (friendsIds.Contains (invitation.friendId)) {
						invitationsAccepted++;
						if (invitation.giftGiven) {
							invitationsAcceptedAndRewarded.Add (invitation);
						} else {
							invitationsAcceptedNotRewarded.Add (invitation);
						}
					}
				}
				
				currentInvitationsState.numInvitationsAccepted = invitationsAccepted;
				currentInvitationsState.invitationsAcceptedNotRewarded = invitationsAcceptedNotRewarded;
				currentInvitationsState.invitationsAcceptedAndRewarded = invitationsAcceptedAndRewarded;
			}
			
		} catch (Exception) {
			currentInvitationsState.invitationsAcceptedAndRewarded = new List<FriendInvitation> ();
			currentInvitationsState.invitationsAcceptedNotRewarded = new List<FriendInvitation> ();
		}
		return currentInvitationsState;
	}

	public void SaveWordScore (int score, List<UnityEngine.Object> letters, List<Letter> extraLetters)
	{
		// The word text is built from letters only; extraLetters are recorded on BestWord but do
		// not add to the word or its length.
		if (letters != null) {
			string word = string.Empty;
			
			foreach (UnityEngine.Object letterObject in letters) {
				if (letterObject is Letter) {
					word += (letterObject as Letter).letter;
				} else {
					word += (letterObject as ExtraLetter).letter;
				}
			}
			
			BestWord bestWord = new BestWord ();
			// One index walks both lists: below letters.Count it reads letters[i], above it
			// extraLetters[i - letters.Count]. Example with 3 letters and 2 extras: i = 3 reads
			// extraLetters[0] and i = 4 reads extraLetters[1].
			for (int i = 0; i < letters.Count + extraLetters.Count; i++) {
				UnityEngine.Object objLetter = i >= letters.Count ? extraLetters [i - letters.Count] : letters [i];
				BestWordLetter bestWordLetter = new BestWordLetter ();
				if (objLetter is Letter) {
					Letter letter = objLetter as Letter;
					bestWordLetter.position = new Vector2 (letter.transform.position.x, letter.transform.position.y);
					
					//Type of letter (to know if the letter was special when finding a word)
					bestWordLetter.type = letter.type;
					//The letter in the character
					bestWordLetter.letter = letter.letter;
					bestWordLetter.score = letter.score;
				} else {
					ExtraLetter letter = objLetter as ExtraLetter;
					bestWordLetter.position = new Vector2 (letter.transform.position.x, letter.transform.position.y);
					//Type of letter (to know if the letter was special when finding a word)
					bestWordLetter.type = LetterType.DEFAULT;
					//The letter in the character
					bestWordLetter.letter = letter.letter;
					// Extra letters are stored as plain letters worth no points.
					bestWordLetter.score = 0;
				}
				
				if (i >= letters.Count) {
					bestWord.extraLetters.Add (bestWordLetter);
				} else {
					bestWord.letters.Add (bestWordLetter);
				}
			}
			
			bestWord.score = score;
			bestWord.word = word;

			// The local record is updated whether or not the player is logged in.
			SyncWordScoreWithPlayerPrefs (word, letters.Count, score, bestWord);
			
			if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
				bool userModified = false;
				ParseUser user = ParseUser.CurrentUser;
				// Length is compared with letters.Count, and ties replace the record, so an
				// equally long newer word takes its place; the same tie rule applies to the score
				// below.
				if (!user.ContainsKey ("longuestWord") || (user ["longuestWord"] as string).Length <= letters.Count) {
					user ["longuestWord"] = word;
					userModified = true;
				}
				if (!user.ContainsKey ("bestWordScore") || Convert.ToInt32(user ["bestWordScore"]) <= score) {
					user ["bestWordScore"] = score;
					// The serialized word is stored with its score so the two never come from
					// different words.
					user ["bestWord"] = bestWord.Serialize ();
					userModified = true;
				}
				
				// One save covers both updates and is skipped when neither record changed.
				if (userModified) {
					user.SaveAsync ();
				}
			}
		}
	}

	/// <summary>
	/// Applies the same tie-inclusive rules to the local store and mirrors winners into the
	/// profile; UserDataCallback also calls it with Parse values so a remote record at least as
	/// good as the local one is adopted.
	/// </summary>
	void SyncWordScoreWithPlayerPrefs (string word, int length, int score, BestWord bestWord)
	{
		if (!MultiUserPlayerPrefs.HasKey ("longuestWord") || MultiUserPlayerPrefs.GetString ("longuestWord").Length <= length) {
			MultiUserPlayerPrefs.SetString ("longuestWord", word);
			if(Singleton<FacebookManager>.Instance.userProfile != null)
			{
				Singleton<FacebookManager>.Instance.userProfile.longuestWord = word;
				if(GameManager.CurrentInstance != null)
				{
					// Setting recordWord marks that a new longest word was reached during the
					// current game.
					GameManager.CurrentInstance.recordWord = true;
				}
			}
		}
		if (!MultiUserPlayerPrefs.HasKey ("bestWordScore") || MultiUserPlayerPrefs.GetInt ("bestWordScore") <= score) {
			MultiUserPlayerPrefs.SetInt("bestWordScore", score);
			MultiUserPlayerPrefs.SetString ("bestWord", bestWord.Serialize ());

			if(Singleton<FacebookManager>.Instance.userProfile != null)
			{
				Singleton<FacebookManager>.Instance.userProfile.bestWord = bestWord;
			}
		}
	}


	//LEVEL SCORES PARSE

	public IEnumerator SaveUserScore (LevelData level)
	{
		// Must be run with StartCoroutine. Each stored Score row for this user and level is raised
		// to level.maxScore if lower, and a new row is created only when no row with a score was
		// found.
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			bool scoreSaved = false;

			Task<IEnumerable<ParseObject>> query = ParseObject.GetQuery ("Score")
				.WhereEqualTo ("user", ParseUser.CurrentUser)
				.WhereEqualTo ("level", level.number)
				.Limit (1000)
				.FindAsync ();
			
			while (!query.IsCompleted) {
				yield return null;
			}
			
			if (query.IsCanceled) {
				UnityEngine.Debug.Log ("Score Get Task Cancelled");
			} else if (query.IsFaulted) {
				AggregateException exception = query.Exception;
				UnityEngine.Debug.Log (exception);
			} else {
				foreach (ParseObject scoreObject in query.Result) {
					if (scoreObject.ContainsKey ("score")) {
						// Rows are only raised, never lowered. Example: stored 120 and maxScore
						// 150 updates the row; stored 200 is left alone and still counts as saved.
						if (Convert.ToInt32 (scoreObject ["score"]) < level.maxScore) {
							scoreObject ["score"] = level.maxScore;
							scoreObject.SaveAsync ();
						}
						scoreSaved = true;
					}
					
				}
			}
			
			// scoreSaved also stays false after a failed or cancelled lookup, so that path inserts
			// a new row too.
			if (!scoreSaved) {
				ParseObject newScore = new ParseObject("Score");
				newScore.Add("level", level.number);
				newScore.Add("score", level.maxScore);
				newScore.Add("user", ParseUser.CurrentUser);
				Task saveQuery = newScore.SaveAsync ();
				
				while (!saveQuery.IsCompleted) {
					yield return null;
				}
				
				if (saveQuery.IsCanceled) {
					UnityEngine.Debug.Log ("Score Save Task Cancelled");
				} else if (saveQuery.IsFaulted) {
					AggregateException exception = saveQuery.Exception;
					UnityEngine.Debug.Log (exception);
				}
			}

		}
	}

	//PARSE CHEST MANAGEMENT
	public int CurrentEventType()
	{
		// Type 1 is returned when there is no event or the event has no EventType column.
		int eventType = 1; //NORMAL CHEST
		if(currentEventObject != null && currentEventObject.ContainsKey("EventType"))
		{
			eventType = Convert.ToInt32(currentEventObject["EventType"]);
		}
		return eventType;
	}

	public void FindEventHandle (Action<bool, object, ParseObject> callback)
	{
		// Started by name so CancelFindEvent can stop it with StopCoroutine by the same name.
		StartCoroutine ("FindEvent", callback);
	}

	public void CancelFindEvent ()
	{
		StopCoroutine ("FindEvent");
	}

	public void SaveEventHandle ()
	{
		StartCoroutine (SaveEvent ());
	}

	IEnumerator FindEvent (Action<bool, object, ParseObject> callback)
	{
		// The callback receives (active, time, event): the end date for an active event, the
		// activation date for an upcoming one, or default(DateTime) with null when none fits.
		DateTime RTime = default(DateTime);
		bool isAvtiveEvent = false;
		bool callbackCalled = false;
		
		Task<IEnumerable<ParseObject>> query = null;
		
		// C# forbids yield return inside a try block that has a catch clause, so only building the
		// query is guarded and the wait happens outside.
		try{
			query = ParseObject.GetQuery ("EventConfigCarnival")
				.WhereExists ("EventName")
				.FindAsync ();
		}catch(Exception e){
			Debug.Log (e.ToString ());
			
			if(callback != null){
				callback(false, RTime, null);
				callbackCalled = true;
			}
		}
		
		if (query != null) {
			while (!query.IsCompleted) {
				yield return null;
			}
			
			if (query.IsCanceled) {
				UnityEngine.Debug.Log ("Event Get Task Cancelled");
				callback (false, RTime, null);
				callbackCalled = true;
			} else if (query.IsFaulted) {
				AggregateException exception = query.Exception;
				UnityEngine.Debug.Log (exception);
				callback (false, RTime, null);
				callbackCalled = true;
			} else {
				bool upcomingFound = false;
				foreach (ParseObject eventObject in query.Result) {
					if (eventObject.ContainsKey ("EventName")) {
			
						// The "Duration" column is read as the end date, not as a length of time.
						DateTime activationDate = Convert.ToDateTime (eventObject ["ActivationDate"]);
						DateTime endDate = Convert.ToDateTime (eventObject ["Duration"]);

						UnityEngine.Debug.LogWarning ("Event found " + activationDate + "," + endDate 
						                              + ", Now: " + UnbiasedTime.Instance.Now ());
						
						// Both checks are strict, so at exactly the activation or end instant an
						// event is neither active nor upcoming.
						if (UnbiasedTime.Instance.Now () > activationDate && UnbiasedTime.Instance.Now () < endDate) {
							isAvtiveEvent = true;
							currentEvent = eventObject.ObjectId;
							currentEventObject = eventObject;
							// Waits for CheckEvent so LevelsManager.eventComplete is settled
							// before the callback runs.
							yield return StartCoroutine (CheckEvent ());
							RTime = endDate;

							callback (isAvtiveEvent, RTime, eventObject);
							callbackCalled = true;
							break;
						} else if(UnbiasedTime.Instance.Now() < activationDate)
						{
							// Each strictly earlier upcoming event calls the callback again and
							// becomes the current event. Example: activations in 5, 2 and 3 days
							// call back for 5 days, then 2 days, and skip 3 days; an active event
							// found later calls back once more and ends the loop.
							if(!upcomingFound || RTime > activationDate)
							{
								upcomingFound = true;
								RTime = activationDate; //REMAINING ACTIVATION TIME

								currentEvent = eventObject.ObjectId;
								currentEventObject = eventObject;

								callback (isAvtiveEvent, RTime, eventObject);
								callbackCalled = true;
							}
						}
					}
				}
			}
		}
		
		// Waits one frame, then reports "no event" only when no earlier path called back, for
		// example when every event has already ended.
		yield return null;
		
		if(!callbackCalled) {
			callback (false, RTime, null);
		}
	}

	IEnumerator CheckEvent ()
	{
		// A local key named after the event's ObjectId means completion is already known, so no
		// query is made.
		if (!string.IsNullOrEmpty (currentEvent) && MultiUserPlayerPrefs.HasKey (currentEvent)) {
			Singleton<LevelsManager>.Instance.eventComplete = true;
			yield break;
		}

		if (FB.IsLoggedIn && ParseUser.CurrentUser != null && !string.IsNullOrEmpty (currentEvent)) {
			Task<IEnumerable<ParseObject>> query = ParseObject.GetQuery ("EventCompletionCarnival")
				.WhereEqualTo ("UserPt", ParseUser.CurrentUser)
				.WhereEqualTo ("EventPt", currentEventObject)
				.FindAsync ();
			
			while (!query.IsCompleted) {
				yield return null;
			}
			
			if (query.IsCanceled) {
				UnityEngine.Debug.Log ("Event Get Task Cancelled");
			} else if (query.IsFaulted) {
				AggregateException exception = query.Exception;
				UnityEngine.Debug.Log (exception);
			} else {
				// Any completion row for this user and event is enough; it is cached locally so
				// the next check skips the query. This method only ever sets eventComplete to
				// true.
				foreach (ParseObject eventObject in query.Result) {
					Singleton<LevelsManager>.Instance.eventComplete = true;
					MultiUserPlayerPrefs.SetInt (Singleton<FacebookManager>.Instance.getCurrentEvent, 1);
					break;
				}
			}
		}
	}

	IEnumerator SaveEvent ()
	{
		// Records completion once per user and event: an existing row stops the insert.
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null && !string.IsNullOrEmpty (currentEvent) && currentEventObject != null) {
			bool eventSaved = false;
			
			Task<IEnumerable<ParseObject>> query = ParseObject.GetQuery ("EventCompletionCarnival")
				.WhereEqualTo ("EventPt", currentEventObject) 
				.WhereEqualTo ("UserPt", ParseUser.CurrentUser) 
				.FindAsync ();
			
			while (!query.IsCompleted) {
				yield return null;
			}
			
			if (query.IsCanceled) {
				UnityEngine.Debug.Log ("EventComplete Get Task Cancelled");
			} else if (query.IsFaulted) {
				AggregateException exception = query.Exception;
				UnityEngine.Debug.Log (exception);
			} else {
				foreach (ParseObject eventObject in query.Result) {
					eventSaved = true;
					break;
				}
			}
			// A failed or cancelled lookup also leaves eventSaved false, so the row is inserted.
			if(!eventSaved) {
				ParseObject newEventComplete = new ParseObject("EventCompletionCarnival");
				newEventComplete.Add ("Complete", true);
				newEventComplete.Add ("EventPt", currentEventObject);
				newEventComplete.Add ("UserPt", ParseUser.CurrentUser);
				Task saveQuery = newEventComplete.SaveAsync ();
				
				while (!saveQuery.IsCompleted) {
					yield return null;
				}
				
				if (saveQuery.IsCanceled) {
					UnityEngine.Debug.Log ("EventComplete Save Task Cancelled");
				} else if (saveQuery.IsFaulted) {
					AggregateException exception = saveQuery.Exception;
					UnityEngine.Debug.Log (exception);
				}
			}
		}


	}

	public bool ChestGiven (int number)
	{
		// Only the presence of the key is tested, not its value; either the local flag or the
		// Parse flag is enough. Example: number 3 checks the key "Chest3Given".
		bool parseChestGiven = false;
		if (FB.IsLoggedIn) {
			parseChestGiven = ParseUser.CurrentUser != null ? ParseUser.CurrentUser.ContainsKey ("Chest" + number + "Given") : false;
		}
		
		return MultiUserPlayerPrefs.HasKey ("Chest" + number + "Given") || parseChestGiven;
	}

	public void SetChestGiven (int number)
	{
		// The local flag is always written, so the chest stays marked on this device without a
		// session.
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			ParseUser.CurrentUser ["Chest" + number + "Given"] = 1;
			ParseUser.CurrentUser.SaveAsync ();
		}
		MultiUserPlayerPrefs.SetInt ("Chest" + number + "Given", 1);
	}

	public bool FirstFacebookInviteChestGiven ()
	{
		// Same presence test as ChestGiven, for the first-invite chest flag.
		bool parseChestGiven = false;
		if (FB.IsLoggedIn) {
			parseChestGiven = ParseUser.CurrentUser != null ? ParseUser.CurrentUser.ContainsKey ("FirstFacebookInviteChestGiven") : false;
		}
		
		return MultiUserPlayerPrefs.HasKey ("FirstFacebookInviteChestGiven") || parseChestGiven;
	}

	public void SetFirstFacebookInviteChestGiven ()
	{
		// Local flag first, then the Parse flag when a session exists; neither depends on the
		// other.
		MultiUserPlayerPrefs.SetInt ("FirstFacebookInviteChestGiven", 1);
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			ParseUser.CurrentUser ["FirstFacebookInviteChestGiven"] = 1;
			ParseUser.CurrentUser.SaveAsync ();
		}
	}
	
	public bool FacebookLoginRewardGiven ()
	{
		// Same presence test, for the login reward; SyncUserProgress also copies the Parse flag
		// into local storage.
		bool parseChestGiven = false;
		if (FB.IsLoggedIn) {
			parseChestGiven = ParseUser.CurrentUser != null ? ParseUser.CurrentUser.ContainsKey ("FacebookLoginRewardGiven") : false;
		}
		
		return MultiUserPlayerPrefs.HasKey ("FacebookLoginRewardGiven") || parseChestGiven;
	}
	
	public void SetFacebookLoginRewardGiven ()
	{
		// Marks the login reward locally and, with a session, on the Parse user.
		MultiUserPlayerPrefs.SetInt ("FacebookLoginRewardGiven", 1);
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			ParseUser.CurrentUser ["FacebookLoginRewardGiven"] = 1;
			ParseUser.CurrentUser.SaveAsync ();
		}
	}
	
	public bool FacebookLikeRewardGiven ()
	{
		// Same presence test, for the like reward.
		bool parseChestGiven = false;
		if (FB.IsLoggedIn) {
			parseChestGiven = ParseUser.CurrentUser != null ? ParseUser.CurrentUser.ContainsKey ("FacebookLikeRewardGiven") : false;
		}
		
		return MultiUserPlayerPrefs.HasKey ("FacebookLikeRewardGiven") || parseChestGiven;
	}
	
	public void SetFacebookLikeRewardGiven ()
	{
		// Marks the like reward locally and, with a session, on the Parse user.
		MultiUserPlayerPrefs.SetInt ("FacebookLikeRewardGiven", 1);
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			ParseUser.CurrentUser ["FacebookLikeRewardGiven"] = 1;
			ParseUser.CurrentUser.SaveAsync ();
		}
	}


	//ANALYTICS USER SEGMENT
	public string GetUserSegment ()
	{
		// Null means no session or no stored segment.
		string userSegment = null;
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			if (ParseUser.CurrentUser.ContainsKey ("UserSegment")) {
				userSegment = ParseUser.CurrentUser ["UserSegment"] as string;
			}
		}
		return userSegment;
	}

	public void SaveUserSegment (string segment)
	{
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			// Saves only when the value is new or has changed, so calling this with an unchanged
			// segment makes no request.
			if(!ParseUser.CurrentUser.ContainsKey("UserSegment") || ParseUser.CurrentUser ["UserSegment"] as string != segment){
				ParseUser.CurrentUser ["UserSegment"] = segment;
				ParseUser.CurrentUser.SaveAsync ();
			}
		}
	}
	
	//SHORTCUTS 
	public FacebookProfile GetFriendProfile (string userId)
	{
		// Linear search of the loaded friends by userID; null when none matches.
		FacebookProfile friendProfile = null;
		foreach (FacebookProfile profile in userProfile.friends) {
			if (profile.userID == userId) {
				friendProfile = profile;
				break;
			}
		}
		return friendProfile;
	}
	
	//Facebook with Parse
	
	IEnumerator ParseLogIn (Action callback)
	{
		// Uses the current Facebook token's user id, token string and expiry; it is only started
		// from OnLoggedIn, after a Facebook login.
		Task<ParseUser> loginTask = ParseFacebookUtils.LogInAsync (AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, AccessToken.CurrentAccessToken.ExpirationTime);
		
		while (!loginTask.IsCompleted) {
			yield return null;
		}
		
		if (loginTask.IsFaulted || loginTask.IsCanceled) {
			// A cancelled task has no exception, so no inner errors to list.
			Debug.LogError ("Registration failed! " + (loginTask.IsFaulted ? loginTask.Exception.Message : "cancelled"));
			foreach (var e in loginTask.IsFaulted ? loginTask.Exception.InnerExceptions : new List<Exception> ().AsReadOnly ()) {
				ParseException parseException = (ParseException)e;
				UnityEngine.Debug.Log ("Error message " + parseException.Message);
				UnityEngine.Debug.Log ("Error code: " + parseException.Code);
			}
			
			// The flag is set even on failure so a waiting Logout is not held forever; progress is
			// not synced.
			_parseReady = true;
			Messenger.Broadcast ("ParseLogInFailed");
		} else if (ParseUser.CurrentUser != null && AccessToken.CurrentAccessToken != null) {
			ParseUser user = ParseUser.CurrentUser;
			// fbId is the column FindUserScores matches friends against.
			user ["fbId"] = AccessToken.CurrentAccessToken.UserId;
			user.SaveAsync ();

			MultiUserPlayerPrefs.UpdateData ();
			// Yielding the nested IEnumerator makes Unity run SyncUserProgress to the end before
			// the callback.
			yield return SyncUserProgress ();
		}
		// Runs on failure as well, so the Graph requests are still sent when the Parse login
		// failed.
		callback ();
	}
	
	//Facebook events
	void OnInitComplete ()
	{
		FB.ActivateApp ();
		if (FB.IsLoggedIn) {
			OnLoggedIn ();
		}
	}
	
	void OnLoggedIn ()
	{
		// This login's queries are yet to finish: a logout waits for them, not for an earlier session's.
		_facebookReady = _parseReady = false;
		Messenger.Broadcast ("UserLoggedOnFacebook");
		// The Graph requests go out only after the Parse login, so UserDataCallback can write to
		// the Parse user.
		StartCoroutine (ParseLogIn (delegate() {
			FB.API ("/me?fields=id,first_name,friends.fields(id,first_name),invitable_friends.fields(id,first_name,picture)", HttpMethod.GET, UserDataCallback);
			FB.API ("/me/apprequests?fields=object,action_type,from,id", HttpMethod.GET, UserRequestsCallback);
		}));
	}
	
	#region Callbacks
	
	void LoginCallback (ILoginResult result)
	{
		// Success is judged by FB.IsLoggedIn rather than the result, so a cancelled dialog also
		// ends in the failure branch.
		if (FB.IsLoggedIn) {
			OnLoggedIn ();
		} else {
			UnityEngine.Debug.Log ("Login callback failed: " + result.Error);
			Messenger.Broadcast ("FacebookLogInFailed");
		}
	}
	
	void UserDataCallback (IGraphResult result)
	{
		if (!ReferenceEquals (null, result.Error)) {
			UnityEngine.Debug.Log ("FBError " + result.Error);
			// No friend scores are queried, so nothing is left for a logout to wait for.
			_facebookReady = true;
			return;
		}
		
		Dictionary<string, object> userData = result.ResultDictionary as Dictionary<string, object>;
		
		object tempDataHolder = null;
		
		// TryGetValue leaves null when the key is missing, so a missing id or name becomes null.
		userData.TryGetValue ("id", out tempDataHolder);
		userProfile.userID = (string)tempDataHolder;
		
		userData.TryGetValue ("first_name", out tempDataHolder);
		userProfile.userName = (string)tempDataHolder;
		
		//Friends IDs
		userProfile.friends = new List<FacebookProfile> ();
		userData.TryGetValue ("friends", out tempDataHolder);
		Dictionary<string, object> friendsDictionary = (Dictionary<string, object>)tempDataHolder;
		
		if(friendsDictionary != null && friendsDictionary.ContainsKey("data")) {
			foreach (Dictionary<string, object> friendData in friendsDictionary["data"] as List<object>) {
				FacebookProfile friend = new FacebookProfile ();
				friendData.TryGetValue ("id", out tempDataHolder);
				friend.userID = (string)tempDataHolder;
						
				friendData.TryGetValue ("first_name", out tempDataHolder);
				friend.userName = (string)tempDataHolder;
						
				this.userProfile.friends.Add (friend);
			}
					
			// Friend scores are queried only when a friends list came back, and that query sets
			// _facebookReady; with no list it is set here.
			Invoke ("InvokedFindUserScores", .1f);
		} else {
			_facebookReady = true;
		}

		userProfile.invitableFriends = new List<FacebookProfile> ();
		// Picture URLs are read from the nested picture.data.url entry and left unset when any
		// level is missing.
		if (userData.ContainsKey ("invitable_friends")) {
			Dictionary<string, object> invitableFriendsData = userData ["invitable_friends"] as Dictionary<string, object>;
			foreach (Dictionary<string, object> friendData in invitableFriendsData["data"] as List<object>) {
				FacebookProfile friend = new FacebookProfile ();

				friendData.TryGetValue ("id", out tempDataHolder);
				friend.userID = (string)tempDataHolder;

				friendData.TryGetValue ("first_name", out tempDataHolder);
				friend.userName = (string)tempDataHolder;
			
				if (friendData.ContainsKey ("picture")) {
					Dictionary<string, object> pictureDictionary = friendData ["picture"] as Dictionary<string, object>;
					if (pictureDictionary.ContainsKey ("data")) {
						Dictionary<string, object> dataDictionary = pictureDictionary ["data"] as Dictionary<string, object>;
						if (dataDictionary.ContainsKey ("url")) {
							friend.pictureURL = dataDictionary ["url"] as string;
						}
					}
				}

				this.userProfile.invitableFriends.Add (friend);
			}
		}

		// Invitations loaded here replace the in-memory list; UpdateFriendsInvitations later
		// merges into this list.
		if (!ReferenceEquals (null, ParseUser.CurrentUser)) {
			ParseUser user = ParseUser.CurrentUser;
			user ["first_name"] = this.userProfile.userName;
			user ["uniqueIdentifier"] = SystemInfo.deviceUniqueIdentifier;
			
			if (user.ContainsKey (parseKeyFriendsInvited)) {
				this.userProfile.friendsInvited = DeserializeFriendInvitations (ParseUser.CurrentUser [parseKeyFriendsInvited] as string);
			} else {
				// A missing invitation column is created as an empty string, which deserializes to
				// an empty list.
				user [parseKeyFriendsInvited] = string.Empty;
				this.userProfile.friendsInvited = new List<FriendInvitation> ();
			}
			
			// The segment from GameConfigManager is stored only when the user has none yet.
			if(!user.ContainsKey("UserSegment")) {
				SaveUserSegment(Singleton<GameConfigManager>.Instance.GetUserSegment());
			}
			
			user.SaveAsync ();
			// The remote word record is loaded together with bestWord and bestWordScore, then
			// passed through SyncWordScoreWithPlayerPrefs so the local record adopts it when it is
			// at least as good.
			if (ParseUser.CurrentUser.ContainsKey ("longuestWord")) {
				this.userProfile.longuestWord = ParseUser.CurrentUser ["longuestWord"] as string;
				this.userProfile.bestWord = BestWord.Deserialize (ParseUser.CurrentUser ["bestWord"] as string);
				this.userProfile.bestWord.score = Convert.ToInt32 (ParseUser.CurrentUser ["bestWordScore"]);

				SyncWordScoreWithPlayerPrefs(this.userProfile.longuestWord, this.userProfile.longuestWord.Length, this.userProfile.bestWord.score, this.userProfile.bestWord);
			}
		}
	}
	
	void UserRequestsCallback (IGraphResult result)
	{
		if (!ReferenceEquals (null, result.Error)) {
			UnityEngine.Debug.Log ("FBError " + result.Error);
		} else
		{
			Dictionary<string, object> userRequestsDictionary = result.ResultDictionary as Dictionary<string, object>;
			userRequests = new List<FacebookRequest> ();
			// Only entries with both an object and an action_type become requests.
			List<object> requestsResults = userRequestsDictionary ["data"] as List<object>;
			foreach (object requestResult in requestsResults) {
				Dictionary<string, object> requestResultDictionary = requestResult as Dictionary<string, object>;
				if (requestResultDictionary.ContainsKey ("object") && requestResultDictionary.ContainsKey ("action_type")) {
					FacebookRequest request = new FacebookRequest ();
					request.userName = (requestResultDictionary ["from"] as Dictionary<string, object>) ["name"] as string;
					request.userID = (requestResultDictionary ["from"] as Dictionary<string, object>) ["id"] as string;
					request.objectID = (requestResultDictionary ["object"] as Dictionary<string, object>) ["id"] as string;
					request.actionType = requestResultDictionary ["action_type"] as string;
					request.requestID = requestResultDictionary ["id"] as string;
					
					userRequests.Add (request);
				}
			}
		}
		// Broadcast on error too, in which case userRequests keeps its previous value.
		Messenger.Broadcast ("UserRequestsUpdated");
		
	}

	#endregion

	#region Parse Helper Methods

	void InvokedFindUserScores ()
	{
		// Started by name because Invoke needs a plain method to call.
		StartCoroutine ("FindUserScores");
	}

	IEnumerator FindUserScores ()
	{
		List<string> friendsIds = new List<string> ();
		foreach (FacebookProfile profile in userProfile.friends) {
			friendsIds.Add (profile.userID);
		}
			
		// First finds the Parse users whose fbId matches a friend, then loads their Score rows;
		// Include("user") makes first_name and fbId readable without another fetch, and the 1000
		// limit caps the rows returned.
		Task<IEnumerable<ParseUser>> query = ParseUser.Query
			.WhereContainedIn<string> ("fbId", friendsIds)
			.FindAsync ();
				
		while (!query.IsCompleted) {
			yield return null;
		}
			
		if (query.IsCanceled) {
			UnityEngine.Debug.Log ("User query Task Cancelled");
		} else if (query.IsFaulted) {
			AggregateException exception = query.Exception;
			UnityEngine.Debug.Log (exception);
		} else {
			IEnumerable<ParseUser> results = query.Result;

			UpdateFriendsProfilesWithWordScores(results);
			
			ParseQuery<ParseObject> scoresQuery = ParseObject.GetQuery ("Score")
				.WhereContainedIn<ParseUser> ("user", results)
				.Include ("user")
				.Limit (1000);

			Task<IEnumerable<ParseObject>> friendScoresTask = scoresQuery.FindAsync ();
				
			while (!friendScoresTask.IsCompleted) {
				yield return null;
			}
			
			if (friendScoresTask.IsCanceled || friendScoresTask.IsFaulted) {
				// A cancelled task has no exception, so no inner errors to list.
				Debug.LogError ("Friend scores query failed! " + (friendScoresTask.IsFaulted ? friendScoresTask.Exception.Message : "cancelled"));
				foreach (var e in friendScoresTask.IsFaulted ? friendScoresTask.Exception.InnerExceptions : new List<Exception> ().AsReadOnly ()) {
					ParseException parseException = (ParseException)e;
					UnityEngine.Debug.Log ("Error message " + parseException.Message);
					UnityEngine.Debug.Log ("Error code: " + parseException.Code);
				}
			} else {
				LevelScore levelScore;
				// A later row for the same friend and level replaces the earlier one, so each
				// friend has one entry per level; rows missing a field are skipped by the empty
				// catch.
				foreach (ParseObject score in friendScoresTask.Result) {
					
					try {
						int level = score.Get<int>("level");
						if (!levelScores.ContainsKey (level)) {
							levelScores.Add (level, new List<LevelScore> ());
						}
						
						levelScore = new LevelScore ();
						levelScore.score = score.Get<int>("score");
							
						ParseObject user = score.Get<ParseUser>("user");

						levelScore.name = user.Get<string>("first_name");
						levelScore.fbId = user.Get<string> ("fbId");
						LevelScore existingLevelScore = levelScores [level].Find (kept => kept.fbId == levelScore.fbId);
						if (existingLevelScore != null) {
							levelScores [level].Remove (existingLevelScore);
						}
						
						levelScores [level].Add (levelScore);
					} catch {
						
					}
				}
					
				// Sorts each level from highest to lowest. Example: 300, 500, 100 become 500, 300,
				// 100.
				foreach (int key in levelScores.Keys) {
					levelScores[key].Sort((x, y) => y.score.CompareTo(x.score));
				}
				
				UpdateFriendsProfilesWithScores(friendScoresTask.Result);
				
				Messenger.Broadcast ("FriendsScoresAvailable");
			}
		}

		// Set after success, failure and cancel alike, so Logout can go ahead in every case.
		_facebookReady = true;
	}

	void UpdateFriendsProfilesWithWordScores (IEnumerable<ParseUser> friends)
	{
		// Friends not in the loaded friends list are ignored.
		foreach (ParseUser parseUser in friends) {
			FacebookProfile friend = GetFacebookProfileByID(parseUser["fbId"] as string);
			if(friend != null) {
				if(parseUser.ContainsKey("longuestWord")){
					friend.longuestWord = parseUser["longuestWord"] as string;
				}
				if(parseUser.ContainsKey("bestWord")) {
					friend.bestWord = BestWord.Deserialize(parseUser["bestWord"] as string);
					friend.bestWord.score = Convert.ToInt32(parseUser["bestWordScore"]);
				}
			}
		}
	}

	FacebookProfile GetFacebookProfileByID (string fbId)
	{
		FacebookProfile profileFound = null;
		foreach (FacebookProfile profile in userProfile.friends) {
			if (profile.userID == fbId) {
				profileFound = profile;
				break;
			}
		}

		return profileFound;
	}

	void UpdateFriendsProfilesWithScores (IEnumerable<ParseObject> friendsScores)
	{
		int numFriendScores = 0;
		// Keeps each friend's row with the highest level. Example: rows for A at levels 2, 7 and 5
		// give highestLevel 7.
		Dictionary<string, ParseObject> highestScores = new Dictionary<string, ParseObject> ();
		foreach (ParseObject scoreObject in friendsScores) {
			string fbId = (scoreObject ["user"] as ParseObject) ["fbId"] as string;
			if (highestScores.ContainsKey (fbId)) {
				ParseObject existingScore = highestScores [fbId];
				if (Convert.ToInt32 (existingScore ["level"]) < Convert.ToInt32 (scoreObject ["level"])) {
					highestScores [fbId] = scoreObject;
				}
			} else {
				highestScores.Add (fbId, scoreObject);
			}
			// Counts every row, not one per friend.
			numFriendScores++;
		}
		
		for (int i = 0; i < userProfile.friends.Count; i++) {
			FacebookProfile profile = userProfile.friends [i];
			if (highestScores.ContainsKey (profile.userID))
				profile.highestLevel = Convert.ToInt32 (highestScores [profile.userID] ["level"]);
		}
		
		if (FB.IsLoggedIn && ParseUser.CurrentUser != null) {
			// Set on the user but not saved here; it is sent with the next save of the user.
			ParseUser.CurrentUser ["numFriendScores"] = numFriendScores;
		}
	}

	IEnumerator SyncUserProgress ()
	{
		int parseMaxLevel = 0;
		int localMaxLevel = 0;

		// Copies the reward flag locally so FacebookLoginRewardGiven also holds without a session.
		if(ParseUser.CurrentUser.ContainsKey("FacebookLoginRewardGiven"))
		{
			MultiUserPlayerPrefs.SetInt("FacebookLoginRewardGiven", 1);
		}
		
		ParseQuery<ParseObject> scoresQuery = ParseObject.GetQuery ("Score")
				.WhereEqualTo ("user", ParseUser.CurrentUser)
				.Limit (1000) 
				.OrderBy ("level");
		Task<IEnumerable<ParseObject>> query = scoresQuery.FindAsync ();
				
		while (!query.IsCompleted) {
			yield return null;
		}
				
		if (query.IsCanceled) {
			UnityEngine.Debug.Log ("Scores query Task Cancelled");
		} else if (query.IsFaulted) {
			AggregateException exception = query.Exception;
			UnityEngine.Debug.Log (exception);
		} else if (ParseUser.CurrentUser != null) {
			List<ParseObject> scoresToSave = new List<ParseObject> ();
			Dictionary<int, ParseObject> scoresDictionary = new Dictionary<int, ParseObject> ();
			List<LevelData> levelsList = Singleton<LevelsManager>.Instance.levels;
			// The save is now this user's (UpdateData): merge from it, not from the levels read for the player before;
			// localMaxLevel is the highest level with a score on this device before the merge.
			foreach (LevelData level in levelsList) {
				level.UpdateWithLocalData ();
				if (level.maxScore > 0) {
					localMaxLevel = Mathf.Max (level.number, localMaxLevel);
				}
			}
			IEnumerable<ParseObject> results = query.Result;
			foreach (ParseObject scoreObject in results) {
				int levelNumber = Convert.ToInt32 (scoreObject ["level"]);
				
				int levelScore = Convert.ToInt32 (scoreObject ["score"]);
				
				parseMaxLevel = Mathf.Max (levelNumber, parseMaxLevel);

				// When two rows share a level, the later row in the result, ordered by level,
				// stays in the dictionary.
				if (scoresDictionary.ContainsKey (levelNumber)) {
					scoresDictionary [levelNumber] = scoreObject;
				} else {
					scoresDictionary.Add (levelNumber, scoreObject);
				}

				// Only level numbers from 1 to levelsList.Count map to a LevelData, at index
				// levelNumber - 1; others are ignored.
				if (levelsList.Count >= levelNumber && levelNumber > 0) {
					LevelData levelData = levelsList [levelNumber - 1];
					// The higher score wins on either side. Example: local 80 and remote 100 set
					// the local score to 100, recompute stars and save locally; local 120 and
					// remote 100 queue the remote row with 120.
					if (levelData.maxScore < levelScore) {
						levelData.maxScore = levelScore;
						levelData.stars = Singleton<ScoreManager>.Instance.NumStars (levelData, levelScore);
						levelData.SaveLocally ();
					} else if (levelData.maxScore > levelScore) {
						scoreObject ["score"] = levelData.maxScore;
						scoresToSave.Add (scoreObject);
					}
				}
			}


			foreach (LevelData level in levelsList) {
				// Levels with a local score but no backend row are uploaded.
				if (level.maxScore > 0) {
					if (scoresDictionary.ContainsKey (level.number)) {
						continue;
					}

					ParseObject newScore = new ParseObject("Score");
					newScore.Add("level", level.number);
					newScore.Add("score", level.maxScore);
					newScore.Add("user", ParseUser.CurrentUser);
					scoresToSave.Add (newScore);
				}
			}
						
			// Updated and new rows go out in one batch save that is not awaited.
			if (scoresToSave.Count > 0) {
				ParseObject.SaveAllAsync (scoresToSave);
			}
		}
		
		// Power-ups are unlocked up to the remote level when remote progress is at least the local
		// one.
		if(parseMaxLevel >= localMaxLevel) {
			Singleton<PowerUpsManager>.Instance.UnlockPowerUpsIfNecessary(parseMaxLevel);
		}

		//Synchro gold amount
		if (parseMaxLevel > localMaxLevel) {
			if (ParseUser.CurrentUser != null && ParseUser.CurrentUser.ContainsKey ("gold")) {
				Singleton<GoldManager>.Instance.SetGoldAmount (ParseUser.CurrentUser.Get<int> ("gold"));
			}
		} else if (parseMaxLevel == localMaxLevel) {
			if (ParseUser.CurrentUser != null && ParseUser.CurrentUser.ContainsKey ("gold")
				&& ParseUser.CurrentUser.Get<int> ("gold") > Singleton<GoldManager>.Instance.GoldAmount ()) {
				Singleton<GoldManager>.Instance.SetGoldAmount (ParseUser.CurrentUser.Get<int> ("gold"));
			} else {
				UpdateGoldAmount (Singleton<GoldManager>.Instance.GoldAmount ());
			}
		} else {
			UpdateGoldAmount (Singleton<GoldManager>.Instance.GoldAmount ());
		}

		// The flag and the success broadcast come after any outcome of the score query, including
		// failure.
		_parseReady = true;
		
		Messenger.Broadcast ("ParseLogInSuccess");
	}
	
	List<FriendInvitation> DeserializeFriendInvitations (string serializedList)
	{
		List<FriendInvitation> friendsInvitations = new List<FriendInvitation> ();
		FriendInvitation invitation = null;
				
		if (!String.IsNullOrEmpty (serializedList)) {
			// Entries are separated by ';', and each piece is handed to
			// FriendInvitation.Deserialize; a null or empty string gives an empty list.
			string[] serializedInvitations = serializedList.Split (";".ToCharArray ());
			for (int i = 0; i < serializedInvitations.Length; i++) {
				invitation = FriendInvitation.Deserialize (serializedInvitations [i]);
				friendsInvitations.Add (invitation);
			}
		}
				
		return friendsInvitations;
	}
	
	string SerializeFriendsInvitations ()
	{
		string serializedList = string.Empty;
		FriendInvitation invitation = null;
				
		for (int i = 0; i < userProfile.friendsInvited.Count; i++) {
			invitation = userProfile.friendsInvited [i];
			// Builds the format read by DeserializeFriendInvitations. Example: entries a and b
			// give "a;b;", trimmed below to "a;b"; an empty list gives an empty string.
			serializedList += invitation.Serialize () + ";";
		}
				
		if (serializedList.Length > 0) {
			serializedList = serializedList.Remove (serializedList.Length - 1);
		}
				
		return serializedList;
	}
	
	#endregion
}
