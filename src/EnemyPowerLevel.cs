/// <summary>
/// Three enemy strength tiers, ordered Weak = 0, Medium = 1, Strong = 2.
/// </summary>
public enum EnemyPowerLevel
{
	Weak,
	Medium,
	Strong
}
