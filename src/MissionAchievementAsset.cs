
/// <summary>
/// Asset that builds a MissionAchievement from its serialized mission type.
/// </summary>
public class MissionAchievementAsset : AchievementAsset
{
    public MissionAchievementData data;

    protected override void Create()
    {
        achievement = new Achievements.MissionAchievement(this, data.type);
    }
}
