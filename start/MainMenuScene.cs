// The scene "MainMenu": what its scene file would hold. Services the menu code finds by name, type or
// Instance; a camera with the UIManager; and "Root" (the object the Loader looks for) with the hub
// and the screens it opens. Art is plain placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MainMenuScene
{
	// Hub slides, in this order.
	public const int ContinueSlide = 0, SoloSlide = 1, CoopSlide = 2, EquipSlide = 3, ShopSlide = 4, MissionsSlide = 5,
		ProgressSlide = 6, LeaderboardSlide = 7, DailySlide = 8, FacebookSlide = 9, SettingsSlide = 10, CreditsSlide = 11,
		QuitSlide = 12, FounderSlide = 13;

	public static GameObject Build()
	{
		Scenery.Localization();
		List<GameObject> services = Services();

		GameObject root = new GameObject("Root", typeof(AudioSource));
		// The menu music (the Loader plays it): a blank clip, looping.
		root.audio.clip = (AudioClip)Scenery.Art(typeof(AudioClip));
		root.audio.loop = true;
		Screens(root);
		Scenery.FillTree(root);

		// The camera's UIManager loads the sheet with all placeholders before anything draws.
		GameObject camera = Scenery.Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(UIManager));
		camera.GetComponent<UIManager>().Sheets = new UISheet[] { Scenery.Sheet(true) };
		Scenery.Fill(camera.GetComponent<UIManager>());
		camera.SetActive(true);
		foreach (GameObject service in services)
			service.SetActive(true);

		// The screens are active in the scene (the game also loads this scene without the Loader, on
		// a language change); they wake from the last one back, the order the Loader walks them in.
		for (int i = root.transform.childCount - 1; i >= 0; i--)
			root.transform.GetChild(i).gameObject.SetActive(true);
		return root;
	}

	// The objects that live beside the menu (most keep themselves through level loads and destroy a
	// later copy), not yet active.
	private static List<GameObject> Services()
	{
		List<GameObject> services = new List<GameObject>();
		Service(services, "Zenlatec", typeof(Zenlatec));
		Service(services, "ZenlatecFB", typeof(ZenlatecFB));
		Service(services, "SocialAuthentifier", typeof(StarionAuthentifier));
		Service(services, "MultiplayerCheck", typeof(MultiplayerCheck));
		Service(services, "Analytics", typeof(CCAnalytics), typeof(CCEveryplay));
		Service(services, "AudioManager", typeof(CAudioManager));
		Service(services, "MusicHandler", typeof(AudioSource), typeof(MusicHandler));
		Service(services, "RatePopup", typeof(RatePopup));
		// The container's missions and rewards, as the scene holds them, from its data.
		MissionsContainer missions = Service(services, "MissionsContainer", typeof(MissionsContainer)).GetComponent<MissionsContainer>();
		MissionsContainer data = Load<MissionsContainer>("Missions/MissionsContainer");
		missions.missions = data.missions;
		missions.dailyRewards = data.dailyRewards;
		missions.dailyRewardImages = data.dailyRewardImages;
		missions.monthlyRewards = data.monthlyRewards;
		missions.monthlyRewardImages = data.monthlyRewardImages;
		Service(services, "Notifications", typeof(CCNotificationServices)).GetComponent<CCNotificationServices>().rewards =
			new License[] { Load<License>("Licenses/CashGiveaway") };

		RewardsHandling rewards = Service(services, "RewardsHandler", typeof(RewardsHandling), typeof(DailyRewardScreen)).GetComponent<RewardsHandling>();
		rewards.cash = Load<License>("Currencies/Cash");
		rewards.gold = Load<License>("Currencies/Gold");
		rewards.credits = rewards.cash;
		rewards.firstTimeReward = new Reward { license = Load<License>("Licenses/StarterPack"), amount = 1 };
		List<Reward> daily = new List<Reward>();
		for (int day = 1; day <= 7; day++)
			daily.Add(new Reward { license = day % 2 == 0 ? rewards.gold : rewards.cash, amount = day % 2 == 0 ? day : 100 * day });
		rewards.recurringReward = daily.ToArray();
		rewards.lastDayRewards = new LevelReward[] { new LevelReward { reward = new Reward { license = rewards.gold, amount = 10 }, levelRequired = 1 } };
		rewards.facebookSignupReward = Load<EquipOptionAsset>("Weapons/HuntingRifle");
		rewards.facebookLikesRewards = Load<License>("Rewards/PistolDamageBoost");
		rewards.facebookLikesRewardsNames = new string[] { "PISTOL DAMAGE BOOST" };

		foreach (GameObject service in services)
			Scenery.FillTree(service);
		return services;
	}

	// Root's children wake from the last one back: the popups, made last, wake first and the hub next;
	// the other screens go back to the hub. Made after the screens they cover, the popups get Update
	// after them, so a screen still sees a popup shown in the frame it is answered.
	private static void Screens(GameObject root)
	{
		List<GuiScreen> toHub = new List<GuiScreen>();

		ShopScreen2 shop = Screen<ShopScreen2>(root, "ShopScreen", toHub);
		shop.shopLinkTabIndex = 4;
		shop.tabController = Tabs(shop.gameObject, 5);
		shop.slider = Scenery.Add<UIItemSlider>(shop.gameObject);
		shop.backgroundArea = ItemsBackground(shop.gameObject);
		shop.statusBar = StatusBar(shop.gameObject, shop);


		EquipScreen2 equip = Screen<EquipScreen2>(root, "EquipScreen", toHub);
		equip.WeaponSlotLicense = Load<License>("Licenses/WeaponSlot");
		equip.ItemSlotLicense = Load<License>("Licenses/ItemSlot");
		equip.StatSlotLicense = Load<License>("Licenses/StatsSlot");
		equip.tabController = Tabs(equip.gameObject, 5);
		equip.slider = Scenery.Add<UIItemSlider>(equip.gameObject);
		equip.backgroundArea = ItemsBackground(equip.gameObject);
		equip.genericButton = Scenery.Button();
		equip.nameBackground = Scenery.Texture(150, 12);
		equip.statusBar = StatusBar(equip.gameObject, shop);

		LevelScreen levels = Screen<LevelScreen>(root, "LevelScreen", toHub);
		Scenery.Add<UIItemSlider>(levels.gameObject);
		StatusBar(levels.gameObject, shop);
		levels.shopScreen = shop;
		levels.buyLevelPopup = Screen<BuyLevelPopup>(root, "BuyLevelPopup", null);
		List<MenuSlide> levelSlides = new List<MenuSlide>();
		foreach (EquipOptionAsset level in PlayerProfile.Levels)
			levelSlides.Add(Slide(OnMenuSlideClickEvent.LoadLevel, null, level));
		levels.menuSlides = levelSlides.ToArray();
		List<DifficultySlides.Slide> difficulties = new List<DifficultySlides.Slide>();
		foreach (DifficultyAsset difficulty in PlayerProfile.Difficulties)
			difficulties.Add(new DifficultySlides.Slide { difficulty = difficulty, isActive = true });
		levels.difficultySlides = new DifficultySlides { slides = difficulties.ToArray() };

		SoloScreen solo = Screen<SoloScreen>(root, "SoloScreen", toHub);
		solo.levelselector = levels;
		solo.nextScreen = levels;
		CoopScreen coop = Screen<CoopScreen>(root, "CoopScreen", toHub);
		coop.levelselector = levels;
		coop.nextScreen = Screen<SearchingForGameScreen>(root, "SearchingForGameScreen", toHub);
		coop.preferedLevel = PlayerProfile.Levels[0];
		Screen<MultiplayerLoading>(root, "MultiplayerLoading", toHub);

		MissionsScreen2 missions = Screen<MissionsScreen2>(root, "MissionsScreen", toHub);
		missions.background = Scenery.Add<BackgroundArea>(missions.gameObject);
		missions.shopScreen = shop;
		missions.equipScreen = equip;
		missions.levelScreen = levels;

		ProgressScreen progress = Screen<ProgressScreen>(root, "ProgressScreen", toHub);
		progress.backgroundAreaController = Scenery.Add<BackgroundArea>(progress.gameObject);

		LeaderboardScreen2 leaderboards = Screen<LeaderboardScreen2>(root, "LeaderboardScreen", toHub);
		leaderboards.backgroundAreaController = Scenery.Add<BackgroundArea>(leaderboards.gameObject);
		List<LeaderboardScreen2.LevelHighscore> tables = new List<LeaderboardScreen2.LevelHighscore>();
		foreach (EquipOptionAsset level in PlayerProfile.Levels)
		{
			LeaderboardIdAsset[] boards = ((LevelOptionAsset)level).Stats.leaderboards;
			for (int i = 0; i < boards.Length; i++)
				tables.Add(new LeaderboardScreen2.LevelHighscore { headerText = level.Option.name + " " + PlayerProfile.Difficulties[i].enumValue, leaderboard = boards[i] });
		}
		leaderboards.levels = tables.ToArray();

		// Shown at every start: on the first one it offers the Facebook login over the hub, later it
		// goes straight back to the hub (and lets the progress sync run).
		FacebookScreen facebook = Screen<FacebookScreen>(root, "FacebookScreen", toHub);
		facebook.StartState = GUIState.Active;
		facebook.background = Scenery.Background();
		facebook.genericButton = Scenery.Button();
		facebook.blueButton = Scenery.Button();

		SettingsScreen settings = Screen<SettingsScreen>(root, "SettingsScreen", toHub);
		settings.options = Scenery.Add<OptionsMenu2>(settings.gameObject);
		settings.gameplay = Scenery.Add<GameplayMenu>(settings.gameObject);
		Scenery.Options(settings.options, settings.gameplay);
		settings.controls = Scenery.Add<ControllerMenu>(settings.gameObject);
		settings.controls.background = Scenery.Background();
		settings.controls.buttonTexture = Scenery.Button();
		// Where the remap steps (15, in ControllerMenu.Remap's order) point on the pad picture.
		settings.controls.iconPositions = new Vector2[15];
		for (int i = 0; i < 15; i++)
			settings.controls.iconPositions[i] = new Vector2((i + 0.5f) / 15f, 0.5f);
		settings.music = root.GetComponent<AudioSource>();

		CreditsScreen credits = Screen<CreditsScreen>(root, "CreditsScreen", toHub);
		credits.creditsObject = new GameObject("Credits", typeof(MeshRenderer));
		credits.creditsObject.transform.parent = credits.transform;
		QuitScreen quit = Screen<QuitScreen>(root, "QuitScreen", toHub);

		FounderpackScreen founder = Screen<FounderpackScreen>(root, "FounderpackScreen", toHub);
		founder.founderPack = Load<RealMoneyGoods>("Currencies/FounderPack");
		founder.background = Scenery.Background();
		founder.buyIcon = Scenery.Button();

		SlideMenu hub = Screen<SlideMenu>(root, "MainMenu", null);
		hub.StartState = GUIState.AnimateIn;
		hub.SlideIn = 1;
		// The hub opens on Solo: the Continue slide is hidden while no game is saved.
		Scenery.Add<UIItemSlider>(hub.gameObject).StartSlide = SoloSlide;
		foreach (GuiScreen screen in toHub)
			screen.parent = hub;

		LoginSlide login = Scenery.Add<LoginSlide>(hub.gameObject);
		login.slideIndex = FacebookSlide;
		login.fbLogin = facebook;
		FounderPackCTA cta = Scenery.Add<FounderPackCTA>(hub.gameObject);
		cta.FounderPack = founder.founderPack;
		cta.slideIndex = FounderSlide;
		Scenery.Add<ContinueSessionSlide>(hub.gameObject).slideIndex = ContinueSlide;

		MenuSlide[] slides = new MenuSlide[FounderSlide + 1];
		slides[ContinueSlide] = Slide(OnMenuSlideClickEvent.Signal, null, null);
		slides[SoloSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, solo, null);
		slides[CoopSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, coop, null);
		// Offered only while the game has its co-op flow on.
		slides[CoopSlide].isActive = GlobalGameSettings.UseMultiplayerFlow;
		slides[EquipSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, equip, null);
		slides[ShopSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, shop, null);
		slides[MissionsSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, missions, null);
		slides[ProgressSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, progress, null);
		slides[LeaderboardSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, leaderboards, null);
		slides[DailySlide] = Slide(OnMenuSlideClickEvent.DailyAwards, null, null);
		slides[FacebookSlide] = Slide(OnMenuSlideClickEvent.Signal, null, null);
		slides[SettingsSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, settings, null);
		slides[CreditsSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, credits, null);
		slides[QuitSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, quit, null);
		slides[FounderSlide] = Slide(OnMenuSlideClickEvent.GoToScreen, founder, null);
		hub.menuSlides = slides;

		ItemSale sale = Screen<ItemSale>(root, "ItemSale", null);
		sale.statusBar = StatusBar(sale.gameObject, shop);
		Screen<RewardDialog>(root, "RewardDialog", null);
		Screen<GenericPopup>(root, "GenericPopup", null);
	}

	// A screen on its own child of Root, inactive until Build has set it up; added to toHub when
	// its parent is the hub.
	private static T Screen<T>(GameObject root, string name, List<GuiScreen> toHub) where T : GuiScreen
	{
		T screen = Scenery.Make(name, root, typeof(T)).GetComponent<T>();
		if (toHub != null)
			toHub.Add(screen);
		return screen;
	}

	private static MenuSlide Slide(OnMenuSlideClickEvent click, GuiScreen screen, EquipOptionAsset level)
	{
		MenuSlide slide = new MenuSlide();
		slide.isActive = true;
		slide.onClick = new OnMenuSlideClick { onClick = click, screen = screen, level = level };
		return slide;
	}

	private static TabController Tabs(GameObject go, int count)
	{
		TabController tabs = Scenery.Add<TabController>(go);
		tabs.tabs = new TabController.Tab[count];
		for (int i = 0; i < count; i++)
			tabs.tabs[i] = new TabController.Tab();
		return tabs;
	}

	// The shop's and equip screen's background art: the full-screen background and the items column.
	private static ItemsBackgroundArea ItemsBackground(GameObject go)
	{
		ItemsBackgroundArea area = Scenery.Add<ItemsBackgroundArea>(go);
		area.background = Scenery.Background();
		area.column1 = Scenery.Texture(80, 104);
		return area;
	}

	private static StatusBar StatusBar(GameObject go, ShopScreen2 shop)
	{
		StatusBar bar = Scenery.Add<StatusBar>(go);
		bar.shopLink = shop;
		return bar;
	}

	private static GameObject Service(List<GameObject> services, string name, params Type[] components)
	{
		GameObject go = Scenery.Make(name, null, components);
		services.Add(go);
		return go;
	}

	private static T Load<T>(string path) where T : UnityEngine.Object
	{
		return Resources.Load(path) as T;
	}
}
