using System;
using UnityEngine;

/// <summary>
/// A level the player can buy and play. ResourceLoader.GetPath of its hash is the level's scene.
/// </summary>
public class LevelOptionAsset : EquipOptionAsset
{
	[Serializable]
	public class LevelStats
	{
		public LevelID levelID;

		/// <summary>
		/// One table per difficulty, indexed by DifficultyValue.
		/// </summary>
		public LeaderboardIdAsset[] leaderboards = new LeaderboardIdAsset[0];

		/// <summary>
		/// How hard the level is, 1 to 6 (see GlobalGameSettings).
		/// </summary>
		public int SkullCount;

		public float CashMultiplier;

		/// <summary>
		/// From this player level on the level gives half XP and cash, from the other on none.
		/// </summary>
		public int LevelLimitHalfXPAndCash;
		public int LevelLimitZeroXPAndCash;
	}

	public LevelStats Stats;

	/// <summary>
	/// Null when no level in the player profile has the id.
	/// </summary>
	public static LevelOptionAsset Get(LevelID levelID)
	{
		foreach (EquipOptionAsset option in PlayerProfile.Levels)
		{
			LevelOptionAsset level = option as LevelOptionAsset;
			if (level != null && level.Stats.levelID == levelID)
				return level;
		}

		return null;
	}

	/// <summary>
	/// The level one of whose leaderboards has the hash; null when none has.
	/// </summary>
	public static LevelOptionAsset GetByLeaderboardIndex(int leaderboardHash)
	{
		foreach (EquipOptionAsset option in PlayerProfile.Levels)
		{
			LevelOptionAsset level = option as LevelOptionAsset;
			if (level != null && Array.Exists(level.Stats.leaderboards, board => board.hash == leaderboardHash))
				return level;
		}

		return null;
	}
}
