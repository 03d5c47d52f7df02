using System;
using Dead;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EnemyJobsTests : GameTest
	{
		// Steps frames until done holds, at most frames of them.
		private static bool RunUntil(Func<bool> done, int frames)
		{
			for (int i = 0; i < frames && !done(); i++)
				EngineLoop.Step();
			return done();
		}

		// The level's last wave started; its boss, not yet up.
		private static Transform BossWave()
		{
			int last = WaveManager.instance.waves.Length - 1;
			WaveManager.instance.StartWave(last);
			return WaveManager.instance.waves[last].spawns[0].type.transform.GetChild(0);
		}

		// A zombie of the pool brought up and shot dead in this part (its body or its head).
		private static void Kill(Player player, string part)
		{
			GameObject zombies = GameObject.Find("Enemys/Zombies");
			WaveManager.instance.ActivateEnemy(zombies);
			EngineLoop.Step();
			foreach (CEnemy enemy in zombies.GetComponentsInChildren<CEnemy>())
				for (int i = 0; i < 50 && enemy.currentHealth > 0; i++)
					player.DamageCollider(enemy.transform.Find(part).GetComponent<Collider>(), Vector3.forward);
		}

		// Each level's last wave brings its boss; shot dead, it plays its death, goes, and
		// the wave ends on it, the next one starting.
		[Theory]
		[InlineData("Cabin")]
		[InlineData("Club")]
		[InlineData("Sewers")]
		[InlineData("Shanty")]
		[InlineData("Subway")]
		public void BossWaveBringsTheBossWhoseDeathEndsTheWave(string level)
		{
			Player player = LevelTests.Play(level, DifficultyValue.Easy, false);
			Transform boss = BossWave();
			int wave = WaveManager.Wave;
			Assert.True(WaveManager.IsBosswave);
			Assert.True(RunUntil(() => boss.gameObject.activeSelf, 200));
			EngineLoop.Run(5);

			Collider head = boss.Find("Head").GetComponent<Collider>();
			for (int i = 0; i < 500 && WaveManager.BossPercentage > 0; i++)
				player.DamageCollider(head, Vector3.forward);
			EngineLoop.Step();
			Assert.True(boss.animation.IsPlaying("Death"));
			Assert.Equal(wave, WaveManager.Wave);
			Assert.True(RunUntil(() => WaveManager.Wave == wave + 1, 60));
			Assert.False(boss.gameObject.activeSelf);
		}

		// The Russian comes out of her smoke in front of the player, winds up, charges and grabs it;
		// each of the three attacks it does not parry costs 35 health.
		[Fact]
		public void RussianAppearsInFrontChargesAndGrabsThePlayer()
		{
			Player player = LevelTests.Play("Club", DifficultyValue.Easy, false);
			RussianStateAppear.InitialAppearence = true;
			Transform boss = BossWave();
			Assert.True(RunUntil(() => boss.animation.IsPlaying("Appear"), 200));
			Assert.Equal(8f, Vector3.Distance(boss.position, player.transform.position), 3);
			Assert.True(RunUntil(() => player.timedEvent.isEventActive, 150));
			Assert.InRange(Vector3.Distance(boss.position, player.transform.position), 0f, 2f);
			Assert.True(RunUntil(() => !player.timedEvent.isEventActive, 150));
			Assert.Equal(0, player.CurHealth);
		}

		// A kill pays the zombie's score, XP and cash (10 each) at the difficulty's reward scale
		// (2) and the weekend bonus, a headshot kill twice the score and cash; at a full drop rate
		// each kill gives a licence.
		[Fact]
		public void KillPaysScoreXpAndCashHeadshotDoublesScoreAndCash()
		{
			LevelTests.SetPlayerLevel(1);
			Player player = LevelTests.Play("Cabin", DifficultyValue.Insane, false);
			GlobalGameSettings.difficulty.enemyDropRate = 100;
			int pay = (int)(10 * GlobalGameSettings.difficulty.rewardScale * (SessionData.buffs == null ? 1 : SessionData.buffs.rewardScale));
			int bandages = PlayerProgress.GetAcquired(player.enemyDeathRewards[0].items[0].Hash);
			Func<int[]> earned = () => new int[] { GameStatistics.Session.Score(), PlayerProgress.GetPlayerExperience(), GameStatistics.Session.Gold() };
			int[] before = earned();
			Kill(player, "Enemy_Body");
			Assert.Equal(new int[] { before[0] + pay, before[1] + pay, before[2] + pay }, earned());
			Kill(player, "Enemy_Head");
			Assert.Equal(new int[] { before[0] + 3 * pay, before[1] + 2 * pay, before[2] + 3 * pay }, earned());
			Assert.Equal(bandages + 2, PlayerProgress.GetAcquired(player.enemyDeathRewards[0].items[0].Hash));
		}

		// Of three kills one leaves a box of the ammunition of the player's gun where the zombie
		// fell; the player walking into it gets its rounds and the box goes.
		[Fact]
		public void KillsDropAmmoThePlayerPicksUpByWalkingIntoIt()
		{
			Player player = LevelTests.Play("Cabin", DifficultyValue.Easy, false);
			player.ModifyCategoryAmmo(WeaponCategory.Pistol, -30, false);
			int reserve = player.GetCategoryAmmo(WeaponCategory.Pistol);
			GameObject zombies = GameObject.Find("Enemys/Zombies");
			for (int i = 0; i < 3; i++)
				WaveManager.instance.ActivateEnemy(zombies);
			EngineLoop.Step();
			foreach (CEnemy enemy in zombies.GetComponentsInChildren<CEnemy>())
			{
				enemy.transform.position = new Vector3(0, 0, 2);
				while (enemy.currentHealth > 0)
					player.DamageCollider(enemy.HeadTransform.GetComponent<Collider>(), Vector3.forward);
			}
			GameObject[] boxes = Array.FindAll(GameObject.FindGameObjectsWithTag("ItemDrop"), box => box.renderer.enabled);
			Assert.NotEmpty(boxes);
			Assert.Equal(new Vector3(0, 0, 2), boxes[0].transform.position);
			EngineLoop.Run(5);
			Assert.Equal(reserve, player.GetCategoryAmmo(WeaponCategory.Pistol));
			LevelTests.Drag(new Vector2(Screen.width * 0.25f, Screen.height * 0.5f), new Vector2(0, 40), 15);
			Assert.Equal(reserve + 10 * boxes.Length, player.GetCategoryAmmo(WeaponCategory.Pistol));
			Assert.False(boxes[0].renderer.enabled);
		}

		// The kill that takes the player to the next level brings up the level-up popup.
		[Fact]
		public void KillThatLevelsUpShowsTheLevelUpPopup()
		{
			LevelTests.SetPlayerLevel(1);
			Player player = LevelTests.Play("Cabin", DifficultyValue.Easy, false);
			PlayerProgress.AddPlayerExperience(PlayerProgress.GetLevelExperience(2) - PlayerProgress.GetPlayerExperience() - 5);
			EngineLoop.Step();
			Assert.False(GenericPopup.Instance.IsShown());
			Kill(player, "Enemy_Body");
			EngineLoop.Step();
			Assert.Equal(2, PlayerProgress.GetPlayerLevel());
			Assert.True(GenericPopup.Instance.IsShown());
		}

		// The larva king waits under the ground until the player cannot see it, comes up in front
		// of the player, spits at it and spews larvas.
		[Fact]
		public void LarvaKingComesUpUnseenSpitsAndSpewsLarvas()
		{
			LevelTests.Play("Cabin", DifficultyValue.Easy, false);
			Transform boss = BossWave();
			LarvaKing king = boss.GetComponent<LarvaKing>();
			Assert.True(RunUntil(() => boss.gameObject.activeSelf, 200));
			Assert.Equal(-10000f, boss.position.y);
			Assert.True(RunUntil(() => boss.position.y == 0f, 10));
			Assert.Equal(new Vector3(0, 0, 8), boss.position);
			Assert.True(RunUntil(() => king.SpitProjectile.gameObject.activeSelf, 60));
			Transform larvas = GameObject.Find("Enemys/Larvas").transform;
			Assert.True(RunUntil(() => larvas.GetChild(0).gameObject.activeSelf, 300));
		}

		// A zombie that sees the player walks up to it and hits it once in range and facing it;
		// the next hit waits for its attack to take its time.
		[Fact]
		public void ZombieThatSeesThePlayerWalksUpAndHitsIt()
		{
			Player player = LevelTests.Play("Cabin", DifficultyValue.Easy, false);
			GameObject zombies = GameObject.Find("Enemys/Zombies");
			WaveManager.instance.ActivateEnemy(zombies);
			EngineLoop.Step();
			Transform zombie = zombies.transform.GetChild(0);
			zombie.position = new Vector3(0, 0, 6);
			zombie.rotation = Quaternion.Euler(0, 180, 0);
			int health = player.CurHealth;
			EngineLoop.Run(30);
			Assert.InRange(zombie.position.z, 3f, 5.5f);
			Assert.Equal(health, player.CurHealth);
			Assert.True(RunUntil(() => player.CurHealth < health, 150));
			Assert.InRange(Vector3.Distance(zombie.position, player.transform.position), 0f, 2f);
			health = player.CurHealth;
			EngineLoop.Run(15);
			Assert.Equal(health, player.CurHealth);
		}

		// The rat and the crocodile walk up to the player, face it and bite.
		[Theory]
		[InlineData("Sewers")]
		[InlineData("Subway")]
		public void BossWalksUpToThePlayerAndBites(string level)
		{
			Player player = LevelTests.Play(level, DifficultyValue.Easy, false);
			Transform boss = BossWave();
			Assert.True(RunUntil(() => boss.gameObject.activeSelf, 200));
			EngineLoop.Step();
			float distance = Vector3.Distance(boss.position, player.transform.position);
			Assert.True(RunUntil(() => boss.animation.IsPlaying("Attack"), 200));
			Assert.InRange(Vector3.Distance(boss.position, player.transform.position), 0f, Math.Min(2f, distance));
			Assert.Equal(100, player.CurHealth);
			Assert.True(RunUntil(() => player.CurHealth < 100, 30));
		}

		// The shanty boss stops at gun range and fires at the player.
		[Fact]
		public void ShantyBossShootsThePlayerFromGunRange()
		{
			Player player = LevelTests.Play("Shanty", DifficultyValue.Easy, false);
			Transform boss = BossWave();
			Assert.True(RunUntil(() => boss.animation.IsPlaying("Fire"), 300));
			Assert.InRange(Vector3.Distance(boss.position, player.transform.position), 5f, 8f);
			Assert.True(RunUntil(() => player.CurHealth < 100, 60));
		}
	}
}
