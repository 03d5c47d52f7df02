using UnityEngine;

/// <summary>
/// A license the player sees in the shop and the equipment screens: its name, image, slot and
/// prices are in Option.
/// </summary>
public class EquipOptionAsset : License
{
	public EquipOption Option;

	/// <summary>
	/// Licenses the player must own before the shop offers this one.
	/// </summary>
	public License[] Prerequisites = new License[0];

	/// <summary>
	/// Searches every option in the player profile; null when no option has the hash.
	/// </summary>
	public static EquipOptionAsset Get(int hash)
	{
		EquipOptionAsset[][] lists =
		{
			PlayerProfile.Weapons, PlayerProfile.Items, PlayerProfile.Characters, PlayerProfile.Upgrades,
			PlayerProfile.Rewards, PlayerProfile.Currencies, PlayerProfile.Levels, PlayerProfile.Materials
		};

		foreach (EquipOptionAsset[] list in lists)
		{
			foreach (EquipOptionAsset option in list)
			{
				if (option.Hash == hash)
					return option;
			}
		}

		return null;
	}
}
