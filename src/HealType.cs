/// <summary>
/// SubType of a heal item.
/// </summary>
public enum HealType
{
	Bandage,
	MedKit,
	Kit,
}
