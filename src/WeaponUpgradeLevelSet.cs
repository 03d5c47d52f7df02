/*
 * Groups the modifiers that make up one entry of WeaponStats.UpgradeLevels.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponUpgradeLevelSet {
    public WeaponUpgradeLevel[] Modifiers;
}
