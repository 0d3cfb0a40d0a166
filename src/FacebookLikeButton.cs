using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manage the facebook like button that could be shown in the main menu and offers the user a reward in exchange of
/// leaving a like in a fanpage for the game.
/// </summary>
[RequireComponent(typeof(DefaultButton))]
public class FacebookLikeButton : MonoBehaviour 
{
    public GameObject defaultLayout;
    public GameObject incentiviseLayout;

	private int _goldInExchangeOfLike;

    /// <summary>
    /// Initializes the UI depending on the player's recent activity, the its current level and whether the player has
    /// already received the reward.
    /// </summary>
    void Awake()
    {
		// This stores the level at which the button was last pressed, with 0 meaning never. A
		// player who pressed at level 0 counts as never.
		int lastLevelInWhichPlayerLike = MultiUserPlayerPrefs.GetInt("UserLikedGame", 0);

        if ( ( lastLevelInWhichPlayerLike == 0 && GameConfigManager.Instance.MinLevelToShowFacebookLike() <= LevelsManager.Instance.currentUserLevel )
            || ( lastLevelInWhichPlayerLike + GameConfigManager.Instance.NumLevelsToShowFacebookLikeAgain() <= LevelsManager.Instance.currentUserLevel ) )
		{
			_goldInExchangeOfLike = GameConfigManager.Instance.GoldToIncentiviseFacebookLogin();
            bool facebookLikeRewardGiven = FacebookManager.Instance.FacebookLikeRewardGiven();

			//if the experiment for the feature is off or the reward has already been given (if it is on), use the old appearance
            defaultLayout.SetActive( _goldInExchangeOfLike == 0 || facebookLikeRewardGiven);
			incentiviseLayout.SetActive( !defaultLayout.activeSelf );
		}
		else
		{
			gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Initializes the callback for pressing the button.
    /// </summary>
    void Start () 
	{
		GetComponent<DefaultButton>().EvtOnPressUp += OnPressUp;
	}

    /// <summary>
    /// Removes the callbacks when leaving the scene.
    /// </summary>
    void OnDestroy () 
	{
		GetComponent<DefaultButton>().EvtOnPressUp -= OnPressUp;
	}
	
    /// <summary>
    /// Callback called once the like button is pressed. Save the level in which the player has clicked it and
    /// update the player data if needed to give the player the corresponding reward for it.
    /// </summary>
    /// <param name="button">Button.</param>
	void OnPressUp(DefaultButton button)
	{
		Application.OpenURL(GameConfigManager.facebookLikeURL);

		// The level is saved whether or not gold is paid, and this restarts the repeat interval.
		MultiUserPlayerPrefs.SetInt("UserLikedGame", LevelsManager.Instance.currentUserLevel);
		
		// The like itself is not checked. Pressing pays the reward once, and the reward flag keeps
		// later showings in the default layout.
		if(_goldInExchangeOfLike > 0 && !FacebookManager.Instance.FacebookLikeRewardGiven())
		{
			GoldManager.Instance.Add(_goldInExchangeOfLike);
            Messenger.Broadcast<int, string, string>("GoldEarned", _goldInExchangeOfLike, "reward", "Facebook Like");
			FacebookManager.Instance.SetFacebookLikeRewardGiven();
		}
		
		// The button is removed after the press, so it cannot pay again in this scene.
		Destroy(gameObject);
	}
}
