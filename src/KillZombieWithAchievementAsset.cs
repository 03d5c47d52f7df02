/*
 * Asset whose serialized weapon and target count build a KillZombiesWithAchievement when Create
 * runs.
 */
using System;

[System.Serializable]
public class KillWithStats
{
    public GameStatistics.With with;
    public int targetCount;
}

public class KillZombieWithAchievementAsset : AchievementAsset
{
    public KillWithStats killStats;

    protected override void Create()
    {
        achievement = new Achievements.KillZombiesWithAchievement(this, killStats.with, killStats.targetCount);
    }
}
