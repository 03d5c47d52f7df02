/*
 * Checks that player progress written by PlayerProgress.SaveSettings comes back after Restart,
 * which starts the game's static state over on the same data folder. One test saves licences,
 * loadout, experience and an achievement, then reads each one back. The other overwrites the save
 * file with five bytes and expects LoadSettings to return false with no items. A later save of the
 * Items area must then read back.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ProgressTests : GameTest
	{
		// Licences, loadout, stats and achievements saved by the game's own save call are back after a restart.
		[Fact]
		public void SavedProgressSurvivesRestart()
		{
			Restart();
			PlayerProgress.LoadSettings();
			PlayerProgress.AddConsumable(101, 3);
			PlayerProgress.Loadout.Character.Value = 40;
			PlayerProgress.Loadout.Weapons = new int[] { 1, 5 }.ToSafeArray();
			PlayerProgress.Loadout.Items = new int[] { 101 }.ToSafeArray();
			PlayerProgress.Loadout.Rewards = new int[0].ToSafeArray();
			PlayerProgress.Loadout.Upgrades = new int[0].ToSafeArray();
			GameStatistics.Total.AddXP(20000);
			PlayerProgress.GrantAchievement(8);
			// The assertions after the restart rely on this single save, with area All, covering
			// items, loadout, experience and the achievement.
			PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.All);

			Restart();
			Assert.True(PlayerProgress.LoadSettings());
			Assert.Equal(3, PlayerProgress.GetAcquired(101));
			Assert.Equal(40, PlayerProgress.Loadout.Character.Value);
			Assert.Equal(new int[] { 1, 5 }, PlayerProgress.Loadout.Weapons.ToStandardArray());
			Assert.Equal(new int[] { 101 }, PlayerProgress.Loadout.Items.ToStandardArray());
			Assert.Equal(20000, PlayerProgress.GetPlayerExperience());
			Assert.Equal(3, PlayerProgress.GetPlayerLevel());
			Assert.True(PlayerProgress.IsAchieved(8));
		}

		// A damaged save loads as no progress (the load reports it) and the next save replaces it.
		[Fact]
		public void DamagedSaveLoadsEmptyAndIsReplacedBySave()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			// These five bytes are not a readable save, so LoadSettings below must report failure.
			File.WriteAllBytes(Application.persistentDataPath + "/localdata.bin", new byte[] { 1, 2, 3, 4, 5 });
			Restart();
			Assert.False(PlayerProgress.LoadSettings());
			Assert.Equal(0, PlayerProgress.GetAcquired(101));

			PlayerProgress.AddConsumable(101, 2);
			// Saving only the Items area is enough for the count of 2 to come back.
			PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Items);
			Restart();
			PlayerProgress.LoadSettings();
			Assert.Equal(2, PlayerProgress.GetAcquired(101));
		}
	}
}
