/*
 * Static settings shared by the whole game: difficulty and leaderboard assets, reward multipliers,
 * and a skull count that indexes the HP and damage multiplier tables.
 */
using UnityEngine;

public class GlobalGameSettings
{	
	public static DifficultyAsset difficulty = ScriptableObject.CreateInstance<DifficultyAsset>();
	public static LeaderboardIdAsset leaderboard = ScriptableObject.CreateInstance<LeaderboardIdAsset>();
	
	public static int SkullCount = 1;
	public static float XPMultiplier = 1f;
	public static float CashMultiplier = 1f;

	public static bool UseMultiplayerFlow = false;
	
	public static float[] skullCountHPMultiplier = new float[]
	{
		1f,2f,4f,8f,16f,18f
	};
	
	public static float[] skullCountDamageMultiplier = new float[]
	{
		1f,2f,4f,8f,16f,18f
	};
	
	public static float GetSkullcountMultiplier()
	{
		// SkullCount is 1-based and valid from 1 to 6; for example, 3 reads index 2 and gives 4.
		return skullCountHPMultiplier[SkullCount-1];
	}

	public static float GetSkullcountDamageMultiplier()
	{
		return skullCountDamageMultiplier[SkullCount-1];
	}
	
	public GlobalGameSettings()
	{
	}
}
