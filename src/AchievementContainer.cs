using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The achievements the game knows: the asset Resources/Achievements/AchievementContainer, loaded
/// on first use. Each entry also names the achievement on Google Play; loading the container
/// registers those names with SocialAPI under the achievement's Hash.
/// </summary>
public class AchievementContainer : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public AchievementAsset asset;
		public string GooglePlayID;
	}

	public Entry[] entries = new Entry[0];

	private static AchievementContainer loaded;

	public static AchievementContainer instance
	{
		get
		{
			if (loaded == null)
			{
				loaded = Resources.Load("Achievements/AchievementContainer") as AchievementContainer;
				if (loaded != null)
					loaded.RegisterSocial();
			}
			return loaded;
		}
	}

	/// <summary>
	/// A new achievement, with its counts at zero, for every asset; each Achievements list that
	/// initializes from this gets its own.
	/// </summary>
	public static IList<Achievements.Achievement> achievements
	{
		get
		{
			List<Achievements.Achievement> list = new List<Achievements.Achievement>();
			foreach (Entry entry in instance.entries)
				list.Add(entry.asset.CreateAchievement());
			return list;
		}
	}

	/// <summary>
	/// Keeps the achievement in the player's progress (saved with the Achievements area) and
	/// reports it complete to the signed-in social platform.
	/// </summary>
	public void GrantAchievement(AchievementAsset asset)
	{
		PlayerProgress.GrantAchievement(asset.Hash);
		SocialAPI.ProgressAchievement(asset.Hash, 100.0);
	}

	private void RegisterSocial()
	{
		SocialAPI.Achievement[] registered = new SocialAPI.Achievement[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			registered[i] = new SocialAPI.Achievement();
			registered[i].GameIndex = entries[i].asset.Hash;
			registered[i].PlatformIndices = new Hashtable();
			registered[i].PlatformIndices.Add(typeof(PlayGamesPlatform), entries[i].GooglePlayID);
		}
		SocialAPI.SetAchievements(registered);
	}
}
