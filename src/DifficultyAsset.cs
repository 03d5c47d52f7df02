/*
 * Holds per-difficulty tuning values as a Unity asset, and looks up the asset for a
 * DifficultyValue among PlayerProfile.Difficulties.
 */
using System;
using UnityEngine;

public class DifficultyAsset : ScriptableObject
{
    public MenuLocalizedID translatedTitle;
    public MenuLocalizedID translatedSummary;
    public DifficultyValue enumValue;
	
	public float enemyDropRate;
	public float bossDropRate;
	public float ammoDropRate;
	
    public bool autoAimEnabled;
    public bool autoTargettingEnabled;
    public bool autoFireEnabled;

    public float foeDamageMultiplier = 1.0f;

    public float foeHealthMultiplier = 1.0f;

    public float foeSpawnDelayMultiplier = 1.0f;

    public float rewardScale = 1.0f;

    public int maxZombiesAtOnce = 6;

    public bool playerCanRevive = true;

    /// <summary>
    /// Returns the first entry in PlayerProfile.Difficulties whose enumValue matches, or null when
    /// none does; entries after the first match are never returned.
    /// </summary>
    public static DifficultyAsset get(DifficultyValue difficulty)
	{
        return Array.Find(PlayerProfile.Difficulties, (DifficultyAsset value) =>
		{
            return value.enumValue == difficulty;
        });
    }
}
