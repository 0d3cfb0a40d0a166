/*
 * Stages a treasure chest's opening on the island. GoToOpenPositionAnimationAndOpen sets the
 * banner text and stores the finished callback. It then shows the right content visuals, unpauses
 * the chest's travel particle and schedules the open animation 0.4 seconds later. The stored
 * callback runs when the Messenger broadcasts "TravelParticleArrived" with "Gift". Awake
 * subscribes to that message and OnDestroy unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreasureInIsland : MonoBehaviour
{
	public ChestPhoto chestPhoto;
	/// <summary>
	/// Set by GoToOpenPositionAnimationAndOpen and never cleared, so every later "Gift" arrival
	/// runs the same callback again until it is replaced.
	/// </summary>
	Action OnGoToOpenPositionAnimationAndOpenCalback;
	public Animator anim;
	public string playAnimationName;
	public string hideAnimationName;
	public TravelParticle chestContainer;

	public TMPro.TextMeshPro bannerText;
	//Where the visual power ups and golds are placed when there's more than one content
	public List<Transform> placeHoldersX3;
	public List<Transform> placeHoldersX2;

	//CONTENT
	public VisualTreasureContent powerUp1;
	public VisualTreasureContent powerUp2;
	public VisualTreasureContent powerUp3;
	public VisualTreasureContent gold;

	/// <summary>
	/// Fixed at 0.4 seconds; it is the Invoke delay between unpausing the chest container and
	/// playing the open animation.
	/// </summary>
	public readonly float delayBetweenPositionAnimationAndOpenAnimation = 0.4f;

	void Awake() {
		// The friend photo stays hidden until SetAndShowProfileImage turns it on.
		chestPhoto.gameObject.SetActive(false);
		Messenger.AddListener<string>("TravelParticleArrived", OnTravelParticleArrived);
	}
	void OnDestroy() {
		Messenger.RemoveListener<string>("TravelParticleArrived", OnTravelParticleArrived);
	}
	void OnTravelParticleArrived(string info){
		if (info == "Gift"){
			if (OnGoToOpenPositionAnimationAndOpenCalback != null) {
				OnGoToOpenPositionAnimationAndOpenCalback();
			}
		}
	}
	public void SetAndShowProfileImage(string friendId) {
		chestPhoto.gameObject.SetActive (true);
		chestPhoto.picture.LoadUserImage (friendId, string.Empty);
		chestPhoto.ShowCheck ();
	}
	public void GoToOpenPositionAnimationAndOpen(Treasure treasure, Transform OpenTreasurePlaceHolder, Action finishedCallback){
		//Setting texts
		bannerText.text = treasure != null ? treasure.GetBannerText() : string.Empty;

		OnGoToOpenPositionAnimationAndOpenCalback = finishedCallback;
		//Enable first visualContent
		ConfigureTreasureContent(treasure);
		chestContainer.paused = false;
		//Invoke open anim 
		Invoke("PlayOpenAnimation", delayBetweenPositionAnimationAndOpenAnimation);
	}

	void ConfigureTreasureContent(Treasure treasure){
		if (treasure != null)
		{
			List<Transform> placeHoldersList = null;
			int nContents = treasure.contents.Count;

			// Two contents use the two-slot placeholders and three use the three-slot ones; the
			// i-th content is parented to the i-th placeholder.
			if (nContents == 2)
				placeHoldersList = placeHoldersX2;
			else if (nContents == 3)
				placeHoldersList = placeHoldersX3;

			//Starts at position 0
			TreasureContent content = null;
			if (nContents > 1) {
				for (int i = 0; i < nContents; i++) {
					content = treasure.contents [i];
					activateVisualContent (content.type, content.amount, placeHoldersList [i]);
				}
			} else {
				// A single content keeps its visual's current parent and position, because no
				// placeholder is passed.
				content = treasure.contents[0];
				activateVisualContent (content.type, content.amount);
			}

			gameObject.SetActive (true);
		}
	}

	void activateVisualContent(TreasureType type, int amount, Transform parent = null){
		VisualTreasureContent visualTreasureContent = null;
		// Each treasure type maps to one fixed visual, so two contents of the same type would both
		// move the same object.
		switch (type) {
		case TreasureType.UNLOCK_POWERUP_1:
			visualTreasureContent = powerUp1;
			break;
		case TreasureType.UNLOCK_POWERUP_2:
			visualTreasureContent = powerUp2;
			break;
		case TreasureType.UNLOCK_POWERUP_3:
			visualTreasureContent = powerUp3;
			break;
		case TreasureType.GOLD:
			visualTreasureContent = gold;
			break;
		}
		if (parent != null) {
			visualTreasureContent.transform.SetParent (parent);
			// Zeroing the local position puts the visual exactly on the placeholder point.
			visualTreasureContent.transform.localPosition = Vector3.zero;
		}
		// An amount of 50 shows "+50"; an amount of 0 or less leaves the amount container as it
		// was.
		if (amount > 0) {
			visualTreasureContent.amountContainer.SetActive (true);
			visualTreasureContent.amountText.text = "+" + amount;
		}
		visualTreasureContent.gameObject.SetActive (true);		
	}

	void PlayOpenAnimation(){
		anim.gameObject.SetActive (true);
		anim.Play (playAnimationName);
	}

	public void Hide(){
		anim.Play (hideAnimationName);
	}
}
