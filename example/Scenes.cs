// The host's scene builders: they create the game objects and components that the game's scenes hold
// and set their inspector fields, as the Unity editor would. The engine stand-in runs them on a load.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Plays the editor's part: builds each scene's objects in code and fills their inspector
	/// fields before the game's scripts use them.
	/// </summary>
	public static class Scenes
	{
		/// <summary>Registers the scene builders, creates the objects that live through scene loads,
		/// then loads "Main".</summary>
		public static void Start()
		{
			// The builder is registered before any load, so LoadScene can call Build.
			Engine.SceneBuilder = Build;
			// The startup objects come before Main, because BuildMain reads GlobalMain's game
			// data.
			Engine.Build(BuildStartup);
			Engine.LoadScene("Main");
		}

		/// <summary>"Main" is the menu; any other name is a track.</summary>
		public static void Build(string name)
		{
			if (name == "Main")
				BuildMain();
			else
				BuildTrack(name);
		}

		public static void BuildStartup()
		{
			GameSettings settings = Create("GameSettings").AddComponent<GameSettings>();
			settings.MonetaryAndroidItems = new List<MonetaryItem>();
			// Six Android packs keyed coins_pack_1 to coins_pack_6, e.g. coins_pack_3 gives 6000;
			// the iOS list stays empty.
			int[] packCoins = { 1000, 2500, 6000, 15000, 40000, 100000 };
			for (int i = 0; i < packCoins.Length; i++)
				settings.MonetaryAndroidItems.Add(new MonetaryItem { Key = "coins_pack_" + (i + 1), Value = packCoins[i] });
			settings.MonetaryIOSItems = new List<MonetaryItem>();
			settings.AndroidMarketKey = "MARKET-PUBLIC-KEY";
			settings.AndroidFacebookURL = "https://example.com/tractor-racing/facebook";
			settings.AndroidMoreGamesURL = "https://example.com/tractor-racing/more-games";
			settings.AdTapsyAndroidAppID = "ADTAPSY-ANDROID-APP-ID";
			settings.AdTapsyIOSAppID = "ADTAPSY-IOS-APP-ID";
			settings.AdTapsyRewardedVideoAmount = 10;
			settings.AdTapsyMinElapsedTimeBetweenAdsInSeconds = 30;

			// The billing listener comes first, so that it listens before GlobalMain asks billing.
			IABEventListenerBehaviour listener = Create("IABEventListener").AddComponent<IABEventListenerBehaviour>();
			// The settings are filled before GlobalMain is given them, and the listener is linked
			// back to GlobalMain.
			GlobalMain global = Create("GlobalMain").AddComponent<GlobalMain>();
			global.gameSettings = settings;
			listener.mGm = global;

			Create("TapJoyBehaviour").AddComponent<TapJoyBehaviour>();

			// The banner object is a child of iADBehaviour's object and carries AdMobBanner, which
			// receives the banner messages by name.
			iADBehaviour banner = Create("iADBehaviour").AddComponent<iADBehaviour>();
			banner.AdMobPrefab = Create("AdMob", banner.gameObject);
			banner.AdMobPrefab.AddComponent<AdMobBanner>();
		}

		public static void BuildMain()
		{
			Create("MainMusic").AddComponent<AudioSource>();
			Create("ButtonSound").AddComponent<AudioSource>();

			GameObject root = Create("UI Root");
			// All menu panels hang under UI Root; the message and loading panels start inactive
			// and the others active.
			MainMenu menu = Create("MainMenu", root).AddComponent<MainMenu>();
			menu.nguiMainMenu = Panel("MainMenuPanel", root);
			menu.nguiOptionsMenu = Panel("OptionsPanel", root);
			menu.nguiCreditsMenu = Panel("CreditsPanel", root);
			menu.nguiTrackSelectionMenu = Panel("TrackSelectionPanel", root);
			menu.nguiCoinShopMenu = Panel("CoinShopPanel", root);
			menu.nguiMessagePanel = Panel("MessagePanel", root, false);
			menu.nguiLoadingPanel = Panel("LoadingPanel", root, false);
			// The main, track selection and coin shop panels each get a label named CoinsLabel, so
			// Find needs a path such as MainMenuPanel/CoinsLabel to pick one.
			menu.PlayerCoinsLabelList = new[] { menu.nguiMainMenu, menu.nguiTrackSelectionMenu, menu.nguiCoinShopMenu }.Select(p => Label("CoinsLabel", p)).ToArray();
			menu.MessagesPanelLabel = Label("MessageLabel", menu.nguiMessagePanel);
			menu.LoadintTrackLabel = Label("LoadingLabel", menu.nguiLoadingPanel);

			// The same helper fills the menu's option fields and, in BuildLevelGUI, the race's.
			OptionsWidgets(menu.nguiOptionsMenu, out menu.nguiSoundFxSlider, out menu.nguiMusicSlider, out menu.nguiToggleHQTerrain,
				out menu.nguiToggleTiltSteering, out menu.nguiTiltSteeringContainer, out menu.nguiTiltSlider);

			GameObject tracks = menu.nguiTrackSelectionMenu;
			menu.nguiToggleReverseSelector = Create("ReverseToggle", tracks).AddComponent<UIToggle>();
			menu.nguiUnlockAllSmallButton = Create("UnlockAllSmallButton", tracks);
			// Each list is a UIPanel object with a grid child, and the grid's object also carries
			// the UICenterOnChild used by the center command, e.g. "center NormalGrid <item>".
			menu.NormalMapListPanel = Panel("NormalList", tracks).GetComponent<UIPanel>();
			menu.nguiNormalTrackListGrid = Create("NormalGrid", menu.NormalMapListPanel.gameObject).AddComponent<UIGrid>();
			menu.NormalMapCenterOnChield = menu.nguiNormalTrackListGrid.gameObject.AddComponent<UICenterOnChild>();
			menu.ReverseMapListPanel = Panel("ReverseList", tracks).GetComponent<UIPanel>();
			menu.nguiReverseTrackListGrid = Create("ReverseGrid", menu.ReverseMapListPanel.gameObject).AddComponent<UIGrid>();
			menu.ReverseMapCenterOnScreen = menu.nguiReverseTrackListGrid.gameObject.AddComponent<UICenterOnChild>();
			menu.PlayLevelButton = Create("PlayButton", tracks);
			menu.UnlockLevelButton = Create("UnlockButton", tracks);
			menu.UnlockAllLevelButton = Create("UnlockAllButton", tracks);
			menu.PlayUnlockInfoLabel = Label("InfoLabel", tracks);

			// The track item prefab waits under an inactive holder, as an asset would.
			GameObject item = Create("TrackItem", Create("Prefabs", null, false));
			TrackItemBehaviour behaviour = item.AddComponent<TrackItemBehaviour>();
			behaviour.TrackLevelLabel = Label("TrackLabel", item);
			// Four star images, Stars0 to Stars3.
			behaviour.TrackLevelStarImages = Enumerable.Range(0, 4).Select(i => Create("Stars" + i, item)).ToArray();
			behaviour.LockImage = Create("Lock", item);
			behaviour.ReverseLogoImage = Create("ReverseLogo", item);
			// One image child per distinct LevelImage name across the normal and reverse maps, so
			// tracks sharing an image share one child.
			GameData data = GameObject.Find("GlobalMain").GetComponent<GlobalMain>().mGameData;
			behaviour.TrackLevelImages = data.MapsLevelData.Concat(data.MapsReverseLevelData).Select(l => l.LevelImage).Distinct().Select(n => Create(n, item)).ToArray();
			behaviour.dragScrollViewScript = item.AddComponent<UIDragScrollView>();
			menu.TrackLevelItemPrefab = item;
		}

		public static void BuildTrack(string name)
		{
			GameObject player = Create("Player");
			GameMain game = player.AddComponent<GameMain>();
			GameObject cube = Create("TractorCube", player);

			// Three inactive tractors tagged CarControlObject, each with a rigidbody, controller,
			// four wheel colliders, a mass centre, a joint and an active Body collider tagged
			// PlayerObjects.
			game.TractorList = new GameObject[3];
			game.CameraTargerTractorList = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject tractor = Create("Tractor" + (i + 1), cube, false, "CarControlObject");
				tractor.AddComponent<Rigidbody>();
				CarControll car = tractor.AddComponent<CarControll>();
				car.engineSound = tractor.AddComponent<AudioSource>();
				car.GearRatio = new[] { 8f, 5f, 3.5f, 2.5f };
				car.FrontLeftWheel = Create("WheelFL", tractor).AddComponent<WheelCollider>();
				car.FrontRightWheel = Create("WheelFR", tractor).AddComponent<WheelCollider>();
				car.BackLeftWheel = Create("WheelBL", tractor).AddComponent<WheelCollider>();
				car.BackRightWheel = Create("WheelBR", tractor).AddComponent<WheelCollider>();
				car.MassCenter = Create("MassCenter", tractor);
				// The mass centre sits 0.3 below and 0.2 ahead of the tractor's origin, in its
				// local space.
				car.MassCenter.transform.localPosition = new Vector3(0, -0.3f, 0.2f);
				Create("Joint", tractor).AddComponent<CharacterJoint>();
				Create("Body", tractor, true, "PlayerObjects").AddComponent<Collider>();
				game.TractorList[i] = tractor;
				// Camera target i belongs to TractorList[i]; the two arrays are index-aligned.
				game.CameraTargerTractorList[i] = Create("CameraTarget", tractor).transform;
			}

			// Two inactive trailers, 4 units back in local space; UT_ConnectedBody[i] is trailer
			// i's rigidbody.
			game.UtanfutoList = new GameObject[2];
			game.UT_ConnectedBody = new Rigidbody[2];
			GameObject[][] cargoLists = new GameObject[2][];
			for (int i = 0; i < 2; i++)
			{
				GameObject trailer = Create("Trailer" + (i + 1), cube, false);
				trailer.transform.localPosition = new Vector3(0, 0, -4);
				game.UT_ConnectedBody[i] = trailer.AddComponent<Rigidbody>();
				UtProperties properties = trailer.AddComponent<UtProperties>();
				properties.mainTransform = trailer.transform;
				properties.JoinPoint = Create("JoinPoint", trailer).transform;
				properties.w1coll = Create("Wheel01", trailer).AddComponent<WheelCollider>();
				properties.w2coll = Create("Wheel02", trailer).AddComponent<WheelCollider>();
				// The wheel transforms are those of the collider objects just created.
				properties.Wheel01 = properties.w1coll.transform;
				properties.Wheel02 = properties.w2coll.transform;
				game.UtanfutoList[i] = trailer;
				// Each trailer gets seven inactive cargo holders, each with three active boxes
				// tagged cargo at local z -1, 0 and 1 and height 1; the boxes stay inactive in the
				// hierarchy until their holder is activated.
				cargoLists[i] = new GameObject[7];
				for (int c = 0; c < 7; c++)
				{
					GameObject holder = Create("Cargo" + (c + 1), trailer, false);
					for (int b = 0; b < 3; b++)
						Create("Box" + (b + 1), holder, true, "cargo").transform.localPosition = new Vector3(0, 1, b - 1);
					cargoLists[i][c] = holder;
				}
			}
			// CargoListUT01 belongs to Trailer1 and CargoListUT02 to Trailer2.
			game.CargoListUT01 = cargoLists[0];
			game.CargoListUT02 = cargoLists[1];

			// The tags identify the gates and coins: start at z 10, finish at 400, and coins at
			// 50, 100, 150 and 200.
			Gate("checkpoint_start_Prefab", "checkpoint_start", new Vector3(0, 0, 10));
			Gate("checkpoint_finish_Prefab", "checkpoint_end", new Vector3(0, 0, 400));
			Coin("Coin5_1", "Coin5", new Vector3(0, 0, 50));
			Coin("Coin5_2", "Coin5", new Vector3(0, 0, 100));
			Coin("Coin10_1", "Coin10", new Vector3(0, 0, 150));
			Coin("Coin10_2", "Coin10", new Vector3(0, 0, 200));
			GameObject windmill = Create("Windmill");
			windmill.AddComponent<WindirPropellerBehaviour>();
			Create("windpropeller_head", windmill);

			// Tagged MainCamera, with five sound children and CarSmoothFollow, whose target is not
			// set here.
			GameObject camera = Create("MainCamera", null, true, "MainCamera");
			CameraAttacher attacher = camera.AddComponent<CameraAttacher>();
			attacher.ambientSound = Create("AmbientSound", camera).AddComponent<AudioSource>();
			attacher.coinTakenSound = Create("CoinTakenSound", camera).AddComponent<AudioSource>();
			attacher.raceEndSound = Create("RaceEndSound", camera).AddComponent<AudioSource>();
			attacher.gongSound = Create("GongSound", camera).AddComponent<AudioSource>();
			attacher.buttonSound = Create("ButtonClickSound", camera).AddComponent<AudioSource>();
			camera.AddComponent<CarSmoothFollow>();

			BuildLevelGUI();
		}

		static void BuildLevelGUI()
		{
			GameObject root = Create("LevelGUI");
			LevelGUI gui = root.AddComponent<LevelGUI>();
			gui.coinRingSound = Create("CoinRingSound", root).AddComponent<AudioSource>();
			gui.nguiIngamePanel = Panel("IngamePanel", root);
			gui.nguiPausePanel = Panel("PausePanel", root);
			gui.nguiTutorialPanel = Panel("TutorialPanel", root);
			gui.nguiOfferGuyPanel = Panel("OfferGuyPanel", root);
			gui.nguiRaceFinishPanel = Panel("RaceFinishPanel", root);
			gui.nguiOptionsPanel = Panel("OptionsPanel", root);
			gui.nguiCoinShopPanel = Panel("CoinShopPanel", root);

			GameObject ingame = gui.nguiIngamePanel;
			gui.bestTimeLabel = Label("BestTimeLabel", ingame);
			gui.lapTimeLabel = Label("LapTimeLabel", ingame);
			gui.collectedCoinsLabel = Label("CoinsLabel", ingame);
			gui.cameraRCToggle = Create("CameraToggle", ingame).AddComponent<UIToggle>();
			// The toggle's onChange list is still empty here, so setting true runs no callback.
			gui.cameraRCToggle.value = true;
			gui.nguiTurnLeftButton = Create("TurnLeftButton", ingame);
			gui.nguiTurnRightButton = Create("TurnRightButton", ingame);

			OptionsWidgets(gui.nguiOptionsPanel, out gui.soundFxVolumeSlider, out gui.musicVolumeSlider, out gui.hqTerrainToggle,
				out gui.tiltSteeringTogle, out gui.nguiTiltSteeringContainer, out gui.tiltSteeringSlider);

			GameObject finish = gui.nguiRaceFinishPanel;
			// Four star sprites on the finish panel, Stars0 to Stars3.
			gui.levelStarSpriteList = Enumerable.Range(0, 4).Select(i => Create("Stars" + i, finish)).ToArray();
			gui.rfLapTimeLabel = Label("LapTimeLabel", finish);
			gui.rfPlayTimeLabel = Label("PlayTimeLabel", finish);
			gui.rfFallenCargoPenatlyLabel = Label("FallenCargoLabel", finish);
			gui.rfCurrentTrackLabel = Label("TrackLabel", finish);
			gui.rfAllTimeBestLabel = Label("AllTimeBestLabel", finish);
			gui.rfCollectedCoinsLabel = Label("CollectedCoinsLabel", finish);
			gui.rfBonusCoinsLabel = Label("BonusCoinsLabel", finish);
			gui.rfCoinSummaryLabel = Label("CoinSummaryLabel", finish);
			// Only this label gets text here; the other labels start with empty text.
			UILabel hint = Label("NextTrackHint", finish);
			hint.text = "The next track is open!";
			gui.rfNectTrackAvailableLabel = hint.gameObject;

			GameObject offer = gui.nguiOfferGuyPanel;
			// Range(1, 3) yields 1, 2 and 3, giving OfferTractor1 to OfferTractor3.
			gui.OfferTractorSprites = Enumerable.Range(1, 3).Select(i => Create("OfferTractor" + i, offer)).ToArray();
			gui.OfferTractorPriceLabel = Label("PriceLabel", offer);
			gui.OfferGuyOfferMessageLabel = Label("MessageLabel", offer);
			gui.OfferYourCoinsLabel = Label("YourCoinsLabel", offer);
		}

		/// <summary>The options panel's widgets, the same in the menu and in the race.</summary>
		static void OptionsWidgets(GameObject panel, out UISlider soundFx, out UISlider music, out UIToggle hqTerrain,
			out UIToggle tiltSteering, out GameObject tiltContainer, out UISlider tilt)
		{
			// Sliders start at 0 and toggles at false; the tilt slider sits inside TiltContainer,
			// so deactivating the container hides the slider too.
			soundFx = Create("SoundFxSlider", panel).AddComponent<UISlider>();
			music = Create("MusicSlider", panel).AddComponent<UISlider>();
			hqTerrain = Create("HQTerrainToggle", panel).AddComponent<UIToggle>();
			tiltSteering = Create("TiltSteeringToggle", panel).AddComponent<UIToggle>();
			tiltContainer = Create("TiltContainer", panel);
			tilt = Create("TiltSlider", tiltContainer).AddComponent<UISlider>();
		}

		/// <summary>
		/// The tag is set on creation and the parent is set before SetActive; the defaults give an
		/// active, untagged root object.
		/// </summary>
		static GameObject Create(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
		{
			GameObject go = new GameObject(name) { tag = tag };
			go.transform.parent = parent == null ? null : parent.transform;
			go.SetActive(active);
			return go;
		}

		static GameObject Panel(string name, GameObject parent, bool active = true)
		{
			GameObject panel = Create(name, parent, active);
			panel.AddComponent<UIPanel>();
			return panel;
		}

		static UILabel Label(string name, GameObject parent) { return Create(name, parent).AddComponent<UILabel>(); }

		/// <summary>
		/// Each gate carries a collider, a CheckPointBehaviour and a CheatGate child with its own
		/// collider, at the gate's position.
		/// </summary>
		static void Gate(string name, string tag, Vector3 position)
		{
			GameObject gate = Create(name, null, true, tag);
			gate.transform.position = position;
			gate.AddComponent<Collider>();
			CheckPointBehaviour checkPoint = gate.AddComponent<CheckPointBehaviour>();
			checkPoint.mCheatGate = Create("CheatGate", gate);
			checkPoint.mCheatGate.AddComponent<Collider>();
		}

		/// <summary>
		/// Each coin carries a collider, renderer, particle system and CoinBehaviour, all active at
		/// the given position.
		/// </summary>
		static void Coin(string name, string tag, Vector3 position)
		{
			GameObject coin = Create(name, null, true, tag);
			coin.transform.position = position;
			coin.AddComponent<Collider>();
			coin.AddComponent<MeshRenderer>();
			coin.AddComponent<ParticleSystem>();
			coin.AddComponent<CoinBehaviour>();
		}
	}
}
