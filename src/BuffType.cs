/// <summary>
/// SubType of a buff item.
/// </summary>
public enum BuffType
{
	DmgBuff,
	SpeedBuff,
}
