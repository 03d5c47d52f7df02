using System;
using Dead;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelTests : GameTest
	{
		// A level as the Loader starts it (its statics cleared, the scene built, Root starting the
		// game) as a new game at this difficulty, with the default touch controls, the story played
		// or already seen, and these weapons equipped (the pistol and the machete if none).
		internal static Player Play(string level, DifficultyValue difficulty, bool story, params int[] weapons)
		{
			GlobalGameSettings.difficulty = DifficultyAsset.get(difficulty);
			PlayerProgress.LoadSettings();
			PlayerProgress.Loadout.Weapons = SafeVariable.ToSafeArray(weapons.Length > 0 ? weapons : new int[] { 40, 41 });
			UserGameSettings.LoadSettings();
			UserGameSettings.DefaultOptionSettings();
			UserGameSettings.activeController = ControlType.TouchPad;
			UserGameSettings.alwaysPlayStory = story;
			PlayerPrefs.SetInt("PLAYCOUNT_" + level.ToUpper(), 1);
			GameSessionBackup.Load();
			GameSessionBackup.Clear();
			CEnemy.ClearStaticReferences();
			EngineLoop.Scenes.Add(level);
			EngineLoop.SceneLoading += Program.OnSceneLoading;
			Application.LoadLevel(level);
			EngineLoop.Run(10);
			return Player.Instance;
		}

		// On loaded progress; the level-up this may raise is told in the localized texts.
		internal static void SetPlayerLevel(int level)
		{
			PlayerProgress.LoadSettings();
			Scenery.Localization();
			PlayerProgress.AddPlayerExperience(PlayerProgress.GetLevelExperience(level) - PlayerProgress.GetPlayerExperience());
		}

		// A level scales XP and cash by the player's level against the level's limits, and Root
		// starts the player once the story has played.
		[Fact]
		public void LevelStartHalvesRewardsAtTheLimitAndStartsThePlayerAfterTheStory()
		{
			SetPlayerLevel(20);
			Player player = Play("Club", DifficultyValue.Hardcore, true);
			Assert.Equal(0.5f, GlobalGameSettings.XPMultiplier);
			Assert.Equal(0.6f, GlobalGameSettings.CashMultiplier, 4);
			Assert.Equal(2, GlobalGameSettings.SkullCount);
			Assert.True(GameObject.Find("Story"));
			Assert.NotEqual(CharacterState.Playing, player.CharacterState);
			Assert.True(GameTime.IsPaused());

			EngineLoop.Run(300);
			Assert.False(GameObject.Find("Story"));
			Assert.Equal(CharacterState.Playing, player.CharacterState);
			Assert.False(GameTime.IsPaused());
		}

		[Theory]
		[InlineData(19, 1f, 1.2f)]
		[InlineData(30, 0f, 0f)]
		public void RewardsAreFullBelowTheLimitsAndNoneAtTheZeroLimit(int playerLevel, float xp, float cash)
		{
			SetPlayerLevel(playerLevel);
			GameObject root = new GameObject("Root");
			root.SetActive(false);
			CMain main = root.AddComponent<CMain>();
			main.level = LevelScene.LevelOf("Club");
			main.fogSettings = new FogSettings();
			root.SetActive(true);
			Assert.Equal(xp, GlobalGameSettings.XPMultiplier);
			Assert.Equal(cash, GlobalGameSettings.CashMultiplier, 4);
		}

		// At most the difficulty's number of zombies are up at once, no more than the wave's
		// count come, and the next wave starts once they are all killed.
		[Fact]
		public void WaveSpawnsWithinItsLimitsAndTheNextStartsAfterItsKills()
		{
			Player player = Play("Cabin", DifficultyValue.Easy, false);
			int required = WaveManager.RequiredKills;
			int most = 0, killed = 0;
			for (int frame = 0; frame < 6000 && WaveManager.Wave == 0; frame++)
			{
				// The zombies that reach the player do not end the game.
				player.CurHealth = player.MaxHealth;
				EngineLoop.Step();
				CEnemy[] up = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(CEnemy)), e => (CEnemy)e);
				most = Math.Max(most, up.Length);
				if (up.Length == GlobalGameSettings.difficulty.maxZombiesAtOnce || killed + up.Length == required)
				{
					foreach (CEnemy enemy in up)
					{
						if (enemy.currentHealth < 1)
							continue;
						while (enemy.currentHealth > 0)
							player.DamageCollider(enemy.HeadTransform.GetComponent<Collider>(), Vector3.forward);
						killed++;
					}
				}
			}
			Assert.Equal(GlobalGameSettings.difficulty.maxZombiesAtOnce, most);
			Assert.Equal(required, killed);
			Assert.Equal(1, WaveManager.Wave);
			Assert.Equal(WaveManager.instance.waves[1].Count, WaveManager.RequiredKills);
		}

		// A finger put down, moved by step on each of frames frames, and lifted.
		internal static void Drag(Vector2 from, Vector2 step, int frames)
		{
			for (int i = 0; i <= frames + 1; i++)
			{
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
				Input.SetTouches(new UnityEngine.Touch { fingerId = 1, position = from + step * Math.Min(i, frames), phase = phase });
				EngineLoop.Step();
			}
			Input.SetTouches();
		}

		private static Vector2 RightSide { get { return new Vector2(Screen.width * 0.6f, Screen.height * 0.3f); } }
		private static Vector2 Corner { get { return new Vector2(Screen.width, Screen.height); } }

		// A tap on the look side fires a round, a tap on the weapon button reloads from the
		// reserve, a swipe on it switches weapon once the old one is hidden and the new one shown.
		[Fact]
		public void TapFiresTapOnWeaponReloadsSwipeSwitches()
		{
			Player player = Play("Cabin", DifficultyValue.Hardcore, false);
			PlayerWeapon pistol = player.GetWeapon(0);
			int reserve = player.GetCategoryAmmo(pistol.Category());

			Drag(RightSide, Vector2.zero, 0);
			Assert.Equal(pistol.Stats.AmmoSize - 1, pistol.AmmoInMag.Value);

			EngineLoop.Run(20);
			Drag(Corner, Vector2.zero, 0);
			EngineLoop.Step();
			Assert.Equal(pistol.Stats.AmmoSize, pistol.AmmoInMag.Value);
			Assert.Equal(reserve - 1, player.GetCategoryAmmo(pistol.Category()));

			Drag(Corner, new Vector2(-40, 0), 1);
			Assert.Equal(1, player.CurrentWeapon);
			Assert.True(pistol.IsActive());
			EngineLoop.Run(20);
			Assert.False(pistol.IsActive());
			Assert.True(player.GetWeapon(1).IsActive());
		}

		// A magazine reload puts the rounds left back first; a short reserve fills what it can, an
		// empty one with an empty magazine changes weapon.
		[Fact]
		public void MagazineReloadReturnsTheRestAndFillsFromWhatIsLeft()
		{
			Player player = Play("Cabin", DifficultyValue.Hardcore, false);
			PlayerWeapon pistol = player.GetWeapon(0);
			WeaponCategory category = pistol.Category();
			player.ModifyCategoryAmmo(category, 2 - player.GetCategoryAmmo(category), false);
			pistol.AmmoInMag.Value = 12;
			pistol.Reload();
			EngineLoop.Run(2);
			Assert.Equal(14, pistol.AmmoInMag.Value);
			Assert.Equal(0, player.GetCategoryAmmo(category));

			pistol.AmmoInMag.Value = 0;
			pistol.Reload();
			Assert.Equal(1, player.CurrentWeapon);
		}

		// A single-round weapon loads one round at a time until it is full.
		[Fact]
		public void SingleRoundReloadLoadsRoundByRoundUntilFull()
		{
			Player player = Play("Cabin", DifficultyValue.Hardcore, false, 42);
			PlayerWeapon shotgun = player.GetWeapon(0);
			int reserve = player.GetCategoryAmmo(shotgun.Category());
			shotgun.AmmoInMag.Value = shotgun.Stats.AmmoSize - 3;
			shotgun.Reload();
			EngineLoop.Step();
			Assert.Equal(shotgun.Stats.AmmoSize - 2, shotgun.AmmoInMag.Value);
			EngineLoop.Run(3);
			Assert.Equal(shotgun.Stats.AmmoSize, shotgun.AmmoInMag.Value);
			Assert.Equal(reserve - 3, player.GetCategoryAmmo(shotgun.Category()));
		}

		// A finger held on the move side and pushed up walks the player forward through its
		// character controller, and so does a connected pad's stick pushed up (its Y axis negative);
		// a finger dragged across the look side turns it.
		[Fact]
		public void TouchMovesAndTurnsThePlayer()
		{
			Input.SetJoystickNames("Gamepad");
			Player player = Play("Cabin", DifficultyValue.Hardcore, false);
			Drag(new Vector2(Screen.width * 0.25f, Screen.height * 0.5f), new Vector2(0, 40), 15);
			float z = player.transform.position.z;
			Assert.True(z > 1f);
			Assert.Equal(0f, player.transform.position.x, 3);
			Input.SetAxis("Y Axis", -1);
			EngineLoop.Run(15);
			Input.SetAxis("Y Axis", 0);
			Assert.True(player.transform.position.z > z + 1f);
			Assert.Equal(0f, player.transform.position.x, 3);

			Drag(RightSide, new Vector2(20, 0), 15);
			Assert.InRange(player.transform.eulerAngles.y, 1f, 180f);
		}

		// Aim assist turns the player toward a zombie it can see near its aim.
		[Fact]
		public void AimAssistTurnsTowardAVisibleZombie()
		{
			Player player = Play("Cabin", DifficultyValue.Easy, false);
			GameObject zombies = GameObject.Find("Enemys/Zombies");
			WaveManager.instance.ActivateEnemy(zombies);
			EngineLoop.Step();
			zombies.transform.GetChild(0).position = new Vector3(1.5f, 0, 5);
			EngineLoop.Run(30);
			Assert.InRange(player.transform.eulerAngles.y, 5f, 90f);
		}
	}
}
