using System;

/// <summary>
/// Settings of a MissionAchievementAsset: the mission kind that earns it.
/// </summary>
[Serializable]
public class MissionAchievementData
{
	public MissionCompletedType type;
}
