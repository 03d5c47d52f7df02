/// <summary>
/// Eight slot categories: Weapon, Item, Upgrade, Character, Currency, Level, Reward, Material.
/// </summary>
public enum EquipSlotType
{
	Weapon,
	Item,
	Upgrade,
	Character,
	Currency,
	Level,
	Reward,
	Material,
}
