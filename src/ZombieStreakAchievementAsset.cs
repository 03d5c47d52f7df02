/*
 * Asset that builds a ZombieStreakAchievement from its serialized target count.
 */
using System;

[System.Serializable]
public class ZombieStreak
{
    public int targetCount;
}

public class ZombieStreakAchievementAsset : AchievementAsset
{
    public ZombieStreak streakStats;

    protected override void Create()
    {
        achievement = new Achievements.ZombieStreakAchievement(this, streakStats.targetCount);
    }
}
