/*
 * The drop percentage grows with the wave number. For example, wave 10 at a drop rate of 50 gives
 * 30 × 0.5 = 15.
 */
using UnityEngine;

public static class BossUtility
{
    public static float getDropPercentage()
    {
        return ((WaveManager.Wave * 3f) * (GlobalGameSettings.difficulty.bossDropRate / 100f));
    }
}
