/*
 * One upgrade step: a value paired with the field modifier it applies to.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponUpgradeLevel {
    public UpgradeFieldModifier Field;
    public float Value;
}
