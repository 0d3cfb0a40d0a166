/*
 * Drives the event button and its pop-up from the event state that FacebookManager hands back.
 * ActiveEventChange is the single callback: it runs once at Awake with the inspector values, and
 * again whenever FacebookManager.FindEventHandle answers, which is requested at Awake, after the
 * Parse login message and when a countdown reaches zero. Each run picks the sprites for the event
 * type, fills the pop-up's award slots from the event levels' treasures, sets the name and
 * description, stores the end time in RTime and restarts the TimeR coroutine, which reads
 * isAvtiveEvent and RTime. Popover messages disable the button while another pop-up is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using UnityEngine.UI;

public class EventManager : MonoBehaviour {

    public Button eventButton;
    public PopUpEventController popUp;
    public bool isAvtiveEvent;
    public System.DateTime RTime;
    public int activateAtLevel = 10;

    public Sprite powerUpMoves;
    public Sprite powerUpPincer;
    public Sprite powerUpABC;
    public Sprite powerUpGold;
    public Sprite rankVisual;
    public Text timeR;
    public EventTypeConfig[] configs;

    public Image buttonImage;
    public Image popUpImage;

    /// <summary>
    /// Set in Awake with no check, so the last instance to wake is the one that Instance returns.
    /// </summary>
    private static EventManager _instance;

    private string currentEvent;

    public static EventManager Instance {
        get {
            return _instance;
        }
    }

    void Awake () {
        _instance = this;
        // Sets the button up from the serialized flag and the current RTime before the lookup
        // answers; this call passes no ParseObject.
        ActiveEventChange (isAvtiveEvent, RTime);
        Singleton<FacebookManager>.Instance.FindEventHandle (ActiveEventChange);
    }

    void Start () {
        // Players below activateAtLevel, which is 10 by default, don't see the button, and each
        // ActiveEventChange applies the same level test again.
        if (Singleton<LevelsManager>.Instance.currentUserLevel < activateAtLevel) {
            eventButton.gameObject.SetActive (false);
        }
    }

    void OnEnable () {
        Messenger.AddListener ("PopoverShown", HideButton);
        Messenger.AddListener ("PopoverHidden", ShowButton);
        Messenger.AddListener ("ParseLogInSuccess", OnUserLoggedOnFacebook);
    }

    void OnDisable () {
        Messenger.RemoveListener ("PopoverShown", HideButton);
        Messenger.RemoveListener ("PopoverHidden", ShowButton);
        Messenger.RemoveListener ("ParseLogInSuccess", OnUserLoggedOnFacebook);
    }

    void HideButton () {
        eventButton.interactable = false;
    }

    void ShowButton () {
        // When a popover closes, the button becomes clickable again only if the event isn't
        // complete, so a finished event stays locked.
        if (!Singleton<LevelsManager>.Instance.eventComplete) {
            eventButton.interactable = true;
        }
    }

    void OnUserLoggedOnFacebook () {
        Singleton<FacebookManager>.Instance.FindEventHandle (ActiveEventChange);
    }

    /// <summary>
    /// _RTime is an object so that null can be passed in: it is cast to DateTime for the broadcasts
    /// and stored only when it isn't null. Any exception in the body is logged, and the remaining
    /// steps of that run are skipped.
    /// </summary>
    void ActiveEventChange (bool _active, object _RTime, Parse.ParseObject parseObject = null) {

        try {

            eventButton.gameObject.SetActive (Singleton<LevelsManager>.Instance.currentUserLevel >= activateAtLevel);

            Debug.LogWarning ("Event button active " + _active + "," + _RTime + "," + Singleton<LevelsManager>.Instance.currentUserLevel);

            int type = Singleton<FacebookManager>.Instance.CurrentEventType ();

            // Types 0 and 1 keep the current sprites. For higher types the first config with a
            // matching eventType wins, and if none matches, the sprites stay unchanged.
            if (type > 1) {
                foreach (EventTypeConfig config in configs) {
                    if (config.eventType == type) {
                        buttonImage.sprite = config.buttonSprite;
                        popUpImage.sprite = config.popUpSprite;
                        break;
                    }
                }
            }

            // A finished event locks the button, shows the end text and stops the countdown. It
            // returns before the awards, texts or RTime are touched.
            if (Singleton<LevelsManager>.Instance.eventComplete) {
                Debug.LogWarning ("Event complete");
                timeR.gameObject.SetActive (true);
                eventButton.interactable = false;
                eventButton.image.color = Color.white;
                timeR.text = Singleton<LocalizationManager>.Instance.GetText ("EVENT_END");
                StopAllCoroutines ();
                return;
            }

            Debug.LogWarning ("Getting treasures");

            List<TreasureContent> treasures = GetTreasures ();

            Debug.LogWarning ("Treasures got " + treasures + "," + (treasures != null ? treasures.Count.ToString () : "null"));

            // With two or more treasures, the first goes to slot 1 and the second to slot 3. A
            // third fills the middle slot 2; without one, slots 1 and 3 move to x = -95 and 95 to
            // sit evenly. A single treasure uses the middle slot, and any treasures past the third
            // are not shown.
            if (treasures.Count > 1) {
                popUp.award1.sprite = GetSpriteForType (treasures[0].type);
                popUp.award1Count.text = "+ " + treasures[0].amount;
                popUp.award1.gameObject.SetActive (true);

                popUp.award3.sprite = GetSpriteForType (treasures[1].type);
                popUp.award3Count.text = "+ " + treasures[1].amount;
                popUp.award3.gameObject.SetActive (true);

                if (treasures.Count > 2) {
                    popUp.award2.sprite = GetSpriteForType (treasures[2].type);
                    popUp.award2Count.text = "+ " + treasures[2].amount;
                    popUp.award2.gameObject.SetActive (true);
                } else {
                    Vector3 pos = popUp.award1.rectTransform.localPosition;
                    pos.x = -95;
                    popUp.award1.rectTransform.localPosition = pos;

                    pos.x = 95;
                    popUp.award3.rectTransform.localPosition = pos;
                }
            } else if (treasures.Count == 1) {
                popUp.award2.sprite = GetSpriteForType (treasures[0].type);
                popUp.award2Count.text = "+ " + treasures[0].amount;
                popUp.award2.gameObject.SetActive (true);
            }


            popUp.staticElement.SetActive (true);

            Debug.LogWarning ("Static element activated");

            if (_active) {

                eventButton.image.color = Color.white;

                isAvtiveEvent = _active;

                // The inspector's flag at Awake comes with no event data: the texts stay until the lookup answers.
                if (parseObject != null) {
                    popUp.eventName.text = Singleton<LocalizationManager>.Instance.GetText (Convert.ToString (parseObject["EventName"]));
                    popUp.description.text = Singleton<LocalizationManager>.Instance.GetText (Convert.ToString (parseObject["Description"]));
                }

                Debug.LogWarning ("EventComing active");
                Messenger.Broadcast<System.DateTime, bool> ("EventComing", (System.DateTime)_RTime, _active);
            } else {
                isAvtiveEvent = _active;

                string eventName, eventDescription;

                // An inactive state that comes with event data still announces the coming event.
                // With no data, the button is hidden and generic inactive texts are used.
                if (parseObject != null) {
                    eventName = Singleton<LocalizationManager>.Instance.GetText (Convert.ToString (parseObject["EventName"]));
                    eventDescription = Singleton<LocalizationManager>.Instance.GetText (Convert.ToString (parseObject["Description"]));
                    Messenger.Broadcast<System.DateTime, bool> ("EventComing", (System.DateTime)_RTime, _active);
                }
                else
                {
                    eventButton.gameObject.SetActive(false);
                    eventName = Singleton<LocalizationManager>.Instance.GetText("EVENT_NAME_INACTIVE");
                    eventDescription = Singleton<LocalizationManager>.Instance.GetText("EVENT_DESCRIPTION_INACTIVE");
                }

                Debug.LogWarning ("EventComing not active " + parseObject);

                popUp.eventName.text = eventName;
                popUp.description.text = eventDescription;

                eventButton.image.color = Color.white;
            }


            // An open pop-up is redrawn so that it shows the new texts and awards right away.
            if (popUp.visible) {
                popUp.Refresh ();
            }

            if (_RTime != null) {
                RTime = (System.DateTime)_RTime;
            }

            // One countdown at a time: the one for the state before stops.
            StopAllCoroutines ();
            // The countdown starts only while the button is still shown. Both the level test and
            // the inactive case without data can hide it.
            if (eventButton.gameObject.activeSelf) {
                StartCoroutine (TimeR ());
            }

        } catch (Exception e) {
            Debug.LogWarning ("Exception activating the event " + e.ToString ());
        }
    }

    /// <summary>
    /// Gathers the treasure contents of every event level in level order, skipping levels with no
    /// treasure. The list is empty if no event level has a treasure.
    /// </summary>
    List<TreasureContent> GetTreasures () {

        List<LevelData> levels = Singleton<LevelsManager>.Instance.levelsEvent;

        List<TreasureContent> treasures = new List<TreasureContent> ();

        foreach (LevelData level in levels) {
            if (level.treasure == null) {
                continue;
            }

            foreach (TreasureContent content in level.treasure.contents) {
                treasures.Add (content);
            }
        }

        return treasures;

    }

    /// <summary>
    /// Maps each treasure type to its inspector sprite; any other type returns null.
    /// </summary>
    Sprite GetSpriteForType (TreasureType _type) {
        switch (_type) {
            case TreasureType.GOLD:
                return powerUpGold;
            case TreasureType.UNLOCK_POWERUP_1:
                return powerUpPincer;
            case TreasureType.UNLOCK_POWERUP_2:
                return powerUpABC;
            case TreasureType.UNLOCK_POWERUP_3:
                return powerUpMoves;
            case TreasureType.RANK_UP:
                return rankVisual;
        }

        return null;
    }



    /// <summary>
    /// Shares RTime and isAvtiveEvent with ActiveEventChange. While the event is active, it shows
    /// the time left once a second as hours:minutes:seconds with no cap on hours, so 26 h 5 min 9 s
    /// reads 26:05:09. At zero it asks FacebookManager again and stops.
    /// </summary>
    IEnumerator TimeR () {

        System.TimeSpan timeLeft = RTime.Subtract (UnbiasedTime.Instance.Now ());

        while (isAvtiveEvent) {
            timeLeft = RTime.Subtract (UnbiasedTime.Instance.Now ());

            if (timeLeft.TotalSeconds <= 0) {
                Singleton<FacebookManager>.Instance.FindEventHandle (ActiveEventChange);
                yield break;
            }

            timeR.text = ((int)timeLeft.TotalHours).ToString ("D2") + ":" + timeLeft.Minutes.ToString ("D2") + ":" + timeLeft.Seconds.ToString ("D2");
            yield return new WaitForSeconds (1.00f);
        }


        // Reached when the active phase ends, or at once if the event was inactive. A start less
        // than 24 hours away is counted down the same way, while a later start or one already
        // passed falls through to the days label.
        timeLeft = RTime.Subtract (UnbiasedTime.Instance.Now ());

        if (!isAvtiveEvent && timeLeft.TotalHours < 24 && timeLeft.TotalHours > 0) {
            while (!isAvtiveEvent) {
                timeLeft = RTime.Subtract (UnbiasedTime.Instance.Now ());

                if (timeLeft.TotalSeconds <= 0) {
                    Singleton<FacebookManager>.Instance.FindEventHandle (ActiveEventChange);
                    yield break;
                }

                timeR.text = ((int)timeLeft.TotalHours).ToString ("D2") + ":" + timeLeft.Minutes.ToString ("D2") + ":" + timeLeft.Seconds.ToString ("D2");
                yield return new WaitForSeconds (1.00f);
            }

            // The flag turned active during the wait, so the lookup runs again before the label
            // below is written.
            Singleton<FacebookManager>.Instance.FindEventHandle (ActiveEventChange);
        }

        // Whole days are shown rounded by the "00" format, so 3.6 days reads 04.
        timeR.text = timeLeft.TotalDays.ToString ("00") + " DIAS";


    }

}
