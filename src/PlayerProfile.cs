/*
 * Exposes the catalogue's arrays as static properties, each read through Loaded, so the first
 * property read by any caller loads the asset and later reads reuse the cached object.
 */
using UnityEngine;

/// <summary>
/// Everything the player can own or choose, by kind. The lists are the asset
/// Resources/PlayerProfile, loaded on first use.
/// </summary>
public static class PlayerProfile
{
	/// <summary>
	/// The asset that holds the lists.
	/// </summary>
	public class Catalogue : ScriptableObject
	{
		/// <summary>
		/// A Catalogue created in code starts with every list empty rather than null.
		/// </summary>
		public EquipOptionAsset[] Weapons = new EquipOptionAsset[0];
		public EquipOptionAsset[] Items = new EquipOptionAsset[0];
		public EquipOptionAsset[] Characters = new EquipOptionAsset[0];
		public EquipOptionAsset[] Upgrades = new EquipOptionAsset[0];
		public EquipOptionAsset[] Rewards = new EquipOptionAsset[0];
		public EquipOptionAsset[] Currencies = new EquipOptionAsset[0];
		public EquipOptionAsset[] Levels = new EquipOptionAsset[0];
		public EquipOptionAsset[] Materials = new EquipOptionAsset[0];
		public DifficultyAsset[] Difficulties = new DifficultyAsset[0];
	}

	private static Catalogue catalogue;

	private static Catalogue Loaded
	{
		get
		{
			// When the asset is missing or is not a Catalogue, the cast gives null and the field
			// stays null, so each later access tries loading again and the property getters throw.
			if (catalogue == null)
				catalogue = Resources.Load("PlayerProfile") as Catalogue;
			return catalogue;
		}
	}

	/// <summary>
	/// Returns the stored array itself, not a copy, so writing into it changes the list for every
	/// caller.
	/// </summary>
	public static EquipOptionAsset[] Weapons { get { return Loaded.Weapons; } }
	public static EquipOptionAsset[] Items { get { return Loaded.Items; } }
	public static EquipOptionAsset[] Characters { get { return Loaded.Characters; } }
	public static EquipOptionAsset[] Upgrades { get { return Loaded.Upgrades; } }
	public static EquipOptionAsset[] Rewards { get { return Loaded.Rewards; } }
	public static EquipOptionAsset[] Currencies { get { return Loaded.Currencies; } }
	public static EquipOptionAsset[] Levels { get { return Loaded.Levels; } }
	public static EquipOptionAsset[] Materials { get { return Loaded.Materials; } }
	public static DifficultyAsset[] Difficulties { get { return Loaded.Difficulties; } }
}
