using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules the jobs rest on that plain slips had broken.
	public class SlipTests : GameTest
	{
		// A game saved at a wave end is continued after a restart on the difficulty it was played on.
		[Fact]
		public void ContinuedGameKeepsItsDifficultyAfterRestart()
		{
			GameSessionBackup.OnWave(LevelID.Cabin, DifficultyValue.Insane, 3, 70, new int[] { 12 }, new GameStatistics.Counters());
			LocalFile.Save();

			Clear(typeof(GameSessionBackup), typeof(LocalFile));
			Assert.True(GameSessionBackup.HasPreviousSession());
			Assert.Equal(DifficultyValue.Insane, GameSessionBackup.GetDifficulty());
		}

		// A kill's licence drop can give any licence of the list, the last one too.
		[Fact]
		public void LicenceDropCanGiveTheLastLicence()
		{
			Restart();
			LevelScene.Build("Cabin");
			EngineLoop.Run(2);
			License last = Resources.Load("Items/MedKit") as License;
			Dead.Player.Instance.enemyDeathRewards[GlobalGameSettings.SkullCount - 1].items = new License[] { Resources.Load("Items/Bandage") as License, last };
			for (int i = 0; i < 20; i++)
				Dead.Player.Instance.CheckForLicenseDrop(100);
			Assert.True(PlayerProgress.GetAcquired(last.Hash) > 0);
		}

		// Four weeks of dailies pay the month's reward once; the next daily starts a new week.
		[Fact]
		public void MonthlyRewardIsPaidOnce()
		{
			Restart();
			PlayerProgress.LoadSettings();
			Scenery.Localization();
			MissionsContainer missions = new GameObject("Missions").AddComponent<MissionsContainer>();
			missions.dailyRewards = new License.SubLicense[0];
			missions.monthlyRewards = new License[] { Resources.Load("Items/Bandage") as License, Resources.Load("Items/MedKit") as License };
			for (int i = 0; i < 29; i++)
				missions.CompleteMission();
			Assert.Equal(1, PlayerProgress.GetAcquired(100));
			Assert.Equal(0, PlayerProgress.GetAcquired(101));
			Assert.Equal(0, missions.CompletedWeeks);
		}

		// The player keeps the local achievements over another device's: the server then holds them
		// under their own version, so an older copy no longer replaces them.
		[Fact]
		public void KeptLocalAchievementsStayAboveAnOlderCopy()
		{
			using (GameServer.Server server = new GameServer.Server())
			{
				server.Start(0);
				Program.MapHosts(server.Port);
				new GameObject("Zenlatec").AddComponent<Zenlatec>();
				Until(() => Zenlatec.ZenlatecUser != null);
				PlayerProgress.LoadSettings();
				PlayerProgress.GrantAchievement(8);
				PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Achievements);
				AchievementStatistics other = new AchievementStatistics();
				other.BumpVersion();
				MemoryStream blob = new MemoryStream();
				other.Encode(new BinaryWriter(blob));
				object reply = null;
				Zenlatec.SubmitUserInfo("ACHIEVEMENTS", other.FileVersion, other.FileVersion, blob.ToArray(), r => reply = r, true);
				Until(() => reply != null);

				bool synched = false;
				PlayerProgress.SynchUserData(true, () => synched = true);
				Until(() => synched);
				reply = null;
				Zenlatec.SubmitUserInfo("ACHIEVEMENTS", PlayerProgress.Achievements.FileVersion - 60, 0, new byte[8], r => reply = r);
				Until(() => reply != null);
				Assert.Equal(false, reply);
			}
		}
	}
}
