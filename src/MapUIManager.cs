using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the Map scene's UI. Every listener added in Start is removed in OnDestroy by the same name
/// and signature, so keep the two lists in step.
/// </summary>
public class MapUIManager : MonoBehaviour
{
    // Management Class for UI in the "Map" Scene
    // Send Messages to the Appropriate Object

    public LevelWindow levelWindow;
    public NoLivesPopover noLivesPopover;
    public Popover settingsPopover;
    public Transform rankSpriteTarget;
    public Animator congrat;

    private LevelData _levelToShow;
    private GiftFromChest _gift;

    private Helpshift.HelpshiftSdk _help;

    void Awake()
    {
         _help = Helpshift.HelpshiftSdk.getInstance();
    }
     
    // Use this for initialization
    void Start()
    {
        // Travel Particle Arrived
        Messenger.AddListener<string>("TravelParticleArrived", OnTravelParticleArrived);
        Messenger.AddListener("FriendsScoresAvailable", OnFriendsScoresAvailable);
        Messenger.AddListener("CollectGift", OnCollectGift);
		Messenger.AddListener("UserLoggedOutFacebook", OnUserLoggedOutFacebook);
	}
    /// <summary>
    /// Mirrors Start exactly. A listener added there but not removed here stays registered after
    /// this object is gone.
    /// </summary>
    void OnDestroy()
    {
        // Travel Particle Arrived
        Messenger.RemoveListener<string>("TravelParticleArrived", OnTravelParticleArrived);
        Messenger.RemoveListener("FriendsScoresAvailable", OnFriendsScoresAvailable);
        Messenger.RemoveListener("CollectGift", OnCollectGift);
		Messenger.RemoveListener("UserLoggedOutFacebook", OnUserLoggedOutFacebook);
    }

    #region LevelWindow Methods
    public void OnClickResetButton()
    {
        // This clears every stored key for every user, not just the current one, before the Map
        // scene is reloaded.
        MultiUserPlayerPrefs.DeleteAll();
        Application.LoadLevel("Map");
    }

    public void OnClickPlayButton()
    {        
        // SpendLive returning false means no life was spent, so the level is not loaded and the
        // no-lives popover is offered instead.
        if (Singleton<LivesManager>.Instance.SpendLive())
        {
            Debug.Log("[LevesManager] Se ha gastado una vida.");

            // clear the search for a FB event so we don't get invites when the player returns to the map
            Singleton<FacebookManager>.Instance.CancelFindEvent();

            // Ahora si, estamos listo para cargar el nivel!
            LoadingManager.Instance.LoadLevel("Game", transform.parent.gameObject);
        }
        else
        {
            // Close the window.
            levelWindow.Hide();

            // Show the No Lives Popover, with a calback to the function that can be executed to finally load the level.
            noLivesPopover.Show("LevelWindow", () =>
            {
                // A life is spent again when the popover callback runs. If there is still none,
                // nothing is loaded.
                if (Singleton<LivesManager>.Instance.SpendLive())
                {
                    // clear the search for a FB event so we don't get invites when the player returns to the map
                    Singleton<FacebookManager>.Instance.CancelFindEvent();

                    LoadingManager.Instance.LoadLevel("Game", transform.parent.gameObject);
                }
            });
        }
    }

    public void OnClickEventButton()
    {
        // The event map opens free from the Map scene. Because of the short-circuit, a life is
        // spent only when called from another scene.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map" || Singleton<LivesManager>.Instance.SpendLive())
        {
            // clear the search for a FB event so we don't get invites when the player returns to the map
            Singleton<FacebookManager>.Instance.CancelFindEvent();

            LoadingManager.Instance.LoadLevel("MapEvent", transform.parent.gameObject);

            // Broadcast right after the load starts, on both the direct path and the popover path.
            Messenger.Broadcast("EventOpened");
        }
        else
        {
            // Close the window.
            levelWindow.Hide();

            // Show the No Lives Popover, with a calback to the function that can be executed to finally load the level.
            noLivesPopover.Show("LevelWindow", () =>
            {
                if (Singleton<LivesManager>.Instance.SpendLive())
                {
                    // clear the search for a FB event so we don't get invites when the player returns to the map
                    Singleton<FacebookManager>.Instance.CancelFindEvent();

                    LoadingManager.Instance.LoadLevel("MapEvent", transform.parent.gameObject);
                    Messenger.Broadcast("EventOpened");
                }
            });
        }
    }

    public void OnClickFacebookGiftsButton()
    {
        // clear the search for a FB event so we don't get invites when the player returns to the map
        Singleton<FacebookManager>.Instance.CancelFindEvent();

        LoadingManager.Instance.LoadLevel("FacebookGifts", transform.parent.gameObject);
    }

    public void OnClickCloseButton()
    {
        levelWindow.Hide();
    }

    public void OnSettingsButtonClick()
    {
        settingsPopover.Show();
    }

    public void OnContactButtonClick()
    {
        Dictionary<string, object> meta = new Dictionary<string, object>();

        meta.Add("Level", Singleton<LevelsManager>.Instance.currentUserLevel.ToString());

        if (MultiUserPlayerPrefs.HasKey("PayerType"))
        {
            // The tag is sent as a one-element string array, and only when a payer type has been
            // stored.
            meta.Add("hs-tags", new string[] { MultiUserPlayerPrefs.GetString("PayerType") });
        }

        _help.updateMetaData(meta);

        // The conversation opens only from the permission-check callback, never directly.
        AndroidPermissions.Instance.CheckPermissions(() =>
        {
            _help.showConversation();
        });
    }

    public void OnFAQButtonClick()
    {
        Dictionary<string, object> meta = new Dictionary<string, object>();

        meta.Add("Level", Singleton<LevelsManager>.Instance.currentUserLevel.ToString());

        if (MultiUserPlayerPrefs.HasKey("PayerType"))
        {
            meta.Add("hs-tags", new string[] { MultiUserPlayerPrefs.GetString("PayerType") });
        }

        _help.updateMetaData(meta);

        AndroidPermissions.Instance.CheckPermissions(() =>
        {
            _help.showFAQs();
        });
    }
    #endregion

    #region Callbacks
    void OnFriendsScoresAvailable()
    {
    }

	void OnUserLoggedOutFacebook()
	{
        // clear the search for a FB event so we don't get invites when the player returns to the map
        Singleton<FacebookManager>.Instance.CancelFindEvent();

        LoadingManager.Instance.LoadLevel("Map", transform.parent.gameObject);
    }
    #endregion

    /// <summary>
    /// selectedLevel is set before the window opens, so the window and later handlers see the
    /// tapped level.
    /// </summary>
    public void ShowLevel(LevelData data)
    {
        Singleton<LevelsManager>.Instance.selectedLevel = data; // selecciono el nivel de tocaste

        levelWindow.Show(data);
    }

    public void ShowGift(GiftFromChest gift, LevelData data)
    {
        // Si el nivel cofre es el ultimo no escribir next en la dirección
        if (!CheckNextLevels(data)){gift.RenameDescription(string.Empty); gift.FindAndChangeSprites();}

        gift.Show(data);

        // Both fields are read later by SendGiftToCenter, OnCollectGift and ShowLevel(). They must
        // be set before SendGiftToCenter runs.
        _gift = gift;
        _levelToShow = data;

        // Mandar el regalo al centro de la UI...
        SendGiftToCenter();

        // Save the chest map number as already collected in facebook chest already earned list
        Singleton<FacebookManager>.Instance.SetChestGiven(data.number);

        // Loop por los items del tesoro y manejarlos de una forma o de otra...
        TreasureContent currentContent = null;
        // Content types not listed in the switch are ignored.
        for (var i = 0; i < data.treasure.contents.Count; i++)
        {
            currentContent = data.treasure.contents[i];
            switch (currentContent.type)
            {
                case TreasureType.GOLD:
                    Singleton<GoldManager>.Instance.Add(currentContent.amount);
                    // The source tag pads the level number to four digits, for example level 7
                    // gives "Treasure0007".
                    Messenger.Broadcast("GoldEarned", currentContent.amount, "reward", "Treasure" + data.number.ToString("D4"));
                    break;
                case TreasureType.UNLOCK_POWERUP_1:
                    Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.PINCER, currentContent.amount, "reward", "Treasure" + data.number.ToString("D4"));
                    break;
                case TreasureType.UNLOCK_POWERUP_2:
                    // This always grants exactly one random letter, whatever the amount is. It
                    // falls back to "A" when there are no letter keys.
                    List<string> letters = new List<string>(Letter.letterScores.Keys);
                    letters.Shuffle();
                    Singleton<PowerUpsManager>.Instance.AddExtraLetter(letters.Count > 0 ? letters[0] : "A", 1, "reward", "Treasure" + data.number.ToString("D4"));
                    break;
                case TreasureType.UNLOCK_POWERUP_3:
                    Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.SHUFFLE, currentContent.amount, "reward", "Treasure" + data.number.ToString("D4"));
                    break;
            }
        }
    }

    // Como el regalo (Gift from Chest) es un lijero hijo (con le mismo nombre!) de LevelMarker, obtengo la propiedad
    // de la manera mas simple_
    private void ShowLevel()
    {
        Singleton<LevelsManager>.Instance.selectedLevel = _levelToShow;

        levelWindow.Show(_levelToShow);
    }

    void SendGiftToCenter()
    {
        // The gift's parent must carry a TravelParticle. Its destination becomes this UI object.
        _gift.transform.parent.GetComponent<TravelParticle>().destination = transform;
    }

    void OnTravelParticleArrived(string info)
    {
        if (info == "Gift")
        {
        }
    }

    /// <summary>
    /// Needs ShowGift to have run first, because _gift and _levelToShow are only set there.
    /// </summary>
    void OnCollectGift()
    {
        _gift.Hide();
        

        if(_levelToShow.treasure != null && _levelToShow.treasure.ContainsRankUp()) // Es un nivel de los que suben al usuario de rango...
        {
            // Detached so the rank visual no longer follows the gift's transform while it travels
            // to rankSpriteTarget.
            _gift.rankVisual.transform.SetParent(null);
            _gift.rankVisual.GetComponent<TravelParticle>().destination = rankSpriteTarget;

            GetComponent<MapManager>().UnlockMap();
        }
        else if (Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent)
        {
            // currentUserLevel is used as an index here, so it must be below levelsEvent.Count.
            LevelData data = Singleton<LevelsManager>.Instance.levelsEvent[Singleton<LevelsManager>.Instance.currentUserLevel];

            data.maxScore = 512; // establish max score to ummutable value
            data.stars = 0; // reset the stars score with every treasure chest open at any level

            Singleton<LevelsManager>.Instance.SaveLevelEvent(data);
            // Incremented after saving. Reaching Count means the whole event series is complete.
            Singleton<LevelsManager>.Instance.currentUserLevel++; // select the next level in the events series

            if (Singleton<LevelsManager>.Instance.currentUserLevel < Singleton<LevelsManager>.Instance.levelsEvent.Count)
            {
                MapManagerEvent manager = FindObjectOfType<MapManagerEvent>();
                manager.UpdateMapInExe();
            }
            else
            {
                // en el caso de un completed event no solo recompensa con el chest, también confirmamos el premio obtenido para el completeness badge
                Singleton<FacebookManager>.Instance.SaveEventHandle();
                Singleton<LevelsManager>.Instance.eventComplete = true;
                // The current event's name is stored with value 1 to mark it completed.
                MultiUserPlayerPrefs.SetInt(Singleton<FacebookManager>.Instance.getCurrentEvent, 1);
                StartCoroutine(OpenCongratDelay());
            }
        }
        else
        {
            // The level window opens 0.4 seconds later.
            Invoke("ShowLevel", 0.4f);
        }
    }

    /// <summary>
    /// Waits 0.1 seconds, then until the gift animator's current state reaches normalizedTime 1,
    /// meaning it has played through once. The congrat animation is shown only if it is assigned.
    /// </summary>
    IEnumerator OpenCongratDelay()
    {
        Animator anim = _gift.GetComponent<Animator>();

        yield return new WaitForSeconds(0.1f);

        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }

        if (congrat != null)
        {
            congrat.gameObject.SetActive(true);
            congrat.Play("Show");
        }
    }

    /// <summary>
    /// Returns false only for event levels whose number is at least the event level count. For
    /// example, with 10 event levels, number 10 has no next level.
    /// </summary>
    bool CheckNextLevels(LevelData data)
    {
        if (data.isEvent && data.number >= Singleton<LevelsManager>.Instance.levelsEvent.Count)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Grants fixed amounts tagged "debug": one "A" letter, plus five pincers and five shuffles.
    /// </summary>
    public void OnClickAddPowerUpsButton()
    {
        Singleton<PowerUpsManager>.Instance.AddExtraLetter("A", 1, "debug", "debug");
        Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.PINCER, 5, "debug", "debug");
        Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.SHUFFLE, 5, "debug", "debug");
      
    }
}
