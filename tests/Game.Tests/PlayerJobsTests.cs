using System;
using Dead;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	// The player's items, damage, death and revive, the pause menu, the summary and a continued
	// game, in a level as the Loader starts it.
	public class PlayerJobsTests : GameTest
	{
		readonly ITestOutputHelper output;
		public PlayerJobsTests(ITestOutputHelper output)
		{
			this.output = output;
			ProgressTests.Restart();
		}

		// Cabin on Easy with these items equipped and owned, count each.
		static Player Play(int count, params int[] items)
		{
			PlayerProgress.LoadSettings();
			PlayerProgress.Loadout.Items = SafeVariable.ToSafeArray(items);
			foreach (int item in items)
				PlayerProgress.AddConsumable(item, count);
			return LevelTests.Play("Cabin", DifficultyValue.Easy, false);
		}

		// A tap on the HUD's first item button (free look: the top right), which holds the first
		// item the player has.
		static void TapItem(Player player)
		{
			float unit = UIManager.UnitSize;
			StoreTests.Tap(new Rect(UIManager.Width - 16 * unit, player.GetComponent<PlayerHUD>().JoystickBorderTexture.Height * 0.66f + 14 * unit, 0, 0));
		}

		// J34: a tapped bandage heals its amount but no further than full health, and is used up.
		[Fact]
		public void BandageHealsUpToFullHealthAndIsUsedUp()
		{
			Player player = Play(2, 100);
			player.CurHealth = player.MaxHealth - 10;
			TapItem(player);
			output.WriteLine("health " + player.CurHealth + " acquired " + PlayerProgress.GetAcquired(100));
			Assert.Equal(player.MaxHealth, player.CurHealth);
			Assert.Equal(1, PlayerProgress.GetAcquired(100));
		}

		// J34: a damage boost adds its upgrade for its time, then takes it away.
		[Fact]
		public void DamageBoostLastsItsTime()
		{
			Player player = Play(1, 110);
			TapItem(player);
			output.WriteLine("boost " + PlayerUpgrades.GetBoostedDamage(WeaponCategory.Pistol, 100));
			Assert.Equal(25, PlayerUpgrades.GetBoostedDamage(WeaponCategory.Pistol, 100));
			EngineLoop.Run(29 * 30);
			Assert.Equal(25, PlayerUpgrades.GetBoostedDamage(WeaponCategory.Pistol, 100));
			EngineLoop.Run(2 * 30);
			Assert.Equal(0, PlayerUpgrades.GetBoostedDamage(WeaponCategory.Pistol, 100));
		}

		// J34: a thrown grenade goes off after its time and hurts the zombies within its radius only.
		[Fact]
		public void GrenadeHurtsZombiesInItsRadius()
		{
			// The data cannot give a layer mask yet: the grenade's targets, the zombies' hit layer.
			((ProjectileSpawn)((ItemPrefab)Resources.Load("Prefabs/Items/Grenade")).spawnObj).damageTargets = 1 << 10;
			Player player = Play(1, 105);
			GameObject zombies = GameObject.Find("Enemys/Zombies");
			WaveManager.instance.ActivateEnemy(zombies);
			WaveManager.instance.ActivateEnemy(zombies);
			EngineLoop.Step();
			CEnemy near = zombies.transform.GetChild(0).GetComponent<CEnemy>(), far = zombies.transform.GetChild(1).GetComponent<CEnemy>();
			near.transform.position = new Vector3(0, 0, 2.5f);
			far.transform.position = new Vector3(0, 0, 25);
			int health = near.currentHealth;
			TapItem(player);
			EngineLoop.Run(6 * 30);
			Assert.InRange(near.currentHealth, 1, health - 1);
			Assert.Equal(health, far.currentHealth);
		}
	}
}
