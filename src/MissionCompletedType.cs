/// <summary>
/// Completed-mission categories: daily, weekly, monthly or user challenge.
/// </summary>
public enum MissionCompletedType
{
	Daily,
	Weekly,
	Monthly,
	UserChallenge
}
