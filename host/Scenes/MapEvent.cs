// The "MapEvent" scene: MapUIManager and MapManagerEvent over the event's levels, the river's zones, a layout per event type
// (its "move<N>" clips), the chests' gift (the last chest's look), the congratulations and the ways back to the map; the level window's event titles.
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the event map scene under one root object, which both back-to-map buttons receive
		/// so that leaving can destroy the whole scene.
		/// </summary>
		static void MapEvent()
		{
			GameObject root = Build.Obj("MapEvent");
			Build.Add<Camera>(Build.Obj("MainCamera", root.transform));
			Build.Add<UserProfileRanks>(Build.Obj("UserProfileRanks", root.transform));
			RiverController river = Build.Add<RiverController>(Build.Obj("River", root.transform));
			// Eight river zones, Zone1 to Zone8; their count also sets how many move clips each
			// layout gets below.
			river.zones = Enumerable.Range(1, 8).Select(i => Inactive("Zone" + i, river.transform)).ToArray();

			GameObject ui = Build.Obj("MapUI", root.transform);
			MapUIManager mapUI = Build.Add<MapUIManager>(ui);
			mapUI.levelWindow = LevelWindowPopover(ui.transform, mapUI);
			mapUI.noLivesPopover = Build.Add<NoLivesPopover>(Inactive("NoLivesPopover", ui.transform));
			NoLivesButtons(mapUI.noLivesPopover, GoldStore(ui.transform));
			mapUI.congrat = Build.Add<Animator>(Inactive("Congratulations", ui.transform));
			mapUI.congrat.AddClip("Show", 1f);

			MapManagerEvent manager = Build.Add<MapManagerEvent>(ui);
			manager.mapUIManager = mapUI;
			manager.map = Build.Obj("Levels", root.transform).transform;
			manager.arrow = Build.Obj("Marker", manager.map);
			manager.levelButtonPrefab = LevelButtonTemplate();
			// The chest sprite is hung on the gift of the level button template, not on any placed
			// button.
			GiftFromChest gift = manager.levelButtonPrefab.GetComponent<LevelButtonEvent>().gift;
			SpriteChanger chest = Build.Add<SpriteChanger>(Build.Obj("ChestSprite", gift.transform));
			// The renderer starts with the Chest sprite while the changer holds LastChest, the
			// look the gift can switch to.
			Build.Add<SpriteRenderer>(chest.gameObject).sprite = Placeholder("Chest");
			chest.sprite = Placeholder("LastChest");
			gift.spriteChangers = new[] { chest };
			manager.moveArrowSound = Build.Add<AudioSource>(ui);
			manager.fingerGesturesBlocker = Inactive("FingerGesturesBlocker", root.transform);
			manager.riverController = river;
			manager.particle = Build.Add<ParticleSystem>(Player.Prefab("ZoneParticle"));
			manager.particle.duration = 1f;
			// Three configs, event types 1 to 3, each pairing its congratulations sprite with its
			// own layout object and, in the loop below, that layout's animator.
			manager.configs = Enumerable.Range(1, 3).Select(type => new MapEventConfig { eventType = type, sprite = Placeholder("Congratulations" + type), layout = Build.Obj("Layout" + type, root.transform) }).ToArray();
			foreach (MapEventConfig config in manager.configs)
			{
				config.animator = Build.Add<Animator>(config.layout);
				// One half-second clip per zone, move1 to move8, counted from 1 to match the zone
				// names.
				for (int zone = 1; zone <= river.zones.Length; zone++)
				{
					config.animator.AddClip("move" + zone, 0.5f);
				}
			}
			// The image and text are children of the Congratulations object that the UI manager
			// animates.
			manager.congratulationsImage = Build.Add<Image>(Build.Obj("Image", mapUI.congrat.transform));
			manager.congratulationsText = Build.Label("Text", "", mapUI.congrat.transform);
			manager.levelWindowEvent = Build.Add<LevelWindowEvent>(Inactive("LevelWindowEvent", ui.transform));
			// Two ways back, one in the event level window and one in the map UI, both going to
			// the Map scene.
			BackToMap("LeaveButton", manager.levelWindowEvent.transform, root);
			BackToMap("BackButton", ui.transform, root);
		}

		// The level window's event dressing (the window serves both maps): on the event map it shows the event titles, moves its
		// Play button down and dims its halo.
		static void MapEventDressing(LevelWindow window, GameObject play)
		{
			ConfigureForEvent configure = Build.Add<ConfigureForEvent>(window.gameObject);
			configure.title = Text("Title", window.transform, false);
			Build.Caption(configure.title, "EVENT_LEVEL_TITLE");
			configure.subTitle = Text("SubTitle", window.transform, false);
			Build.Caption(configure.subTitle, "EVENT_LEVEL_SUBTITLE");
			// The Play button comes from the caller, which builds the level window both maps
			// share.
			configure.button = play;
			configure.halo = Build.Add<SpriteRenderer>(Build.Obj("Halo", window.transform));
			configure.halo.sprite = Placeholder("Halo");
		}

		/// <summary>
		/// Makes a leave button: a 2D box collider so gesture picking can hit it, a DefaultButton
		/// for the taps, and BackToDefaultMap set to load Map and destroy the given root.
		/// </summary>
		static void BackToMap(string name, Transform parent, GameObject root)
		{
			GameObject go = Build.Obj(name, parent);
			Build.Add<BoxCollider2D>(go);
			Build.Add<DefaultButton>(go);
			BackToDefaultMap back = Build.Add<BackToDefaultMap>(go);
			back.sceneName = "Map";
			back.toDestroy = root;
		}
	}
}
