using UnityEngine;

/// <summary>
/// A lasting bonus earned from challenges. The bonus itself is the UpgradeAsset that
/// ResourceLoader finds under the same hash; Stats only describes it.
/// </summary>
public class RewardOptionAsset : EquipOptionAsset
{
	public UpgradeOptionAsset.UpgradeStats Stats;
}
