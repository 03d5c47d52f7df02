/// <summary>
/// Standing order of an enemy: guard its idle position or roam along the path nodes.
/// </summary>
public enum eOrder
{
	GUARD,
	ROAM,
}
