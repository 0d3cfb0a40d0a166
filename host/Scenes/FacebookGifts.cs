// The "FacebookGifts" scene (Friends Island): FacebookGiftsManager, a chest per fbInviteGifts entry (its "Open" and "Hide" clips),
// the friend's gift popover with Collect, the bottom strip of friends invited, the invite list, Back to the map.
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the island in dependency order. The camera and event system come first, then the
		/// manager on "Island". Its two targets are made before the chests, because every chest's
		/// container takes the open target as its destination. The popup, footer strip and popovers
		/// are built after that and stored on the manager's fields.
		/// </summary>
		static void FacebookGifts()
		{
			GameObject root = Build.Obj("FacebookGifts");
			Build.Add<Camera>(Build.Obj("MainCamera", root.transform));
			Build.Add<EventSystem>(Build.Obj("EventSystem", root.transform));
			GameObject ui = Build.Obj("Island", root.transform);
			FacebookGiftsManager manager = Build.Add<FacebookGiftsManager>(ui);
			manager.treasureToOpenTarget = Build.Obj("OpenTarget", ui.transform).transform;
			manager.friendPictureTarget = Build.Obj("PictureTarget", ui.transform).transform;
			// Range(0, 6) gives six chests, named Chest0 to Chest5. ToList runs the Select at
			// once, so all six exist under the island before the popup is added.
			manager.treasuresInIsland = Enumerable.Range(0, 6).Select(i => IslandChest(i, ui.transform, manager.treasureToOpenTarget)).ToList();
			manager.chestPhotoPrefab = Player.Prefab("FriendPhoto");
			// The sprite renderer goes on the object returned by Player.Prefab("FriendPhoto")
			// itself, not on an object in the island.
			Build.Add<SpriteRenderer>(manager.chestPhotoPrefab).sprite = Placeholder("FriendPicture");
			manager.chestPhotoScaleFactor = 0.5f;

			// The chained assignment stores the inactive popup on the manager and also keeps it in
			// a local for the lines below.
			FacebookPopUpGift popUp = manager.facebookPopUpGift = Build.Add<FacebookPopUpGift>(Inactive("FacebookPopUpGift", ui.transform));
			popUp.photo = Build.Obj("Photo", popUp.transform).transform;
			popUp.picture = SpritePicture(popUp.photo);
			popUp.tutorialProfileImage = Placeholder("TutorialPicture");
			// A TextMeshPro can only be assigned here because FacebookPopUpGift declares its own
			// name member of that type; a string name could not hold it.
			popUp.name = Build.Add<TextMeshPro>(Build.Obj("Name", popUp.transform));
			// The press-up handler ignores the button it is given and calls CollectButtonPushed on
			// this popup.
			DebugButton("CollectButton", "COLLECT_BUTTON", popUp.transform).GetComponent<DefaultButton>().EvtOnPressUp += button => popUp.CollectButtonPushed();

			GameObject footer = Build.Obj("Footer", ui.transform);
			FacebookGiftsScrollManager strip = manager.bottomScrollManager = Build.Add<FacebookGiftsScrollManager>(footer);
			// The footer's RectTransform is added after the object is made, and strip.footer keeps
			// it; its anchored position starts 200 units down.
			strip.footer = Build.Add<RectTransform>(footer);
			strip.footer.anchoredPosition = new Vector2(0f, -200f);
			strip.title = Build.Add<TextMeshProUGUI>(Build.Obj("Title", footer.transform));
			Build.Caption(strip.title, "FRIENDS_INVITED_TITLE");
			// The key is not empty, so Label adds LocalizedText just as Caption does for the title
			// above.
			strip.suggestion = Build.Label("Suggestion", "FRIENDS_INVITED_SUGGESTION", footer.transform).gameObject;
			strip.scroll = Build.Add<ScrollRect>(Build.Obj("Scroll", footer.transform));
			strip.scroll.content = Build.Add<RectTransform>(Build.Obj("Content", strip.scroll.transform));
			strip.prefabContentElement = Build.Add<ScrollContentElement>(Player.Prefab("FriendInvited"));
			// The profile image is built under the prefab's own transform, so it belongs to the
			// strip's element prefab.
			strip.prefabContentElement.profileImage = Picture(strip.prefabContentElement.transform);
			Build.UIButton("InviteButton", "INVITE_FRIENDS_WINDOW_TITLE", footer.transform, manager.InviteClicked);

			manager.facebookRequestsPopover = FriendsPopover(ui.transform);
			// The loading popover starts inactive; its one text child carries the
			// CONNECTING_FACEBOOK key.
			manager.facebookLoadingPopover = Build.Add<Popover>(Inactive("FacebookLoadingPopover", ui.transform));
			Build.Label("Text", "CONNECTING_FACEBOOK", manager.facebookLoadingPopover.transform);
			Build.UIButton("BackButton", "BACK_BUTTON", ui.transform, manager.ReturnToMapScene);
		}

		// A chest: the friend's photo with its check, and the chest that flies to the open place and shows its contents.
		static TreasureInIsland IslandChest(int index, Transform parent, Transform openTarget)
		{
			// The index is used only in the object's name.
			GameObject go = Build.Obj("Chest" + index, parent);
			TreasureInIsland chest = Build.Add<TreasureInIsland>(go);
			chest.chestPhoto = Build.Add<ChestPhoto>(Build.Obj("ChestPhoto", go.transform));
			chest.chestPhoto.picture = SpritePicture(chest.chestPhoto.transform);
			chest.chestPhoto.check = Build.Add<SpriteRenderer>(Build.Obj("Check", chest.chestPhoto.transform)).transform;
			chest.chestContainer = Build.Add<TravelParticle>(Build.Obj("Container", go.transform));
			// All six containers share the single open target made in FacebookGifts.
			chest.chestContainer.destination = openTarget;
			chest.chestContainer.particleInfo = "Gift";
			chest.chestContainer.timeToDie = -1f;
			chest.chestContainer.paused = true;
			// The open-chest animator sits on an inactive child of the container, so the banner,
			// contents and places below are grandchildren of the container.
			chest.anim = Build.Add<Animator>(Inactive("OpenChest", chest.chestContainer.transform));
			Build.Add<AnimationEvents>(chest.anim.gameObject);
			// Each assignment inside AddClip stores the name on the chest and passes it as the
			// clip name, so the stored name and the clip always match.
			chest.anim.AddClip(chest.playAnimationName = "Open", 1f);
			// The Deactivate event sits at 0.3 s, the very end of the 0.3 s Hide clip. In Unity an
			// animation event calls the named method on the animator's own object, where
			// AnimationEvents was added above.
			chest.anim.AddClip(chest.hideAnimationName = "Hide", 0.3f, new AnimationEvent { functionName = "Deactivate", time = 0.3f });
			chest.bannerText = Build.Add<TextMeshPro>(Build.Obj("Banner", chest.anim.transform));
			chest.powerUp1 = Content("PowerUp1", chest.anim.transform);
			chest.powerUp2 = Content("PowerUp2", chest.anim.transform);
			chest.powerUp3 = Content("PowerUp3", chest.anim.transform);
			chest.gold = Content("Gold", chest.anim.transform);
			// Range(1, 2) starts at 1, so the two places are PlaceX2_1 and PlaceX2_2. The next
			// line makes PlaceX3_1 to PlaceX3_3 the same way.
			chest.placeHoldersX2 = Enumerable.Range(1, 2).Select(i => Build.Obj("PlaceX2_" + i, chest.anim.transform).transform).ToList();
			chest.placeHoldersX3 = Enumerable.Range(1, 3).Select(i => Build.Obj("PlaceX3_" + i, chest.anim.transform).transform).ToList();
			return chest;
		}

		static FacebookPicture SpritePicture(Transform parent)
		{
			SpriteRenderer image = Build.Add<SpriteRenderer>(Build.Obj("Picture", parent));
			FacebookPicture picture = Build.Add<FacebookPicture>(image.gameObject);
			// The chained assignment makes defaultSprite and the shown sprite the same sprite at
			// the start.
			picture.defaultSprite = image.sprite = Placeholder("DefaultPicture");
			return picture;
		}
	}
}
