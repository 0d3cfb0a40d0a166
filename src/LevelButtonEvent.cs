/*
 * Sets up one level button on the map from a LevelData: its position, number, stars, type icon and
 * an optional treasure chest with banner, and passes taps on to MapUIManager. Initialize must run
 * before a tap or OpenChest, since it stores the manager and level data they both use. Start and
 * OnDestroy add and remove the press-up handler as a pair.
 */
using UnityEngine;
using System;

public class LevelButtonEvent : MonoBehaviour {
	public GameObject bubble;
	public GameObject bubbleShadow;
	public TMPro.TextMeshPro levelNumber;
	public TMPro.TextMeshPro bannerText;
	public LevelData data;
	public Stars stars;
	public GameObject chest;
	public GiftFromChest gift;
	public LevelButtonIcon[] icons;
	public SpriteRenderer iconRenderer;
	public Transform rankChestPosition;
	public bool showInfo;

	MapUIManager uIManager;
	Animator chestAnimator;

	void Start(){
		GetComponent<DefaultButton>().EvtOnPressUp += OnPressUp;
	}

	void OnDestroy(){
		GetComponent<DefaultButton>().EvtOnPressUp -= OnPressUp;
	}

	public void Initialize(LevelData data, MapUIManager manager){
		uIManager = manager;
		transform.localPosition = new Vector3(data.position.x, data.position.y, transform.localPosition.z);
		// Stars are shown only for levels already scored (maxScore above 0), and only when
		// showInfo is set on this button.
		if(showInfo && data.maxScore > 0) stars.EnableStars(data.stars);

		// The chest shows only while the level has a treasure and no score yet; the event check
		// below may hide it again.
		chest.SetActive(data.treasure != null && data.maxScore <= 0);

		this.data = data;
		// On the event map numbers above 5 are shown one lower. For example, level 7 shows "6".
		levelNumber.text = data.isEvent && data.number > 5 ? (data.number - 1).ToString() : data.number.ToString();
		ConfigureIcon(data.type, data.maxScore > 0, data.isHardLevel);

		chestAnimator = chest.GetComponentInChildren<Animator>();

		if(data.treasure != null){
			bannerText.text = data.treasure.GetBannerText();
            // A rank-up chest on an unscored level moves to rankChestPosition, starts in its
            // hidden animation state and takes the bubble's place.
            if(chestAnimator != null && data.treasure.ContainsRankUp() && data.maxScore <= 0) {
                chest.transform.position = rankChestPosition.position;
                chestAnimator.enabled = true;
                chestAnimator.Play("chest_hidden");
                bubble.SetActive(false);
                bubbleShadow.SetActive(false);
            }
            if (data.isEvent)
            {
                bubble.SetActive(false);
                bubbleShadow.SetActive(false);
                if (data.number >= LevelsManager.Instance.levelsEvent.Count)
                    chest.SetActive(false);
            }
			
		}
	}

	public void ShowBubble() {
 		chest.SetActive(false);
 		bubble.SetActive(true);
 		bubbleShadow.SetActive(true);
    }

	public void OpenChest() {
		// Without an Animator under the chest, neither the open animation nor the gift is shown.
		if(chestAnimator != null){
			chestAnimator.enabled = true;
			chestAnimator.Play("chest_open");

			uIManager.ShowGift(gift, data);
		}
	}

	void OnPressUp(DefaultButton button){
		uIManager.ShowLevel(data);
	}

	void ConfigureIcon(LevelType type, bool won, bool isHardLevel){
		foreach(LevelButtonIcon icon in icons){
			// The first icon entry of a matching type wins, and a hard level always takes the hard
			// sprite. With no match the sprite stays unchanged.
			if(icon.type == type){
				if (isHardLevel)
				{
					iconRenderer.sprite = icon.hardLevelSprite;
				}
				else
				{
					iconRenderer.sprite = won ? icon.wonSprite : icon.defaultSprite;
				}	
				break;
			}
		}
	}
}
