/*
 * Damage dealt to the player: amount, destructive power, direction and damage type.
 */
using UnityEngine;

public struct PlayerDamageInfo {

    public int              amount;
    public int              destructivePower;
    public Vector3          direction;
    public DamageType       type;
};
