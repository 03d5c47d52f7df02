using System;
using System.Collections.Generic;
using System.Reflection;
using Dead;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The player's items, damage, death and revive, the pause menu, the summary and a continued
	// game, in a level as the Loader starts it.
	public class PlayerJobsTests : GameTest
	{
		// A game saved here is not the next test's: the backup is read again from its data folder.
		public override void Dispose()
		{
			typeof(GameSessionBackup).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			base.Dispose();
		}

		// Cabin at this difficulty with these items equipped and count of each owned.
		static Player Play(DifficultyValue difficulty, int count, params int[] items)
		{
			PlayerProgress.LoadSettings();
			PlayerProgress.Loadout.Items = SafeVariable.ToSafeArray(items);
			foreach (int item in items)
				PlayerProgress.AddConsumable(item, count);
			return LevelTests.Play("Cabin", difficulty, false);
		}

		// A tap on the HUD's first item button (free look: the top right), which holds the first
		// item the player has.
		static void TapItem(Player player)
		{
			float unit = UIManager.UnitSize;
			StoreTests.Tap(new Rect(UIManager.Width - 16 * unit, player.GetComponent<PlayerHUD>().JoystickBorderTexture.Height * 0.66f + 14 * unit, 0, 0));
		}

		// A hit as an enemy deals it.
		static void Hit(Player player, int amount)
		{
			player.SendMessage("TakeDamage", new PlayerDamageInfo { amount = amount });
		}

		// Count zombies brought up from the pool.
		static CEnemy[] Zombies(int count)
		{
			GameObject pool = GameObject.Find("Enemys/Zombies");
			CEnemy[] zombies = new CEnemy[count];
			for (int i = 0; i < count; i++)
			{
				WaveManager.instance.ActivateEnemy(pool);
				zombies[i] = pool.transform.GetChild(i).GetComponent<CEnemy>();
			}
			EngineLoop.Step();
			return zombies;
		}

		// A tapped bandage heals its amount but no further than full health, and is used up.
		[Fact]
		public void BandageHealsUpToFullHealthAndIsUsedUp()
		{
			Player player = Play(DifficultyValue.Easy, 2, 100);
			player.CurHealth = player.MaxHealth - 10;
			TapItem(player);
			Assert.Equal(player.MaxHealth, player.CurHealth);
			Assert.Equal(1, PlayerProgress.GetAcquired(100));
		}

		// A damage boost adds its upgrade for its time (30 s), then takes it away.
		[Fact]
		public void DamageBoostLastsItsTime()
		{
			Player player = Play(DifficultyValue.Easy, 1, 110);
			TapItem(player);
			Assert.Equal(25, PlayerUpgrades.GetBoostedDamage(WeaponCategory.Pistol, 100));
			EngineLoop.Run(29 * 30);
			Assert.Equal(25, PlayerUpgrades.GetBoostedDamage(WeaponCategory.Pistol, 100));
			EngineLoop.Run(2 * 30);
			Assert.Equal(0, PlayerUpgrades.GetBoostedDamage(WeaponCategory.Pistol, 100));
		}

		// A thrown grenade goes off after its time and hurts the zombies within its radius only; the
		// damage is counted as the grenade's.
		[Fact]
		public void GrenadeHurtsZombiesInItsRadius()
		{
			Player player = Play(DifficultyValue.Easy, 1, 105);
			CEnemy[] zombies = Zombies(2);
			zombies[0].transform.position = new Vector3(0, 0, 2.5f);
			zombies[1].transform.position = new Vector3(0, 0, 25);
			// They keep their places, as a level's stationary zombies do.
			zombies[0].Stationary = zombies[1].Stationary = true;
			int health = zombies[0].currentHealth;
			TapItem(player);
			EngineLoop.Run(6 * 30);
			Assert.InRange(zombies[0].currentHealth, 1, health - 1);
			Assert.Equal(health, zombies[1].currentHealth);
			Assert.Equal(health - zombies[0].currentHealth, GameStatistics.Session.Sum(GameStatistics.Property.Damage, GameStatistics.Who.Zombie, GameStatistics.With.Grenade));
		}

		// The killing hit brings up the revive prompt; Yes uses the revival kit, the revive is
		// counted and the player plays on at full health, immune (a full damage reduction) for a while.
		[Fact]
		public void DeathOffersReviveAndTheKitRevives()
		{
			Player player = Play(DifficultyValue.Easy, 1, 104);
			Hit(player, 1000);
			Until(() => GenericPopup.Instance.IsShown());
			Assert.Equal(CharacterState.HandlingDeath, player.CharacterState);
			StoreTests.Press(KeyCode.RightArrow);
			StoreTests.Press(KeyCode.Return);
			Assert.Equal(CharacterState.Playing, player.CharacterState);
			Assert.Equal(player.MaxHealth, player.CurHealth);
			Assert.Equal(0, PlayerProgress.GetAcquired(104));
			Assert.Equal(1, GameStatistics.Session.Revives());
			Hit(player, 30);
			Assert.Equal(player.MaxHealth, player.CurHealth);
			EngineLoop.Run(4 * 30);
			Hit(player, 30);
			Assert.Equal(player.MaxHealth - 30, player.CurHealth);
		}

		// A revive of the third kind kills the zombies within 8 m.
		[Fact]
		public void ReviveKindsGiveTheirEffects()
		{
			Player player = Play(DifficultyValue.Easy, 0);
			CEnemy[] zombies = Zombies(2);
			zombies[0].transform.position = new Vector3(0, 0, 5);
			zombies[1].transform.position = new Vector3(0, 0, 25);
			player.UseRevive(3);
			Assert.True(zombies[0].currentHealth <= 0);
			Assert.True(zombies[1].currentHealth > 0);
		}

		// Without a kit, a player who can pay is offered one; buying it with cash revives.
		[Fact]
		public void RevivePurchasePaysAndRevives()
		{
			Player player = Play(DifficultyValue.Easy, 0);
			PlayerProgress.AddConsumable(Store.Instance.Gold.Hash, 1500);
			Hit(player, 1000);
			Until(() => ItemSale.Instance.CurrentGUIState == GUIState.Active);
			StoreTests.Press(KeyCode.Return);
			EngineLoop.Run(5);
			Assert.Equal(CharacterState.Playing, player.CharacterState);
			Assert.Equal(player.MaxHealth, player.CurHealth);
			Assert.Equal(500, PlayerProgress.GetAcquired(Store.Instance.Gold.Hash));
			Assert.Equal(0, PlayerProgress.GetAcquired(104));
		}

		// The pause button pauses the game under its menu; its quit button, confirmed, drops the backup,
		// saves progress (the bandage used) and goes through the Loader to the main menu.
		[Fact]
		public void PauseMenuQuitClearsBackupSavesAndLoadsMainMenu()
		{
			Player player = Play(DifficultyValue.Easy, 1, 100);
			player.SendMessage("OnWaveCompleted");
			Assert.True(GameSessionBackup.HasPreviousSession());
			Hit(player, 20);
			TapItem(player);
			StoreTests.Tap(new Rect(0, UIManager.Height, 0, 0));
			IngameMenu menu = player.GetComponent<IngameMenu>();
			Assert.True(menu.IsVisible);
			Assert.True(GameTime.IsPaused());

			StoreTests.Tap(menu.options.GetButtonPositions()[15]);
			StoreTests.Press(KeyCode.RightArrow);
			StoreTests.Press(KeyCode.Return);
			EngineLoop.Run(150);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.False(GameSessionBackup.HasPreviousSession());
			ProgressTests.Restart();
			PlayerProgress.LoadSettings();
			Assert.Equal(0, PlayerProgress.GetAcquired(100));
		}

		// Space restarts: the zombies go, the waves start over and the player is back at full health.
		[Fact]
		public void SpaceRestartsTheGame()
		{
			Player player = Play(DifficultyValue.Easy, 0);
			WaveManager.instance.StartWave(1);
			Zombies(2);
			Hit(player, 30);
			Input.SetKey(KeyCode.Space, true);
			EngineLoop.Run(3);
			Input.SetKey(KeyCode.Space, false);
			EngineLoop.Run(2);
			Assert.Equal(0, WaveManager.Wave);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(CEnemy)));
			Assert.Equal(player.MaxHealth, player.CurHealth);
		}

		// At the end of a game (no revive on Hardcore) the player awaits death, and the summary credits
		// the session's cash, adds the session to the statistics, saves, and keeps the score to submit
		// (dirty: no server).
		[Fact]
		public void SummaryCreditsCashRecordsSavesAndKeepsTheScore()
		{
			HighscoreHandler.ChangeUser();
			Player player = Play(DifficultyValue.Hardcore, 0);
			CEnemy zombie = Zombies(1)[0];
			while (zombie.currentHealth > 0)
				player.DamageCollider(zombie.HeadTransform.GetComponent<Collider>(), Vector3.forward);
			EngineLoop.Run(30);
			int cash = GameStatistics.Session.Gold(), score = GameStatistics.Session.Score();
			Hit(player, 1000);
			Until(() => player.summaryScreen.CurrentGUIState == GUIState.Active);
			Assert.Equal(CharacterState.AwaitingDeath, player.CharacterState);
			Assert.Equal(cash, PlayerProgress.GetAcquired(Store.Instance.Gold.Hash));
			Assert.Equal(1, GameStatistics.Total.Sum(GameStatistics.Property.Kill, GameStatistics.Who.Zombie, GameStatistics.With.Any));
			List<HighscoreHandler.HighscoreLocalData> scores = new List<HighscoreHandler.HighscoreLocalData>();
			LocalFile.LoadLocalHighscore(ref scores);
			Assert.Equal(score, scores[0].score);
			Assert.True(scores[0].dirty);
			// Its Retry, tapped, starts the level over.
			StoreTests.Tap((Rect)typeof(SummaryScreen2).GetField("RetryButtonArea", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player.summaryScreen));
			Assert.False(player.summaryScreen.IsActive);
			Assert.Equal(player.MaxHealth, player.CurHealth);
			ProgressTests.Restart();
			PlayerProgress.LoadSettings();
			Assert.Equal(cash, PlayerProgress.GetAcquired(Store.Instance.Gold.Hash));
		}

		// The summary's leaderboard leads back to the summary, or leaves the game as the summary's own
		// Menu does, with the game's time running again.
		[Fact]
		public void SummaryLeaderboardLeadsBackOrLeavesTheGameUnpaused()
		{
			Player player = Play(DifficultyValue.Hardcore, 0);
			Hit(player, 1000);
			Until(() => player.summaryScreen.CurrentGUIState == GUIState.Active);
			Rect leaderboard = (Rect)typeof(SummaryScreen2).GetField("LeaderboardButtonArea", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player.summaryScreen);
			StoreTests.Tap(leaderboard);
			EngineLoop.Run(60);
			// An arrow key shows the screen's marker (on Summary), then Confirm is taken.
			StoreTests.Press(KeyCode.RightArrow);
			StoreTests.Press(KeyCode.Return);
			EngineLoop.Run(60);
			Assert.Equal(GUIState.Active, player.summaryScreen.CurrentGUIState);
			StoreTests.Tap(leaderboard);
			EngineLoop.Run(60);
			StoreTests.Press(KeyCode.Escape);
			Assert.False(GameTime.IsPaused());
		}

		// A game left after a wave is continued from the menu's continue slide on its level and
		// difficulty, at the next wave with the health and ammunition it had.
		[Fact]
		public void ContinuedGameResumesWaveHealthAmmoAndDifficulty()
		{
			Player player = Play(DifficultyValue.Hardcore, 0);
			PlayerProgress.SetAcquired(LevelOptionAsset.Get(LevelID.Cabin).Hash);
			Hit(player, 30);
			player.ModifyCategoryAmmo(WeaponCategory.Pistol, -5, false);
			int ammo = player.GetCategoryAmmo(WeaponCategory.Pistol);
			for (int frame = 0; frame < 6000 && WaveManager.Wave == 0; frame++)
			{
				EngineLoop.Step();
				foreach (CEnemy enemy in (CEnemy[])UnityEngine.Object.FindObjectsOfType(typeof(CEnemy)))
					while (enemy.currentHealth > 0)
						player.DamageCollider(enemy.HeadTransform.GetComponent<Collider>(), Vector3.forward);
			}
			EngineLoop.Run(2);

			ProgressTests.Restart();
			GlobalGameSettings.difficulty = DifficultyAsset.get(DifficultyValue.Easy);
			EngineLoop.Scenes.AddRange(new string[] { "Loader", "MainMenu", "Cabin" });
			EngineLoop.SceneLoading += Program.OnSceneLoading;
			PlayerProgress.LoadSettings();
			PlayerPrefsUtility.SetBoolValue("FB_LOGIN_SKIPPING", true);
			StoreTests.Menu();
			EngineLoop.Run(40);
			// The hub opens on Solo; the continue slide is the one before it.
			StoreTests.Press(KeyCode.LeftArrow);
			EngineLoop.Run(30);
			StoreTests.Press(KeyCode.Return);
			EngineLoop.Run(150);
			player = Player.Instance;
			Assert.Equal("Cabin", Application.loadedLevelName);
			Assert.Equal(DifficultyValue.Hardcore, GlobalGameSettings.difficulty.enumValue);
			Assert.Equal(1, WaveManager.Wave);
			Assert.Equal(player.MaxHealth - 30, player.CurHealth);
			Assert.Equal(ammo, player.GetCategoryAmmo(WeaponCategory.Pistol));
		}
	}
}
