/*
 * These tests check that game statistics drive achievements and challenges: kills unlock and save
 * an achievement, timed updates complete a challenge and pay its reward, and the progress screen
 * shows the lifetime totals. The base constructor has already restarted the game on an empty data
 * folder, so each test begins with no progress.
 */
using System.Collections.Generic;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AchievementTests : GameTest
	{
		public AchievementTests()
		{
			// This runs after the base constructor's Restart, so progress is loaded from the
			// test's own empty data folder.
			PlayerProgress.LoadSettings();
		}

		public override void Dispose()
		{
			// The first test sets the Play Games platform as active; this clears it before the
			// base cleanup so the next test starts without it.
			Social.Active = null;
			base.Dispose();
		}

		// The third bottle zombie earns NextDrink; it goes to Google Play and is saved, still unsynched.
		[Fact]
		public void AchievementUnlocksReportsAndIsSavedForSync()
		{
			Social.Active = PlayGamesPlatform.Instance;
			List<string> log = new List<string>();
			// Logged texts are collected so that the report to Google Play can be checked below.
			EngineLoop.Logged += (kind, text) => log.Add(text);
			GameStatistics.StartSession();
			GameStatistics.With[] pistol = { GameStatistics.With.Pistol };
			GameStatistics.OnZombieCategoryDeath("Bottle", pistol);
			GameStatistics.OnZombieCategoryDeath("Bottle", pistol);
			// Two bottle kills are not enough; the third one unlocks achievement 10.
			Assert.False(PlayerProgress.IsAchieved(10));
			GameStatistics.OnZombieCategoryDeath("Bottle", pistol);
			Assert.True(PlayerProgress.IsAchieved(10));
			Assert.Contains("Do submit progress to Social.ReportProgress", log);

			// A player owns something after a level (an empty licence list fails to save).
			PlayerProgress.AddConsumable(40, 1);
			// The save, the restart that resets the static state, and the reload show that the
			// achievement was written to disk; differing versions mean it has not yet been synced.
			PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.All);
			Restart();
			Assert.True(PlayerProgress.LoadSettings());
			Assert.True(PlayerProgress.IsAchieved(10));
			Assert.NotEqual(PlayerProgress.Achievements.SynchVersion, PlayerProgress.Achievements.FileVersion);
		}

		// Kills in play complete the pistol challenge over the partial per-frame updates; its reward is paid once.
		[Fact]
		public void StatChallengeCompletesDuringPlayAndPaysOnce()
		{
			new GameObject("Localization", typeof(ChallengeLocalized));
			GameStatistics.StartSession();
			GameStatistics.Session.Add(GameStatistics.Property.Kill, GameStatistics.Who.Zombie, GameStatistics.With.Pistol, 10);
			// The ten kills are added all at once, but a single one-second update does not yet
			// complete challenge 102. Ten updates do.
			GameStatistics.Update(1f);
			Assert.False(PlayerProgress.IsAchieved(102));
			for (int i = 0; i < 9; i++)
				GameStatistics.Update(1f);
			Assert.True(PlayerProgress.IsAchieved(102));
			Assert.Equal(1, PlayerProgress.GetAcquired(81));
			Assert.Contains(GameStatistics.SessionEvents(), e => e.Type == SessionEventType.ChallengeCompleted);

			// A new session with further updates must not pay reward 81 a second time.
			GameStatistics.EndSession();
			GameStatistics.StartSession();
			for (int i = 0; i < 10; i++)
				GameStatistics.Update(1f);
			Assert.Equal(1, PlayerProgress.GetAcquired(81));
		}

		// The progress screen sums the lifetime stats and sorts achievements and challenges into done and open.
		[Fact]
		public void ProgressScreenShowsStatsAchievementsAndChallenges()
		{
			GameStatistics.Total.Add(GameStatistics.Property.Kill, GameStatistics.Who.Zombie, GameStatistics.With.Pistol, 10);
			GameStatistics.Total.Add(GameStatistics.Property.Fire, GameStatistics.Who.Player, GameStatistics.With.Pistol, 8);
			GameStatistics.Total.Add(GameStatistics.Property.Hit, GameStatistics.Who.Zombie, GameStatistics.With.Pistol, 6);
			PlayerProgress.GrantAchievement(10);
			GameObject go = new GameObject("ProgressScreen");
			// The object stays inactive while its components are added and wired, so its startup
			// at activation already sees the background set.
			go.SetActive(false);
			ProgressScreen screen = go.AddComponent<ProgressScreen>();
			screen.backgroundAreaController = go.AddComponent<BackgroundArea>();
			screen.backgroundAreaController.background = ScriptableObject.CreateInstance<UITexture>();
			go.SetActive(true);
			screen.SetActive(true, false);

			object stats = Field(screen, "stats");
			Assert.Equal(10, Field(stats, "zombiesKilled"));
			// Accuracy is hits over shots: 6 / 8 = 0.75, shown as 75.
			Assert.Equal(75, Field(stats, "accuracy"));
			Achievements achievements = (Achievements)Field(screen, "achievements");
			Assert.Contains(achievements.GetCompleted(), a => a.index == 10);
			Assert.DoesNotContain(achievements.GetRemaining(), a => a.index == 10);
			Challenges challenges = (Challenges)Field(screen, "challenges");
			// The ten lifetime pistol kills complete challenge 102, as in the test above;
			// challenge 101 stays open.
			Assert.Contains(challenges.GetCompleted(), c => c.asset.Hash == 102);
			Assert.Contains(challenges.GetRemaining(), c => c.asset.Hash == 101);
		}

		/// <summary>
		/// Reads a public or private instance field by name. A wrong name makes GetField return
		/// null, and GetValue then throws.
		/// </summary>
		static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
		}
	}
}
