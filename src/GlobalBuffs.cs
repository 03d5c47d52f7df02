/*
 * Holds the session-wide reward multiplier, which starts at 1.
 */
using UnityEngine;

public class GlobalBuffs
{
    public float rewardScale = 1f;
}
