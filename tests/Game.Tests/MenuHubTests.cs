using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The main menu's hub and the screens it opens, in the menu scene as the program loads it.
	public class MenuHubTests : GameTest
	{
		readonly List<string> seen = new List<string>();
		readonly GameServer.Server server = new GameServer.Server();

		public override void Dispose()
		{
			server.Dispose();
			base.Dispose();
		}

		// The menu as a returning player sees it (no Facebook offer), the hub in.
		static SlideMenu Hub()
		{
			PlayerProgress.LoadSettings();
			PlayerPrefsUtility.SetBoolValue("FB_LOGIN_SKIPPING", true);
			StoreTests.Menu();
			EngineLoop.Run(40);
			return GameObject.Find("MainMenu").GetComponent<SlideMenu>();
		}

		// A new player's first start as the program makes it, the server stand-in on a loopback port: the
		// Facebook offer skipped by key, the game grants the starter pack, the hub comes in.
		void FirstStart()
		{
			server.Start(0);
			Program.MapHosts(server.Port);
			LoadScenes("Loader", "MainMenu", "ExternalScene");
			Application.LoadLevel("Loader");
			EngineLoop.Run(90);
			Keys(KeyCode.Escape);
			SlideMenu hub = GameObject.Find("MainMenu").GetComponent<SlideMenu>();
			Until(() => PlayerProgress.Equipment.lastClaimedDailyReward == 0 && hub.CurrentGUIState == GUIState.Active);
		}

		static void Keys(params KeyCode[] keys)
		{
			foreach (KeyCode key in keys)
			{
				StoreTests.Press(key);
				EngineLoop.Run(10);
			}
		}

		// A tap on a screen that reads the mouse position where it was tapped.
		static void TapScreen(Rect area)
		{
			Input.SetMousePosition(area.center * (Screen.width / (float)UIManager.Width));
			StoreTests.Tap(area);
		}

		// The hub moved by keys onto its Facebook slide.
		static void ToFacebookSlide(SlideMenu hub)
		{
			for (int i = 0; i < MainMenuScene.FacebookSlide && hub.slider.GetActiveSlideIndex() < MainMenuScene.FacebookSlide; i++)
				Keys(KeyCode.RightArrow);
			Assert.Equal(MainMenuScene.FacebookSlide, hub.slider.GetActiveSlideIndex());
		}

		static void TapPopup(int button)
		{
			GenericPopup popup = GenericPopup.Instance;
			Vector3 position = ((Vector3[])typeof(GenericPopup).GetField("buttonPositions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup))[button];
			StoreTests.Tap(new Rect(position.x, position.y, popup.button.Width, popup.button.Height));
		}

		// A tap on the Facebook offer's first (login) or second (skip) button.
		internal static void TapFacebook(int button)
		{
			FacebookScreen offer = UnityEngine.Object.FindObjectOfType<FacebookScreen>();
			Vector2 position = (Vector2)typeof(FacebookScreen).GetField("button" + button + "Pos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(offer);
			StoreTests.Tap(new Rect(position.x, position.y, offer.genericButton.Width, offer.genericButton.Height));
		}

		// The scenes as the program builds them, each load noted (and whether the loading screen was up).
		void LoadScenes(params string[] names)
		{
			EngineLoop.Scenes.AddRange(names);
			EngineLoop.SceneLoading += scene => seen.Add(scene + (GameObject.Find("Loader") ? " under loading" : ""));
			EngineLoop.SceneLoading += Program.OnSceneLoading;
		}

		// The Loader loads the settings (a saved low quality halves the resolution), loads the menu
		// under its loading screen, brings the hub up, plays the menu music and goes.
		[Fact]
		public void StartLoadsMenuThroughLoader()
		{
			PlayerPrefs.SetInt("SETTINGS_QUALITY", 0);
			PlayerPrefsUtility.SetBoolValue("FB_LOGIN_SKIPPING", true);
			LoadScenes("Loader", "MainMenu");
			Application.LoadLevel("Loader");
			EngineLoop.Run(150);
			Assert.Equal(new[] { "Loader", "MainMenu under loading" }, seen);
			Assert.Equal(640, Screen.width);
			Assert.Equal(GUIState.Active, GameObject.Find("MainMenu").GetComponent<SlideMenu>().CurrentGUIState);
			Assert.True(GameObject.Find("Root").audio.isPlaying);
			Assert.Null(GameObject.Find("Loader"));
		}

		// Return opens Solo's level list, LeftShift goes back to the hub, the next slide on Return
		// opens Equip (the Co-op slide between them is not offered while co-op is off).
		[Fact]
		public void HubSlidesOpenScreensAndBackReturns()
		{
			SlideMenu hub = Hub();
			LevelScreen levels = UnityEngine.Object.FindObjectOfType<LevelScreen>();
			Keys(KeyCode.Return);
			EngineLoop.Run(30);
			Assert.Equal(GUIState.Active, levels.CurrentGUIState);
			Assert.Equal(GUIState.Disabled, hub.CurrentGUIState);
			Keys(KeyCode.LeftShift);
			EngineLoop.Run(30);
			Assert.Equal(GUIState.Disabled, levels.CurrentGUIState);
			Assert.Equal(GUIState.Active, hub.CurrentGUIState);
			Keys(KeyCode.RightArrow, KeyCode.Return);
			EngineLoop.Run(30);
			Assert.Equal(GUIState.Active, UnityEngine.Object.FindObjectOfType<EquipScreen2>().CurrentGUIState);
		}

		// A bought level (Club) and a difficulty are chosen and Start tapped: the Loader loads the level
		// on that difficulty and goes.
		[Fact]
		public void ChosenLevelStartsOnChosenDifficulty()
		{
			PlayerProgress.LoadSettings();
			PlayerProgress.SetAcquired(2);
			Hub().SetActive(false, false);
			LoadScenes("Loader", "MainMenu", "Club");
			UnityEngine.Object.FindObjectOfType<SoloScreen>().SetActive(true, true, null);
			EngineLoop.Run(40);
			LevelScreen levels = UnityEngine.Object.FindObjectOfType<LevelScreen>();
			Keys(KeyCode.RightArrow);
			TapScreen(levels.difficultySlides.slides[0].rect);
			TapScreen(levels.difficultySlides.startButtonRect);
			EngineLoop.Run(120);
			Assert.Equal(new[] { "Loader", "Club under loading" }, seen);
			Assert.Same(PlayerProfile.Difficulties[0], GlobalGameSettings.difficulty);
			Assert.Null(GameObject.Find("Loader"));
		}

		// A new player carries the starter pack's weapons and character; from the hub, by keys, a
		// bandage into the first item slot and the other character; Escape saves the loadout.
		[Fact]
		public void EquippedLoadoutIsSavedOnBack()
		{
			FirstStart();
			PlayerProgress.SetAcquired(11);
			Keys(KeyCode.RightArrow, KeyCode.Return);
			EngineLoop.Run(40);
			Keys(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
			Keys(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.RightArrow);
			Keys(KeyCode.Escape);
			Restart();
			PlayerProgress.LoadSettings();
			Assert.Equal(new[] { 40, 41 }, PlayerProgress.Loadout.Weapons.ToStandardArray());
			Assert.Equal(new[] { 100 }, PlayerProgress.Loadout.Items.ToStandardArray());
			Assert.Equal(11, PlayerProgress.Loadout.Character.Value);
		}

		// The upgrade button opens the pistol's upgrades; its next upgrade, confirmed, takes the
		// price (500 cash, one weapon part) and raises the level, saved.
		[Fact]
		public void WeaponUpgradeTakesPriceAndRaisesLevel()
		{
			FirstStart();
			PlayerProgress.AddConsumable(90, 2);
			EquipScreen2 equip = UnityEngine.Object.FindObjectOfType<EquipScreen2>();
			Keys(KeyCode.RightArrow, KeyCode.Return);
			EngineLoop.Run(40);
			StoreTests.Tap((Rect)typeof(EquipScreen2).GetField("UpgradeButtonArea", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(equip));
			Assert.True(equip.UpgradeMode);
			StoreTests.Tap((Rect)typeof(EquipScreen2).GetField("availableUpgradeRect", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(equip));
			EngineLoop.Run(5);
			Keys(KeyCode.Return);
			Restart();
			PlayerProgress.LoadSettings();
			Assert.Equal(1, PlayerProgress.GetWeaponUpgradeLevel(40));
			Assert.Equal(500, PlayerProgress.GetAcquired(Store.Instance.Gold.Hash));
			Assert.Equal(1, PlayerProgress.GetAcquired(90));
		}

		// The hub's Facebook slide, reached by keys, offers the login; its login button logs in and pays the likes reward, and Yes
		// (tapped) takes the Facebook name for the leaderboards; the hub then moves by keys. The slide
		// again logs out and the reward goes; Return on that popup reaches the popup alone, not the hub.
		[Fact]
		public void FacebookSlideLogsInWithRewardAndNameThenOut()
		{
			SlideMenu hub = Hub();
			int reward = RewardsHandling.Instance.facebookLikesRewards.Hash;
			Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", "Tester");
			ToFacebookSlide(hub);
			Keys(KeyCode.Return);
			EngineLoop.Run(40);
			TapFacebook(1);
			EngineLoop.Run(10);
			Assert.True(PlayerProgress.IsAcquired(reward));
			TapPopup(0);
			Assert.Equal("Tester", Zenlatec.UserName);
			Keys(KeyCode.RightArrow);
			Assert.Equal(MainMenuScene.EquipSlide, hub.slider.GetActiveSlideIndex());
			ToFacebookSlide(hub);
			Keys(KeyCode.Return);
			EngineLoop.Run(5);
			Assert.False(FB.IsLoggedIn);
			Assert.False(PlayerProgress.IsAcquired(reward));
			Assert.True(GenericPopup.Instance.IsShown());
			Keys(KeyCode.Return);
			Assert.False(GenericPopup.Instance.IsShown());
			Assert.Equal(GUIState.Active, hub.CurrentGUIState);
			Assert.Equal(GUIState.Disabled, UnityEngine.Object.FindObjectOfType<LevelScreen>().CurrentGUIState);
		}

		// The menu signs in with Google Play and keeps it as the last login; the next start signs in
		// silently.
		[Fact]
		public void GooglePlaySignsInThenSilentlyAtNextStart()
		{
			Hub();
			Assert.Equal("GooglePlay", PlayerPrefs.GetString("LastLoginID"));
			Restart();
			List<string> log = new List<string>();
			EngineLoop.Logged += (kind, text) => log.Add(text);
			Hub();
			Assert.Contains("User status:SilentLoginSuccess from:LoginInitiated", log);
		}
	}
}
