using System;
using UnityEngine;

/// <summary>
/// Something the player can own a count of: a weapon, an item, a level, a currency, a bundle.
/// Hash is the license's index in the player's owned counts (PlayerEquipment), so it is a small
/// number that no other license uses. Owning a license also grants its sub-licenses, each with its
/// own count.
/// </summary>
public class License : ScriptableObject
{
	public int Hash;

	/// <summary>
	/// The most of this license one player can own; above 1 it is a consumable.
	/// </summary>
	public int MaxCount = 1;

	public SubLicense[] SubLicenses = new SubLicense[0];

	[Serializable]
	public class SubLicense
	{
		public License License;
		public int Count = 1;
	}
}
