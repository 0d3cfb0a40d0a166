using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Facebook.Unity;

/// <summary>
/// Entry point of the Friends Island scene. Manages the logic to open the treasures placed in the scene and reward the
/// user with some chips, the ability to cross letters and other powerups.
/// </summary>
public class FacebookGiftsManager : MonoBehaviour 
{
    //SCENE ELEMENTS
	public List<TreasureInIsland> treasuresInIsland;
	public Transform treasureToOpenTarget;
    public Transform friendPictureTarget;
    public FacebookGiftsScrollManager bottomScrollManager;
	public FacebookPopUpGift facebookPopUpGift;
	public GameObject chestPhotoPrefab;
	public float chestPhotoScaleFactor;
    public FacebookRequestsPopover facebookRequestsPopover;
    public Popover facebookLoadingPopover;
	
	private List<FriendInvitation> _cachedInvitationsNotRewarded;
    private int _cachedNumInvitationsAccepted;
	private FriendInvitation _currentFriendInvitation = null;
	private Treasure _currentTreasure = null;
	private int _currentIndexTreasure = -1;
	
	private bool _canPushAnyUIButton;				//the whole screen is blocked until the app has checked if the player has to be rewarded with something

	public readonly float _timeScrollImageOpenPopUp = 0.4f;
	public readonly float _timeToCheckGifts = 0.5f;

    private List<Treasure> giftsDataList = new List<Treasure>();
    private EventSystem currentEventSystem;
	
    /// <summary>
    /// Initialize the scene and add the necessary messenger listeners.
    /// </summary>
	void Start()
	{
		facebookPopUpGift.OnCollectButtonPushed = OnCollectPushed;

		CurrentInvitationsState currentInvitationsState = FacebookManager.Instance.GetCurrentInvitationsState();
        _cachedInvitationsNotRewarded = currentInvitationsState.invitationsAcceptedNotRewarded;
        _cachedNumInvitationsAccepted = currentInvitationsState.numInvitationsAccepted;

		string serializedGifts = ConfigFilesManager.Instance.GetConfig("fbInviteGifts");
        // The config is a comma-separated list in acceptance order: entry i is the treasure for
        // the chest at index i. An empty or missing entry still takes a slot.
        DeserializeListOfGifts(serializedGifts);

        SetFriendImageToTreasuresAlreadyOpened( currentInvitationsState.invitationsAcceptedAndRewarded );

        // The first gift check waits for the loading screen to hide, so the chest animation is not
        // played behind it.
        Messenger.AddListener("LoadingHidden", Initialize);
        Messenger.AddListener("FriendsInvitesUpdated", OnFriendsInvitesUpdated);
        Messenger.AddListener<string>("TravelParticleArrived", OnTravelParticleArrived);
        Messenger.AddListener("FacebookLoginStarted", OnFacebookLoginStarted);
        Messenger.AddListener("ParseLogInSuccess", OnParseLogInSuccess);
        Messenger.AddListener("ParseLogInFailed", OnParseLogInFailed);
        Messenger.AddListener("FacebookLogInFailed", OnFacebookLogInFailed);

        Messenger.Broadcast("LevelLoaded");
	}

    /// <summary>
    /// Remove all messenger listeners previously added to make sure the objects are correctly destroyed after leaving 
    /// the scene.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener("LoadingHidden", Initialize);
        Messenger.RemoveListener<string>("TravelParticleArrived", OnTravelParticleArrived);
        Messenger.RemoveListener("FriendsInvitesUpdated", OnFriendsInvitesUpdated);
        Messenger.RemoveListener("FacebookLoginStarted", OnFacebookLoginStarted);
        Messenger.RemoveListener("ParseLogInSuccess", OnParseLogInSuccess);
        Messenger.RemoveListener("ParseLogInFailed", OnParseLogInFailed);
        Messenger.RemoveListener("FacebookLogInFailed", OnFacebookLogInFailed);
    }

    /// <summary>
    /// Callback called once a travel particle finished its travel. Triggers the check to rewarding gifts.
    /// </summary>
    private void OnTravelParticleArrived(string info)
	{
		if(info == "ChestPhoto")
		{
			// The chest photo lands on its chest before the next pending gift is checked, so
			// chests open one at a time.
			Invoke("CheckGifts", _timeToCheckGifts);
		}
	}

    /// <summary>
    /// Callback called once the game has begun to connect with Facebook. Shows an informative popover while the
    /// connection is being made.
    /// </summary>
    private void OnFacebookLoginStarted()
    {
        facebookLoadingPopover.Show();
    }

    /// <summary>
    /// Callback called once the game has successfully connected with Parse and Facebook. Does not log in correctly if
    /// the friends invities have not been updated yet. In this case tries to update them. Also hides the informative
    /// popover if needed.
    /// </summary>
    private void OnParseLogInSuccess()
    {
        // A true result means an update is in flight, and the popover stays up until
        // FriendsInvitesUpdated hides it. The next gift must not be picked from stale invitation
        // data.
        if( FacebookManager.Instance.UpdateFriendsInvitations() )
        {
            //do not finish to log in correctly while the friends invities have not been updated yet, since later we
            //check if we have to give the next gift to a friend invitation
        }
        else if( facebookLoadingPopover.IsShown() )
        {
            facebookLoadingPopover.Hide();
        }
    }

    /// <summary>
    /// Callback called once the game has failed to connect with Parse. Hides the informative popover if needed.
    /// </summary>
    private void OnParseLogInFailed()
    {
        if( facebookLoadingPopover.IsShown() )
        {
            facebookLoadingPopover.Hide();
        }
    }

    /// <summary>
    /// Callback called once the game has failed to connect with Facebook. Hides the informative popover if needed.
    /// </summary>
    private void OnFacebookLogInFailed()
    {
        if( facebookLoadingPopover.IsShown() )
        {
            facebookLoadingPopover.Hide();
        }
    }

    /// <summary>
    /// Callback called once the friends invitations have been updated from Parse correctly. Hides the informative
    /// popover if needed and refreshes the data on the game with the updated friend invitation information.
    /// </summary>
    private void OnFriendsInvitesUpdated()
    {
        if( facebookLoadingPopover.IsShown() )
        {
            facebookLoadingPopover.Hide();
        }

        CurrentInvitationsState currentInvitationsState = FacebookManager.Instance.GetCurrentInvitationsState();
        _cachedInvitationsNotRewarded = currentInvitationsState.invitationsAcceptedNotRewarded;
        _cachedNumInvitationsAccepted = currentInvitationsState.numInvitationsAccepted;

        // The strip is rebuilt here but not shown, so a gift flow already running keeps it hidden.
        bottomScrollManager.Refresh();
    }

    /// <summary>
    /// Checks if the first gift has already been given.
    /// </summary>
    /// <returns><c>true</c>, if some invitation gift was rewarded or the first invite chest was given, <c>false</c> otherwise.</returns>
    private bool FirstGiftGiven()
	{
		// Index 0 is the tutorial chest for the player who joined through an invite. It counts as
		// given once any friend gift has been rewarded, so older profiles without the flag do not
		// get it again.
		return FacebookManager.Instance.GetCurrentInvitationsState().invitationsAcceptedAndRewarded.Count > 0 
			|| FacebookManager.Instance.FirstFacebookInviteChestGiven();
	}

    /// <summary>
    /// Initialize the bottom scroll and check if a gift has to be given to some user that accepted an invitation.
    /// </summary>
    void Initialize()
    {
        bottomScrollManager.Refresh();

		//check if not facebook pop-up shown and show bottom scroll in that case
		if(!CheckGifts())
		{
			bottomScrollManager.Show();
		}
    }

    /// <summary>
    /// Set the profile image for the gifts that were already reward before being inside the scene.
    /// </summary>
    private void SetFriendImageToTreasuresAlreadyOpened(List<FriendInvitation> invitationsAccepted)
    {
		if(FacebookManager.Instance.FirstFacebookInviteChestGiven())
		{
			// The tutorial chest always sits at index 0 and has no friend, hence the null friend
			// id.
			TreasureInIsland tutorialTreasure = treasuresInIsland[0];
			tutorialTreasure.SetAndShowProfileImage(null);
		}
		
        foreach (FriendInvitation invitation in invitationsAccepted)
        {
            // givenOrder is the chest index saved when the gift was collected. Reusing it keeps
            // each friend on the same chest even if Facebook returns friends in another order.
            TreasureInIsland chest = treasuresInIsland[invitation.givenOrder];
            chest.SetAndShowProfileImage(invitation.friendId);
        }
    }

	/// <summary>
	/// Deserialize the list of gifts that should be rewarded for each friend that accepts the facebook invitation using the
	/// game, depending on the order in which those friends accept the invitation.
	/// </summary>
	/// <param name="serializedGifts">Serialized list of gifts.</param>
	private void DeserializeListOfGifts(string serializedGifts)
	{
		// Whitespace around commas is not trimmed, so each piece goes to Treasure.Deserialize
		// exactly as split.
		string [] giftsSplit = serializedGifts.Split(",".ToCharArray());
		Treasure gift = null;
		for(int i = 0; i < giftsSplit.Length; i++)
		{
			gift = Treasure.Deserialize( giftsSplit[i] );
			giftsDataList.Add(gift);
		}
	}

    /// <summary>
    /// Check if there is a gift pending to be opened, and display its reward.
    /// </summary>
    private bool CheckGifts()
	{
		bool giftGiven = false;

		//clean all current gifts (if any)
		if(_currentFriendInvitation != null)
		{
            // The previous invitation is dropped from the local cache only now, after it was
            // collected, so it cannot be rewarded twice before the next refresh from Parse.
            _cachedInvitationsNotRewarded.Remove(_currentFriendInvitation);
			_currentFriendInvitation = null;
		}
		_currentTreasure = null;
		_currentIndexTreasure = -1;

		// Leaving the scene stays blocked until a check finds nothing pending.
		_canPushAnyUIButton = false;

		if(!FirstGiftGiven())
		{
			//open gift for the user who began the game using the invite flow
			_currentIndexTreasure = 0;				//the tutorial one
			_currentFriendInvitation = null;		//no invitation, since it was the person who sent it
			// This is null when the config lists fewer treasures than this index.
			_currentTreasure = GetTreasureForFriendsInvited();
			
			Invoke("initOpenGiftFlow", 0.25f);
			giftGiven = true;
		}
        else if( _cachedInvitationsNotRewarded.Count > 0 )
		{
			//open gift for a friend who accepted the facebook request
            _currentFriendInvitation = _cachedInvitationsNotRewarded[0];
            // The next chest after those of the friends already rewarded (0 is the first-time one):
            // with 3 accepted and 2 not yet rewarded, chest 2 opens, then chest 3.
            _currentIndexTreasure = _cachedNumInvitationsAccepted - _cachedInvitationsNotRewarded.Count + 1;
			_currentTreasure = GetTreasureForFriendsInvited();
			
			Invoke("initOpenGiftFlow", 0.25f);
			giftGiven = true;
		}
		else
		{
			//no more backend gifts, user can push the back button
			_canPushAnyUIButton = true;
		}

		return giftGiven;
	}
	

	/// <summary>
	/// Initializes the open gift flow by blocking the UI buttons of the scene , hiding the bottom scroll,
	/// showing the facebook profile image in a popover and then trigerring the treasure opening animation.
	/// </summary>
	private void initOpenGiftFlow()
	{
		//lock the back buttons until we have opened the new chest
		currentEventSystem = EventSystem.current;
		
		if (currentEventSystem != null) //block all UI in the scene
		{
			currentEventSystem.enabled = false;
		}		
		
		bottomScrollManager.Hide();
		facebookPopUpGift.Show(_currentFriendInvitation);
		// The popover with the friend's picture is shown for 2.5 s before the chest starts moving.
		Invoke("OpenChest", 2.5f);
	}

    /// <summary>
    /// Triggers the open treasure in island action.
    /// </summary>
	private void OpenChest()
	{
		// The list must hold more chests than the highest index reached, or this throws.
		TreasureInIsland chest = treasuresInIsland[_currentIndexTreasure];
		chest.GoToOpenPositionAnimationAndOpen(_currentTreasure, treasureToOpenTarget, OnTreasurePositionedAndOpened);
	}
	
    /// <summary>
    /// Callback called once the treasure is already opened. Do nothing.
    /// </summary>
	public void OnTreasurePositionedAndOpened()
	{
	}
	
    /// <summary>
    /// Callback called once the player collects the gift reward. Update the player data depending on the gift obtained
    /// once the reward has been collected.
    /// </summary>
	void OnCollectPushed()
	{
		TreasureInIsland chest = treasuresInIsland[_currentIndexTreasure];
		chest.Hide();
		
		bottomScrollManager.Show();
		
		// The reward must be applied before input is re-enabled, so the back button cannot leave
		// the scene first.
		collectGiftReward();
		
		if (currentEventSystem != null) //unblock all UI in the scene
		{
			currentEventSystem.enabled = true;
		}
	}
	

    /// <summary>
    /// Callback called once the invite friends button is pushed. Starts the connection to Facebook if necessary.
    /// Otherwise opens the popover to request sending the gameplay invitation to Facebook friends.
    /// </summary>
    public void InviteClicked()
    {
        if( FB.IsLoggedIn )
        {
            facebookRequestsPopover.Show( FacebookRequestsPopoverType.INVITE );
        }
        else
        {
            FacebookManager.Instance.Login();
            AnalyticsManager.Instance.ConnectWithFacebookPressed("FriendsIsland");
        }
    }

    /// <summary>
    /// Updates the player data to reward her with the content of the treasure obtained.
    /// </summary>
    private void collectGiftReward()
	{
		TreasureContent content = null;
		// A chest with no treasure in the config opens empty: nothing to add, the gift is still recorded.
		for(int i = 0; _currentTreasure != null && i < _currentTreasure.contents.Count; i++)
		{
			content = _currentTreasure.contents[i];
			switch(content.type) 
			{
				case TreasureType.GOLD:
					GoldManager.Instance.Add(content.amount);
                    // The D4 format pads the index, so chest 3 becomes "TreasureFacebook0003".
                    Messenger.Broadcast<int, string, string>("GoldEarned", content.amount, "reward", "TreasureFacebook" + _currentIndexTreasure.ToString("D4"));
				break;
				case TreasureType.UNLOCK_POWERUP_1:
					PowerUpsManager.Instance.AddPowerUps(PowerUpType.PINCER, content.amount, "reward", "TreasureFacebook" + _currentIndexTreasure.ToString("D4"));
				break;
				case TreasureType.UNLOCK_POWERUP_2:
                    // This power-up grants one random letter and ignores content.amount. "A" is
                    // used if the score table is empty.
                    List<string> letters = new List<string>(Letter.letterScores.Keys);
                    ListShuffle.Shuffle(letters);
                    PowerUpsManager.Instance.AddExtraLetter((letters.Count > 0) ? letters[0] : "A", 1, "reward", "TreasureFacebook" + _currentIndexTreasure.ToString("D4"));
                    break;
				case TreasureType.UNLOCK_POWERUP_3:
					PowerUpsManager.Instance.AddPowerUps(PowerUpType.SHUFFLE, content.amount, "reward", "TreasureFacebook" + _currentIndexTreasure.ToString("D4"));
				break;
			}
		}
		
		//IMPORTANT: handle order as DENORMALIZED 
		//save gift data as given with an order to not give the same reward more than once if facebook returns the data in a different order
		if(_currentFriendInvitation != null)
		{
			// Both the cached invitation and the matching profile entry are marked, so the order
			// survives the save done by UpdateFriendsInvitations.
			_currentFriendInvitation.giftGiven = true;
			_currentFriendInvitation.givenOrder = _currentIndexTreasure;
			
			//save in both local and parse data
			foreach(FriendInvitation invitation in FacebookManager.Instance.userProfile.friendsInvited)
			{
				if(invitation.friendId == _currentFriendInvitation.friendId)
				{
					invitation.giftGiven = true;
					invitation.givenOrder = _currentIndexTreasure;
				}
			}
		}
		else
		{
			FacebookManager.Instance.SetFirstFacebookInviteChestGiven();
		}

        FacebookManager.Instance.UpdateFriendsInvitations();
		
		TreasureInIsland currentTreasureObject = treasuresInIsland[_currentIndexTreasure];

		//send chest photo to list of opened treasures as a sample of which friend has already been rewarded
		GameObject newChestPhoto = Instantiate(chestPhotoPrefab);
		newChestPhoto.transform.position = facebookPopUpGift.photo.position;
        newChestPhoto.transform.localScale = facebookPopUpGift.photo.lossyScale;
        TravelParticle travelParticle = newChestPhoto.AddComponent<TravelParticle>();
        travelParticle.destination = currentTreasureObject.transform;
        travelParticle.particleInfo = "ChestPhoto";
        travelParticle.scale = true;
        travelParticle.scaleFactor = chestPhotoScaleFactor;
        // A negative timeToDie presumably keeps the photo alive at the chest, serving as the
        // record of the rewarded friend.
        travelParticle.timeToDie = -1.0f;
	}
	

    /// <summary>
    /// Gets the corresponding gift for the friend's invitation currently being rewarded.
    /// </summary>
    /// <returns>The treasure for friends invited.</returns>
    private Treasure GetTreasureForFriendsInvited()
	{
		// Beyond the configured list there is no treasure, so the gift is null.
		if(_currentIndexTreasure < giftsDataList.Count)
		{
			return giftsDataList[_currentIndexTreasure];
		}
		return null;
	}

    /// <summary>
    /// Callback called once the back button is pressed to leave the scene. Triggers the transition to the Map scene.
    /// </summary>
    public void ReturnToMapScene()
	{
		// Ignored while a gift is pending or being shown.
		if(_canPushAnyUIButton)
		{
            LoadingManager.Instance.LoadLevel("Map", gameObject);
		}
	}
}
