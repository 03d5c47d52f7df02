using UnityEngine;

/// <summary>
/// Weapon option asset.
/// </summary>
/// <seealso cref="EquipOptionAsset" />
public class WeaponOptionAsset : EquipOptionAsset
{
    /// <summary>
    /// Returns null when no weapon has the hash, or when the matching item is not a
    /// WeaponOptionAsset.
    /// </summary>
    public static WeaponOptionAsset Get(int hash)
    {
        foreach(EquipOptionAsset item in PlayerProfile.Weapons)
        {
            if(item.Hash == hash) return item as WeaponOptionAsset;
        }
        
        return null;
    }

    /// <summary>
    /// The stats.
    /// </summary>
    public WeaponStats Stats;

    /// <summary>
    /// An item needed to upgrade
    /// </summary>
    [System.Serializable]
    public class UpgradeCostItem
    {
        public License License;
        public int Amount;
    }

    /// <summary>
    /// Weapon stats.
    /// </summary>
    [System.Serializable]
    public class WeaponStats
    {
        public ItemsLocalizedID LocalizedDescription;

        /// <summary>
        /// The damage.
        /// </summary>
        public int Damage;

        /// <summary>
        /// The speed with which the player reloads the weapon.
        /// </summary>
        public int ReloadSpeed;

        /// <summary>
        /// The rate of fire.
        /// </summary>
        public int RateOfFire;

        /// <summary>
        /// The accuracy.
        /// </summary>
        public int Accuracy;

        /// <summary>
        /// The range.
        /// </summary>
        public int Range;

        /// <summary>
        /// The how much the weapon bounces visually when firing.
        /// </summary>
        public int Recoil;

        /// <summary>
        /// The size of the clip on the weapon.
        /// </summary>
        public int ClipSize;

        /// <summary>
        /// The chance of a critical shot.
        /// </summary>
        public int CriticalChance;

        /// <summary>
        /// The percent damage boost on a critical shot.
        /// </summary>
        public int CriticalDamage;

        public GameStatistics.With Category;

        public UpgradeLevel[] UpgradeLevels;
        
        /// <summary>
        /// Used c.a. for visible difference per level on weapons.
        /// </summary>
        [System.Serializable]
        public class UpgradeLevel
        {
            public int Damage;
            public int ReloadSpeed;
            public int RateOfFire;
            public int Accuracy;
            public int Range;
            public int Recoil;
            public int ClipSize;
            public int CriticalChance;
            public int CriticalDamage = 200;
            public int RequiredPlayerLevel;
            public string Name;

            public UpgradeCostItem[] UpgradeCost;

            /// <summary>
            /// -1 in a field means "leave the base stat unchanged" in ApplyOnto. CriticalChance
            /// keeps 0, so it does override unless set to -1.
            /// </summary>
            public UpgradeLevel()
            {
                Damage = -1;
                ReloadSpeed = -1;
                RateOfFire = -1;
                Accuracy = -1;
                Range = -1;
                Recoil = -1;
                ClipSize = -1;
                CriticalDamage = -1;
				// Zero means no player level is required.
				RequiredPlayerLevel = 0;
            }

            /// <summary>
            /// Overwrites rather than adds, so every level holds absolute values for the stats it
            /// sets.
            /// </summary>
            public void ApplyOnto( WeaponStats target )
            {
                if(Damage != -1)
                    target.Damage = Damage;

                if(ReloadSpeed != -1)
                    target.ReloadSpeed = ReloadSpeed;

                if(RateOfFire != -1)
                    target.RateOfFire = RateOfFire;

                if(Accuracy != -1)
                    target.Accuracy = Accuracy;

                if(Range != -1)
                    target.Range = Range;

                if(Recoil != -1)
                    target.Recoil = Recoil;

                if(ClipSize != -1)
                    target.ClipSize = ClipSize;

                if(CriticalChance != -1)
                    target.CriticalChance = CriticalChance;

                if(CriticalDamage != -1)
                    target.CriticalDamage = CriticalDamage;
            }
        }
        
        /// <summary>
        /// Copies the stats.
        /// </summary>
        /// <param name="n">The target.</param>
        public void CopyStats(WeaponStats n)
        {
            n.Damage = Damage;
            n.ReloadSpeed = ReloadSpeed;
            n.RateOfFire = RateOfFire;
            n.Accuracy = Accuracy;
            n.Range = Range;
            n.Recoil = Recoil;
            n.ClipSize = ClipSize;
            n.CriticalChance = CriticalChance;
            n.CriticalDamage = CriticalDamage;
        }
    }
}
