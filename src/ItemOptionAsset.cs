using UnityEngine;

/// <summary>
/// A consumable item option (heals, grenades, revives, buffs). The item itself, what it does in a
/// game, is the ItemPrefab that ResourceLoader finds under the same hash.
/// </summary>
public class ItemOptionAsset : EquipOptionAsset
{
	public ItemStats Stats;

	/// <summary>
	/// The description shown in the shop and the equipment screen.
	/// </summary>
	[System.Serializable]
	public class ItemStats
	{
		public ItemsLocalizedID LocalizedDescription;

		public int[] DescriptionParams = new int[0];

		/// <summary>
		/// The description parameters as format arguments.
		/// </summary>
		public object[] GetParams()
		{
			object[] result = new object[DescriptionParams.Length];
			for (int i = 0; i < DescriptionParams.Length; i++)
			{
				result[i] = DescriptionParams[i];
			}
			return result;
		}

		/// <summary>
		/// The description parameters as text, each followed by unit (for example "%").
		/// </summary>
		public object[] GetParams(string unit)
		{
			object[] result = new object[DescriptionParams.Length];
			for (int i = 0; i < DescriptionParams.Length; i++)
			{
				result[i] = DescriptionParams[i] + unit;
			}
			return result;
		}
	}
}
