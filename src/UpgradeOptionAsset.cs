using UnityEngine;

/// <summary>
/// Upgrade option asset.
/// </summary>
/// <seealso cref="EquipOptionAsset" />
public class UpgradeOptionAsset : EquipOptionAsset
{
    /// <summary>
    /// The stats.
    /// </summary>
    public UpgradeStats Stats;

    /// <summary>
    /// Upgrade stats.
    /// </summary>
    [System.Serializable]
    public class UpgradeStats
    {
        public ItemsLocalizedID LocalizedDescription;

        public int[] DescriptionParams;

        public bool MultiplyWithOwnedCount;

        public bool AutoEquip;

        /// <summary>
        /// Gets the description parameters as objects for formatting.
        /// </summary>
        public object[] GetParams()
        {
            // Boxes each int so the array can serve as format arguments.
            object[] result = new object[DescriptionParams.Length];
            for (int i = 0; i < DescriptionParams.Length; i++)
            {
                result[i] = DescriptionParams[i];
            }
            return result;
        }
    }
}
