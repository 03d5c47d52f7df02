/*
 * Grants on one death outside a boss wave, of the configured category or of any category when it
 * is empty, that took enough damage types.
 */
using System;

public class MultiWeaponKillAchievement : Achievements.Achievement
{
    private int m_count;
    private string m_category;

    public MultiWeaponKillAchievement(AchievementAsset asset, string category, int count) : base(asset)
    {
        m_category = category;
        m_count = count;
    }

    public override void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
    {
        if (WaveManager.IsBosswave) return;

        var categoryMatch = category == m_category;
        categoryMatch |= String.IsNullOrEmpty(m_category);

        // With m_count 3, one death listing three or more damage types grants it.
        if (categoryMatch && m_count <= damageTypes.Length)
            Grant();
    }
}
