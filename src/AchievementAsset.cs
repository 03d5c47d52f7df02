using System;
using UnityEngine;

/// <summary>
/// What every achievement shows: its title and description, and whether it stays hidden until
/// earned.
/// </summary>
[Serializable]
public class AchievementStats
{
	public AchievementsLocalizedID name;
	public AchievementsLocalizedID description;
	public bool hidden;
}

/// <summary>
/// Data of one achievement. Each subclass makes, in Create, the Achievements.Achievement that
/// watches the game for it. Hash is the key under which the player's progress keeps it.
/// </summary>
public class AchievementAsset : ScriptableObject
{
	public int Hash;
	public UITexture icon;
	public AchievementStats shared;

	protected Achievements.Achievement achievement;

	/// <summary>
	/// A new achievement, with its counts at zero, for this asset.
	/// </summary>
	public Achievements.Achievement CreateAchievement()
	{
		Create();
		return achievement;
	}

	protected virtual void Create()
	{
	}
}
