using System;

/// <summary>
/// Settings of a LevelEarnedAchievementAsset: the player level that earns it.
/// </summary>
[Serializable]
public class LevelStats
{
	public int level;
}
