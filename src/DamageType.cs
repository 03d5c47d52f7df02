/// <summary>
/// Damage kinds; Default is 0, so an unset value means Default.
/// </summary>
public enum DamageType
{
	Default,
	Gas,
}
