
/// <summary>
/// Asset that builds a LevelEarn achievement from its serialized level.
/// </summary>
public class LevelEarnedAchievementAsset : AchievementAsset
{
    public LevelStats levelStats;

    protected override void Create()
    {
        achievement = new Achievements.LevelEarn(this, levelStats.level);
    }
}
