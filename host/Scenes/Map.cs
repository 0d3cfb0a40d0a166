// The "Map" scene: MapUIManager and MapManager, the level button template, LevelWindow, NoLivesPopover, the settings popover (sound and Play Games switches, help pages), the scroll and its parallax, the ranks, the store, Facebook, the event button and popup, support and the rate prompt, the debug buttons, the dressing.
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The order of the calls at the end matters: MapStore and MapFriends read the no-lives
		/// popover, MapFriends uses the profile that MapFacebook returns, and MapSettings fills the
		/// settings popover created here.
		/// </summary>
		static void Map()
		{
			GameObject root = Build.Obj("Map");
			// The camera, the permissions and the ranks hang under the same root, named "Map", as
			// the rest of the scene.
			Build.Add<Camera>(Build.Obj("MainCamera", root.transform));
			Build.Add<AndroidPermissions>(Build.Obj("AndroidPermissions", root.transform));
			UserProfileRanks ranks = Build.Add<UserProfileRanks>(Build.Obj("UserProfileRanks", root.transform));
			// Two ranks with adjacent level ranges: levels 1 to 9 fall in RANK_1 and 10 to 19 in
			// RANK_2, so a level such as 12 lies only in the second.
			ranks.ranks.Add(new UserProfileRank { minLevel = 1, maxLevel = 9, rankName = "RANK_1", image = Placeholder("Rank1") });
			ranks.ranks.Add(new UserProfileRank { minLevel = 10, maxLevel = 19, rankName = "RANK_2", image = Placeholder("Rank2") });

			GameObject scrollObject = Build.Obj("Scroll", root.transform);
			Build.Add<BoxCollider2D>(scrollObject).size = new Vector2(6f, 10f);
			VScroll scroll = Build.Add<VScroll>(scrollObject);
			// The bounds are not computed but set by hand; only the lower limit, -20, is given
			// here.
			scroll.calculateBoundsAutomatically = false;
			scroll.minY = -20f;
			// This container is the one transform shared by the level marker, MapManager.map and
			// the MoveMap of the dressing.
			scroll.container = Build.Obj("Levels", scrollObject.transform).transform;
			GameObject marker = Build.Obj("Marker", scroll.container);
			Build.Add<SpriteRenderer>(marker).sprite = Placeholder("Marker");
			Parallax parallax = Build.Add<Parallax>(Build.Obj("Background", root.transform));
			// The parallax is tied to the scroll, and its two cloud sprites are its children.
			parallax.scroll = scroll;
			Build.Add<SpriteRenderer>(Build.Obj("Cloud1", parallax.transform)).sprite = Placeholder("Cloud1");
			Build.Add<SpriteRenderer>(Build.Obj("Cloud2", parallax.transform)).sprite = Placeholder("Cloud2");

			GameObject ui = Build.Obj("MapUI", root.transform);
			MapUIManager mapUI = Build.Add<MapUIManager>(ui);
			// MapUIManager and MapManager share the "MapUI" object, and the manager is handed the
			// UI manager directly.
			MapManager manager = Build.Add<MapManager>(ui);
			manager.map = scroll.container;
			manager.arrow = marker;
			manager.mapUIManager = mapUI;
			// The level button template is built once here and stored as the manager's prefab.
			manager.levelButtonPrefab = LevelButtonTemplate();
			mapUI.rankSpriteTarget = Build.Obj("RankTarget", ui.transform).transform;
			mapUI.levelWindow = LevelWindowPopover(ui.transform, mapUI);
			// Its buttons are added later by MapStore, and its friends list by MapFriends.
			mapUI.noLivesPopover = Build.Add<NoLivesPopover>(Inactive("NoLivesPopover", ui.transform));
			mapUI.settingsPopover = Build.Add<Popover>(Inactive("SettingsPopover", ui.transform));
			// These buttons sit inside the settings popover, whose own close handler is wired to
			// its close button.
			Build.UIButton("ResetButton", "RESET_BUTTON", mapUI.settingsPopover.transform, mapUI.OnClickResetButton);
			Build.UIButton("ContactButton", "CONTACT_BUTTON", mapUI.settingsPopover.transform, mapUI.OnContactButtonClick);
			Build.UIButton("FAQButton", "FAQ_BUTTON", mapUI.settingsPopover.transform, mapUI.OnFAQButtonClick);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", mapUI.settingsPopover.transform, mapUI.settingsPopover.OnClickCloseButton);
			Build.UIButton("SettingsButton", "SETTINGS_BUTTON", ui.transform, mapUI.OnSettingsButtonClick);
			MapStore(mapUI, ui.transform);
			UserProfilePopover profile = MapFacebook(ui.transform);
			MapEventButton(mapUI, ui.transform);
			MapFriends(mapUI, ui.transform, profile);
			MapDebug(mapUI, ui.transform);
			MapSettings(mapUI, manager, ui.transform);
			MapDressing(scroll);
		}

		// The debug buttons: win the current level with 3 stars, win all levels, add power-ups. The fake-purchases
		// toggle (InAppsActivationButton) stays out of the scene: with it a player would get the special offer's gold unpaid.
		static void MapDebug(MapUIManager mapUI, Transform ui)
		{
			// Each debug component is added to a world-space button made by DebugButton; only the
			// power-ups one is a UI button.
			Build.Add<WinLevelDebugButton>(DebugButton("WinLevelButton", "WIN_LEVEL_BUTTON", ui));
			Build.Add<WinAllLevelsDebugButton>(DebugButton("WinAllLevelsButton", "WIN_ALL_LEVELS_BUTTON", ui));
			Build.UIButton("AddPowerUpsButton", "ADD_POWERUPS_BUTTON", ui, mapUI.OnClickAddPowerUpsButton);
		}

		/// <summary>
		/// A world-space button: a BoxCollider2D, a DefaultButton and a TextMeshPro label child; it
		/// is also reused for the message share button.
		/// </summary>
		static GameObject DebugButton(string name, string label, Transform parent)
		{
			GameObject go = Build.Obj(name, parent);
			Build.Add<BoxCollider2D>(go);
			Build.Add<DefaultButton>(go);
			Build.Caption(Build.Add<TextMeshPro>(Build.Obj("Label", go.transform)), label);
			return go;
		}

		// The settings popover's switches (sound, Google Play Games) and help pages; the support button with its unread
		// count, and the rate prompt it shows on the map's opening.
		static void MapSettings(MapUIManager mapUI, MapManager manager, Transform ui)
		{
			Transform settings = mapUI.settingsPopover.transform;
			SwitchButton sound = Switch("SoundSwitch", "SOUND_ON", "SOUND_OFF", settings);
			// The sound switch is given the preference key "AudioOn" and the message
			// "SwitchOnAudio".
			sound.prefsKey = "AudioOn";
			sound.message = "SwitchOnAudio";
			// The sign-in component goes on the same object as the switch, so both share its
			// collider and on/off labels.
			Build.Add<GPGSSignInButton>(Switch("GPGSSwitch", "GPGS_SIGN_IN", "GPGS_SIGN_OUT", settings).gameObject);
			HelpPopover help = Build.Add<HelpPopover>(Inactive("HelpPopover", ui));
			// Pages and indicators are both mapped from this one array, so their counts always
			// match (three each); index 0 gives "Page1" and "Indicator1".
			string[] pages = { "HELP_PAGE_1", "HELP_PAGE_2", "HELP_PAGE_3" };
			help.pages = pages.Select((text, i) => Build.Label("Page" + (i + 1), text, help.transform).gameObject).ToArray();
			help.indicators = pages.Select((text, i) => Build.Obj("Indicator" + (i + 1), help.transform)).ToArray();
			Build.UIButton("PrevButton", "PREVIOUS_BUTTON", help.transform, help.Prev);
			Build.UIButton("NextButton", "NEXT_BUTTON", help.transform, help.Next);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", help.transform, help.OnClickCloseButton);
			// The help popover is opened from a button placed inside the settings popover, not on
			// the map UI.
			Build.UIButton("HelpButton", "HELP_BUTTON", settings, help.Show);

			RateAppPopover rate = Build.Add<RateAppPopover>(Inactive("RateAppPopover", ui));
			Build.Label("Text", "RATE_APP_MESSAGE", rate.transform);
			Build.UIButton("RateButton", "RATE_BUTTON", rate.transform, rate.OnClickRate);
			Build.UIButton("LaterButton", "LATER_BUTTON", rate.transform, rate.OnClickCloseButton);
			// Created with no handler, because the HelpshiftButton the listener calls only exists
			// after the next line.
			Button support = Build.UIButton("SupportButton", "SUPPORT_BUTTON", ui, null);
			HelpshiftButton helpshift = manager.helpshiftButton = Build.Add<HelpshiftButton>(support.gameObject);
			support.onClick.AddListener(helpshift.ShowFAQ);
			// The badge and its number text hang under the support button.
			helpshift.badge = Inactive("Badge", support.transform);
			helpshift.badgeNumber = Text("Number", helpshift.badge.transform, true);
			// The levels 11 and 12 are handed to the support button together with the rate popover
			// it is to show.
			helpshift.levelsToShowRateUs = new[] { 11, 12 };
			helpshift.rateAppPopUp = rate;
		}

		// A switch: its on and off states (labels), a collider for the finger's tap.
		static SwitchButton Switch(string name, string onText, string offText, Transform parent)
		{
			// Each switch gets two TextMeshPro children, "On" and "Off", whose game objects become
			// the switch's two states.
			GameObject go = Build.Obj(name, parent);
			Build.Add<BoxCollider2D>(go);
			SwitchButton button = Build.Add<SwitchButton>(go);
			TextMeshPro on = Text("On", go.transform, true), off = Text("Off", go.transform, true);
			Build.Caption(on, onText);
			Build.Caption(off, offText);
			button.on = on.gameObject;
			button.off = off.gameObject;
			return button;
		}

		// Dressing: the map's levels can be set moving up on their own (off, as in play).
		static void MapDressing(VScroll scroll)
		{
			// The MoveMap goes on the level container itself, with a velocity of 0.5.
			Build.Add<MoveMap>(scroll.container.gameObject).velocity = 0.5f;
		}

		// The event button (its time left under it) and the event popup: name, description, rewards, the time to the start,
		// Play into the event map.
		static void MapEventButton(MapUIManager mapUI, Transform ui)
		{
			PopUpEventController popUp = Build.Add<PopUpEventController>(Build.Obj("EventPopup", ui));
			Transform t = popUp.transform;
			// The popup's animator gets two clips, "Show" and "Hide", each 0.3 seconds long.
			popUp.anim = Build.Add<Animator>(popUp.gameObject);
			popUp.anim.AddClip("Show", 0.3f);
			popUp.anim.AddClip("Hide", 0.3f);
			popUp.background = Build.Obj("Background", t);
			popUp.eventName = Build.Label("Name", "", t);
			popUp.description = Build.Label("Description", "", t);
			popUp.staticElement = Inactive("Rewards", t);
			// Three award images, Award1 to Award3, under the rewards group; indices 0 to 2 map to
			// award1 to award3, and each gets a Count label.
			Image[] awards = Enumerable.Range(1, 3).Select(i => Build.Add<Image>(Inactive("Award" + i, popUp.staticElement.transform))).ToArray();
			popUp.award1 = awards[0];
			popUp.award2 = awards[1];
			popUp.award3 = awards[2];
			popUp.award1Count = Build.Label("Count", "", awards[0].transform);
			popUp.award2Count = Build.Label("Count", "", awards[1].transform);
			popUp.award3Count = Build.Label("Count", "", awards[2].transform);
			// The countdown group: a title captioned EVENT_STARTS_IN and an empty countdown label.
			Transform coming = Build.Obj("Coming", t).transform;
			popUp.titleInactiveInfo = Build.Label("Title", "EVENT_STARTS_IN", coming);
			popUp.inactiveInfo = Build.Label("Countdown", "", coming);
			// The popup's Play button calls the map UI's event handler, and the button is kept as
			// popUp.play.
			popUp.play = Build.UIButton("PlayButton", "PLAY_BUTTON", t, mapUI.OnClickEventButton);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", t, popUp.Close);

			EventManager events = Build.Add<EventManager>(Build.Obj("EventManager", ui));
			events.popUp = popUp;
			// This image is added to the popup's own object, not to a child.
			events.popUpImage = Build.Add<Image>(popUp.gameObject);
			// The event button opens the popup, and its image and time label are kept by the event
			// manager.
			events.eventButton = Build.UIButton("EventButton", "EVENT_BUTTON", ui, popUp.Open);
			events.buttonImage = events.eventButton.image;
			events.timeR = Build.Label("Time", "", events.eventButton.transform);
			events.powerUpGold = Placeholder("Gold");
			events.powerUpPincer = Placeholder("Pincer");
			events.powerUpABC = Placeholder("ExtraLetters");
			events.powerUpMoves = Placeholder("Shuffle");
			events.rankVisual = Placeholder("Rank");
			// One configuration for each of the event types 2 and 3; type 2, for example, gets the
			// sprites "EventButton2" and "EventPopup2".
			events.configs = new[] { 2, 3 }.Select(type => new EventTypeConfig { eventType = type, buttonSprite = Placeholder("EventButton" + type), popUpSprite = Placeholder("EventPopup" + type) }).ToArray();
		}

		// The store's part of the map: the gold store, the no-lives popover's buttons, the special offer and its button.
		static void MapStore(MapUIManager mapUI, Transform ui)
		{
			GoldStorePopover store = GoldStore(ui);
			// The no-lives popover is given the same store, so both lead to one gold store.
			NoLivesButtons(mapUI.noLivesPopover, store);

			SpecialOfferPopover offer = Build.Add<SpecialOfferPopover>(Inactive("SpecialOfferPopover", ui));
			// The offer takes the store's loading and error popovers, so the store, the offer and
			// the no-lives popover all use the same two objects.
			offer.storeLoading = store.storeLoading;
			offer.errorPopover = store.errorPopover;
			GameObject content = Inactive("Offer", offer.transform);
			// All five texts of the offer view hang under the "Offer" content group.
			offer.specialOfferView = new SpecialOfferView { objectToActivate = content, countDown = Text("CountDown", content.transform, true),
				discount = Text("Discount", content.transform, true), goldAmount = Text("Gold", content.transform, true),
				price = Text("Price", content.transform, true), oldPrice = Text("OldPrice", content.transform, true) };
			// Buy sits inside the content group, while Close sits on the popover itself.
			Build.UIButton("BuyButton", "BUY_BUTTON", content.transform, offer.OnClickBuy);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", offer.transform, offer.OnClickCloseButton);
			Build.UIButton("SpecialOfferButton", "SPECIAL_OFFER_BUTTON", ui, offer.Show);
		}

		// The no-lives popover's buttons and the store popovers it opens (map and game).
		static void NoLivesButtons(NoLivesPopover noLives, GoldStorePopover store)
		{
			noLives.goldStore = store;
			// The loading and error popovers are the ones created by GoldStore.
			noLives.loading = store.storeLoading;
			noLives.errorPopover = store.errorPopover;
			Build.UIButton("RefillButton", "REFILL_LIVES_BUTTON", noLives.transform, noLives.OnClickBuyRefill);
			Build.UIButton("MoreLivesButton", "MORE_LIVES_BUTTON", noLives.transform, noLives.OnClickBuyMoreLives);
			// The video button is a world-space button, not a UI one: collider, caption and a
			// DefaultButton whose press-up calls the popover and ignores the button argument.
			noLives.videoAdsButton = Build.Obj("VideoButton", noLives.transform);
			Build.Add<BoxCollider2D>(noLives.videoAdsButton);
			Build.Caption(Build.Add<TextMeshPro>(noLives.videoAdsButton), "WATCH_VIDEO_BUTTON");
			Build.Add<DefaultButton>(noLives.videoAdsButton).EvtOnPressUp += button => noLives.OnClickWatchVideo();
			Build.UIButton("AskFriendsButton", "ASK_FRIENDS_BUTTON", noLives.transform, noLives.OnClickAskFriends);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", noLives.transform, noLives.OnClickCloseButton);
		}

		// The gold store (a pack row template: gold and price), with the loading and message popovers it shows.
		static GoldStorePopover GoldStore(Transform parent)
		{
			GoldStorePopover store = Build.Add<GoldStorePopover>(Inactive("GoldStorePopover", parent));
			store.balance = Text("Balance", store.transform, true);
			// The pack row template sits under a "Packs" child; only its DefaultButton is stored,
			// and its Gold and Price texts are not kept in fields.
			GameObject pack = Inactive("Pack", Build.Obj("Packs", store.transform).transform);
			Build.Add<BoxCollider2D>(pack);
			store.packTemplate = Build.Add<DefaultButton>(pack);
			Text("Gold", pack.transform, true);
			Text("Price", pack.transform, true);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", store.transform, store.OnClickCloseButton);
			// The loading and error popovers are created under the parent, as siblings of the
			// store rather than inside it.
			store.storeLoading = Build.Add<Popover>(Inactive("StoreLoading", parent));
			store.errorPopover = Build.Add<ErrorPopover>(Inactive("ErrorPopover", parent));
			store.errorPopover.text = Text("Text", store.errorPopover.transform, true);
			// The error popover's close button is captioned OK_BUTTON.
			Build.UIButton("CloseButton", "OK_BUTTON", store.errorPopover.transform, store.errorPopover.OnClickCloseButton);
			return store;
		}

		// Facebook on the map: the connect button (it starts the SDK), the like button, the profile button and popover with the word ranking.
		static UserProfilePopover MapFacebook(Transform ui)
		{
			GameObject connect = Build.Obj("FacebookButton", ui);
			Build.Add<BoxCollider2D>(connect);
			Build.Add<DefaultButton>(connect);
			FacebookButton facebook = Build.Add<FacebookButton>(connect);
			facebook.text = Build.Add<TextMeshPro>(Build.Obj("Label", connect.transform));
			// The container name "Map" is the same as the name of the scene's root object.
			facebook.containerName = "Map";

			FacebookLikeButton like = Build.Add<FacebookLikeButton>(Build.Obj("FacebookLikeButton", ui));
			Build.Add<BoxCollider2D>(like.gameObject);
			// The like button has two layouts, each a TextMeshPro object; the caption is set
			// through GetComponent on the object just added.
			like.defaultLayout = Build.Add<TextMeshPro>(Build.Obj("Like", like.transform)).gameObject;
			Build.Caption(like.defaultLayout.GetComponent<TextMeshPro>(), "LIKE_US");
			like.incentiviseLayout = Build.Add<TextMeshPro>(Build.Obj("LikeForGold", like.transform)).gameObject;
			Build.Caption(like.incentiviseLayout.GetComponent<TextMeshPro>(), "LIKE_US_FOR_GOLD");

			UserProfilePopover profile = Build.Add<UserProfilePopover>(Inactive("UserProfilePopover", ui));
			Transform t = profile.transform;
			profile.facebookPicture = Picture(t);
			profile.userName = Build.Label("UserName", "", t);
			profile.rankName = Build.Label("RankName", "", t);
			profile.levelText = Build.Label("Level", "", t);
			profile.numStarsText = Build.Label("Stars", "", t);
			profile.rankProgressionText = Build.Label("RankProgression", "", t);
			profile.rankImage = Build.Add<Image>(Build.Obj("RankImage", t));
			profile.rankSlider = Build.Add<Slider>(Build.Obj("RankSlider", t));
			profile.badgeContainer = Build.Obj("Badges", t);
			profile.badgeContainerGPGS = Build.Obj("BadgesGPGS", t);
			Build.UIButton("AchievementsButton", "ACHIEVEMENTS_BUTTON", profile.badgeContainerGPGS.transform, profile.OnAchievementsClicked);
			profile.rankingContainer = Build.Obj("Ranking", t).transform;
			// The ranking's row template is built once by RankingRowTemplate.
			profile.highScorePrefab = RankingRowTemplate();
			// The no-Facebook message and the invite group both sit inside the ranking container;
			// MapFriends later adds the Invite button to the invite group.
			profile.noFacebook = Build.Obj("NoFacebook", profile.rankingContainer);
			Build.UIButton("ConnectButton", "CONNECT_FACEBOOK_BUTTON", profile.noFacebook.transform, profile.OnConnectClicked);
			profile.invite = Build.Obj("Invite", profile.rankingContainer);
			// The two tabs call the same method, with true for best words and false for longest
			// words.
			Build.UIButton("BestWordsTab", "BEST_WORDS_TAB", t, () => profile.UpdateRanking(true));
			Build.UIButton("LongestWordsTab", "LONGEST_WORDS_TAB", t, () => profile.UpdateRanking(false));
			Build.UIButton("CloseButton", "CLOSE_BUTTON", t, profile.OnClickCloseButton);
			Build.UIButton("ProfileButton", "PROFILE_BUTTON", ui, profile.Show);
			return profile;
		}

		// Friends on the map: the friends list the no-lives popover asks (lives) and the profile's Invite opens (its popover hides
		// by a clip first), the notifications button with its badge and popover, the Friends Island button, the message share button.
		static void MapFriends(MapUIManager mapUI, Transform ui, UserProfilePopover profile)
		{
			// One friends list is built and shared: the no-lives popover and the profile popover
			// get the same instance.
			mapUI.noLivesPopover.facebookRequestsPopover = FriendsPopover(ui);
			profile.facebookRequestsPopover = mapUI.noLivesPopover.facebookRequestsPopover;
			// The profile's "Hide" clip lasts 0.5 seconds.
			Build.Add<Animator>(profile.gameObject).AddClip("Hide", 0.5f);
			Build.UIButton("InviteButton", "INVITE_FRIENDS_WINDOW_TITLE", profile.invite.transform, profile.OnInviteClicked);
			FacebookGiftMapButton island = Build.Add<FacebookGiftMapButton>(Build.Obj("FacebookGiftMapButton", ui));
			// Only the button's game object is stored as fbButton; its click goes to the map UI's
			// Facebook gifts handler.
			island.fbButton = Build.UIButton("FriendsIslandButton", "FRIENDS_ISLAND_BUTTON", island.transform, mapUI.OnClickFacebookGiftsButton).gameObject;
			Build.Add<MessagesShareButton>(DebugButton("MessagesShareButton", "SHARE_BUTTON", ui));
			NotificationsPopover popover = Build.Add<NotificationsPopover>(Inactive("NotificationsPopover", ui));
			popover.noDataMessage = Build.Label("NoData", "NO_NOTIFICATIONS", popover.transform).gameObject;
			popover.noFacebookMessage = Build.Obj("NoFacebook", popover.transform);
			Build.UIButton("ConnectButton", "CONNECT_FACEBOOK_BUTTON", popover.noFacebookMessage.transform, popover.OnFacebookButtonClicked);
			popover.messagesContainer = Build.Obj("Messages", popover.transform).transform;
			// The notification row template is built through Player.Prefab and filled on the spot.
			GameObject row = popover.notificationPrefab = Player.Prefab("Notification");
			Notification notification = Build.Add<Notification>(row);
			notification.picture = Picture(row.transform);
			notification.message = Build.Label("Message", "", row.transform);
			notification.button = Build.UIButton("Button", "", row.transform, notification.OnButtonClicked);
			// The label is taken as the Text on the button's first child; the button is built with
			// an empty caption.
			notification.buttonText = notification.button.transform.GetChild(0).GetComponent<Text>();
			Build.UIButton("CloseButton", "CLOSE_BUTTON", popover.transform, popover.OnClickCloseButton);

			// Built with no handler; the listener is added once the NotificationsButton component
			// exists.
			Button open = Build.UIButton("NotificationsButton", "NOTIFICATIONS_BUTTON", ui, null);
			NotificationsButton button = Build.Add<NotificationsButton>(open.gameObject);
			button.badge = Build.Obj("Badge", open.transform);
			// The notification count text sits on the badge object itself.
			button.numNotifications = Build.Add<TextMeshPro>(button.badge);
			button.notificationsPopover = popover;
			open.onClick.AddListener(button.OnButtonClicked);
		}

		// The friends list (a row template: picture, name, tick, invite and life icons; a press ticks or unticks), its send,
		// select-all, more-friends and close buttons. The no-lives popovers of the map and the game ask it.
		static FacebookRequestsPopover FriendsPopover(Transform parent)
		{
			FacebookRequestsPopover popover = Build.Add<FacebookRequestsPopover>(Inactive("FacebookRequestsPopover", parent));
			Transform t = popover.transform;
			// Hidden by its clip: "invite more friends" reopens it as the invite list once the clip ends.
			Build.Add<Animator>(popover.gameObject).AddClip("Hide", 0.3f);
			popover.titleText = Build.Label("Title", "", t);
			popover.noFriendsPlayingText = Build.Label("NoFriends", "NO_FRIENDS_PLAYING", t).gameObject;
			popover.scrollView = Build.Add<ScrollRect>(Build.Obj("Scroll", t));
			// The ScrollRect's content and scrollViewContent are the same RectTransform, which
			// also carries the rows' layout group.
			popover.scrollView.content = Build.Add<RectTransform>(Build.Obj("Content", popover.scrollView.transform));
			popover.scrollViewContent = popover.scrollView.content;
			popover.friendsListLayoutGroup = Build.Add<VerticalLayoutGroup>(popover.scrollViewContent.gameObject);
			// The friend row template: an Image and a Button on the row itself, whose click goes
			// to the row's own OnClick.
			GameObject row = popover.FacebookRequestsFriendPrefab = Player.Prefab("FacebookRequestsFriend");
			FacebookRequestsFriend friend = Build.Add<FacebookRequestsFriend>(row);
			Build.Add<Image>(row);
			Build.Add<Button>(row).onClick.AddListener(friend.OnClick);
			friend.picture = Picture(row.transform);
			friend.userName = Build.Label("Name", "", row.transform);
			friend.tick = Build.Add<Image>(Build.Obj("Tick", row.transform)).gameObject;
			friend.inviteIcon = Build.Obj("InviteIcon", row.transform);
			friend.liveIcon = Build.Obj("LifeIcon", row.transform);
			popover.moreFriendsGameObject = Inactive("MoreFriends", t);
			Build.UIButton("InviteMoreButton", "INVITE_MORE_FRIENDS_BUTTON", popover.moreFriendsGameObject.transform, popover.OnClickInviteMoreFriends);
			// The select-all tick is a child of the select-all button.
			popover.selectAllTick = Build.Obj("SelectAllTick", Build.UIButton("SelectAllButton", "SELECT_ALL_BUTTON", t, popover.OnClickSelectAllButton).transform);
			// The send button is built with an empty caption; its label Text, taken from the
			// button's first child, is kept for the popover to set.
			popover.confirmButtonText = Build.UIButton("SendButton", "", t, popover.OnClickSendButton).transform.GetChild(0).GetComponent<Text>();
			Build.UIButton("CloseButton", "CLOSE_BUTTON", t, popover.OnClickCloseButton);
			return popover;
		}

		static FacebookPicture Picture(Transform parent)
		{
			Image image = Build.Add<Image>(Build.Obj("Picture", parent));
			FacebookPicture picture = Build.Add<FacebookPicture>(image.gameObject);
			// The picture's default sprite and the image's starting sprite are the same
			// placeholder instance.
			picture.defaultSprite = image.sprite = Placeholder("DefaultPicture");
			picture.defaultSpriteUI = image;
			return picture;
		}

		// A ranking row: its word laid out as letter views (letter, score, background by type).
		static GameObject RankingRowTemplate()
		{
			// A nested template: the row holds a WordLayoutGroup whose own template is the letter
			// view built below.
			GameObject row = Player.Prefab("WordHighScore");
			Build.Add<RectTransform>(row);
			BestWordScore score = Build.Add<BestWordScore>(row);
			score.wordLayoutGroup = Build.Add<WordLayoutGroup>(Build.Obj("Word", row.transform));
			Build.Add<RectTransform>(score.wordLayoutGroup.gameObject);
			GameObject letter = score.wordLayoutGroup.bestWordScoreViewPrefab = Player.Prefab("BestWordLetterView");
			Build.Add<RectTransform>(letter);
			BestWordLetterView view = Build.Add<BestWordLetterView>(letter);
			view.image = Build.Add<Image>(letter);
			view.letterText = Build.Label("Letter", "", letter.transform);
			view.scoreContainer = Build.Obj("Score", letter.transform);
			view.scoreText = Build.Label("Text", "", view.scoreContainer.transform);
			// One background object per LetterType, each named after the value followed by
			// "Background".
			view.sprites = Values<LetterType>().Select(type => new BestWordLetterViewSprite { type = type, background = Build.Obj(type + "Background", letter.transform) }).ToArray();
			return row;
		}

		static LevelWindow LevelWindowPopover(Transform parent, MapUIManager mapUI)
		{
			LevelWindow window = Build.Add<LevelWindow>(Inactive("LevelWindow", parent));
			window.levelNumber = Build.Add<TextMeshPro>(Build.Obj("Number", window.transform));
			window.description = Build.Add<TextMeshPro>(Build.Obj("Description", window.transform));
			window.stars = StarsOf(window.transform);
			Button play = Build.UIButton("PlayButton", "PLAY_BUTTON", window.transform, mapUI.OnClickPlayButton);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", window.transform, mapUI.OnClickCloseButton);
			// The Play button's game object is handed on to MapEventDressing together with the
			// window.
			MapEventDressing(window, play.gameObject);
			return window;
		}

		// A level button: number, type icon, stars, chest with its banner, and the chest's gift (its "Show" clip ends with "CollectGift").
		static GameObject LevelButtonTemplate()
		{
			GameObject go = Player.Prefab("LevelButton");
			Build.Add<SpriteRenderer>(go);
			Build.Add<BoxCollider2D>(go);
			Build.Add<DefaultButton>(go);
			LevelButtonEvent button = Build.Add<LevelButtonEvent>(go);
			// showInfo is on for the template, so every button made from it starts with it on.
			button.showInfo = true;
			button.bubble = Build.Obj("Bubble", go.transform);
			button.bubbleShadow = Build.Obj("BubbleShadow", go.transform);
			button.levelNumber = Build.Add<TextMeshPro>(Build.Obj("Number", go.transform));
			button.iconRenderer = Build.Add<SpriteRenderer>(Build.Obj("Icon", go.transform));
			// Each LevelType value gets three placeholder sprites named from the value: "Icon",
			// "WonIcon" and "HardIcon" appended.
			button.icons = Values<LevelType>().Select(type => new LevelButtonIcon
				{ type = type, defaultSprite = Placeholder(type + "Icon"), wonSprite = Placeholder(type + "WonIcon"), hardLevelSprite = Placeholder(type + "HardIcon") }).ToArray();
			button.stars = StarsOf(go.transform);
			button.chest = Build.Obj("Chest", go.transform);
			Animator chest = Build.Add<Animator>(button.chest);
			// The chest gets two clips: "chest_open" of 0.5 seconds and "chest_hidden" of 0.1
			// seconds.
			chest.AddClip("chest_open", 0.5f);
			chest.AddClip("chest_hidden", 0.1f);
			button.bannerText = Build.Add<TextMeshPro>(Build.Obj("Banner", button.chest.transform));
			button.rankChestPosition = Build.Obj("RankChestPosition", go.transform).transform;

			GameObject holder = Build.Obj("GiftHolder", go.transform);
			// The holder's TravelParticle is set to "Gift" with timeToDie -1.
			TravelParticle travel = Build.Add<TravelParticle>(holder);
			travel.particleInfo = "Gift";
			travel.timeToDie = -1;
			GiftFromChest gift = button.gift = Build.Add<GiftFromChest>(Inactive("Gift", holder.transform));
			Build.Add<AnimationEvents>(gift.gameObject);
			Animator animator = Build.Add<Animator>(gift.gameObject);
			// The event time equals the clip length, 2 seconds, so "Broadcast" with "CollectGift"
			// fires as Show ends; Hide's "Deactivate" likewise fires at its end, 0.5.
			animator.AddClip("Show", 2f, new AnimationEvent { functionName = "Broadcast", stringParameter = "CollectGift", time = 2f });
			animator.AddClip("Hide", 0.5f, new AnimationEvent { functionName = "Deactivate", time = 0.5f });
			// Show is the animator's default state.
			animator.defaultState = "Show";
			gift.powerUp1 = Content("PowerUp1", gift.transform);
			gift.powerUp2 = Content("PowerUp2", gift.transform);
			gift.powerUp3 = Content("PowerUp3", gift.transform);
			gift.gold = Content("Gold", gift.transform);
			gift.rankVisual = Content("Rank", gift.transform);
			gift.rankVisual.rankSprite = Build.Add<SpriteRenderer>(Build.Obj("RankSprite", gift.rankVisual.transform));
			Build.Add<TravelParticle>(gift.rankVisual.gameObject).particleInfo = "Rank";
			// Two placeholders for the two-item layout, PlaceX2_1 and PlaceX2_2, and three for the
			// three-item one, PlaceX3_1 to PlaceX3_3.
			gift.placeHoldersX2 = Enumerable.Range(1, 2).Select(i => Build.Obj("PlaceX2_" + i, gift.transform).transform).ToList();
			gift.placeHoldersX3 = Enumerable.Range(1, 3).Select(i => Build.Obj("PlaceX3_" + i, gift.transform).transform).ToList();
			gift.background = Inactive("Background", gift.transform);
			gift.subT = Build.Add<TextMeshPro>(Build.Obj("Subtitle", gift.transform));
			gift.bannerText = Build.Add<TextMeshPro>(Build.Obj("Banner", gift.transform));
			// An empty array is given rather than leaving the field unset.
			gift.spriteChangers = new SpriteChanger[0];
			return go;
		}

		static VisualTreasureContent Content(string name, Transform parent)
		{
			// Each treasure content holds its amount text inside an amount container.
			VisualTreasureContent content = Build.Add<VisualTreasureContent>(Inactive(name, parent));
			content.amountContainer = Inactive("AmountContainer", content.transform);
			content.amountText = Build.Add<TextMeshPro>(Build.Obj("Amount", content.amountContainer.transform));
			return content;
		}

		static Stars StarsOf(Transform parent)
		{
			Stars stars = Build.Add<Stars>(Build.Obj("Stars", parent));
			// Three star objects, Star1 to Star3, in that order in the array.
			stars.stars = Enumerable.Range(1, 3).Select(i => Inactive("Star" + i, stars.transform)).ToArray();
			return stars;
		}

		static Sprite Placeholder(string name)
		{
			// Each call creates a new 1x1 texture and sprite covering the whole texture, pivoted
			// at its bottom-left corner, so two calls with the same name still give distinct
			// sprites.
			Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			sprite.name = name;
			return sprite;
		}
	}
}
