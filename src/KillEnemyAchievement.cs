
/// <summary>
/// Counts deaths of a named category by a given killing weapon and grants once the count reaches
/// the trigger value. An empty name matches any category, With.Any matches any killer, and the
/// count never resets.
/// </summary>
public class KillEnemyAchievement : Achievements.Achievement
{
    protected readonly string m_characterName;
    protected readonly GameStatistics.With m_with;
    protected readonly int m_triggerCount;
    protected int m_count;
    
    public KillEnemyAchievement(AchievementAsset asset, string name, int triggerCount, GameStatistics.With with = default(GameStatistics.With)) : base(asset)
    {
        m_triggerCount = triggerCount;
        m_characterName = name;
        m_with = with;
    }

    public override void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
    {
        var killer = damageTypes.GetKiller();
        var isWeapon = killer == m_with;     isWeapon |= m_with == GameStatistics.With.Any;
        var sameCharacter = category == m_characterName;      sameCharacter |= string.IsNullOrEmpty(m_characterName);

        if (isWeapon && sameCharacter)
            if (++m_count >= m_triggerCount) Grant();
    }
}
