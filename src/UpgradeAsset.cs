/*
 * Stores one upgrade's type, with a hidden subtype and amount.
 */
using Dead;
using UnityEngine;

public class UpgradeAsset : ScriptableObject
{
	public UpgradeType type;
	[HideInInspector]
	public int subtype;
	[HideInInspector]
	public int amount;

}
