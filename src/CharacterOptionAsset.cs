using System;
using UnityEngine;

/// <summary>
/// An option that a user has available to them to equip for some part of the game. Relevant
/// data like name, join table, slot, and others are stored here. 
/// </summary>
public class CharacterOptionAsset : EquipOptionAsset
{
	[Serializable]
	public class CharacterStats
	{
		public ItemsLocalizedID LocalizedDescription;
		public string Description;
		
		/// <summary>
		/// Defaults for new stats; serialized values take their place.
		/// </summary>
		public int BaseHealth = 100;
		public int BaseEnergy = 100;
		public int MoveSpeed = 5;
	}
	
	public CharacterStats Stats;
}
