/*
 * Sets up a level scene on Awake. It records the level with GameStatistics, picks the leaderboard
 * for the current difficulty, and derives XP and cash multipliers from the player's level. It then
 * applies graphics quality and fog, activates the level's first challenge, and creates a fresh
 * InWorld2D instance. SetupGraphics is public and static and needs no instance of this component.
 */
using System;
using UnityEngine;

[Serializable]
public class FogSettings
{
    public bool useFog;
    public Color fogColor;
    public FogMode fogMode;
    public float density;
    public float startDistance, endDistance;
}

public class CMain : MonoBehaviour
{
    private const int LowQuality = 0;
    private const int HighQuality = 2;

    private GUIText mainDebugText;

    public LevelOptionAsset level;
    public FogSettings fogSettings;

    void Awake()
    {
        LevelOptionAsset.LevelStats levelStats = level.Stats;
        GameStatistics.Level(levelStats.levelID);
        // The difficulty enum value indexes the level's leaderboard array.
        GlobalGameSettings.leaderboard = levelStats.leaderboards[(int)GlobalGameSettings.difficulty.enumValue];
        GlobalGameSettings.SkullCount = levelStats.SkullCount;
        // Set XP multipliers
        float xpMultiplier = 1.0f;
        // The zero limit is checked first, so a player at or past both limits gets 0, and one past
        // only the half limit gets 0.5.
        if (PlayerProgress.GetPlayerLevel() >= levelStats.LevelLimitZeroXPAndCash)
        {
            xpMultiplier = 0.0f;
        }
        else if (PlayerProgress.GetPlayerLevel() >= levelStats.LevelLimitHalfXPAndCash)
        {
            xpMultiplier = 0.5f;
        }
        GlobalGameSettings.XPMultiplier = xpMultiplier;
        // Cash follows XP times the level's own factor: 0.5 with a level factor of 2 gives 1.
        GlobalGameSettings.CashMultiplier = xpMultiplier * levelStats.CashMultiplier;
        SetupGraphics();
        ApplyFogSettings();
        IngameChallenges.ActivateFirstChallenge(level);
        InWorld2D.SharedInstance = new InWorld2D();
    }

    /// <summary>
    /// Also runs from the inspector's context menu, so fog can be reapplied in the editor.
    /// </summary>
    [ContextMenu("Apply Fog Settings")]
    private void ApplyFogSettings()
    {
        RenderSettings.fog = fogSettings.useFog;
        RenderSettings.fogMode = fogSettings.fogMode;
        RenderSettings.fogColor = fogSettings.fogColor;
        RenderSettings.fogDensity = fogSettings.density;
        RenderSettings.fogStartDistance = fogSettings.startDistance;
        RenderSettings.fogEndDistance = fogSettings.endDistance;
    }

    public static void SetupGraphics()
    {
        
        // Only quality settings 0 and 2 are used: any active quality below 2, or the low quality
        // test preference, selects 0.
        bool lowQuality = PlayerPrefsUtility.GetBoolValue(PlayerPrefsUtility.TestLowQuality, false) || UserGameSettings.activeQuality < HighQuality;
        if (lowQuality)
        {
            QualitySettings.SetQualityLevel(LowQuality);
            GraphicsQualityController.GraphicsQualityLevel = UserGameSettings.activeQuality;
            Shader.globalMaximumLOD = 200;                          // Set Maximum LOD
            GraphicsQualityController.MaxLodQuality = 200;
        }
        else
        {
            QualitySettings.SetQualityLevel(HighQuality);
            GraphicsQualityController.GraphicsQualityLevel = UserGameSettings.activeQuality;
            Shader.globalMaximumLOD = 2000;                          // Set Maximum LOD
            GraphicsQualityController.MaxLodQuality = 2000;
        }
        Shader.WarmupAllShaders();                           // Load
    }
}
