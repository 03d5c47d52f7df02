using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The main menu's settings, gamepad remapping, notifications, rate prompt, credits and quit, in
	// the menu scene as the program loads it.
	public class MenuJobsTests : GameTest
	{
		// The program's start (start/Program.cs) until the Loader has handed over to the main menu.
		static void StartMenu()
		{
			EngineLoop.Scenes.AddRange(new string[] { "Loader", "MainMenu", "ExternalScene" });
			EngineLoop.SceneLoading += Program.OnSceneLoading;
			Application.LoadLevel("Loader");
			EngineLoop.Run(90);
		}

		// Opens a screen as its hub slide does.
		static T Open<T>(string name) where T : GuiScreen
		{
			T screen = GameObject.Find(name).GetComponent<T>();
			screen.SetActive(true, true);
			EngineLoop.Run(40);
			return screen;
		}

		// Options changed in both settings menus and saved are back after the program restarts.
		[Fact]
		public void SavedSettingsAreReadBackAfterRestart()
		{
			StartMenu();
			SettingsScreen settings = Open<SettingsScreen>("SettingsScreen");
			Rect[] options = settings.options.GetButtonPositions(), gameplay = settings.gameplay.GetButtonPositions();
			Tap(options[5]); // invert Y
			Tap(options[13]); // save
			Tap(options[14]); // on to the gameplay menu
			Tap(new Rect(gameplay[3].x, gameplay[3].y, settings.gameplay.Minus.Width, settings.gameplay.Minus.Height)); // music one step down
			Tap(gameplay[7]); // save

			Restart();
			UserGameSettings.LoadSettings();
			Assert.True(UserGameSettings.invertY);
			Assert.Equal(0.99f, UserGameSettings.activeMusicVolume);
		}

		// An option changed and left unsaved is undone when the screen is left, also after going
		// round the other menus back to the first.
		[Fact]
		public void UnsavedOptionIsUndoneOnExitAfterGoingRound()
		{
			StartMenu();
			SettingsScreen settings = Open<SettingsScreen>("SettingsScreen");
			Rect[] options = settings.options.GetButtonPositions();
			Tap(options[14]); // on to the gameplay menu
			Tap(settings.gameplay.GetButtonPositions()[8]); // on to the controller menu, which with no pad goes on to the first
			Tap(options[5]); // invert Y
			Assert.True(UserGameSettings.invertY);
			Tap(options[0]); // exit
			Assert.False(UserGameSettings.invertY);
		}

		// A gamepad remapped control by control in the controller menu and saved is the pad's
		// mapping after a restart: the button given to Fire fires in the next level.
		[Fact]
		public void RemappedGamepadIsSavedAndLoadedBack()
		{
			StartMenu();
			Input.SetJoystickNames("Pad One");
			SettingsScreen settings = Open<SettingsScreen>("SettingsScreen");
			settings.options.SendInput(14); // on to the gameplay menu
			settings.gameplay.SendInput(8); // on to the controller menu
			settings.controls.SendInput(1); // remap: four sticks, then eleven buttons
			foreach (string axis in new string[] { "X Axis", "Y Axis", "3rd Axis", "4th Axis" })
			{
				Input.SetAxis(axis, 1);
				EngineLoop.Step();
				Input.SetAxis(axis, 0);
			}
			// The pad's buttons, after Return and Escape (the menu's own keys).
			MapButton[] buttons = (MapButton[])Enum.GetValues(typeof(MapButton));
			for (int i = 2; i < 13; i++)
				Press((KeyCode)buttons[i]);
			settings.controls.SendInput(2); // save

			Restart();
			Input.SetJoystickNames("Pad One");
			PlayerWeapon pistol = LevelTests.Play("Cabin", DifficultyValue.Easy, false).GetWeapon(0);
			Press((KeyCode)MapButton.Joy1_A);
			Assert.Equal(pistol.Stats.AmmoSize - 1, pistol.AmmoInMag.Value);
			Press((KeyCode)buttons[6]); // the one given to Toggle Item leaves the weapon as it is
			Assert.Equal(0, Dead.Player.Instance.CurrentWeapon);
		}

		// The menu schedules its notices with the device; a notice whose time has passed pays its
		// reward (the comeback cash giveaway) at the next start, and only once.
		[Fact]
		public void NoticesAreScheduledAndAPastOnePaysOnce()
		{
			AndroidJavaObject.Calls.Clear();
			Dictionary<string, object> reward = new Dictionary<string, object> { { "reward", 51 } };
			ScheduledNotifications.save(new CCNotificationInfo[] { new CCNotificationInfo("", "Comeback", "", 3, DateTime.Now.AddDays(-1), reward) });
			for (int run = 0; run < 2; run++)
			{
				Restart();
				StartMenu();
				PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Items);
			}
			Assert.Equal(1000, PlayerProgress.GetAcquired(31));
			Assert.Contains(AndroidJavaObject.Calls, call => call.Contains("DelayedNotification.schedule(") && call.Contains("Comeback"));
		}

		// The rate prompt shows after returns to the game on three separate days, not before (two
		// returns on one day count once), and Rate opens the store page. A new day: the stored day of
		// the last count is yesterday.
		[Fact]
		public void RatePromptShowsAfterReturnsOnThreeDays()
		{
			for (int day = 1; day <= 3; day++)
			{
				Restart();
				PlayerPrefs.SetString("RATING_LAST_MODIFICATION", Unix.DateTimeToString(DateTime.UtcNow.AddDays(-1)));
				StartMenu();
				for (int i = 0; i < 2; i++)
				{
					EngineLoop.ApplicationPause(true);
					EngineLoop.ApplicationPause(false);
					EngineLoop.Step();
				}
				Assert.Equal(day == 3, GenericPopup.Instance.IsShown());
			}
			Press(KeyCode.Return); // Rate: the store page, and no more prompts
			EngineLoop.Run(5);
			Assert.StartsWith("market://details?id=", EngineLoop.LastOpenedUrl);
			Assert.Equal(4, PlayerPrefs.GetInt("FOCUS_COUNT"));
		}

		// The credits scroll until a tap goes back; Yes on the quit screen quits the program.
		[Fact]
		public void CreditsScrollAndQuitQuits()
		{
			StartMenu();
			CreditsScreen credits = Open<CreditsScreen>("CreditsScreen");
			float y = credits.creditsObject.transform.position.y;
			EngineLoop.Run(30);
			Assert.True(credits.creditsObject.transform.position.y > y);
			foreach (TouchPhase phase in new TouchPhase[] { TouchPhase.Began, TouchPhase.Ended })
			{
				Input.SetTouches(new Touch { phase = phase });
				EngineLoop.Step();
			}
			Input.SetTouches();
			EngineLoop.Run(40);
			Assert.Equal(GUIState.Disabled, credits.CurrentGUIState);

			Open<QuitScreen>("QuitScreen");
			Assert.False(EngineLoop.QuitRequested);
			Press(KeyCode.RightArrow); // from No to Yes
			Press(KeyCode.Return);
			Assert.True(EngineLoop.QuitRequested);
		}
	}
}
