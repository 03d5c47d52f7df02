/*
 * ScriptableObject bundling a character's prefab, first-person hands and numeric stats; Stats is
 * hidden from the default Inspector but is still serialized as a public field.
 */
using UnityEngine;
using System;

[Serializable]
public class CharacterStats {
    public int[] MaxAmmo;
    public int[] DamageIncrease;
    public int[] MaxCapacity;
    public int[] ItemDamageIncrease;
    public int MaxHealth;

    public int MaxEnergy;

    public int BaseSpeed;

    public int AmmoDropBoost;
}

public class CharacterAsset : ScriptableObject {
    [HideInInspector]
    public CharacterStats Stats;

    public CharacterPrefab Prefab;

    public FpsHandAsset Hands;
    
    public CharacterAsset() {}
}
