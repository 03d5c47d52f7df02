/// <summary>
/// Reload styles: a whole magazine at once, or one round at a time.
/// </summary>
public enum ReloadType
{
	Magazine,
	SingleRound,
}
